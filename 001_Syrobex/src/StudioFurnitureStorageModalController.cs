using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The furniture the player owns, by the four tabs, with how many of each are placed. Choosing a
/// piece closes the modal and places one; choosing it to place in a row places one after another
/// while pieces are left.
/// </summary>
public class StudioFurnitureStorageModalController : StudioFurnitureListModal
{
	private Action<MstStudioFurnitureData> singleAction;
	private Action<MstStudioFurnitureData> continuityAction;
	private Dictionary<int, int> settingCountData = new Dictionary<int, int>();

	public void InitFurnitureModal(Action<MstStudioFurnitureData> _singleAction, Action<MstStudioFurnitureData> _continuityAction)
	{
		singleAction = _singleAction;
		continuityAction = _continuityAction;
	}

	protected override string listPrefabPath
	{
		get { return "Prefabs/Studio/Parts/StudioFurnitureView"; }
	}

	/// <summary>
	/// The current background counts as one placed.
	/// </summary>
	protected override Dictionary<AppDefine.FURNITURE_TYPE, List<UserItemDataBase>> CreateFurnitureDataList()
	{
		settingCountData = StudioManager.instance.GetSettingObjectCountData();
		MstStudioFurnitureData backGround = StudioManager.instance.GetBackGroundData();
		if (backGround != null)
		{
			settingCountData[backGround.itemId] = 1;
		}
		List<MstStudioFurnitureData> furnitures = new List<MstStudioFurnitureData>(Cache.mst.furniture.Values);
		furnitures.Sort((x, y) => x.orderNo - y.orderNo);
		Dictionary<AppDefine.FURNITURE_TYPE, List<UserItemDataBase>> listData = new Dictionary<AppDefine.FURNITURE_TYPE, List<UserItemDataBase>>();
		foreach (MstStudioFurnitureData furniture in furnitures)
		{
			UserItemDataBase userItem = Cache.user.GetFurnitureItem(furniture.itemId);
			if (userItem == null || userItem.itemCount <= 0)
			{
				continue;
			}
			if (!listData.ContainsKey(furniture.furnityreType))
			{
				listData.Add(furniture.furnityreType, new List<UserItemDataBase>());
			}
			listData[furniture.furnityreType].Add(userItem);
		}
		return listData;
	}

	protected override void InitFurtnireDataView(PrefabBehaviour obj, object data)
	{
		UserItemDataBase userItem = data as UserItemDataBase;
		int settingCount;
		settingCountData.TryGetValue(userItem.itemId, out settingCount);
		StudioFurnitureView view = obj as StudioFurnitureView;
		view.InitStudioFurniture(userItem, settingCount, OnSelectSingle, OnSelectContinuity);
		view.ViewWillApper();
	}

	private void OnSelectSingle(MstStudioFurnitureData furniture)
	{
		HideModal(() =>
		{
			if (singleAction != null) singleAction(furniture);
		});
	}

	private void OnSelectContinuity(MstStudioFurnitureData furniture)
	{
		HideModal(() =>
		{
			if (continuityAction != null) continuityAction(furniture);
		});
	}
}
