using UnityEngine;

/// <summary>
/// 指ごとのタッチの取得.
/// </summary>
public static class Gesture
{
	/// <summary>
	/// 指 fingerId のタッチ. その指が触れていなければ、その指の番号だけを持つタッチ.
	/// </summary>
	public static Touch GetTouch(int fingerId)
	{
		foreach (var touch in Input.touches)
		{
			if (touch.fingerId == fingerId)
			{
				return touch;
			}
		}
		return new Touch { fingerId = fingerId };
	}
}
