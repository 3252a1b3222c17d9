/*
 * Drives touch editing of studio objects on the floor, wall and ceiling layers. A touch selects a
 * target object, a drag past a threshold starts editing and moves it, and a release snaps it to a
 * grid cell or onto a placeable parent object. Subclasses choose which objects are targets through
 * IsTarget. selectObject, editStarted and dragStarted track the gesture, the start and last grid
 * positions and parents allow rollback, and trnConvertLocal turns screen points into layer-local
 * coordinates. InitEditMode must run first so the conversion transforms exist. Adding mode,
 * entered through AddStudioObject, sends decide, remove and cancel through caller callbacks and an
 * optional purchase check.
 */
using System;
using Syrobex;
using UnityEngine;
using UnityEngine.UI;

public abstract class StudioEditMode : ContentsBehaviour
{
    /// <summary>
    /// Its "isActive" bool is flipped by the menu button, set false while an object is being added
    /// and set true again when adding ends; null skips all of that.
    /// </summary>
    [SerializeField]
    Animator menuAnimator = null;

    [SerializeField]
    private ButtonComponent btnMenuOnOff = null;

    [SerializeField]
    StudioSelectGird selectGridFloor = null;

    [SerializeField]
    StudioSelectGird selectGridWall = null;

    [SerializeField]
    StudioSelectGird selectGridCelling = null;

    [Header("アイテム系ボタン")]

    [SerializeField]
    ButtonComponent btnEditDecide = null;

    [SerializeField]
    ButtonComponent btnEditCancel = null;

    [SerializeField]
    ButtonComponent btnEditCancel_Bg = null;

    [SerializeField]
    ButtonComponent btnEditRemove = null;

    [SerializeField]
    ButtonComponent btnEditDetail = null;

    /// <summary>
    /// Minimum layer-local distance between the touch start and the current drag point before
    /// editing starts; a shorter drag leaves the object only selected.
    /// </summary>
    [SerializeField]
    float modeChangeDraggDistance = 10.0f;

    /// <summary>
    /// Subtracted from the pointer's local position while dragging; e.g. a pointer at (100,50) puts
    /// the object at (80,30).
    /// </summary>
    [SerializeField]
    Vector2 objDraggAddPos = new Vector2(20,20);

    /// <summary>
    /// Grid of the current layer, switched in SelectItem and ended when the layer changes or
    /// selection ends.
    /// </summary>
    StudioSelectGird selectGrid;
    /// <summary>
    /// Helper transform of the current layer; GetLocalPos moves it to a world point and reads its
    /// localPosition to get that point in the layer's space.
    /// </summary>
    Transform trnConvertLocal;
    /// <summary>
    /// Created once by InitEditMode and reparented under the given roots on every call.
    /// </summary>
    Transform trnConvertLocalFloor;
    Transform trnConvertLocalWall;
    Transform trnConvertLocalCelling;

    /// <summary>
    /// Set when a drag passes the threshold or an object is added; cleared on decide, on end of
    /// selection, or by UpdateEditMode once nothing is selected.
    /// </summary>
    protected bool editStarted = false;
    protected bool dragStarted = false;

    /// <summary>
    /// Also picks the layer DisplayFloorGrid converts positions with.
    /// </summary>
    Studio.LAYOUT_TYPE selectLayoutType = Studio.LAYOUT_TYPE.CELLING;

    /// <summary>
    /// Captured when editing starts; a cancel in confirm-button mode moves the object back here.
    /// </summary>
    Studio.GridPosition startGridPos;
    /// <summary>
    /// Last accepted placement; a release onto an occupied cell returns the object here.
    /// </summary>
    Studio.GridPosition lastGridPos;

    StudioObject startSetParent;
    StudioObject lastSetParent;

    Vector2 draggStartPosition;

    public event Action EventStartEditMode = () => { };

    protected abstract bool IsTarget(StudioObject obj);

    /// <summary>
    /// Callback from InitEditMode, run at the end of EndEditMode.
    /// </summary>
    protected Action endAction;
    

    protected StudioObject selectObject = null;

    /// <summary>
    /// Supplied by AddStudioObject and cleared by EndAddingMode.
    /// </summary>
    Action addingDecide = null;
    Action addingRemove = null;
    Action addingCancel = null;
    /// <summary>
    /// Replaced on each AddStudioObject call; null counts as the purchase being allowed.
    /// </summary>
    Func<bool> checkPurchase = null;

