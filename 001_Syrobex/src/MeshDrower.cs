using UnityEngine;

/// <summary>
/// メッシュを描く部品の基底. 派生クラスが頂点・UV・インデックスを SetMesh で渡し、topology の形で描く.
/// 描く形は SetMesh と Update のときの topology になる（エンジンの代わりは描かず、形を持つだけ）.
/// </summary>
public class MeshDrower : MonoBehaviour
{
	/// <summary>インデックスの並べ方.</summary>
	protected MeshTopology topology = MeshTopology.Triangles;

	private Vector3[] vertices = new Vector3[0];
	private Vector2[] uvs = new Vector2[0];
	private int[] indices = new int[0];
	private MeshTopology meshTopology;

	protected virtual void Awake()
	{
		meshTopology = topology;
	}

	protected virtual void Update()
	{
		meshTopology = topology;
	}

	/// <summary>
	/// 描くメッシュの形を差し替える.
	/// </summary>
	protected void SetMesh(Vector3[] vertices, Vector2[] uvs, int[] indices)
	{
		this.vertices = vertices;
		this.uvs = uvs;
		this.indices = indices;
		meshTopology = topology;
	}
}
