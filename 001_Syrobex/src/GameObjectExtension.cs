using UnityEngine;

/// <summary>
/// GameObject の拡張メソッド.
/// </summary>
public static class GameObjectExtension
{
	/// <summary>
	/// null なら何もせず、表示状態が変わるときだけ SetActive する.
	/// </summary>
	public static void SafeActive(this GameObject self, bool isActive = true)
	{
		if (null != self && self.activeSelf != isActive)
		{
			self.SetActive(isActive);
		}
	}

	/// <summary>
	/// コンポーネントの付いたオブジェクトの SafeActive.
	/// </summary>
	public static void SafeActive(this Component self, bool isActive = true)
	{
		if (null != self)
		{
			self.gameObject.SafeActive(isActive);
		}
	}
}
