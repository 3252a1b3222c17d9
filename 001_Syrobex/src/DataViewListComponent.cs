/*
 * Lays out a list of arbitrary data items as a grid of cells inside a scrolling area and keeps
 * live view objects only on items whose positions fall within the visible limits, recycling the
 * rest. InitSetting must run first: it builds the pool and the limit markers, stores the prefab
 * name and the callback that binds data to a view, and sets the position function. InitData then
 * records one ContentsInfo per item with a precomputed grid position, resizes the content rect and
 * calls UpdateActivate. Afterwards Update watches how far checkTrigger has moved and reruns
 * UpdateActivate, which shows items inside the limits and pools the others.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// データビューリストコンポーネント
/// </summary>
public class DataViewListComponent : ContentsBehaviour
{
    /// <summary>
    /// Placeholder rect whose bounds become the visibility limits in Init, which then destroys it;
    /// when null, no limits are made and CheckDisplay treats every item as visible.
    /// </summary>
    [SerializeField]
    private RectTransform preloadArea = null;

    private RectTransform limitBottomLeft;
    private RectTransform limitTopRight;

    /// <summary>
    /// スクロールされている際のチェック用の対象トランスフォーム
    /// </summary>
    public Transform checkTrigger;
    /// <summary>
    /// checkTrigger's local position at the last UpdateActivate; Update measures movement from it.
    /// </summary>
    private Vector3 prePosition;

    private string prefabName;
    private Action<PrefabBehaviour, object> dataViewInitAction;
    private CalculatePositionFunc calculatePositionFunc;
    private Transform parentPool;	// 共通で使う親
    /// <summary>
    /// An item's pos is written to this helper's localPosition so its world position can be read
    /// for CheckDisplay.
    /// </summary>
    private Transform culcPosition;    // 計算用 
    /// <summary>
    /// Inactive views waiting for reuse: PoolPrefab appends to the back and ShowPrefabComponent
    /// takes from the front.
    /// </summary>
    private LinkedList<PrefabBehaviour> poolList;
    private List<ContentsInfo> contentsInfoList = new List<ContentsInfo>();

    /// <summary>
    /// スクロールされる対象
    /// </summary>
    [SerializeField]
    private Transform parentList;

    /// <summary>
    /// 再利用を行うか
    /// </summary>
    private bool isReuseObj = true;

    private enum axis
    {
        HORIZONTAL,
        VERTICAL
    }
    private delegate Vector2 CalculatePositionFunc(int idx);

    /// <summary>
    /// Per-item record whose data, index and grid position are fixed at creation; prefabComponent
    /// holds the attached view or null, and isPoolParent marks a view hidden without being returned
    /// to poolList.
    /// </summary>
    private class ContentsInfo
    {
        public ContentsInfo(object data, int idx, Vector2 pos)
        {
            this.data = data;
            this.idx = idx;
            this.pos = pos;
        }

        public Vector2 pos { get; private set; }
        public object data { get; private set; }
        public int idx { get; private set; }
        public PrefabBehaviour prefabComponent;
        public Boolean isPoolParent;
    }


    #region Layout Group
    // shortcut for layout groups
    [SerializeField] private Vector2 cellSize;
    [SerializeField] private Vector2 spacing;
    [SerializeField] private axis arrangement;
    [SerializeField] private int limitCount;
    /// <summary>
    /// Rows (horizontal arrangement) or columns (vertical) derived by InitData from the item count;
    /// limitCount is the count in the other direction.
    /// </summary>
    private int freeCount;
    [SerializeField] private RectOffset padding;
    #endregion Layout Group

    private Vector2 checkDiffSize = Vector2.one;

    void Update()
    {
        if (checkTrigger == null)
        { return; }

        //check scrollrect
        var ds = checkTrigger.localPosition - prePosition;
        // prePosition is only refreshed inside UpdateActivate, so small movements add up until
        // UtilComponent.CheckDiffSize accepts the total against checkDiffSize.
        if (UtilComponent.CheckDiffSize(ds, checkDiffSize))
        {
            UpdateActivate();
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init()
    {
        poolList = new LinkedList<PrefabBehaviour>();
        // The pool parent is deactivated so views moved under it stop rendering; checkTrigger must
        // already be assigned, since its parent is read here.
        parentPool = UtilComponent.MakeTransform("pool_objects", checkTrigger.parent);
        UtilComponent.SetActive(parentPool, false);

        //Hierarchy上に存在する場合は削除（Editor用であるため）
        if (preloadArea == null)
        { return; }

        // The markers sit beside checkTrigger, at the corners of preloadArea's bounds measured
        // relative to preloadArea's parent.
        limitBottomLeft = UtilComponent.MakeRectTransform("limit_bottom_left", checkTrigger.transform.parent);
        limitTopRight = UtilComponent.MakeRectTransform("limit_top_right", checkTrigger.transform.parent);

        var limitBound = RectTransformUtility.CalculateRelativeRectTransformBounds(preloadArea.transform.parent, preloadArea.transform);
        limitBottomLeft.localPosition = limitBound.min;
        limitTopRight.localPosition = limitBound.max;
        UtilComponent.DestroyObj(preloadArea.gameObject);
    }

    /// <summary>
    /// 生成の初期設定
    /// </summary>
    /// <param name="prefabName"></param>
    /// <param name="dataViewInitAction"></param>
    public void InitSetting(string prefabName, Action<PrefabBehaviour, object> dataViewInitAction)
    {
        Init();

        this.prefabName = prefabName;
        this.dataViewInitAction = dataViewInitAction;
        // Both branches yield cellSize + spacing; e.g. cell (100, 50) with spacing (10, 5) gives a
        // threshold of (110, 55).
        checkDiffSize = ((arrangement == axis.HORIZONTAL
            ? cellSize + spacing
            : checkDiffSize = cellSize + spacing));

        if (culcPosition == null)
        {
            culcPosition = UtilComponent.MakeTransform("calc_position", parentList);
        }

        calculatePositionFunc = CalculatePositionOnLayoutGroup;
    }

    //Set ScrollView Size
    private void SetScrollView(int listCount)
    {
        float x = 0f;
        float y = 0f;
        if (arrangement == axis.HORIZONTAL)
        {
            // Width spans limitCount columns and height spans freeCount rows; e.g. padding left
            // and right 10, cellSize.x 100, spacing.x 10 and limitCount 3 give 10 + 10 + 300 + 20
            // = 340.
            x = ((float)padding.left + (float)padding.right + cellSize.x * (float)(limitCount) + spacing.x * (float)(limitCount - 1));
            y = ((float)padding.top + (float)padding.bottom + cellSize.y * (float)(freeCount) + spacing.y * (float)(freeCount - 1));
        }
        else
        {
            // In vertical arrangement the roles swap: freeCount columns across and limitCount rows
            // down.
            x = ((float)padding.left + (float)padding.right + cellSize.x * (float)(freeCount) + spacing.x * (float)(freeCount - 1));
            y = ((float)padding.top + (float)padding.bottom + cellSize.y * (float)(limitCount) + spacing.y * (float)(limitCount - 1));
        }
        (transform as RectTransform).sizeDelta = new Vector2(x, y);
    }

    //Get element position layout group ver
    private Vector2 CalculatePositionOnLayoutGroup(int idx)
    {
        var pos = Vector2.zero;
        // limitCount must be non-zero, or this integer modulo throws DivideByZeroException.
        var x = idx % limitCount;// 列方向(横方向の左から右)
        var y = idx / limitCount;// 行方向のindex(縦方向の下から上なので)
        if (arrangement == axis.HORIZONTAL)
        {
            // Cell centres measured from the top-left with y going down; e.g. idx 4, limitCount 3
            // (x 1, y 1), padding 10, cell (100, 50), spacing (10, 5) give (170, -90).
            pos.x = (float)padding.left + (float)x * cellSize.x + (float)x * spacing.x + cellSize.x * 0.5f;
            pos.y = (float)-padding.top - (float)y * cellSize.y - (float)y * spacing.y - cellSize.y * 0.5f;
        }
        else
        {
            // Here y picks the column and x the row, and pos.y grows positive, so rows run upward.
            pos.x = (float)padding.left + (float)y * cellSize.x + (float)y * spacing.x + cellSize.x * 0.5f;
            pos.y = (float)padding.top + (float)x * cellSize.y + (float)x * spacing.y + cellSize.y * 0.5f;
        }

        return pos;
    }

    /// <summary>
    /// データ初期化
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="dataList"></param>
    public void InitData<T>(List<T> dataList)
    {
        // 生成してあるコンテンツをプールへ入れる
        PoolPrefabAll();

        // Old entries were pooled just above, so their views return to poolList instead of being
        // lost when the list is cleared.
        contentsInfoList.Clear();
        // Ceiling of Count / limitCount; e.g. 7 items with limitCount 3 give 6 / 3 + 1 = 3. With
        // an empty list and limitCount above 1 it gives 1, since -1 / limitCount truncates to 0.
        freeCount = (((dataList.Count - 1) / limitCount) + 1);

        // スクロールビューのサイズを変更
        SetScrollView(dataList.Count);

        // ここでっドカッと1次配列作って後はアクティブのみをを行う
        foreach (var data in dataList)
        {
            var idx = contentsInfoList.Count;
            var pos = calculatePositionFunc(contentsInfoList.Count);
            var info = new ContentsInfo(data, idx, pos);
            contentsInfoList.Add(info);
        }
        UpdateActivate();
    }

    //Activate child, Inactivate child & pool inactivate child
    private void UpdateActivate()
    {
        // Set before the empty check, so Update's baseline resets even with no items.
        prePosition = checkTrigger.localPosition;

        if (contentsInfoList.Count.Equals( 0))
        { return; }

        // 必ず表示させる部分 
        ContentsInfo firstInfo = contentsInfoList[0];
        // The first and last items are shown on every pass, whatever their position.
        ContentsInfo lastInfo = contentsInfoList[contentsInfoList.Count - 1];

        // 一度表示したものをまだ表示かしていないものを先にリストにいれるために使用する（最後に表示）
        var reActiveList = new List<ContentsInfo>();

        foreach (var info in contentsInfoList)
        {
            culcPosition.localPosition = info.pos;

            // 座標が画面範囲内ならtrue
            bool is_display = this.CheckDisplay(this.culcPosition.position);

            // 必ずアクティブさせる部分
            is_display |= info.Equals(firstInfo);
            is_display |= info.Equals(lastInfo);

            if (is_display)
            {
                // With reuse on, showing waits until the loop ends, so views pooled by off-screen
                // items in this pass are already in poolList when shown items draw from it.
                if (isReuseObj)
                {
                    reActiveList.Add(info);
                }
                else
                {
                    ShowPrefabComponent(info);
                }
            }
            else
            {
                PoolPrefab(info, isReuseObj);
            }
        }


        // 一度表示したものをまだ表示かしていないものは最後に表示
        foreach (var reActiveInfo in reActiveList)
        {
            ShowPrefabComponent(reActiveInfo);
        }
    }

    //Inactivate child & move pool list
    private void PoolPrefabAll()
    {
        foreach (var info in contentsInfoList)
        {
            // Always pools with reuse, so every attached view returns to poolList whatever
            // isReuseObj holds.
            PoolPrefab(info, true);
        }
    }

    //Inactivate child & move pool list
    private void PoolPrefab(ContentsInfo info, Boolean isReuseObj)
    {
        // With reuse off, the view stays inactive on the item with isPoolParent set, so
        // ShowPrefabComponent can reactivate it without rebinding data.
        if (info.prefabComponent == null)
        { return; }

        //データを非表示
        UtilComponent.SetActive(info.prefabComponent, false);

        // 生成したものを再利用するか
        if (isReuseObj)
        {
            //生成したものはプールへ入れ再利用する
            info.prefabComponent.transform.SetParent(parentPool);
            poolList.AddLast(info.prefabComponent);
            info.prefabComponent = null;
        }
        else
        {
            //このタイミングでは削除しない（親とポジションを初期値へ戻さない）
            info.isPoolParent = true;
        }
    }

    private void ShowPrefabComponent(ContentsInfo info)
    {
        // True when the item has no view yet; only then is dataViewInitAction called further down.
        var wasActiveHierarchy = info.prefabComponent == null;

        // すでにプールに入っているオブジェクトならスキップする（親とポジションを初期値へ戻さないため）
        if (!wasActiveHierarchy && !info.isPoolParent)
        { return; }

        var viewComponent = info.prefabComponent;
        if (viewComponent == null && poolList.Count > 0)
        {
            viewComponent = poolList.First.Value;
            poolList.RemoveFirst();
            UtilComponent.SetActive(viewComponent, true);
        }

        if (viewComponent == null)
        {
            // Passes the index as ten zero-padded digits, e.g. idx 42 gives "0000000042". The
            // lines below use viewComponent at once, so they rely on the callback having run
            // before Load returns.
            PrefabBehaviour.Load<PrefabBehaviour>(prefabName, parentList, _view => {
                viewComponent = _view;
            }, Cache.CACHE_TYPE.PANEL, string.Format("{0:D10}", info.idx));
        }

        viewComponent.transform.SetParent(parentList);
        viewComponent.transform.localScale = Vector3.one;
        viewComponent.transform.localPosition = info.pos;

        info.prefabComponent = viewComponent;
        info.isPoolParent = false;

        // A view kept on the item by non-reuse pooling already shows this item's data and is only
        // reactivated; a pooled or newly loaded view is bound through dataViewInitAction.
        if (wasActiveHierarchy)
        {
            dataViewInitAction(viewComponent, info.data);
        }
        else
        {
            UtilComponent.SetActive(viewComponent, true);            
        }
    }

    /// <summary>
    /// Returns false when the world position lies beyond either marker on either axis; a point
    /// exactly on a limit counts as visible, and a missing marker skips its checks.
    /// </summary>
    private bool CheckDisplay(Vector2 targetPos)
    {
        if (this.limitTopRight != null)
        {
            if (this.limitTopRight.position.y < targetPos.y)
            { return false; }

            if (this.limitTopRight.position.x < targetPos.x)
            { return false; }
        }

        if (this.limitBottomLeft != null)
        {
            if (this.limitBottomLeft.position.y > targetPos.y)
            { return false; }

            if (this.limitBottomLeft.position.x > targetPos.x)
            { return false; }
        }

        return true;
    }
}
