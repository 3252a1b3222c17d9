/*
 * Drives the unit-selection screen shown before a live: it builds a sorted carousel of the
 * player's units, keeps the centered unit's name, parameters, center skill and event bonus cards
 * in sync with the carousel, and configures boost and auto-play controls from the live, spot and
 * event passed as panel arguments. The panel lifecycle runs Prep, then Instantiate, then
 * WillApper; each step relies on state set by the one before, such as the sorted unit list and the
 * first selected unit. Pressing play runs a chain of checks, resource download and an AP-shortage
 * check before a start API request. The response is then turned into stage info for MusicInterface
 * and the music game is launched. A tutorial path reuses the same lifecycle but rebinds the play
 * button to a calibration flow. The startPlaying flag blocks input and Update once a start is
 * under way.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LiveUnitSelectPanelController : PanelController, ITutorial
{
    #region INSPECTOR
    public CenterOnChild centerOnChild;
    public DataViewListScrollComponent dataViewList;
    public UnitParamDataView unitParamDataView;

    [SerializeField][DisplayName("LIVE")]                           private ButtonComponent playButton;
    [SerializeField][DisplayName("オプション")]                     private ButtonComponent optionButton;
    [SerializeField][DisplayName("ランキング")]                     private ButtonComponent rankingButton;
    [SerializeField][DisplayName("ミッション")]                     private ButtonComponent missionButton;
    [SerializeField][DisplayName("ユニット名")]                     private Text txtUnitName;
    [SerializeField][DisplayName("ページ番号")]                     private Text txtPageNo;
    // センタースキル
    [SerializeField][DisplayName("センタースキルボタン")]                private ButtonComponent btnCenterSkillButton;
    [SerializeField][DisplayName("センタースキル名")]                private Text txtCenterSkillName;
    [SerializeField][DisplayName("センタースキル効果")]               private Text txtCenterSkillEffect;
    [SerializeField][DisplayName("センタースキル背景")]              private Image imgCenterSkillBg;
    // カード特効表示
    [SerializeField][DisplayName("イベント特効表示")]               private SpecificListSwitcingView specificListView;
    [SerializeField][DisplayName("イベント特効ボタン")]             private ButtonComponent specificButton;
    // ブーストアイテム/ボタン
    [SerializeField][DisplayName("ブーストグループ")]                private GameObject gmoBoostGroup;
    [SerializeField][DisplayName("ブースト背景")]                private GameObject gmoBoostBg;
    [SerializeField][DisplayName("ブースト対象イメージ")]            private GameImageView imgBoostTarget;
    [SerializeField][DisplayName("ブーストボタン")]                private ButtonComponent boostButton;
    [SerializeField][DisplayName("ブースト倍数")]                  private Text txtBoostNum;
    // オートプレイ
    [SerializeField][DisplayName("オートプレイでの表示物")]       private GameObject[] autoPlayItemList;
    [SerializeField][DisplayName("オートプレイヘルプボタン")]     private ButtonComponent autoPlayHelpButton;
    [SerializeField][DisplayName("オートプレイボタン")]            private ButtonComponent autoPlayButton;
    [SerializeField][DisplayName("オートプレイグレーアウトボタン")] private ButtonComponent autoPlayGrayButton;
    [SerializeField][DisplayName("所持チケットアイコン")]         private GameImageView imgHaveAutoPlayTicketIcon;
    [SerializeField][DisplayName("所持チケット枚数")]              private Text txtAutoPlayTicketNum;
    [SerializeField][DisplayName("チケットアイコン")]              private Image imgAutoPlayTicketIcon;
    // 期限付きアイテム表示場所
    [SerializeField][DisplayName("期限付きアイテムビュー")] private ScheduleItemView scheduleItemView;
    #endregion

    /// <summary>
    /// Disables the base panel's fade on back transitions for this panel.
    /// </summary>
    protected override bool backFadeTransition { get { return false; } }

    /// <summary>
    /// Static, so the return target survives the panel being rebuilt; it is only overwritten by a
    /// non-empty string argument and is cleared after OnBack uses it.
    /// </summary>
    private static string backPanelName = string.Empty;

    /// <summary>
    /// Maps unitId to the carousel view created for it; InitTopListView keeps the first view
    /// registered per id, and OnCardInfoChange walks it to refresh every view.
    /// </summary>
    private Dictionary<int, UnitDataView> dicUnitDataView = new Dictionary<int, UnitDataView>();
    /// <summary>
    /// Units eligible for selection, sorted by ascending unitId in ViewActionPrep; index i matches
    /// carousel position i, which Update relies on when centering.
    /// </summary>
    private List<UserUnitData> unitDataList               = new List<UserUnitData>();

    private UnitDataView centerUnitDataView;

    /// <summary>
    /// selectionUnitData follows the centered unit as the carousel moves, while sendUnitData is
    /// fixed at the moment play is pressed and used by the start request and SetMusicInterface.
    /// </summary>
    private UserUnitData selectionUnitData;
    private UserUnitData sendUnitData;

    /// <summary>
    /// Consumption multiplier sent as consume_times and compared with auto-play tickets; it is
    /// reset to 1 on each appearance and is never left below 1 by the clamping code.
    /// </summary>
    private int boostRate = 1;

    /// <summary>
    /// Chooses which of the two center positions supplies the displayed center skill;
    /// CenterSkillDataSetting may flip it when that position is empty.
    /// </summary>
    private bool isCenterSkillRight;
    private bool skipedFlg;
    /// <summary>
    /// Set once a start begins; Update, OnBack and most button handlers return early while it is
    /// true, and ViewActionWillApper clears it.
    /// </summary>
    private bool startPlaying;

    /// <summary>
    /// Events whose bonus cards the unit views can highlight; eventNum indexes into it with 0
    /// through Count as valid values.
    /// </summary>
    private List<MstEventData> specificTargetEventList = new List<MstEventData>();

    [SerializeField] private ObjectTransitioner transitioner;
    private UserLiveData  userliveData;
    private MstLiveData   liveData;
    private MstMapSpotData  spotData;
    private LiveBonusGroupApiData bonusApiData;
    private MstEventData   eventData;
    private UserSugorokuData userSugorokuData;
    private List<MstEventData> openingEventList;
    private MstEventData apBoostEvent;
    private int eventNum;

    #region TUTORIAL
    /// <summary>
    /// Each Tutorial* entry forwards to the matching lifecycle step so the tutorial system can
    /// drive this panel in the same order as normal display.
    /// </summary>
    public void TutorialViewActionPrep()
    {
        ViewActionPrep();
    }

    public void TutorialViewActionInstantiate()
    {
        ViewActionInstantiate();
    }

    public void TutorialViewActionWillApper()
    {
        ViewActionWillApper();
    }

    /// <summary>
    /// The tutorial sequence starts only after the panel has fully appeared, so the marker can copy
    /// the play button at its final position.
    /// </summary>
    public void TutorialViewActionDidApper()
    {
        ViewActionDidApper();
        PlayTutorialStep();
    }

    public void TutorialViewActionWillDisappear()
    {
        ViewActionWillDisappear();
    }

    private void PlayTutorialStep()
    {
        AppDebug.Log("NowTutorialStep="+TutorialManager.tutorialStep,"Develop");

        this.StartCoroutine(IPlayTutorialTutorialPlayButtonLiveUnitSelectText());
    }

    /// <summary>
    /// Shows the navigation messages in order, then finds the ButtonComponent on the marker's copy
    /// of the play button, falling back to its children when the copy root has none. The copy is
    /// moved to the top of its siblings and rebound to OnTutorialCalibration only after the last
    /// message, so it cannot be pressed early.
    /// </summary>
    private System.Collections.IEnumerator IPlayTutorialTutorialPlayButtonLiveUnitSelectText()
    {
        //Navigationの表示
        TutorialManager.Instance.ShowShadow(TutorialManager.SHADOW_TYPE.WHITE);
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 5201), new Vector2(0.7f, 0.15f)));

        //プレイボタン
        GameObject copy = TutorialManager.Instance.ShowMarker(playButton, TutorialManager.MARKER_TYPE.DOWNER_ARROW, 80, true);
        var button = copy.GetComponent<ButtonComponent>();
        if(button == null){
            button = copy.transform.GetComponentInChildren<ButtonComponent>();
        }
        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 6001), new Vector2(0.9f, 0.4f)));
        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 6002), new Vector2(0.9f, 0.4f)));
        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 6101), new Vector2(0.9f, 0.4f)));

        button.transform.SetAsLastSibling();
        button.SetBtnInit(OnTutorialCalibration,true);
    }

    private void OnTutorialPlayButton()
    {
        TutorialManager.Instance.HideCover(true);
        TutorialManager.Instance.HideNavigation(true);
        TutorialStartApi(TuotorialSuccessedPlayApi);
    }

    /// <summary>
    /// Uses the unit under the carousel center rather than selectionUnitData. When tutorialStep is
    /// above 54, a previously cached live start response is reused if it has entries and is passed
    /// straight to OnSuccessedPlayApi rather than to the supplied callback; otherwise live/start is
    /// requested. At or below 54, the step is recorded with tutorial/step/done, which receives the
    /// same live and unit ids.
    /// </summary>
    private void TutorialStartApi(System.Action<ServerAccess, AppData> succesedAction)
    {
        // カードアドレス取得
        UnitDataView unitView = centerOnChild.centeredObject.transform.FindInChild<UnitDataView>();
        sendUnitData = unitView.unitData;
        if(TutorialManager.tutorialStep>54) {
            var data = AppKvsManager.user.livePrepareData;
            if(data.Count != null && (data.Count??0) >0){
                this.OnSuccessedPlayApi(null, AppKvsManager.user.livePrepareData);

            } else {
                IDictionary<object, object> options = new Dictionary<object, object>()
                {
                    { "live_id", liveData.liveId},
                    { "unit_id", unitView.unitData.unitId},
                };
                this.RequestApiAccess("live/start", options, succesedAction);
            }
        } else {
            // チュートリアルデータに登録する
            IDictionary<object, object> options = new Dictionary<object, object>()
            {
                { "live_id", liveData.liveId},
                { "unit_id", unitView.unitData.unitId},
                { "step_no", 54}
            };
            this.RequestApiAccess("tutorial/step/done", options, succesedAction);
        }
    }

    /// <summary>
    /// Caches the start response in the user store so a later TutorialStartApi call past step 54
    /// can reuse it without another request.
    /// </summary>
    private void TuotorialSuccessedPlayApi(ServerAccess access, AppData appData)
    {
        AppKvsManager.user.livePrepareData = appData;
        OnSuccessedPlayApi(access, appData);
    }

    /// <summary>
    /// Hides the tutorial cover and navigation before the request so they do not overlay the
    /// calibration that follows.
    /// </summary>
    private void OnTutorialCalibration()
    {
        TutorialManager.Instance.HideCover(true);
        TutorialManager.Instance.HideNavigation(true);
        TutorialStartApi(OnSuccessedTutorialCaribrationApi);
    }

    /// <summary>
    /// Stage info must be set from the response before calibration runs; the calibration is then
    /// executed with "Main" and the final-confirmation panel name as its targets and a LIVE stage
    /// type.
    /// </summary>
    private void OnSuccessedTutorialCaribrationApi(ServerAccess access, AppData appData)
    {
        this.SetMusicInterface(appData);

        // キャリブレーション実行
        AppUtility.Load<PlayCalibration>("Prefabs/Live/Parts/TutorialCaribrationData",(PlayCalibration caribration) =>
        {
            caribration.ExecCalibration("Main","LIVE_FINAL_CONFIRMATION",string.Empty, OtoStageConf.STAGE_TYPE.LIVE);
        }, Cache.CACHE_TYPE.PANEL);
    }

    private System.Collections.IEnumerator IPlayAfterCariration()
    {
        TutorialManager.Instance.ShowShadow(TutorialManager.SHADOW_TYPE.WHITE);
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 6131), new Vector2(0.7f, 0.15f)));
    }
    #endregion


    /// <summary>
    /// Returns 0 when the user has no auto-play ticket record, so callers can compare it with
    /// boostRate without a null check.
    /// </summary>
    private int autoPlayTicketCnt
    {
        get
        {
            var itemData = Cache.user.GetConsumableItem(AppDefine.AUTO_PLAY_TICKET);
            return (itemData != null) ? itemData.itemCount : 0;
        }
    }

    /// <summary>
    /// Carnival lives never allow auto-play. Without an event, or for an event that shows live
    /// missions and is not a growth event, the score mission must already be cleared, and a missing
    /// user live record counts as not cleared. For an event that hides missions or is a growth
    /// event, auto-play is allowed with no clearance.
    /// </summary>
    private bool isAutoPlayableLive
    {
        get
        {
            // カーニバル曲には、オートプレイ解放無し
            if(liveData.isCarnivalMode) {
                return false;
            }

            // イベント対象なのに、ミッション達成出来なければ、解放不可
            var isAutoPlayableEvent = true;
            if(eventData != null) {
                isAutoPlayableEvent = eventData.isDisplayLiveMission && eventData.eventType != AppDefine.EVENT_TYPE.GROWTH_EVENT;
            }

            if(isAutoPlayableEvent) {
                if(userliveData != null) {
                    return userliveData.clearedScoreMission;
                }
                return false;
            }

            // 達成結果不要である為
            return true;
        }
    }

    /// <summary>
    /// True when there is no event or the event does not spend event items, meaning the live spends
    /// AP and the schedule item view applies.
    /// </summary>
    private bool isConsumeAp
    {
        get
        {
            return (eventData == null || !eventData.isLiveConsumeEventItem);
        }
    }

    protected LivePageController _livePageCtrl = null;
    /// <summary>
    /// Looks up the current LivePageController lazily and caches it; while the current page is of
    /// another type it stays null and the lookup is retried on the next access, so callers check
    /// for null.
    /// </summary>
    protected LivePageController livePageCtrl
    {
        get
        {
            if (null == _livePageCtrl)
            {
                _livePageCtrl = Syrobex.PageManager.GetCurrentPage<LivePageController>();
            }

            return _livePageCtrl;
        }
    }

    #region UNITY
    /// <summary>
    /// Binds fixed handlers once. The mission button is bound later in ViewActionWillApper because
    /// its handler depends on the event type.
    /// </summary>
    void Awake()
    {
        playButton.SetBtnInit(OnPushPlayButton, true);
        optionButton.SetBtnInit(OnPushOptionButton,true);
        rankingButton.SetBtnInit(OnPushRankingButton,true);
        specificButton.SetBtnInit(OnCardInfoChange,true);
        boostButton.SetBtnInit(OpenApBoostSelectModal,true);
        autoPlayHelpButton.SetBtnInit(OnAutoPlayHelp,true);
        autoPlayButton.SetBtnInit(OnAutoPlay,true);
        autoPlayGrayButton.SetBtnInit(OnAutoPlayGray,true);
    }

    /// <summary>
    /// Runs the initial centering once per isReady cycle: it prefers the unit from the previous
    /// play and otherwise the main unit. If neither is in unitDataList, isReady is still set and
    /// the carousel keeps its default position.
    /// </summary>
    protected override void Update()
    {
        if(startPlaying)
        {
            return;
        }
        base.Update();

        if (!isReady && null != centerOnChild)
        {
            int unitId = (MusicInterface.prevPlayedUnitId > 0) ? MusicInterface.prevPlayedUnitId : Cache.user.param.mainUnitId;

            for (int i = 0, count = unitDataList.Count; i < count; ++i)
            {
                UserUnitData unit = unitDataList[i];
                if (unit != null && unit.unitId == unitId)
                {
                    centerOnChild.CenterOn(i, false);
                    break;
                }
            }

            isReady = true;
        }
    }
    #endregion

    #region PRIVATE INTERFACE
    /// <summary>
    /// The unit list and center callback are rebuilt only on first display, so returning from a
    /// sub-page keeps the existing list and views.
    /// </summary>
    protected override void ViewActionPrep()
    {
        if (!displayed)
        {
            dicUnitDataView.Clear();
            unitDataList.Clear();
            selectionUnitData = null;
            foreach(var unitData in Cache.user.unit.Values)
            {
                // Units with ids at or above UNIT_ID_MELTANIALAND_BASE are left out of this list.
                if (unitData.unitId < AppDefine.UNIT_ID_MELTANIALAND_BASE)
                {
                    unitDataList.Add(unitData);
                }
            }
            // Ascending by unitId, e.g. ids 5, 2, 9 become 2, 5, 9, so index 0 holds the lowest
            // id.
            unitDataList.Sort((a, b) => { return a.unitId - b.unitId; });

            // センターの変更アクション
            centerOnChild.centerChangedAction = OnChangeCenter;

            btnCenterSkillButton.BtnInit(OnCenterSkillButton);
        }

        // An empty or missing string argument leaves the previously stored return panel in place.
        string argBackPanelName = this.GetArgument<string>();
        if (!string.IsNullOrEmpty(argBackPanelName))
        {
            backPanelName = argBackPanelName;
        }

        base.ViewActionPrep();
    }

    /// <summary>
    /// On first build the lowest-id unit is selected, which requires unitDataList to be non-empty.
    /// Later builds keep whichever unit was centered.
    /// </summary>
    protected override void ViewActionInstantiate()
    {
        if (null == centerUnitDataView)
        {
            // 最初は上位の隊長
            selectionUnitData = unitDataList[0];
        }
        else
        {
            // お気に入り登録のみ遷移するケースがあるので、センターを再設定
            selectionUnitData = centerUnitDataView.unitData;
        }

        txtUnitName.SetLabel(selectionUnitData.unitName);
        // Displays the unit id over the list count, e.g. unitId 3 with 5 units gives "3/5".
        txtPageNo.SetLabel(string.Format("{0}/{1}", selectionUnitData.unitId, unitDataList.Count));

        // InitTopListView runs for each created view and performs the first SetCenterUnitDataView
        // for the selected unit.
        dataViewList.InitData(unitDataList, "Prefabs/Card/UnitDataView", InitTopListView);
        this.ViewInstantiated();
    }

    protected override void ViewActionWillApper()
    {
        // The animation state is applied two frames later, after the page controller has settled.
        this.CallbackWaitForFrame(()=>{
            if (null != livePageCtrl) {
                livePageCtrl.SetAnimState(LivePageController.ANIM_PARAM.UNIT_SELECT);
            }
        }, 2);

        // Arguments are read only on first display; later appearances, such as returns from card
        // pages, keep the stored live, spot and event.
        if (!displayed)
        {
            userliveData = this.GetArgument<UserLiveData>();
            spotData = this.GetArgument<MstMapSpotData>();
            eventData = this.GetArgument<MstEventData>();
            userSugorokuData = this.GetArgument<UserSugorokuData>();
            if (userliveData != null) {
                liveData = userliveData.mstLive;
            }
        }

        if(transitioner != null)
        {
            transitioner.SetMoveActive();
        }

        if( null != livePageCtrl)
        {
            livePageCtrl.DispChangeLiveInfo(true);
            livePageCtrl.DispChangeSpotInfo(true);

            livePageCtrl.SetSpotInfo(spotData);
            livePageCtrl.SetLiveInfo(userliveData, eventData);

            if(liveData != null && livePageCtrl.playingBgmId != liveData.musicId){
                livePageCtrl.ChangeBgm(liveData.music);
            }
        }

        InitAutoPlayItems();

        // Boost UI starts hidden and the button disabled; the branches below turn it back on only
        // when a boost applies.
        gmoBoostGroup.SafeActive(false);
        gmoBoostBg.SafeActive(false);
        if (null != boostButton)
        {
            boostButton.Disable();
        }

        boostRate = 1;
        System.Action resultRule = OnMissionButton;

        // An event that spends event items shows the boost group with the saved event-item rate
        // while the button stays disabled. An AP-boost event becomes apBoostEvent. Ranking and
        // mission buttons are disabled if the event hides them, and growth events switch the
        // mission handler to the stage mission modal.
        if (eventData != null) {
            if (eventData.isLiveConsumeEventItem) {
                gmoBoostGroup.SafeActive(true);
                gmoBoostBg.SafeActive(true);
                boostRate = Cache.kvsLocal.LiveEventItemBoost;
                txtBoostNum.SetLabel(boostRate);
                var path = string.Format(DEFINE_FILE.EVENT.EVENT_ITEM_PATH_FORMAT, eventData.eventId);
                imgBoostTarget.LoadImageName(path);
            } else if(eventData.isUseApBoost) {
                apBoostEvent = eventData;
            }
            if (null != rankingButton && !eventData.isDisplayLiveRanking) {
                rankingButton.Disable();
            }
            if (null != missionButton && !eventData.isDisplayLiveMission) {
                missionButton.Disable();
            }
            if(eventData.eventType == AppDefine.EVENT_TYPE.GROWTH_EVENT) {
                resultRule = OnMissionButtonStage;
            }
        } else if (Cache.mst.isBoostableAp) {
            openingEventList = Cache.mst.GetStartEventList(AppDefine.EVENT_TYPE.NONE);
            foreach(var ev in openingEventList) {
                if (ev.isEventLiveActive && ev.isLiveConsumeEventItem) {
                    apBoostEvent = ev;
                    break;
                }
            }
        }

        if (apBoostEvent != null) {
            gmoBoostGroup.SafeActive(true);
            gmoBoostBg.SafeActive(true);

            if (null != boostButton) {
                boostButton.Enable();
            }

            // The saved AP boost is capped by current AP plus live tickets and floored at 1, e.g.
            // saved 5 with 2 AP and 1 ticket gives 3, and 0 AP with 0 tickets gives 1.
            boostRate = Cache.kvsLocal.LiveApBoost;

            var calcAp = Cache.user.param.nowActionPt + Cache.user.currentLiveTicketCount;
            if (boostRate > calcAp)
            {
                boostRate = calcAp;
            }

            if(boostRate <= 1)
            {
                boostRate = 1;
            }
            txtBoostNum.SetLabel(boostRate);
            gmoBoostGroup.SafeActive(true);
            gmoBoostBg.SafeActive(true);
        }

        // Sugoroku events skip the schedule item view, and so do lives that spend event items.
        var isSugoroku = (eventData != null && eventData.eventType == AppDefine.EVENT_TYPE.SUGOROKU_EVENT);//双六はイベントパネルに置き換わり
        if (null != scheduleItemView && isConsumeAp && !isSugoroku)
        {
            scheduleItemView.InitView(Cache.user.currentLiveTicket, boostRate, (MusicOptionData.isAutoPlayMode && isAutoPlayableLive));
        }

        missionButton.SetBtnInit(resultRule, true);

        // Rebuilt on each appearance so the highlight list holds only the current event, and the
        // highlight index restarts at 0.
        specificTargetEventList = new List<MstEventData>();
        if (eventData != null)
        {
            specificTargetEventList.Add(eventData);
        }
        eventNum = 0;
        SpecificDispCheck();

        // Cleared here so buttons and Update work again after returning to this panel.
        startPlaying = false;

        base.ViewActionWillApper();
    }

    /// <summary>
    /// The base completion callback runs after the transitioner finishes moving out, or immediately
    /// when there is no transitioner.
    /// </summary>
    protected override void ViewActionWillDisappear()
    {
        if (transitioner != null)
        {
            transitioner.SetMoveUnActive(this.ViewDidApper);
        }
        else
        {
            this.ViewDidApper();
        }
    }

    #region ANDROID BACK
    /// <summary>
    /// Ignored while a start is in progress. With a stored return panel, it goes back there passing
    /// live, user live, spot and event in that order, then clears the name so the next back uses
    /// the base behaviour.
    /// </summary>
    public override void OnBack()
    {
        if(startPlaying)
        {
            return;
        }

        if (string.IsNullOrEmpty(backPanelName))
        {
            base.OnBack();
        }
        else
        {
            Syrobex.PageManager.Back(backPanelName, args: new object[] { liveData, userliveData, spotData, eventData });
            backPanelName = string.Empty;
        }
    }
    #endregion
    #endregion
    #region EVENT HANDLER
    private void OnCenterSkillButton() 
    {
        // Toggles the preferred side; CenterSkillDataSetting may flip it back when the chosen side
        // has no card.
        isCenterSkillRight = !isCenterSkillRight;
        CenterSkillDataSetting();
    }
    private void OnChangeCenter(GameObject centerObj)
    {
        // Carousel callback: the UnitDataView is searched in the centered object's children, and
        // SetCenterUnitDataView ignores a null result or an unchanged unit.
        SetCenterUnitDataView(centerObj.GetComponentInChildren<UnitDataView>());
    }

    // オプション
    private void OnPushOptionButton()
    {
        if(startPlaying)
        {
            return;
        }

        // ライブ時の情報を取得
        if(eventData!=null)
        {
            // イベント曲の場合
            var missionType = (userSugorokuData != null) ? userSugorokuData.missionType : 0;
            MusicInterface.Instance.SetEventLiveStageInfo(string.Empty,eventData, userliveData, liveData, spotData, sendUnitData, null, null, missionType);
        }
        else
        {
            MusicInterface.Instance.SetLiveStageInfo(string.Empty,userliveData, liveData, spotData, sendUnitData, null, null);
        }
        
        // モーダル起動
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Live/LiveOptionModal"),true,(modal) =>
        {
            var optionModal = modal as LiveOptionModalController;
            if (optionModal != null)
            {
                // キャリブレーション情報設定
                var panelName = ContentsBehaviour<Syrobex.PageManager>.Instance.currentPanelCtrl.panelDispOpt.panelName;
                var backPanelName_ = this.GetArgument<string>();

                if (eventData != null && eventData.eventType == AppDefine.EVENT_TYPE.SUGOROKU_EVENT) {
                    panelName = "SUGOROKU_TOP";
                }

                // When the modal closes with isStop true, the live's BGM is restarted on the
                // current live page.
                optionModal.closeAction = (isStop)=>{
                    if(isStop) {
                        // BGM復帰
                        LivePageController page = Syrobex.PageManager.GetCurrentPage<LivePageController>();
                        page.ChangeBgm(liveData.music);
                    }
                };
                optionModal.SetCalivrationInfo(panelName, backPanelName_);
            }
        });
    }

    // ランキング
    private void OnPushRankingButton()
    {
        // Skipped while starting or while another modal is open, so modals do not stack.
        if(startPlaying || ModalMonoManager.IsExist)
        {
            return;
        }

        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Live/RankingModal"), true, modal =>
        {
            var rankingModal = modal as LiveRankingModalController;
            if (null != rankingModal)
            {
                rankingModal.SetData(userliveData.mstLive, livePageCtrl.userLiveDataList);
            }
        });
    }

    // ミッション
    private void OnMissionButton()
    {
        if(startPlaying || ModalMonoManager.IsExist)
        {
            return;
        }

        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Live/MissionModal"), true, modal =>
        {
            var missionModal = modal as MissionModalController;
            if (null != missionModal)
            {
                missionModal.SetData(livePageCtrl.userLiveDataList, userliveData.mstLive.difficulty);
            }
        });
    }

    // ミッション
    private void OnMissionButtonStage()
    {
        if(startPlaying || ModalMonoManager.IsExist)
        {
            return;
        }

        // Growth-event variant: the mission modal shows the stage currently selected in the user's
        // growth data for this event.
        ModalMonoManager.Open(new DisplayOption(EventStageMissionModalController.PREFAB_PATH), true, modal =>
        {
            var missionModal = modal as EventStageMissionModalController;
            if (null != missionModal)
            {
                var growthData = Cache.user.GetEventGrowthData(eventData.eventId);
                var stageNo    = growthData.selectStageNo;
                missionModal.SetData(stageNo,growthData);
            }
        }); 
    }

    // プレイ
    private void OnPushPlayButton()
    {
        // When the live ticket has items but isPast is set, the player must confirm before
        // CheckLiveCondition runs; otherwise it runs directly.
        var scheduleItemData = Cache.user.currentLiveTicket;
        if(scheduleItemData != null && scheduleItemData.itemCount > 0 && scheduleItemData.isPast){
            ShowOutOfTimeModal(CheckLiveCondition);
            return;
        }

        this.CheckLiveCondition();
    }

    private void ShowOutOfTimeModal(System.Action callback)
    {
        var btnCallbackOption = new BtnOption("はい", 1, callback);
        ModalMonoManager.OpenMessageModal(
            "確認",
            AppTextData.GetText("Live", 1034),
            BTN_TYPE.BOTH,
            btnCallbackOption,
            null);
    }

    /// <summary>
    /// Checks run in this order, each stopping on failure: no start or modal in progress, spot area
    /// displayable (otherwise an error that returns home), unit present with a center set, and
    /// enough auto-play tickets. For example, boostRate 3 with 2 tickets in auto-play mode shows
    /// the shortage modal.
    /// </summary>
    public void CheckLiveCondition()
    {
        if(startPlaying || ModalMonoManager.IsExist)
        {
            return;
        }

        if (spotData != null && !spotData.isDisplayableArea)
        {
            string errorText = AppTextData.GetText("Map", 6);
            ModalMonoManager.OpenMessageModal(
                string.Empty,
                errorText,
                BTN_TYPE.CLOSE,
                null,
                new BtnOption("閉じる", 1, () =>
                {
                    Syrobex.PageManager.NewOpen("HOME_TOP");
                })
            );
            return;
        }

        // 情報送信
        var unit = selectionUnitData;
        // Fixed here so later steps use this unit even if the carousel moves during download.
        sendUnitData = unit;

        if (unit == null || !unit.isCenterSeted)
        {
            string errorText = AppTextData.GetText("Live", 1010);
            ModalMonoManager.OpenMessageModal(
                string.Empty,
                errorText,
                BTN_TYPE.CLOSE,
                null,
                new BtnOption("閉じる", 1, null)
            );
            return;
        }

        if( MusicOptionData.isAutoPlayMode && autoPlayTicketCnt < boostRate) {
            DispShortageAutoTicket();
            return;
        }

        // After resources download, event lives set startPlaying, call LockInput(false), animate
        // out and then run ExecPlayButton, and a sugoroku page's piece starts its pose. Non-event
        // lives first pass through the AP shortage check, which is given ExecPlayButton as the
        // action to run.
        MusicInterface.Instance.DownloadResource(liveData, sendUnitData, spotData, () =>
        {
            if(eventData != null)
            {
                startPlaying = true;
                AppManager.LockInput(false);
                transitioner.SetMoveUnActive(ExecPlayButton);

                var page = Syrobex.PageManager.GetCurrentPage<SugorokuPageController>();
                
                if (null != page)
                {
                    page.piece.StartPose();
                }

                return;
            }

            LiveBoostManager.CheckLiveApShortage(
                ExecPlayButton, 
                liveData.consumeAp, 
                boostRate,
                apBoostEvent
                );
        },
        () =>
        {
        });
    }

    private void EventItemLuckModal()
    {
        ModalMonoManager.OpenMessageModal(
            string.Empty,
            AppTextData.GetText("Live", 1011),
            BTN_TYPE.BOTH,
            new BtnOption(AppTextData.GetText("Event", 1007), 1, () => {
                Syrobex.PageManager.Open("LIVE_MUSIC_SELECT");
            }),
            new BtnOption("閉じる", 1, null)
        );
    }

    /// <summary>
    /// Needs an AP boost source and no start in progress. After a rate is chosen in the modal, the
    /// shortage check uses the newly saved rate before DecideApBoost applies it.
    /// </summary>
    private void OpenApBoostSelectModal()
    {
        if(apBoostEvent == null)
        {
            return;
        }

        if(startPlaying)
        {
            return;
        }

        LiveBoostManager.OpenApBoostSelectModal(() =>
        {
            LiveBoostManager.CheckLiveApShortage(
                DecideApBoost,
                liveData.consumeAp,
                Cache.kvsLocal.LiveApBoost,
                apBoostEvent
            );
        }, apBoostEvent);
    }

    // 決定されたフォースアイテムの倍数からライブ消費AP再設定
    private void DecideApBoost()
    {
        // Same clamp as in ViewActionWillApper: e.g. saved 4 with 1 AP and 0 tickets gives 1, and
        // the result is never below 1.
        boostRate = Cache.kvsLocal.LiveApBoost;

        var calcAp = Cache.user.param.nowActionPt + Cache.user.currentLiveTicketCount;
        if (calcAp < boostRate)
        {
            boostRate = calcAp;
        }

        if (boostRate <= 1)
        {
            boostRate = 1;
        }

        txtBoostNum.SetLabel(boostRate);
        // Refreshes the schedule item view so it reflects the new multiplier and the current
        // auto-play state.
        if (null != scheduleItemView && isConsumeAp)
        {
            scheduleItemView.InitView(Cache.user.currentLiveTicket, boostRate, (MusicOptionData.isAutoPlayMode && isAutoPlayableLive));
        }
    }
    #endregion
    #region PRIVATE METHOD
    private void InitTopListView(PrefabBehaviour prefabComponent, object data)
    {
        var unitData = data as UserUnitData;
        var unitView = prefabComponent as UnitDataView;
        // Each view receives the select and detail handlers plus the current event list and
        // highlight index, so new views match the others.
        unitView.InitPruralDataView(unitData, CardSelect, CardDetail,specificTargetEventList,eventNum);
        unitView.ViewWillApper();

        // 各ユニットデータビューの保存
        if (!dicUnitDataView.ContainsKey(unitData.unitId))
        {
            dicUnitDataView.Add(unitData.unitId, unitView);
        }

        // センター位置にて初期背景特効演出を行う。
        if (selectionUnitData.unitId == unitData.unitId)
        {
            SetCenterUnitDataView(unitView,true);
        }
    }

    /// <summary>
    /// Unless forceUpdate is set, selecting the unit that is already selected does nothing;
    /// otherwise it refreshes parameters, center skill, name, page number and event bonus cards in
    /// that order.
    /// </summary>
    private void SetCenterUnitDataView(UnitDataView target, bool forceUpdate=false)
    {
        if (null == target)
        {
            return;
        }

        if(!forceUpdate)
        {
            if(selectionUnitData != null && selectionUnitData.unitId == target.unitData.unitId)
            {
                return;
            }
        }

        centerUnitDataView = target;
        selectionUnitData = centerUnitDataView.unitData;

        if (null != unitParamDataView)
        {
            unitParamDataView.UnitParamSetting(selectionUnitData);
        }

        CenterSkillDataSetting();
        txtUnitName.SetLabel(selectionUnitData.unitName);
        txtPageNo.SetLabel(string.Format("{0}/{1}", selectionUnitData.unitId, unitDataList.Count));

        SpecificDispCheck();
    }

    /// <summary>
    /// Both controls stay hidden unless the event has bonus card data. For each card of the
    /// selected unit, a card with several bonus entries contributes the first entry whose extra
    /// rarity matches the card's, or none if none matches, and a card with one entry contributes
    /// that entry. Every card is also added to unitCardData, whose Dictionary.Add throws if two
    /// cards share a cardId.
    /// </summary>
    private void SpecificDispCheck() {
        specificButton.SafeActive(false);
        specificListView.SafeActive(false);
        if (eventData != null) {
            var specificData = Cache.mst.GetEventSpecificCardData(eventData.eventId);
            if (specificData != null) {
                var resultList = new List<MstEventSpecificCard>();
                var unitCardData   = new Dictionary<int,UserCardData>();
                specificButton.SafeActive(true);
                specificListView.SafeActive(true);
                foreach(var card in selectionUnitData.unitCardData.Values) {
                    if (specificData.ContainsKey(card.cardId)) {
                        if(specificData[card.cardId].Count > 1) {
                            foreach(var specificItem in specificData[card.cardId]) {
                                if(specificItem.cardExtraRarity == card.extraRarity) {
                                    resultList.Add(specificItem);
                                    break;
                                }
                            }
                        } else {
                            resultList.Add(specificData[card.cardId][0]);
                        }
                    }
                    unitCardData.Add(card.cardId, card);
                }
                specificListView.InitEvnetSpesificList(resultList, unitCardData, (int)eventData.eventType);
            }
        }
    }


    private void InitAutoPlayItems()
    {
        // 一定条件下で、オートプレイ関連を見せない
        bool isDisp = (!TutorialManager.isTutorial && Cache.user.GetConsumableItem(AppDefine.AUTO_PLAY_TICKET) != null);

        foreach(var disp in autoPlayItemList)
        {
            disp.SafeActive(isDisp);
        }

        if(isDisp)
        {
            if (imgHaveAutoPlayTicketIcon != null)
            {
                imgHaveAutoPlayTicketIcon.LoadImageName(Cache.mst.GetItemData(AppDefine.AUTO_PLAY_TICKET).imageName);
            }

            if (txtAutoPlayTicketNum != null)
            {
                txtAutoPlayTicketNum.SetLabel(autoPlayTicketCnt);
            }

            // オートプレイ可能
            if(isAutoPlayableLive)
            {
                if (autoPlayButton != null)
                {
                    autoPlayButton.State = MusicOptionData.isAutoPlayMode;
                }
            }
            // オートプレイ不可
            else
            {
                MusicOptionData.isAutoPlayMode = false;

                if(autoPlayButton != null)
                {
                    autoPlayButton.SetRaycastTarget(false);
                    autoPlayButton.State = false;
                }
                autoPlayGrayButton.SafeActive(true);
            }
            UpdateTicketSetting();
        }
    }

    /// <summary>
    /// Hides the live and spot info and clears the animation state before opening card selection on
    /// top, passing the position, the unit-change state and the selected unit.
    /// </summary>
    private void CardSelect(UserUnitPositionData posData)
    {
        livePageCtrl.DispChangeLiveInfo(false);
        livePageCtrl.DispChangeSpotInfo(false);
        livePageCtrl.SetAnimState(LivePageController.ANIM_PARAM.NONE);
        Syrobex.PageManager.AddOpen("LIVE_CARD_SELECT", args: new object[] { posData, AppDefine.CARD_PAGE_STATE.UNIT_CHANGE, selectionUnitData });
    }

    /// <summary>
    /// The page UI is hidden even when no card view is given, in which case no detail page opens.
    /// </summary>
    private void CardDetail(CardListDataView cardListView)
    {
        livePageCtrl.DispChangeLiveInfo(false);
        livePageCtrl.DispChangeSpotInfo(false);
        livePageCtrl.SetAnimState(LivePageController.ANIM_PARAM.NONE);
        if (null != cardListView)
        {
            Syrobex.PageManager.AddOpen("TALENT_CARD_DETAIL", args: new object[] { cardListView.myData });
        }
    }
 
    /// <summary>
    /// Starts from the placeholder texts and grey background. If the preferred position has no
    /// card, the side flips and the other position is tried. The skill name, effect and attribute
    /// colour are shown only when a card is found, so a unit with both positions empty keeps the
    /// placeholders with the side flipped.
    /// </summary>
    private void CenterSkillDataSetting()
    {
        txtCenterSkillName.SetLabel(AppTextData.GetText("Common", 1100));
        txtCenterSkillEffect.SetLabel(AppTextData.GetText("Common", 1101));
        imgCenterSkillBg.color = AppDefine.GREY;

        if(centerUnitDataView != null){

            centerUnitDataView.CenterSkillMarkerClear();

            var skillData = selectionUnitData.positionData[(isCenterSkillRight) ? AppDefine.UNIT_CENTER_RIGHT : AppDefine.UNIT_CENTER_LEFT].userCard;
            if(skillData == null){
                isCenterSkillRight = !isCenterSkillRight;
                skillData = selectionUnitData.positionData[(isCenterSkillRight) ? AppDefine.UNIT_CENTER_RIGHT : AppDefine.UNIT_CENTER_LEFT].userCard;
            }

            if(skillData != null){

                centerUnitDataView.CenterSkillSelect(isCenterSkillRight);

                txtCenterSkillName.SetLabel(skillData.centerSkill.name);
                txtCenterSkillEffect.SetLabel(skillData.centerSkill.comment);

                imgCenterSkillBg.color = AppDefine.CARD_ATTTRIBUTE_COLOR[(AppDefine.PARAM_ATTRIBUTE)skillData.mstCard.mainAttribute];
            }
        }
    }

    /// <summary>
    /// startPlaying and the input lock are set before the request, so no second start can be sent
    /// while it is pending.
    /// </summary>
    private void ExecPlayButton()
    {
        startPlaying = true;
        AppManager.LockInput(true);
        RequestPlayApi(sendUnitData);
    }

    /// <summary>
    /// Cycles the highlight index over 0 through Count inclusive, e.g. with one event it goes 0, 1,
    /// 0, and then every stored unit view is updated with the new index.
    /// </summary>
    private void OnCardInfoChange()
    {
        eventNum ++;
        if(eventNum > specificTargetEventList.Count){
            eventNum = 0;
        }
        
        foreach(var unitView in dicUnitDataView.Values) {
            unitView.CardInfoCahge(eventNum);
        }
    }

    private void OnAutoPlayHelp()
    {
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Other/HelpContentModal"), true, modal =>
        {
            HelpContentModalController helpModal = modal as HelpContentModalController;
            if (helpModal != null)
            {
                helpModal.SetData("help/", "オートプレイについて", "101/autoplay.html", false);
            }
        });
    }

    /// <summary>
    /// Turning auto-play off is always allowed; turning it on requires at least one ticket,
    /// otherwise the shortage modal is shown.
    /// </summary>
    private void OnAutoPlay()
    {
        // ON/OFFの切り替え
        if(MusicOptionData.isAutoPlayMode || (autoPlayTicketCnt >= 1) ) {
            MusicOptionData.isAutoPlayMode = !MusicOptionData.isAutoPlayMode;
            UpdateTicketSetting();
        } else {
            DispShortageAutoTicket();
        }
    }

    /// <summary>
    /// Carnival lives get a different message, and closing the modal always forces auto-play off
    /// and refreshes the ticket display.
    /// </summary>
    private void DispShortageAutoTicket() {
        var errorText = string.Empty;
        if(liveData.isCarnivalMode) {
            errorText = AppTextData.GetText("Live", 1019);
        } else {
            errorText = AppTextData.GetText("Live", 1015);
        }
        ModalMonoManager.OpenMessageModal(
            "エラー", 
            errorText, 
            BTN_TYPE.DONE,
            new BtnOption("閉じる", 1, () => {
                MusicOptionData.isAutoPlayMode = false;
                UpdateTicketSetting();
            })
        );
    }

    /// <summary>
    /// Keeps the button state, the ticket icon tint (white when on, grey when off) and, for
    /// AP-spending lives, the schedule view in line with the current auto-play mode.
    /// </summary>
    private void UpdateTicketSetting()
    {
        autoPlayButton.State = MusicOptionData.isAutoPlayMode;
        imgAutoPlayTicketIcon.color = (MusicOptionData.isAutoPlayMode) ? Color.white : Color.gray;

        if (null != scheduleItemView && isConsumeAp)
        {
            scheduleItemView.UpdateAutoPlayTicket(MusicOptionData.isAutoPlayMode && isAutoPlayableLive);
        }
    }

    private void OnAutoPlayGray()
    {
        // Carnival lives show why auto-play is unavailable; other lives show the unlock condition
        // built from the music name and difficulty.
        if(liveData.isCarnivalMode) {
            ModalMonoManager.OpenMessageModal(
                string.Empty,
                AppTextData.GetText("Live", 1019),
                BTN_TYPE.DONE,
                new BtnOption("閉じる", 1, null)
            );
        } else {
            ModalMonoManager.OpenMessageModal("オートプレイ解放について",
                AppTextData.GetText("Live", 1016, liveData.music.musicName, liveData.difficulty.ToString()),
                BTN_TYPE.DONE,
                new BtnOption("閉じる", 1, null)
            );
        }
    }

    /// <summary>
    /// Always sends the live id, unit id and auto-play flag, plus the spot id when there is a spot.
    /// Live-item and box events always send consume_times. Sugoroku and growth events use their own
    /// endpoints with difficulty or stage number, and growth and raid events add consume_times only
    /// with an AP boost source. Other event types send just the event id. Without an event,
    /// consume_times is sent only when an AP boost source exists.
    /// </summary>
    private void RequestPlayApi(UserUnitData unitData)
    {
        var apiName = "live/start";
        IDictionary<object, object> options = new Dictionary<object, object>()
        {
            { "live_id", liveData.liveId },
            { "unit_id", unitData.unitId },
            { "auto_play", MusicOptionData.isAutoPlayMode },
        };

        if(spotData != null)
        {
            options.Add("spot_id", spotData.spotId);
        }

        if(eventData != null)
        {
            options.Add("event_id", eventData.eventId);
            switch(eventData.eventType) {
                case AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT:
                case AppDefine.EVENT_TYPE.BOX_EVENT:
                    options.Add("consume_times", boostRate);
                    break;
                case AppDefine.EVENT_TYPE.SUGOROKU_EVENT:
                    apiName = "event/002/live/start";
                    options.Add("difficulty", liveData.difficultyName);
                    break;
                case AppDefine.EVENT_TYPE.GROWTH_EVENT:
                    apiName = "event/003/live/start";
                    var growthData = Cache.user.GetEventGrowthData(eventData.eventId);
                    options.Add("stage_no", growthData.selectStageNo);

                    if (apBoostEvent != null) {
                        options.Add("consume_times", boostRate);
                    }
                    break;
                case  AppDefine.EVENT_TYPE.RAID_EVENT:
                    if (apBoostEvent != null) {
                        options.Add("consume_times", boostRate);
                    }
                    break;
            }
        } else if (apBoostEvent != null) {
            options.Add("consume_times", boostRate);
        }

        this.RequestApiAccess(apiName, options, OnSuccessedPlayApi, null, OnFailedPlayApi);
    }

    /// <summary>
    /// Auto-play is applied only when the live allows it and the mode is on, so a mode left on for
    /// a locked live does not reach the game.
    /// </summary>
    private void OnSuccessedPlayApi(ServerAccess acess, AppData data)
    {
        MusicBreakData.instance.breakState = MusicBreakData.BREAK_STATE.START_API_END;
        this.SetMusicInterface(data);
        MusicInterface.Instance.isSetAutoPlay = isAutoPlayableLive && MusicOptionData.isAutoPlayMode;
        MusicInterface.Instance.ExecMusicGame(false);
    }
        
    /// <summary>
    /// Resets the break data and cancels the access before showing the server error; confirming it
    /// returns to the home page.
    /// </summary>
    private void OnFailedPlayApi(ServerAccess access, AppData data)
    {
        MusicBreakData.instance.Reset();
        access.AccessCancel();
        ModalMonoManager.OpenMessageModal(
            string.Empty, 
            access.GetErrorMessage(), 
            BTN_TYPE.CLOSE, 
            null,
            new BtnOption("OK", 1, () => {
                Syrobex.PageManager.Open("HOME_TOP");
            })
        );
    }

    /// <summary>
    /// Reads the "action" node of the response. The drop list is built from "drop_items" when
    /// present, and bonus data replaces the stored value only when "bonus_group_data" is present.
    /// Outside the tutorial the user's event data is updated and "event_info" is parsed.
    /// sendUnitData must already be set, because its start voice plays before the stage info is
    /// built.
    /// </summary>
    private void SetMusicInterface(AppData appData)
    {
        // アクションデータ
        var actionData = appData["action"];

        // AppData出力
        AppDataDump.DumpData(actionData);
        // Only whether a token is present is logged, never its value.
        AppDebug.Log("token:" + (string.IsNullOrEmpty((string)actionData["token"]) ? "none" : "set"), "Develop");

        // ドロップデータ作成
        List<LiveDropApiData> droplist = new List<LiveDropApiData>();
        if (actionData.ContainsKey("drop_items"))
        {
            foreach (object drop in actionData["drop_items"])
            {
                LiveDropApiData dropApi = new LiveDropApiData(drop as AppData);
                droplist.Add(dropApi);
            }
        }

        // ボーナスデータ作成
        if (actionData.ContainsKey("bonus_group_data"))
        {
            this.bonusApiData = new LiveBonusGroupApiData(actionData["bonus_group_data"]);
        }

        // The token stays empty when the response has none and is passed that way to the stage
        // info.
        var token = string.Empty;
        if (actionData.ContainsKey("token"))
        {
            token = (string)actionData["token"];
            AppDebug.Log("SetToken!", "Develop");
        }

        MstEventLiveInfo eventLiveInfo = null;
        if(!TutorialManager.isTutorial)
        {
            Cache.user.UpdateUserEventData(actionData);
            if (actionData.ContainsKey("event_info"))
            {
                eventLiveInfo = new MstEventLiveInfo(actionData["event_info"]);
            }
        }

        sendUnitData.PlayLiveStartVoice();

        // ライブ時の情報を取得
        if(eventData!=null)
        {
            // イベント曲の場合
            var missionType = (userSugorokuData != null) ? userSugorokuData.missionType : 0;
            MusicInterface.Instance.SetEventLiveStageInfo(token,eventData, userliveData, liveData, spotData, sendUnitData, droplist, bonusApiData, missionType);
        }
        else
        {
            MusicInterface.Instance.SetLiveStageInfo(token,userliveData, liveData, spotData, sendUnitData, droplist, bonusApiData, eventLiveInfo);
        }
    }

    private void DebugSkipGame(MstLiveData liveData, List<LiveDropApiData> liveDropApiData, MstEventLiveInfo eventLiveInfo)
    { 
        var liveResult = new OtoStageResult();
        liveResult.StageGivenUp      = false;
        liveResult.IsFullCombo       = true;
        liveResult.isAutoPlayMode    = MusicInterface.Instance.isSetAutoPlay;
        liveResult.ScoreBase         = liveData.needGradeScoreData[AppDefine.LIVE_RANK.SS];

        List<MstLiveMissionData> missionData = Cache.mst.GetMissionData(liveData.liveId);
        var maxCombo = 10;
        if(missionData != null)
        {
            foreach(var mission in missionData)
            {
                if(mission.missionType == AppDefine.MISSION_TYPE.COMBO && mission.value >= maxCombo)
                {
                    maxCombo = mission.value;
                }
            }
        }
        liveResult.NumGoodPerformance = maxCombo;
        liveResult.NumMaxCombo        = maxCombo;

        liveResult.getItemList = new List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt>();
        if(eventLiveInfo!=null && eventLiveInfo.isCollectEventItem)
        {
            liveResult.NumEventItem        = eventLiveInfo.eventItemNum;
        }

        // リザルトにてアイテムリストを取得するときに、件数を見られているだけなので、同じ件数分あればOK
        for(int i=0;i<liveDropApiData.Count;++i)
        {
            liveResult.getItemList.Add(i);
        }

        AppDebug.Log("DebugSkipGame:"+liveResult.ScoreBase,"Develop");

        OtoGameLauncher.Instance.ConclusionSceneName = "Main";
        OtoGameLauncher.Instance.LaunchConclusion(liveResult);
    }

    public void DebugDispSkipButton()
    {
    }
    #endregion // PRIVATE METHOD
}
