/*
 * Extension helpers on Transform and RectTransform for changing one component of a vector
 * property, clearing children and searching the hierarchy.
 */
using UnityEngine;

/// <summary>
/// Transform の拡張メソッド. 座標の一つの軸だけを変える・足す.
/// </summary>
public static class TransformExtension
{
	public static void SetLocalPosition(this Transform self, Vector3 position)
	{
		self.localPosition = position;
	}

	public static void SetLocalPosition(this Transform self, float x, float y, float z)
	{
		self.localPosition = new Vector3(x, y, z);
	}

	public static void SetLocalPositionX(this Transform self, float x)
	{
		// localPosition returns a copy of the struct, so the axis is changed on the copy and
		// written back; the other axes keep their values.
		var v = self.localPosition;
		v.x = x;
		self.localPosition = v;
	}

	public static void SetLocalPositionY(this Transform self, float y)
	{
		var v = self.localPosition;
		v.y = y;
		self.localPosition = v;
	}

	public static void AddLocalPositionX(this Transform self, float x)
	{
		// Example: x 10 with an argument of -3 becomes 7.
		self.SetLocalPositionX(self.localPosition.x + x);
	}

	public static void AddLocalPositionY(this Transform self, float y)
	{
		self.SetLocalPositionY(self.localPosition.y + y);
	}

	public static void SetLocalScale(this Transform self, float x, float y, float z)
	{
		self.localScale = new Vector3(x, y, z);
	}

	public static void SetLocalScaleX(this Transform self, float x)
	{
		var v = self.localScale;
		v.x = x;
		self.localScale = v;
	}

	public static void SetEulerAnglesX(this Transform self, float x)
	{
		// Euler angles are recomputed from the stored rotation, so the axes left alone may read
		// back as different but equivalent values.
		var v = self.eulerAngles;
		v.x = x;
		self.eulerAngles = v;
	}

	public static void SetEulerAnglesY(this Transform self, float y)
	{
		var v = self.eulerAngles;
		v.y = y;
		self.eulerAngles = v;
	}

	public static void SetEulerAnglesZ(this Transform self, float z)
	{
		var v = self.eulerAngles;
		v.z = z;
		self.eulerAngles = v;
	}

	public static void SetLocalEulerAnglesY(this Transform self, float y)
	{
		var v = self.localEulerAngles;
		v.y = y;
		self.localEulerAngles = v;
	}

	public static void SetLocalEulerAnglesZ(this Transform self, float z)
	{
		var v = self.localEulerAngles;
		v.z = z;
		self.localEulerAngles = v;
	}

	public static void SetAnchorPositionX(this RectTransform self, float x)
	{
		var v = self.anchoredPosition;
		v.x = x;
		self.anchoredPosition = v;
	}

	public static void SetAnchorPositionY(this RectTransform self, float y)
	{
		var v = self.anchoredPosition;
		v.y = y;
		self.anchoredPosition = v;
	}

	/// <summary>
	/// 子オブジェクトを全て破棄する（フレームの終わりに消える）.
	/// </summary>
	public static void DestroyChildren(this Transform self)
	{
		// Destroy is deferred, so the children stay counted until the frame ends and the loop
		// visits each child once.
		for (int i = self.childCount - 1; i >= 0; i--)
		{
			Object.Destroy(self.GetChild(i).gameObject);
		}
	}

	public static void DestroyChildObject(this Transform self)
	{
		self.DestroyChildren();
	}

	/// <summary>
	/// 子オブジェクトを全てすぐに破棄する.
	/// </summary>
	public static void DestroyImmediateChildObject(this Transform self)
	{
		// DestroyImmediate removes each child at once, so counting down keeps the indices of the
		// remaining children valid.
		for (int i = self.childCount - 1; i >= 0; i--)
		{
			Object.DestroyImmediate(self.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// 自身と子から（非表示のものも含めて）最初に見つかったコンポーネント.
	/// </summary>
	public static T FindInChild<T>(this Transform self) where T : Component
	{
		// GetComponentInChildren checks this object first; true also includes inactive objects.
		return self.GetComponentInChildren<T>(true);
	}

	/// <summary>
	/// 子孫から名前で探す（深さ優先）. 無ければ null.
	/// </summary>
	public static Transform FindInChildren(this Transform self, string name)
	{
		// The search is depth-first: a child's whole subtree is searched before its next sibling,
		// and self is never checked. Example: if child B holds X named "t" and a later child C is
		// also named "t", X is returned.
		foreach (Transform child in self)
		{
			if (child.name == name)
			{
				return child;
			}
			var found = child.FindInChildren(name);
			if (null != found)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// 自身と親をたどって最初に見つかったコンポーネント.
	/// </summary>
	public static T FindParentComponent<T>(this Transform self) where T : Component
	{
		return self.GetComponentInParent<T>();
	}
}
