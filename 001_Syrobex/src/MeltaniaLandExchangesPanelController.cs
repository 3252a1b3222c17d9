/*
 * Runs the MeltaniaLand point-exchange shop page. It fetches the lineup from shop/lineup, splits
 * it into category tabs and buys items through shop/buy. ViewActionPrep loads the ids already seen
 * before ViewActionWillApper requests the lineup, whose response fills meltaniaPointItemList,
 * picks the starting tab and builds the list. Each tab handler changes selectTabStatus and
 * rebuilds from the full list, which CreateDataList filters by item type and sorts. A successful
 * buy updates the matching entry in place, rebuilds the list and refreshes the point balance and
 * the header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Syrobex;

public class MeltaniaLandExchangesPanelController : PanelController
{
    /// <summary>
    /// Each tab maps to one item type in CreateDataList and SetTabNewBadge: RECOMMEND to CARD,
    /// IDOL_PIECE to ITEM_TYPE_LUCK_UP, DEGREE to DEGREE, STUDIO_ITEM to FURNITURE and AVATAR to
    /// AVATAR.
    /// </summary>
    private enum TAB_STATUS
    {
        RECOMMEND,
        IDOL_PIECE,
        DEGREE,
        STUDIO_ITEM,
        AVATAR
    }

    [SerializeField]
    [DisplayName("商品リスト")]
    private DataViewListScrollComponent exchangeScroll;
    [SerializeField]
    [DisplayName("おすすめTab")]
    private MeltaniaLandExchangeCategoryButton btnRecommend;
    [SerializeField]
    [DisplayName("アイドルピースTab")]
    private MeltaniaLandExchangeCategoryButton btnIdolPiece;
    [SerializeField]
    [DisplayName("称号Tab")]
    private MeltaniaLandExchangeCategoryButton btnDegree;
    [SerializeField]
    [DisplayName("撮影スタジオTab")]
    private MeltaniaLandExchangeCategoryButton btnStudioItem;
    [SerializeField]
    [DisplayName("アバターTab")]
    private MeltaniaLandExchangeCategoryButton btnAvatar;

    /// <summary>
    /// Set while the lineup is read, when any card or degree item appears; they decide whether the
    /// recommend and degree tabs show, and nothing here resets them to false.
    /// </summary>
    private bool isRecommendItem;
    private bool isDegreeItem;

    /// <summary>
    /// The full lineup kept for the page; nowItemList holds the filtered, sorted subset that is
    /// given to the scroll view.
    /// </summary>
    private List<UserContinuePointShopData> meltaniaPointItemList = new List<UserContinuePointShopData>();
    private List<UserContinuePointShopData> nowItemList = new List<UserContinuePointShopData>();
    /// <summary>
    /// Shop ids already displayed; any id missing from this list counts as new for the row and tab
    /// badges.
    /// </summary>
    private List<int> checkedJewelShopIdList = new List<int>();
    private UserItemDataBase haveMeltaniaPtItemData;
    private TAB_STATUS selectTabStatus;
    private int exchangeCount;
    /// <summary>
    /// The point balance passed to each row so that rows the player cannot afford are grayed; it is
    /// read after the lineup loads and after each buy.
    /// </summary>
    private int havePoint;

    private HeaderController header = null;
    private bool isShopTransition = false;

    protected override void ViewActionPrep()
    {
        // Loaded before the base prep so the list is ready when the lineup response arrives.
        checkedJewelShopIdList = AppKvsManager.user.checkedJewelShopIdList;

        base.ViewActionPrep();
    }

    protected override void AddPreloadResource(ref ResourceDownLoad downloader)
    {
        downloader.AddImage(string.Format("meltanialand/shop/background.png"), false, false, Cache.CACHE_TYPE.PANEL);
    }

    /// <summary>
    /// 表示前処理
    /// </summary>
    protected override void ViewActionWillApper()
    {
        ContentsBehaviour<PageManager>.Instance.SetBackGroundImage("meltanialand/shop/background.png");

        // Cleared before the request so that reopening the page does not append a second copy of
        // the lineup.
        this.meltaniaPointItemList.Clear();

        Dictionary<object, object> param = new Dictionary<object, object>() { { "type", 5 } };
        RequestApiAccess("shop/lineup"
                        , param
                        , ResponseSuccessShopLineUp);
    }

    /// <summary>
    /// shop/lineupの結果通知
    /// </summary>
    /// <param name="access">ServerAccess</param>
    /// <param name="appData">shop/lineupの返却値</param>
    private void ResponseSuccessShopLineUp(ServerAccess access, AppData appData)
    {
        AppData actionData = appData["action"];

        if (actionData.ContainsKey("lineup"))
        {
            AppData lineupData = actionData["lineup"];
            foreach (AppData listData in lineupData)
            {
                UserContinuePointShopData innerShopData = new UserContinuePointShopData(listData);
                meltaniaPointItemList.Add(innerShopData);
                // One card item is enough to make the recommend tab appear and become the default.
                if (innerShopData.mstItemData.itemType == AppDefine.ITEM_TYPE.CARD)
                {
                    isRecommendItem = true;
                }
                if (innerShopData.mstItemData.itemType == AppDefine.ITEM_TYPE.DEGREE)
                {
                    isDegreeItem = true;
                }

                // A tab whose category holds an unseen item gets a New badge.
                if (!checkedJewelShopIdList.Contains(innerShopData.jewelShopId))
                {
                    SetTabNewBadge(innerShopData.mstItemData.itemType);
                }
            }
        }

        // The tab must be chosen before CreateDataList, because that method filters by
        // selectTabStatus.
        SetTab();

        haveMeltaniaPtItemData = Cache.user.GetConsumableItem(120001);
        // The balance is 0 when the cache holds no item with this id.
        havePoint = (null != haveMeltaniaPtItemData) ? haveMeltaniaPtItemData.itemCount : 0;

        CreateDataList(meltaniaPointItemList);

        // The base ViewActionWillApper runs only after the response has been handled and the list
        // built.
        base.ViewActionWillApper();
    }

    /// <summary>
    /// タブの初期表示を決める
    /// </summary>
    private void SetTab()
    {
        // With card items, recommend takes the left slot and idol piece the center; without them,
        // recommend is hidden and idol piece moves left. The degree tab shows only if degree items
        // exist, while the studio and avatar tabs are always set up.
        if (true == isRecommendItem)
        {
            selectTabStatus = TAB_STATUS.RECOMMEND;
            btnRecommend.gameObject.SafeActive(true);
            btnRecommend.Enable();

            btnRecommend.SetData(OnRecommedTab, MeltaniaLandExchangeCategoryButton.BUTTON_VIEW_TYPE.LEFT);
            btnIdolPiece.SetData(OnIdolPieceTab, MeltaniaLandExchangeCategoryButton.BUTTON_VIEW_TYPE.CENTER);
        }
        else
        {
            selectTabStatus = TAB_STATUS.IDOL_PIECE;
            btnRecommend.gameObject.SafeActive(false);
            btnIdolPiece.Enable();

            btnIdolPiece.SetData(OnIdolPieceTab, MeltaniaLandExchangeCategoryButton.BUTTON_VIEW_TYPE.LEFT);
        }

        btnDegree.gameObject.SafeActive(isDegreeItem);
        btnDegree.SetData(OnDegreeTab, MeltaniaLandExchangeCategoryButton.BUTTON_VIEW_TYPE.NONE);
        btnStudioItem.SetData(OnStudioItemTab, MeltaniaLandExchangeCategoryButton.BUTTON_VIEW_TYPE.NONE);
        btnAvatar.SetData(OnAvatarTab, MeltaniaLandExchangeCategoryButton.BUTTON_VIEW_TYPE.NONE);
    }

    /// <summary>
    /// おすすめCardのタブを開いた時
    /// </summary>
    private void OnRecommedTab()
    {
        // Clears the badge of the tab being left, because selectTabStatus still holds that tab at
        // this point.
        UpdateNewBadge(false);

        selectTabStatus = TAB_STATUS.RECOMMEND;
        btnRecommend.Enable();
        btnIdolPiece.Disable();
        btnDegree.Disable();
        btnStudioItem.Disable();
        btnAvatar.Disable();
        CreateDataList(meltaniaPointItemList);
    }

    /// <summary>
    /// アイドルピースのタブを開いた時
    /// </summary>
    private void OnIdolPieceTab()
    {
        UpdateNewBadge(false);

        selectTabStatus = TAB_STATUS.IDOL_PIECE;
        btnRecommend.Disable();
        btnIdolPiece.Enable();
        btnDegree.Disable();
        btnStudioItem.Disable();
        btnAvatar.Disable();
        CreateDataList(meltaniaPointItemList);
    }

    /// <summary>
    /// 称号のタブを開いた時
    /// </summary>
    private void OnDegreeTab()
    {
        UpdateNewBadge(false);

        selectTabStatus = TAB_STATUS.DEGREE;
        btnRecommend.Disable();
        btnIdolPiece.Disable();
        btnDegree.Enable();
        btnStudioItem.Disable();
        btnAvatar.Disable();
        CreateDataList(meltaniaPointItemList);
    }

    /// <summary>
    /// 撮影スタジオのタブを開いた時
    /// </summary>
    private void OnStudioItemTab()
    {
        UpdateNewBadge(false);

        selectTabStatus = TAB_STATUS.STUDIO_ITEM;
        btnRecommend.Disable();
        btnIdolPiece.Disable();
        btnDegree.Disable();
        btnStudioItem.Enable();
        btnAvatar.Disable();
        CreateDataList(meltaniaPointItemList);
    }

    /// <summary>
    /// アバターのタブを開いた時
    /// </summary>
    private void OnAvatarTab()
    {
        UpdateNewBadge(false);

        selectTabStatus = TAB_STATUS.AVATAR;
        btnRecommend.Disable();
        btnIdolPiece.Disable();
        btnDegree.Disable();
        btnStudioItem.Disable();
        btnAvatar.Enable();
        CreateDataList(meltaniaPointItemList);
    }

    /// <summary>
    /// data_viewを生成する
    /// </summary>
    /// <param name="createList">生成するリストのデータ</param>
    private void CreateDataList(List<UserContinuePointShopData> createList)
    {
        // The selected tab becomes an item type and only entries of that type are kept; a tab with
        // no matches gives an empty list.
        nowItemList.Clear();

        AppDefine.ITEM_TYPE itemType = AppDefine.ITEM_TYPE.NONE;
        switch (selectTabStatus)
        {
            case TAB_STATUS.RECOMMEND:
                itemType = AppDefine.ITEM_TYPE.CARD;
                break;
            case TAB_STATUS.IDOL_PIECE:
                itemType = AppDefine.ITEM_TYPE.ITEM_TYPE_LUCK_UP;
                break;
            case TAB_STATUS.DEGREE:
                itemType = AppDefine.ITEM_TYPE.DEGREE;
                break;
            case TAB_STATUS.STUDIO_ITEM:
                itemType = AppDefine.ITEM_TYPE.FURNITURE;
                break;
            case TAB_STATUS.AVATAR:
                itemType = AppDefine.ITEM_TYPE.AVATAR;
                break;
        }

        foreach(UserContinuePointShopData itemData in createList)
        {
            if (itemData.mstItemData.itemType == itemType)
            {
                nowItemList.Add(itemData);
            }
        }

        // Available entries come first, and each group is ordered by ascending orderNo: available
        // entries with orderNo 5 and 2 plus an unavailable one with 1 sort to 2, 5, 1.
        nowItemList.Sort((a, b) =>
        {
            if (a.isAvaiable == b.isAvaiable)
                return (a.mstJewel.orderNo - b.mstJewel.orderNo);

            return a.isAvaiable ? -1 : 1;
        }
        );

        // The scroll position is reset before the rows are rebuilt for the new filter.
        exchangeScroll.SetVertialcalScrollPosition(1f);
        exchangeScroll.InitData<UserContinuePointShopData>(nowItemList, "Prefabs/MeltaniaLand/Parts/MeltaniaLandExchangeListDataView", InitMeltaniaLandItemData);
    }

    /// <summary>
    /// 交換アイテム一覧を初期化する
    /// </summary>
    /// <param name="prefabComponent">PreafabBehaviour</param>
    /// <param name="data">data_viewに渡すデータ</param>
    private void InitMeltaniaLandItemData(PrefabBehaviour prefabComponent, object data)
    {
        MeltaniaLandExchangesListDataView dataView = prefabComponent as MeltaniaLandExchangesListDataView;
        UserContinuePointShopData userContinuePointShopData = data as UserContinuePointShopData;
        if (null != dataView)
        {
            // isNew is read before the id is recorded below, so a row shows New the first time it
            // is drawn.
            bool isNew = (!checkedJewelShopIdList.Contains(userContinuePointShopData.jewelShopId)) ? true : false;
            dataView.SetData(userContinuePointShopData, isNew, havePoint, OnExchangeButton);
            dataView.ViewWillApper(null);
        }

        int jewelShopId = userContinuePointShopData.jewelShopId;
        // Each id is added only once, and then the whole list is written back to
        // AppKvsManager.user.
        if (!checkedJewelShopIdList.Contains(jewelShopId))
        {
            checkedJewelShopIdList.Add(jewelShopId);
            AppKvsManager.user.checkedJewelShopIdList = checkedJewelShopIdList;
        }

    }

    /// <summary>
    /// 交換ボタンを押した時
    /// </summary>
    /// <param name="userContinuePointData">交換する商品</param>
    private void OnExchangeButton(UserContinuePointShopData userContinuePointData)
    {
        // Card items on the recommend tab go to the CARD_EXCHANGE page with the entry; the other
        // tabs open the quantity modal, which calls OnDecideExchange.
        if (TAB_STATUS.RECOMMEND == selectTabStatus)
        {
            PageManager.AddOpen("CARD_EXCHANGE", true, userContinuePointData);
        }
        else
        {
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Shop/ContinuePointItemExchangeModal")
                , true
                    , (modal) =>
                {
                    ContinuePointItemExchangeModalController continuePointItemExchangeModalController = modal as ContinuePointItemExchangeModalController;
                    if (null != continuePointItemExchangeModalController)
                    {
                        continuePointItemExchangeModalController.Init(userContinuePointData, OnDecideExchange, null);
                    }
                }
                );
        }
    }

    /// <summary>
    /// Does nothing when the modal returns no master data; otherwise it stores the count and sends
    /// shop/buy with the shop item id and count, and failures go to FailedRequestBuy.
    /// </summary>
    private void OnDecideExchange(MstShopJewelData userContinuewPoint, int exchangeCount)
    {
        if(userContinuewPoint != null)
        {
            this.exchangeCount = exchangeCount;
            var param = new Dictionary<object, object>()
            {
                {"type", 4}
                ,{"shop_id", userContinuewPoint.shopItemId}
                ,{"buy_count", exchangeCount}
            };

            this.RequestApiAccess("shop/buy", param, SuccessedRequestBuy, true, null, FailedRequestBuy);
        }
    }

    /// <summary>
    /// 交換のapi結果通知
    /// </summary>
    /// <param name="access"></param>
    /// <param name="appData"></param>
    private void SuccessedRequestBuy(ServerAccess access, AppData appData)
    {
        AppData action = appData["action"];

        //アイテムをもらうモーダルを開く
        if (action.ContainsKey("get_items"))
        {
            GetItemListApiData getItemlistData = new GetItemListApiData(action["get_items"]);
            if (0 < getItemlistData.items.Count)
            {
                MstItemData presentItemData = getItemlistData.items[0].item;
                // The amount shown is the first entry's count times the number of entries, so 3
                // entries of 2 show 6, all under the first entry's item.
                int presentItemNum = (getItemlistData.items[0].getCount) * (getItemlistData.items.Count);
                if (null != presentItemData)
                {
                    ModalMonoManager.Open("Prefabs/Modal/Home/PresentReciveModal"
                        , true
                        , (modal) =>
                        {
                            PresentReciveModalController presentReciveModalController = modal as PresentReciveModalController;
                            if (null != presentReciveModalController)
                            {
                                presentReciveModalController.SetData(presentItemData, presentItemNum);
                                presentReciveModalController.title = "アイテムを交換しました！";
                            }
                        }
                        );
                }
            }
        }

        //リストの更新
        if (action.ContainsKey("lineup"))
        {
            // Every tab badge is cleared and then recomputed over the whole list, as on the first
            // load.
            ResetTabNewBadge();

            // The response's lineup is read as a single entry and merged, by jewelShopId, into the
            // matching existing entry.
            UserContinuePointShopData innerShopData = new UserContinuePointShopData(action["lineup"]);
            foreach (UserContinuePointShopData updateShopData in meltaniaPointItemList)
            {
                if (updateShopData.jewelShopId == innerShopData.jewelShopId)
                {
                    updateShopData.UpdateData(innerShopData);
                }

                if (!checkedJewelShopIdList.Contains(updateShopData.jewelShopId))
                {
                    SetTabNewBadge(updateShopData.mstItemData.itemType);
                }
            }

            // Rebuilt for the current tab so the updated entry's buy count and availability are
            // reflected in sorting and remaining numbers.
            CreateDataList(meltaniaPointItemList);
        }

        // つくのポイント更新
        haveMeltaniaPtItemData = Cache.user.GetConsumableItem(120001);
        havePoint = (null != haveMeltaniaPtItemData) ? haveMeltaniaPtItemData.itemCount : 0;

        // The header is looked up from the current scene once and reused for later buys.
        if (null == header)
        {
            AppScene appScene = AppSceneManager.CurrentScene<AppScene>();
            header = appScene.headerCtrl;
        }

        AppHeaderController appHeaderController = header as AppHeaderController;
        if (null != appHeaderController)
        {
            appHeaderController.SetMeltaniaLandExchangeData();
        }
    }

    /// <summary>
    /// 失敗
    /// </summary>
    /// <param name="access"></param>
    /// <param name="appData"></param>
    private void FailedRequestBuy(ServerAccess access, AppData appData)
    {
        access.DoneStatusErrorDefault();
    }

    /// <summary>
    /// NewBadge表示を中止
    /// </summary>
    private void ResetTabNewBadge()
    {
        btnRecommend.SetNewBadge(false);
        btnIdolPiece.SetNewBadge(false);
        btnDegree.SetNewBadge(false);
        btnStudioItem.SetNewBadge(false);
        btnAvatar.SetNewBadge(false);
    }

    /// <summary>
    /// Newバッジをつける
    /// </summary>
    /// <param name="itemType">アイテムカテゴリ</param>
    private void SetTabNewBadge(AppDefine.ITEM_TYPE itemType)
    {
        switch (itemType)
        {
            case AppDefine.ITEM_TYPE.CARD:
                btnRecommend.SetNewBadge(true);
                break;
            case AppDefine.ITEM_TYPE.ITEM_TYPE_LUCK_UP:
                btnIdolPiece.SetNewBadge(true);
                break;
            case AppDefine.ITEM_TYPE.DEGREE:
                btnDegree.SetNewBadge(true);
                break;
            case AppDefine.ITEM_TYPE.FURNITURE:
                btnStudioItem.SetNewBadge(true);
                break;
            case AppDefine.ITEM_TYPE.AVATAR:
                btnAvatar.SetNewBadge(true);
                break;
        }
    }

    /// <summary>
    /// タブのnewバッジを表示/非表示
    /// </summary>
    /// <param name="isNew">newバッジを表示状態にするかどうか</param>
    private void UpdateNewBadge(bool isNew)
    {
        switch (selectTabStatus)
        {
            case TAB_STATUS.RECOMMEND:
                btnRecommend.SetNewBadge(isNew);
                break;
            case TAB_STATUS.IDOL_PIECE:
                btnIdolPiece.SetNewBadge(isNew);
                break;
            case TAB_STATUS.DEGREE:
                btnDegree.SetNewBadge(isNew);
                break;
            case TAB_STATUS.STUDIO_ITEM:
                btnStudioItem.SetNewBadge(isNew);
                break;
            case TAB_STATUS.AVATAR:
                btnAvatar.SetNewBadge(isNew);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public override void OnBack()
    {
        // When the page was given a bool argument, going back opens SHOP_TOP and passes that bool
        // on; otherwise it opens LAND_TOP.
        if (null !=  GetArgument(typeof(bool).Name))
        {
            PageManager.Back("SHOP_TOP", true, (bool)GetArgument(typeof(bool).Name));
        }
        else
        {
            PageManager.Back("LAND_TOP", true);
        }
    }
}
