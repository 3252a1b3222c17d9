/*
 * Runs the sugoroku event's exchange panel, which has two tabs. One tab lists point exchanges
 * filtered by category; the other lists lap rewards. ViewActionPrep sets up the category buttons,
 * resolves the event id, requests the event's reward data and loads the navigator prefab.
 * ResponseSuccessTop caches the user's sugoroku data and merges the exchange counts into
 * dicExchangeData before handing control to base.ViewActionPrep. ViewActionInstantiate then builds
 * the list for the current tab. An exchange runs in a fixed order: row tap, quantity modal,
 * optional card-limit confirmation, API request, ResponseSuccessExchange. requestUserExchangeData
 * blocks new exchanges until that sequence ends.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

using Syrobex;

public class ExchangesPanelController : PanelController 
{
    /// <summary>
    /// Only two tabs exist, and OnTabButton flips between them.
    /// </summary>
    private enum Tab : int{
        Exchange,
        Reward,
    }
    
    // Inspector =====================================
    [SerializeField]
    [DisplayName("交換期間")]
    private Text termText;
    
    /// <summary>
    /// Parent transform under which the navigator prefab is loaded.
    /// </summary>
    [SerializeField]
    [DisplayName("ナビウサの表示位置")]
    private Transform naviusRoot;
    
    [Header("交換")]
    [SerializeField]
    [DisplayName("交換ボタン")]
    private ButtonComponent exchangeButton;

    [SerializeField]
    [DisplayName("交換リスト")]
    private DataViewListScrollComponent exchangeScroll;

    /// <summary>
    /// Only the first two entries ever receive data. Every entry is disabled at prep time.
    /// </summary>
    [SerializeField]
    [DisplayName("カテゴリボタン")]
    private ExchangeCategoryButton[] categoryButtonArray;

    [Header("報酬")]
    [SerializeField]
    [DisplayName("報酬ボタン")]
    private ButtonComponent rewardButton;

    [SerializeField]
    [DisplayName("報酬リスト")]
    private DataViewListScrollComponent rewardScroll;

    [SerializeField]
    [DisplayName("現在の周回数")]
    private Text lapText;
    
    /// <summary>
    /// The panel always opens on the exchange tab.
    /// </summary>
    Tab tab = Tab.Exchange;

    // ListView Prefab =====================================
    const string EXCHANGE_LISTVIEW_PREFAB_PATH = "Prefabs/Event/Sugoroku/ExchangeListDataView";
    /// <summary>
    /// Prefab paths for the rows of each scroll list.
    /// </summary>
    const string REWARD_LISTVIEW_PREFAB_PATH = "Prefabs/Event/Sugoroku/EventLapRewardListDataView";
    
    // Request =====================================
    const string NAVIUSA_PREFAB_PATH = "Event/{0}/Naviusa{1}";
    
    /// <summary>
    /// Category master list read at prep time. Its first entry becomes the initial selection.
    /// </summary>
    List<MstExchangeCategoryData> categoryList;
    
    // Result ========================================

    ExchangeCategoryButton selectCategory;
    /// <summary>
    /// Assigned only in the two response handlers. CreateList, the row initialisers and the
    /// comparers read its eventId and lap after a successful response.
    /// </summary>
    UserSugorokuData userSugorokuData;
    
    /// <summary>
    /// Keyed by exchange id. It joins the server's per-user counts with the master data. The
    /// response handlers create it on first use and update existing entries in place.
    /// </summary>
    Dictionary<int/*exchange_id*/, UserExchangeData> dicExchangeData;
    
    /// <summary>
    /// Non-null while an exchange is pending. It is set before the exchange request, and cleared on
    /// failure or once the success handling finishes.
    /// </summary>
    UserExchangeData requestUserExchangeData;
    
    
    /// <summary>
    /// Event id resolved in ViewActionPrep, and used by the initial request and by the term label.
    /// The response handlers read the id into a local variable and leave this field as it was.
    /// </summary>
    int eventId;

    /// <summary>
    /// Turns off the fade transition when going back from this panel.
    /// </summary>
    protected override bool backFadeTransition
    {
        get
        {
            return false;
        }
    }

    // UnityEngine ===================================

    void Awake()
    {
        // Both tab buttons share one handler, which toggles the tab. Pressing either button
        // therefore switches to the other tab.
        exchangeButton.SetBtnInit(this.OnTabButton);
        rewardButton.SetBtnInit(this.OnTabButton);
    }
    
    protected override void Update()
    {
        base.Update();
        
        // Runs every frame, but the label text is rebuilt only when the remaining minutes change.
        UpdateExchageTerm();
    }
    
    // Virtual functions ==============================

    protected override void PlayBGM()
    {
        //イベント時はスゴロク演出用BGMがある場合は置き換え
        var eventData = Cache.mst.GetActiveEvent(AppDefine.EVENT_TYPE.SUGOROKU_EVENT);
        // If the active sugoroku event's resource string parses as an int, that number replaces
        // bgmId before the base plays it. For example, "12" gives bgmId 12. A non-numeric resource
        // keeps the existing bgmId.
        if(null != eventData)
        {
            //イベント毎にBGMを置き換え
            int targetBGMID = 0;
            if(int.TryParse(
                eventData.resource
                , out targetBGMID)
            )
            {
                bgmId = targetBGMID;
            }
        }
        
        //ベース設定でBGM指定
        base.PlayBGM();
    }

    protected override void ViewActionPrep()
    {
        // Every category button is cleared first, so only the selected one ends up enabled.
        foreach(var obj in categoryButtonArray)
        {
            obj.Disable();
        }

        categoryList = Cache.mst.GetExchangeCategoryList();

        var max = categoryList.Count;
        // The first category becomes the selection, and the second button is filled only when at
        // least two categories exist. With no categories, selectCategory keeps its earlier value.
        if( 0 < max )
        {
            selectCategory = this.categoryButtonArray[0];
            this.categoryButtonArray[0].SetData(
                categoryList[0]
                , OnChangeCategoryButton
            );

            if( 1 < max )
            {
                this.categoryButtonArray[1].SetData(
                    categoryList[1]
                    , OnChangeCategoryButton
                );
            }
            
            if(null != selectCategory)
            {
                selectCategory.Enable();
            }
        }
        
        // The event passed as the panel argument takes priority; otherwise the active sugoroku
        // event is used. With neither, eventId is 0.
        var eventData = GetArgument<MstEventData>();
        if(null == eventData)
        {
            eventData = Cache.mst.GetActiveEvent(AppDefine.EVENT_TYPE.SUGOROKU_EVENT);
        }

        eventId = null != eventData ? eventData.eventId : 0;
        
        // On success, ResponseSuccessTop continues the prep. On error, the panel is first marked
        // as prepped so it can draw, and then ResponceFailed shows the error.
        RequestApiAccess(
            "event/002/reward"
            , new Dictionary<object, object>()
            {
                {"event_id", eventId}
            }
            , ResponseSuccessTop
            , null
            , delegate(ServerAccess _access, AppData _data)
            {
                //エラー時は受け取ったデータを描画
                ViewPreped();

                //通信エラー表示
                ResponceFailed(_access,_data);
            }
            , Access.LOADER_TYPE.Normal
        );

        {
            // This label uses the cached data as it is before the response arrives, and falls back
            // to 0 when there is no cached data.
            var user = Cache.user.GetSugorokuData(eventId);
            lapText.SetLabel(string.Format("現在{0}周目", null != user ? user.lap : 0));
        }

        //ナビウサLOAD =============================
        var key = string.Format(
            NAVIUSA_PREFAB_PATH
            , eventId
            , eventId
        );

        var path = string.Format(
            DEFINE_FILE.ASSET_BUNDLE.EVENT_NAVIUSA_PATH
            , eventId
            , eventId
        );

        // The asset bundle is registered under the same key that PrefabBehaviour.Load uses on the
        // next line.
        AppUtility.RegistAssetBunlde(key, path, Cache.ASSETBUNDLE_CACHE_TYPE.EVENT, false);
        
        PrefabBehaviour.Load(
            key
            , this.naviusRoot
            , (NaviusaView obj) =>
            {
                // ViewWillApper is called on the navigator only if the load produced an object.
                if(null != obj)
                {
                    obj.ViewWillApper();
                }
            }
            , Cache.CACHE_TYPE.PANEL
            , null
        );
    }
    
    protected override void ViewActionInstantiate()
    {
        //ScrollViewの生成
        CreateList();
        
        // Forcing the term label draws it once before the fade-in, whatever the previous minute
        // was.
        UpdateExchageTerm(true);
        
        //Fadeイン
        base.ViewActionInstantiate();
    }

    // Private functions ==============================
    
    void CreateList()
    {
        switch(tab)
        {
            case Tab.Exchange:
                //始め位置にする
                exchangeScroll.SetVertialcalScrollPosition( 1.0f );
                exchangeScroll.InitData<UserExchangeData>(
                    this.GetExchangeCategoryList(this.selectCategory.no)
                    , EXCHANGE_LISTVIEW_PREFAB_PATH
                    , InitExchangeItemDataView
                );
                break;
            
            case Tab.Reward:
                // The lap rewards for the user's event are fetched with the category argument 1.
                // This list is sorted in place before being handed to the scroll.
                var rewardList = Cache.mst.GetSugorokuLapRewardList(userSugorokuData.eventId, 1/*SPECIA Only*/);
                
                //未受取、受取済み、の順に並び変え
                {
                    rewardList.Sort(CompareSugorokuLapRewardData);
                }

                rewardScroll.InitData<MstEventSugorokuLapRewardData>(
                    rewardList
                    , REWARD_LISTVIEW_PREFAB_PATH
                    , InitRewardItemDataView
                );
                break;
        }
    }

    //未受取、受取済み、の順
    int CompareSugorokuLapRewardData(MstEventSugorokuLapRewardData x, MstEventSugorokuLapRewardData y)
    {
        //すでに受け取り済み
        var xLoap = x.value <= userSugorokuData.lap;
        // A reward counts as received when its value is at most the user's lap. Unreceived rewards
        // sort first, and within each group rewards sort by ascending lap. For example, with lap
        // 3, a value-5 reward comes before a value-2 reward.
        var yLoap = y.value <= userSugorokuData.lap;

        if(xLoap == yLoap)
        {
            return x.lap - y.lap;
        }
        if(xLoap)
        {
            return 1;
        }
        if(yLoap)
        {
            return -1;
        }

        return x.lap - y.lap;
    }

    private void InitExchangeItemDataView(PrefabBehaviour prefabComponent, object data)
    {
        // Rows get the event id from userSugorokuData, and OnExchangeListButton as their tap
        // handler.
        var structure = data as UserExchangeData;
        var view = prefabComponent as ExchangeListDataView;
        
        //データ反映
        view.SetData(userSugorokuData.eventId, structure, OnExchangeListButton);
        
        view.ViewWillApper();
    }
    
    private void InitRewardItemDataView(PrefabBehaviour prefabComponent, object data)
    {
        // Reward rows are initialised without a callback, so their button invokes nothing.
        var view = prefabComponent as EventLapRewardListDataView;
        
        //データ反映
        view.InitDataView(data as MstEventRewardData);
        
        view.ViewWillApper();
    }

    /// <summary>
    /// Redraws the current tab's existing rows without rebuilding them. The order and membership of
    /// the rows stay the same.
    /// </summary>
    private void ViewUpdateList()
    {
        switch(tab)
        {
            case Tab.Exchange:
                exchangeScroll.ViewUpdate();
                break;
            case Tab.Reward:
                rewardScroll.ViewUpdate();
                break;
        }
    }

    /// <summary>
    /// The tab flips, the matching scroll is shown and the other hidden, the button states follow,
    /// and the list for the new tab is rebuilt.
    /// </summary>
    private void OnTabButton()
    {
        switch (tab)
        {
            case Tab.Exchange: 
                tab = Tab.Reward;
                break;
            case Tab.Reward: 
                tab = Tab.Exchange;
                break;
        }
        
        exchangeScroll.SafeActive(tab == Tab.Exchange);
        rewardScroll.SafeActive(tab == Tab.Reward);

        exchangeButton.State = (tab == Tab.Exchange);
        rewardButton.State = (tab == Tab.Reward);

        CreateList();
    }
    
    /// <summary>
    /// A null button is ignored. Any other button, including the one already selected, becomes the
    /// selection and triggers a rebuild.
    /// </summary>
    private void OnChangeCategoryButton(ExchangeCategoryButton button)
    {
        if(null == button)
        {
            return;
        }
        
        if (null != selectCategory)
        {
            selectCategory.Disable();
        }

        selectCategory = button;
        
        if(null != selectCategory)
        {
            selectCategory.Enable();
        }

        CreateList();
    }
    
    private void OnAllReciveButton()
    {
    }
    
    /// <summary>
    /// Taps are ignored while an exchange is still in progress. Otherwise the exchange modal opens,
    /// and its decide callback is OnExchangeDecideButton.
    /// </summary>
    private void OnExchangeListButton(ExchangeListDataView view)
    {
        //すでに交換中は何もしない
        if(null != requestUserExchangeData)
        {
            return;
        }
        
        ModalMonoManager.Open(
            new DisplayOption("Prefabs/Modal/Event/ExchangeModal")
            , true
            , (modal) =>
            {
                var exchangeModal = modal as ExchangeModalController;
                if(null != exchangeModal)
                {
                    exchangeModal.SetData(
                        userSugorokuData.eventId
                        , view.myData
                        , OnExchangeDecideButton
                    );
                }
            }
        );
    }

    /// <summary>
    /// For card items the user already owns, the new value is luckParam plus raiseLuck times num.
    /// Confirmation is asked only when that exceeds luckMax and luckParam already equals luckMax.
    /// For example, max 10, current 10, raise 2 and num 1 gives 12, so the prompt appears. With a
    /// current value of 9 it gives 11, but no prompt appears.
    /// </summary>
    private void OnExchangeDecideButton(UserExchangeData data, int num)
    {
        var mstExchangeData = data.mstData;
        if(null != mstExchangeData.item)
        {
            //カードの場合オシャレ上限を超えた場合は確認
            if (mstExchangeData.item.itemType == AppDefine.ITEM_TYPE.CARD)
            {
                var card = Cache.user.GetUserCard(mstExchangeData.item.itemId);
                if(null != card)
                {
                    var newLoveLevel = card.luckParam + card.mstCard.raiseLuck * num;
                    if(newLoveLevel > card.mstCard.luckMax && card.luckParam == card.mstCard.luckMax)
                    {
                        //モーダルオープン
                        var title = AppTextData.GetText("Event", 1220);
                            
                        // Built-in text is used when the text table has no entry for the title or
                        // the message.
                        if(string.IsNullOrEmpty(title))
                        {
                            title = "オシャレ上限";
                        }
                        var message = AppTextData.GetText("Event", 1221);

                        if(string.IsNullOrEmpty(message))
                        {
                            message = "オシャレの上限を超えています。\nこのカードと交換しますか？";
                        }
                        
                        ModalMonoManager.OpenMessageModal(
                            title
                            ,message
                            , BTN_TYPE.BOTH
                            , new BtnOption(
                                "実行する"
                                , 1
                                , delegate
                                {
                                    ExecExchangeDecide(data, num);
                                }
                            )
                        );

                        // The exchange then runs only from the confirm button's delegate, so the
                        // direct call below is skipped.
                        return;
                    }
                }
            }
        }
        
        ExecExchangeDecide(data, num);
    }
    
    private void ExecExchangeDecide(UserExchangeData data, int num)
    {
        // The pending flag is set before the request is sent, so later taps are blocked until the
        // response or failure handler clears it.
        requestUserExchangeData = data;

        RequestApiAccess(
            "event/002/reward/exchange"
            , new Dictionary<object, object>()
            {
                {"event_id", userSugorokuData.eventId}
                , {"exchange_id", data.exchangeId}
                , {"num", num}
            }
            , ResponseSuccessExchange
            , null
            , ResponceFailed
            , Access.LOADER_TYPE.Normal
        );
    }
    
    /// <summary>
    /// Returns an empty list until user data exists. Otherwise it walks every master exchange for
    /// the event, skipping other categories and entries that are not in session. It attaches the
    /// master record to the existing user entry, or creates and stores a new entry when the server
    /// listed none, and then sorts the result.
    /// </summary>
    private List<UserExchangeData> GetExchangeCategoryList(int category)
    {
        if(null == userSugorokuData)
        {
            return new List<UserExchangeData>();
        }
        
        var dictionary = Cache.mst.GetExchangeDictionary(userSugorokuData.eventId);
        
        
        var list = new List<UserExchangeData>();
        
        foreach(var obj in dictionary)
        {
            var mst = obj.Value;
            
            if(category != mst.categoryNo || !mst.inSession)
            {
                continue;
            }
            
            UserExchangeData data = null;

            //DictinaryにMSTとユーザデータを合成
            if(dicExchangeData.ContainsKey(mst.exchangeId))
            {
                data = dicExchangeData[mst.exchangeId];
                data.mstData = mst;
            }
            else
            {
                data = new UserExchangeData(mst);
                dicExchangeData.Add(mst.exchangeId, data);
            }
            
            list.Add(data);
        }
        
        list.Sort(CompareUserExchangeData);
        
        return list;
    }
    
    /// <summary>
    /// Entries with some remaining come before exhausted ones, and each group is ordered by
    /// ascending orderNo. For example, an exhausted entry with order 1 sorts after an available
    /// entry with order 9.
    /// </summary>
    private int CompareUserExchangeData(UserExchangeData x, UserExchangeData y)
    {
        //交換上限枠が無い物が後
        if(0 >= x.remnant && 0 < y.remnant)
        {
            return 1;
        }
        if(0 < x.remnant && 0 >= y.remnant)
        {
            return -1;
        }
        return x.mstData.orderNo - y.mstData.orderNo;
    }
    
    private void ResponseSuccessTop(ServerAccess access, AppData data)
    {
        // The event id comes from the response and is 0 when event_user_data is missing. The
        // sugoroku cache is updated before being re-read under that id.
        var action = data["action"];
        
        //Event ID取得
        int eventId = 0;
        if(action.ContainsKey("event_user_data"))
        {
            eventId = (int)action["event_user_data"]["event_id"];
        }

        //現在位置情報
        if(action.ContainsKey("sugoroku_data"))
        {
            Cache.user.UpdateUserSugorokuData(action["sugoroku_data"]);
        }
        
        //現在位置情報変更のためEventIDでSugorokuDataaを取得して保持しておく
        userSugorokuData = Cache.user.GetSugorokuData(eventId);

        //交換アイテム情報
        if(action.ContainsKey("event_item"))
        {
            Cache.user.UpdateEventItem(action["event_item"]);
        }
        
        //交換アイテム数
        if(action.ContainsKey("exchange_list"))
        {
            if(null == dicExchangeData)
            {
                dicExchangeData = new Dictionary<int/*exchange_id*/, UserExchangeData>();
            }

            foreach(AppData obj in action["exchange_list"].getArray)
            {
                var exchange = new UserExchangeData(obj);
                
                if(dicExchangeData.ContainsKey(exchange.exchangeId))
                {
                    // Known ids are updated in place, so row views that hold the same object see
                    // the new counts. New ids are added.
                    dicExchangeData[exchange.exchangeId].UpdateData(obj);
                }
                else
                {
                    dicExchangeData.Add(exchange.exchangeId, exchange);
                }
            }
        }

        // Panel setup continues only after the response has filled userSugorokuData and
        // dicExchangeData.
        base.ViewActionPrep();
    }

    private void ResponseSuccessExchange(ServerAccess access, AppData data)
    {
        //----------------------
        //交換イベント
        //----------------------
        var action = data["action"];

        //Event ID取得
        int eventId = 0;
        if(action.ContainsKey("event_user_data"))
        {
            eventId = (int)action["event_user_data"]["event_id"];
        }

        //現在位置情報
        if(action.ContainsKey("sugoroku_data"))
        {
            Cache.user.UpdateUserSugorokuData(action["sugoroku_data"]);
        }
        
        //現在位置情報変更のためEventIDでSugorokuDataaを取得して保持しておく
        userSugorokuData = Cache.user.GetSugorokuData(eventId);

        //交換アイテム数
        if(action.ContainsKey("exchange_list"))
        {
            if(null == dicExchangeData)
            {
                dicExchangeData = new Dictionary<int/*exchange_id*/, UserExchangeData>();
            }

            foreach(AppData obj in action["exchange_list"].getArray)
            {
                var exchange = new UserExchangeData(obj);
                
                if(dicExchangeData.ContainsKey(exchange.exchangeId))
                {
                    dicExchangeData[exchange.exchangeId].UpdateData(obj);
                }
                else
                {
                    dicExchangeData.Add(exchange.exchangeId, exchange);
                }
            }
        }

        //交換アイテム情報
        if(action.ContainsKey("event_item"))
        {
            Cache.user.UpdateEventItem(action["event_item"]);
        }

        //取得アイテム
        GetItemListApiData plusData = null;
        if(action.ContainsKey("get_items"))
        {
            // Items gained from the exchange, used below for the success modal.
            plusData = new GetItemListApiData(action["get_items"], null);
        }

        //リスト更新
        if(0 >= requestUserExchangeData.remnant)
        {
            //交換数制限を超えている場合
            CreateList();
        }
        else
        {
            ViewUpdateList();
        }
        
        //上部所持数Update
        UpdateUserInfo();

        //交換成功モーダル
        if(null != plusData && 0 < plusData.items.Count)
        {
            // Only items sharing the first item's id are counted. For example, A×2, A×3 and B×1
            // give A with total 5.
            MstItemData mItem = null;
            int total = 0;
            
            foreach(var obj in plusData.items)
            {
                if(null == mItem)
                {
                    mItem = obj.item;
                    total += obj.getCount;
                }
                else if(mItem.itemId == obj.itemId)
                {
                    total += obj.getCount;
                }
            }

            AppAudioManager.PlaySE(
                 2008
                , Cache.CACHE_TYPE.PANEL
            );

            // The pending flag stays set through the 0.333s delay, so no new exchange can start
            // before the receive modal opens.
            CallbackWaitForSeconds(
                () => {
                    requestUserExchangeData = null;
                    
                    ModalMonoManager.Open(
                        new DisplayOption("Prefabs/Modal/Home/PresentReciveModal")
                        , true
                        , (modal) =>
                        {
                            var recive = modal as PresentReciveModalController;
                            if(null != recive)
                            {
                                recive.title = "メダルとアイテムを交換しました";
                                recive.SetData(mItem, total, null);
                            }
                        }
                    );
                }
                , 0.333f
            );
        }
		else
        {
            // With no gained items, the pending flag is cleared right away.
            requestUserExchangeData = null;
        }
    }

    /// <summary>
    /// Handles both the initial request's errors and exchange errors. It clears the pending flag,
    /// cancels the access, and shows the error message; pressing OK opens HOME_TOP.
    /// </summary>
    private void ResponceFailed(ServerAccess access, AppData data)
    {
        requestUserExchangeData = null;
        
        access.AccessCancel(false);
        
        ModalMonoManager.OpenMessageModal(
            string.Empty
            , access.GetErrorMessage()
            , BTN_TYPE.CLOSE
            , null
            , new BtnOption("OK", 1, delegate(){PageManager.Open("HOME_TOP");})
        );
    }
    
    private void UpdateUserInfo()
    {
        // The header is updated only when the current page is a SugorokuPageController.
        var page = PageManager.GetCurrentPage<SugorokuPageController>();
        if(null != page)
        {
            //最新のイベントユーザデータ
            page.UpdateUserEvent(userSugorokuData);
        }
    }

    void UpdateExchageTerm(bool isForce = false)
    {
        //交換終了日
        var eventData = Cache.mst.GetEventData(eventId);
        if(null == eventData)
        {
            return;
        }

        // Time left until the event's closeFrom. The label shows only the largest nonzero unit.
        // For example, 1 day 5 hours reads あと1日だよ！, and 40 minutes reads あと40分だよ！. A negative span
        // adds no number.
        var span = eventData.closeFrom - AppDateTime.Now;

        // The label is rebuilt when forced, or when the Minutes component differs from the last
        // one written.
        if(isForce || preSpan.Minutes != span.Minutes)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("交換期間");

            //＊＊＊日＊＊時間＊＊分だよ
            sb.Append("あと");
            
            if(span.Days > 0)
            {
                sb.Append(span.Days.ToString());
                sb.Append("日");
            }
            else if(span.Hours > 0)
            {
                sb.Append(span.Hours.ToString());
                sb.Append("時間");
            }
            else if(span.Minutes >= 0)
            {
                sb.Append(span.Minutes.ToString());
                sb.Append("分");
            }

            sb.Append("だよ！");
            
            termText.SetLabel(sb.ToString());
            
            preSpan = span;
        }
    }

    /// <summary>
    /// Span last written to the label. It starts at zero and is compared only by its Minutes
    /// component.
    /// </summary>
    TimeSpan preSpan = new TimeSpan();
}
