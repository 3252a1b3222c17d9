// Stand-in for the Unity engine: renderers, materials, shaders, sprites, TextMesh and Camera. Nothing
// is drawn: renderers and materials keep what is set on them. Camera converts between screen and
// world points with the real (orthographic or perspective) math of its transform, size and the
// pixels of its target (texture or screen); Camera.main is the first enabled camera tagged "MainCamera".
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; }
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 min => center - size / 2f;
		public Vector3 max => center + size / 2f;
	}

	public class Shader : Object
	{
		/// <summary>A shader of that name (shaders are engine assets; each name gives the same one).</summary>
		public static Shader Find(string name)
		{
			if (!s_Shaders.TryGetValue(name, out var s)) s_Shaders[name] = s = new Shader { name = name };
			return s;
		}

		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

		/// <summary>A blank material asset (art not shipped): it has the shader that the engine gives a material whose shader is missing.</summary>
		Material() { shader = Shader.Find("Hidden/InternalErrorShader"); }
		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
		public Material(Material source) { shader = source.shader; name = source.name; foreach (var p in source.m_Props) m_Props[p.Key] = p.Value; }

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = -1;
		public Color color { get => Get("_Color", Color.white); set => SetColor("_Color", value); }
		public Texture mainTexture { get => Get<Texture>("_MainTex", null); set => m_Props["_MainTex"] = value; }

		T Get<T>(string name, T fallback) { return m_Props.TryGetValue(name, out var v) && v is T t ? t : fallback; }
		public void SetFloat(string name, float value) { m_Props[name] = value; }
		public void SetColor(string name, Color value) { m_Props[name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { m_Props[name + "_ST.offset"] = value; }
	}

	public class Renderer : Behaviour
	{
		Material[] m_Shared = new Material[0];
		[NonSerialized] Material[] m_Instances;

		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		public Material sharedMaterial
		{
			get => m_Shared.Length > 0 ? m_Shared[0] : null;
			set { m_Shared = new[] { value }; m_Instances = null; }
		}


		/// <summary>The renderer's own copies of its shared materials, made on first use, as Unity does.</summary>
		public Material[] materials
		{
			get => m_Instances ??= m_Shared.Select(m => m != null ? new Material(m) { name = m.name + " (Instance)" } : null).ToArray();
			set { m_Shared = value ?? new Material[0]; m_Instances = m_Shared; }
		}

		public Material material
		{
			get
			{
				if (m_Shared.Length == 0) { m_Shared = new[] { new Material((Shader)null) { name = "Default-Material" } }; m_Instances = null; }
				return materials[0];
			}
			set { materials = new[] { value }; }
		}
	}

	public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		static readonly Material s_Default = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" };

		/// <summary>A sprite renderer starts with the engine's default sprite material, as in Unity.</summary>
		public SpriteRenderer() { sharedMaterial = s_Default; }

		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		/// <summary>The sprite's size in world units, scaled by the transform.</summary>
		public override Bounds bounds => sprite == null ? base.bounds : new Bounds(transform.position, Vector3.Scale(transform.lossyScale, (Vector3)(sprite.rect.size / sprite.pixelsPerUnit)));
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
		public void SetPositions(Vector3[] positions) { m_Positions = (Vector3[])positions.Clone(); }
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		/// <summary>The pivot in pixels from the rect's corner, as Unity gives it.</summary>
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

		/// <summary>A sprite over a texture's rect; the pivot is given normalized (0..1) as in Unity.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public RenderTexture targetTexture { get; set; }

		/// <summary>The pixels the camera draws to: its target texture, else the screen.</summary>
		Vector2 Pixels => targetTexture != null ? new Vector2(targetTexture.width, targetTexture.height) : new Vector2(Screen.width, Screen.height);

		/// <summary>Half the view's height in world units at a distance in front of the camera.</summary>
		float HalfHeight(float distance) { return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var px = Pixels;
			var h = HalfHeight(p.z);
			var local = new Vector3((p.x / px.x * 2f - 1f) * h * px.x / px.y, (p.y / px.y * 2f - 1f) * h, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var px = Pixels;
			var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			var h = HalfHeight(local.z);
			if (h == 0f) return new Vector3(px.x * 0.5f, px.y * 0.5f, local.z);
			return new Vector3((local.x / (h * px.x / px.y) * 0.5f + 0.5f) * px.x, (local.y / h * 0.5f + 0.5f) * px.y, local.z);
		}
	}
}
