using UnityEngine;

/// <summary>
/// 曲線の計算
/// </summary>
public static class CurveUtility
{
	/// <summary>
	/// 3次ベジエ曲線上の t (0..1) の位置。制御点は start + startOffset と end + endOffset。
	/// </summary>
	public static Vector3 Bezier(Vector3 start, Vector3 startOffset, Vector3 end, Vector3 endOffset, float t)
	{
		t = Mathf.Clamp01(t);
		float u = 1f - t;
		Vector3 c0 = start + startOffset;
		Vector3 c1 = end + endOffset;
		return start * (u * u * u) + c0 * (3f * u * u * t) + c1 * (3f * u * t * t) + end * (t * t * t);
	}
}
