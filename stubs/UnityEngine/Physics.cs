// Stand-in for the Unity engine: layers and 2D physics. Nothing is simulated: bodies and colliders
// keep their values, a force changes a body's velocity as one step of Unity's would, and no contact
// happens. Layer names are the project's settings, which are not here: the built-in names have
// Unity's numbers and each other name gets the next free user layer (8..31) on first ask.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force = 0, Impulse = 1 }

	public struct LayerMask
	{
		static readonly List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			var i = s_Names.IndexOf(layerName);
			if (i >= 0) return i;
			if (s_Names.Count >= 32) return -1;
			s_Names.Add(layerName);
			return s_Names.Count - 1;
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float mass { get; set; } = 1f;

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider { }

	public class Collider2D : Behaviour { }

	public class Collision2D { }
}
