/*
 * Drives an event's top screen from one server request through its opening animation. ApiAccess
 * posts the event id to requestAPI. On success, ResponseSuccessEventTop refreshes the cached user
 * event data, gathers granted items, ranking reward items and the first main story id, builds
 * image names, and calls InitData, which wires the buttons and then invokes the caller's
 * endAction. After that, the view lifecycle takes over: ViewActionInstantiate fills the drama list
 * and the state-dependent info panel, and ViewActionWillApper chooses the opening animation.
 * AnimationShowTopCallBack then sets isOpendAnimation, which together with the drama and tutorial
 * flags lets cantTransition stop blocking the button handlers. ApiAccess must finish first,
 * because userEventData is only assigned in its success response.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Syrobex;

/// <summary>
/// Subclasses can replace requestAPI and eventStartAnimationTrigger and override
/// ResponseSuccessEventTop, InitData and AnimationShowTopCallBack to reuse this flow for another
/// event layout.
/// </summary>
public class LiveItemEventBase:EventBaseTopView {
    [SerializeField][DisplayName("アニメーター")] protected Animator animator = null;
    [SerializeField][DisplayName("キャラ画像")] protected GameImageView imgChara = null;
    [SerializeField][DisplayName("キャラ白画像")] GameImageView imgCharaWhite = null;
    // ---------------------------------
    [SerializeField][DisplayName("ポイント報酬ボタン")] ButtonComponent btnPoint = null;
    [SerializeField][DisplayName("イベント特攻ボタン")] ButtonComponent btnSpecialCard = null;
    [SerializeField][DisplayName("ランキングボタン")] ButtonComponent btnRanking = null;
    [SerializeField][DisplayName("イベント説明ボタン")] ButtonComponent btnTutorial = null;
    [SerializeField][DisplayName("交換所ボタン")] ButtonComponent exchangeButton = null;
    [SerializeField][DisplayName("イベント継続ptボタン")] ButtonComponent btnContinueEpExchange = null;
    [SerializeField][DisplayName("通常LIVEボタン")] ButtonComponent btnNormalLive = null;
    [SerializeField][DisplayName("イベントLIVEボタン")] ButtonComponent btnEventLive = null;
    [SerializeField][DisplayName("ドラマビュー管理")] DataViewListScrollComponent dataViewDrama = null;
    [SerializeField][DisplayName("対象期間名")] Text txtTimeName = null;
    [SerializeField][DisplayName("開始日時")] Text txtStartTime = null;
    [SerializeField][DisplayName("終了日時")] Text txtEndTime = null;
    [SerializeField][DisplayName("現在のPt")] Text txtNowPt = null;
    [SerializeField][DisplayName("ランキング位置")] Text txtRank = null;
    [SerializeField][DisplayName("次の報酬までPt")] Text txtNextPt = null;
    [SerializeField][DisplayName("次の報酬リスト")] RewardListBaseDataView rewardListBaseView = null;
    [SerializeField][DisplayName("次の報酬非表示")] GameObject gmoNodata = null;
    [SerializeField][DisplayName("イベントアイテムイメージ")] GameImageView imgEventItem = null;
    [SerializeField][DisplayName("イベントアイテム名")] Text txtEventItemName = null;
    [SerializeField][DisplayName("イベントアイテム数")] Text txtEventItemNum = null;
    // ---------------------------------
    [SerializeField] [Header("報酬終わり")] [DisplayName("報酬終了パターン")] GameObject gmoEndPattern = null;
    [SerializeField][DisplayName("ランキング表示グループ")] GameObject gmoRankingGroup = null;
    [SerializeField][DisplayName("ランキング集計中")] GameObject gmoResultCheck = null;
    [SerializeField][DisplayName("ランキングロゴ")] GameImageView imgRankingLogo = null;
    [SerializeField][DisplayName("ランキングロゴ白")] GameImageView imgRankingLogoFlash = null;
    [SerializeField][DisplayName("次までのPtグループ")] GameObject gmoNextPtGroup = null;
    [SerializeField][DisplayName("次までのPt終了")] GameObject gmoNextPtEnd = null;
    [SerializeField][DisplayName("次の報酬終了")] GameObject gmoNextRewardEnd = null;
    [SerializeField][DisplayName("報酬バッヂ位置")] Transform rewardBadgeTransform = null;
    /// <summary>
    /// Created once, under rewardBadgeTransform, the first time DisplayDataSetting runs, and reused
    /// on later calls so only one badge exists.
    /// </summary>
    protected BadgeView rewardBadge = null;
    // --------------------------------- Ranking Reward Animation
    [SerializeField][DisplayName("イベントランキングpt用カウンター")] CountUpComponent eventRankingPointCountUp = null;
    [SerializeField][DisplayName("イベントランキング用カウンター")] CountUpComponent eventRankingCountUp = null;
    [SerializeField][DisplayName("イベントランキング用タップスクリーン")] ButtonComponent btnRankingOpenTapscreen = null;
    [SerializeField][DisplayName("イベントランキング用紙吹雪")] GameObject gmoConfetti = null;
    // ---------------------------------
    protected MstEventData mstEventData = null;
    protected UserEventData userEventData = null;
    MstEventMacaron mstMacaronData = null;
    MstMapSpotData mstMapStotData = null;
    /// <summary>
    /// Zero means the response listed no main story; a positive value makes the first-visit flow
    /// play that story after event/init, and it is also passed to each drama row.
    /// </summary>
    int initMainStoryId = 0;

    ApiAccessRapper apiAccessRaper = new ApiAccessRapper();
    /// <summary>
    /// Reset to false in InitAnimation and set true only in AnimationShowTopCallBack, so buttons
    /// and drama playback stay blocked while the opening animation runs.
    /// </summary>
    bool isOpendAnimation = false;
    AppData preUserParam = null;

    /// <summary>
    /// Stays null unless the response has a non-empty get_items node; EventItemGetCallBack checks
    /// for null before searching it.
    /// </summary>
    List<GetItemData> getItemList = null;
    /// <summary>
    /// Refilled from scratch on each successful response; its count selects the ranking-open
    /// animation and picks between a single-item modal and the list modal.
    /// </summary>
    List<GetItemData> getRankingItemList = new List<GetItemData>();
    /// <summary>
    /// Holds the luck-type entries merged by LuckUpListAddCheck, shown one by one after the ranking
    /// reward list modal is closed.
    /// </summary>
    List<GetItemData> getItemLuckList = new List<GetItemData>();

    // この画面からの操作を許可するに飲み使っている
    public override bool cantTransition {
        // Returns true, meaning blocked, if any gate is still closed. For example, a drama that is
        // playing blocks even after the animation has ended, and a finished animation still blocks
        // while isEventTutorialDisp is false.
        get {
            // ドラマ（メインストーリー）再生中
            if (isDramaPlaying) { return true; }
            if (!isEventTutorialDisp) { return true; }
            // トップ画面の初期化状態か
            if (!isOpendAnimation) { return true; }
            return false;
        }
    }
    /// <summary>
    /// Endpoint used by ApiAccess; a subclass can point it at a different top API.
    /// </summary>
    protected string requestAPI = "event/001/top";
    protected string eventStartAnimationTrigger = "showTopTrigger";
    // ---------------------
    System.Action endAction = null;
    System.Action errorAction = null;
    CenterOnChild centerOnChild;

    /// <summary>
    /// Stores the event master, its macaron data and both callbacks, then requests the top API for
    /// this event id. The response arrives later, in ResponseSuccessEventTop or
    /// ResponseErrorEventTop.
    /// </summary>
    public override void ApiAccess( MstEventData mstEvent, System.Action endAction, System.Action _errorAction = null)
    {
        mstEventData = mstEvent;
        mstMacaronData = Cache.mst.GetEventMacaron( mstEvent.eventId );
        this.endAction = endAction;
        this.errorAction = _errorAction;

        // Event.
        IDictionary<object, object> parameter = new Dictionary<object, object>()
        {
            { "event_id", mstEvent.eventId },
        };
        apiAccessRaper.RequestApiAccess(requestAPI, parameter, ResponseSuccessEventTop, true, null, ResponseErrorEventTop);
    }
    protected string topImageChara;
    protected string topImageCharaWhite;

    protected virtual void ResponseSuccessEventTop(ServerAccess access, AppData data){
        // Reads the action and event_user_data nodes without checking for them, so the response is
        // required to contain both.
        AppData actionData = data["action"];
        AppData userEvent = actionData["event_user_data"];
        // The cache is updated before GetUserEventData runs below, so userEventData reflects this
        // response rather than earlier data.
        Cache.user.UpdateUserEventData( actionData );

        // 交換所で使用するアイテムの情報を更新する
        if (actionData.ContainsKey("event_item"))
        {
            Cache.user.UpdateEventItem(actionData["event_item"]);
        }

        // GetItemの取得
        if (actionData.ContainsKey("get_items"))
        {
            AppData getItemData = actionData["get_items"];
            // The list is only replaced when get_items has entries; with an empty node the field
            // keeps its current value.
            if (0 < getItemData.Count)
            {
                getItemList = new List<GetItemData>();
                foreach (AppData item in getItemData["item"].getArray)
                {
                    GetItemData data1 = new GetItemData(item);
                    getItemList.Add(data1);
                }
            }
        }
        // Reward: Ranng から Rankingの報酬を取得
        getRankingItemList.Clear();
        if (actionData.ContainsKey("reward")) {
            var reward = actionData["reward"];
            if (reward.ContainsKey("event_ranking")) {
                // Flattens the items of every event_ranking entry into one list. For example,
                // entries holding 2 and 1 items give 3 rewards, which later selects the list modal
                // instead of the single reward modal; entries without an item key add nothing.
                foreach (AppData c in reward["event_ranking"].getArray)
                {
                    if (c.ContainsKey("item")){
                        foreach (AppData i in c["item"].getArray)
                        {
                            GetItemData itemData = new GetItemData(i);
                            getRankingItemList.Add(itemData);
                        }
                    }
                }
            }
        }
        // Reset so an empty or missing get_main_story_ids leaves zero; the loop below keeps only
        // the first id and stops.
        initMainStoryId = 0;
        if (actionData.ContainsKey("get_main_story_ids"))
        {
            AppData mainStoryIdList = actionData["get_main_story_ids"];
            foreach (AppData mianStorId in mainStoryIdList.getArray)
            {
                initMainStoryId = (int)mianStorId;
                break;
            }
        }

        userEventData = Cache.user.GetUserEventData((int)userEvent["event_id"]);

        // Load Image File Name
        var eventId = mstEventData.eventId;
        // Both image names are built from format strings keyed by the event id and stored for
        // InitData to load.
        topImageChara = string.Format(DEFINE_FILE.EVENT.EVENT_CHARA_FORMAT, eventId);
        topImageCharaWhite = string.Format(DEFINE_FILE.EVENT.EVENT_CHARA_WHITE_FORMAT, eventId);
        InitData();
    }
    void ResponseErrorEventTop(ServerAccess access, AppData data)
    {
        // Shows the cancel-type error modal and hands it errorAction, the callback given to
        // ApiAccess.
        Access.ErrorModalTypeCancel(access, errorAction);
    }

    /// <summary>
    /// Adds this screen's BGM to the preload list, so the PlayBgm call in ViewActionWillApper uses
    /// a resource that has already been requested.
    /// </summary>
    public override void AddPreloadResource(ref ResourceDownLoad preDownloader) {
        preDownloader.AddBgm(bgmId);
    }
    /// <summary>
    /// Loads the character images, binds the button handlers, sets the ranking button's look by
    /// event state and shows the event info in the header. It calls endAction last, so the caller
    /// hears of completion only after the screen is wired.
    /// </summary>
    protected virtual void InitData() {
        var eventId = mstEventData.eventId;

        // イベントキャラ画像の描画
        imgChara.LoadImageName(topImageChara);
        imgCharaWhite.LoadImageName(topImageCharaWhite);

        // イベントポイント報酬一覧ボタンの初期化
        btnPoint.BtnInit(PointPageCallBack);

        // イベント特攻ボタンの初期化
        btnSpecialCard.BtnInit(SpecialCardCallBack);

		// チュートリアルボタン
        btnTutorial.BtnInit(OnPushTutorial);

        // イベント継続pt交換画面へ
        if(btnContinueEpExchange != null) {
            btnContinueEpExchange.BtnInit(OnPushContinueEpExchange);
        }

        // イベントアイテムマカロン
        if (imgEventItem != null && txtEventItemName != null)
        {
            // The item image and name are filled only when the master has an item for this event;
            // otherwise the layout keeps its default content.
            MstItemData itemData = Cache.mst.GetEventItemData(mstEventData);
            if (itemData != null)
            {
                string eventItemPath = string.Format(DEFINE_FILE.EVENT.EVENT_ITEM_PATH_FORMAT, eventId);
                imgEventItem.LoadImageName(eventItemPath);
                txtEventItemName.SetLabel(itemData.itemName);
            }
        }

        // ランキングボタンはイベント終了した場合、使用不可にする
        if (mstEventData.state == AppDefine.EVENT_STATUS.END)
        {
            btnRanking.enabled = false;
            btnRanking.GetComponent<Image>().color = AppDefine.BUTTON_GRAY_COLOR;
        }
        else
        {
            btnRanking.BtnInit(RankingPageCallBack);
            btnRanking.GetComponent<Image>().color = AppDefine.BUTTON_DEFAULT_COLOR;
        }

        // 交換(exchange)ボタンの初期化
        exchangeButton.SetBtnInit(OnButtonExchange, true);

        // ヘッダーのイベントを表示
        AppHeaderController subHeader = header as AppHeaderController;
        if (null != subHeader)
        {
            subHeader.ShowEventInfo(true, eventId);
        }

        // 親のイベント(イベント取得とトップアニメーションの終わり)当たってる　処理を呼び出します。
        if (null != endAction)
        {
            endAction();
        }
    }
    /// <summary>
    /// Fills the drama list from the released stories and then runs DisplayDataSetting, which
    /// itself calls base.ViewActionInstantiate at its end. ViewInstantiated follows both.
    /// </summary>
    protected override void ViewActionInstantiate()
    {
        // ドラマの入力を監視
        if (dataViewDrama != null)
        {
            // Each row is created from the prefab path and configured through ListDataSetting.
            dataViewDrama.InitData<ReleaseStory>(this.userEventData.releasedStoryList, "Prefabs/Event/Parts/EventDramaDataView", ListDataSetting);
        }
        DisplayDataSetting();
        // ViewWillApperひと歩き前に呼び出されるもの。
        ViewInstantiated();
    }
    /// <summary>
    /// Order matters here. InitAnimation picks and starts the opening animation, the BGM starts,
    /// and the spot needed by EventLivePageCallBack is resolved. List centering runs one frame
    /// after the rest of this setup.
    /// </summary>
    protected override void ViewActionWillApper() {
        InitAnimation();
        ContentsBehaviour<AppAudioManager>.Instance.PlayBgm(bgmId, null, Cache.CACHE_TYPE.SCENE);

        // Animation Initialize End
        mstMapStotData = GetSpotData();
        ViewDidApper();
        CallbackWaitForFrame(InitReleasedStoryPosition, 1);
    }
    /// <summary>
    /// Finds the index of the last released story in releasedStoryList and centers the scroll view
    /// on it without animation. For example, if that story id sits at index 3, CenterOn(3, false)
    /// runs. If there is no list, no CenterOnChild, no master entry or no matching id, the view is
    /// left where it is.
    /// </summary>
    private void InitReleasedStoryPosition()
    {
        if (dataViewDrama == null) { return; }
        centerOnChild = dataViewDrama.scrollRect.content.GetComponent<CenterOnChild>();
        if (userEventData.lastReleaseStory != null)
        {
            MstMainStoryData storyData = Cache.mst.GetMainStoryData(userEventData.lastReleaseStory.mainStoryId);
            if(storyData != null && null != centerOnChild)
            {
                for (int i = 0; i < userEventData.releasedStoryList.Count; i++)
                {
                    var releaseStory = userEventData.releasedStoryList[i];
                    if(releaseStory != null && releaseStory.mainStoryId == storyData.mainStoryId)
                    {
                        centerOnChild.CenterOn(i, false);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the map spot linked to this event when the spot master has it. Otherwise it returns
    /// the first value the spotData enumeration yields, or null when spotData is empty. The result
    /// is passed to the event live music select page.
    /// </summary>
    private MstMapSpotData GetSpotData()
    {
        MstEventSpot spot = Cache.mst.GetEventSpotOne(mstEventData.eventId);
        if (spot != null && Cache.mst.spotData.ContainsKey(spot.mapSpotId))
        {
            return Cache.mst.spotData[spot.mapSpotId];
        }
        else
        {
            foreach (var mapSpot in Cache.mst.spotData.Values)
            {
                return mapSpot;
            }
        }
        return null;
    }
    /// <summary>
    /// Fills the right-hand info panel by event state and sets the reward badge count. It finishes
    /// by calling the base ViewActionInstantiate.
    /// </summary>
    private void DisplayDataSetting()
    {
        // ユーザーのイベント(userEvent)でポイント加算(userEvent.ad_event_pt)
        var myRanking = userEventData.rank;
        int pointRewardsCount = 0;
        // Besides the next reward, this returns pointRewardsCount, which is used below to compute
        // the point-reward badge.
        MstEventPtReward nextPtReward = Cache.mst.GetTopNextPtReward(userEventData.eventId, userEventData.eventPt, out pointRewardsCount);

        // 右側テキスト部分の描画
        switch (mstEventData.state)
        {
            // イベント開催中.
            case AppDefine.EVENT_STATUS.START:
                // ボタンイベントのセット
                btnNormalLive.SetBtnInit(LivePageCallBack, true);
                // Live buttons are only bound while the event runs; in END and RESULT they are
                // greyed and disabled further down.
                btnEventLive.SetBtnInit(EventLivePageCallBack, true);

                var startTime = mstEventData.startFrom;
                var endTime = mstEventData.endFrom;
                txtTimeName.SetLabel(AppTextData.GetText("Event", 1000));
                txtStartTime.SetLabel(AppTextData.GetText("Event", 1003, startTime.Month, startTime.Day, startTime.Hour, startTime.Minute));
                txtEndTime.SetLabel(AppTextData.GetText("Event", 1004, endTime.Month, endTime.Day, endTime.Hour, endTime.Minute));
                // A rank of zero or below means the user has no ranking yet, so a placeholder is
                // shown instead.
                if (0 < myRanking)
                {
                    txtRank.SetLabel(AppTextData.GetText("Common", 1006, userEventData.rank));
                }
                else
                {
                    txtRank.SetLabel("---");
                }

                // 次のイベント報酬の表示
                rewardListBaseView.SafeActive(false);
                gmoEndPattern.SafeActive(false);
                gmoNodata.SafeActive(false);
                if (null != nextPtReward)
                {
                    // あと
                    int pointNextReward = nextPtReward.eventPt - userEventData.eventPt;
                    txtNextPt.SetLabel(string.Format("{0:#,0}", pointNextReward));
                    MstEventRewardDetail rewardDetail = nextPtReward.GetRewardDetailData();
                    // Only item rewards are drawn; any other reward type is logged and the reward
                    // view stays hidden.
                    switch (rewardDetail.rewardType)
                    {
                        case AppDefine.REWARD_TYPE.GET_ITEM:
                            MstItemData itemData = Cache.mst.item[rewardDetail.targetId];
                            rewardListBaseView.SafeActive(true);
                            rewardListBaseView.InitDataView(itemData, nextPtReward.GetRewardDetailData().num, true);
                            break;
                        default:
                            AppDebug.Log("想定範囲外の報酬タイプが指定されました。", "Develop");
                            break;
                    }
                }
                else
                {
                    // With no next reward left, the points show 0 and the end pattern replaces the
                    // reward view.
                    txtNextPt.SetLabel(0);
                    gmoEndPattern.SafeActive(true);
                    rewardListBaseView.SafeActive(false);
                }
                break;
            // Eventが終了しています。ランキング報酬待機中.
            case AppDefine.EVENT_STATUS.END:
            // END and RESULT share the period texts and the hidden next-point group. END then
            // overrides the times with the end-to-result span and shows the tallying object.
            // RESULT keeps the result-to-close span and loads the ranking logos and the rank.
            case AppDefine.EVENT_STATUS.RESULT:
                var resultStartTime = mstEventData.resultFrom;
                var resultEndTime = mstEventData.closeFrom;
                txtTimeName.SetLabel(AppTextData.GetText("Event", 1001));
                txtStartTime.SetLabel(AppTextData.GetText("Event", 1003, resultStartTime.Month, resultStartTime.Day, resultStartTime.Hour, resultStartTime.Minute));
                txtEndTime.SetLabel(AppTextData.GetText("Event", 1004, resultEndTime.Month, resultEndTime.Day, resultEndTime.Hour, resultEndTime.Minute));
                // ポイント報酬待機中へ
                gmoNextPtGroup.SafeActive(false);
                gmoNextPtEnd.SafeActive(true);
                rewardListBaseView.SafeActive(false);
                gmoEndPattern.SafeActive(false);
                gmoNextRewardEnd.SafeActive(false);
                gmoNodata.SafeActive(true);
                if (mstEventData.state == AppDefine.EVENT_STATUS.END)
                {
                    // 集計中は表示しない
                    gmoRankingGroup.SafeActive(false);
                    gmoResultCheck.SafeActive(true);

                    resultStartTime = mstEventData.endFrom;
                    resultEndTime = mstEventData.resultFrom;
                    txtStartTime.SetLabel(AppTextData.GetText("Event", 1003, resultStartTime.Month, resultStartTime.Day, resultStartTime.Hour, resultStartTime.Minute));
                    txtEndTime.SetLabel(AppTextData.GetText("Event", 1004, resultEndTime.Month, resultEndTime.Day, resultEndTime.Hour, resultEndTime.Minute));
                }
                else
                {
                    imgRankingLogo.LoadImageName(string.Format(DEFINE_FILE.EVENT.EVENT_RANKING_LOGO_FORMAT, mstEventData.eventId));
                    imgRankingLogoFlash.LoadImageName(string.Format(DEFINE_FILE.EVENT.EVENT_RANKING_LOGO_WHITE_FORMAT, mstEventData.eventId));
                    if (0 < myRanking)
                    {
                        txtRank.SetLabel(AppTextData.GetText("Common", 1006, userEventData.rank));
                    }
                    else
                    {
                        txtRank.SetLabel("---");
                    }
                }

                // イベントLIVEボタンは使用不可
                if (btnEventLive != null)
                {
                    btnEventLive.GetComponent<Image>().color = new Color(0.39215687f, 0.39215687f, 0.39215687f);
                    btnEventLive.enabled = false;
                }
                if (btnNormalLive != null)
                {
                    btnNormalLive.GetComponent<Image>().color = new Color(0.39215687f, 0.39215687f, 0.39215687f);
                    btnNormalLive.enabled = false;
                }
                break;
        }

        // Only the first call creates the badge; later refreshes reuse it.
        if (null == rewardBadge)
        {
            rewardBadge = BadgeView.Create(rewardBadgeTransform);
        }
        // ポイント報酬のバッジ
        int badgePntNum = pointRewardsCount - userEventData.recievedPointRewardIds.Count;
        // ランキング報酬のバッジ
        int badgeRankingNum = 0;
        // The ranking badge counts only in RESULT, only while the ranking reward is unclaimed, and
        // only when the master's rank check accepts the user's rank.
        if (userEventData.receiveRankReward == false && mstEventData.state == AppDefine.EVENT_STATUS.RESULT && Cache.mst.EventRankingRewardRankInChack(mstEventData.eventId, userEventData.rank))
        {
            badgeRankingNum = 1;
        }

        int badgeNum = badgePntNum + badgeRankingNum;
        rewardBadge.Num = badgeNum;

        txtNowPt.SetLabel(string.Format("{0:#,0}", userEventData.eventPt));
        txtEventItemNum.SetLabel(string.Format("{0:#,0}", userEventData.tokenItemNum));

        // EventLivePageCallBack sets this page back to active before it opens the event live flow.
        var eventPage = PageManager.GetCurrentPage<EventPageController>();
        if (null != eventPage)
        {
            eventPage.SetActive(false);
        }

        // 親ビューの呼び出し
        base.ViewActionInstantiate();
    }

    /// <summary>
    /// アニメーション部分を準備初期化する、
    /// </summary>
    private void InitAnimation()
    {
        // 縞背景を表示するトップ
        var eventPage = PageManager.GetCurrentPage<EventPageController>();
        if (eventPage != null) { eventPage.SetAnimState(LivePageController.ANIM_PARAM.ONLY_BACKGROUND); }

        // アニメーション部分
        if (userEventData.isInitialized == false && mstEventData.state == AppDefine.EVENT_STATUS.START)
        {
            // Header buttons stay off until AnimationShowTopCallBack turns them back on.
            if (header != null) { header.ActivateHeaderButtons(false); }

            // イベント初期化通知
            IDictionary<object, object> parameter = new Dictionary<object, object>(){
                { "event_id", mstEventData.eventId},
            };
            apiAccessRaper.RequestApiAccess("event/init", parameter, (ServerAccess access, AppData data) =>
            {
                // With a story to show, the default background is used while it plays.
                // EndFirstAdvPlay then sets the event background and starts the top animation.
                if(0 < initMainStoryId)
                {
                    ContentsBehaviour<PageManager>.Instance.DisplayDefaultBackground();
                    EventStoryPlay(initMainStoryId, EndFirstAdvPlay);
                }else
                {
                    ContentsBehaviour<PageManager>.Instance.SetBackGroundImage(string.Format(DEFINE_FILE.EVENT.EVENT_BG_FORMAT, mstEventData.eventId));
                    animator.SetTrigger(eventStartAnimationTrigger);
                }
                
            });
        }
        else if(0 < getRankingItemList.Count && mstEventData.state == AppDefine.EVENT_STATUS.RESULT)
        {
            if (null != header)
            {
                header.ActivateHeader(false);
                header.ActivateBackButton(false);
            }
            // Transitions stay blocked until RankingResultEndProccess sets this flag back to true
            // after both counters finish.
            isEventTutorialDisp = false;
            ContentsBehaviour<PageManager>.Instance.SetBackGroundImage(string.Format(DEFINE_FILE.EVENT.EVENT_BG_FORMAT, mstEventData.eventId));
            animator.SetTrigger("rankingOpenTrigger");
        }
        else
        {
            isEventTutorialDisp = true;
            ContentsBehaviour<PageManager>.Instance.SetBackGroundImage(string.Format(DEFINE_FILE.EVENT.EVENT_BG_FORMAT, mstEventData.eventId));
            animator.SetTrigger(eventStartAnimationTrigger);
        }
        // Runs for every branch, so cantTransition stays true until AnimationShowTopCallBack.
        isOpendAnimation = false;
    }

    /// <summary>
    /// Story-end callback. The top animation starts when a story id was set; otherwise the event
    /// top page is opened anew.
    /// </summary>
    private void EndFirstAdvPlay()
    {
        if (0 < initMainStoryId)
        {
            ContentsBehaviour<PageManager>.Instance.SetBackGroundImage(string.Format(DEFINE_FILE.EVENT.EVENT_BG_FORMAT, mstEventData.eventId));
            animator.SetTrigger(eventStartAnimationTrigger);
        }else
        {
            PageManager.NewOpen("EVENT_TOP", false, this.mstEventData);
        }
    }

    /// <summary>
    /// Sets up each drama row with its story, the user data, the selection handler and
    /// initMainStoryId, then runs the row's appear step at once.
    /// </summary>
    private void ListDataSetting(PrefabBehaviour prefabComponent, object data)
    {
        ReleaseStory releaseStroy = data as ReleaseStory;
        EventDramaDataView dramaView = prefabComponent as EventDramaDataView;
        dramaView.InitDataView(releaseStroy, userEventData, SelectedDramaView, initMainStoryId, "Pt");
        dramaView.ViewWillApper(null);
    }
    /// <summary>
    /// ポイントボタンが押された時の処理.
    /// </summary>
    public void PointPageCallBack()
    {
        // Every handler below checks cantTransition first, so taps during the opening animation, a
        // drama or the ranking sequence do nothing.
        if (cantTransition) { return; }
        // The reward page only opens while the event is in session; otherwise CheckEventSession
        // shows a message and goes home.
        CheckEventSession(() => {
            PageManager.Open("EVENT_REWARD", true, mstEventData);
        });
    }
	/// <summary>
    /// イベント限定カードリストを開く.
    /// </summary>
    public void SpecialCardCallBack() {
        if (cantTransition) { return; }
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventSpecificModalController"), true, (ModalController modal) =>
        {
            var specificModal = modal as EventSpecificModalController;
            specificModal.InitData(mstEventData.eventId);
        });

    }
    /// <summary>
    /// ランキングボタンが押された時の処理.
    /// </summary>
    public void RankingPageCallBack()
    {
        // In END the ranking is still being tallied, so a message is shown and the top is
        // reopened. The literal string is the fallback when the text table returns nothing for
        // that id.
        if (cantTransition) { return; }
        switch (mstEventData.state)
        {
            case AppDefine.EVENT_STATUS.END:
                var message = AppTextData.GetText("Event", 1007);
                if (string.IsNullOrEmpty(message))
                {
                    message = "現在集計期間中です。";
                }
                ReOpenEventTop(message);
                break;
            default:
                // ランキング画面
                PageManager.Open("EVENT_RANKING", true, mstEventData);
                break;
        }
    }
    /// <summary>
    /// LIVEボタンが押された時の処理.
    /// </summary>
    public void LivePageCallBack()
    {
        if(cantTransition) { return; }
        PageManager.Open("LIVE_MUSIC_SELECT", true);
    }
    /// <summary>
    /// イベントLIVEボタンが押された時の処理.
    /// </summary>
    public void EventLivePageCallBack()
    {
        if (cantTransition) { return; }

        var eventTopPage = PageManager.GetCurrentPage<EventPageController>();
        // The event page is set active before the session check, so this happens even if the check
        // then fails.
        eventTopPage.SetActive(true);
        CheckEventSession(() => {
            // Inside the session, the event live can still be inactive. In that case a message is
            // shown and the top reopens instead of opening music select with the event and spot
            // data.
            if (!mstEventData.isEventLiveActive)
            {
                var message = AppTextData.GetText("Event", 1006);
                ReOpenEventTop(message);
            }
            else
            {
                PageManager.Open("LIVE_MUSIC_SELECT", true, mstEventData, mstMapStotData);
            }
        });
    }
    /// <summary>
    /// メッセージを表示した後、トップを再表示します。
    /// </summary>
    /// <param name="dialogText"></param>
    private void ReOpenEventTop(string dialogText)
    {
        ModalMonoManager.OpenMessageModal("", dialogText, BTN_TYPE.CLOSE, null, new BtnOption("閉じる", BtnOption.STYLE.WHITE, () => {
            PageManager.NewOpen("EVENT_TOP", true, mstEventData);
        }));
    }
    /// <summary>
    /// Marks the opening as done, then runs follow-ups by state. In START, the first visit opens
    /// the tutorial chained to the event item modal. In RESULT, the ranking rewards are shown. In
    /// every case the header and its buttons are turned back on.
    /// </summary>
    protected virtual void AnimationShowTopCallBack()
    {
        isOpendAnimation = true;
        AppDebug.Log("AnimationShowTopCallBack " + mstEventData.state, "Develop");
        switch (mstEventData.state)
        {
            // イベント中.
            case AppDefine.EVENT_STATUS.START:
                // 初期化 押せない ダメ
                if(!userEventData.isInitialized)
                {
                    TutorialCallBack(EventItemGetCallBack);
                }
                break;
            case AppDefine.EVENT_STATUS.RESULT:
                if(0 < getRankingItemList.Count)
                {
                    // A single reward uses the dedicated reward modal. Several rewards first have
                    // their luck entries collected, then use the list modal, whose close button
                    // starts the luck-up modal chain when there are entries.
                    if (getRankingItemList.Count == 1)
                    {
                        // アイテムが１つならEventRewardGetModalで表示する
                        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventRewardGetModal"), true, (ModalController modal) =>
                        {
                            var rewardModal = modal as EventRewardGetModalController;
                            rewardModal.SetData(getRankingItemList[0], true, null);
                        });
                    }
                    else {
                        LuckUpListAddCheck(getRankingItemList);
                        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/GetItemListModal"), true, (ModalController modal) =>
                        {
                            var getItemModal = modal as GetItemListModalController;
                            if (null != getItemModal)
                            {
                                getItemModal.title = "イベントランキング報酬";
                                getItemModal.SetData(getRankingItemList, null, false);
                                getItemModal.SetCancelButton(new BtnOption("閉じる", BtnOption.STYLE.WHITE, delegate ()
                                {
                                    if (0 < getItemLuckList.Count)
                                    {
                                        LuckUpListDispCheck();
                                    }
                                    getItemModal.HideModal(null);
                                }));
                            }
                        });
                    }
                }
                break;
        }

        // アニメーション終了時にヘッダーボタンを表示
        if (null != header)
        {
            header.ActivateHeader(true);
            header.ActivateBackButton(true);
            header.ActivateHeaderButtons(true);
        }
    }
    /// <summary>
    /// Without a callback, TutorialCallBack leaves isInitialized alone, so the manual button never
    /// marks the event as initialized.
    /// </summary>
    void OnPushTutorial()
    {
        if (cantTransition) { return; }
        TutorialCallBack();
    }
    void OnPushContinueEpExchange()
    {
        if (cantTransition) { return; }
        PageManager.Open("CONTINUE_POINT", true, this.mstEventData);
    }
    /// <summary>
    /// イベント説明ボタンが押された時の処理.
    /// </summary>
    public void TutorialCallBack(System.Action eventItemGetCallBack = null)
    {
        bool distCloseFirst = userEventData.isInitialized || !mstEventData.isEventLiveActive;
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventTutorialModal"), true, (ModalController modal) =>
        {
            var tutorialModal = modal as EventTutrialModalController;
            tutorialModal.SetData(mstEventData.eventId, MstEventDescription.DISPLAY_TYPE.TOP, distCloseFirst, eventItemGetCallBack);
        });

        if (eventItemGetCallBack != null)
        {
            userEventData.isInitialized = true;
        }
    }

    /// <summary>
    /// Opens the item-get modal for the first granted item whose id matches the event's token item.
    /// It then always sets isEventTutorialDisp, which unblocks transitions even if no modal was
    /// shown.
    /// </summary>
    private void EventItemGetCallBack()
    {
        if(mstMacaronData != null)
        {
            int eventTokenItem = mstMacaronData.tokenItemId;
            if (getItemList != null)
            {
                foreach (GetItemData getItem in getItemList)
                {
                    if (getItem.itemId == eventTokenItem)
                    {
                        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventItemGetModal"), true, (ModalController eventItemModal) =>
                        {
                            var gameModal = eventItemModal as EventItemGetModalController;
                            if (null != gameModal)
                            {
                                gameModal.SetData(mstEventData, getItem);
                            }
                        });
                        break;
                    }
                }
            }
        }
        isEventTutorialDisp = true;
    }

    /// <summary>
    /// Shows the luck-up modals one at a time: each modal's close handler calls this again with the
    /// next index. For example, with two entries, index 0 opens, closing passes 1, closing that
    /// passes 2, and the chain stops.
    /// </summary>
    void LuckUpListDispCheck(int dispCount = 0)
    {
        if (dispCount < getItemLuckList.Count)
        {
            // 非通知数分表示させる。
            LuckUpModal(getItemLuckList[dispCount], LuckUpListDispCheck, dispCount);
        }
    }

    /// <summary>
    /// Collects luck-type items and merges duplicates by targetId. For example, two entries for the
    /// same card with counts 1 and 2 become one entry, whose AddAlreadyGetItemCount receives 2.
    /// Other item types are ignored.
    /// </summary>
    void LuckUpListAddCheck(List<GetItemData> list)
    {
        getItemLuckList = new List<GetItemData>();
        foreach (GetItemData getItem in list)
        {
            if (getItem.itemType == AppDefine.ITEM_TYPE.CARD_LUCK)
            {
                bool flag = false;
                foreach (GetItemData luckItem in getItemLuckList)
                {
                    if (luckItem.targetId == getItem.targetId)
                    {
                        luckItem.AddAlreadyGetItemCount(getItem.getCount);
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                {
                    getItemLuckList.Add(getItem);
                }
            }
        }
    }

    /// <summary>
    /// Shows one luck-up message built from the card name and the item's afterNum. Closing it
    /// advances dispCount by one and passes it to CloseAction before hiding the modal.
    /// </summary>
    void LuckUpModal(GetItemData getItem, System.Action<int> CloseAction = null, int dispCount = 0)
    {
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/ButtonStandardModal"), true, (ModalController modal) =>
        {
            ButtonStandardModalController gameModal = modal as ButtonStandardModalController;
            if (null != gameModal)
            {
                AppData mainMessage = TreeData.Map;
                // The same button_type setup is used for the locked-story modal in
                // SelectedDramaView.
                mainMessage["button_type"] = (AppData)(TreeData)1;
                gameModal.DisplaySetting(mainMessage);
                MstCardData mstCard = Cache.mst.GetCardData(getItem.targetId);
                gameModal.message = AppTextData.GetText("Event", 1011, mstCard.cardName, getItem.afterNum);
                gameModal.SetCancelButton(new BtnOption("閉じる", BtnOption.STYLE.WHITE, delegate ()
                {
                    if (null != CloseAction)
                    {
                        dispCount++;
                        CloseAction(dispCount);
                    }
                    gameModal.HideModal(null);
                }));
            }
        });
    }
    /// <summary>
    /// A non-zero storyId plays that story, but only once the opening animation has finished. Zero
    /// marks a locked row: the message used depends on whether the event live is inactive while the
    /// user's rank is 0.
    /// </summary>
    void SelectedDramaView(int storyId = 0)
    {
        if (cantTransition) { return; }
        if (storyId != 0)
        {
            // ドラマの再生
            if (isOpendAnimation)
            {
                EventStoryPlay(storyId, null);
            }
        }else
        {
            // 未開放の場合はモーダル表示を実施する。
            var mst = Cache.mst.GetEventData(userEventData.eventId);
            if (mst != null)
            {
                string message = string.Empty;
                if (!mst.isEventLiveActive && userEventData.rank == 0)
                {
                    message = AppTextData.GetText("Event", 1009);
                }
                else
                {
                    message = AppTextData.GetText("Event", 1002);
                }
                ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/ButtonStandardModal"), true, (ModalController modal) =>
                {
                    ButtonStandardModalController gameModal = modal as ButtonStandardModalController;
                    if (null != gameModal)
                    {
                        AppData mainMassage = TreeData.Map;
                        mainMassage["button_type"] = (AppData)(TreeData)1;
                        gameModal.DisplaySetting(mainMassage);
                        gameModal.message = message;
                        gameModal.SetCancelButton(new BtnOption("閉じる", BtnOption.STYLE.WHITE, delegate ()
                        {
                            gameModal.HideModal(null);
                        }));
                    }
                });
            }
        }
    }
    // アニメーション内での呼び出し用：　SE再生
    public void AnimPlaySE(int seId)
    {
        // Public, with an int argument, so an animation can call it; the sound is cached at panel
        // scope.
        AppAudioManager.PlaySE(seId, Cache.CACHE_TYPE.PANEL);
    }

    /// <summary>
    /// Binds the full-screen tap button that moves the ranking-open animation forward through
    /// SetButtonAction.
    /// </summary>
    protected void SetUpRankingOpen()
    {
        // ランキングアニメーションの開始
        btnRankingOpenTapscreen.SetBtnInit(SetButtonAction, true);
    }
    /// <summary>
    /// Counts the points up from 0 to the user's event points, then chains into the rank counter.
    /// </summary>
    protected void AnimationStartEventRankingPointCountUp() {
        eventRankingPointCountUp.InitCountUp(0, userEventData.eventPt, AnimationStartEventRankingCountUp);
    }
    protected void AnimationStartEventRankingCountUp() {
        eventRankingCountUp.InitCountUp(0, userEventData.rank, RankingResultEndProccess);
    }

    /// <summary>
    /// Runs after the rank counter finishes. It moves the animator on, shows confetti and lifts the
    /// tutorial gate that InitAnimation closed for the ranking opening.
    /// </summary>
    private void RankingResultEndProccess() {
        // カウンター終了後タップ可能
        animator.SetTrigger("rankingResultEndTrigger");
        gmoConfetti.SafeActive(true);
        isEventTutorialDisp = true;
    }

    /// <summary>
    /// Looks at base layer 0's current state. A tap in RankingResultWait moves on to the result,
    /// and a tap in RankingResultEnd ends the ranking opening. Taps in any other state do nothing.
    /// </summary>
    private void SetButtonAction()
    {
        AnimatorStateInfo currentStateInfo = animator.GetCurrentAnimatorStateInfo(0);
        // タップ可能なアニメーション終了時はタップで
        if (currentStateInfo.fullPathHash == Animator.StringToHash("Base Layer.RankingResultWait"))
        {
            // カウンター待機中のタップで待機終了に移る
            animator.SetTrigger("rankingResultTrigger");
        }
        // 再生中アニメーション終了時はタップで
        if (currentStateInfo.fullPathHash == Animator.StringToHash("Base Layer.RankingResultEnd"))
        {
            // カウンター待機中のタップで待機終了に移る
            animator.SetTrigger("rankingOpenEndTrigger");
        }
    }

    /// <summary>
    /// The exchange page is added on top of the current one, and only while the event is in
    /// session.
    /// </summary>
    private void OnButtonExchange()
    {
        if (cantTransition) { return; }
        CheckEventSession(() => {
            PageManager.AddOpen("EVENT_EXCHANGE", false, this.mstEventData);
        });
    }
    /// <summary>
    /// Runs execAction only when an event master is set and in session. Otherwise it shows the
    /// out-of-session message, and closing it sends the user to the home top.
    /// </summary>
    private void CheckEventSession(System.Action execAction) {
        if(mstEventData == null || !mstEventData.inSession)
        {
            ModalMonoManager.OpenMessageModal("", AppTextData.GetText("Event", 1006), BTN_TYPE.CLOSE, null, new BtnOption("閉じる", BtnOption.STYLE.WHITE, () => {
                PageManager.NewOpen("HOME_TOP", true);
            }));
        }else
        {
            if (execAction != null) { execAction(); }
        }
    }
}
