/*
 * A unit-selection panel shown before a run game, listing the cached units whose IDs exceed
 * UNIT_ID_MELTANIALAND_BASE. On first preparation it calls "talent/top", then builds the sorted
 * unit list into a scroll list whose cells are registered by unit ID. The centered cell drives the
 * page label, parameter view, specific totals and which cell shows the SD character. Next requires
 * a unit with its center set, calls "live/start" and hands the live, unit, token and specific
 * count to RungameInterface. It then either starts the run game at once or first plays a
 * side-story scenario over the spot's background; on failure it resets break data and returns
 * home.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RungameUnitSelectPanelController : PanelController
{
    // スポットIDのハードコーディング
    private const int RUNGAME_SPOT_ID = 1001;

    #region property

    [DisplayName("CenterOnオブジェクト")]
    public CenterOnChild centerOn;
    // ユニットデータリストの部品
    [SerializeField]
    private DataViewListScrollComponent dataViewList = null;
    [DisplayName("ページ番号")]
    public Text txtPageNo;
    [DisplayName("UnitParamDataViewオブジェクト")]
    public UnitParamDataView unitParamDataView;
    [SerializeField]
    [DisplayName("イベント特効表示")]
    private SpecificListSwitcingView specificListView = null;
    [SerializeField]
    [DisplayName("アトラクション特効ボタン")]
    private ButtonComponent specificButton = null;
    [SerializeField]
    [DisplayName("SD表示/カード表示切り替えボタン")]
    private ButtonComponent btnViewChange = null;
    [SerializeField]
    [DisplayName("Grayout")]
    private GameObject gmoGrayOut = null;
    [SerializeField]
    [DisplayName("アトラクション特効一覧ボタン")]
    private ButtonComponent specificListButton = null;
    [SerializeField]
    [DisplayName("オプションボタン")]
    private ButtonComponent optionButton = null;
    [SerializeField]
    private ButtonComponent nextButton = null;

    /// <summary>
    /// Looked up on every access, so it only returns this page's controller while a
    /// RungamePageController is the current page.
    /// </summary>
    protected RungamePageController rungamePageCtrl
    {
        get
        {
            return Syrobex.PageManager.GetCurrentPage<RungamePageController>();
        }
    }

    #endregion

    /// <summary>
    /// Taken from the panel argument on first preparation; its liveId is sent to live/start and its
    /// music is replayed after the option modal stops play.
    /// </summary>
    private MstLiveData selectedLiveData = null;

    /// <summary>
    /// Filled by SetUnitData in ascending unit ID order; its count is the total shown in the page
    /// label.
    /// </summary>
    private List<UserUnitData> unitDataList = new List<UserUnitData>();
    /// <summary>
    /// Cells keyed by unit ID, filled as list cells are initialized; a second cell for the same ID
    /// replaces the first.
    /// </summary>
    private Dictionary<int, MeltaniaLandUnitDataView> dicUnitDataView = new Dictionary<int, MeltaniaLandUnitDataView>();
    /// <summary>
    /// The cell at the scroll center; its unitData decides selectUnitId and the page label.
    /// </summary>
    protected UnitDataView centerPruralDataView;
    // 選択しているユニットid
    protected int selectUnitId = 1;

    // カード表示の切り替えタイプ
    private MeltaniaLandUnitCardDataView.CARD_VIEW_TYPE viewType = MeltaniaLandUnitCardDataView.CARD_VIEW_TYPE.SD;
    // 初期化
    protected bool isFirst = true;
    /// <summary>
    /// Unit ID whose cell currently holds the SD character; CreateSdCharaView compares it with
    /// selectUnitId to move the view.
    /// </summary>
    private int targetId;
    /// <summary>
    /// Whether cells show specific info instead of normal card info; new cells get the current
    /// value in InitTopListView.
    /// </summary>
    private bool isSpecificDataView = false;
    // スクロール動作中か
    private bool isScrollMove = false;

    /// <summary>
    /// Non-null only while a scenario is playing, so that disappearing ends it first.
    /// </summary>
    private AdventureViewer advViewer;
    private bool skipedFlg = false;
    private RungameContext _context = null;

    private void Awake()
    {
    }

    protected override void Update()
    {
        // Runs once, after the cells exist: jumps without animation to the index of the selected
        // unit, so the list opens on it.
        if (isFirst)
        {
            for (int i = 0; i < unitDataList.Count; i++)
            {
                var unitData = unitDataList[i];
                if (unitData != null && centerOn != null && unitData.unitId == selectUnitId)
                {
                    centerOn.CenterOn(i, false);
                }
            }
            isFirst = false;
        }
        base.Update();

        // The gray overlay is shown on every frame the scroll moves; isScrollMove makes it hide
        // once, on the frame movement stops, instead of on every idle frame.
        if (centerOn.isMoving)
        {
            isScrollMove = true;
            gmoGrayOut.SafeActive(true);
        }
        else
        {
            if (isScrollMove)
            {
                gmoGrayOut.SafeActive(false);
                isScrollMove = false;
            }
        }
    }

    /// <summary>
    /// Queues the list image and costume of every card of every cached unit, not only the filtered
    /// ones, for the page cache; the background path is the same on every pass.
    /// </summary>
    protected override void AddPreloadResource(ref ResourceDownLoad downloader)
    {
        foreach (UserUnitData unitData in Cache.user.unit.Values)
        {
            if (unitData.unitCardData == null)
            {
                continue;
            }

            foreach (UserCardData uCard in unitData.unitCardData.Values)
            {
                downloader.AddCardListImage(uCard.mstCard, uCard.awakingCount, true, Cache.CACHE_TYPE.PAGE);
                downloader.AddCostumeResource(uCard.costumeData, true, Cache.CACHE_TYPE.PAGE);
                //背景を事前にダウンロードするように追加
                downloader.AddImage("meltanialand/unit/background.png", false, false, Cache.CACHE_TYPE.PANEL);
            }
        }
    }

    /// <summary>
    /// On first display it reads arguments, clears the caches, starts from the user's main unit and
    /// calls talent/top, leaving base.ViewActionPrep to the response callback so preparation only
    /// completes after the server answers. Later displays, such as returning from card select,
    /// finish at once without refetching.
    /// </summary>
    protected override void ViewActionPrep()
    {
        rungamePageCtrl.SetAnimState(2);
        if (displayed == false)
        {
            this.selectedLiveData = this.GetArgument<MstLiveData>();
            this.dicUnitDataView.Clear();
            this.unitDataList.Clear();
            this.selectUnitId = Cache.user.param.meltanialandMainUnitId;
            this.targetId = selectUnitId;
            if (isFirst)
            {
                this.gmoGrayOut.SafeActive(false);
            }

            // api送信
            Dictionary<object, object> requestDic = new Dictionary<object, object>()
            {
                { "unit_type", 2 },
            };
            this.RequestApiAccess("talent/top", requestDic, ResponseSuccessTalentTop);
        }
        else
        {
            base.ViewActionPrep();
        }
    }

    /// <summary>
    /// When a scenario is playing, the base call waits inside the EndAdventureView callback, so the
    /// panel disappears only after the viewer is torn down and backgrounds reset.
    /// </summary>
    protected override void ViewActionWillDisappear()
    {
        if (null == advViewer)
        {
            base.ViewActionWillDisappear();
            return;
        }

        advViewer.EndAdventureView(() =>
        {
            advViewer = null;
            ContentsBehaviour<Syrobex.PageManager>.Instance.ResetAllBackGround();
            base.ViewActionWillDisappear();
        });
    }

    /// <summary>
    /// The response data is not read; it wires the Next button and then completes the preparation
    /// deferred in ViewActionPrep.
    /// </summary>
    private void ResponseSuccessTalentTop(ServerAccess access = null, AppData data = null)
    {
        // 次へボタン
        this.nextButton.BtnInit(OnPressNext);
        base.ViewActionPrep();
    }

    protected override void ViewActionInstantiate()
    {
        // Must run before InitData below, which is given unitDataList.
        this.SetUnitData();

        // Each time a new cell reaches the center, SettingUnitParam receives that cell's object.
        this.centerOn.centerChangedAction = this.SettingUnitParam;

        if (this.btnViewChange != null)
        {
            this.btnViewChange.SetBtnInit(this.OnChangeViewButton);
        }

        if (this.specificButton != null)
        {
            this.specificButton.SetBtnInit(this.OnChangeCardInfo);
        }

        if (this.specificListButton != null)
        {
            this.specificListButton.SetBtnInit(this.OpenSpecificListModal);
        }

        if (this.optionButton != null)
        {
            this.optionButton.SetBtnInit(this.OpenOptionModal);
        }

        this.dataViewList.InitData<UserUnitData>(unitDataList, "Prefabs/MeltaniaLand/Parts/MeltaniaLandUnitDataView", this.InitTopListView);

        ViewInstantiated();
    }

    protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper();
    }

    /// <summary>
    /// Called for each list cell with its UserUnitData. The selected unit's cell becomes the center
    /// and builds its SD view here, because during the first build isFirst is still true and
    /// SettingUnitParam will not call CreateSdCharaView.
    /// </summary>
    private void InitTopListView(PrefabBehaviour prefabComponent, object data)
    {
        UserUnitData userUnit = data as UserUnitData;
        var cellDataView = prefabComponent as MeltaniaLandUnitDataView;
        cellDataView.InitView(userUnit, this.viewType, this.isSpecificDataView, this.CardSelect, this.CardDetail);
        cellDataView.ViewWillApper();

        if (!this.dicUnitDataView.ContainsKey(userUnit.unitId))
        {
            this.dicUnitDataView.Add(userUnit.unitId, cellDataView);
        }
        else
        {
            this.dicUnitDataView[userUnit.unitId] = cellDataView;
        }

        if (this.selectUnitId == userUnit.unitId)
        {
            this.centerPruralDataView = cellDataView;
            cellDataView.CreateSdCharaView();
            this.SettingUnitParam();
        }
    }

 /// <summary>
 /// 登録されている全ユニットの中からツキノ広場で使用する内容をリストにまとめる
 /// </summary>
    private void SetUnitData()
    {
        this.unitDataList.Clear();

        foreach (KeyValuePair<int, UserUnitData> pair in Cache.user.unit)
        {
            // ツキノ広場で使うユニットIDでフィルタリングする
            if (pair.Key > AppDefine.UNIT_ID_MELTANIALAND_BASE)
            {
                this.unitDataList.Add(pair.Value);
            }
        }

        // idの昇順でソート
        this.unitDataList.Sort((UserUnitData a, UserUnitData b) => { return a.unitId - b.unitId; });
    }

    /// <summary>
    /// Called with the new center object on scroll, or with null from InitTopListView, where the
    /// center was already set directly.
    /// </summary>
    private void SettingUnitParam(GameObject obj = null)
    {
        this.UnitParamGameObjectSetting(obj);
        if (!this.isFirst)
        {
            this.SetTotalSpecific();
            this.CreateSdCharaView();
        }

        if (this.centerPruralDataView != null)
        {
            this.centerPruralDataView.CenterSkillMarkerClear();
        }
    }

    /// <summary>
    /// Moves the center animation from the old center to the UnitDataView found under obj, then
    /// updates the page label, selectUnitId and the parameter view. With no center unit data it
    /// returns before touching the parameter view.
    /// </summary>
    protected void UnitParamGameObjectSetting(GameObject obj = null)
    {
        if (centerPruralDataView != null)
        {
            centerPruralDataView.ChangeCenterAnimation(false);
        }

        if (null != obj)
        {
            this.centerPruralDataView = UtilComponent.FindInChild<UnitDataView>(obj.transform);
        }

        if (centerPruralDataView != null)
        {
            centerPruralDataView.ChangeCenterAnimation(true);
        }

        // ユニット名をだすのにアクセスする
        if (null != this.centerPruralDataView && this.centerPruralDataView.unitData != null)
        {
            int uniqueUnitNum = this.centerPruralDataView.unitData.unitId;
            // IDs below the base are shown as they are; others have the base taken off, so base +
            // 3 shows "3/N" with N the list count.
            int displayNum = uniqueUnitNum < AppDefine.UNIT_ID_MELTANIALAND_BASE ?
                uniqueUnitNum : uniqueUnitNum - AppDefine.UNIT_ID_MELTANIALAND_BASE;

            // ページ
            this.txtPageNo.SetLabel(string.Format("{0}/{1}", displayNum, this.unitDataList.Count));
            this.selectUnitId = this.centerPruralDataView.unitData.unitId;
        }
        else
        {
            return;
        }

        if (this.unitParamDataView != null)
        {
            this.unitParamDataView.UnitParamSetting(this.centerPruralDataView.unitData);
            this.unitParamDataView.ChangeEffectAction();
        }
    }

    private void SetTotalSpecific()
    {
        // Indexes the cell dictionary directly, so the selected unit's cell must already be
        // registered.
        this.specificListView.SetMeltaniaLandSpecificNameData(this.dicUnitDataView[this.selectUnitId].totalUnitSpecificNum, this.dicUnitDataView[this.selectUnitId].unitSpecificName);
    }

    /// <summary>
    /// Moves the SD character from the targetId cell to the selected cell. The old view is deleted
    /// even mid-scroll, but the new one is only created once the scroll stops; until then targetId
    /// keeps the old ID, so a later call repeats the move.
    /// </summary>
    private void CreateSdCharaView()
    {
        if (this.targetId != this.selectUnitId)
        {
            if (this.dicUnitDataView.ContainsKey(this.targetId) && this.dicUnitDataView[this.targetId] != null)
            {
                this.dicUnitDataView[this.targetId].DeleteSdCharaView();
            }

            if (!this.centerOn.isMoving)
            {
                this.targetId = this.selectUnitId;
                this.dicUnitDataView[this.targetId].CreateSdCharaView();
            }
        }
    }

    /// <summary>
    /// Each cell flips its view and is told whether it is the selected one; viewType then flips so
    /// later cells start in the new mode, and the button State is true exactly when the mode is SD.
    /// </summary>
    private void OnChangeViewButton()
    {
        foreach (KeyValuePair<int, MeltaniaLandUnitDataView> pair in this.dicUnitDataView)
        {
            pair.Value.ChangeCardView(this.selectUnitId == pair.Key);
        }

        if (this.viewType == MeltaniaLandUnitCardDataView.CARD_VIEW_TYPE.SD)
        {
            this.viewType = MeltaniaLandUnitCardDataView.CARD_VIEW_TYPE.CARD;
            this.btnViewChange.State = false;
        }
        else
        {
            this.viewType = MeltaniaLandUnitCardDataView.CARD_VIEW_TYPE.SD;
            this.btnViewChange.State = true;
        }
    }

    private void OnChangeCardInfo()
    {
        foreach (var view in this.dicUnitDataView.Values)
        {
            // Cells get the negated flag before it is flipped below, keeping the flag in step with
            // what they show.
            view.ChangeCardInfo(!this.isSpecificDataView);
        }

        this.isSpecificDataView = !this.isSpecificDataView;
    }

    /// <summary>
    /// Opens the specific list modal and passes it a fixed value once loaded.
    /// </summary>
    private void OpenSpecificListModal()
    {
        ModalMonoManager.Open(
            "Prefabs/Modal/MeltaniaLand/MeltaniaLandSpecificListModal", true,
            (ModalController modal) =>
            {
                MeltaniaLandSpecifiListcModalController specificListModal = modal as MeltaniaLandSpecifiListcModalController;
                specificListModal.SetData(1);
            });
    }

    private void OpenOptionModal()
    {
        DisplayOption modalOption = new DisplayOption("RunItem/Modal/RungameOptionModal");

        ModalMonoManager.Open(
            modalOption, true,
            (ModalController mdl) =>
            {
                var modal = mdl as RungameOptionModalController;
                if (modal != null)
                {
                    //強制終了モーダルから戻ってきた際にBGM再生を再開させるための性質変更
                    modal.closeAction = (bool isStop) =>
                    {
                        // Closing with isStop false leaves audio as it is.
                        if(isStop)
                        {
                            RungamePageController controller = Syrobex.PageManager.GetCurrentPage<RungamePageController>();
                            controller.ChangeBgm(this.selectedLiveData.music);
                        }
                    };
                }
            });
    }

    /// <summary>
    /// Opens the card select page on top, with the position, unit-change state, center unit, unit
    /// type and attraction ID, and sets the page animation state.
    /// </summary>
    private void CardSelect(UserUnitPositionData posData)
    {
        Syrobex.PageManager.AddOpen("LIVE_CARD_SELECT", true, new object[]
                {
                    posData,
                    AppDefine.CARD_PAGE_STATE.UNIT_CHANGE,
                    this.centerPruralDataView.unitData,
                    AppDefine.UNIT_TYPE.MELTANIALAND,
                    RungameInterface.Instance.AtractionId
                });
        this.rungamePageCtrl.SetAnimState(3);
    }

    /// <summary>
    /// A null view opens nothing and leaves the animation state alone.
    /// </summary>
    private void CardDetail(CardListDataView cardListView)
    {
        if (cardListView != null)
        {
            Syrobex.PageManager.AddOpen(
                "TALENT_CARD_DETAIL", true,
                new object[] { cardListView.myData });
            this.rungamePageCtrl.SetAnimState(3);
        }
    }

    /// <summary>次へボタン.</summary>
    private void OnPressNext()
    {
        // Looked up by the current selection; a unit without a center card gets the text-table
        // message and no request.
        UserUnitData selectUnitData = Cache.user.unit[this.selectUnitId];
        if (selectUnitData == null || selectUnitData.isCenterSeted == false)
        {
            // ユニットが未設定
            string message = AppTextData.GetText("Live", 1010);
            ModalMonoManager.OpenMessageModal(
                string.Empty, message,
                BTN_TYPE.CLOSE, null,
                new BtnOption("閉じる", 1, null),
                TextAnchor.MiddleCenter);
            return;
        }

        this.RequestPlayApi(selectUnitData);
    }

    /// <summary>
    /// Starts the live with the chosen live, unit, auto-play setting and fixed spot; success and
    /// failure go to the two handlers below.
    /// </summary>
    private void RequestPlayApi(UserUnitData unitData)
    {
        string apiQuery = "live/start";

        Dictionary<object, object> requestParam = new Dictionary<object, object>()
        {
            { "live_id", this.selectedLiveData.liveId },
            { "unit_id", unitData.unitId },
            { "park_atraction_id", 1 }, //ツキノの国は区間を取らない。なので、ツキノの国所属のアトラクションを1つ適当に送る。
            { "auto_play", (bool)RungameInterface.Instance.IsAutoPlay },
            { "spot_id", RUNGAME_SPOT_ID }

        };

        this.RequestApiAccess(apiQuery, requestParam, OnSuccessedPlayApi, null, OnFailedPlayApi);
    }

    private void OnSuccessedPlayApi(ServerAccess acess, AppData data)
    {
        // A reply without data or an "action" entry ends here without starting anything; a missing
        // token leaves it empty.
        if (data == null) { return; }
        if (!data.ContainsKey("action")) { return; }

        AppData tempData = data["action"];
        string nextToken = string.Empty;
        if (tempData.ContainsKey("token")) { nextToken = (string)tempData["token"]; }

        RungameBreakData.instance.breakState = RungameBreakData.BREAK_STATE.START_API_END;
        RungameInterface.Instance.SetRungameInfo(
            this.selectedLiveData, Cache.user.unit[this.selectUnitId],
            nextToken, RUNGAME_SPOT_ID, this.dicUnitDataView[this.selectUnitId].totalUnitSpecificNum);

        // The character IDs come from RungameInterface after SetRungameInfo was given the selected
        // unit.
        int frontCharaId = RungameInterface.Instance.UserUnitData.leftCenterUnitData.mstCard.charactorId;
        int backCharaId = RungameInterface.Instance.UserUnitData.rightCenterUnitData.mstCard.charactorId;
        int atractionId = RungameInterface.Instance.AtractionId;

        // Looks up a result-type side story for this attraction and the two center characters;
        // with none, or with no spot, the run game starts at once.
        MstParkSideStoryData scenarioData = Cache.mst.GetParkSideStoryData(
            atractionId, MstParkSideStoryData.STORY_TYPE.RESULT, frontCharaId, backCharaId);
        if (scenarioData == null)
        {
            // シナリオ未設定なのでスキップ
            RungameInterface.Instance.ExecRungame(atractionId);
            return;
        }

        MstMapSpotData spot = Cache.mst.GetSpot(RUNGAME_SPOT_ID);
        if (spot == null)
        {
            RungameInterface.Instance.ExecRungame(atractionId);
            return;
        }

        // The page's BGM is stopped and the scenario BGM is played before the viewer is created.
        rungamePageCtrl.StopBgm();
        ContentsBehaviour<AppAudioManager>.Instance.PlayBgm(9900, null, Cache.CACHE_TYPE.SCENE);

        advViewer = ADVManager.CreateADVView(true);
        advViewer.Init(AppTextData.GetText("Common", 5002));
        advViewer.SkipTitle = true;

        advViewer.Play(
            scenarioData.sideStoryId,
        //陰分イベント完成時にバグる不具合が発覚したので, 終了時遷移の関数も同じものを設定しておく
                    /** start event */
        ()=>
        {
            // On scenario start the unit list is hidden and the panel's preparation is completed.
            this.centerOn.gameObject.SafeActive(false);
            ViewPreped();
        },
                        /** end event */
        (AdventureViewer viewer) => RungameInterface.Instance.ExecRungame(atractionId),
         /** skip event */
        (AdventureViewer viewer) => RungameInterface.Instance.ExecRungame(atractionId),
        null,
        spot.BGImageResource);
    }

    /// <summary>
    /// Clears break data and cancels the access, then shows the server's error; OK goes to HOME_TOP
    /// instead of staying on this panel.
    /// </summary>
    private void OnFailedPlayApi(ServerAccess access, AppData data)
    {
        RungameBreakData.instance.Reset();
        access.AccessCancel(false);

        ModalMonoManager.OpenMessageModal(
            string.Empty, access.GetErrorMessage(),
            BTN_TYPE.CLOSE, null,
            new BtnOption("OK", 1, () =>
            {
                Syrobex.PageManager.Open("HOME_TOP");
            }),
            TextAnchor.MiddleCenter);
    }

    public override void OnBack()
    {
        // Back is ignored while a process is running.
        if (isProcess)
        {
            return;
        }
        Syrobex.PageManager.Back(false);
    }

    /// <summary>
    /// Builds a result as if the live were cleared: score equal to the S-rank threshold and every
    /// note counted as great and in combo. specificValue casts SpecificNum to int and then divides
    /// by 100f, so 150 becomes 1.5. The context is stored as the break result with state GAME_END
    /// and as result data before leaving for the result page.
    /// </summary>
    private void DebugSkipGame(MstLiveData liveData)
    {
        this._context = new RungameContext();
        this._context.ResetContext();

        this._context.specificValue = (int)RungameInterface.Instance.SpecificNum / 100f;
        this._context.needScoreS = liveData.GetGradeScore(AppDefine.LIVE_RANK.S);
        this._context.gameScore = this._context.needScoreS;
        this._context.maxCombo = liveData.maxNoteNum;
        this._context.greatCount = liveData.maxNoteNum;

        RungameBreakData.instance.stageResultInfo = this._context;
        RungameBreakData.instance.breakState = RungameBreakData.BREAK_STATE.GAME_END;

        RungameInterface.Instance.SetRungameResultData(this._context);
        this.ExitRungame("RUNGAME_RESULT_TOP");
    }

    private void ExitRungame(string nextPage)
    {
        // -2 is Unity's SleepTimeout.SystemSetting, handing screen dimming back to the device
        // setting before loading the Main scene with nextPage.
        Screen.sleepTimeout = -2;
        AppSceneManager.LoadLevel("Main", nextPage, false);
    }

    public void DebugDispSkipButton()
    {
    }
}
