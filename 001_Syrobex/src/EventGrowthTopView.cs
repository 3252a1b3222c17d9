/*
 * Runs the top screen of a growth-type event. ApiAccess stores the event master data and requests
 * the event top endpoint. The success handler updates the user cache and collects non-card stage
 * rewards. It then runs the event init request, plays a newly released story, or fills the screen
 * at once through SetData. SetData fills the term window, item views and stage views and rebuilds
 * the SD characters, which CharaMove later walks between stages by stepping one CharaMoveInfo per
 * character each frame. Update makes the characters sit or sleep after CHANGEOVER_TIME idle
 * seconds and returns them to idle on a press.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class EventGrowthTopView : EventBaseTopView
{
    /// <summary>報酬ボタン</summary>
    [SerializeField]
    [DisplayName("報酬ボタン")]                         ButtonComponent rewardButton = null;
    /// <summary>特効確認ボタン</summary>
    [SerializeField]
    [DisplayName("特効確認ボタン")]                     ButtonComponent specialButton = null;
    /// <summary>ヘルプボタン</summary>
    [SerializeField]
    [DisplayName("ヘルプボタン")]                       ButtonComponent helpButton = null;
    /// <summary>キャラ画像チェンジボタン</summary>
    [SerializeField]
    [DisplayName("キャラ画像チェンジボタン")]           ButtonComponent charaImgChangeButton = null;
    /// <summary>SDキャラチェンジルドボタン</summary>
    [SerializeField]
    [DisplayName("SDキャラチェンジボタン")]             ButtonComponent sdChangeButton = null;
    /// <summary>育成ボードボタン</summary>
    [SerializeField]
    [DisplayName("ボードボタン")]                       ButtonComponent boardButton = null;

    /// <summary>ロゴ</summary>
    [SerializeField]
    [DisplayName("ロゴ")]                                               GameImageView logoView = null;
    /// <summary>対象期間</summary>
    [SerializeField]
    [DisplayName("対象期間")]                                           TermWindowView termWindowView = null;
    /// <summary>キャラチェンジ制御</summary>
    [SerializeField]
    [DisplayName("キャラチェンジ制御")]                                 EventTopCharaChangeController charaChangeController = null;

    /// <summary>ステージ一覧</summary>
    [SerializeField]
    [DisplayName("ステージ一覧")]                                       EventGrowthStageView[] stageArray = null;

    /// <summary>切り替え時間(秒)</summary>
    [SerializeField]
    [DisplayName("切り替え時間(秒)")]                                   float CHANGEOVER_TIME = 30.0f;

    /// <summary>SDキャラ複数時の配置間隔</summary>
    [SerializeField]
    [DisplayName("SDキャラ複数時の配置間隔")]                           float charaSpace = 0.1f;
    /// <summary>イベント終了時表示</summary>
    [SerializeField]
    [DisplayName("イベント終了時表示")]                                 GameObject gmoEndEvent = null;

    /// <summary>所持イベントアイテム（ガシャ用）</summary>
    [SerializeField]
    [DisplayName("所持イベントアイテム（ガシャ用）")]       ItemDataView eventGashaItemView   = null;
    /// <summary>所持イベントアイテム（育成用）</summary>
    [SerializeField]
    [DisplayName("所持イベントアイテム（育成用）")]         EventGrowthItemView eventGrowthItemView = null;

    /// <summary>コンプ後にミッション一覧を表示する</summary>
    [SerializeField]
    [DisplayName("コンプ後のミッションを表示する")]                     bool showCompMission = false;

    /// <summary>
    /// Set only in ApiAccess and null until then; AddPreloadResource checks it, but the view
    /// callbacks and handlers read it without a check, so ApiAccess must run first.
    /// </summary>
    MstEventData          mstEventData            = null;
    MstEventGrowthData    mstEventGrowthData      = null;
    /// <summary>
    /// Taken from the user cache in ResponseSuccessEventTop. SetData, CharaMove and the SD handlers
    /// read and overwrite its selectStageNo directly, so the cached user data itself changes.
    /// </summary>
    UserEventGrowthData   userEventGrowthData     = null;
    /// <summary>
    /// Called once loading is done: by FinishDownLoad on the story and init paths, or directly
    /// after SetData when no story plays.
    /// </summary>
    System.Action         endAction               = null;
    System.Action         errorAction             = null;

    /// <summary>
    /// First id from get_main_story_ids, or 0 when there is none or the event has ended;
    /// RequestEventInit plays a story only when it is above 0.
    /// </summary>
    int initMainStoryId = 0;

    public override bool cantTransition { get { return false; } }

    /// <summary>
    /// Seconds since the last press or idle-state change; Update compares it with CHANGEOVER_TIME.
    /// </summary>
    float elapsedTime = 0f;
    /// <summary>
    /// Holds the running CharaMove coroutine and is non-null only while it runs; IsDisableButton
    /// rejects every button tap until CharaMove sets it back to null.
    /// </summary>
    IEnumerator charaMove = null;

    /// <summary>Api呼び出し管理</summary>
    private ApiAccessRapper apiAccessRapper = new ApiAccessRapper();

    /// <summary>ADV管理</summary>
    ADVStoryPlayer advPlayer = new ADVStoryPlayer();


    /// <summary>ボタンタップ計測用</summary>
    int changeButtonCount = 0;

    /// <summary>SDキャラ状態</summary>
    SDCharaState sdCharaStatus = SDCharaState.Idle;

    /// <summary>SDキャラリスト</summary>
    List<SDCharaView> sdCharaList = new List<SDCharaView>();

    /// <summary>SDキャラの表示タイプ</summary>
    SDCharaType sdCharaType = SDCharaType.Event;

    /// <summary>その他取得アイテム</summary>
    List<GetItemData> otherItemDataList = new List<GetItemData>();

    /// <summary>切り替えのSDキャラの状態</summary>
    enum SDCharaState
    {
        /// <summary>IDLE</summary>
        Idle = 0,
        /// <summary>座る</summary>
        Sit,
        /// <summary>寝る</summary>
        Sleep,
    }

    /// <summary>SDキャラの表示タイプ</summary>
    enum SDCharaType
    {
        /// <summary>イベントカード版</summary>
        Event = 0,
        /// <summary>自宅にいるカード版</summary>
        Home,
    }

    /// <summary>
    /// SDキャラ状態変更
    /// </summary>
    private void ChangeSDCharaState(SDCharaState state)
    {
        // Update calls this on every frame the mouse is held, so the early return keeps SetIdle
        // and the other motions from restarting each frame.
        if (sdCharaStatus == state) { return; }

        sdCharaStatus = state;
        // Every character in sdCharaList gets the same body motion paired with a pet state: NORMAL
        // for idle, WAIT for sitting or sleeping.
        foreach (SDCharaView chara in sdCharaList) {
            switch (sdCharaStatus) {
            case SDCharaState.Idle:
                chara.SetIdle();
                chara.SetPetState(Syrobex.MotionSetting.PET_STATE.NORMAL);
                break;

            case SDCharaState.Sit:
                chara.SetSitDown(true);
                chara.SetPetState(Syrobex.MotionSetting.PET_STATE.WAIT);
                break;

            case SDCharaState.Sleep:
                chara.SetSnooze(true);
                chara.SetPetState(Syrobex.MotionSetting.PET_STATE.WAIT);
                break;
            }
        }
    }

    /// <summary>
    /// 入力ロック設定
    /// </summary>
    /// <param name="flag">[false = タッチ操作ロック][true = タッチ操作開始]</param>
    void LockInput(bool flag)
    {
        // The flag goes straight to AppManager.LockInput and is mirrored into isEventTutorialDisp.
        // OnStageButton passes false before a move, and CharaMove passes true when it ends.
        AppManager.LockInput(flag);
        isEventTutorialDisp = flag;
    }

    #region unity functions
    void Awake()
    {
        // Each handler bound here first checks IsDisableButton, so none of them acts while
        // characters are moving.
        rewardButton.SetBtnInit(OnRewardButton);
        specialButton.SetBtnInit(OnSpecialButton);
        helpButton.SetBtnInit(OnHelpButton);
        charaImgChangeButton.SetBtnInit(OnCharaChangeButton);
        sdChangeButton.SetBtnInit(OnSDChangeButton);
        boardButton.SetBtnInit(OnBoardButton);

        // イベント終了表示はデフォルトはfalse
        gmoEndEvent.SafeActive(false);
    }

    void Update()
    {
        // The idle timer only runs while at least one SD character exists.
        if (sdCharaList != null && 0 < sdCharaList.Count) {
            elapsedTime += Time.deltaTime;
            // With the default 30 seconds and no press, the characters sit if the event is live or
            // sleep if it has ended. The timer then restarts, and each later call is a no-op
            // because of the state guard.
            if (CHANGEOVER_TIME < elapsedTime) {
                elapsedTime = 0;
                if (mstEventData.isEventLiveActive) {
                    ChangeSDCharaState(SDCharaState.Sit);
                }
                else {
                    ChangeSDCharaState(SDCharaState.Sleep);
                }
            }

            // GetMouseButton is true on every frame the button is held, so holding it keeps the
            // timer at 0 and the characters idle.
            if (Input.GetMouseButton(0)) {
                elapsedTime = 0;
                ChangeSDCharaState(SDCharaState.Idle);
            }
        }
    }
    #endregion

    /// <summary>
    /// API接続
    /// </summary>
    /// <param name="mstEvent">マスターイベントデータ</param>
    /// <param name="_endAction">完了アクション</param>
    /// <param name="_errorAction">エラー</param>
    public override void ApiAccess(MstEventData mstEvent, Action _endAction, Action _errorAction = null)
    {
        mstEventData = mstEvent;
        endAction = _endAction;
        errorAction = _errorAction;
        // Later code uses this growth master data without null checks, so the event id must have
        // an entry.
        mstEventGrowthData = Cache.mst.GetEventGrowthData(mstEventData.eventId);

        // ここで取るのはバトルBGMのみだった
        if (!int.TryParse(mstEventData.resource, out bgmId)) {
            bgmId = 0;
        }

        // Only event_id is sent. Success continues in ResponseSuccessEventTop and failure goes to
        // ResponseErrorEventTop.
        Dictionary<object, object> param = new Dictionary<object, object>() { { "event_id", mstEvent.eventId } };
        apiAccessRapper.RequestApiAccess("event/003/top", param,
            ResponseSuccessEventTop, true, null, ResponseErrorEventTop);
    }

    /// <summary>
    /// 通信成功
    /// </summary>
    /// <param name="access"></param>
    /// <param name="data"></param>
    void ResponseSuccessEventTop(ServerAccess access, AppData data)
    {
        // The response must carry an action node; every section below is read from it.
        AppData action = data["action"];

        Cache.user.UpdateUserEventData(action);
        initMainStoryId = 0;
        // Only the first id is kept because the loop breaks after one element; an empty array
        // leaves 0.
        if (action.ContainsKey("get_main_story_ids")) {
            AppData idList = action["get_main_story_ids"];
            foreach (AppData id in idList.getArray) {
                initMainStoryId = (int)id; // 複数来てたらバグ
                break;
            }
        }

        // Each optional section updates the user cache only when its key is present.
        if (action.ContainsKey("event_growth_data")) {
            Cache.user.UpdateUserEventGrowthData(action["event_growth_data"]);
        }

        if (action.ContainsKey("event_item")) {
            Cache.user.UpdateEventItem(action["event_item"]);
        }

        if (action.ContainsKey("reward")) {
            AppData reward = action["reward"];
            // ステージ報酬
            AppData stageData = reward["event_growth_stage"];
            foreach (AppData timingData in stageData.getArray) {
                foreach (AppData itemData in timingData["item"].getArray) {
                    GetItemData newItem = new GetItemData(itemData);
                    if (newItem.itemType != AppDefine.ITEM_TYPE.CARD) {
                        otherItemDataList.Add(newItem);
                    }
                }
            }
        }

        // An ended event never plays the initial story, even when the response listed one.
        if (!mstEventData.isEventLiveActive) {
            // 終了イベントは初期ストーリー選択しない
            initMainStoryId = 0;
        }

        int eventId = mstEventGrowthData.eventId;
        userEventGrowthData = Cache.user.GetEventGrowthData(eventId);

        // eventAccess
        UserEventData eventData = Cache.user.GetUserEventData(eventId);
        // Three paths. Not initialized: RequestEventInit plays the initial story or goes straight
        // to the finish steps. A newly released story: it plays first and SetData runs after it.
        // Otherwise: SetData and then endAction at once.
        if (!eventData.isInitialized) {
            // 未初期化ならapi/event/init実行
            RequestEventInit(eventId);
        }
        else {
            MstMainStoryData mainStory = null;
            if (eventData.lastReleaseStory != null && eventData.lastReleaseStory.newFlg) {
                // このアクセスで新規解放されたストーリーID
                mainStory = Cache.mst.GetMainStoryData(eventData.lastReleaseStory.mainStoryId);
            }

            if (mainStory != null) {
                // FinishDownLoad is passed as the third callback and invokes endAction; the last
                // callback fills the screen only after the story finishes.
                advPlayer.PlayMainStory(mainStory, AppDefine.TITLE_TYPE.EVENT, FinishDownLoad,
                    (AppData appData) =>
                    {
                        SetData();
                    }
                );
            }
            else {
                // SetData runs before endAction so the screen is filled before the caller
                // continues.
                SetData();
                endAction();
            }
        }
    }

    /// <summary>
    /// API初期化
    /// </summary>
    /// <param name="eventId"></param>
    void RequestEventInit(int eventId)
    {
        Dictionary<object, object> param = new Dictionary<object, object>() { { "event_id", eventId } };
        apiAccessRapper.RequestApiAccess("event/init", param,
            (ServerAccess access, AppData data) =>
            {
                // ドラマがあれば再生
                if (0 < initMainStoryId) {
                    MstMainStoryData mainStory = Cache.mst.GetMainStoryData(initMainStoryId);
                    advPlayer.PlayMainStory(mainStory, AppDefine.TITLE_TYPE.EVENT, FinishDownLoad, FinishMainStory);
                }
                else {
                    // Without a story, the same two steps run directly: endAction first, then
                    // FinishMainStory with null data.
                    FinishDownLoad();
                    FinishMainStory(null);
                }
            }, true);
    }

    /// <summary>
    /// 通信失敗
    /// </summary>
    /// <param name="access"></param>
    /// <param name="data"></param>
    void ResponseErrorEventTop(ServerAccess access, AppData data)
    {
        // errorAction may be null because ApiAccess gives it a null default.
        Access.ErrorModalTypeCancel(access, errorAction);
    }

    /// <summary>
    /// MVCのViewが初期化された場合（生成時）
    /// </summary>
    protected override void ViewActionInstantiate()
    {
        // バグで画面描画されないので、Viewが生成された時（初めて表示可能になった時）に呼ぶ
        ViewInstantiated();
    }

    /// <summary>
    /// MVCのViewが表示された場合
    /// </summary>
    protected override void ViewActionWillApper()
    {
        EventPageController currentPage = Syrobex.PageManager.GetCurrentPage<EventPageController>();
        // The current page may not be an EventPageController; in that case the animation state is
        // left as it is.
        if (currentPage != null) {
            currentPage.SetAnimState(LivePageController.ANIM_PARAM.ONLY_BACKGROUND);
        }

        // ロゴ色変え対応（画像名分けで対応）
        if (null != logoView) {
            // The logo name is formatted with the event id, so each event has its own logo;
            // AddPreloadResource queues the same name.
            logoView.LoadImageName(string.Format(DEFINE_FILE.EVENT.EVENT_TOP_LOGO, mstEventData.eventId));
        }
        // 背景画像セット
        ContentsBehaviour<Syrobex.PageManager>.Instance.SetBackGroundImage(string.Format(DEFINE_FILE.EVENT.EVENT_BG_FORMAT, mstEventData.eventId));

        // キャラ画像切り替え初期化
        charaChangeController.InitData(mstEventData.eventId, null);

        // 未到達時は休眠
        if (userEventGrowthData.selectStageNo == 0) {
            ChangeSDCharaState(SDCharaState.Sleep);
        }

        // ビー解析用カウント初期化
        changeButtonCount = 0;

        // 準備終わり
        ViewDidApper();
    }

    /// <summary>
    /// MVCのViewが消える場合
    /// </summary>
    protected override void ViewActionWillDisappear()
    {
        // The base class runs first, then the analytics counts are sent.
        base.ViewActionWillDisappear();

        // ビー解析用
        if (0 < changeButtonCount) {
            string keyName = "Event" + mstEventData.eventId;
            int lastImageIndex = charaChangeController.currentImageIndex;
            Dictionary<string, object> dic = new Dictionary<string, object>() {
                { "change_count", changeButtonCount },
                { "last_image_index", lastImageIndex },
            };
            Analytics.CustomEvent(keyName, dic);
            changeButtonCount = 0;
        }

    }

    /// <summary>
    /// キャッシュ用データ集計
    /// </summary>
    /// <param name="preDownloader"></param>
    public override void AddPreloadResource(ref ResourceDownLoad preDownloader)
    {
        // Nothing is queued before ApiAccess has set the master data.
        if (mstEventData != null) {
            // BGM
            if (bgmId != 0) {
                preDownloader.AddBgm(bgmId);
            }

            MstEventGrowthData data = Cache.mst.GetEventGrowthData(mstEventData.eventId);
            if (data != null) {
                // Costume resources are queued only when the user owns the event card.
                UserCardData cardData = Cache.user.GetUserCard(data.cardItemId);
                if (cardData != null) {
                    // 衣装周り
                    preDownloader.AddCostumeResource(cardData.costumeData, true,
                        Cache.CACHE_TYPE.PANEL);
                }

                MstCardData mstCard = data.mstCardData;
                if (mstCard != null) {
                    // ドキドキボイスが完凸で変わる
                    List<MstVoiceData> voiceList = Cache.mst.GetVoiceListByType(mstCard.charactorId, AppDefine.VOICE_TYPE.CHARA_GET_NEW, mstCard.costumeId, 0);
                    foreach (var voice in voiceList) {
                        // ボイスキャッシュ
                        preDownloader.AddVoiceResource(mstCard.charactorId, voice.fileSetId, true, AppCriAtom.BIND_TYPE.TEMP);
                    }

                }
            }

            // 少し特殊。初期データのイベントロゴ
            preDownloader.AddImage(string.Format(DEFINE_FILE.EVENT.EVENT_TOP_LOGO, mstEventData.eventId), true, false,
                Cache.CACHE_TYPE.PANEL);
        }
    }

    /// <summary>
    /// データセット
    /// </summary>
    private void SetData()
    {
        // 最後に表示したイベント、SDキャラ表示タイプリセット
        if (Cache.kvsLocal.LastGrowthEventId != mstEventData.eventId) {
            Cache.kvsLocal.EventGrowthTopChara = 0;
            Cache.kvsLocal.EventGrowthTopSd = 0;
        }

        // 最後に表示したイベントを保持
        Cache.kvsLocal.LastGrowthEventId = mstEventData.eventId;

        // 期間
        termWindowView.SetData(AppTextData.GetText("Event", 1000), mstEventData.startFrom, mstEventData.endFrom);

        // For an ended event this stays null, so stage views get no stage tap handler but still
        // get the drama handler.
        Action<int> stageButtonAction = null;

        if (mstEventData.isEventLiveActive) {
            stageButtonAction = OnStageButton;
            gmoEndEvent.SafeActive(false);

        }
        else {
            // イベント終了時はSDチャン状態を解除
            userEventGrowthData.selectStageNo = 0;
            gmoEndEvent.SafeActive(true);

        }

        // 所持アイテム（ガシャ用）
        if (null != eventGashaItemView) {
            UserItemDataBase itemData = Cache.user.GetEventItem(mstEventGrowthData.gashaItemId);
            // With no owned item, the master item is shown with a count of 0.
            if (itemData == null) {
                eventGashaItemView.InitItemData(mstEventGrowthData.gashaItemData, 0);

            }
            else {
                eventGashaItemView.InitItemData(itemData);
            }
        }

        // 所持アイテム（育成用）
        if (null != eventGrowthItemView) {
            eventGrowthItemView.SetData(mstEventGrowthData.eventId);
        }


        // ステージの状態をセット
        foreach (var stage in stageArray) {
            if (null != stage) {
                stage.SetData(mstEventData, userEventGrowthData, stageButtonAction, OnDramaButton);
            }
        }

        // The stored int is cast without a range check; 0 is Event and 1 is Home.
        sdCharaType = (SDCharaType)Cache.kvsLocal.EventGrowthTopSd;
        CreateChara(sdCharaType, userEventGrowthData.selectStageNo);

        // The board button is enabled only when the user owns the event card, because the board
        // page is opened with that card id.
        UserCardData userCardData = Cache.user.GetUserCard(mstEventGrowthData.cardItemId);
        if (userCardData == null) {
            boardButton.Disable();
        }
        else {
            boardButton.Enable();
        }

        // Set after all data is in place.
        isEventTutorialDisp = true;

        // BGMは呼び出し毎に設定しないとバトル中のBGMになってしまう
        ContentsBehaviour<AppAudioManager>.Instance.PlayBgm(bgmId, null, Cache.CACHE_TYPE.SCENE);
    }

    /// <summary>
    /// ダウンロード終了
    /// </summary>
    void FinishDownLoad()
    {
        // On the init path without a story, this runs before FinishMainStory, so the caller learns
        // of completion before the card modal opens.
        endAction();
    }

    /// <summary>
    /// 初期ADVを見終わった後に通る処理
    /// </summary>
    /// <param name="appData"></param>
    void FinishMainStory(AppData appData)
    {
        // BGMは呼び出し毎に設定しないとバトル中のBGMになってしまう
        ContentsBehaviour<AppAudioManager>.Instance.PlayBgm(bgmId, null, Cache.CACHE_TYPE.SCENE);

        // Live event: the get-card modal's close callback runs SetData and then chains the reward
        // modal, the other-item modal and the help modal, in that order. The help modal opens
        // through the overload that passes false. Ended event: only SetData runs.
        if (mstEventData.isEventLiveActive) {
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventGrowthGetCardModal"), true,
                (ModalController modal) =>
                {
                    EventGrowthGetCardModal getCardModal = modal as EventGrowthGetCardModal;
                    if (null != getCardModal) {
                        getCardModal.SetData(mstEventGrowthData, () =>
                        {
                            SetData();
                            // カードモーダルを閉じた時に、報酬モーダルを開く
                            // 報酬モーダルを閉じたタイミングで、画面を画面を読み込み直す
                            OpenGetRewardDialog(OpenGetOtherItemDialog);
                        });
                    }
                });
        }
        else {
            // 報酬モーダルは行わない
            SetData();
        }
    }

    /// <summary>
    /// 選択を無効にしてよいか
    /// true = 無効にする
    /// </summary>
    private bool IsDisableButton()
    {
        // CharaMoveが呼ばれたら移動が終わるまでボタン動いてはいけない
        return (null != charaMove);
    }

    /// <summary>
    /// ヘルプをタップ
    /// </summary>
    private void OnHelpButton()
    {
        if (IsDisableButton()) {
            return;
        }

        // A tap opens help with isFirstClose true, while the reward chain opens it with false.
        OpenHelpDialog(true);
    }

    /// <summary>
    /// キャラ画像切り替えをタップ
    /// </summary>
    private void OnCharaChangeButton()
    {
        if (IsDisableButton()) {
            return;
        }

        // A tap is counted only when TopCharaChange reports that the image changed.
        if (charaChangeController.TopCharaChange()) {
            changeButtonCount++;
        }
    }

    /// <summary>
    /// SDキャラの表示タイプを切り替える
    /// </summary>
    private void OnSDChangeButton()
    {
        if (IsDisableButton()) {
            return;
        }

        // Toggles between the two types and saves the choice, so SetData restores it next time;
        // the characters are rebuilt at the current stage.
        if (sdCharaType == SDCharaType.Home) {
            sdCharaType = SDCharaType.Event;
        }
        else {
            sdCharaType = SDCharaType.Home;
        }

        Cache.kvsLocal.EventGrowthTopSd = (int)sdCharaType;

        CreateChara(sdCharaType, userEventGrowthData.selectStageNo);
    }

    /// <summary>
    /// 特効
    /// </summary>
    private void OnSpecialButton()
    {
        if (IsDisableButton()) {
            return;
        }

        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventSpecificModalController"), true,
            (ModalController modal) =>
            {
                EventSpecificModalController specificModal = modal as EventSpecificModalController;
                // The cast result is used without a null check, unlike the other modals here.
                specificModal.InitData(mstEventData.eventId);
            });
    }

    /// <summary>
    /// 報酬受け取り
    /// </summary>
    private void OnRewardButton()
    {
        if (IsDisableButton()) {
            return;
        }

        // Opens the event gasha page and passes the event master data.
        Syrobex.PageManager.Open("EVENT_GASHA", true, mstEventData);
    }

    /// <summary>
    /// 育成ボードを見る
    /// </summary>
    private void OnBoardButton()
    {
        if (IsDisableButton()) {
            return;
        }

		// The board page receives the event card's item id.
		Syrobex.PageManager.Open("TALENT_GROWTH_BOARD", true, mstEventGrowthData.cardItemId);
    }

    /// <summary>
    /// ステージボタンタップ
    /// </summary>
    private void OnStageButton(int stageNo)
    {
        if (IsDisableButton()) {
            return;
        }
        // Input is locked before the move; CharaMove unlocks it at its end, even when no move
        // takes place.
        LockInput(false);

        // The coroutine is stored before it starts, so IsDisableButton blocks taps from the first
        // frame. The mission dialog opens when the move ends.
        charaMove = CharaMove(stageNo, OpenStageMissionDialog);
        StartCoroutine(charaMove);
        return;
    }

    /// <summary>
    /// ドラマボタンタップ
    /// </summary>
    private void OnDramaButton(int stageNo)
    {
        if (IsDisableButton()) {
            return;
        }
        // 対象ステージのドラマを再生
        MstMainStoryData mainStory = null;
        // 未リリース時に呼ばれることがあるそのため、処理分け
        List<MstEventStory> eventStoryList = Cache.mst.GetEventStoryList(mstEventData.eventId);
        if (eventStoryList != null) {
            foreach (var eventStory in eventStoryList) {
                if (stageNo == eventStory.eventPt) {
                    mainStory = eventStory.mainStoryData;
                    break;
                }
            }
        }
        // With no match, only a warning is logged and nothing plays.
        if (mainStory == null) {
            // 基本的にはこのタイミングでnullはバグ
            AppDebug.LogWarning($"該当するストーリーがありません event_id:{mstEventData.eventId} stage_no{stageNo}", "Develop");
        }
        else {
            // オブジェクトを消してドラマを再生
            advPlayer.PlayMainStory(mainStory, AppDefine.TITLE_TYPE.EVENT,
                () =>
                {
                    // The characters are hidden through the first callback and shown again when
                    // the story finishes.
                    SetSDCharaActive(false);
                },
                (AppData appData) =>
                {
                    SetSDCharaActive(true);
                });
        }
    }

    /// <summary>
    /// ライブ開始
    /// </summary>
    private void OnLiveButton()
    {
        if (IsDisableButton()) {
            return;
        }

        // ライブpage呼び出し
        Syrobex.PageManager.Open("LIVE_MUSIC_SELECT", true, mstEventData);
    }

    /// <summary>
    /// キャラ移動
    /// </summary>
    /// <param name="stageNo"></param>
    /// <param name="endAction"></param>
    private IEnumerator CharaMove(int stageNo, Action<int> endAction)
    {
        // 解放済みに制限
        if (stageNo != userEventGrowthData.selectStageNo && stageNo <= userEventGrowthData.stageNo) {
            // A move happens only when the tapped stage differs from the current one and is not
            // above the unlocked stageNo. True when the target number is higher; it only decides
            // which character leaves first.
            bool isRightMove = userEventGrowthData.selectStageNo < stageNo;
            // 選択したステージに仮更新
            userEventGrowthData.selectStageNo = stageNo;

            // 現在のステージから移動したステージまでの移動
            Transform target = stageArray[stageNo].rootCharaPos;

            // Each character travels for 0.495 s, the jump sound plays 0.1 s into its travel, and
            // starts are spaced 0.2 s apart. With two characters, movement ends at 0.695 s,
            // followed by the 0.5 s pause.
            float moveTime = 0.495f;
            float jumpStartTime = 0.1f;
            float moveIntervalTime = 0.2f;
            // Passed to JumpOnce when two or more characters move together.
            bool isUnbarance = 1 < sdCharaList.Count;	// 2体以上かどうか
            List<CharaMoveInfo> moveInfoList = new List<CharaMoveInfo>();

            for (int i = 0; i < sdCharaList.Count; i++) {
                SDCharaView chara = sdCharaList[i];
                Vector3 startPos = chara.transform.position;
                // End positions use the same index spread as CreateCharaList, so each character
                // keeps its place in the row.
                Vector3 endPos = GetCharaPosition(target.position, i);
                CharaMoveInfo move = new CharaMoveInfo();
                // When moving right the last character leaves first: with 2 characters and 0.2 s
                // spacing, index 0 waits 0.2 s and index 1 leaves at once. When moving left index 0
                // leaves at once and index 1 waits 0.2 s.
                float waitTime = (isRightMove ? sdCharaList.Count - 1 - i : i) * moveIntervalTime;
                move.Init(chara, startPos, endPos, isUnbarance, jumpStartTime, waitTime, moveTime);
                moveInfoList.Add(move);
            }

            // Every CharaMoveInfo is stepped once per frame until none reports moving; yield
            // return null waits one frame.
            bool isMoving = true;
            while (isMoving) {
                isMoving = false;
                foreach (var moveInfo in moveInfoList) {
                    moveInfo.Update();
                    isMoving |= moveInfo.isMoving;
                }
                yield return null;
            }

            // A fixed half-second pause after arrival, before input unlocks and the callback runs.
            yield return new WaitForSeconds(0.5f);
        }

        LockInput(true);

        // Cleared before endAction, so buttons in the dialog it opens are not blocked.
        charaMove = null;
        if (null != endAction) {
            // Runs even when no move took place, so tapping the current stage opens its mission
            // dialog. With no yield on that path, the whole coroutine finishes inside
            // StartCoroutine.
            endAction(stageNo);
        }
    }

    /// <summary>
    /// キャラ移動時のステータス
    /// </summary>
    private class CharaMoveInfo
    {
        /// <summary>SDキャラ</summary>
        SDCharaView sdChara = null;
        /// <summary>座標（始点）</summary>
        Vector3 startPos;
        /// <summary>座標（終点）</summary>
        Vector3 endPos;
        /// <summary>時間</summary>
        float nowTime = 0f;
        /// <summary>移動時間</summary>
        float moveTime;
        /// <summary>2体目の動き（アニメとライナー）</summary>
        bool isUnbarance = false;
        /// <summary>動き始めの時間</summary>
        float jumpStartTime = 0f;
        /// <summary>移動中</summary>
        public bool isMoving = false;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="_sd">SDキャラ</param>
        /// <param name="_start">始点</param>
        /// <param name="_end">終点</param>
        /// <param name="_moveTime">移動時間</param>
        public void Init(SDCharaView _sd, Vector3 _start, Vector3 _end, bool _unbarance,
            float _jumpStartTime, float waitTime, float _moveTime)
        {
            // The caller's position, target and timings are copied in; Update then moves the
            // character using only these values.
            sdChara = _sd;
            startPos = _start;
            endPos = _end;
            moveTime = _moveTime;
            jumpStartTime = _jumpStartTime;

            // 待ち時間
            nowTime = -waitTime;
            isUnbarance = _unbarance;

            // 向き
            if (endPos.x < startPos.x) {
                // The character faces left only when the target is strictly left; an equal x faces
                // right.
                sdChara.TurnLeft(true);
            }
            else {
                sdChara.TurnRight(true);
            }

            isMoving = true;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void Update()
        {
            // Finished moves return at once, so the loop in CharaMove can keep stepping every
            // entry.
            if (!isMoving) { return; }

            float oldTime = nowTime;
            nowTime += Time.deltaTime;
            // The fraction of travel time used; with moveTime 0.495 and nowTime 0.2475, param is
            // 0.5, halfway. A moveTime of 0 or less jumps straight to 1.
            float param = moveTime > 0 ? nowTime / moveTime : 1f;
            // Negative time means the staggered wait has not elapsed, so the character stays put.
            if (0f < nowTime) {
                // 開始フレーム
                if (oldTime <= 0f) {
                    // The frame that crosses from 0 or below into positive time starts the jump
                    // and the moving pet state.
                    sdChara.JumpOnce(isUnbarance);
                    sdChara.SetPetState(Syrobex.MotionSetting.PET_STATE.MOVING);
                }

                // ジャンプ開始の時間
                if (oldTime <= jumpStartTime && jumpStartTime < nowTime) {
                    // pon音再生
                    AppAudioManager.PlaySE(ConstantSE.SE_2006);
                }

                // The fraction is clamped to 1 so the last frame lands exactly on endPos, then the
                // landing sound plays and the pet state returns to NORMAL.
                if (param >= 1f) {
                    // 終了処理
                    param = 1f;
                    isMoving = false;

                    // dorn音再生
                    AppAudioManager.PlaySE(ConstantSE.SE_1036);

                    sdChara.SetPetState(Syrobex.MotionSetting.PET_STATE.NORMAL);
                }

                // 座標計算
                Vector3 pos = endPos * param + startPos * (1f - param);

                // 座標セット
                sdChara.transform.position = pos;
            }
        }
    }

    /// <summary>
    /// ヘルプモーダルを開く
    /// </summary>
    private void OpenHelpDialog()
    {
        // This parameterless overload can be passed as an Action; it opens help with isFirstClose
        // false.
        OpenHelpDialog(false);
    }

    /// <summary>
    /// ヘルプモーダルを開く
    /// </summary>
    /// <param name="isFirstClose">初回閉じ表示用</param>
    private void OpenHelpDialog(bool isFirstClose)
    {
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventTutorialModal"), true,
            (ModalController modal) =>
            {
                // The cast result is used without a null check.
                EventTutrialModalController specificModal = modal as EventTutrialModalController;
                specificModal.SetData(mstEventData.eventId, MstEventDescription.DISPLAY_TYPE.TOP, isFirstClose, null);
            });
    }

    /// <summary>
    /// 報酬モーダルを開く
    /// </summary>
    private void OpenGetRewardDialog(Action action)
    {
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventRewardGetModal"), true,
            (ModalController modal) =>
            {
                EventRewardGetModalController rewardModal = modal as EventRewardGetModalController;
                if (null != rewardModal) {
                    MstCardData cardData = mstEventGrowthData.mstCardData;
                    rewardModal.title = "イベントカードを獲得しました。";
                    // The event card is shown as one item with a count of 1; action runs when the
                    // modal completes.
                    rewardModal.SetData(new GetItemData((int)cardData.itemType, cardData.itemId, 1), true, action);
                }
            });
    }

    /// <summary>
    /// その他アイテムモーダルの出力
    /// </summary>
    void OpenGetOtherItemDialog()
    {
        // Parameterless so it fits the Action that OpenGetRewardDialog takes; it chains on to the
        // help modal.
        OpenGetOtherItemDialog(OpenHelpDialog);
    }
    void OpenGetOtherItemDialog(Action action)
    {
        string message = AppTextData.GetText("Gasha", 1101);
        // The text lookup may return empty, so a fixed message is used instead.
        if (string.IsNullOrEmpty(message)) {
            message = "★新しく解放したちびきゃら衣装やお出迎え背景★";
        }

        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/GetItemListModal"), true,
            (ModalController modal) =>
            {
                GetItemListModalController itemListModal = modal as GetItemListModalController;
                if (null != itemListModal) {
                    itemListModal.title = "機能開放";
                    itemListModal.message = message;
                    // Lists the non-card stage rewards gathered in ResponseSuccessEventTop.
                    itemListModal.SetData(otherItemDataList, action, false);
                }
            });
    }

    /// <summary>
    /// ステージのミッション一覧部分の処理
    /// </summary>
    /// <param name="stageNo"></param>
    private void OpenStageMissionDialog(int stageNo)
    {
        bool isMissionComplete = userEventGrowthData.CheckMissionComplete(stageNo);
        AppDebug.Log("OpenStageMissionDialog:" + stageNo + ":" + isMissionComplete, "Develop");

        // A completed stage skips the mission list unless showCompMission is set and goes straight
        // to live music selection; otherwise the modal receives OnLiveButton as its callback.
        if (isMissionComplete && !showCompMission) {
            OnLiveButton();
            return;
        }

        ModalMonoManager.Open(new DisplayOption(EventStageMissionModalController.PREFAB_PATH), true,
            (ModalController modal) =>
            {
                EventStageMissionModalController missionModal = modal as EventStageMissionModalController;
                if (null != missionModal) {
                    missionModal.SetData(stageNo, userEventGrowthData, OnLiveButton);
                }
            });
    }

    /// <summary>
    /// SD生成
    /// </summary>
    /// <param name="path"></param>
    /// <param name="order">生成順を反転させている</param>
    private void CreateChara(string path, int order, int stageNo, Action endAction = null)
    {
        // An empty path loads nothing but still calls endAction, so the CreateCharaList chain
        // moves on to the next path.
        if (string.IsNullOrEmpty(path)) {
            if (endAction != null) {
                endAction();
            }
            return;
        }

        // The prefab is parented under the stage's character root. The callback runs with null on
        // failure, and endAction is called either way.
        PrefabBehaviour.Load<SDCharaView>(path, stageArray[stageNo].rootCharaPos,
            (SDCharaView _chara) =>
            {
                if (null != _chara) {
                    // order becomes the character's sort order; CreateCharaList passes descending
                    // values, so with two paths the first gets 2 and the second 1.
                    _chara.InitSDChara(order, UtilUnitySettingReader.GetSortingLayerName(UtilUnitySettingReader.SortingLayers.OutingView));
                    _chara.TurnRight(true);
                    _chara.cacheTransform.localPosition = new Vector3(0f, 0f, 0f);
                    _chara.ViewWillApper();
                    // At stage 0 the new character snoozes; otherwise it plays the positive tap
                    // animation.
                    if (userEventGrowthData.selectStageNo == 0) {
                        _chara.SetSnooze(true);

                    }
                    else {
                        _chara.ActivateTapAnim(SDCharaView.TAP_ANIM.LIKE_POSITIVE);
                    }
                    sdCharaList.Add(_chara);

                    if (endAction != null) {
                        endAction();
                    }

                }
                else {
                    if (endAction != null) {
                        endAction();
                    }
                }
            });
    }

    /// <summary>
    /// キャラ生成
    /// </summary>
    /// <param name="charaType"></param>
    private void CreateChara(SDCharaType charaType, int stageNo)
    {
        // 現在のキャラ削除
        foreach (var sdChara in sdCharaList) {
            // Existing characters are destroyed and the list cleared before unused assets are
            // unloaded and new ones load.
            Destroy(sdChara.gameObject);
        }
        sdCharaList.Clear();

        // メモリ解放
        ContentsBehaviour<AppManager>.Instance.MemoryUnloadUnusedAssets(true);

        // キャラ生成
        if (charaType == SDCharaType.Event) {
            // カードが獲得中であればそのキャラを表示
            UserCardData cardData = Cache.user.GetUserCard(mstEventGrowthData.cardItemId);
            // Event type: one character, the owned card's SD costume if owned, otherwise the
            // master prefab. No endAction is given, so it stays at local zero under the stage
            // root.
            if (cardData != null) {
                CreateChara(cardData.sdCostumeResource, 0, stageNo);
            }
            else {
                CreateChara(mstEventGrowthData.mstCardData.sdCharaPrefabPath, 0, stageNo);
            }
        }
        else {
            // Home type: the left and then the right welcome card, with exists noting whether
            // either is the event card.
            List<string> pathList = new List<string>();
            // ウェルカムコーデから表示するキャラ情報を生成
            UserCardData welcomeCard = Cache.user.param.welcomeLeftCard;
            bool exists = false;
            if (welcomeCard != null) {
                exists |= welcomeCard.cardId == mstEventGrowthData.cardItemId;
                pathList.Add(welcomeCard.sdCostumeResource);
            }
            welcomeCard = Cache.user.param.welcomeRightCard;
            if (welcomeCard != null) {
                exists |= welcomeCard.cardId == mstEventGrowthData.cardItemId;
                pathList.Add(welcomeCard.sdCostumeResource);
            }

            // With exactly one welcome card that is not the event card, the event card is added as
            // a second character. Two welcome cards add nothing, and zero welcome cards leave the
            // list empty, so no character is created.
            if (1 == pathList.Count && !exists) {
                // カードがないので追加（1枚目なら他にchangeSD時には注視モーションを行わない）
                UserCardData cardData = Cache.user.GetUserCard(mstEventGrowthData.cardItemId);
                string path = cardData != null ? cardData.sdCostumeResource : mstEventGrowthData.mstCardData.sdCharaPrefabPath;
                pathList.Add(path);
            }
            // order starts at the path count, so sort orders run from the count down to 1.
            CreateCharaList(pathList, pathList.Count, stageNo, 0);
        }
    }

    /// <summary>
    /// キャラ生成
    /// </summary>
    /// <param name="path"></param>
    /// <param name="order"></param>
    /// <param name="nowIdx"></param>
    private void CreateCharaList(List<string> pathList, int order, int stageNo, int nowIdx)
    {
        // Each load starts only after the previous one finishes, so sdCharaList keeps pathList
        // order; after the last one, every character is placed.
        if (nowIdx < pathList.Count) {
            // キャラの生成
            CreateChara(pathList[nowIdx], order - nowIdx, stageNo,
                () =>
                {
                    // Advances the captured index and recurses for the next path.
                    nowIdx++;
                    CreateCharaList(pathList, order, stageNo, nowIdx);
                });
        }
        else {
            Transform target = stageArray[stageNo].rootCharaPos;
            for (int i = 0; i < sdCharaList.Count; i++) {
                // Positions are set only after all loads, because GetCharaPosition needs the final
                // list count.
                sdCharaList[i].cacheTransform.position = GetCharaPosition(target.position, i);
            }
        }
    }

    /// <summary>
    /// SDキャラの座標を取得
    /// </summary>
    /// <param name="basePosition">中心座標</param>
    /// <param name="index">インデックス</param>
    /// <returns>SDキャラの座標</returns>
    private Vector3 GetCharaPosition(Vector3 basePosition, int index)
    {
        if (sdCharaList.Count > 0) {
            // Characters are centred on the base point. With a space of 0.1: two characters sit at
            // -0.05 and +0.05, three at -0.1, 0 and +0.1, and one at 0.
            float deltaX = (index - (sdCharaList.Count - 1) * 0.5f) * charaSpace;
            return basePosition + Vector3.right * deltaX;
        }
        // An empty list returns the base point unchanged.
        return basePosition;
    }

    /// <summary>
    /// ストーリー実行時のキャラ表示を非表示にする
    /// </summary>
    /// <param name="isActive"></param>
    private void SetSDCharaActive(bool isActive)
    {
        // Visibility goes through each view's ViewWillApper and ViewWillDisappear calls rather
        // than by changing active state.
        foreach (var sd in sdCharaList) {
            if (isActive) {
                sd.ViewWillApper();
            }
            else {
                sd.ViewWillDisappear();
            }
        }
    }
}
