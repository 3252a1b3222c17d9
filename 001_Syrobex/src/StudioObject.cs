/*
 * A placeable studio item on the layout grid: it holds its grid cell and size, derives its local
 * position and canvas sorting order from them, and forwards pointer down, click, drag and release
 * events to callbacks set by InitAction. Items flagged as placeable-on can carry stackable
 * children in a row of slots on their top surface. childGridStatus tracks which slots are used,
 * CheckPlaceOnPosition finds a free run for a dropped item, and SetParent and ResetParent move an
 * item on or off a parent and refresh the parent's slots. InitStudioObject must run before any
 * slot method, since it creates childGridStatus.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class StudioObject : PrefabBehaviour,
IPointerDownHandler,
IPointerClickHandler,
IDragHandler,
IPointerUpHandler
{
	[SerializeField] private Studio.LAYOUT_TYPE _layoutType = Studio.LAYOUT_TYPE.NONE;
	[SerializeField] private Canvas orderCanvas = null;

	[SerializeField] private	Studio.GridPosition 	_nowPos;
	[SerializeField] private 	GameObject gmoSelecting		= null;
	
	public int itemId			= 0;

	[Header("上に物を置く場合の設定")]
	[SerializeField]	protected 	bool				_isPlacableOn 		= false;
	[SerializeField] 	protected	int					_sizeX 				= 1;
	[SerializeField] 	protected	int					_sizeY 				= 1;
	[SerializeField] 	protected	UnityEngine.UI.GridLayoutGroup 	childGridGroup		= null;
		
		
	[SerializeField] private 	GameObject[] 	gmoPlaceOnGrids			= null;
	[SerializeField] private 	GameObject[] 	stackableObjects		= null;
	
	protected 	bool isSelecting;

	public int 		serverIndex 	= 1;
	protected 	int 	sortIndex 		= 0;

	private 	Vector2			_localPos = Vector2.zero;

	[SerializeField] protected float _upperGridSize 	= 86f;
	[SerializeField] protected float itemHeight 		= 72f;

	public	List<StudioObject>	childObjects = new List<StudioObject>();
	public	StudioObject		parentObject = null;

	public 	bool 	isConfilmed	= true;

	/// <summary>
	/// One flag per top-surface slot, sizeXOnObject entries in total, true where a child covers
	/// that slot; null until InitStudioObject.
	/// </summary>
	private	bool[]	childGridStatus = null;

	private System.Action<StudioObject, Vector2> tachedAction		= null;
	private System.Action<StudioObject>			 clickedAction		= null;
	private System.Action<StudioObject, Vector2> draggedAction		= null;
	private System.Action<StudioObject, Vector2> draggReleasedAction= null;


	public 	virtual 	bool 				isActive {
		get {return gameObject.activeSelf;}
	}

	public virtual bool isStackable {
		get{return false;}
	}

	public bool isPlacableOn {
		get {return _isPlacableOn;}
	}

	public virtual Studio.OBJECT_TYPE 	objectType {
		get{return Studio.OBJECT_TYPE.OBJECT;}
	}

	/// <summary>
	/// Children sort one above their parent. Otherwise the order grows as the item sits lower,
	/// further right and while selected; wall items are shifted far below and non-floor, non-wall
	/// items far above. The sum is scaled by 60 and sortIndex is added. Example: a floor item at
	/// local y -120 and grid x 3, not selected, with index 5 gives (120+3+0+0)*60+5 = 7385.
	/// </summary>
	public virtual int GetSortOrder() {
		if (parentObject != null) {
			return parentObject.GetNowOrder() + 1;
		}
		int layerSort;
		if (layoutType == Studio.LAYOUT_TYPE.FLOOR) {
			layerSort = 0;
		} else if (layoutType == Studio.LAYOUT_TYPE.WALL) {
			layerSort = -9999;
		} else {
			layerSort = 9999;
		}
		return ((int)(-transform.localPosition.y) 
			+ nowGridPos.x
			+ (isSelecting ? 2 : 0)
			+ layerSort)*60 + sortIndex;
	 }

	/// <summary>
	/// Returns the canvas's stored order when a canvas is set, which can lag GetSortOrder until
	/// UpdateOrder runs.
	/// </summary>
	public int GetNowOrder() {
		if (orderCanvas != null)
		{
			return orderCanvas.sortingOrder;
		}
		return GetSortOrder();
	}

	public Studio.LAYOUT_TYPE layoutType {
		get {return _layoutType;}
	}

	public 	Studio.GridPosition		nowGridPos {
		get {return _nowPos;}
	}

	public int sizeX {
		get {return _sizeX;}
	}

	public int sizeY {
		get {return _sizeY;}
	}

	protected void SetNowGridX(int x) {
		_nowPos.x = x;
	}

	protected void SetNowGridY(int y) {
		_nowPos.y = y;
	}

	protected void SetNowGridPos(int x, int y) {
		_nowPos.x = x;
		_nowPos.y = y;
	}


	protected void SetNowGridPos(Studio.GridPosition gridPos) {
		_nowPos.x = gridPos.x;
		_nowPos.y = gridPos.y;
	}

	/// <summary>
	/// Cells are 86 wide for every layout and 40 high on the floor, 74 on the wall and 86
	/// otherwise; for example, floor cell (2,3) maps to (172,120). The shared _localPos field is
	/// overwritten on each read.
	/// </summary>
	public 	Vector2	mapLocalPosition {
		get {
			switch (layoutType) {
			case Studio.LAYOUT_TYPE.FLOOR:
				_localPos.x = nowGridPos.x * 86;
				_localPos.y = nowGridPos.y * 40;
				break;
			case Studio.LAYOUT_TYPE.WALL:
				_localPos.x = nowGridPos.x * 86;
				_localPos.y = nowGridPos.y * 74;
				break;
			default:
				_localPos.x = nowGridPos.x * 86;
				_localPos.y = nowGridPos.y * 86;
				break;
			}
			return _localPos;
		}
	}

	/// <summary>
	/// An item covers the cells from its grid position up to position plus size minus one on each
	/// axis; a 2x3 item at (1,1) reports true for (2,3) and false for (3,1).
	/// </summary>
	public virtual bool CheckDuplicate(Studio.GridPosition checkPos) {
		if (sizeX == 1 && sizeY == 1) {
			return nowGridPos.x == checkPos.x && nowGridPos.y == checkPos.y;
		} else {
			if (nowGridPos.x <= checkPos.x && checkPos.x <= nowGridPos.x + sizeX - 1) {
				if (nowGridPos.y <= checkPos.y&& checkPos.y <= nowGridPos.y + sizeY - 1) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Top-surface slots: an item of width 1 has 1 slot, width 2 has 3, and width 3 has 5.
	/// </summary>
	public int sizeXOnObject {
		get {
			return sizeX*2 - 1;
		}
	}
	
	/// <summary>
	/// Attaches only when the parent finds a free slot run at this item's current local position.
	/// </summary>
	public void SetParent(StudioObject parentObj) {
		bool isPlaceable = false;
		var pos = 0;
		parentObj.CheckPlaceOnPosition(transform.localPosition, this, out isPlaceable, out pos);
		if (isPlaceable) {
			SetParent(parentObj, pos);
		}
	}

	/// <summary>
	/// Detaches from any previous parent, then sits the item at slot pos on the parent's top, at
	/// the parent's item height. diffSub shifts the child left by half its width difference from
	/// the slots it covers; with slot size 57, a 1-wide child at pos 2 lands at x = 114 - 29/2 =
	/// 100. The grid position becomes (pos, 0).
	/// </summary>
	public void SetParent(StudioObject parentObj, int pos) {
		if (parentObj != null) {
			ResetParent();

			if (!parentObj.childObjects.Contains(parentObj)) {
				parentObj.childObjects.Add(this);
			}
			parentObject = parentObj;
			transform.SetParent(parentObj.transform);
			var diffSub = 86*sizeX - (int)parentObj._upperGridSize*(sizeXOnObject);
			transform.localPosition = new Vector2(pos*parentObj._upperGridSize - diffSub/2, parentObj.itemHeight);
			SetNowGridPos(pos, 0);
			UpdateOrder();

			parentObj.UpdateChildGridStatus();
		}
	}

	/// <summary>
	/// Rebuilds from scratch: all slots are cleared, then each child's run from its grid x across
	/// its sizeXOnObject slots is marked, skipping indices past the end.
	/// </summary>
	public void UpdateChildGridStatus() {
		for (var i = 0; i < childGridStatus.Length; i++) {
			childGridStatus[i] = false;
		}

		foreach (var obj in childObjects) {
			var x = obj.nowGridPos.x;
			for (var i = x; i < x + obj.sizeXOnObject; i++) {
				if (i < childGridStatus.Length) {
					childGridStatus[i] = true;
				}
			}
		}
	}



	/// <summary>
	/// The transform moves to the parent's own parent and keeps its world position, and the old
	/// parent's slots are recomputed without this item.
	/// </summary>
	public void ResetParent() {
		if (parentObject != null) {
			if (parentObject.childObjects.Contains(this)) {
				parentObject.childObjects.Remove(this);
			}
			transform.SetParent(parentObject.transform.parent, true);
			parentObject.UpdateChildGridStatus();
			parentObject = null;
		}
	}

	/// <summary>
	/// Only a placeable-on item receiving a stackable target no wider than itself can succeed. The
	/// drop area runs from one slot left of this item to sizeXOnObject-0.5 slots right, and from a
	/// quarter to one and a quarter item heights above it. The slot is the offset from that left
	/// edge divided by the slot size, and it must be free.
	/// </summary>
	protected void CheckPlaceOnPosition(Vector2 localPos, StudioObject target, out bool isPlaceable, out int pos) {
		pos = 0;
		isPlaceable = false;
		if (_isPlacableOn && target.isStackable) {
			if (target.sizeX <= sizeX) {
				var rectSize = rectTransform.sizeDelta;
				var leftup = (Vector2)transform.localPosition - Vector2.right*_upperGridSize - Vector2.up*itemHeight*0.25f;
				var rightDown = (Vector2)transform.localPosition + Vector2.right*((sizeXOnObject - 0.5f)*_upperGridSize) + Vector2.up*itemHeight*1.25f;
				//他のオブジェクトも今置こうとしているオブジェクトを重なるように100%小さいことは無いが、
				//そのときリーブエリアが微妙に上がり、置けるようになってしまうので足りないものを足します
				if (leftup.x <= localPos.x && localPos.x <= rightDown.x) {
					if (leftup.y <= localPos.y && localPos.y <= rightDown.y) {
						var localX = localPos.x - (transform.localPosition.x - _upperGridSize);
						pos = (int)(localX/_upperGridSize);
						if (pos <= sizeXOnObject) {
							if (pos < childGridStatus.Length) {
								if (!childGridStatus[pos]) {
									isPlaceable = true;
								}
							}
						}
					}
				}
			}

			// A target covering several slots first tries the run starting at pos. If that is
			// blocked, it tries the run ending at the last free slot found, counting leftward.
			// With 5 slots, slot 4 taken and a 3-slot target at pos 2, the forward run fails at 4,
			// so slots 3 down to 1 are tried and pos becomes 1.
			if (isPlaceable && target.sizeXOnObject > 1 ) {
				var isp1 = true;
				var lastAddPos = pos;
				for (var i = pos; i < pos + target.sizeXOnObject; i++) {
					if (i >= childGridStatus.Length || childGridStatus[i]) {
						isp1 = false;
						break;
					} else {
						lastAddPos = i;
					}
				}
				if (!isp1) {
					isp1 = true;
					var firstAddPos = pos;
					for (var i = lastAddPos; i > lastAddPos - target.sizeXOnObject; i--) { 
						if (i < 0 || childGridStatus[i]) {
							isp1 = false;
							break;
						} else {
							firstAddPos = i;
						}
					}
					if (!isp1) {
						isPlaceable = false;
					} else {
						pos = firstAddPos;
					}

				}
			}
		}
	}

	/// <summary>
	/// Checks the target at its current position, highlights the resulting run, and reports whether
	/// it fits.
	/// </summary>
	public bool DisplayPlaceOnGrid(StudioObject target) {
		var isPlaceable = false;
		var pos = 0;
		CheckPlaceOnPosition(target.transform.localPosition, target ,out isPlaceable, out pos);
		DisplayPlaceOnGrid(isPlaceable, pos, target.sizeXOnObject);
		return isPlaceable; //置けるなら置くことにする（2014.2.12）
	}

	/// <summary>
	/// Markers posIdx through posIdx+targetSizeOnObj-1 follow isActive, and every other marker is
	/// turned off.
	/// </summary>
	public void DisplayPlaceOnGrid(bool isActive, int posIdx, int targetSizeOnObj = 1) {
		for (var i = 0; i < gmoPlaceOnGrids.Length; i++) {
			if (posIdx <= i && i <= posIdx + targetSizeOnObj - 1) {
				gmoPlaceOnGrids[i].SafeActive(isActive);
			} else {
				gmoPlaceOnGrids[i].SafeActive(false);
			}
		}
	}

	public void HidePlaceOnGrid() {
		foreach (var obj in gmoPlaceOnGrids) {
			obj.SafeActive(false);
		}
	}

	/// <summary>
	/// Only placeable-on items react. Each start slot whose whole run of the target's width is free
	/// lights that run's markers, and a marker that is already lit stays lit, so the result is the
	/// union of all fitting runs.
	/// </summary>
	public void DisplayStackable(StudioObject target) {
		if (isPlacableOn) {
			foreach (var obj in stackableObjects) {
				obj.SafeActive(false);
			}
			for (var i = 0; i < childGridStatus.Length; i++) {
				var isAdditionalAdd = true;
				for (var j = i; j < i + target.sizeXOnObject; j++) {
					if (j >= childGridStatus.Length || childGridStatus[j]) {
						isAdditionalAdd = false;
						break;
					}
				}
				for (var j = i; j < i + target.sizeXOnObject; j++) {
					if (j < stackableObjects.Length) {
						stackableObjects[j].SafeActive(stackableObjects[j].activeSelf || isAdditionalAdd);
					}
				}
			}
		}
	}

	public void HideStackable() {
		for (var i = 0; i < stackableObjects.Length; i++) {
			stackableObjects[i].SafeActive(false);
		}
	}


	/// <summary>
	/// Sets the cell, position and both indices, then allocates childGridStatus; this must come
	/// before any slot check or UpdateChildGridStatus.
	/// </summary>
	public void InitStudioObject(int gridPosX, int gridPosY, int index) {
		SetNowGridPos(gridPosX, gridPosY);
		transform.localPosition = mapLocalPosition;
		sortIndex = index;
		serverIndex = index;

		isSelecting = false;

		if (orderCanvas != null) {
			orderCanvas.sortingOrder = GetSortOrder();
		}
		childGridStatus = new bool[sizeXOnObject];
		UpdateOrder();
	}

	/// <summary>
	/// Children keep their slot position; only top-level items recompute their cell from their
	/// local position.
	/// </summary>
	public void UpdateGridPosition() {
		if (parentObject == null) {
			SetNowGridPos(StudioManager.GetGridFromLocalPos(layoutType, transform.localPosition));
		}

	}


	public void InitAction(System.Action<StudioObject, Vector2> _tached, System.Action<StudioObject>_clicked,
		System.Action<StudioObject, Vector2> _dragged, System.Action<StudioObject, Vector2> _drgReleased) {
		tachedAction	 	= _tached;
		clickedAction  		= _clicked;
		draggedAction  		= _dragged;
		draggReleasedAction = _drgReleased;
	}

	/// <summary>
	/// Recurses so children stay one above this item's new order.
	/// </summary>
	public virtual void UpdateOrder() {
		if (orderCanvas != null) {
			orderCanvas.sortingOrder = GetSortOrder();
		}
		foreach (var obj in childObjects) {
			if (obj != null) {
				obj.UpdateOrder();
			}
		}
	}

	//運営の配置演出から配置モードに入るときの演出に使用
	public virtual void SelectItem(bool isSelect) {
		// The new selection state reaches the canvas order only when UpdateOrder runs again.
		isSelecting = isSelect;
		gmoSelecting.SafeActive(isSelect);
		if (parentObject != null) {
			parentObject.HidePlaceOnGrid();
		}
	}

	#region IPointerDownHandler implementation

	public virtual void OnPointerClick(PointerEventData pointerEventData)
	{
		if (clickedAction != null) {
			clickedAction(this);
		}
	}
	public virtual void OnPointerDown(PointerEventData pointerEventData)
	{
		if (tachedAction != null) {
			tachedAction(this, pointerEventData.position);
		}
	}

	public virtual void OnDrag(PointerEventData pointerEventData)
	{
		if (draggedAction != null) {
			draggedAction(this, pointerEventData.position);
		}
	}

	public virtual void OnPointerUp(PointerEventData pointerEventData)
	{
		if (draggReleasedAction != null) {
			draggReleasedAction(this, pointerEventData.position);
		}
	}

	#endregion

	#region Button Action

	/// <summary>
	/// Does nothing here; StudioObjectImageView overrides it to switch input through its raycaster.
	/// </summary>
	public virtual void SetButtonActive(bool isActive) {

	}
	#endregion

}