    /// <summary>
    /// True from AddStudioObject until EndAddingMode; blocks the menu toggle and changes what
    /// decide, remove and cancel do.
    /// </summary>
    protected bool isAddingMode = false;
    protected bool fromShop = false;
    /// <summary>
    /// When true, a release decides and deselects at once, and SelectItem skips grid setup for wall
    /// and ceiling objects.
    /// </summary>
    public bool isNoConfilmMode = false;


    /// <summary>
    /// The base getter returns false in both branches; an override returning true makes cancel
    /// restore the start position and a background tap during an edit do nothing.
    /// </summary>
    protected virtual bool isConfilmButtonMode
    {
        get
        {
            if (isNoConfilmMode)
            {
                return false;
            }
            return false;
        }
    }

    /// <summary>
    /// Subclasses overriding Awake call this first to keep these button bindings.
    /// </summary>
    protected virtual void Awake()
    {
        btnEditDecide.SetBtnInit(OnPushItemDecideOne);
        btnEditCancel.SetBtnInit(OnPushItemCancelOne);
        btnEditCancel_Bg.SetBtnInit(OnPushItemCancelBg);
        btnEditDetail.SetBtnInit(OnPushItemDetail);
        btnMenuOnOff.SetBtnInit(OnPushMenuOnOff);
        btnEditRemove.SetBtnInit(OnPushItemRemove);
    }

    /// <summary>
    /// Ignored in adding mode; otherwise flips the menu animator's "isActive" bool.
    /// </summary>
    void OnPushMenuOnOff()
    {
        if(isAddingMode)
        {
            return;
        }

        if (menuAnimator != null)
        {
            if (menuAnimator.GetBool("isActive"))
            {
                menuAnimator.SetBool("isActive", false);
            }
            else
            {
                menuAnimator.SetBool("isActive", true);
            }
        }
    }

    /// <summary>
    /// The three conversion transforms are created only once and reparented under the roots without
    /// keeping world position, so their local coordinates follow each root. Any open grid is then
    /// ended, and StudioManager backs up grid status and clears its removal list before editing
    /// begins.
    /// </summary>
    public virtual void InitEditMode(Transform trnFloorRoot, Transform trnWallRoot, Transform trnCellingRoot, Action selectAction = null)
    {
        endAction = selectAction;

        if (trnConvertLocalFloor == null)
        {
            trnConvertLocalFloor = new GameObject("trnFloorRoot").transform;
        }

        if (trnConvertLocalWall == null)
        {
            trnConvertLocalWall = new GameObject("trnFloorWall").transform;
        }
        
        if (trnConvertLocalCelling == null)
        {
            trnConvertLocalCelling = new GameObject("trnFloorCelling").transform;
        }
    
        trnConvertLocalFloor.SetParent(trnFloorRoot, false);
        trnConvertLocalWall.SetParent(trnWallRoot, false);
        trnConvertLocalCelling.SetParent(trnCellingRoot, false);

        if (selectGrid != null)
        {
            selectGrid.EndGrid();
        }
        
        StudioManager.instance.BackupGridStatus();
        StudioManager.instance.ClearRemoveTargetObjectList();
    }



    /// <summary>
    /// Ends the grid, deselects any object, then runs the callback given to InitEditMode.
    /// </summary>
    public virtual void EndEditMode()
    {
        if (selectGrid != null)
        {
            selectGrid.EndGrid();
        }

        if (selectObject != null)
        {
            EndItemSelect();
        }

        if (endAction != null)
        {
            endAction();
        }
    }

