/*
 * Static helpers for Unity objects and UI. Each one checks the given object or component against
 * null first and only then acts. Along with these, the class creates child objects, offers a wait
 * coroutine and provides a drag-size check, and it derives from SyrobexBehaviour.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コンポーネント操作の共通処理. ContentsBehaviour の基底でもある.
/// 引数が null のときは何もしない.
/// </summary>
public class UtilComponent : Syrobex.SyrobexBehaviour
{
	/// <summary>
	/// 表示状態が変わるときだけ SetActive する.
	/// </summary>
	public static void SetActive(GameObject obj, bool active)
	{
		// The call is skipped when the object is already in the requested state. Unity's
		// overloaded null comparison also treats destroyed objects as null.
		if (null != obj && obj.activeSelf != active)
		{
			obj.SetActive(active);
		}
	}

	public static void SetActive(Component component, bool active)
	{
		if (null != component)
		{
			SetActive(component.gameObject, active);
		}
	}

	/// <summary>
	/// 子オブジェクトを全て破棄する.
	/// </summary>
	public static void DestroyChildren(Transform parent)
	{
		if (null != parent)
		{
			parent.DestroyChildren();
		}
	}

	/// <summary>
	/// 自身と子から（非表示のものも含めて）最初に見つかったコンポーネント.
	/// </summary>
	public static T FindInChild<T>(Transform parent) where T : Component
	{
		return (null != parent) ? parent.GetComponentInChildren<T>(true) : null;
	}

	public static void DestroyObj(GameObject obj)
	{
		if (null != obj)
		{
			Object.Destroy(obj);
		}
	}

	/// <summary>
	/// コンポーネントの付いたオブジェクトごと破棄する.
	/// </summary>
	public static void DestroyObj(Component component)
	{
		if (null != component)
		{
			Object.Destroy(component.gameObject);
		}
	}

	public static void SetSpriteAtlasUV(SpriteAtlasUV sprite, string spriteName)
	{
		if (null != sprite)
		{
			sprite.spriteName = spriteName;
		}
	}

	public static void SetSpriteAtlasUVColor(SpriteAtlasUV sprite, Color color)
	{
		if (null != sprite && null != sprite.spriteRenderer)
		{
			sprite.spriteRenderer.color = color;
		}
	}

	public static void SetLabel(Text label, int value)
	{
		if (null != label)
		{
			label.text = value.ToString();
		}
	}

	public static void SetLabelColor(Text label, Color color)
	{
		if (null != label)
		{
			label.color = color;
		}
	}

	/// <summary>
	/// 親の下に空のオブジェクトを作る（位置・回転・拡縮は親と同じ）.
	/// </summary>
	public static Transform MakeTransform(string name, Transform parent)
	{
		var obj = new GameObject(name);
		// Passing worldPositionStays false keeps the local values at their defaults, so the new
		// object takes the parent's position, rotation and scale.
		obj.transform.SetParent(parent, false);
		return obj.transform;
	}

	public static RectTransform MakeRectTransform(string name, Transform parent)
	{
		var obj = new GameObject(name, typeof(RectTransform));
		obj.transform.SetParent(parent, false);
		return obj.transform as RectTransform;
	}

	/// <summary>
	/// 指定秒数と指定フレーム数の両方が過ぎるまで待つ.
	/// </summary>
	public static IEnumerator WaitForFPS(float seconds, int frames)
	{
		float end = Time.realtimeSinceStartup + seconds;
		// Loops until both limits have passed. With 0.5 seconds and 3 frames, it waits at least 3
		// frames and at least 0.5 s of real time, and timeScale does not affect the wait.
		while (0 < frames || Time.realtimeSinceStartup < end)
		{
			frames--;
			yield return null;
		}
	}

	/// <summary>
	/// 移動量がどちらかの軸で指定の大きさ以上あるか.
	/// </summary>
	public static bool CheckDiffSize(Vector3 diff, Vector2 size)
	{
		// One axis reaching its size is enough: diff (5, 30) with size (10, 20) gives true.
		return Mathf.Abs(diff.x) >= size.x || Mathf.Abs(diff.y) >= size.y;
	}
}
