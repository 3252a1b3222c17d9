/*
 * Helpers that accept a null SpriteRenderer. Setting a sprite on null does nothing, and the width
 * and height helpers return the world-space size of the renderer's bounds, or 0 when the renderer
 * is null.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// スプライトレンダラーの拡張メソッド
/// </summary>
public static class uGUISpriteRendererExtension
{
	/// <summary>
	/// スプライトレンダラーにスプライトをセットする
	/// スプライトレンダラーがnullの場合エラーにならないようにする
	/// </summary>
	public static void SetSprite(this SpriteRenderer self, Sprite value)
	{
		if (self != null)
		{
			self.sprite = value;
		}
	}

	/// <summary>
	/// スプライトレンダラーの幅を取得する
	/// </summary>
	public static float GetWidth(this SpriteRenderer self)
	{
		if (self != null)
		{
			return self.bounds.size.x;
		}
		return 0.0f;
	}

	/// <summary>
	/// スプライトレンダラーの高さを取得する
	/// </summary>
	public static float GetHeight(this SpriteRenderer self)
	{
		if (self != null)
		{
			return self.bounds.size.y;
		}
		return 0.0f;
	}
}