    /// <summary>
    /// Deselects the previous object, selects obj and picks the grid and conversion transform by
    /// layer; any layer other than FLOOR and WALL uses the ceiling ones. obj must be non-null
    /// because its layoutType is read after the null check.
    /// </summary>
    protected virtual void SelectItem(StudioObject obj)
    {
        AppDebug.Log("SelectItem" +obj, "Develop");

        if (selectObject != null)
        {
            selectObject.SelectItem(false);
        }

        selectObject = obj;

        if (selectObject != null)
        {
            selectObject.SelectItem(true);
        }

        // The old grid is ended only on a layer change, since selectGrid is about to point at
        // another layer's grid.
        if (selectLayoutType != obj.layoutType && selectGrid != null)
        {
            selectGrid.EndGrid();
        }
        
        switch (obj.layoutType)
        {
        case Studio.LAYOUT_TYPE.FLOOR:
            selectGrid = selectGridFloor;
            trnConvertLocal = trnConvertLocalFloor;
            break;
            
        case Studio.LAYOUT_TYPE.WALL:
            selectGrid = selectGridWall;
            trnConvertLocal = trnConvertLocalWall;
            break;
            
        default:
            selectGrid = selectGridCelling;
            trnConvertLocal = trnConvertLocalCelling;
            break;
        }
        selectLayoutType = obj.layoutType;

        //自由に配置できるモードのOFF
        if (!isNoConfilmMode && obj.layoutType != Studio.LAYOUT_TYPE.FLOOR)
        {
            // For wall and ceiling objects outside no-confirm mode, the grid is shown for the
            // object; if it sits on a parent, the parent's placement guide at the object's x and
            // width is shown and the layer grid hidden.
            if (selectGrid != null)
            {
                selectGrid.SetGrid(selectObject);
            }

            if (selectObject.parentObject != null)
            {
                int sx = selectObject.nowGridPos.x;
                selectObject.parentObject.DisplayPlaceOnGrid(true, sx, selectObject.sizeXOnObject);

                if (selectGrid != null)
                {
                    selectGrid.HideGrid();
                }
            }
        }
    }

    /// <summary>
    /// Snapshots position and parent as both start and last placement before raising
    /// EventStartEditMode.
    /// </summary>
    protected virtual void StartEditMode(StudioObject obj)
    {
        AppAudioManager.PlaySE(14, Cache.CACHE_TYPE.PANEL);
        editStarted = true;

        startGridPos = obj.nowGridPos;
        lastGridPos = startGridPos;
        startSetParent = obj.parentObject;
        lastSetParent = obj.parentObject;

        EventStartEditMode();
    }

    /// <summary>
    /// Detaching from the parent and hiding its guide lets the object follow the pointer freely.
    /// </summary>
    protected virtual void StartDrag(StudioObject obj)
    {
        dragStarted = true;

        if (obj.parentObject != null)
        {
            obj.parentObject.HidePlaceOnGrid();
            obj.ResetParent();
        }
    }

    /// <summary>
    /// Writes the object's current position into its grid data before deselecting, so the placement
    /// is kept.
    /// </summary>
    protected virtual void EndItemSelect()
    {
        if (selectObject != null)
        {
            selectObject.UpdateGridPosition();

            selectObject.SelectItem(false);
        }

        if (selectGrid != null)
        {
            selectGrid.EndGrid();
        }

        editStarted = false;
        selectObject = null;
    }

    /// <summary>
    /// Floor objects are left unchanged; with a parent the object attaches at gridPos.x, otherwise
    /// it is placed at the grid's local position and its order refreshed.
    /// </summary>
    protected virtual void MoveObjectToGrid(StudioObject obj, Studio.GridPosition gridPos, StudioObject parent = null)
    {
        if (obj.layoutType != Studio.LAYOUT_TYPE.FLOOR)
        {
            if (parent != null)
            {
                obj.SetParent(parent, gridPos.x);
            }
            else
            {
                obj.transform.localPosition = StudioManager.GetLocalPosFromGrid(obj.layoutType, gridPos);

                obj.UpdateOrder();
            }
        }
    }

    /// <summary>
    /// With the base isConfilmButtonMode, back commits the current edit before ending.
    /// </summary>
    public virtual void OnBack()
    {
        if (isConfilmButtonMode)
        {
            OnPushItemCancelOne();
        }
        else
        {
            OnPushItemDecideOne();
        }

        EndEditMode();
    }

    /// <summary>
    /// Commits the position. In adding mode the purchase check decides: on success addingDecide
    /// runs and adding mode ends; on failure the addition is cancelled, which removes the object,
    /// and a modal offers the recycle shop page. Outside adding mode the object stays selected.
    /// </summary>
    public virtual void OnPushItemDecideOne()
    {
        editStarted = false;
        if (selectObject != null)
        {
            selectObject.UpdateGridPosition();
        }

        if (isAddingMode)
        {
            if (checkPurchase == null || checkPurchase())
            {
                if (addingDecide != null)
                {
                    addingDecide();
                }
                EndAddingMode();
            }
            else
            {
                OnPushItemCancelOne();

                string message = "ツキノスナが足りません！\nリサイクルショップに移動しますか？";
                ModalMonoManager.OpenSystemMessageModal(" ", message, BTN_TYPE.BOTH, new BtnOption("移動する", BtnOption.BTNTAG.POSITIVE, ()=>{
                    int ___tabType = 2;
                    Syrobex.PageManager.Open(PageNames.STUDIO_RECYCLE_SHOP, true, ___tabType);
                }),new BtnOption("キャンセル", BtnOption.BTNTAG.NEGATIVE, null));
            }
        }
    }

