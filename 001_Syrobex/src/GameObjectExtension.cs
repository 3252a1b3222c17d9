/*
 * Null-tolerant helpers for activating, querying and relayering GameObjects and components. Under
 * Unity's equality a destroyed object also compares equal to null, so destroyed objects are
 * skipped too.
 */
using UnityEngine;

/// <summary>
/// GameObject とコンポーネントの拡張メソッド. 対象が null なら何もしない（取得は null を返す）.
/// </summary>
public static class GameObjectExtension
{
	/// <summary>
	/// 表示状態が変わるときだけ SetActive する.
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

	/// <summary>
	/// 配列の全てのオブジェクトの SafeActive.
	/// </summary>
	public static void SafeActive(this GameObject[] self, bool isActive = true)
	{
		if (null == self)
		{
			return;
		}
		foreach (var obj in self)
		{
			// Null entries are handled by the GameObject overload, so a sparse array is accepted.
			obj.SafeActive(isActive);
		}
	}

	/// <summary>
	/// Same as SafeActive, but the value must be given.
	/// </summary>
	public static void UtilSetActive(this GameObject self, bool isActive)
	{
		self.SafeActive(isActive);
	}

	public static void UtilSetActive(this Component self, bool isActive)
	{
		self.SafeActive(isActive);
	}

	public static T SafeGetComponent<T>(this GameObject self) where T : Component
	{
		// Returns null instead of throwing when self is null or destroyed.
		return (null != self) ? self.GetComponent<T>() : null;
	}

	public static T SafeGetComponent<T>(this Component self) where T : Component
	{
		return (null != self) ? self.GetComponent<T>() : null;
	}

	/// <summary>
	/// 自身と子から（非表示のものも含めて）最初に見つかったコンポーネント.
	/// </summary>
	public static T SafeGetComponentInChildren<T>(this GameObject self) where T : Component
	{
		return (null != self) ? self.GetComponentInChildren<T>(true) : null;
	}

	public static T SafeGetComponentInChildren<T>(this Component self) where T : Component
	{
		return (null != self) ? self.GetComponentInChildren<T>(true) : null;
	}

	/// <summary>
	/// 自身と全ての子孫のレイヤーを変える.
	/// </summary>
	public static void SetLayer(this GameObject self, int layer)
	{
		if (null == self)
		{
			return;
		}
		// Sets this object first, then recurses depth-first into every child, active or not.
		self.layer = layer;
		foreach (Transform child in self.transform)
		{
			child.gameObject.SetLayer(layer);
		}
	}

	public static void DestroyChildren(this GameObject self)
	{
		if (null != self)
		{
			// Delegates to the Transform overload once self is known not to be null.
			self.transform.DestroyChildren();
		}
	}

	/// <summary>
	/// コンポーネントを外す（破棄はフレームの終わり）.
	/// </summary>
	public static void RemoveComponent(this Component self)
	{
		if (null != self)
		{
			Object.Destroy(self);
		}
	}
}
