using UnityEngine;

/// <summary>
/// チュートリアルで指し示す矢印. 置いた位置から addPosition だけずらし、rotate 度回す（0 が下向き）.
/// </summary>
public class ArrowMarker : PrefabBehaviour
{
	public void InitMarker(float rotate, Vector2 addPosition)
	{
		transform.localEulerAngles = new Vector3(0f, 0f, rotate);
		transform.localPosition += (Vector3)addPosition;
	}
}