    /// <summary>
    /// For SIMPLE objects the children are copied into an array first, so the loop does not walk
    /// the live list while objects are removed; other objects are removed as characters. Adding
    /// mode then uses the same purchase check as decide.
    /// </summary>
    public virtual void OnPushItemRemove()
    {
        if (selectObject.objectType == Studio.OBJECT_TYPE.SIMPLE)
        {
            StudioObject[] objList = new StudioObject[selectObject.childObjects.Count];
            selectObject.childObjects.CopyTo(objList);

            foreach (StudioObject childObj in objList)
            {
                StudioManager.instance.RemoveStudioObject(childObj, false);
            }

            StudioManager.instance.RemoveStudioObject(selectObject, false);
        }
        else
        {
            StudioManager.instance.RemoveStudioChara(selectObject as StudioChara);
        }

        EndItemSelect();
        if (isAddingMode)
        {
            if (checkPurchase == null || checkPurchase())
            {
                if (addingRemove != null)
                {
                    addingRemove();
                }
                EndAddingMode();
            }
            else
            {
                OnPushItemCancelOne();

                string message = "ツキノスナが足りません！\nリサイクルショップに移動しますか？";
                ModalMonoManager.OpenSystemMessageModal(" ", message, BTN_TYPE.BOTH, new BtnOption("移動する", BtnOption.BTNTAG.POSITIVE, ()=>{
                    int ___tabType = 2;
                    Syrobex.PageManager.Open(PageNames.STUDIO_RECYCLE_SHOP, true, ___tabType);
                }),new BtnOption("キャンセル", BtnOption.BTNTAG.NEGATIVE, null));
            }
        }
    }


    /// <summary>
    /// A tap on the background decides; in confirm-button mode it cancels instead, and is ignored
    /// while an edit is running.
    /// </summary>
    void OnPushItemCancelBg()
    {
        if (isConfilmButtonMode)
        {
            if(editStarted)
            {
                return;
            }

            OnPushItemCancelOne();
        }
        else
        {
            OnPushItemDecideOne();
        }
    }

    /// <summary>
    /// Outside adding mode this optionally rolls back and deselects. In adding mode it runs
    /// addingCancel, removes the new object, deselects and leaves adding mode.
    /// </summary>
    public virtual void OnPushItemCancelOne()
    {
        if (!isAddingMode)
        {
            if (isConfilmButtonMode)
            {
                if (editStarted)
                {
                    MoveObjectToGrid(selectObject, startGridPos, startSetParent);
                }
            }
            EndItemSelect();
        }
        else
        {
            if (addingCancel != null)
            {
                addingCancel();
            }

            if (selectObject != null)
            {
                if (selectObject.objectType == Studio.OBJECT_TYPE.SIMPLE)
                {
                    StudioManager.instance.RemoveStudioObject(selectObject, true);
                }
                else
                {
                    StudioManager.instance.RemoveStudioChara(selectObject as StudioChara);
                }
            }
            EndItemSelect();
            EndAddingMode();
        }
    }

    protected virtual void EndAddingMode()
    {
        if (menuAnimator != null)
        {
            menuAnimator.SetBool("isActive", true);
        }
        isAddingMode = false;
        fromShop = false;
        addingDecide = null;
        addingRemove = null;
        addingCancel = null;
    }

    /// <summary>
    /// The base version only shows a not-implemented error modal for a selected object.
    /// </summary>
    public virtual void OnPushItemDetail()
    {
        if (selectObject == null)
        {
            return;
        }

        ModalMonoManager.OpenMessageModal("エラー", "まだ未実装です。", BTN_TYPE.CLOSE);
    }

    /// <summary>
    /// Clears a stale editStarted once the selection is gone, so the next touch can select again.
    /// </summary>
    public void UpdateEditMode()
    {
        if ( editStarted
            && selectObject == null)
        {
            editStarted = false;
        }
    }

