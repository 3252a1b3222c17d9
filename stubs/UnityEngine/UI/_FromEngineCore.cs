// Minimal declarations of engine types that the UI stand-in refers to but that the engine-core part
// owns (Sprite, Texture, Material, Camera, Bounds). Only the members that the UI files call; the
// full versions replace this file when both parts are merged.
using System;

namespace UnityEngine
{
	public class Sprite : Object
	{
		public Texture2D texture { get; }
		public Rect rect { get; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture { }

	public class Material : Object { }

	public class Camera : Behaviour
	{
		public Vector3 WorldToScreenPoint(Vector3 position) { throw new NotImplementedException(); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { throw new NotImplementedException(); }
	}

	public struct Bounds
	{
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 center { get; set; }
		public Vector3 size { get; set; }
		public Vector3 min => center - size * 0.5f;
		public Vector3 max => center + size * 0.5f;
	}
}
