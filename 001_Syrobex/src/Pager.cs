/*
 * Builds a centred row of page markers by cloning a hidden template, and tracks the current page
 * by switching the markers on and off. Awake reads the template's size and hides it. Init destroys
 * earlier clones, lays out count copies and turns on only the first. Setting index turns the old
 * marker off and the new one on. markerList and objectList stay parallel, with one entry per
 * clone.
 */
using System.Collections.Generic;
using UnityEngine;
using Syrobex;

public class Pager : PrefabBehaviour
{
	#region field
	[DisplayName("マーカー")]
	public GameObject origin;

	Vector2 size;
	/// <summary>現在ページ</summary>
	public int _index;
	/// <summary>現在ページ</summary>
	public int index
	{
		get
		{
			return _index;
		}
		set
		{
			// This needs Init to have run first, and value must lie between 0 and max-1, or the
			// list indexer throws.
			markerList[_index].State = false;
			markerList[value].State = true;
			_index = value;
		}
	}
	/// <summary>最大ページ数</summary>
    public int max { get; private set; }
    /// <summary>先頭ページ</summary>
	public bool isFirst {
		get { return index == 0; }
	}
	/// <summary>最終ページ</summary>
	public bool isLast {
		get { return index == max - 1;}
	}
	[DisplayName("間隔")]
	public float interval = 10.0f;
	/// <summary>配置時の表示数</summary>
	public int placementCount = 1;

	List<PagerMarker> markerList = new List<PagerMarker>();
	List<GameObject> objectList = new List<GameObject>();
	#endregion

	#region Method
	void Awake()
	{
		RectTransform t = origin.transform as RectTransform;
		if (null != t) size = t.sizeDelta;
		origin.SafeActive(false);
	}
	
	public void Init(int count)
	{
		Clear();
		
		float w = 0f;
		if (count > 1)
		{
			// The width spans from the first marker's centre to the last one's. For example, count
			// 3, size.x 20 and interval 10 give 60, so the markers sit at -30, 0 and 30.
			w = (size.x * (count-1)) + (interval *(count-1));
		}

		float x = -(w/2);
		float y = 0;
		for (int i=0; i<count; ++i)
		{
			GameObject go = ObjectManager.Instantiate(origin,
				new Vector3(x, y),
				transform);
			PagerMarker marker = go.GetComponent<PagerMarker>();
			if (null != marker)
			{
				marker.ViewWillApper(null);
				marker.State = i == 0 ? true : false;
			}
			// A null is still added when the component is missing, so index positions match
			// objectList.
			markerList.Add(marker);
			objectList.Add(go);

			x += size.x + interval;
		}
		
		_index = 0;
		max = count;
	}
	#endregion

	#region Editor
	[ContextMenu("Placement")]
	public void Placement()
	{
		// Awake is called again so that the template size is read even outside play mode.
		Awake();
		Clear();
		Init(placementCount);
	}
	[ContextMenu("Clear")]
	public void Clear()
	{
		foreach (GameObject go in objectList)
		{
			DestroyImmediate(go);
		}
		
		objectList.Clear();
		markerList.Clear();
	}
	#endregion
}
