/*
 * Drives the recycle-shop screen, switching between a top menu, the exchange list and the
 * item-conversion list by toggling their GameObjects. Preparation requests shop/recycle/top,
 * builds dicRecycleShopData keyed by shop recycle id and hands it to the exchange view before
 * ViewPreped is called. The exchange view reports a chosen id and count to RequestRecycleItem. Its
 * response updates that entry's exchange count, shows the received item and redraws the list from
 * the same dictionary. The conversion view reports its selected items to RequestRecyclePoint,
 * whose response totals the received amount of item 601 and refreshes that view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Syrobex;

public class RecycleShopPanelController : PanelController
{

    /// <summary>
    /// 表示モード.
    /// </summary>
    enum DisplayMode
    {
        /// <summary>
        /// The numeric values 0, 1 and 2 matter, because ViewActionWillApper casts an int argument
        /// directly to this enum.
        /// </summary>
        Top,
        Buy,
        Sale,
    }

    /// <summary>
    /// キャラ配置オブジェクト.
    /// </summary>
    [SerializeField, DisplayName("キャラ配置root")]
    private GameObject gmoCharaRoot = null;
    /// <summary>
    /// The character view currently shown; CreateCharacter destroys it before keeping a newly
    /// loaded one.
    /// </summary>
    private CharaRandomVoiceView charaVoiceView = null;

    /// <summary>
    /// 表示キャラID.
    /// </summary>
    [SerializeField,DisplayName("表示キャラID")]
    private int displayCharaId = 103;

    /// <summary>
    /// トップ部分.
    /// </summary>
    [Header("TOP"),SerializeField,DisplayName("Top View")]
    private GameObject gmoTop;

    /// <summary>
    /// 交換ボタン.
    /// </summary>
    [SerializeField,DisplayName("交換ボタン")]
    private ButtonComponent buyButton;
    /// <summary>
    /// 売却ボタン.
    /// </summary>
    [SerializeField,DisplayName("変換ボタン")]
    private ButtonComponent saleButton;

    /// <summary>
    /// バッジ表示.
    /// </summary>
    [SerializeField, DisplayName("バッヂ")]
    private GameObject gmoBadge;

    /// <summary>
    /// アイテム交換部分.
    /// </summary>
    [Header("BUY"),SerializeField,DisplayName("Buy View")]
    private GameObject gmoBuy;

    /// <summary>
    /// アイテム売却部分.
    /// </summary>
    [Header("SALE"),SerializeField,DisplayName("Sale View")]
    private GameObject gmoSale;

    /// <summary>
    /// 表示モード.
    /// </summary>
    private DisplayMode displayMode = DisplayMode.Top;

    /// <summary>
    /// リサイクルショップデータ.
    /// </summary>
    private Dictionary<int,UserRecycleShopData> dicRecycleShopData;

    /// <summary>
    /// モーダルにデータ渡し用にキープ.
    /// </summary>
    private RecycleShopBuyDataView buyDataView = null;
    /// <summary>
    /// Found in Awake on gmoSale; it stays null when that object has no such component, and every
    /// use checks for null.
    /// </summary>
    private RecycleShopSaleDataView saleDataView = null;

    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake()
    {
        // The buttons are wired and Top mode is shown before the child views are looked up; Top
        // mode never touches buyDataView or saleDataView, so they need not exist yet.
        buyButton.SetBtnInit(OnBuyButton);
        saleButton.SetBtnInit(OnSaleButton);

        ChangeDisplay(DisplayMode.Top);

        // Each child view is fetched from its mode object and given a callback here, so its
        // requests route to this panel.
        buyDataView = gmoBuy.GetComponent<RecycleShopBuyDataView>();
        if( null != buyDataView )
        {
            buyDataView.Init(RequestRecycleItem);
        }

        saleDataView = gmoSale.GetComponent<RecycleShopSaleDataView>();
        if( null != saleDataView )
        {
            saleDataView.Init(RequestRecyclePoint);
        }
    }

    protected override void ViewActionPrep()
    {
        // Only the request is started here; ResponseSuccessTop stores the data and calls
        // ViewPreped.
        RequestApiAccess("shop/recycle/top", null, ResponseSuccessTop);
    }

    protected override void ViewActionInstantiate()
    {
        // The character is created once, when the panel is instantiated.
        CreateCharacter(displayCharaId);

        base.ViewActionInstantiate();
    }

    protected override void ViewActionWillApper()
    {

        // badge表示/非表示
        gmoBadge.SafeActive(false);
        // The badge is shown when at least one master row is in its sales period, outside category
        // 10000001 and has isLimitedFrom set; the loop stops at the first match.
        foreach (MstShopRecycleData mstData in Cache.mst.shopRecycle.Values)
        {
            if (mstData.isSalesPeriod && mstData.categoryId != 10000001 && mstData.isLimitedFrom)
            {
                // 期間内商品かつ、購入可能な商品がある場合
                gmoBadge.SafeActive(true);
                break;
            }
        }

        // An int argument stored under the key typeof(int).Name picks the starting mode (0 Top, 1
        // Buy, 2 Sale), and without it the current mode stays; this local holds only the raw
        // argument, while the displayMode field is set inside ChangeDisplay.
        object displayMode = GetArgument(typeof(int).Name);
        if (displayMode != null)
        {
            ChangeDisplay((DisplayMode)displayMode);
        }


        base.ViewActionWillApper();
    }

    protected override void ViewActionWillDisappear()
    {
        base.ViewActionWillDisappear();
    }

    /// <summary>
    /// キャラクター設定.
    /// </summary>
    /// <param name="charaId"></param>
    private void CreateCharacter(int charaId)
    {
        // Nothing is loaded when the root object is unset or the master data has no character with
        // this id.
        MstCharaData chara = Cache.mst.GetCharaData( charaId );
        if( null != this.gmoCharaRoot && null != chara)
        {
            // Load hands the view over through the callback; any view already shown is destroyed
            // first, so only one remains under the root.
            CharaRandomVoiceView.Load("Prefabs/Common/Parts/CharaRandomVoiceView",this.gmoCharaRoot.transform,(CharaRandomVoiceView _view)=>{
                if( null != _view )
                {
                    if( null != charaVoiceView )
                    {
                        Destroy(charaVoiceView.gameObject);
                        charaVoiceView = null;
                    }
                    charaVoiceView = _view;

                    // 本編
                    charaVoiceView.InitCharaWithVoiceType(chara, 1306, true);
                    // The character is set up with its voice type before ViewWillApper is called
                    // on it.
                    charaVoiceView.ViewWillApper();
                }
            }, Cache.CACHE_TYPE.PANEL);
        }
    }

    /// <summary>
    /// 表示モードの切り替え.
    /// </summary>
    /// <param name="mode"></param>
    private void ChangeDisplay(DisplayMode mode)
    {
        // The character is visible in Top and Buy modes and hidden only in Sale mode.
        displayMode = mode;
        // 必要なオブジェクトのみ表示
        switch(displayMode)
        {
        case DisplayMode.Top:
            gmoTop.SafeActive(true);
            gmoBuy.SafeActive(false);
            gmoSale.SafeActive(false);
            gmoCharaRoot.SafeActive(true);
            break;
        case DisplayMode.Buy:
            gmoTop.SafeActive(false);
            gmoBuy.SafeActive(true);
            gmoSale.SafeActive(false);
            if(null != buyDataView)
            {
                // The exchange view is told it will appear every time this mode is entered.
                buyDataView.ViewWillApper();
            }
            gmoCharaRoot.SafeActive(true);
            break;
        case DisplayMode.Sale:
            gmoTop.SafeActive(false);
            gmoBuy.SafeActive(false);
            gmoSale.SafeActive(true);
            if( null != saleDataView )
            {
                saleDataView.ViewWillApper();
            }
            gmoCharaRoot.SafeActive(false);
            break;
        }
    }

    /// <summary>
    /// 戻るボタン時の処理
    /// </summary>
    public override void OnBack()
    {
        // Back from Buy or Sale returns to the top menu; only from Top does Back leave the screen.
        switch(displayMode)
        {
        case DisplayMode.Top:
            // A bool argument marks arrival from the shop top, which the screen then returns to
            // directly; otherwise the base back handling runs.
            if (GetArgument(typeof(bool).Name) != null)
            {
                // ショップトップから来た場合
                PageManager.Back("SHOP_TOP", true, true);
            }
            else
            {
                base.OnBack();
            }
            break;
        case DisplayMode.Buy:
        case DisplayMode.Sale:
            ChangeDisplay(DisplayMode.Top);
            break;
        }
    }

    /// <summary>
    /// 交換ボタン
    /// </summary>
    private void OnBuyButton()
    {
        ChangeDisplay(DisplayMode.Buy);
    }


    /// <summary>
    /// 売却ボタン.
	/// </summary>
    private void OnSaleButton()
    {
        ChangeDisplay(DisplayMode.Sale);
    }

    /// <summary>
    /// アイテム交換モードに切り替え
    /// </summary>
    private void OnBuySelectItem()
    {
    }

    /// <summary>
    /// リストの次ページ
    /// </summary>
    private void OnBuyListNextPage()
    {
    }

    /// <summary>
    /// リストの前ページ
    /// </summary>
    private void OnBuyListBackPage()
    {
    }

    /// <summary>
    /// 変換モードに切り替え
    /// </summary>
    private void OnSaleSelectItem()
    {
    }

    /// <summary>
    /// アイテム変換開始
    /// </summary>
    private void OnSaleItem()
    {
    }

    /// <summary>
    /// api：success 交換所情報.
    /// </summary>
    /// <param name="access"></param>
    /// <param name="data"></param>
    private void ResponseSuccessTop(ServerAccess access, AppData data)
    {
        // The dictionary is rebuilt only when exchange_data_array is present; otherwise the
        // previous one, which may still be null, is passed on.
        AppData action      = data["action"];
        if (action.ContainsKey("exchange_data_array"))
        {
            dicRecycleShopData = new Dictionary<int, UserRecycleShopData>();
            foreach (AppData param in action["exchange_data_array"].getArray)
            {
                UserRecycleShopData userData = new UserRecycleShopData(param);
                // A repeated shop recycle id updates the existing entry instead of calling Add,
                // which would throw on a duplicate key.
                if (dicRecycleShopData.ContainsKey(userData.shopRecycleId))
                {
                    dicRecycleShopData[userData.shopRecycleId].UpdateData(param);
                }
                else
                {
                    dicRecycleShopData.Add(userData.shopRecycleId,userData);
                }
            }
        }

        // 一覧更新
        if ( null != buyDataView)
        {
            // SetData resets the exchange view's paging, so its next appearance draws page 0 from
            // this data.
            buyDataView.SetData(dicRecycleShopData);
        }

        // This runs only after the data has been stored and passed on to the exchange view.
        ViewPreped();
    }


    /// <summary>
    /// アイテム交換購入依頼.
    /// </summary>
    /// <param name="id"></param>
    /// <param name="num"></param>
    private void RequestRecycleItem(int id, int num = 1)
    {
        // num defaults to 1; the request body carries shop_recycle_id and num.
        IDictionary<object, object> param = new Dictionary<object, object>()
            {
                {"shop_recycle_id", id},
                {"num", num}
            };

        RequestApiAccess("shop/recycle/item", param, ResponseSuccessRecycleItem);
    }

    /// <summary>
    /// api：success 交換.
    /// </summary>
    /// <param name="access"></param>
    /// <param name="data"></param>
    private void ResponseSuccessRecycleItem(ServerAccess access, AppData data)
    {
        AppData action      = data["action"];
        if (action.ContainsKey("exchange_data"))
        {
            AppData recycleShopData = action["exchange_data"];
            // An id missing from the dictionary gets a new entry first, so the count update below
            // always has a target.
            int id = (int)recycleShopData["shop_recycle_id"];
            if (false == dicRecycleShopData.ContainsKey(id))
            {
                dicRecycleShopData.Add(id, new UserRecycleShopData(recycleShopData));
            }

            // The exchange count comes from the first key present, in the order exchange_count,
            // exchange_count_total, exchange_count_daily; if none is present, the count is left
            // unchanged.
            if (recycleShopData.ContainsKey("exchange_count"))
            {
                dicRecycleShopData[id].exchangeCount = (int)recycleShopData["exchange_count"];
            }
            else if (recycleShopData.ContainsKey("exchange_count_total"))
            {
                dicRecycleShopData[id].exchangeCount = (int)recycleShopData["exchange_count_total"];
            }
            else if (recycleShopData.ContainsKey("exchange_count_daily"))
            {
                dicRecycleShopData[id].exchangeCount = (int)recycleShopData["exchange_count_daily"];
            }
        }

        // 交換成功モーダル表示
        if (action.ContainsKey("get_items"))
        {
            // Only the first received item is shown in the result modal, and only when its master
            // data is found.
            GetItemListApiData getItem = new GetItemListApiData(action["get_items"]);
            if (0 < getItem.items.Count)
            {
                MstItemData itemData = getItem.items[0].item;
                int val = getItem.items[0].getCount;
                if (null != itemData)
                {
                    // 獲得シーン演出依頼
                    ModalMonoManager.Open(
                        new DisplayOption("Prefabs/Modal/Home/PresentReciveModal"),
                        true,
                        (ModalController modal)=>{
                            var _modal = modal as PresentReciveModalController;
                            if( null != _modal )
                            {
                                _modal.title = "アイテムを交換しました！";
                                _modal.SetData(itemData, val, null);
                            }
                        }
                    );
                }
            }
        }
        // 一覧更新
        if (null != buyDataView)
        {
            // SetData re-filters with the updated entry and sets page to -1, so ViewUpdate redraws
            // the list from page 0.
            buyDataView.SetData(dicRecycleShopData);
            buyDataView.ViewUpdate();
        }
    }


    /// <summary>
    /// アイテム変換ポイント依頼.
    /// </summary>
    /// <param name="list"></param>
    private void RequestRecyclePoint(List<SaleItemData> list)
    {
        // Each selected row becomes an item_id/num pair, where num is the count chosen in the
        // conversion view.
        List<IDictionary<object,object>> itemsList = new List<IDictionary<object,object>>();
        foreach(SaleItemData data in list)
        {
            IDictionary<object,object> item = new Dictionary<object, object>()
            {
                {"item_id",data.item.itemId },
                {"num",data.count },
            };
            itemsList.Add(item);
        }
        IDictionary<object, object> param = new Dictionary<object, object>()
            {
                {"items",itemsList },
            };
        RequestApiAccess("shop/recycle/point", param, ResponseSuccessRecyclePoint);
    }

    /// <summary>
    /// api：success アイテム変換結果.
    /// </summary>
    /// <param name="access"></param>
    /// <param name="data"></param>
    private void ResponseSuccessRecyclePoint(ServerAccess access,AppData data)
    {
        AppData action = data["action"];
        GetItemListApiData getItem = new GetItemListApiData(action["get_items"]);
        if (0 < getItem.items.Count)
        {
            // The result shows item 601 only; getCount is summed over all of its entries, so two
            // entries of 30 and 20 give 50, and other item ids are ignored.
            GetItemData itemData = new GetItemData(601, 601, 0, 0);
            int val = 0;
            foreach(GetItemData data_item in getItem.items)
            {
                if (data_item.itemId == 601)
                {
                    val += data_item.getCount;
                }
            }
            // afterNum is set to prevNum plus the summed amount.
            itemData.afterNum = itemData.prevNum + val;
            ModalMonoManager.Open(
                new DisplayOption("Prefabs/Modal/Common/ItemExchangeResultModal"), true,
                (ModalController modal)=>{
                    var _modal = modal as GetItemModalController;
                    if( null != _modal )
                    {
                        _modal.title = "アイテム変換";
                        _modal.message = "アイテムを変換しました";
                        _modal.SetData(itemData, null);
                    }
                }
            );
        }

        // 一覧更新
        if (null != saleDataView)
        {
            // The refresh runs even when no items came back; it rebuilds the list from the cache,
            // which also clears the current selection.
            saleDataView.ViewUpdate();
        }
    }
}
