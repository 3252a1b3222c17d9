/*
 * Runs the panel for a sugoroku-style board event. On a first open it works out the event from the
 * panel arguments, then a banner, then the active event, and calls the event top API. The response
 * fills userSugorokuData, the story id list and the reward item list before the page builds the
 * map. A die throw goes ShakeDice → dice API → ResponseSuccessDice → page dice animation →
 * ResultPlayDice → map move → MoveEnd, which branches to the goal, treasure or music-select
 * handling. Reaching the goal runs MapGoal → PlayEffectGoal → CheckEventDrama → CheckGetItem →
 * Reset → MapStart. The isProcess counter blocks repeat throws, and isActiveHeader and isPlayAdv
 * gate Update and the header.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Map, dice, piece, music display and BGM switching are delegated to the current
/// SugorokuPageController. This class keeps the server-derived state and toggles the menu, dice and
/// cover roots around each phase.
/// </summary>
public class SugorokuPanelController : PanelController
{
    //メニュー
    [Header("Menu")]
    [SerializeField] private GameObject gmoMenu;
    [SerializeField, DisplayName("特効ボタン")] private ButtonComponent specialButton;
    [SerializeField, DisplayName("ヘルプボタン")] private ButtonComponent helpButton;

    /// <summary>
    /// Optional in the scene; Awake wires it only when assigned, and pressing it opens the
    /// CONTINUE_POINT page.
    /// </summary>
    [SerializeField, DisplayName("イベント継続ボタン")] ButtonComponent btnContinueEpExchange = null;        //!< 進行中ルレットPt交換ボタン

    [SerializeField, DisplayName("報酬ボタン")] private ButtonComponent rewardButton;
    [SerializeField, DisplayName("ドラマボタン")] private ButtonComponent dramaButton;
    /// <summary>
    /// Filled by UpdateDramaButton with either the all-released label or the order number of the
    /// next episode to unlock.
    /// </summary>
    [SerializeField, DisplayName("次回解放話")] private Text dramaReleaseText = null;
    /// <summary>
    /// Shows the laps left before the next episode, and its parent object is hidden once every
    /// episode is released.
    /// </summary>
    [SerializeField, DisplayName("残り周回数")] private Text dramaRemnantText;
    [SerializeField, DisplayName("ロゴ")] private GameImageView logoView;
    /// <summary>
    /// Set on every ViewActionPrep to either the holding-period or the exchange-period title,
    /// depending on whether event lives are active.
    /// </summary>
    [SerializeField, DisplayName("期間タイトル")] private Text titleDateText;
    [SerializeField, DisplayName("イベント期間")] private Text dateText;
    //アシストドリンク関連
    [Header("アシストドリンク関連")]
    [SerializeField, DisplayName("ダイス時に消費するリソース画像")] private GameImageView consumeItemImage;
    /// <summary>
    /// Fallback sprite for consumeItemImage, used when the user holds no scheduled item.
    /// </summary>
    [SerializeField]
    Sprite liveApIcon = null;     //!< ライブスタミナアイコン

    /// <summary>
    /// Shown only when SetConsumeDiceResource finds a usable ticket or a ticket schedule set to
    /// display.
    /// </summary>
    [SerializeField, DisplayName("ライブ補助券root")] private GameObject gmoAssistTicket;
    [SerializeField, DisplayName("所持ライブ補助券数")] private Text txtLiveTicketNum;
    [SerializeField, DisplayName("所持ライブ補助券アイコン")] private GameImageView imgLiveTicketIcon;

    //Dice
    [Header("Dice")]
    [SerializeField] private GameObject gmoDice;
    /// <summary>
    /// Left visible but with State set to false outside the event live period, so the dice cannot
    /// be thrown.
    /// </summary>
    [SerializeField, DisplayName("サイコロボタン")] private ButtonComponent diceButton = null;
    [SerializeField, DisplayName("アイテムボタン")] private ButtonComponent itemButton = null;

    //注意
    [SerializeField, DisplayName("注意表示")] private GameObject gmoCaution = null;

    //Music
    [Header("Music")]
    [SerializeField, DisplayName("Liveボタン")] private ButtonComponent liveButton;
    /// <summary>
    /// Re-initialised with selectMusicData each time OnMusicInfoButton toggles the detail view.
    /// </summary>
    [SerializeField, DisplayName("楽曲情報")] private MusicDataView musicInfoView;
    /// <summary>
    /// Activated while a throw is pending in ShakeDice and hidden again in ResultPlayDice when the
    /// dice result arrives.
    /// </summary>
    [SerializeField] private GameObject gmoCoverRoot;
    /// <summary>
    /// Only toggled from outside through ActiveClearCover.
    /// </summary>
    [SerializeField] private GameObject gmoClearCover = null;
    //ダイスルーム
    [SerializeField]
    protected Animator musicChangeAnimator = null;

    //表示
    [SerializeField] private ObjectTransitioner openTransitioner;   //!< 楽曲詳細ダイアログを表示するトランジション

    [SerializeField] protected LiveGroupDisplayController liveGroupDisplayer; //!< ライブ難易度のコントローラ

    /// <summary>
    /// Plays the lap start effect (PlayStartAnimation, MapStart) and the goal effect
    /// (PlayEffectGoal).
    /// </summary>
    [SerializeField] private SugorokuPanelEffectController sugorokuPanelEffectController;


    /// <summary>
    /// Plays the unlocked main story both on first open and after reaching the goal.
    /// </summary>
    private ADVStoryPlayer advPlayer = new ADVStoryPlayer();
    /// <summary>
    /// Collects released drama data from the top response and from story playback, and is passed
    /// as-is to the EVENT_DRAMA page.
    /// </summary>
    private DramaApiData dramaApiData = new DramaApiData();
    /// <summary>
    /// Cache behind the page property so the page lookup runs only until it returns a non-null
    /// page.
    /// </summary>
    private SugorokuPageController _page = null;
    private SugorokuPageController page
    {
        get
        {
            if(null == _page)
            {
                // If no SugorokuPageController is current, _page stays null and the lookup is
                // retried on the next access.
                _page = Syrobex.PageManager.GetCurrentPage<SugorokuPageController>();
            }
            return _page;
        }
    }

    /// <summary>
    /// Resolved once per instance in ViewActionPrep; a later reopen keeps the same event even if
    /// other arguments are passed.
    /// </summary>
    private MstEventData mstEventData;
    /// <summary>
    /// Set by ResponseSuccessTop from the user cache; most later steps read it without a null
    /// check, so the top response must have succeeded first.
    /// </summary>
    private UserSugorokuData userSugorokuData;
    private List<UserLiveData> userLiveList;
    private UserLiveData userLiveData;
    /// <summary>
    /// Loaded from the key-value store in MusicSelectEnd and written back whenever OnSelectLive
    /// picks a live.
    /// </summary>
    protected AppDefine.LIVE_DIFFICULTY selectedDifficulty = AppDefine.LIVE_DIFFICULTY.NONE;
    private MstLiveMusicData selectMusicData;
    /// <summary>
    /// Kept so OnButtonUseItem can close the same item list modal before throwing the dice.
    /// </summary>
    private ItemListModalController itemListDialog = null;

    //選択している楽曲のスポットデータ
    protected MstMapSpotData selectSpotData;

    /// <summary>
    /// Rebuilt by ConvertGetItemList on every top or dice response, and shown as first-time,
    /// treasure or lap rewards depending on where it is read.
    /// </summary>
    private List<GetItemData> getItemList;
    /// <summary>
    /// Story ids from the latest response; only the first entry is ever played.
    /// </summary>
    private List<int> getStoryList = null;
    /// <summary>
    /// True while a story plays; Update skips the base update for that time.
    /// </summary>
    private bool isPlayAdv = false;

    /// <summary>
    /// Header of the current AppScene, fetched lazily in both isActiveHeader and
    /// ResponseSuccessTop.
    /// </summary>
    HeaderController header = null;

    /// <summary>
    /// True while the music detail view is closed; OnMusicInfoButton flips it, and OnBack and
    /// ViewActionWillDisappear branch on it.
    /// </summary>
    bool isMain = true;
    bool _isActiveHeader = true;
    /// <summary>
    /// Setting it also shows or hides the scene header and the page's user event display, and a
    /// false value pauses Update.
    /// </summary>
    bool isActiveHeader
    {
        get
        {
            return _isActiveHeader;
        }
        set
        {
            _isActiveHeader = value;
            // The header is looked up only when not cached, and if the scene is missing the value
            // is still stored but no header is updated.
            if(null == header)
            {
                //保持していない場合はとってくる
                AppScene scene = AppSceneManager.CurrentScene<AppScene>();
                if (null != scene)
                    header = scene.headerCtrl;
            }
            if(null != header)
                header.ActivateHeader(_isActiveHeader);

            // Uses the lazy page property, so this may trigger the page lookup.
            if (this.page != null)
                this.page.DisplayUserEvent(_isActiveHeader);
        }
    }





    //--------- 生成から描画まで ---------
    #region 生成から描画まで
    //=========================
    // UIの初期化
    //=========================
    void Awake()
    {
        //ボタン初期化
        specialButton.SetBtnInit(OnButtonSpecial);
        helpButton.SetBtnInit(OnButtonHelp);

        // Uses BtnInit rather than SetBtnInit and is skipped when the optional button is not
        // assigned.
        if (null != btnContinueEpExchange) btnContinueEpExchange.BtnInit(OnPushContinueEpExchange);

        rewardButton.SetBtnInit(OnButtonReward);
        dramaButton.SetBtnInit(OnButtonDrama);

        diceButton.SetBtnInit(OnButtonPlayDice);
        itemButton.SetBtnInit(OnButtonItem);

        liveButton.SetBtnInit(OnButtonLive);

        // The dice root stays hidden until the top response or WillAppearCore decides from isDice
        // whether to show it.
        gmoDice.SafeActive(false);

        //注意表示
        gmoCaution.SafeActive(false);
    }

    //=========================
    // Update
    //=========================
    protected override void Update()
    {
        // Skips the base update while a story plays, so panel updates cannot run underneath the
        // story.
        if (isPlayAdv)
            return;

        // Also skips it while the header is disabled, which covers a pending throw and the goal
        // sequence.
        if (!isActiveHeader)
            return;

        base.Update();
    }
    #endregion //--------- 生成から描画まで ---------

    /// <summary>
    /// BGM is left to the map side; this class calls base.PlayBGM directly in the states where the
    /// panel's own track should play.
    /// </summary>
    protected override void PlayBGM()
    {
        //BGMの再生はマップ側で。
        return;
    }


    //--------- データ初期化から次画面まで ---------
    #region データ初期化から次画面まで
    //=========================
    // データ読み込み・格納完了前
    //=========================
    protected override void ViewActionPrep()
    {
        // Cleared so a reopen cannot replay a story id left over from an earlier response; only a
        // new top or dice response fills it again.
        this.getStoryList = null;

        // On a reopen no API is called and the base preparation runs at once; on a new open, base
        // preparation waits for the top response handlers.
        if (this.displayed)
        {
            //再オープン
            base.ViewActionPrep();
        }
        else
        {
            //新規オープン
            
            //未設定の場合のみセットする
            if (this.mstEventData == null) {
                //　引数から
                this.mstEventData = this.GetArgument<MstEventData>();
                // Falls back to the banner's event_id, which is accepted only when that master
                // event is a sugoroku event.
                if (this.mstEventData == null) {

                    BannerData bannerData = this.GetArgument<BannerData>();
                    if (bannerData != null && bannerData.transition_param.ContainsKey("event_id")) 
                    {
                        int eventId = (int)bannerData.transition_param["event_id"];
                        MstEventData eventData = Cache.mst.GetEventData(eventId);
                        if (eventData != null && eventData.eventType == AppDefine.EVENT_TYPE.SUGOROKU_EVENT)
                            this.mstEventData = eventData;
                    }
                }
                //　なければ現在アクティブなイベントから取得
                if (this.mstEventData == null) {
                    // Last resort is the currently active sugoroku event; it may still be null, in
                    // which case event_id 0 is sent.
                    this.mstEventData = Cache.mst.GetActiveEvent(AppDefine.EVENT_TYPE.SUGOROKU_EVENT);
                }
            }

            // A numeric resource string becomes the BGM id, for example "1234" gives bgmId 1234
            // and preloads bgm/bgm_1234.acb; a non-numeric value leaves bgmId unchanged.
            if(mstEventData != null)
            {
                int mid = 0;
                if(int.TryParse(mstEventData.resource, out mid) == true)
                {
                    bgmId = mid;
                }
            }
            
            IDictionary<object, object> request = new Dictionary<object, object>(){
                { "event_id", (mstEventData != null) ? mstEventData.eventId : 0}
            };
            // Success continues in ResponseSuccessTop, and an error only sets isError through
            // ResponseErrorTop.
            RequestApiAccess("event/002/top", request, ResponseSuccessTop, null, ResponseErrorTop);
        }

        //------------
        //外から必ず設定し直す情報
        //　ロゴ
        if (this.mstEventData != null) {

            DateTime startTime = this.mstEventData.startFrom;
            DateTime endTime = this.mstEventData.endFrom;

            // While event lives run, the range ends at endFrom under the holding-period title;
            // otherwise it ends at closeFrom under the exchange-period title.
            if (this.mstEventData.isEventLiveActive)
            {
                endTime = this.mstEventData.endFrom;
                titleDateText.SetLabel("開催期間");
                // Month and day are unpadded while hour and minute are two digits, so a start of
                // 3/5 9:07 and an end of 3/12 14:00 read "3/5 09:07 〜 3/12 14:00まで".
                dateText.SetLabel(string.Format("{0}/{1} {2:D2}:{3:D2} 〜 {4}/{5} {6:D2}:{7:D2}まで",
                                        startTime.Month, startTime.Day, startTime.Hour, startTime.Minute,
                                        endTime.Month, endTime.Day, endTime.Hour, endTime.Minute));

            }
            else
            {
                endTime = this.mstEventData.closeFrom;
                titleDateText.SetLabel("交換期間");
                dateText.SetLabel(string.Format("{0}/{1} {2:D2}:{3:D2} 〜 {4}/{5} {6:D2}:{7:D2}まで",
                                        startTime.Month, startTime.Day, startTime.Hour, startTime.Minute,
                                        endTime.Month, endTime.Day, endTime.Hour, endTime.Minute));

            }

            // The logo file name is built from the event id, so each event needs its own logo
            // image.
            if (null != logoView) this.logoView.LoadImageName(string.Format(DEFINE_FILE.EVENT.EVENT_TOP_LOGO, this.mstEventData.eventId));
        }

        //　アシストドリンク
        SetConsumeDiceResource();

        //デフォルトはtrueを明示しておく
        this._isActiveHeader = true;

        //下記リソースの読み込み・ViewActionWillApearへの移行は無関係なので
        //先に抜ける
        this.ResetProcess();
        // Returns without the base preparation on a new open; that call happens in
        // ResponseSuccessTop or in the event/init callback.
        return;
    }

    /// <summary>
    /// Queues resources as temporary bindings: the event BGM, the sound sheets for ids 2001 through
    /// 2010, track 1001 and the music of every live in the event.
    /// </summary>
    protected override void AddPreloadResource(ref ResourceDownLoad loder)
    {
        // BGM
        loder.AddAcb(string.Format("bgm/bgm_{0:D4}.acb", this.bgmId), AppCriAtom.BIND_TYPE.TEMP, false);

        //SE
        for(int i = 2001; i <= 2010; ++i)
        {
            // Each id goes through GetSeSheetId first, so the file number can differ from the loop
            // index; it is zero-padded to three digits.
            int seID = DEFINE_FILE.GetSeSheetId(i);
            loder.AddAcb(string.Format("se/se_{0:D3}.acb", seID), AppCriAtom.BIND_TYPE.TEMP, false);
        }

        //キャラ行動
        loder.AddBgm(1001);

        //マップ
        if (this.userSugorokuData != null)
        {
            // Music is queued only once the top response has set userSugorokuData; before that
            // only the BGM and sounds are queued.
            List<MstEventLive> eventLiveList = Cache.mst.GetEventLiveList(this.userSugorokuData.eventId);
            foreach(MstEventLive eventLive in eventLiveList)
            {
                MstLiveData liveData = Cache.mst.GetLiveData(eventLive.liveId);
                if (liveData != null)
                    loder.AddMusicData(liveData.music, true);
            }
        }
    }

    /// <summary>
    /// The appear logic waits until the page has built the event map, then continues in
    /// WillAppearCore.
    /// </summary>
    protected override void ViewActionWillApper()
    {
        page.CreateEventMap(mstEventData, WillAppearCore);
    }
    //-------- ViewActionWillAppearの核 --------
    private void WillAppearCore()
    {
        //共通部分の初期化
        page.InitSetting();

        //ゲーム開始後
        if (this.mstEventData != null && this.mstEventData.inSession)
        {
            //新規オープン
            if (!displayed)
            {

                //先にセットアップ
                //マップ
                MstMainStoryData mstMainStoryData = null;
                // Only the first story id is looked at; any others in the list are ignored here.
                if (this.getStoryList != null && this.getStoryList.Count > 0)
                {
                    mstMainStoryData = Cache.mst.GetMainStoryData(this.getStoryList[0]);
                }

                // A pending story plays only while event lives are active; otherwise the map is
                // loaded directly in the else branch.
                if (mstMainStoryData != null && this.mstEventData != null && this.mstEventData.isEventLiveActive) {

                    // Setting this before playback stops Update until the second delegate clears
                    // it.
                    this.isPlayAdv = true;

                    if(this.page != null)
                        page.DisplayUserEvent(false);

                    // Sound effects are stopped so none carry over into the story.
                    AppAudioManager.Instance.StopSe();
                    // The parameterless delegate continues the base appear flow, and the AppData
                    // delegate reloads the map, opens the help dialog and then the first-time
                    // rewards.
                    this.advPlayer.PlayMainStory(mstMainStoryData, AppDefine.TITLE_TYPE.EVENT, delegate ()
                    {

                        base.ViewActionWillApper();

                    }, delegate (AppData _data) {

                        // Drama unlocks reported with the story response update dramaApiData
                        // before the drama button is redrawn.
                        if (_data["action"].ContainsKey("main_story_info"))
                        {
                            this.dramaApiData.UpdateReleasedDramaData(_data["action"]["main_story_info"]);
                            this.UpdateDramaButton();
                        }
                        
                        

                        this.isPlayAdv = false;

                        if (this.page != null)
                            page.DisplayUserEvent(true);

                        // The map is loaded only after the story, so it reflects userSugorokuData
                        // from the top response.
                        page.LoadMap(userSugorokuData, delegate
                        {
                            UpdateUserInfo();
                        });
                    

                    // The help dialog is chained inside the story callback, so the first-time
                    // reward dialog can only follow its close button.
                    this.OpenHelpDialog(delegate (ModalController modal) {

                        EventTutrialModalController eventTutrial = modal as EventTutrialModalController;
                        if (null != eventTutrial) {
                            
                            
                            // The third argument here is false, unlike the true passed from
                            // OnButtonHelp.
                            eventTutrial.SetData(this.userSugorokuData.eventId, MstEventDescription.DISPLAY_TYPE.TOP, false);
                            eventTutrial.SetCancelButton(new BtnOption("閉じる",BtnOption.BTNTAG.BACK,delegate() {
                                                        
                                modal.HideModal();
                                // Marks the data as initialized locally once the dialog is closed;
                                // no request is sent for this here.
                                userSugorokuData.isInitialized = true;
                                this.OpenInitRewardDaialog();

                            }));
                        }
                    });

                                


                    }, null, true, false);

                } else {

                    // Without a story the base appear flow continues only after the map load
                    // finishes and user info is refreshed.
                    page.LoadMap(userSugorokuData, delegate
                    {
                        UpdateUserInfo();
                        {
                            base.ViewActionWillApper();
                        }
                    });

                    // First-time rewards are offered here only while event lives are active;
                    // outside that period the reward list is not shown on open.
                    if (this.mstEventData != null && this.mstEventData.isEventLiveActive) {
                        this.OpenInitRewardDaialog();
                    }



                }
            }
            else
            {
                // A reopen skips story and map setup and goes straight to the base appear flow.
                base.ViewActionWillApper();
            }

            //注意表示
            gmoCaution.SafeActive(false);

            // With event lives active, isDice decides between the dice view and the music-select
            // view for the live stored in userSugorokuData.
            if (this.mstEventData != null && this.mstEventData.isEventLiveActive) {
                //今日サイコロを回しているかどうか
                if (userSugorokuData.isDice)
                {
                    //サイコロを回していればダイス表示
                    page.SetAnimState(LivePageController.ANIM_PARAM.ONLY_BACKGROUND);
                    // The dice root is shown and the panel BGM plays, because PlayBGM in this
                    // class does nothing.
                    gmoDice.SafeActive(true);
                    base.PlayBGM();
                }
                else
                {
                    //回していなければマップ位置調整
                    MusicSelectEnd();
                    // MusicSelectEnd runs first so the live display is prepared before the page
                    // switches to the music-select animation.
                    page.SetAnimState(LivePageController.ANIM_PARAM.MUSIC_SELECT);
                    gmoDice.SafeActive(false);

                    //BGM差し替え
                    page.ChangeBgm(selectMusicData);

                }
            } else {

                // Outside the live period the caution is shown and the dice root stays visible
                // with both buttons disabled.
                this.gmoCaution.SafeActive(true);
                this.gmoDice.SafeActive(true);
                this.diceButton.State = false;
                this.itemButton.State = false;
                page.SetAnimState(LivePageController.ANIM_PARAM.ONLY_BACKGROUND);
                base.PlayBGM();
            }
            // Runs on every path of an in-session event, including a reopen.
            UpdateUserInfo();

            this.UpdateDramaButton();
        }
        else
        {
            //途中参加不可能
            base.ViewActionWillApper(); //これしとかないと先進めない、、
            // The base call comes first so the appear flow still finishes; closing the message
            // then leaves through OnBack.
            ModalMonoManager.OpenMessageModal(
                string.Empty,
                AppTextData.GetText("Event", 1006),
                BTN_TYPE.CLOSE,
                null,
                new BtnOption("閉じる", BtnOption.BTNTAG.BACK, OnBack)
            );
        }
    }

    protected override void ViewActionWillDisappear()
    {
        // If the music detail view is still open, the page animation is reset and the info hidden
        // before the base disappear runs.
        if (!isMain)
        {
            page.SetAnimState(LivePageController.ANIM_PARAM.MUSIC_SELECT);
            page.HideMusicInfo();
        }
        base.ViewActionWillDisappear();
    }
    #endregion //--------- データ初期化から次画面まで ---------


    //遷移ここから開始する
    void OpenInitRewardDaialog()
    {
        //初回報酬があれば画面遷移を再開しない

        if (null != this.getItemList && 0 < this.getItemList.Count)
        {
            //リワードを表示
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/GetItemListModal"), true, delegate (ModalController modal)
            {
                // The modal is used only if it is a GetItemListModalController; otherwise nothing
                // more happens and PlayStartAnimation is never reached.
                GetItemListModalController getItemListModal = modal as GetItemListModalController;
                if (null != getItemListModal)
                {
                    getItemListModal.title = "初回報酬を受け取りました！";
                    // PlayStartAnimation runs when the reward list is closed, so the start effect
                    // waits for the player to close it.
                    getItemListModal.SetData(getItemList, PlayStartAnimation, false);
                }
            });
        }
        else
        {
            //初回報酬がなければ遷移
            this.PlayStartAnimation();
        }
    }
    /// <summary>
    /// The start effect plays only when the dice state is set and the piece is still on mass 0;
    /// otherwise it does nothing.
    /// </summary>
    void PlayStartAnimation()
    {
        //ダイスを振った状態なのに移動できていなければスタートエフェクトを表示
        if (userSugorokuData.isDice && userSugorokuData.mass == 0)
        {
            // The current lap is passed and no completion callback is given.
            this.sugorokuPanelEffectController.StartEffectTrigger(userSugorokuData.lap, null);
        }
    }

    /// <summary>
    /// Called by the dice animation with its result; the cover comes off and the piece moves num
    /// masses, with MoveEnd as the landing callback.
    /// </summary>
    void ResultPlayDice(int num)
    {
        page.SetAnimState(LivePageController.ANIM_PARAM.ONLY_BACKGROUND);
        gmoCoverRoot.SafeActive(false);
        page.map.Move(num, MoveEnd);
    }
    /// <summary>
    /// Returns false for the goal and treasure cases and true only for an ordinary mass, where
    /// music selection runs here.
    /// </summary>
    bool MoveEnd()
    {
        bool result = true;
        // Releases the process lock taken in ShakeDice, so another throw is possible after this
        // point.
        ResetProcess();
        UpdateUserInfo();
        // On the goal the controls are restored first, and MapGoal then hides most of them again
        // for the goal sequence.
        if (page.map.isGoal)
        {
            //ゴール
            gmoMenu.SafeActive(true);
            gmoDice.SafeActive(true);
            page.ActiveLiveObject(true);
            isActiveHeader = true;
            MapGoal();
            result = false;
        }
        else if (page.map.CurrentMassView.isTreasure)
        {
            // Controls stay hidden until the treasure opening finishes, and if rewards exist until
            // their list is closed too.
            page.map.CurrentMassView.Open(() =>
            {
                //ボーナスがあれば開く処理
                if (null != this.getItemList && 0 < this.getItemList.Count)
                {
                    ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/GetItemListModal"), true, delegate (ModalController modal)
                    {
                        GetItemListModalController getItemListModal = modal as GetItemListModalController;
                        if (null != getItemListModal)
                        {
                            getItemListModal.title = "アイテム獲得";
                            getItemListModal.SetData(getItemList, () =>
                            {
                                gmoMenu.SafeActive(true);
                                gmoDice.SafeActive(true);
                                page.ActiveLiveObject(true);
                                isActiveHeader = true;
                                // Map scrolling is re-enabled in this path, after the treasure
                                // reward list closes.
                                page.map.EnableScroll();
                            }, false);
                        }
                    });
                }
                else
                {

                    gmoMenu.SafeActive(true);
                    gmoDice.SafeActive(true);
                    page.ActiveLiveObject(true);
                    isActiveHeader = true;
                }
            });
            result = false;
        }
        else
        {
            //サイコロの目にライブ楽曲がある場合処理
            gmoMenu.SafeActive(true);
            gmoDice.SafeActive(true);
            page.ActiveLiveObject(true);
            isActiveHeader = true;
            // An ordinary mass prepares the live for the music stored in the updated
            // userSugorokuData.
            MusicSelectEnd();
        }
        return result;
    }

    void MusicSelectEnd()
    {
        //次の楽曲を取得（uresu/card_cnf側でユーザーへの反映済み・楽曲がない場合がある）
        int musicId = userSugorokuData.musicId;
        // A musicId of 0 means no live is bound, so the dice root is hidden and nothing else is
        // prepared.
        if (musicId == 0)
        {
            gmoDice.SafeActive(false);
            return;
        }

        //楽曲に対応するlive選択
        userLiveList = new List<UserLiveData>();
        // Every event live whose music matches is collected as PLAYED, for example lives of music
        // 5, 7 and 5 with musicId 5 give two entries.
        List<MstEventLive> eventLiveList = Cache.mst.GetEventLiveList(userSugorokuData.eventId);
        foreach (MstEventLive eventLive in eventLiveList)
        {
            MstLiveData liveData = Cache.mst.GetLiveData(eventLive.liveId);
            if (liveData != null)
            {
                if (musicId == liveData.musicId)
                    userLiveList.Add(new UserLiveData(liveData.liveId, AppDefine.LIVE_PLAY_STATE.PLAYED));
            }
        }
        // The first match becomes the selected live; with no match it is null, which skips the
        // mission update below.
        userLiveData = (userLiveList.Count > 0) ? userLiveList[0] : null;
        if (userLiveData == null)
        {
            AppDebug.LogError("楽曲に対応するliveがありません" + musicId, "Develop");
        }

        MstLiveMusicData music = Cache.mst.GetLiveMusicData(musicId);
        page.ChangeBgm(music);

        // The stored int is cast straight to the difficulty enum and handed to the page as the
        // preferred difficulty.
        selectedDifficulty = (AppDefine.LIVE_DIFFICULTY)AppKvsManager.user.sugorokuLastSelectLiveDifficulty;

        //好きな値のライブ難易度に設定する
        page.InitLiveGroupDisplayController(music, userLiveList, OnSelectLive, this.selectedDifficulty);

        //楽曲に対応するジャケット取得
        page.LoadJacketImage(music);

        //楽曲の取得が完了したらサイコロボタン非表示・ライブボタン表示
        gmoDice.SafeActive(false);
        // The page's live objects are shown in place of the dice root once the music is known.
        page.ActiveLiveObject(true);
        // Kept for the BGM change in WillAppearCore and for the music detail view.
        selectMusicData = music;

        //ミッションデータの反映
        if (userLiveData != null)
        {
            // Mission info is tied to the first matching live until OnSelectLive picks another.
            page.UpdateMission(userLiveData.liveId, userSugorokuData.missionType, userSugorokuData.isMission);
        }
        page.SetAnimState(LivePageController.ANIM_PARAM.MUSIC_SELECT);
    }

    void SetConsumeDiceResource()
    {
        // Master schedule for item id 80001 and the user's current ticket are read together to
        // decide the ticket display.
        MstItemScheduleData mstItemScheduleData = Cache.mst.GetCurrentItemScheduleData(80001);
        UserScheduleItemData userScheduleItemData = Cache.user.currentLiveTicket;

        //ライブ補助券
        bool ticketAct = (userScheduleItemData != null && userScheduleItemData.isPast == false && userScheduleItemData.hasItem)
            || (mstItemScheduleData != null && mstItemScheduleData.isDisplay);

        if (ticketAct)
        {
            //補助券が当日分もしくは展示設定中
            gmoAssistTicket.SafeActive(true);

            // The held count and icon come from the user's ticket when present; otherwise the
            // count is 0 and the icon comes from the master schedule.
            if(userScheduleItemData != null)
            {
            	if (txtLiveTicketNum != null)
                txtLiveTicketNum.SetLabel(userScheduleItemData.itemCount);
            	if (imgLiveTicketIcon != null)
                imgLiveTicketIcon.LoadImageName(userScheduleItemData.itemData.imageName);
            }
            else
            {
            	if (txtLiveTicketNum != null)
                txtLiveTicketNum.SetLabel(0);
            	// When userScheduleItemData is null, ticketAct could only be true through the
            	// master schedule, so mstItemScheduleData is non-null here.
            	if (imgLiveTicketIcon != null)
                imgLiveTicketIcon.LoadImageName(mstItemScheduleData.itemData.imageName);
            }
            
        }
        else
        {
            //補助券が閲覧当日分以外されている場合は表示しない
            gmoAssistTicket.SafeActive(false);
        }

        //ダイスに消費するアイテムの表示
        if (this.consumeItemImage != null) {
            // A held ticket shows its own image as the dice cost; otherwise the stamina sprite is
            // used, and with neither the image keeps what it had.
            if (userScheduleItemData != null && userScheduleItemData.hasItem) {
                this.consumeItemImage.LoadImageName(userScheduleItemData.itemData.imageName);

            } else if (this.liveApIcon != null) {
                this.consumeItemImage.SetSprite(liveApIcon);
            }
        }
    }

    //選択した楽曲のスポットデータ
    void SetLiveSpot(int spotId)
    {
        // May store null when the master has no such spot; the value is passed on as-is.
        this.selectSpotData = Cache.mst.GetSpot(spotId);
    }

    /// <summary>
    /// Lets other code show or hide the clear cover, which this class never sets itself.
    /// </summary>
    public void ActiveClearCover(bool isActive)
    {
        gmoClearCover.SafeActive(isActive);
    }

    void UpdateUserInfo()
    {
        // Pushes the cached sugoroku data to the page's user event display; nothing happens
        // without a page.
        if (this.page != null) {
            this.page.UpdateUserEvent(this.userSugorokuData);
        }
    }
    //開ける話数
    void UpdateDramaButton()
    {
        // Master stories of the event set the labels; with no list nothing is changed.
        List<MstEventStory> storyList = Cache.mst.GetEventStoryList(userSugorokuData.eventId);
        if (storyList != null)
        {
            //最後の話
            MstEventStory lastEventStory = storyList.Last();

            // Takes the last released episode among this event's stories, or null when none is
            // released yet.
            ReleasedMainStoryData currentMainStoryData = this.dramaApiData.releasedDramaDic.Values.Where(data =>
            {
                return storyList.Any(story =>
                {
                    return story.mainStoryId == data.mainStoryId;
                });

            }).LastOrDefault(data => {
                return data.released;
            });

            // With no released episode yet, both labels keep whatever they showed before.
            if (currentMainStoryData == null)
                return;

            // If the last released episode is the event's last story, the laps row is hidden and
            // the all-released label is shown.
            bool remain = (lastEventStory.mainStoryId == currentMainStoryData.mainStoryId);
            if (remain)
            {
                dramaRemnantText.rectTransform.parent.gameObject.SetActive(false);
                dramaReleaseText.SetLabel("全話解放済");
            }
            else
            {
                //解放済み最終話の次の話を開封する
              
                MstEventStory nextEventStory = storyList.FirstOrDefault(story =>
                {
                    return story.mainStoryId > currentMainStoryData.mainStoryId;
                });
                
                // Story points are read as a lap count, so eventPt 5 at lap 3 shows "あと2周" next to
                // that story's order number.
                int remainLap = nextEventStory.eventPt - userSugorokuData.lap; //※イベントPtはLAP数
                dramaRemnantText.SetLabel("あと" + remainLap + "周");
                dramaReleaseText.SetLabel(nextEventStory.mainStoryData.orderNo + "話解放まで");

                dramaRemnantText.rectTransform.parent.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// ダイスを投げる前処理
    /// </summary>
    /// <param name="itemId">アイテムID・アイテムを消費しない場合は0</param>
    void ShakeDice(int itemId = 0)
    {
        // Ignores presses while a throw or live start is already in progress.
        if (isProcess)
            return;

        // Held until MoveEnd calls ResetProcess after the piece lands.
        ProcessIncrement();

        //ユーザーデータの更新前に表示しないと前回データを見ることになってしまう
        page.map.DisableScroll(true);
        // The map is locked and focused on the current mass before the request, while the mass
        // still shows the pre-throw position.
        page.map.ForcusCurrentMass(true);

        gmoMenu.SafeActive(false);
        gmoDice.SafeActive(false);
        page.ActiveLiveObject(false);
        gmoCoverRoot.SafeActive(true);
        // Disabling the header also pauses Update for the length of the throw.
        isActiveHeader = false;

        //設定準備
        IDictionary<object, object> request = new Dictionary<object, object>{
            { "event_id", userSugorokuData.eventId }
        };

        //引数があれば
        if (0 < itemId)
            request.Add("item_id", itemId);

        //ダイス
        RequestApiAccess("event/002/dice", request, ResponseSuccessDice, null, ResponseErrorCommon);
    }

    /// <summary>
    /// Only opens the tutorial modal; the callback configures it.
    /// </summary>
    void OpenHelpDialog(Action<ModalController> callback)
    {
        //引数設定もできる
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventTutorialModal"), true, callback);
    }

    public override void OnBack()
    {
        // When the music detail view is open, back closes it instead of leaving the panel.
        if (isMain)
        {
            base.OnBack();
        }
        else
        {
            OnMusicInfoButton();
        }
    }

    #region ボタン・タッチ
    #region メニュー
    void OnButtonSpecial()
    {
        // The modal gets the event id only if it is an EventSpecificModalController.
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventSpecificModalController"), true, delegate (ModalController modal)
        {
            EventSpecificModalController eventSpecificModal = modal as EventSpecificModalController;
            if (null != eventSpecificModal)
                eventSpecificModal.InitData(this.userSugorokuData.eventId);
        });
    }

    void OnButtonHelp()
    {
        this.OpenHelpDialog((modal) =>
        {
            EventTutrialModalController eventTutrial = modal as EventTutrialModalController;
            // This cast is not null-checked, unlike the other modal callbacks in this class.
            eventTutrial.SetData(this.userSugorokuData.eventId, MstEventDescription.DISPLAY_TYPE.TOP, true);
        });
    }

    // スゴイ録進行中のエピソードポイント交換押下
    void OnPushContinueEpExchange()
    {
        // Blocked while a throw or live start holds the process lock.
        if (this.isProcess)
            return;

        Syrobex.PageManager.Open("CONTINUE_POINT", true, this.mstEventData);
    }

    void OnButtonReward()
    {
        // Outside the session only a message is shown, and closing it leaves through OnBack.
        if (this.mstEventData == null || this.mstEventData.inSession == false)
        {
            //途中参加不可能
            ModalMonoManager.OpenMessageModal(
              string.Empty,
              AppTextData.GetText("Event", 1006),
              BTN_TYPE.CLOSE,
              null,
              new BtnOption("閉じる", BtnOption.BTNTAG.BACK, OnBack)
          );
        }
        else
        {
            //交換パネルへ
            page.SetAnimState(LivePageController.ANIM_PARAM.ONLY_BACKGROUND);
            // The page switches to background-only before the exchange panel opens on top.
            Syrobex.PageManager.AddOpen("EXCHANGE", false, this.mstEventData);
        }
    }

    void OnButtonDrama()
    {
        if (this.mstEventData == null || this.mstEventData.inSession == false)
        {
            //途中参加不可能
            ModalMonoManager.OpenMessageModal(
                string.Empty,
                AppTextData.GetText("Event", 1006),
                BTN_TYPE.CLOSE,
                null,
                new BtnOption("閉じる", BtnOption.BTNTAG.BACK, OnBack)
            );
        }
        else
        {
            //ドラマ一覧へ
            page.SetAnimState(LivePageController.ANIM_PARAM.ONLY_BACKGROUND);
            // The drama page gets dramaApiData itself, so unlocks it records are visible there.
            Syrobex.PageManager.AddOpen("EVENT_DRAMA", false, this.userSugorokuData.eventId, dramaApiData);
        }
    }
    #endregion


    //ダイス振る
    void OnButtonPlayDice()
    {
        // The throw runs only through the stamina-shortage check, using the master dice cost.
        LiveBoostManager.CheckLiveApShortage(delegate() {
         
            ShakeDice();

        },Cache.mst.diceAp);
        
        
    }

    //アイテム一覧+選択
    void OnButtonItem()
    {
        // Lists the user's items for this event, and choosing one calls OnButtonUseItem.
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/ItemListModal"), true, delegate (ModalController modal)
        {
            ItemListModalController itemListModal = modal as ItemListModalController;
            if (null != itemListModal)
            {
                itemListModal.title = "アイテム一覧";
                itemListModal.SetData(Cache.user.GetEventItemList(userSugorokuData.eventId), "所持アイテムがありません。", OnButtonUseItem);
                itemListDialog = itemListModal;
            }
        });
    }

    void OnButtonUseItem(OtherItemListView view)
    {
        // The list is closed before the stamina check, so it is gone even when the throw does not
        // go ahead.
        ContentsBehaviour<ModalMonoManager>.Instance.HideModal(itemListDialog);

        LiveBoostManager.CheckLiveApShortage(delegate () {

            // A positive item id adds item_id to the dice request.
            this.ShakeDice(view.itemId);

        }, Cache.mst.diceAp);
        
        
    }

    //ライブ開始
    public void OnButtonLive()
    {
        //リザルト・ゲーム画面と重複した処理を呼び出したので存在しない楽曲からProcess解除できないため
        if (isProcess)
            return;

        // Outside the session the message leads back through OnBack.
        if (this.mstEventData == null || this.mstEventData.inSession == false)
        {
            //途中参加不可能
            ModalMonoManager.OpenMessageModal(
                string.Empty,
                AppTextData.GetText("Event", 1006),
                BTN_TYPE.CLOSE,
                null,
                new BtnOption("閉じる", BtnOption.BTNTAG.BACK, OnBack)
            );
            return;
        }
        
        // In session but past the live period, closing the message reopens the top page through
        // NewOpen.
        if(this.mstEventData == null || this.mstEventData.isEventLiveActive == false)
        {
            ModalMonoManager.OpenMessageModal(
                string.Empty,
                AppTextData.GetText("Event", 1006),
                BTN_TYPE.CLOSE,
                null,
                new BtnOption("閉じる", BtnOption.BTNTAG.BACK, NewOpen)
            );
            return;
        }

        // The lock is taken before the final confirm page opens, which blocks further throws and
        // live starts.
        ProcessIncrement();

        // Uses userLiveData from MusicSelectEnd or OnSelectLive together with the spot, event and
        // sugoroku data.
        Syrobex.PageManager.AddOpen("SUGOROKU_FINAL_CONFILM", false, userLiveData.mstLive, userLiveData, selectSpotData, this.mstEventData, this.panelDispOpt.panelName, userSugorokuData);
    }

    //ライブの選択
    void OnSelectLive(UserLiveData userLive)
    {
        // A null selection is ignored, and the previous live stays selected.
        if (userLive == null)
            return;

        userLiveData = userLive;

        // The difficulty is taken from the live's master data and saved below as the next default.
        selectedDifficulty = userLive.mstLive.difficulty;
        //楽曲情報更新
        page.SetLiveInfo(userLive, null, false);

        //ミッションデータの反映
        page.UpdateMission(userLiveData.liveId, userSugorokuData.missionType, userSugorokuData.isMission);

        // Persisted as an int, which MusicSelectEnd casts back when it picks the initial
        // difficulty.
        AppKvsManager.user.sugorokuLastSelectLiveDifficulty = (int)selectedDifficulty;
    }

    //楽曲情報の遷移
    public void OnMusicInfoButton()
    {
        // Does nothing while the page's music info check returns true.
        if (page.CheckMusicInfoState())
        {
            return;
        }

        // The transition direction follows the state before the flip: from main it hides,
        // otherwise it shows.
        if (isMain)
            openTransitioner.SetMoveUnActive(null, false);
        else
            openTransitioner.SetMoveActive(null, false);

        // Flipped after the transition starts, so the branch below reads the new state.
        isMain = !isMain;

        if (null != musicInfoView)
        {
            // The detail view is refreshed with selectMusicData on both open and close.
            musicInfoView.Init(selectMusicData, null);
        }
        if (null != page)
        {
            if (isMain)
            {
                page.SetAnimState(LivePageController.ANIM_PARAM.MUSIC_SELECT);
                page.HideMusicInfo();
            }
            else
            {
                page.SetAnimState(LivePageController.ANIM_PARAM.NONE);
                page.ShowMusicInfo();
            }
        }
    }
    #endregion


    #region 通信・データ
    /// <summary>
    /// After this runs getItemList is never null; missing keys just leave fewer entries.
    /// </summary>
    void ConvertGetItemList(AppData action)
    {
        //item_idをもとに、アイテム画像データを取得する
        //表示用データ作成（アイテムIDはkvsで操作しているのでサーバー取得分は[""]のみ取得）
        this.getItemList = new List<GetItemData>();
        // Plain item grants come first, then every item of every lap reward entry, so 2 items plus
        // lap rewards of 1 and 3 give 6 entries.
        if (action.ContainsKey("get_items") && action["get_items"].ContainsKey("item"))
        {
            foreach (AppData data in action["get_items"]["item"].getArray)
            {
                this.getItemList.Add(new GetItemData(data));
            }
        }
        if(action.ContainsKey("reward") && action["reward"].ContainsKey("event_sugoroku_lap"))
        {
            AppData lap = action["reward"]["event_sugoroku_lap"];
            foreach (AppData data in lap.getArray)
            {
                if(data.ContainsKey("item"))
                { 
                    foreach (AppData itemdata in data["item"].getArray)
                    {
                        this.getItemList.Add(new GetItemData(itemdata));
                    }
                }
            }
        }
    }

    void ResponseErrorCommon(ServerAccess access, AppData data)
    {
        // Any common error shows a cancel-type modal whose close leaves the panel through OnBack.
        Access.ErrorModalTypeCancel(access, OnBack);
    }

    #region トップ
    public void ResponseSuccessTop(ServerAccess access, AppData data)
    {
        AppData action = data["action"];

        //ユーザーイベントデータ反映
        int eventId = 0;
        bool isInit = false;
        if (action.ContainsKey("event_user_data"))
        {
            // Without event_user_data the event id stays 0 and the initialized flag false, so the
            // caches are read with id 0.
            eventId = (int)action["event_user_data"]["event_id"];
            isInit = (bool)action["event_user_data"]["is_initialized"];
        }

        //スゴロクユーザー情報
        if (action.ContainsKey("sugoroku_data"))
        {
            // The user cache is updated before it is read back into userSugorokuData below.
            Cache.user.UpdateUserSugorokuData(action["sugoroku_data"]);
        }

        //スゴロクユーザー情報
        this.userSugorokuData = Cache.user.GetSugorokuData(eventId);
        // The server's initialized flag overwrites the cached one.
        this.userSugorokuData.isInitialized = isInit;

        //開放済みドラマ情報の更新
        if (action.ContainsKey("released_story"))
        {
            this.dramaApiData.UpdateReleasedDramaData(action["released_story"]);
        }

        //話情報
        this.getStoryList = null;
        if (action.ContainsKey("get_main_story_ids"))
        {
            this.getStoryList = new List<int>();
            foreach (AppData storyData in action["get_main_story_ids"].getArray)
            {
                this.getStoryList.Add((int)storyData);
            }
        }

        Cache.user.UpdateUserEventData(action);

        //所持アイテム
        if (action.ContainsKey("event_item"))
        {
            Cache.user.UpdateEventItem(action["event_item"]);
        }

        //ボーナスアイテムリストを拾っておく
        ConvertGetItemList(action);


        //今日サイコロを回しているかどうか
        MstEventSugorokuData mstEventSugorokuData = Cache.mst.GetSugorokuData(eventId);
        // The dice root is shown only when isDice is set, and WillAppearCore decides again later.
        if (userSugorokuData.isDice)
        {
            //サイコロを回していればダイス表示
            gmoDice.SafeActive(true);
        }
        else
        {
            gmoDice.SafeActive(false);
        }
        //選択している楽曲のスポットデータ
        SetLiveSpot(mstEventSugorokuData.spotId);

        //ヘッダーの更新
        if (null == header)
        {
            //保持していない場合はとってくる
            AppScene scene = AppSceneManager.CurrentScene<AppScene>();
            if (null != scene)
                header = scene.headerCtrl;
        }
        // The header is refreshed with the user parameters from the cache.
        if(null != header)
            header.UpdateHeader(Cache.user.param);

        //イベントユーザーデータ取得・初期化していないなら
        UserEventData userEventData = Cache.user.GetUserEventData(eventId);
        // An uninitialized event is initialized first, and preparation resumes only in that
        // request's success callback.
        if (null != userEventData && !userEventData.isInitialized)
        {
            IDictionary<object, object> request = new Dictionary<object, object>{
                { "event_id", eventId },
            };
            RequestApiAccess("event/init", request, delegate (ServerAccess _access, AppData _data) {

                base.ViewActionPrep();
            });
        }
        else
        {
            //表記、ダイスアイコンの更新
            base.ViewActionPrep();
        }
    }

    void ResponseErrorTop(ServerAccess access, AppData data)
    {
        Access.ErrorModalTypeCancel(access, delegate ()
        {
            // Only sets isError after the error modal closes; the preparation is not resumed.
            isError = true;
        });
    }
    #endregion

    #region ダイス
    public void ResponseSuccessDice(ServerAccess access, AppData data)
    {
        AppData action = data["action"];

        //スゴロクユーザー情報
        if (action.ContainsKey("sugoroku_data"))
        {
            Cache.user.UpdateUserSugorokuData(action["sugoroku_data"]);
        }

        List<int> diceList = null;

        // dice_array may be an array or a single value, so [3,5] gives {3,5} and a plain 4 gives
        // {4}.
        if (action.ContainsKey("dice_array"))
        {
            if (action["dice_array"].isArray)
            {
                int diceCount = (int)action["dice_array"].Count;

                diceList = new List<int>(diceCount);
                foreach (AppData data_array in action["dice_array"].getArray)
                {
                    diceList.Add((int)data_array);
                }
            }
            else
            {
                diceList = new List<int>();
                diceList.Add((int)action["dice_array"]);
            }
        }

        //ユーザーデータ更新
        if (action.ContainsKey("event_item"))
        {
            Cache.user.UpdateEventItem(action["event_item"]);
        }

        //ボーナスアイテムリストを拾っておく
        ConvertGetItemList(action);

        //ダイス消費アイテムの表示更新
        SetConsumeDiceResource();

        //話情報
        this.getStoryList = null;
        // Story ids unlocked by this throw are kept for CheckEventDrama after the goal.
        if (action.ContainsKey("get_main_story_ids"))
        {
            this.getStoryList = new List<int>();
            foreach (AppData storyData in action["get_main_story_ids"].getArray)
            {
                this.getStoryList.Add((int)storyData);
            }
        }


        // The dice animation gets the values and calls ResultPlayDice when it finishes.
        page.dice.ShakeDice(diceList.ToArray(), ResultPlayDice);
    }
    //イベント曲一覧を再取得したときに呼ばれてたやつ　→　mapcontrollerでマップ回転前に取得してる
    public void ResponseSuccessMusicTop(ServerAccess access, AppData data)
    {
        // Only resumes the base preparation; no data is read from the response.
        base.ViewActionPrep();
    }
    #endregion
    #endregion

    #region マップ関連処理
    /// <summary>
    /// Starts a new lap after Reset, and the controls come back only after the lap update and the
    /// start effect finish.
    /// </summary>
    bool MapStart()
    {
        // Falls back to lap 1 when no sugoroku data exists.
        int lap = userSugorokuData != null ? userSugorokuData.lap : 1;
        page.map.UpdateLap(lap, () =>
        {
            sugorokuPanelEffectController.StartEffectTrigger(userSugorokuData.lap, () =>
            {
                //ボタンアクティブ状態の切り替え
                gmoDice.SafeActive(true);
                gmoMenu.SafeActive(true);
                // Uses header directly, so the header must already be cached by this point.
                header.gameObject.SafeActive(true);
                header.UpdateHeader(panelTitle, AppDefine.HEADER_TYPE.LONG, isBack);
                isActiveHeader = true;
                page.map.EnableScroll();
            });
        });

        // User info and drama labels refresh at once, without waiting for the effect.
        UpdateUserInfo();
        this.UpdateDramaButton();

        //初期位置へ
        page.piece.TurnRight();
        // The piece is turned right and wiped back to the start position.
        page.piece.Wipe();
        return false;
    }

    void MapGoal()
    {
        // Scrolling and all controls are turned off for the goal sequence, and the header object
        // is hidden too.
        page.map.DisableScroll(false);
        gmoMenu.SafeActive(false);
        gmoDice.SafeActive(false);
        page.ActiveLiveObject(false);
        gmoCoverRoot.SafeActive(false);
        isActiveHeader = false;
        header.gameObject.SafeActive(false);
        //ピースを移動 → ゴールアニメ表示
        if (page.map.remnant < 0)
        {
            //リマインダが残っていなければなり移動
            PlayEffectGoal();
        }
        else
        {
            //一応ダミーで動かす
            page.map.Move(1, PlayEffectGoal);
        }
    }

    bool PlayEffectGoal()
    {
        int lap = userSugorokuData != null ? userSugorokuData.lap : 1;
        // The start object is updated with the current lap, while the goal effect gets the
        // finished lap, for example lap 3 gives 2.
        page.piece.Goal();
        page.map.UpdateStartObject(lap);
        // CheckEventDrama runs when the goal effect finishes.
        sugorokuPanelEffectController.GoalEffectTrigger(lap - 1, CheckEventDrama);

        //BGM再生
        AppAudioManager.Instance.PlayBgm(1001, null, Cache.CACHE_TYPE.SCENE);

        // Returns false, as the move callback would.
        return false;
    }

    //エピソードチェック
    void CheckEventDrama()
    {
        MstMainStoryData mstMainStoryData = null;
        // As on first open, only the first unlocked story id is played.
        if (this.getStoryList != null && 0 < this.getStoryList.Count)
        {
            mstMainStoryData = Cache.mst.GetMainStoryData(this.getStoryList[0]);
        }
        //ADVの形式を整えて再生
        if (mstMainStoryData != null)
        {
            this.isPlayAdv = true;

            if (this.page != null)
                page.DisplayUserEvent(false);

            AppAudioManager.Instance.StopSe();
            // CheckGetItem is the completion callback, so the lap rewards follow the story.
            this.advPlayer.PlayMainStory(mstMainStoryData, AppDefine.TITLE_TYPE.EVENT, null, CheckGetItem, null, true, false);
        }
        else
        {
            CheckGetItem();
        }
    }

    //アイテムチェック
    void CheckGetItem(AppData data = null)
    {
        // Restores the panel BGM and clears isPlayAdv, whether or not a story played.
        base.PlayBGM();

        this.isPlayAdv = false;

        // Story playback data can carry drama unlocks, and these are applied before the button is
        // redrawn.
        if (data != null && data["action"].ContainsKey("main_story_info"))
        {
            this.dramaApiData.UpdateReleasedDramaData(data["action"]["main_story_info"]);
            this.UpdateDramaButton();
        }

        //アイテム獲得
        if (null != this.getItemList && 0 < this.getItemList.Count)
        {
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/GetItemListModal"), true, delegate (ModalController modal)
            {
                GetItemListModalController getItemListModal = modal as GetItemListModalController;
                if (null != getItemListModal)
                {
                    // After the goal, the same list is shown as lap rewards, and closing it resets
                    // the map.
                    getItemListModal.title = "周回報酬を受け取りました！";
                    getItemListModal.SetData(getItemList, () =>
                    {
                        Reset();
                    }, false);
                }
            });
        }
        else
        {
            // With no rewards the map resets at once.
            Reset();
        }
    }

    //マップだけ再度表示しなおし
    void Reset()
    {
        // The page goes back to background only, the piece turns left and the map reset continues
        // in MapStart.
        page.SetAnimState(LivePageController.ANIM_PARAM.ONLY_BACKGROUND);
        page.ActiveLiveObject(false);
        page.piece.TurnLeft();
        page.map.Reset(MapStart);
    }
    #endregion

    #region その他
    public void NewOpen()
    {
        //新しく開く前に切り離しておく
        page.piece.Attach(page.transform);
        // Marks this panel for destruction before the top page opens fresh.
        isDestory = true;
        Syrobex.PageManager.NewOpen("SUGOROKU_TOP");
    }
    #endregion
}