    /// <summary>
    /// The touch point is recorded for every object. When editing is already running, non-confirm
    /// mode commits it and selects the touched target, since SelectItem itself leaves editStarted
    /// unchanged.
    /// </summary>
    public virtual void OnTouchedObject(StudioObject obj, Vector2 screenPos )
    {
        draggStartPosition = screenPos;

        if (IsTarget(obj))
        {
            if (!editStarted)
            {
                SelectItem(obj);
            }

            if (!isConfilmButtonMode && editStarted && selectObject != null)
            {
                OnPushItemDecideOne();
                SelectItem(obj);
            }
        }
    }

    public virtual void OnClickedObject(StudioObject obj)
    {
    }

    /// <summary>
    /// Only a target that is not in an edit, or the one being edited, reacts. Before editing, e.g.
    /// with a threshold of 10, a start at local (0,0) and a drag to (6,8) give distance 10 and
    /// start editing. During editing the first placeable object that accepts obj shows its guide,
    /// the rest are hidden, and the layer grid is shown only if none accepted.
    /// </summary>
    public virtual void OnDraggedObject(StudioObject obj, Vector2 screenPos)
    {
        Vector2 localPos = GetLocalPos(obj.layoutType, screenPos);

        if (IsTarget(obj))
        {
            if (!editStarted || selectObject == obj)
            {
                if (!editStarted)
                {
                    if(Vector2.Distance(GetLocalPos(obj.layoutType, draggStartPosition), localPos) >= modeChangeDraggDistance)
                    {
                        StartEditMode(obj);
                    }
                }
                else
                {
                    bool findPlaceOnObj = false;
                    
                    foreach (StudioObject checkObj in StudioManager.instance.GetStudioObjectList())
                    {
                        if (checkObj.isPlacableOn)
                        {
                            if (!findPlaceOnObj)
                            {
                                if (checkObj.DisplayPlaceOnGrid(obj))
                                {
                                    if (selectGrid != null)
                                    {
                                        selectGrid.HideGrid();
                                    }

                                    findPlaceOnObj = true;
                                }
                            }
                            else
                            {
                                checkObj.HidePlaceOnGrid();
                            }
                        }
                    }

                    obj.transform.localPosition = localPos - objDraggAddPos;
                    obj.UpdateOrder();


                    if (!findPlaceOnObj)
                    {
                        DisplayFloorGrid(localPos);
                    }
                }

                // Also runs in the call that just started editing, so the object leaves its parent
                // on the first qualifying drag.
                if (!dragStarted && editStarted)
                {
                    StartDrag(obj);
                }
            }
        }
    }

    /// <summary>
    /// dragStarted is cleared even when no edit is running.
    /// </summary>
    public virtual void OnReleasedObject(StudioObject obj, Vector2 screenPos)
    {
        dragStarted = false;

        if (!editStarted)
        {
            return;
        }

        AppAudioManager.PlaySE(14, Cache.CACHE_TYPE.PANEL);
        Vector2 localPos = GetLocalPos(obj.layoutType, screenPos);

        if (selectObject == obj)
        {
            // The cell comes from the pointer position, not from the offset object position.
            Studio.GridPosition gridPos = StudioManager.GetGridFromLocalPos(obj.layoutType, localPos);

            StudioObject findParent = null;
            foreach (StudioObject checkObj in StudioManager.instance.GetStudioObjectList())
            {
                if (checkObj.isPlacableOn)
                {
                    if (findParent == null)
                    {
                        if (checkObj.DisplayPlaceOnGrid(obj))
                        {
                            if (selectGrid != null)
                            {
                                selectGrid.HideGrid();
                            }

                            findParent = checkObj;
                        }
                    }
                    else
                    {
                        checkObj.HidePlaceOnGrid();
                    }
                }
            }

            // A placeable parent wins over any grid cell; otherwise an occupied cell sends the
            // object back to its last placement and refreshes the guides, and a free cell becomes
            // the new last placement.
            if (findParent != null)
            {
                obj.SetParent(findParent);
                lastGridPos = obj.nowGridPos;
                lastSetParent = findParent;
            }
            else
            {
                bool isDuplicated = StudioManager.instance.CheckObjectDuplicate(obj, gridPos);

                if (isDuplicated)
                {
                    MoveObjectToGrid(obj, lastGridPos, lastSetParent);

                    if (obj.parentObject != null)
                    {
                        int sx = selectObject.nowGridPos.x;

                        if (selectGrid != null)
                        {
                            selectGrid.HideGrid();
                        }

                        selectObject.parentObject.DisplayPlaceOnGrid(true, sx, selectObject.sizeXOnObject);
                    }
                    else
                    {
                        DisplayFloorGrid(obj.transform.localPosition);
                    }
                }
                else
                {
                    MoveObjectToGrid(obj, gridPos);
                    lastGridPos = gridPos;
                    lastSetParent = null;

                    DisplayFloorGrid(obj.transform.localPosition);

                    obj.UpdateGridPosition();
                }
            }
        }
        // In no-confirm mode every release during an edit decides and deselects, whether or not
        // obj was the selection.
        if (isNoConfilmMode)
        {
            OnPushItemDecideOne();
            EndItemSelect();
        }
    }

