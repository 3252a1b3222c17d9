/*
 * Snaps a grid-laid ScrollRect so that one item sits centred, for either a horizontal or a
 * vertical layout. InitScrollCenter stores the item list, picks the middle index and derives a
 * glide speed. The next Update then jumps the content so that item is centred and reports its
 * index through the end callback. When a drag ends, the drag distance becomes a number of items to
 * step, and the centre index is clamped into the list. UpdateScrollCenter then moves the content
 * each frame until the item would be passed, aligns it exactly and reports the new index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Scroll contents component.
///
/// キャラクターカードを中心に、上下左右のキャラクターカードへ流れるようにスクロールする処理を実装しています。
/// 
/// </summary>
public class ScrollContentsComponent : MonoBehaviour ,IEndDragHandler,IDragHandler{

    //配置タイプ
	protected enum arrangementEnum
	{
        HORIZONTAL, //水平
        VERTICAL    //垂直
	}

    //スクロール制御
	[SerializeField] protected arrangementEnum arrangement;
	[SerializeField] protected ScrollRect scrollRect;
    [SerializeField] protected RectTransform content;
    [SerializeField] protected bool isScrollCenter = true;
    protected int centerDataIdx;
    protected Vector2 cellAndSpace;
    protected Vector2 contentDiff;
    [SerializeField] protected int thresholdPixel;
    [SerializeField] protected GridLayoutGroup grid;
    protected Transform centerTransform;
    protected Vector2 preCenterTransPos;
    protected float leftDistance;
    protected bool isMovingToCenter;
    [SerializeField] protected float moveTime = 0.5f;
    protected float velocity;
    protected Vector3 preContentPos = Vector3.zero;
    private List<Transform> transformDataList = new List<Transform>();
    private Action<int> endDataViewAction;
    private bool isInit;
   
    protected virtual void Start()
    {
        // Cell pitch (cell size plus spacing) from the grid, used to turn distances into item
        // counts.
        cellAndSpace = grid.cellSize + grid.spacing;
    }
    //初期化
	protected virtual void Init(List<Transform> dataList)
    {
        transformDataList = dataList;
        // Middle index: 5 items give (5+1)/2-1 = 2, and 4 items give (4+1)/2-1 = 1 by integer
        // division, so an even count picks the lower of the two middle indexes.
        centerDataIdx = Mathf.FloorToInt((dataList.Count + 1) / 2) - 1;
    }
    protected virtual void Update()
    {
        if (!isInit && endDataViewAction != null && transformDataList.Count > 0)
        {
            // This runs on the first frame after InitScrollCenter has supplied a non-empty list
            // and an end callback.
            SetStartPostion();
        }
        //update更新.
        UpdateScrollCenter();
    }
    //更新後のセンターIndex
	protected virtual void UpdateCenterDataId()
    {
        if (!isScrollCenter)
        {
            return;
        }
        contentDiff = GetDiff(preContentPos, content.transform.localPosition);
        int shiftIndexNum = 0;
        if (arrangement == arrangementEnum.HORIZONTAL)
        {
            shiftIndexNum = (int)(-contentDiff.x / cellAndSpace.x);
        }
        else {
            shiftIndexNum = (int)(contentDiff.y / cellAndSpace.y);
        }
        if (shiftIndexNum == 0)
        {
            return;
        }
        // The reference position advances only once a whole step has been counted, so smaller
        // movements keep adding up across frames.
        preContentPos = content.transform.localPosition;

        if (isScrollCenter)
        {
            centerDataIdx = Mathf.Clamp(centerDataIdx + shiftIndexNum, 0, transformDataList.Count - 1);
        }
        else {
            centerDataIdx = (centerDataIdx + transformDataList.Count + shiftIndexNum % transformDataList.Count) % transformDataList.Count;
        }
    }
    //WorldPosition上での距離を取得
	protected Vector2 GetDiff(Vector2 startPos, Vector2 endPos)
    {
        return endPos - startPos;
    }
    //キャラクターカードの中心位置計算
	protected Vector3 GetDataViewPosition(Vector3 content, Vector3 dataView)
    {
        return content + dataView;
    }
    private void SetStartPostion()
    {
		var	centerChara = transformDataList[centerDataIdx];
        // Adding the content offset gives the item's position in the content's parent, and
        // subtracting that moves the item onto the parent's origin.
        Vector3 centerPos = centerChara.transform.localPosition + content.transform.localPosition;
        content.transform.localPosition -= centerPos;
		// The starting index is reported once; isInit then stops Update from repeating this.
		endDataViewAction(centerDataIdx);
		isInit = true;
    }
    //中心化初期化
    public void InitScrollCenter(List<Transform> dataList, Action startAction, Action<int> endAction)
    {
        // With centring off, nothing is stored, so Update never positions the content and no
        // callback ever runs.
        if (!isScrollCenter)
        {
            return;
        }
        Init(dataList);
        endDataViewAction = endAction;
        if (arrangement == arrangementEnum.HORIZONTAL)
        {
            // Speed that covers one cell pitch in moveTime seconds: 200 px cells with 20 px
            // spacing and a moveTime of 0.5 give 440 px per second.
            velocity = (grid.cellSize.x + grid.spacing.x) / moveTime;
        }
        else if (arrangement == arrangementEnum.VERTICAL)
        {
            velocity = (grid.cellSize.y + grid.spacing.y) / moveTime;
        }
    }
    public void OnDrag(PointerEventData evetData)
    {
        
    }
    //ドラッグ終了
	public virtual void OnEndDrag(PointerEventData eventData)
    {
        if (!isScrollCenter)
        {
            return;
        }
		//調整.
        AdjustScroll(eventData);
    }
    //メンバーカードを中心化に調整する
	private void AdjustScroll(PointerEventData eventData)
    {
    	//いくつ戻るのか.
        int moveCount = GetMoveCount(eventData);
        // Clamping stops a long drag at the first or last item: with 3 items, centre 2 and a move
        // of +3, the index stays at 2.
        centerDataIdx = Mathf.Clamp(centerDataIdx + moveCount, 0, transformDataList.Count - 1);
        SetToCenter(transformDataList[centerDataIdx]);
    }
    //シフトするインデックスを取得
	protected int GetShiftIndex(Vector2 centerDataViewPos)
    {
        int shiftIndex = 0;
        if (arrangement == arrangementEnum.HORIZONTAL)
        {
			// Adding half a pitch in the direction of the sign before truncating rounds to the
			// nearest item: with a pitch of 220, x = -120 gives (120+110)/220, which is 1, while x
			// = -100 gives 0.
			shiftIndex = (int)((-centerDataViewPos.x + Mathf.Sign(-centerDataViewPos.x) * (cellAndSpace.x / 2)) / cellAndSpace.x);
        }
        else {
			shiftIndex = (int)((centerDataViewPos.y + Mathf.Sign(centerDataViewPos.y) * (cellAndSpace.y / 2)) / cellAndSpace.y);
        }
        return shiftIndex;
    }
    //先に行くキャラクターカードのカウント数を取得
    protected int GetMoveCount(PointerEventData eventData)
    {
        Vector2 diff = GetDiff(eventData.pressPosition, eventData.position);
        int moveCount = 0;
        // These hold the full cell pitch; the checks below halve it.
        float halfCellAndSpaceX = grid.cellSize.x + grid.spacing.x;
        float halfCellAndSpaceY = grid.cellSize.y + grid.spacing.y;
        if (arrangement == arrangementEnum.HORIZONTAL)
        {
            // Drags shorter than thresholdPixel count as taps and move nothing.
            if (Mathf.Abs(diff.x) < thresholdPixel)
            {
                return moveCount;
            }
            if (Mathf.Abs(diff.x) < halfCellAndSpaceX / 2)
            {
                // A drag past the threshold but under half a pitch still steps one item, against
                // the drag direction: dragging left moves to the next index.
                return -(int)Mathf.Sign(diff.x);
            }
            // With a pitch of 220 and diff.x = -500: (500-110)/220 is about 1.77, which rounds up
            // to 2, and the flipped sign gives +2.
            moveCount = -(int)Mathf.Sign(diff.x) * Mathf.CeilToInt(Mathf.Abs(((-diff.x + Mathf.Sign(diff.x) * (halfCellAndSpaceX / 2)) / halfCellAndSpaceX)));
        }
        if (arrangement == arrangementEnum.VERTICAL)
        {
            if (Mathf.Abs(diff.y) < thresholdPixel)
            {
                return moveCount;
            }
            if (Mathf.Abs(diff.y) < halfCellAndSpaceY / 2)
            {
                // Vertical drags are not flipped: dragging up, toward positive y, moves to the
                // next index.
                return (int)Mathf.Sign(diff.y);
            }
            moveCount = (int)Mathf.Sign(diff.y) * Mathf.CeilToInt(Mathf.Abs(((diff.y - Mathf.Sign(diff.y) * (halfCellAndSpaceY / 2)) / halfCellAndSpaceY)));
        }
        return moveCount;
    }
    //カードの中心化セット
	protected virtual void SetToCenter(Transform nextCenterTransform)
    {
        centerTransform = nextCenterTransform;
        // Offset of the target item from the parent's origin; its direction fixes the glide
        // direction for the whole move.
        preCenterTransPos = content.transform.localPosition + nextCenterTransform.localPosition;
        // Starting at MaxValue makes the first update frame always move instead of finishing.
        leftDistance = float.MaxValue;
        isMovingToCenter = true;
    }
    //中心化調整Update
    protected virtual void UpdateScrollCenter()
    {
        if (!isMovingToCenter)
        {
            return;
        }
        float distance = Vector3.Distance(scrollRect.transform.position, centerTransform.position);
        // Once the distance grows, the last step went past the item; the content is shifted in
        // world space so the item lands exactly on the scroll view's position, and the index is
        // reported.
        if (distance > leftDistance)
        {
            content.transform.position += scrollRect.transform.position - centerTransform.position;
            isMovingToCenter = false;
            endDataViewAction(centerDataIdx);
            return;
        }
        // Each frame moves along the starting offset by velocity × deltaTime, so the speed does
        // not depend on the frame rate.
        content.transform.localPosition -= (Vector3)(preCenterTransPos.normalized * (velocity * Time.deltaTime));
        leftDistance = distance;
    }
}
