/*
 * Keeps a list of registered transforms. Each LateUpdate activates the ones that overlap the view
 * rectangle in world space and deactivates the rest. The view is displayArea, or this object's own
 * RectTransform when displayArea is unset; with neither, nothing changes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リストの項目のうち表示領域に入っているものだけを表示する. 登録した項目を毎フレーム（CheckActiveObjects ですぐにも）
/// 表示領域（なければ自身）と重なるかで表示・非表示にする. RectTransform でない項目は位置で判定する.
/// </summary>
public class ListDisplayChecker : MonoBehaviour
{
	[SerializeField, DisplayName("表示領域")]
	private RectTransform displayArea = null;

	private readonly List<Transform> targetList = new List<Transform>();

	public void AddTarget(Transform target)
	{
		if (null != target && !targetList.Contains(target))
		{
			targetList.Add(target);
		}
	}

	/// <summary>
	/// parent の子を全て登録する.
	/// </summary>
	public void AddTargetParent(Transform parent)
	{
		foreach (Transform child in parent)
		{
			AddTarget(child);
		}
	}

	public void ResetTargetList()
	{
		targetList.Clear();
	}

	void LateUpdate()
	{
		CheckActiveObjects();
	}

	public void CheckActiveObjects()
	{
		// Destroyed targets compare equal to null in Unity and are dropped before the loop touches
		// them.
		targetList.RemoveAll(target => null == target);
		var area = (null != displayArea) ? displayArea : transform as RectTransform;
		if (null == area)
		{
			return;
		}
		Rect view = GetWorldRect(area);
		foreach (var target in targetList)
		{
			var rect = target as RectTransform;
			bool isInside = (null != rect) ? view.Overlaps(GetWorldRect(rect)) : view.Contains(target.position);
			target.gameObject.SafeActive(isInside);
		}
	}

	private static Rect GetWorldRect(RectTransform rect)
	{
		var corners = new Vector3[4];
		rect.GetWorldCorners(corners);
		// corners[0] is bottom-left and corners[2] is top-right, so a panel spanning (0,0) to
		// (200,100) gives Rect(0,0,200,100).
		return new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x, corners[2].y - corners[0].y);
	}
}
