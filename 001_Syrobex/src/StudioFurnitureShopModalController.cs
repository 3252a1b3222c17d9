using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The recycle shop's furniture on sale now, by the four tabs. Exchange opens the quantity modal,
/// whose purchase goes to the purchase callback; trial closes the shop and puts the piece in the
/// room to try. New marks show on pieces whose sale began after the shop was last shown.
/// isResetScroll opens the floor tab; otherwise the tab last shown opens again.
/// </summary>
public class StudioFurnitureShopModalController : StudioFurnitureListModal
{
	private static DateTime lastDisplayedTime = DateTime.MinValue;

	private DateTime displayedTime;
	private Dictionary<int, MstShopRecycleData> recycleByItem = new Dictionary<int, MstShopRecycleData>();
	private Action<MstShopRecycleData, int> purchaseAction;
	private Action<MstShopRecycleData> tryPutAction;
	private Action reloadAction;

	public void Init(bool isResetScroll, Action<MstShopRecycleData, int> _purchaseAction, Action<MstShopRecycleData> _tryPutAction, Action _reloadAction)
	{
		if (isResetScroll)
		{
			lastOpenedFurnituretype = AppDefine.FURNITURE_TYPE.FLOOR;
		}
		purchaseAction = _purchaseAction;
		tryPutAction = _tryPutAction;
		reloadAction = _reloadAction;
	}

	protected override string listPrefabPath
	{
		get { return "Prefabs/Studio/Parts/StudioFurnitureShopView"; }
	}

	protected override Dictionary<AppDefine.FURNITURE_TYPE, List<UserItemDataBase>> CreateFurnitureDataList()
	{
		displayedTime = lastDisplayedTime;
		lastDisplayedTime = AppDateTime.Now;
		List<MstShopRecycleData> recycles = new List<MstShopRecycleData>(Cache.mst.shopRecycle.Values);
		recycles.Sort((x, y) => x.orderNo - y.orderNo);
		Dictionary<AppDefine.FURNITURE_TYPE, List<UserItemDataBase>> listData = new Dictionary<AppDefine.FURNITURE_TYPE, List<UserItemDataBase>>();
		foreach (MstShopRecycleData recycle in recycles)
		{
			MstStudioFurnitureData furniture = Cache.mst.GetFurnitureData(recycle.itemId);
			if (furniture == null || !recycle.isSalesPeriod || recycleByItem.ContainsKey(recycle.itemId))
			{
				continue;
			}
			recycleByItem.Add(recycle.itemId, recycle);
			if (!listData.ContainsKey(furniture.furnityreType))
			{
				listData.Add(furniture.furnityreType, new List<UserItemDataBase>());
			}
			UserItemDataBase userItem = Cache.user.GetFurnitureItem(recycle.itemId);
			listData[furniture.furnityreType].Add(userItem != null ? userItem : new UserItemDataBase(recycle.itemId, 0));
		}
		return listData;
	}

	protected override void InitFurtnireDataView(PrefabBehaviour obj, object data)
	{
		UserItemDataBase userItem = data as UserItemDataBase;
		MstShopRecycleData recycle = recycleByItem[userItem.itemId];
		StudioFurnitureShopView view = obj as StudioFurnitureShopView;
		view.InitStudioInterior(recycle, new UserRecycleShopData(recycle), Cache.user.GetFurnitureItem(userItem.itemId), displayedTime, OnExchange, OnTrial);
		view.ViewWillApper();
	}

	private void OnExchange(MstShopRecycleData recycle)
	{
		HideModal(() =>
		{
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Studio/StudioFurnitureExchangeModal"), true, (ModalController modal) =>
			{
				StudioFurnitureExchangeModalConroller ctrl = modal as StudioFurnitureExchangeModalConroller;
				if (ctrl != null)
				{
					ctrl.Init(recycle, null, purchaseAction, reloadAction);
				}
			});
		});
	}

	private void OnTrial(MstShopRecycleData recycle)
	{
		HideModal(() =>
		{
			if (tryPutAction != null) tryPutAction(recycle);
		});
	}
}
