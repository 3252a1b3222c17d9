/*
 * Lays out one prefab view per data item in a grid under the scroll content and reuses views
 * between calls. InitData clears the previous set through ResetData and copies the data. It then
 * builds the views at once if the same prefab is already loaded; otherwise it loads the prefab
 * asynchronously and drops the result if a later InitData or ResetData came in meanwhile.
 * CreateViews takes views from the pool first, positions them with ReLayout, then runs the init
 * callback on each. Update replaces any reused view that a caller destroyed, and ReLayout sizes
 * the content along the scroll axis.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// データのリストをプレハブのビューで並べるスクロールリスト.
/// InitData でデータのリスト、ビューのプレハブのパス、ビューにデータを入れる処理を受け取り、
/// プレハブを読み込んだらデータ一件ごとにビューをスクロールの中身(content)の下に作り、並べて、処理に (ビュー, データ) を渡す.
/// ビューは使い回す: ResetData や次の InitData で外れたビューはプールに戻し（OnPool を呼んで非表示）、外れた順に同じプレハブの次のビューに使う（数が同じならビューは元の並びのまま）.
/// 並びは cellSize と spacing の格子で、縦スクロールなら constraintCount 列、横スクロールなら constraintCount 行で折り返す.
/// </summary>
public class DataViewListScrollComponent : MonoBehaviour
{
	[SerializeField, DisplayName("スクロール")]
	private ScrollRect _scrollRect = null;

	[SerializeField, DisplayName("セルの大きさ")]
	private Vector2 _cellSize = new Vector2(100f, 100f);

	[SerializeField, DisplayName("セルの間隔")]
	private Vector2 spacing = Vector2.zero;

	[SerializeField, DisplayName("折り返し数")]
	private int constraintCount = 1;

	/// <summary>表示中のデータ（InitData で渡された順）.</summary>
	private readonly List<object> dataList = new List<object>();

	/// <summary>データと同じ順のビュー.</summary>
	private readonly List<PrefabBehaviour> views = new List<PrefabBehaviour>();

	/// <summary>使い終わったビュー.</summary>
	private readonly List<PrefabBehaviour> pool = new List<PrefabBehaviour>();

	private string prefabPath;
	private GameObject prefab;
	private Action<PrefabBehaviour, object> initAction;

	/// <summary>プールのビューを使い直したフレーム（-1: なし）.</summary>
	private int reusedFrame = -1;

	/// <summary>InitData / ResetData のたびに進め、古い読み込みの結果を捨てる.</summary>
	private int requestNo;

	/// <summary>
	/// ビューを並べるスクロール. 設定がなければ自身か親の ScrollRect.
	/// </summary>
	public ScrollRect scrollRect
	{
		get
		{
			if (null == _scrollRect)
			{
				_scrollRect = GetComponentInParent<ScrollRect>();
			}
			return _scrollRect;
		}
	}

	/// <summary>ビュー一つの大きさ.</summary>
	public Vector2 cellSize { get { return _cellSize; } }

	/// <summary>ビュー一つが並びの中で占める大きさ（セルと間隔）.</summary>
	public Vector2 getViewSize { get { return _cellSize + spacing; } }

	/// <summary>データの件数.</summary>
	public int dataCount { get { return dataList.Count; } }

	/// <summary>全てのデータのビューを作り終えたか.</summary>
	public bool isAllChecked { get; private set; }

	/// <summary>
	/// データを並べる. prefabPath のプレハブ（PrefabBehaviour 付き）でデータ一件に一つのビューを作り、
	/// initAction(ビュー, データ) で中身を入れる. それまでのビューはプールに戻す.
	/// </summary>
	public void InitData<T>(List<T> list, string prefabPath, Action<PrefabBehaviour, object> initAction)
	{
		ResetData();
		if (null != list)
		{
			foreach (var data in list)
			{
				dataList.Add(data);
			}
		}
		this.initAction = initAction;
		// Captured so the load callback can tell whether it is still the latest request; ResetData
		// above has already advanced requestNo.
		int no = requestNo;
		if (null != prefab && prefabPath == this.prefabPath)
		{
			CreateViews();
			return;
		}
		this.prefabPath = prefabPath;
		AppUtility.Load<GameObject>(prefabPath, (loaded) =>
		{
			// null == this uses Unity's check, so the result is also dropped if the component was
			// destroyed before loading finished.
			if (no != requestNo || null == this)
			{
				return;
			}
			// On a failed load the data stays stored, but no views are made and isAllChecked stays
			// false.
			if (null == loaded)
			{
				AppDebug.LogError("DataViewListScrollComponent: prefab not found: " + prefabPath, AppDebug.DEVELOP_TAG);
				return;
			}
			// Pooled views were built from the old prefab, so they are destroyed rather than
			// reused for the new one.
			if (loaded != prefab)
			{
				foreach (var view in pool)
				{
					Destroy(view.gameObject);
				}
				pool.Clear();
				prefab = loaded;
			}
			CreateViews();
		}, Cache.CACHE_TYPE.PANEL);
	}

	/// <summary>
	/// 並べているビューを全てプールに戻し、データを空にする.
	/// </summary>
	public void ResetData()
	{
		requestNo++;
		foreach (var view in views)
		{
			if (null != view)
			{
				view.OnPool();
				view.gameObject.SafeActive(false);
				pool.Add(view);
			}
		}
		views.Clear();
		dataList.Clear();
		isAllChecked = false;
	}

	/// <summary>
	/// 使い直したビューを呼び出し側がそのフレームに壊していたら（Destroy はフレームの終わりに効く）、次のフレームに作り直す.
	/// </summary>
	private void Update()
	{
		if (reusedFrame < 0 || reusedFrame == Time.frameCount)
		{
			return;
		}
		// Reset first, so the check runs only once after each frame that reused views.
		reusedFrame = -1;
		if (!views.Exists(view => null == view))
		{
			return;
		}
		for (int i = 0; i < views.Count; i++)
		{
			// Destroyed slots are refilled at the same index, so data order and view names stay
			// aligned.
			if (null == views[i])
			{
				views[i] = TakeView(GetContent());	// 壊されたビューと同じプレハブ
				views[i].name = string.Format("{0:D10}", i);
				if (null != initAction)
				{
					initAction(views[i], dataList[i]);
				}
			}
		}
		ReLayout();
	}

	/// <summary>
	/// 並べているビューの表示を更新する（各ビューの ViewUpdate）.
	/// </summary>
	public void ViewUpdate()
	{
		foreach (var view in views)
		{
			view.ViewUpdate();
		}
	}

	/// <summary>
	/// 並べているビューにデータを入れ直す.
	/// </summary>
	public void ReLoadActiveItems()
	{
		// Relies on views and dataList sharing indexes; the loop walks views, so data without a
		// view is skipped.
		for (int i = 0; i < views.Count; i++)
		{
			if (null != initAction)
			{
				initAction(views[i], dataList[i]);
			}
		}
	}

	/// <summary>
	/// 並べているビュー（データの順）.
	/// </summary>
	public List<PrefabBehaviour> GetActiveObjects()
	{
		return new List<PrefabBehaviour>(views);
	}

	/// <summary>
	/// index 番目のデータのビュー. なければ null.
	/// </summary>
	public Transform GetTargetObject(int index)
	{
		return (0 <= index && index < views.Count) ? views[index].transform : null;
	}

	/// <summary>
	/// data を表示しているビュー. なければ null.
	/// </summary>
	public Transform GetTargetObject(object data)
	{
		// object.Equals lets a null data match a null entry, and the first match wins.
		int index = dataList.FindIndex(d => Equals(d, data));
		return (0 <= index) ? GetTargetObject(index) : null;
	}

	/// <summary>
	/// 縦のスクロール位置（1 が先頭、0 が末尾）.
	/// </summary>
	public void SetVertialcalScrollPosition(float position)
	{
		if (null != scrollRect)
		{
			scrollRect.verticalNormalizedPosition = position;
		}
	}

	/// <summary>
	/// 横のスクロール位置（0 が先頭、1 が末尾）.
	/// </summary>
	public void SetHorizontalScrollPosition(float position)
	{
		if (null != scrollRect)
		{
			scrollRect.horizontalNormalizedPosition = position;
		}
	}

	public void Enable()
	{
		gameObject.SafeActive(true);
		scrollRect.SafeActive(true);
	}

	public void Disable()
	{
		scrollRect.SafeActive(false);
		gameObject.SafeActive(false);
	}

	/// <summary>
	/// ビューを並びの位置に置き直し、中身の大きさを並びに合わせる.
	/// </summary>
	public void ReLayout()
	{
		bool isHorizontal = null != scrollRect && scrollRect.horizontal && !scrollRect.vertical;
		// Guards against a constraint of 0 or less, which would divide by zero below.
		int count = Mathf.Max(1, constraintCount);
		Vector2 step = getViewSize;
		for (int i = 0; i < views.Count; i++)
		{
			int line = i / count;
			int cell = i % count;
			int col = isHorizontal ? line : cell;
			int row = isHorizontal ? cell : line;
			var rect = views[i].transform as RectTransform;
			if (null != rect)
			{
				rect.anchorMin = rect.anchorMax = new Vector2(0f, 1f);
				rect.anchoredPosition = new Vector2(col * step.x + _cellSize.x / 2f, -(row * step.y + _cellSize.y / 2f));
			}
			// Keeps the hierarchy order equal to the data order after pooled views are reused.
			views[i].transform.SetSiblingIndex(i);
		}
		var content = GetContent() as RectTransform;
		if (null != content)
		{
			int lines = (views.Count + count - 1) / count;
			// The trailing spacing is dropped: 7 items at 3 per line, with step 110 and spacing
			// 10, give 3 lines and 320; no views give 0.
			float length = Mathf.Max(0f, lines * (isHorizontal ? step.x : step.y) - (isHorizontal ? spacing.x : spacing.y));
			var size = content.sizeDelta;
			if (isHorizontal)
			{
				size.x = length;
			}
			else
			{
				size.y = length;
			}
			content.sizeDelta = size;
		}
	}

	/// <summary>
	/// データ一件ごとにビューを用意して中身を入れる.
	/// </summary>
	private void CreateViews()
	{
		var parent = GetContent();
		for (int i = 0; i < dataList.Count; i++)
		{
			var view = TakeView(parent);
			if (null == view)
			{
				// A prefab without PrefabBehaviour stops here: there is no layout and no init
				// call, and isAllChecked stays false.
				return;
			}
			// Ten-digit zero-padded index, so 7 becomes 0000000007 and names sort in data order.
			view.name = string.Format("{0:D10}", i);
			views.Add(view);
		}
		// Layout runs before initAction, so each callback sees its view already placed.
		ReLayout();
		for (int i = 0; i < views.Count; i++)
		{
			if (null != initAction)
			{
				initAction(views[i], dataList[i]);
			}
		}
		isAllChecked = true;
	}

	/// <summary>
	/// プールのビュー（先に戻したもの）か、プレハブから作ったビュー.
	/// </summary>
	private PrefabBehaviour TakeView(Transform parent)
	{
		while (0 < pool.Count)
		{
			// First in, first out: views come back in the order ResetData pooled them, so an equal
			// count keeps the earlier arrangement.
			var pooled = pool[0];
			pool.RemoveAt(0);
			if (null == pooled)
			{
				continue;	// 戻した後で壊されたビュー
			}
			// A reused view keeps its current parent, since only new instances take the argument;
			// reusedFrame marks this frame for Update's check.
			pooled.gameObject.SafeActive(true);
			reusedFrame = Time.frameCount;
			return pooled;
		}
		var obj = Instantiate(prefab, parent, false);
		var view = obj.GetComponent<PrefabBehaviour>();
		if (null == view)
		{
			AppDebug.LogError("DataViewListScrollComponent: no PrefabBehaviour on " + prefabPath, AppDebug.DEVELOP_TAG);
			Destroy(obj);
			return null;
		}
		// Initialize runs only for new instances, not for views taken from the pool.
		view.Initialize();
		return view;
	}

	private Transform GetContent()
	{
		// Falls back to this object when there is no scroll or the scroll has no content.
		return (null != scrollRect && null != scrollRect.content) ? scrollRect.content : transform;
	}
}
