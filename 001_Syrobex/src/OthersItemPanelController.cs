/*
 * Shows the user's items in five tabs: growth, AP recovery, communication, event and other. Prep
 * requests "item/consumable/all" and continues only in the success callback; the response itself
 * is not read here, and the lists come from Cache.user. Instantiate wires the tab buttons and
 * builds the first list. Each tab handler sets selectState and rebuilds through ItemListCreate,
 * which resets the button states, fills and sorts setItemList, and reinitializes the scroll view.
 * ItemListSetting sends schedule items to a separate overload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// その他アイテム表示パネルのコントローラ.
/// </summary>
public class OthersItemPanelController : PanelController
{
    #region SERIALIZE
    /// <summary>
    /// 成長アイテムボタン.
    /// </summary>
    [SerializeField, DisplayName("成長アイテムボタン")]
    private ButtonComponent btnGrowthItem = null;
    /// <summary>
    /// AP回復アイテムボタン.
    /// </summary>
    [SerializeField, DisplayName("AP回復アイテムボタン")]
    private ButtonComponent btnApItem = null;
    /// <summary>
    /// コミュアイテムボタン.
    /// </summary>
    [SerializeField, DisplayName("コミュアイテムボタン")]
    private ButtonComponent btnCommuItem = null;
    /// <summary>
    /// イベントアイテムボタン.
    /// </summary>
    [SerializeField, DisplayName("イベントアイテムボタン")]
    private ButtonComponent btnEventItem = null;
    /// <summary>
    /// その他アイテムボタン.
    /// </summary>
    [SerializeField, DisplayName("その他アイテムボタン")]
    private ButtonComponent btnOtherItem = null;

    /// <summary>
    /// アイテムスクロールビュー情報.
    /// </summary>
    [SerializeField, DisplayName("アイテムビュー管理")]
    private DataViewListScrollComponent dataViewScrollComp = null;

    /// <summary>
    /// データ無し時の表示オブジェクト.
    /// </summary>
    [SerializeField, DisplayName("リスト空時の表示")]
    private GameObject gmoEmpty = null;
    #endregion // SERIALIZE

    #region MEMBER_VARIABLE
    /// <summary>
    /// 表示対象のアイテムリスト.
    /// </summary>
    private List<UserItemDataBase> setItemList = new List<UserItemDataBase>();

    /// <summary>
    /// 現在選択している項目.
    /// </summary>
    private AppDefine.OTHER_ITEM_STATUS selectState = AppDefine.OTHER_ITEM_STATUS.GROWTH;
    #endregion // MEMBER_VARIABLE

    #region METHODS
    /// <summary>
    /// ViewActionPrepセット.
    /// </summary>
    override protected void ViewActionPrep()
    {
        // The base prep step waits for this request; SuccessedItemTopApi continues it.
        this.RequestApiAccess("item/consumable/all", new Dictionary<object, object>(), this.SuccessedItemTopApi);
    }

    /// <summary>
    /// アイテムTop.
    /// </summary>
    /// <param name="access">Access.</param>
    /// <param name="data">Data.</param>
    private void SuccessedItemTopApi(ServerAccess access, AppData data)
    {
        // The response data is ignored; this callback only resumes the lifecycle after success.
        base.ViewActionPrep();
    }
    
    /// <summary>
    /// ViewActionInstantiANtiateセット.
    /// </summary>
    override protected void ViewActionInstantiate()
    {
        if (btnGrowthItem != null)
        {
            btnGrowthItem.SetBtnInit(OnGrowthButton);
        }

        if (btnApItem != null)
        {
            btnApItem.SetBtnInit(OnAPButton);
        }

        if (btnCommuItem != null)
        {
            btnCommuItem.SetBtnInit(OnCommuButton);
        }

        if (btnEventItem != null)
        {
            btnEventItem.SetBtnInit(OnEventButton);
        }

        if (btnOtherItem != null)
        {
            btnOtherItem.SetBtnInit(OnOtherButton);
        }

        // The list is built before the base step, so the first view shows the tab in selectState,
        // which starts as GROWTH.
        this.ItemListCreate();

        base.ViewActionInstantiate();
    }

    /// <summary>
    /// 現在所持しているアイテムから絞られた情報を取得.
    /// リストに挿入する.
    /// </summary>
    private void ItemListCreate()
    {
        // ItemListCreate sets State on all five buttons without null checks, so every button must
        // be assigned even though ViewActionInstantiate checks them.
        setItemList.Clear();

        // ボタンは毎回設定しなおす.
        btnGrowthItem.State = false;
        btnApItem.State = false;
        btnCommuItem.State = false;
        btnEventItem.State = false;
        btnOtherItem.State = false;

        // After every button is reset to false, only the selected tab's button is set back to
        // true.
        switch (selectState)
        {
            case AppDefine.OTHER_ITEM_STATUS.GROWTH:
                btnGrowthItem.State = true;
                // Growth and communication replace setItemList with a new list cast from the cache
                // values rather than adding to the cleared one.
                setItemList = UtilSystem.CastCollectionToList<UserItemDataBase>(Cache.user.growthItem.Values);
                break;

			case AppDefine.OTHER_ITEM_STATUS.AP:
				btnApItem.State = true;
				// The AP tab keeps only consumables with item id 101, 102 or 103.
				foreach (var item in Cache.user.consumableItem.Values)
				{
					// ap回復の判定
					if (item.itemId == 101 || 
						item.itemId == 102 ||
						item.itemId == 103)
					{
						setItemList.Add(item);
					}
				}
				break;

            case AppDefine.OTHER_ITEM_STATUS.COMMU:
                btnCommuItem.State = true;
                setItemList = UtilSystem.CastCollectionToList<UserItemDataBase>(Cache.user.itemCommunication.Values);
                break;

			case AppDefine.OTHER_ITEM_STATUS.EVENT:
				// Nothing is added for the event tab, so its list is always empty and gmoEmpty is
				// shown.
				btnEventItem.State = true;
				break;

			case AppDefine.OTHER_ITEM_STATUS.OTHER:
				btnOtherItem.State = true;
				foreach (var item in Cache.user.consumableItem.Values)
				{
					// The other tab takes every consumable outside 101–103, so the AP and other
					// tabs split the consumables with no overlap.
					if (item.itemId != 101 && 
						item.itemId != 102 &&
						item.itemId != 103)
					{
						setItemList.Add(item);
					}
				}
				MstItemScheduleData itemSchedule = Cache.mst.GetCurrentItemScheduleData(80001);
				UserScheduleItemData liveTicket = Cache.user.currentLiveTicket;

				// The ticket row appears if the current ticket is held and not past, or if the
				// schedule for 80001 is current and displayed. The existing ticket is added
				// whenever it exists, even when only the schedule condition held; otherwise an
				// entry built from the schedule's itemId and 0 is added.
				if ((liveTicket != null && !liveTicket.isPast && liveTicket.hasItem)
				    || (itemSchedule != null && itemSchedule.isDisplay))
				{
					if (liveTicket != null)
					{
						setItemList.Add(liveTicket);
					}
					else
					{
						setItemList.Add(new UserItemDataBase(itemSchedule.itemId, 0));
					}
				}
				// Fashionable items are appended after the consumables and the ticket, then sorted
				// together with them.
				foreach (var item in Cache.user.fashionableItem.Values)
				{
					setItemList.Add(item);
				}
				break;
        }
        // Ascending itemId by subtraction across all item kinds: ids 205, 101, 150 end up as 101,
        // 150, 205.
        setItemList.Sort((UserItemDataBase a, UserItemDataBase b) => (a.itemId - b.itemId));

        gmoEmpty.SafeActive(0 >= setItemList.Count);

        // リスト情報を格納.
        dataViewScrollComp.InitData(setItemList, "Prefabs/Other/Parts/ItemListView", ItemListSetting);

        // The scroll position is set to 1.0 after every rebuild, so switching tabs does not keep
        // the earlier offset.
        dataViewScrollComp.SetVertialcalScrollPosition(1.0f);
    }

    /// <summary>
    /// リスト情報の格納.
    ///  型でソートを行うことにしたので、処理を違くしています.
    /// </summary>
    /// <param name="prefabComponent">prefabComponent.</param>
    /// <param name="data">Data.</param>
    private void ItemListSetting(PrefabBehaviour prefabComponent, object data)
    {
        OtherItemListView dataView = prefabComponent as OtherItemListView;

        /* 
         * 期間データの場合、処理が違う.
         */
        if (data is UserScheduleItemData)
        {
            // The type test comes before the cast to UserItemDataBase because schedule items are
            // also stored as UserItemDataBase. The overload passes the more specific type to
            // InitDataView.
            this.ItemListSetting(dataView, data as UserScheduleItemData);
            return;
        }

        UserItemDataBase item = data as UserItemDataBase;
        dataView.InitDataView(item, null);
        dataView.ViewWillApper();
    }

    /// <summary>
    /// スケジュールデータの場合のリストのセッティング.
    /// </summary>
    /// <param name="view">View.</param>
    /// <param name="itemData">Item data.</param>
    private void ItemListSetting(OtherItemListView view, UserScheduleItemData itemData)
    {
        view.InitDataView(itemData, null);
        view.ViewWillApper();
    }

    /// <summary>
    /// Each tab handler changes the state and rebuilds at once; pressing the current tab rebuilds
    /// the same list.
    /// </summary>
    private void OnGrowthButton()
    {
        selectState = AppDefine.OTHER_ITEM_STATUS.GROWTH;
        this.ItemListCreate();
    }

	/// <summary>
	/// ap回服ボタン
	/// </summary>
	private void OnAPButton()
	{
		selectState = AppDefine.OTHER_ITEM_STATUS.AP;
		this.ItemListCreate();
	}

    private void OnCommuButton()
    {
        selectState = AppDefine.OTHER_ITEM_STATUS.COMMU;
        this.ItemListCreate();
    }
    
    private void OnEventButton()
    {
        selectState = AppDefine.OTHER_ITEM_STATUS.EVENT;
        this.ItemListCreate();
    }

    private void OnOtherButton()
    {
        selectState = AppDefine.OTHER_ITEM_STATUS.OTHER;
        this.ItemListCreate();
    }
    #endregion // METHODS
}
