// Stand-in for the Unity engine: Canvas, CanvasGroup, RectOffset and RectTransformUtility. Canvas and
// CanvasGroup keep what is set on them (sorting, alpha, interactable, blocksRaycasts); nothing is
// drawn. RectTransformUtility does the real geometry with the camera's projection.
using System;

namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public bool overrideSorting { get; set; }
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public Camera worldCamera { get; set; }
		public float planeDistance { get; set; } = 100f;

		/// <summary>The canvas area in pixels: its RectTransform's size (no canvas scaling is computed).</summary>
		public Rect pixelRect => new Rect(Vector2.zero, ((RectTransform)transform).rect.size);
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}

	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;

		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public static class RectTransformUtility
	{
		/// <summary>A world point on the screen: through the camera, or as it is for an overlay canvas (no camera).</summary>
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}

		/// <summary>Where the ray from the camera through the screen point meets the rectangle's plane.</summary>
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = Vector3.zero;
			var from = cam == null ? new Vector3(screenPoint.x, screenPoint.y, -100f) : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
			var dir = cam == null ? Vector3.forward : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 1f)) - from;
			var normal = rect.rotation * Vector3.back;
			float denom = Vector3.Dot(dir, normal);
			if (Mathf.Abs(denom) < 1e-6f) return false;
			worldPoint = from + dir * (Vector3.Dot(rect.position - from, normal) / denom);
			return true;
		}

		/// <summary>The bounds of child and its RectTransforms below it, in root's local space.</summary>
		public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
		{
			var rects = child.GetComponentsInChildren<RectTransform>(false);
			if (rects.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
			var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			var max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			var corners = new Vector3[4];
			foreach (var r in rects)
			{
				r.GetWorldCorners(corners);
				foreach (var c in corners)
				{
					var p = root.InverseTransformPoint(c);
					min = Vector3.Min(min, p);
					max = Vector3.Max(max, p);
				}
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}
	}
}
