/*
 * Setters for a uGUI Text that do nothing when the Text is null. The plain string overload hands
 * the text to an IHyphenation component when one is attached, and the int overload writes the
 * decimal form. When best fit is on, the three-argument overload measures the text with a
 * TextGenerator and fixes the resulting size into fontSize. It then turns best fit off and lets
 * the text overflow horizontally before assigning it.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// テキストの拡張メソッド
/// </summary>
public static class uGUITextExtension
{
	/// <summary>
	/// テキストエリアにテキストをセットする
	/// テキストエリアがnullの場合もエラーにならないようにする
	/// </summary>
	public static void SetLabel(this Text self, string value)
	{
		if (self != null)
		{
			// テキストに改行の禁則処理を行うコンポーネントがアタッチされているか
			var hyphenation = self.GetComponent<IHyphenation>();
			if (hyphenation != null)
			{
				// コンポーネントがアタッチされていればその処理を使用する
				hyphenation.SetText(value);
			}
			else
			{
				// アタッチされていなければ普通に文字列を設定
				self.text = value;
			}
		}
	}

	/// <summary>
	/// テキストエリアにIntをセットする
	/// テキストエリアがnullの場合もエラーにならないようにする
	/// </summary>
	public static void SetLabel(this Text self, int value)
	{
		if (self != null)
		{
			self.text = value.ToString();
		}
	}

	/// <summary>
	/// テキストエリアにテキストをセットする
	/// テキストエリアがnullの場合もエラーにならないようにする
	/// </summary>
	public static void SetLabel(this Text self, string value, bool isOnByteSpaceReturn)
	{
		if (self != null)
		{
			int fontSize = 0;

			// 文字サイズの自動調整がされている場合
			if (self.resizeTextForBestFit)
			{
				var generator = new TextGenerator();
				float fontSizeUsedForBestFit = 1f;

				if (isOnByteSpaceReturn)	// 改行出来る
				{
					generator.Populate(value, self.GetGenerationSettings(self.rectTransform.rect.size));
					fontSizeUsedForBestFit = generator.fontSizeUsedForBestFit;
				}
				else
				{
					// スペースを置き換えて改行できないようにする
					string tmpWord = value.Replace(" ", "-");
					generator.Populate(tmpWord, self.GetGenerationSettings(self.rectTransform.rect.size));
					fontSizeUsedForBestFit = generator.fontSizeUsedForBestFit;

					if (generator.lineCount <= 1)
					{

						var wight_available = (self.rectTransform.rect.width * self.pixelsPerUnit);
						float wight;
						// The cursor position of the character at characterCountVisible gives the
						// laid-out width of the visible text.
						UICharInfo ch = generator.characters[generator.characterCountVisible];
						wight = ch.cursorPos.x;
						if (wight > wight_available)
						{
							// When the text is too wide, the size is scaled down in proportion;
							// for example, 200 available against 250 used gives the fitted size ×
							// 0.8.
							fontSizeUsedForBestFit = generator.fontSizeUsedForBestFit * (wight_available / wight);
						}
					}
				}

				// The generator works in pixels scaled by pixelsPerUnit, so the size is divided
				// back and rounded; a result of 0 leaves the existing fontSize unchanged.
				fontSize = Mathf.RoundToInt(fontSizeUsedForBestFit / self.pixelsPerUnit);
				self.resizeTextForBestFit = false;
				if (fontSize > 0)
				{
					self.fontSize = fontSize;
				}
				self.horizontalOverflow = HorizontalWrapMode.Overflow;
			}

			self.text = value;
		}
	}
}
