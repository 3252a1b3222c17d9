/*
 * Runs the continue-point exchange screen: it loads the event shop lineup from the server, splits
 * it into a card tab and an item tab, sorts the current tab and feeds it to a scrolling list of
 * ContinuePointItemListView rows. continuePointItemList holds every entry from the server, while
 * nowItemList and dispList hold the filtered, sorted subset for the selected tab. The tab buttons
 * and the sort button rebuild that subset through CreateDataList. Exchanging a card opens another
 * page, while exchanging an item goes through a confirmation modal, a shop/buy request and a
 * refresh of points, badges and list. Entry IDs the user has seen are saved through AppKvsManager
 * to drive the New badges.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コンティニューポイント交換所のマネージャークラス
/// </summary>
public class ContinuePointPanelController : PanelController
{
    [SerializeField, DisplayName("所持ポイント")] Text txtPoint;
    [SerializeField, DisplayName("交換リスト")] DataViewListScrollComponent exchangeScroll;
    [SerializeField, DisplayName("アイテムなしマーク")] GameObject objEmpty;

    [SerializeField, DisplayName("カードボタン")] ButtonComponent btnCard;
    [SerializeField, DisplayName("NEWカードバッジ")] GameObject objNewCard;
    [SerializeField, DisplayName("アイテムボタン")] ButtonComponent btnItem;
    [SerializeField, DisplayName("NEWアイテムバッジ")] GameObject objNewItem;

    [SerializeField, DisplayName("ソート")] GameObject objSort;
    [SerializeField, DisplayName("昇降ボタン")] ButtonComponent btnChangeOrder;
    [SerializeField, DisplayName("昇順降順矢印")] GameObject objAscDescArrow;
    /// <summary>
    /// Backing field for isAscOrder; the property setter also turns the sort arrow, rotating it 180
    /// degrees when the order is ascending and resetting it otherwise.
    /// </summary>
    private bool _isAscOrder = false;
    private bool isAscOrder
    {
        get { return _isAscOrder; }
        set
        {
            if(objAscDescArrow != null)
            {
                objAscDescArrow.transform.rotation = value ? Quaternion.Euler(0f, 0f, 180f) : Quaternion.identity;
            }

            _isAscOrder = value;
        }
    }

    List<UserContinuePointShopData> continuePointItemList = new List<UserContinuePointShopData>();
    List<UserContinuePointShopData> nowItemList = new List<UserContinuePointShopData>();
    /// <summary>
    /// Set by GetSortList to the same list object as nowItemList, so both names refer to the rows
    /// currently shown.
    /// </summary>
    List<UserContinuePointShopData> dispList;

    /// <summary>
    /// IDs of shop entries already shown to the user; an entry whose jewelShopId is missing here
    /// counts as new.
    /// </summary>
    List<int> checkedJewelShopIdList = new List<int>();

    CONTINUE_ITEM_STATUS selectState = CONTINUE_ITEM_STATUS.CARD;

    /// <summary>
    /// Quantity chosen in the exchange modal, kept so that the success handler can show how many
    /// were received.
    /// </summary>
    int exchangeCount;

    System.Action endInitAction;

    /// <summary>
    /// Continue-point balance from the user cache, refreshed on open and after each purchase, and
    /// passed to every row to decide whether its exchange button is enabled.
    /// </summary>
    int havePoint = 0;

    /// <summary>
    /// Sets up the tabs with the card tab selected, reads the point balance and requests the event
    /// lineup. base.ViewActionWillApper is not called here but in SuccessContinuePointpAccess,
    /// after the list has been built.
    /// </summary>
    protected override void ViewActionWillApper()
    {
        checkedJewelShopIdList = AppKvsManager.user.checkedJewelShopIdList;

        if(btnCard != null)
        {
            btnCard.State = true;
            btnCard.SetBtnInit(OnCardButton);
        }

        if(btnItem != null)
        {
            btnItem.State = false;
            btnItem.SetBtnInit(OnItemButton);
        }

        if(btnChangeOrder != null)
        {
            btnChangeOrder.BtnInit(OnPushChangeOrder);
        }

        //NEWバッヂの初期メソッド
        objNewItem.SetActive(false);
        objNewCard.SetActive(false);

        //所持ポイントの取得
        UserItemDataBase continuePoint = Cache.user.GetConsumableItem(AppDefine.ITEM_ID_EVENT_CONTINUATION_PTS);
        // A missing point item counts as a balance of 0.
        havePoint = continuePoint != null ? continuePoint.itemCount : 0;
        txtPoint.SetLabel(havePoint);
        IDictionary<object, object> apiParam = new Dictionary<object, object>
            {
                { "type", (int)GameWebAPI.ShopLineupRequest.ShopType.EVENT }
            };
        RequestApiAccess("shop/lineup", apiParam, SuccessContinuePointpAccess);
    }

    /// <summary>
    /// Builds the full entry list from action.lineup and lights the New badge of the tab that holds
    /// any entry not yet in checkedJewelShopIdList. With no lineup key the list stays empty and the
    /// empty mark is shown.
    /// </summary>
    void SuccessContinuePointpAccess(ServerAccess access, AppData appData)
    {
        List<UserContinuePointShopData> serverList = new List<UserContinuePointShopData>();
        AppData action = appData["action"];
        if (action.ContainsKey("lineup"))
        {
            //サーバーから受け取ったデータを入れる
            foreach (AppData continuePoint in action["lineup"])
            {
                UserContinuePointShopData addData = new UserContinuePointShopData(continuePoint);

                //serverリストに追加
                serverList.Add(addData);

                if (!checkedJewelShopIdList.Contains(addData.jewelShopId))
                {
                    if (addData.mstItemData.itemType != AppDefine.ITEM_TYPE.CARD)
                    {
                        objNewItem.SetActive(true);
                    }
                    else
                    {
                        objNewCard.SetActive(true);
                    }
                }
            }
        }

        // The server list replaces the previous one as a whole, so entries no longer in the lineup
        // disappear.
        continuePointItemList = serverList;

        //詳細リスト作成
        CreateDataList(continuePointItemList);

        objEmpty.gameObject.SetActive(0 < serverList.Count ? false : true);

        base.ViewActionWillApper();
    }

    /// <summary>
    /// Clears nowItemList and refills it from createList, taking only cards on the card tab or only
    /// non-card items on the item tab, then sorts it and reloads the scroll. It is called on open,
    /// on each tab or order change and after a purchase, always with continuePointItemList.
    /// </summary>
    private void CreateDataList(List<UserContinuePointShopData> createList)
    {
        nowItemList.Clear();

        // カードか否かで分ける
        switch (selectState)
        {
            case CONTINUE_ITEM_STATUS.CARD:
                foreach (UserContinuePointShopData userList in createList)
                {
                    if (userList.mstItemData.itemType == AppDefine.ITEM_TYPE.CARD)
                    {
                        nowItemList.Add(userList);
                    }
                }
                break;

            case CONTINUE_ITEM_STATUS.ITEM:
                foreach (UserContinuePointShopData userList in createList)
                {
                    if (userList.mstItemData.itemType != AppDefine.ITEM_TYPE.CARD)
                    {
                        nowItemList.Add(userList);
                    }
                }
                break;
        }

        dispList = GetSortList(nowItemList);

        exchangeScroll.SetVertialcalScrollPosition(1);
        exchangeScroll.InitData(dispList, "Prefabs/Shop/Parts/ContinuePointItemListView", InitContinuePointItemData);
    }

    /// <summary>
    /// Row initialiser called by the scroll for each entry. It shows the row with a New state
    /// computed before the ID is recorded, then adds the ID to checkedJewelShopIdList and saves it,
    /// so an entry is flagged new only until its row has been initialised once.
    /// </summary>
    private void InitContinuePointItemData(PrefabBehaviour prefabComponent, object data)
    {
        ContinuePointItemListView itemListView = prefabComponent as ContinuePointItemListView;
        UserContinuePointShopData userContinuePointData = data as UserContinuePointShopData;

        if (itemListView != null)
        {
            bool isNew = !checkedJewelShopIdList.Contains(userContinuePointData.jewelShopId);

            itemListView.SetData(userContinuePointData, isNew, havePoint, OnExchangeButton);
            itemListView.ViewWillApper();
        }

        int jewelShopID = userContinuePointData.jewelShopId;
        if (!checkedJewelShopIdList.Contains(jewelShopID))
        {
            checkedJewelShopIdList.Add(jewelShopID);
            AppKvsManager.user.checkedJewelShopIdList = checkedJewelShopIdList;
        }
    }

    /// <summary>
    /// Sorts dataList in place and returns it: entries with isAvaiable true always come before
    /// those without, and orderNo decides within each group. With orderNo 3 and 5, the default
    /// order gives 3 - 5 = -2, so 3 comes first; with isAscOrder set the result is negated to 2, so
    /// 5 comes first.
    /// </summary>
    private List<UserContinuePointShopData> GetSortList(List<UserContinuePointShopData> dataList)
    {
        dataList.Sort((x, y) =>
        {
            if(x.isAvaiable == y.isAvaiable)
            {
                if(isAscOrder)
                {
                    return -(x.mstJewel.orderNo - y.mstJewel.orderNo);
                }
                else
                {
                    return x.mstJewel.orderNo - y.mstJewel.orderNo;
                }
            }
            else
            {
                if(x.isAvaiable)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
        });
        return dataList;
    }

    /*** 各ボタンの処理 ***/

    //交換ボタン
    private void OnExchangeButton(UserContinuePointShopData userContinuePointData)
    {
        // The current tab decides the route: on the card tab the entry is passed to the card
        // exchange page, and on the item tab the exchange modal opens, whose decision callback is
        // OnDecideExchange.
        switch(selectState)
        {
            case CONTINUE_ITEM_STATUS.CARD:
                Syrobex.PageManager.AddOpen(PageNames.CARD_EXCHANGE, true, userContinuePointData);
                break;

            case CONTINUE_ITEM_STATUS.ITEM:
                ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Shop/ContinuePointItemExchangeModal"), true, _modal =>
                {
                    ContinuePointItemExchangeModalController modal = _modal as ContinuePointItemExchangeModalController;
                    if (modal != null)
                    {
                        modal.Init(userContinuePointData, OnDecideExchange, null);
                    }
                });
                break;
        }
    }

    /// <summary>
    /// Selects the card tab, shows the sort control, hides the item tab's New badge and rebuilds
    /// the list from the full entry list.
    /// </summary>
    private void OnCardButton()
    {
        btnCard.State = true;
        btnItem.State = false;
        objNewItem.SetActive(false);
        objSort.SetActive(true);

        selectState = CONTINUE_ITEM_STATUS.CARD;
        CreateDataList(continuePointItemList);
    }

    /// <summary>
    /// Selects the item tab and hides the sort control, though GetSortList still orders the items
    /// with the current isAscOrder.
    /// </summary>
    private void OnItemButton()
    {
        btnCard.State = false;
        btnItem.State = true;
        objNewCard.SetActive(false);
        objSort.SetActive(false);

        selectState = CONTINUE_ITEM_STATUS.ITEM;
        CreateDataList(continuePointItemList);
    }

    /// <summary>
    /// Flipping the flag also turns the arrow through the property setter; the current tab is then
    /// rebuilt in the new order.
    /// </summary>
    public void OnPushChangeOrder()
    {
        isAscOrder = !isAscOrder;
        CreateDataList(continuePointItemList);
    }

    //ダイアログ決定を押したとき
    private void OnDecideExchange(MstShopJewelData userContinuewPoint, int exchangeCount)
    {
        // A null master entry sends nothing. Otherwise the chosen count is stored and shop/buy is
        // requested with the shop item ID and count, with FailedRequestBuy as the error handler.
        if (userContinuewPoint != null)
        {
            this.exchangeCount = exchangeCount;
            //イベントポイント交換を決定したとき
            IDictionary<object, object> apiParam = new Dictionary<object, object>
            {
                { "type", (int)GameWebAPI.ShopBuyRequest.ShopType.EVENT },
                { "shop_id", userContinuewPoint.shopItemId },
                { "buy_count", exchangeCount}
            };

            RequestApiAccess("shop/buy", apiParam, SuccessedRequestBuy, true, null, FailedRequestBuy);
        }
    }

    //交換成功
    private void SuccessedRequestBuy(ServerAccess access, AppData appData)
    {
        // Handles the buy response in order: it shows the first received item with the stored
        // exchangeCount, merges the returned lineup entry, refreshes cached user data and the
        // point balance, and then rebuilds the list. The balance must be refreshed before
        // CreateDataList, because rows read havePoint when they are initialised.
        AppData action = appData["action"];

        if (action.ContainsKey("get_items"))
        {
            GetItemListApiData getItemListData = new GetItemListApiData(action["get_items"]);
            if (0 < getItemListData.items.Count)
            {
                MstItemData itemData = getItemListData.items[0].item;
                if (itemData != null)
                {
                    ModalMonoManager.Open("Prefabs/Modal/Home/PresentReciveModal", true, _modal =>
                    {
                        PresentReciveModalController modalController = _modal as PresentReciveModalController;
                        if (modalController != null)
                        {
                            modalController.SetData(itemData, exchangeCount);
                            modalController.title = "アイテムを交換しました！";
                        }
                    });
                }
            }
        }

        if (action.ContainsKey("lineup"))
        {
            //NEWバッヂの初期メソッド
            objNewItem.SetActive(false);
            objNewCard.SetActive(false);

            // Here lineup is parsed as a single entry rather than as a list.
            UserContinuePointShopData serverList = new UserContinuePointShopData(action["lineup"]);

            //dispListの更新
            foreach(UserContinuePointShopData listData in dispList)
            {
                if(listData.jewelShopId == serverList.jewelShopId)
                {
                    listData.UpdateData(serverList);
                }

                //NEWバッヂ
                if (!checkedJewelShopIdList.Contains(listData.jewelShopId))
                {
                    if (serverList.mstItemData.itemType != AppDefine.ITEM_TYPE.CARD)
                    {
                        objNewItem.SetActive(true);
                    }
                    else
                    {
                        objNewCard.SetActive(true);
                    }
                }
            }

        }

        //ユーザー更新
        AppData common = appData["common"];
        if (common.ContainsKey("user_data"))
        {
            AppData userData = common["user_data"];
            Cache.user.UpdateUserData(userData);
        }

        //アイテム数の更新
        UserItemDataBase continuePoint = Cache.user.GetConsumableItem(AppDefine.ITEM_ID_EVENT_CONTINUATION_PTS);
        havePoint = continuePoint != null ? continuePoint.itemCount : 0;
        txtPoint.SetLabel(havePoint);

        // The list is rebuilt only when a lineup entry came back.
        if (action.ContainsKey("lineup"))
        {
            //詳細リスト作成
            CreateDataList(continuePointItemList);
        }
    }

    //交換失敗
    private void FailedRequestBuy(ServerAccess access, AppData appData)
    {
        // Leaves the error display to the access object's default handling.
        access.DoneStatusErrorDefault();
    }

    //交換中にダイアログキャンセルを押した
    private void OnCancelBuy()
    {
    }

    //戻るボタンが押された時
    public override void OnBack()
    {
        //LimitTimeEventTopPanelControllerの中からくる
        if(GetArgument(typeof(bool).Name) != null)
        {
            // A bool argument sends the user back to the shop top and passes that bool on; an
            // MstEventData argument returns to that event's top page with the same data; otherwise
            // the base back behaviour runs.
            Syrobex.PageManager.Back(PageNames.SHOP_TOP, true, (bool)GetArgument(typeof(bool).Name));
        }
        else if(GetArgument<MstEventData>() != null)
        {
            MstEventData mstData = GetArgument<MstEventData>();
            Syrobex.PageManager.Back(mstData.GetTopPageName(), true, mstData);
        }
        //それ以外
        else
        {
            base.OnBack();
        }
    }

    /// <summary>
    /// Tab identifiers held in selectState; they drive both the list filtering and the exchange
    /// route.
    /// </summary>
    enum CONTINUE_ITEM_STATUS
    {
        CARD = 1,
        ITEM = 2
    }
}