    /// <summary>
    /// Only cells with x from 0 to 10 and y from 0 to 4 move the grid; e.g. (11,2) leaves it where
    /// it was.
    /// </summary>
    protected void DisplayFloorGrid(Vector2 localPos)
    {
        if (selectGrid != null)
        {
            Studio.GridPosition gridPos = StudioManager.GetGridFromLocalPos(selectLayoutType, localPos);
            
            if( 0 <= gridPos.x && gridPos.x < 11 && 0 <= gridPos.y && gridPos.y < 5)
            {
                selectGrid.UpdateGridPosition(gridPos);
            }
        }
    }
    /// <summary>
    /// Unlike the position overload, this applies gridPos without a range check.
    /// </summary>
    protected void DisplayFloorGrid(Studio.GridPosition gridPos)
    {
        if (selectGrid != null)
        {
            selectGrid.UpdateGridPosition(gridPos);
        }
    }

    /// <summary>
    /// The transform is picked by type only when none is set yet; after that the current layer's
    /// transform is used whatever type is passed. The depth is the z gap between the main camera
    /// and that transform, so ScreenToWorldPoint lands on its plane; moving the transform there and
    /// reading localPosition gives the result.
    /// </summary>
    protected Vector2 GetLocalPos(Studio.LAYOUT_TYPE type, Vector2 screenPos)
    {
        if (trnConvertLocal == null)
        {
            if (type == Studio.LAYOUT_TYPE.FLOOR)
            {
                trnConvertLocal = trnConvertLocalFloor;
            }
            else if (type == Studio.LAYOUT_TYPE.WALL)
            {
                trnConvertLocal = trnConvertLocalWall;
            }
            else
            {
                trnConvertLocal = trnConvertLocalCelling;
            }
        }

        Vector3 pos = screenPos;
        pos.z = trnConvertLocal.position.z - Camera.main.transform.position.z;

        Vector3 worldPos = Camera.main.ScreenToWorldPoint(pos);

        trnConvertLocal.position = worldPos;

        return trnConvertLocal.localPosition;
    }

    /// <summary>
    /// Commits any current selection, closes the menu and stores the callbacks. The object is
    /// marked unconfirmed, selected and put into editing at once with no drag threshold. If its
    /// start cell is occupied, a modal opens whose close button cancels the addition.
    /// </summary>
    public virtual void AddStudioObject(StudioObject obj, Action decide, Action remove, Action cancel, bool _isFromShop = false, Func<bool> _checkPurchase = null)
    {
        if (selectObject != null)
        {
            OnPushItemDecideOne();
        }

        if (menuAnimator != null)
        {
            menuAnimator.SetBool("isActive", false);
        }
        isAddingMode = true;
        fromShop = _isFromShop;
        AppDebug.Log("AddStudioObject:" + obj, "Develop");

        addingDecide = decide;
        addingRemove = remove;
        addingCancel = cancel;
        checkPurchase = _checkPurchase;


        obj.isConfilmed = false;
        SelectItem(obj);
        StartEditMode(obj);

        bool isDuplicated = StudioManager.instance.CheckObjectDuplicate(obj, obj.nowGridPos);
        if (isDuplicated)
        {
            ModalMonoManager.OpenMessageModal(string.Empty, "配置できる場所がありません", BTN_TYPE.CLOSE, null, new BtnOption("閉じる", BtnOption.BTNTAG.NEGATIVE, OnPushItemCancelOne));
        }
    }
}
