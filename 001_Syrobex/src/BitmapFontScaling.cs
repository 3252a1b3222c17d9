/*
 * Scales the transform by the Text's font size over baseFontSize, so size 48 with base 32 gives
 * 1.5 on X and Y; a base of zero or less leaves the scale untouched.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ビットマップフォントのテキストを、設定したフォントの大きさに合わせて拡大縮小する.
/// フォントの大きさや幅を変えたら OnValidate で合わせ直す.
/// </summary>
[RequireComponent(typeof(Text))]
public class BitmapFontScaling : MonoBehaviour
{
	[SerializeField, DisplayName("フォントの元の大きさ")]
	private int baseFontSize = 32;

	public void OnValidate()
	{
		var text = GetComponent<Text>();
		if (null == text || baseFontSize <= 0)
		{
			return;
		}
		float scale = (float)text.fontSize / baseFontSize;
		transform.localScale = new Vector3(scale, scale, 1f);
	}
}
