/*
 * Lists scroungeable growth items grouped into rows by category, and rebuilds the list each time
 * the view is about to appear. Selecting an item passes it to the callback and then hides the
 * modal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScroungeItemListModalController : ModalController
{
	[SerializeField, DisplayName("おねだりアイテム表示管理")]
	private DataViewListScrollComponent dataViewScroungeItemList;

	public System.Action<MstGrowthItemData> selectItemCallBack;

	public void SetData(System.Action<MstGrowthItemData> selectItemCallBack)
	{
		this.selectItemCallBack = selectItemCallBack;
	}

	protected override void ViewActionWillApper()
	{
		ScroungeItemListCreate();
		base.ViewActionWillApper();
	}

	private void ScroungeItemListCreate()
	{
		// Valid ids start at 1, so the initial 0 makes the first kept item open a new group, and
		// -1 becomes index 0.
		int temp_categoryId = 0;
		int temp_listNumber = -1;

		//カテゴリーごとに探す
		List<List<MstGrowthItemData>> testData = new List<List<MstGrowthItemData>>();
		foreach ( var scroungeItemData in Cache.mst.growthItem )
		{
			if (scroungeItemData.Value.categoryId >= 1
				&& scroungeItemData.Value.categoryId <= 12)
			{

				// A new inner list starts whenever the category changes between consecutive
				// entries, so grouping follows the dictionary's enumeration order. For example,
				// categories 1, 1, 2 give two lists, while 1, 2, 1 give three.
				if (temp_categoryId != scroungeItemData.Value.categoryId)
				{
					temp_categoryId = scroungeItemData.Value.categoryId;
					testData.Add(new List<MstGrowthItemData>());
					temp_listNumber += 1;
				}

				testData[temp_listNumber].Add(scroungeItemData.Value);

			}
		}

		// Each inner list becomes one row built from the ScroungeItemDataView prefab and filled by
		// ScroungeItemDataSetting.
		dataViewScroungeItemList.InitData(testData, "Prefabs/Commu/Parts/ScroungeItemDataView" , ScroungeItemDataSetting );
	}

	private void ScroungeItemDataSetting(PrefabBehaviour prefabComponent, object data)
	{
		//リストデータをげっちゅー
		List<MstGrowthItemData> testData = data as List<MstGrowthItemData>;
		//変身
		ScroungeItemDataView itemView = prefabComponent as ScroungeItemDataView;
		itemView.InitDataView(testData, OnItemEnter);
		itemView.ViewWillApper();
	}

	private void OnItemEnter(MstGrowthItemData mGrowthItem)
	{
		// The callback runs before HideModal is called.
		selectItemCallBack(mGrowthItem);
		HideModal();
	}
}
