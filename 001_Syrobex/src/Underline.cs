/*
 * Treats every character as equally wide: the text's preferred width divided by its length gives
 * the width of one character.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// テキストの一部に下線を引く. 下線の画像を、同じオブジェクトのテキストの start 文字目から length 文字分の幅と位置に合わせ、色を付ける.
/// </summary>
[RequireComponent(typeof(Text))]
public class Underline : MonoBehaviour
{
	[SerializeField, DisplayName("下線の画像")]
	private Image line = null;

	public void UpdateUnderline(int start, int length, Color color)
	{
		var text = GetComponent<Text>();
		if (null == line || null == text)
		{
			return;
		}
		int count = string.IsNullOrEmpty(text.text) ? 0 : text.text.Length;
		float charWidth = (0 < count) ? text.preferredWidth / count : 0f;
		line.color = color;
		line.rectTransform.anchoredPosition = new Vector2(start * charWidth, line.rectTransform.anchoredPosition.y);
		// Example: a width of 200 over 10 characters gives 20 each, so start 3, length 4 puts the
		// line at 60 and makes it 80 wide; start 8, length 5 is cut to 2 characters.
		line.rectTransform.sizeDelta = new Vector2(Mathf.Min(length, count - start) * charWidth, line.rectTransform.sizeDelta.y);
		line.gameObject.SafeActive(0 < length);
	}
}
