using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スライダーの拡張メソッド
/// </summary>
public static class uGUISliderExtension
{
	/// <summary>
	/// スライダーに値をセットする
	/// スライダーがnullの場合もエラーにならないようにする
	/// </summary>
	public static void SetValue(this Slider self, float value)
	{
		// A destroyed Slider also compares equal to null under Unity's overloaded operator.
		if (self != null)
		{
			self.value = value;
		}
	}
}
