/*
 * Items keep the order they were added in. AddObject only reparents an item, so a batch of
 * AddObject calls must end with AddEnd before the row is laid out. AddEnd also drops items that
 * have been destroyed since they were added.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 横に並べてスクロールするリスト. AddObject で項目をスクロールの中身の下に加え、AddEnd で
/// 項目を itemWidth 間隔に並べ、中身の幅を合わせてスクロールを先頭に戻す.
/// </summary>
public class ScrollListComponent : MonoBehaviour
{
	[SerializeField, DisplayName("スクロール")]
	private ScrollRect scrollRect = null;

	[SerializeField, DisplayName("項目の幅")]
	private float itemWidth = 640f;

	private readonly List<GameObject> items = new List<GameObject>();

	private Transform content
	{
		// When no scroll rect or content is set, this object's own transform is used. In that case
		// the width is set only if that transform is a RectTransform.
		get { return (null != scrollRect && null != scrollRect.content) ? scrollRect.content : transform; }
	}

	public void AddObject(GameObject item)
	{
		item.transform.SetParent(content, false);
		items.Add(item);
	}

	public void AddEnd()
	{
		items.RemoveAll(item => null == item);
		for (int i = 0; i < items.Count; i++)
		{
			// With the default width of 640, the third item (i 2) is placed at local x 1280.
			items[i].transform.localPosition = new Vector3(i * itemWidth, 0f, 0f);
		}
		var rect = content as RectTransform;
		if (null != rect)
		{
			rect.sizeDelta = new Vector2(items.Count * itemWidth, rect.sizeDelta.y);
		}
		if (null != scrollRect)
		{
			scrollRect.horizontalNormalizedPosition = 0f;
		}
	}
}
