/*
 * Interior picker made of decide and cancel buttons and a scroll list of the user's interior
 * items, with one tile marked as selected. Init must run before the view appears, because the list
 * is built in ViewActionWillApper from the stored selection. Tapping another tile moves the mark,
 * reports that item's resource id and updates the name plate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MakeoverView : PrefabBehaviour
{
	[SerializeField]
	[DisplayName("決定ボタン")]
	private ButtonComponent decideButton;

	[SerializeField]
	[DisplayName("キャンセルボタン")]
	private ButtonComponent cancelButton;

	[SerializeField]
	[DisplayName("名前")]
	private GameObject gmoNamePlate;

	[SerializeField]
	private DataViewListScrollComponent itemDataViewList;

	private System.Action decideAction;

	private System.Action cancelAction;

	private System.Action<int> listItemAction;

	private Text nameText;

	private InteriorItemDataView selItemView;

	private int selItemId;

	private void Awake()
	{
		decideButton.SetBtnInit(new BtnOption("決定", 1, OnDecideButton), true);
		cancelButton.SetBtnInit(new BtnOption("キャンセル", 2, OnCancelButton), true);
		isDestory = false;
		isAutoInActive = true;
		nameText = gmoNamePlate.SafeGetComponentInChildren<Text>();
	}

	protected override void ViewActionWillApper()
	{
		MakeItemViewList();
		ViewDidApper();
	}

	public void Init(int select_id, System.Action decide, System.Action cancel, System.Action<int> listItem)
	{
		selItemId = select_id;
		decideAction = decide;
		cancelAction = cancel;
		listItemAction = listItem;
	}

	private void MakeItemViewList()
	{
		if (itemDataViewList != null)
		{
			List<UserItemDataBase> list = new List<UserItemDataBase>();
			foreach (KeyValuePair<int, UserItemDataBase> item in Cache.user.itemInterior)
			{
				list.Add(item.Value);
			}
			AppDebug.Log("MakeInteriorItemViewList " + list.Count, "Develop");
			// With no selection passed in, the first owned item becomes selected; with no owned
			// items selItemId stays as passed.
			if (selItemId <= 0 && list.Count > 0)
			{
				MstItemData itemData = Cache.mst.GetItemData(list[0].itemId);
				selItemId = itemData.itemId;
			}
			itemDataViewList.InitData(list, "Prefabs/Apartment/Parts/InteriorItemDataView", InitItemDataView);
		}
	}

	private void InitItemDataView(PrefabBehaviour prefabComponent, object data)
	{
		InteriorItemDataView interiorItemDataView = prefabComponent as InteriorItemDataView;
		UserItemDataBase userItemDataBase = data as UserItemDataBase;
		bool isSelected = false;
		if (userItemDataBase != null)
		{
			// Tiles are matched by master item id, and the matching tile is remembered so a later
			// tap can unmark it.
			MstItemData itemData = Cache.mst.GetItemData(userItemDataBase.itemId);
			if (itemData.itemId == selItemId)
			{
				isSelected = true;
				selItemView = interiorItemDataView;
			}
			else
			{
				isSelected = false;
			}
		}
		interiorItemDataView.Init(userItemDataBase, isSelected, OnListItemButton);
		interiorItemDataView.ViewWillApper(null);
	}

	private void OnListItemButton(InteriorItemDataView view)
	{
		// Taps on the tile that is already selected are ignored.
		if (!view.isSelect)
		{
			if (null != selItemView)
			{
				selItemView.Selected(false);
			}
			view.Selected(true);
			if (listItemAction != null)
			{
				// The callback receives ResourceId, not the item id that selItemId holds.
				listItemAction(view.ResourceId);
			}
			selItemView = view;
			// The name plate is filled only on a tap, not when the list is first built.
			nameText.SetLabel(view.itemName);
		}
	}

	/// <summary>
	/// Decide and cancel only forward to the callbacks passed to Init.
	/// </summary>
	public void OnDecideButton()
	{
		AppDebug.Log("OnDecideButton", "Develop");
		if (decideAction != null)
		{
			decideAction();
		}
	}

	public void OnCancelButton()
	{
		AppDebug.Log("OnCancelButton", "Develop");
		if (cancelAction != null)
		{
			cancelAction();
		}
	}
}
