/*
 * Base panel for a scrolling item list whose entries can be pulled out and dropped onto scene
 * objects carrying the tag named by targetTagName. MakeItemViewList fills the list through the
 * subclass's InitItemDataView and routes the scroll rect's drag events to this class. OnBeginDrag
 * records the pressed item and its screen position. OnDrag feeds the circle layout until the
 * pointer has moved far enough right to spawn a copy that follows it. OnEndDrag passes the object
 * under the pointer to UseItem when its tag matches, then destroys the copy and restores
 * scrolling.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Syrobex;

public abstract class DragListItemPanelController : PanelController
{
	[SerializeField, DisplayName("ドラッグ開始時エフェクト")] protected GameObject dragEffectPrefab = null;

	[SerializeField] protected DataViewListScrollComponent itemDataViewList = null;

	/// <summary>
	/// Set in OnBeginDrag and cleared at the end of OnEndDrag, after UseItem, so subclasses can
	/// read it while handling a drop.
	/// </summary>
	protected GameObject selItem = null; // ドラッグ対象
	/// <summary>
	/// Copy of selItem that follows the pointer; it stays null until the drag passes the threshold
	/// in OnDrag.
	/// </summary>
	protected GameObject dragObject = null;    // ドラッグ操作の対象
	/// <summary>
	/// Scroll position at press time, restored when the copy is spawned.
	/// </summary>
	protected Vector2 preContentPosition;   // スクロールの状態
	protected Vector2 pressPosition = new Vector2(0, 0);   // 表示開始時の座標を格納するもの
	protected float viewportHalfWidth = 0;    // 表示領域を半分にした幅
	protected CircleLayoutGroup layoutgroup = null;
	protected Syrobex.ParticleEffectManager.EffectData effectData = null;

	//----------------------------------------------------------------------
	/// <summary>
	/// アイテムプレハブのパス
	/// </summary>
	///----------------------------------------------------------------------
	protected abstract string itemPrefabPath { get; }

	//----------------------------------------------------------------------
	/// <summary>
	/// 投げアイテム使用ターゲットのエリア名称
	/// </summary>
	///----------------------------------------------------------------------
	protected abstract string targetTagName { get; }	// このタグのオブジェクトの上にドロップ可能

	//----------------------------------------------------------------------
	/// <summary>
	/// ドラッグ表示のリストが存在するかを返す
	/// </summary>
	/// <value></value>
	//----------------------------------------------------------------------
	protected bool isDrag{ get{ return selItem != null; }}


	//----------------------------------------------------------------------
	//! 表示要素を作成
	/// $param name = "T" type= "型"
	/// $param name = "list" type= "要素リスト"
	//----------------------------------------------------------------------
	protected void MakeItemViewList<T>(List<T> list) 
		where T : class
	{
		if (itemDataViewList != null)
		{
			itemDataViewList.InitData<T>(list, itemPrefabPath, this.InitItemDataView);

			// イベントを登録
			UniScrollRect scrollRect = itemDataViewList.scrollRect as UniScrollRect;	// エリアドロップアイテム
			if (scrollRect != null)
			{
				// isOverrule is forced on, so the layout group is always looked up from the
				// content here.
				scrollRect.isOverrule = true;
				scrollRect.onBeginDrag = this.OnBeginDrag;
				scrollRect.onDrag = this.OnDrag;
				scrollRect.onEndDrag = this.OnEndDrag;
				scrollRect.stopMovement = this.StopMovement;
				if (scrollRect.isOverrule)
				{
					layoutgroup = scrollRect.content.GetComponent<CircleLayoutGroup>();
				}
			}
		}
	}

	//----------------------------------------------------------------------
	/// <summary>
	/// アイテムの生成直後の初期化処理
	/// /// $param name = "prefabComponent" type= "生成されたプレハブのコンポーネント"
	/// /// $param name = "data" type= "ドラッグ情報"
	/// </summary>
	///----------------------------------------------------------------------
	protected virtual void InitItemDataView(PrefabBehaviour prefabComponent, object data)
	{
	}

	//----------------------------------------------------------------------
	/// <summary>
	/// アイテム使用
	/// /// $param name = "target" type= "対象ゲームオブジェクト"
	/// </summary>
	///----------------------------------------------------------------------
	protected virtual void UseItem(GameObject target)
	{
	}

	//----------------------------------------------------------------------
	/// <summary>
	/// ドラッグ状態開始時/// $param name = "eventData" type= "ドラッグ情報"
	/// </summary>
	///----------------------------------------------------------------------
	protected virtual void OnBeginDrag(PointerEventData eventData)
	{
		//渡ってきたオブジェクトの座標を取る
		if(null == eventData.pointerPress)
		{
			return;
		}

		// If the pressed item's SelectListItemView says it cannot be dragged, selItem is cleared,
		// so later OnDrag calls only scroll.
		selItem = eventData.pointerPress;

		// ドラッグ可能対象かを判定
		SelectListItemView itemView = selItem.GetComponent<SelectListItemView>();
		if (itemView != null)
		{
			if (!itemView.isDrag)
			{
				selItem = null;
				return;
			}
		}

		Vector3 pos = Camera.main.WorldToScreenPoint(eventData.pointerPress.transform.position);	// ワールド座標をスクリーン座標に変換
		preContentPosition = itemDataViewList.scrollRect.content.anchoredPosition;	// スクロール状態
		pressPosition.x = pos.x;    // 始点を記録
		pressPosition.y = pos.y;    // 始点を記録
		// Half the viewport width is the rightward distance the pointer must move before the item
		// detaches.
		viewportHalfWidth = itemDataViewList.scrollRect.viewport.sizeDelta.x / 2;	// 表示領域を半分にした幅
	}

	//----------------------------------------------------------------------
	/// <summary>
	/// ドラッグ状態中/// $param name = "eventData" type= "ドラッグ情報"
	/// </summary>
	///----------------------------------------------------------------------
	protected virtual void OnDrag(PointerEventData eventData)
	{
		if (null == dragObject)
		{
			// Until a copy exists, drag input also goes to the circle layout so that the list
			// keeps moving.
			if (null != layoutgroup)
			{
				layoutgroup.OnDrag (eventData);
			}
		}
		if (null == selItem) { return; }

		// ドラッグ可能対象かを判定
		SelectListItemView itemView = selItem.GetComponent<SelectListItemView>();
		if (itemView != null && itemView.isSelect)
		{
			AppDebug.Log("OnDrag can't drag object is select", "Develop");
			return;
		}

		if (null == dragObject)
		{
			// Only rightward movement counts. With a 600 px viewport, the pointer must be more
			// than 300 px right of the pressed item's screen position; moving left never detaches.
			Vector2 moveSize = eventData.position - pressPosition;
			if (viewportHalfWidth < moveSize.x)
			{//一定距離動かしたら
				dragObject = ObjectManager.Instantiate(selItem, transform);	// 生成し
				SelectListItemView view = dragObject.GetComponent<SelectListItemView>();
				if (view != null)
				{
					view.OnAfterInstantiate();
				}
				// The copy must not block raycasts, otherwise the drop raycast in OnEndDrag would
				// hit the copy instead of the target under it.
				dragObject.AddComponent<CanvasGroup>().blocksRaycasts = false;	// ドラッグ操作の対象としない設定
				itemDataViewList.scrollRect.StopMovement();	// スクロールを停止
				itemDataViewList.scrollRect.vertical = false;	// スクロールを禁止
				// Undoes any scrolling that happened between the press and the detach.
				itemDataViewList.scrollRect.content.anchoredPosition = preContentPosition;
				if (dragEffectPrefab != null)
				{
					effectData = ApartmentManager.CreateEffect(dragEffectPrefab, dragObject.transform, Vector3.zero, Quaternion.identity, 0);
				}
			}
		}
		if (null != dragObject)
		{
			// The copy is placed at the pointer, then dragOffset is added in local space.
			dragObject.transform.position = ApartmentManager.ScreenToWorldPoint(eventData.position);	// ドラッグ操作の座標に変換(zは0)
			dragObject.transform.localPosition += dragOffset;
		}
	}

	[SerializeField,DisplayName("ドラッグオブジェクト表示オフセット")] protected Vector3 dragOffset = default(Vector3);

	//----------------------------------------------------------------------
	/// <summary>
	/// ドラッグ状態終了時
	/// /// $param name = "eventData" type= "ドラッグ情報"
	/// </summary>
	///----------------------------------------------------------------------
	protected virtual void OnEndDrag(PointerEventData eventData)
	{
		if(effectData != null)
		{
			// The effect is unparented first so that destroying the copy does not destroy the
			// effect along with it.
			effectData.gameObject.transform.SetParent(null);
		}
		if (null != dragObject)
		{
			GameObject target = eventData.pointerCurrentRaycast.gameObject;	// レイキャストをしているオブジェクトを取る
			if (null != target)
			{
            	// Only objects with the subclass's tag count as drop targets; any other drop just
            	// destroys the copy.
            	if (target.CompareTag(targetTagName))
				{// 今回の場合Area内ならばtrue
            	    UseItem(target);
            	}
			}
            Destroy(dragObject);
            dragObject = null;
        }
		// 操作状態を戻す
        itemDataViewList.scrollRect.vertical = true;
		// ドラッグ不可(通常のスクロール状態)にする
        selItem = null;
    }

	//----------------------------------------------------------------------
	/// <summary>
	/// ドラッグ操作途中で操作禁止になった時
	/// </summary>
	///----------------------------------------------------------------------
	protected virtual void StopMovement()
	{
		// Forwards the stop to the circle layout, if one was found in MakeItemViewList.
		if (null != layoutgroup)
		{
			layoutgroup.StopMovement();
		}
	}
}
