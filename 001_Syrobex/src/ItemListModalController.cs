/*
 * Modal that lists the user's items in a scroll view. SetData sorts the given list in place and
 * stores an optional row callback and empty-list text. ViewActionPrep then builds one row per
 * item, passing each row its item and that callback, or it shows the empty placeholder when the
 * list has no items.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ItemListModalController : ModalController {
	/// <summary>
	/// スクロールビュー コンポーネント
	/// </summary>
	[SerializeField] private DataViewListScrollComponent dataViewList;
	/// <summary>
	/// 空リスト時
	/// </summary>
	[SerializeField] [DisplayName("空リスト時表示")] private GameObject gmoEmpty;
	[SerializeField] [DisplayName("空リスト文言")] private UnityEngine.UI.Text emptyText;

	// データ
	private List<UserItemDataBase> itemList = null;
	private Action<OtherItemListView> itemAction = null;

	public void SetData(List<UserItemDataBase> list, string empty = "", System.Action<OtherItemListView> callback = null)
    {
		itemList = list;
		// Items with a count of zero sort after owned items, and each group sorts by ascending
		// itemId. For example, with counts 0 and 5 the result is 5 - 0 = 5, which is positive, so
		// the zero item goes last.
		itemList.Sort((a, b)=>{
			if(a.itemCount == 0 && b.itemCount == 0) {
				//双方0ならIDの昇順
				return a.itemId - b.itemId;
			}
			else if(a.itemCount == 0 || b.itemCount == 0) {
				//所持数０ならその方を後ろにする
				return b.itemCount - a.itemCount;
			}
			//  IDの昇順
			return a.itemId - b.itemId;
		});
		itemAction = callback;
		// An empty or null text keeps the label's existing wording.
		if(!string.IsNullOrEmpty(empty)) {
			emptyText.SetLabel(empty);
		}
	}

	protected override void ViewActionPrep()
    {
		CreateItemList(itemList);
		base.ViewActionPrep();
	}

	/// <summary>
	/// リストの作成
	/// </summary>
	/// <param name="list">List.</param>
	private void CreateItemList(List<UserItemDataBase> list) 
    {
		if(0 < list.Count) {
			dataViewList.InitData<UserItemDataBase>(list, "Prefabs/Other/Parts/ItemListView", InitItemDataView);
		}
		gmoEmpty.SafeActive(0 < list.Count ? false : true);
	}

	/// <summary>
	/// スクロールビューのコンポーネントに表示データをセットするデリゲート関数
	/// </summary>
	/// <param name="prefabComponent">Prefab component.</param>
	/// <param name="data">Data.</param>
	private void InitItemDataView(PrefabBehaviour prefabComponent, System.Object data)
    {
		var itemData = data as UserItemDataBase;
		OtherItemListView view = prefabComponent as OtherItemListView;
		view.InitDataView(itemData, itemAction);
		view.ViewWillApper();
	}

	/// <summary>
	/// キャンセルボタン
	/// </summary>
	public override void OnCancelButton()
    {
		this.HideModal();
	}
}
