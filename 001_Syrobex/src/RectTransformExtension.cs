/*
 * Small RectTransform helpers: Stretched makes a rect fill its parent, and AsRectTransform casts a
 * Transform, giving null when it is not a RectTransform.
 */
using UnityEngine;

/// <summary>
/// RectTransform の拡張メソッド.
/// </summary>
public static class RectTransformExtension
{
	/// <summary>
	/// 親いっぱいに広げる（アンカーを四隅に、余白を 0 に）.
	/// </summary>
	public static void Stretched(this RectTransform self)
	{
		self.anchorMin = Vector2.zero;
		self.anchorMax = Vector2.one;
		self.offsetMin = Vector2.zero;
		self.offsetMax = Vector2.zero;
	}

	public static RectTransform AsRectTransform(this Transform self)
	{
		return self as RectTransform;
	}
}
