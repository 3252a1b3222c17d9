/*
 * Setters for a UI Image that do nothing when the image is null. The Texture overload builds a
 * sprite and passes it to the Sprite overload, which does the null check.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イメージの拡張メソッド
/// イメージが null の場合もエラーにならないようにする
/// </summary>
public static class uGUIImageExtension
{
	/// <summary>
	/// スプライトをセットする
	/// </summary>
	public static void SetImage(this Image self, Sprite sprite)
	{
		if (self != null)
		{
			self.sprite = sprite;
		}
	}

	/// <summary>
	/// テクスチャ全体のスプライトを作ってセットする（Texture2D 以外・null はスプライトなし）
	/// </summary>
	public static void SetImage(this Image self, Texture texture)
	{
		var texture2D = texture as Texture2D;
		// The sprite covers the whole texture with a centre pivot, and a new sprite is created on
		// every call, even when self is null.
		self.SetImage((texture2D != null) ? Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f)) : null);
	}

	/// <summary>
	/// スプライトをセットし、大きさをスプライトに合わせる
	/// </summary>
	public static void SetImageNativeSize(this Image self, Sprite sprite)
	{
		if (self != null)
		{
			self.sprite = sprite;
			self.SetNativeSize();
		}
	}

	public static void SetColor(this Image self, Color color)
	{
		if (self != null)
		{
			self.color = color;
		}
	}

	public static void SetFillAmount(this Image self, float amount)
	{
		if (self != null)
		{
			self.fillAmount = amount;
		}
	}
}
