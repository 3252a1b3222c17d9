/*
 * Runs a growth-board screen for one user card: it loads released panels from the server, builds
 * board views per board id on demand, and turns panel taps into confirmation modals whose choices
 * call the panel or board release APIs. Each panel release response goes through
 * OnSuccessPanelReleaseApi, which records the panel, plays the release effect, rebuilds the board
 * and, once every panel is cleared, starts completion effects that end in the reward modal. Board
 * switches chain roll-out, roll-in and landing callbacks before lifting isScreenEffect and
 * gmoCover. Update locks board movement during walks or release effects and steps the completion
 * card animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Syrobex;

/// <summary>
/// Growth board panel controller.
/// </summary>
public class GrowthBoardPanelController : PanelController, ITutorial
{
    #region Serialize Param

    /// <summary>
    /// Parent transform under which CreatePanel places every loaded board prefab.
    /// </summary>
    [SerializeField]
    Transform boardRoot;

    /// <summary>
    /// Built in OnSuccessedGrowthBoard from the server's released panels; ViewActionInstantiate,
    /// Update and the tap handlers all dereference it, so they rely on that response having arrived
    /// first.
    /// </summary>
    GrowthBoardDataManager dataMgr;

    [SerializeField]
    GrowthBoardCharaManager charaMgr;

    [SerializeField]
    CardBaseDataView userCardView;

    [SerializeField, DisplayName("覚醒演出")]
    Animator animArousal;

    [SerializeField, DisplayName("覚醒後カード")]
    CardImageView arousalCardView;

    [SerializeField, DisplayName("SR覚醒後カード")]
    CardImageView extraRarityCardView;

    [SerializeField, DisplayName("詳細背景四角")]
    Image imgBackIamge;

    [SerializeField, DisplayName("解放演出")]
    GrowthBoardEffectView ReleaceEffectView;

    [SerializeField, DisplayName("コンプリート演出")]
    GrowthBoardEffectView CompleteEffectView;

    [SerializeField, DisplayName("フルコンプリート演出")]
    GrowthBoardEffectView fullCompleteEffectView;

    [SerializeField, DisplayName("カードグループ")]
    RectTransform trCardGroup;

    [SerializeField, DisplayName("スポットライトグループ")]
    GameObject gmoSpotGroup;

    [SerializeField, DisplayName("背景カードイメージ")]
    CardImageView imgCardDataView;

    [SerializeField, DisplayName("成長ボード背景親")]
    Transform tranBackParent;

    [SerializeField, DisplayName("解放時エフェクト")]
    GrowthBoardReleaseEffect releaseEffectView;

    [SerializeField, DisplayName("現在のツキノボード名")]
    Text txtBoardName;

    [SerializeField, DisplayName("ユーザ操作制御用")]
    GameObject gmoCover;

    [Header("Button")]
    [SerializeField, DisplayName("ボード一覧ボタン")]
    ButtonComponent btnReleaseBoardList;

    [SerializeField, DisplayName("アイテム一覧表示ボタン")]
    ButtonComponent btnItemList;

    [SerializeField, DisplayName("コンプリート報酬一覧表示ボタン")]
    ButtonComponent btnCompleteItemList;

    [SerializeField, DisplayName("タレントランクボタン")]
    ButtonComponent btnTalentRank;
    #endregion

    /// <summary>
    /// 拡張ボードをキーにした生成済みボードDataViewディクショナリ
    /// </summary>
    Dictionary<int, GrowthBoardDataView> makedDataViewDict = new Dictionary<int, GrowthBoardDataView>();

    /// <summary>
    /// Values compared against TutorialManager.tutorialStep; TALENT_GROWTH_RELESE is also sent as
    /// step_no when the tutorial release is posted.
    /// </summary>
    enum TUTORIAL_STEP
    {
        TALENT_GROWTH_START = 71,
        TALENT_GROWTH_RELESE = 72,
        LAST_TEXT = 91,
    }

    /// <summary>
    /// カード情報を格納発します
    /// </summary>
    private UserCardData userCardData;

    // 初回Scene表示時にキャラ再生などの演出設定
    bool isFirst = true;

    #region コンプリート時演出
    /// <summary>
    /// Phase flags read by CompleteCardInUpdate: AnimationCardMoveStart starts the move-in, the
    /// move-in turns on the float, AnimationCardMoveEnd swaps the float for the move-out, and the
    /// move-out ends by lifting isScreenEffect.
    /// </summary>
    bool isCompleteCardMoveStart = false;
    bool isCompleteCardFloat = false;
    bool isCompleteCardMoveEnd = false;
    bool isArousalCardChange = false;
    /// <summary>
    /// Set only through SetScreenEffect; while true it blocks panel taps, long holds, the list and
    /// rank buttons and OnBack.
    /// </summary>
    bool isScreenEffect = false;
    /// <summary>
    /// True from the start of a board roll until the new board lands, which keeps the board list
    /// from reopening mid-roll.
    /// </summary>
    bool isJump = false;

    /// <summary>
    /// 現在のツキノボードID
    /// </summary>
    int currentBoardId;

    /// <summary>
    /// Counts frames within the current phase; compared to moveCardTakeFlame for the two moves and
    /// to 20 for each half of the float.
    /// </summary>
    int completeCardFloatCount = 0;

    /// <summary>
    /// カードふわふわ移動時の加算数
    /// </summary>
    int completeCardFloatSign = 1;

    /// <summary>
    ///画面上のカード右下移動時間フラメ数
    /// </summary>
    int moveCardTakeFlame = 20;

    /// <summary>
    /// 1フレーム当たりのカード移動量(x)
    /// </summary>
    float moveCardPosXValueParFrame;

    /// <summary>
    /// 1フレーム当たりのカード移動量(y)
    /// </summary>
    float moveCardPosYValueParFrame;
    #endregion コンプリート時演出

    // ダイヤを使い解放フラグ
    bool isVirtualMoney;

    /// <summary>
    /// 解放エフェクト再生中
    /// </summary>
    bool isPanelReleaseEffect = false;

    /// <summary>
    /// Chain of locked panels found by FindLockPanel on a tap; ReuqestPanelInBulkRelease rereads it
    /// on every pass of the bulk release loop.
    /// </summary>
    List<MstGrowthBoardPanelData> releasePanelList;

    #region チュートリアル
    /// <summary>
    /// The Tutorial* wrappers run the same view lifecycle steps as the normal screen; only the
    /// will-appear wrapper adds behaviour, starting the coroutine for the current step once the
    /// view is shown.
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

        PlayTutorialStep();
    }

    public void TutorialViewActionDidApper()
    {
        ViewActionDidApper();
    }

    public void TutorialViewActionWillDisappear()
    {
        ViewActionWillDisappear();
    }

    /// <summary>
    /// Reads TutorialManager.tutorialStep at call time; the two growth steps share one coroutine,
    /// and a step value other than the three enum members starts nothing.
    /// </summary>
    private void PlayTutorialStep()
    {
        switch (TutorialManager.tutorialStep)
        {
            case (int)TUTORIAL_STEP.TALENT_GROWTH_START:
            case (int)TUTORIAL_STEP.TALENT_GROWTH_RELESE:
                StartCoroutine(this.IETalentGrowthStartStep());
                break;
            case (int)TUTORIAL_STEP.LAST_TEXT:
                StartCoroutine(IELastTextStep());
                break;
        }
    }

    private IEnumerator IETalentGrowthStartStep()
    {
        // Shadow first, then a half-second pause, then the navi message is played and awaited
        // before the navigation is hidden.
        TutorialManager.Instance.ShowShadow(TutorialManager.SHADOW_TYPE.WHITE);

        yield return new WaitForSeconds(0.5f);

        // NAVI出現
        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText(
           "Tutorial", 10101), new Vector2(0.6f, 0.45f)));

        TutorialManager.Instance.HideNavigation(true);

        GrowthBoardPanelDataView targetDataView = null;//タップパネルビュー
        MstGrowthBoardPanelData targetPanelData = null;//モーダルに渡すパネルデータ
        // Picks the first CAN_RELEASE panel of the default board in the dictionary's enumeration
        // order; if none qualifies, both targets stay null.
        foreach (var kvp in dataMgr.mstPanelData[dataMgr.defaultBoardId])//ツキノ（１）の解放リスト
        {
            var panelData = kvp.Value;

            //パネルステータス
            var status = dataMgr.GetPanelStatus(panelData);

            if (status == DEFINE_GROWTH_BOARD.PANEL_STATUS.CAN_RELEASE)
            {
                // The marker needs the panel's view, looked up in the board view by panel index,
                // while the modal later needs the master data.
                targetDataView = makedDataViewDict[dataMgr.defaultBoardId].GetPanelData(panelData.panelIndex);
                targetPanelData = panelData;
                break;
            }
        }

        // The marker's button may sit on the returned object or on one of its children, so the
        // child search is the fallback.
        var obj = TutorialManager.Instance.ShowMarker(targetDataView, TutorialManager.MARKER_TYPE.DOWNER_ARROW, 200f, true);
        var btn = obj.GetComponent<ButtonComponent>();
        if (btn == null)
        {
            btn = obj.transform.GetComponentInChildren<ButtonComponent>();
        }

        // 解放ボタン作成
        btn.SetBtnInit(() =>
        {
            // この後の処理でマスクのボタンを使うのでここで一旦マスクしているものを消す
            TutorialManager.Instance.HideAll();

            //監視パネルタップイベント（発火ポイント）
            TutorialOnPushedPanel(targetPanelData);
        });
    }

    private void TutorialOnPushedPanel(MstGrowthBoardPanelData panel)
    {
        // Tutorial copy of the CAN_RELEASE branch of OnTapPanel, except that the status is fixed
        // rather than read, so the modal is always given CAN_RELEASE and its decision goes to
        // OnTutorialRewardPanelRelease.
        var status = DEFINE_GROWTH_BOARD.PANEL_STATUS.CAN_RELEASE;
        var panelDict = dataMgr.GetBoardPanelData(panel.boardId);
        // The character walks to the panel keyed by lastPanelIndex only when that key exists on
        // the board; otherwise it stays where it is.
        if (panelDict.ContainsKey(panel.lastPanelIndex))
        {
            charaMgr.MoveChara(panelDict[panel.lastPanelIndex]);
        }

        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Talent/GrowthBoardReleaseCheckModal"), true, (modal) =>
        {
            var ctrl = modal as GrowthBoardReleaseModalController;
            if (null != ctrl)
            {
                //解放確認モーダルを開きます
                ctrl.SetData(panel, dataMgr, status, this.OnTutorialRewardPanelRelease);//ここでOpenModalされます
            }
        });
    }

    /// <summary>
    /// チュートリアル用　パネル解放ボタンタップ
    /// </summary>
    /// <param name="panel"></param>
    /// <param name="isStone"></param>
    private void OnTutorialRewardPanelRelease(MstGrowthBoardPanelData panel, bool isStone)
    {
        // Same payload as OnRewardPanelRelease plus step_no, posted to the tutorial endpoint;
        // unlike OnRewardPanelRelease it leaves isPanelReleaseEffect unchanged. isStone becomes 1
        // or 0 in is_virtual_money.
        IDictionary<object, object> data = new Dictionary<object, object>();
        data.Add("item_id", this.userCardData.cardId);
        data.Add("growth_board_id", panel.boardId);
        data.Add("growth_board_panel_id", panel.panelIndex);
        data.Add("step_no", (int)TUTORIAL_STEP.TALENT_GROWTH_RELESE);
        data.Add("is_virtual_money", isStone ? 1 : 0);

        this.RequestApiAccess("tutorial/step/done", data,
                              (access, appData) =>
                              {
                                  TutorialSuccessPanelReleaseApi(access, appData);
                              }, null);
    }

    /// <summary>
    /// Applies the release exactly as a normal tap would, then calls PlayTutorialStep again so the
    /// next coroutine is chosen from the step value current at that moment.
    /// </summary>
    private void TutorialSuccessPanelReleaseApi(ServerAccess accees, AppData data)
    {
        // パネル解放処理
        OnSuccessPanelReleaseApi(accees, data);

        //パネル解放Step
        PlayTutorialStep();
    }
    private IEnumerator IELastTextStep()
    {
        // Same shadow, pause and awaited message as the growth step, but it ends by pushing a
        // header button with homeIdx instead of marking a panel.
        TutorialManager.Instance.ShowShadow(TutorialManager.SHADOW_TYPE.WHITE);

        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText(
                "Tutorial", 10111), new Vector2(0.6f, 0.45f)));

        // TOPへ
        int homeIdx = 6;
        AppSceneManager.CurrentScene<AppScene>().headerCtrl.ForceTargetButtonPush(homeIdx);
    }


    #endregion チュートリアル

    /// <summary>
    /// Set by OnSuccessPanelReleaseApi when the completion response carries evolution; it selects
    /// the evolution trigger, the extra costume reward in OpenCompleteRewardModal and the page
    /// reopen on close.
    /// </summary>
    bool isEvolutioned;
    /// <summary>
    /// Set when the panel response carries extra_rarity; it selects the extraRarity trigger and
    /// which after-card view AnimationArousalLandingOnBoard shows.
    /// </summary>
    bool isExtraRatiry;

    /// <summary>
    /// Card the completion effects switch to; when it stays null, AnimationCompleteEffectFinished
    /// skips the animator and opens the reward modal at once.
    /// </summary>
    UserCardData ChangedCardData;

    /// <summary>
    /// 解放演出中フラグ（inspectorで監視用）
    /// </summary>
    bool isPlayingReleaseEffect
    {
        get
        {
            // False when releaseEffectView is unassigned, so a missing view never holds the board
            // lock in Update or the wait loop in WaitReleaseEffect.
            return null != releaseEffectView &&
                    releaseEffectView.isPlaying;
        }
    }

    #region シーン側で使用するイベント
    // アイテム一覧表示ボタンを押した時の処理
    void OnItemListButton()
    {
        if (isScreenEffect)
        {
            return;
        }

        // The list is built from Cache.user.growthItem only when empty; both release success
        // handlers clear it, so the next open after a release rebuilds it from the cache.
        if (dispItemList.Count == 0)
        {
            this.dispItemList = UtilSystem.CastCollectionToList<UserItemDataBase>(Cache.user.growthItem.Values);
        }

        // Sorted ascending by itemId on every open; for ids 3 and 7 the comparer returns -4, which
        // puts 3 first.
        this.dispItemList.Sort(
            (a, b) =>
            {
                return a.itemId - b.itemId;
            }
        );

        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/ItemListModal"), true, (modal) =>
        {
            var ctrl = modal as ItemListModalController;
            if (null != ctrl)
            {
                ctrl.title = "誕生石一覧";

                //親で取得したアイテムリストを渡す
                ctrl.SetData(this.dispItemList, "誕生石を所持していません。");
            }
        });
    }

    /// <summary>
    /// 誕生石限定リスト
    /// </summary>
    List<UserItemDataBase> dispItemList = new List<UserItemDataBase>();

    //コンプリート報酬一覧表示ボタンを押した時の処理
    void OnCompleteItemListButton()
    {
        if (isScreenEffect)
        {
            return;
        }

        // CreatePanel sets this button state from the board it built last: a non-zero
        // completeRewardGroupId gives true, and false routes here to the no-reward message
        // instead.
        if (btnCompleteItemList.State)
        {
            var mstGrowthBoard = Cache.mst.growthBoard[this.dataMgr.defaultBoardId];

            var rewardList = Cache.mst.GetGrowthBoardCompleteReward(mstGrowthBoard.completeRewardGroupId);

            // Tells the reward modal whether every panel of the default board is cleared, so it
            // can mark the rewards as earned.
            bool isComp = CompCheck(mstGrowthBoard.boardId);

            //報酬一覧モーダルを開きます
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Talent/CompleteItemListModal"), true, (modal) =>
            {
                var ctrl = modal as CompleteItemListModalController;
                if (null != ctrl)
                {
                    ctrl.title = "コンプリート報酬一覧";
                    ctrl.SetData(rewardList, isComp);
                }
            });
        }
        else
        {
            //報酬アイテムがない場合のモーダル
            ModalMonoManager.OpenMessageModal(string.Empty, "このツキノボードに報酬はありません", BTN_TYPE.CLOSE, null, new BtnOption("閉じる"));
        }
    }

    // ランクボタンを押した時の処理
    void OnRankButton()
    {
        if (isScreenEffect)
        {
            return;
        }

        // The rank modal is keyed by the character of the current card, found through the card
        // master.
        var mstCardData = Cache.mst.GetCardData(this.userCardData.cardId);
        var mstCharaData = Cache.mst.GetCharaData(mstCardData.charactorId);

        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Chara/CharaRankModal"),
                true,
                (ctrl) =>
                {
                    var modalCtrl = ctrl as CharaRankModalController;
                    modalCtrl.SetData(mstCharaData);
                });
    }

    // ボード一覧ボタンを押した時の処理
    void OnReleaseBoardListButton()
    {
        // Opening the board list is refused while a board rolls, an effect runs, the character
        // walks or a panel release effect plays.
        if (isJump || isScreenEffect || charaMgr.GetMoveState() || isPlayingReleaseEffect)
        {
            return;
        }

        //ボード一覧はボードデータが必要
        Dictionary<int, bool> boardComp = new Dictionary<int, bool>();
        // One completion entry per board id; later duplicates in growthBoardDataList are skipped.
        foreach (var b in dataMgr.growthBoardDataList)
        {
            if (!boardComp.ContainsKey(b.boardId))
            {
                boardComp.Add(b.boardId, CompCheck(b.boardId));
            }
        }

        //　ボード一覧モーダルを開く
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Talent/ReleaseBoardListModal"), true, modal =>
        {
            var ctrl = modal as ReleaseBoardListModalController;

            // The modal gets two callbacks: ChangeBoard switches to a board by order number, and
            // OnRewardBoardConfilmRelease opens a release confirmation with a cost item id and
            // count.
            if (null != ctrl)
            {
                ctrl.title = "ツキノボード一覧";
                ctrl.SetData(this.dataMgr, this.userCardData,
                    //ボードをタップした時に呼ばれるコールバック
                    ChangeBoard,
                    //報酬ボード用モーダルを開く
                    OnRewardBoardConfilmRelease,
                    boardComp);
            }
        });

    }
    #endregion シーン側で使用するイベント

    #region スクリプト側で使用する処理群
    /// <summary>
    /// ツキノボードの画面表示前の準備
    /// </summary>
    protected override void ViewActionPrep()
    {
        // The int argument is used as the card id here and looked up again in
        // OnSuccessedGrowthBoard once the response arrives.
        var baseCardId = (int)GetArgument(typeof(int).Name);

        IDictionary<object, object> param;
        {
            var tempParam = new Dictionary<object, object>();
            tempParam.Add("item_id", baseCardId);

            param = tempParam;
        }

        // ViewPreped is reported only from the success callback, so preparation finishes only
        // after growthBoard/top has answered.
        this.RequestApiAccess("growthBoard/top", param, OnSuccessedGrowthBoard);
    }

    private void OnSuccessedGrowthBoard(ServerAccess access, AppData appData)
    {
        var actionData = appData["action"];

        // Master data from the response, when present, is stored before the data manager is built,
        // so the new manager sees it.
        if (actionData.ContainsKey("master_data"))
        {
            Cache.mst.SetGrowthApiMasterData(actionData["master_data"]);
        }

        var growthBoardPanelData = actionData["release_panel"];
        var releaseDict = new Dictionary<int, List<int>>();
        // release_panel lists each board id with its released panel ids; a non-array value leaves
        // releaseDict empty and every board starts with no released panels.
        if (growthBoardPanelData.isArray)
        {
            foreach (AppData subAppData in growthBoardPanelData)
            {
                var growth_board_id = (int)subAppData["growth_board_id"];

                // Each board gets a fresh list; a board id repeated in the response makes
                // Dictionary.Add throw.
                releaseDict.Add(growth_board_id, new List<int>());

                foreach (AppData panelId in subAppData["growth_board_panel_ids"].getArray)
                {
                    releaseDict[growth_board_id].Add((int)panelId);

                    // When a manager from an earlier prepare exists, it also records each released
                    // panel as cleared.
                    if (this.dataMgr != null)
                    {
                        this.dataMgr.AddClearPanel(growth_board_id, (int)panelId);
                    }
                }

                if (!releaseDict.ContainsKey(growth_board_id))
                {
                    releaseDict.Add(growth_board_id, new List<int>());
                }
            }
        }

        // 引数受け取りが誕生石IDで受け取ってしまっているので、カードIDに修正
        var baseCardId = (int)GetArgument(typeof(int).Name);
        var userBaseCardId = Cache.user.card[baseCardId];
        {
            // The manager is built from the user card cached under the argument id together with
            // releaseDict; currentBoardId starts as its default board.
            this.dataMgr = new GrowthBoardDataManager(userBaseCardId, releaseDict);
        }
        currentBoardId = dataMgr.defaultBoardId;
        this.ViewPreped();
    }

    #region IAPIControllHandler 実装
    public void ResourceDownLoadSuccess(AccessKeeper accessKeeper)
    {
    }
    protected override void AddPreloadResource(ref ResourceDownLoad preDownloader)
    {
        // Preloading runs only once dataMgr and its card exist; before the first response it adds
        // nothing.
        if (dataMgr != null && dataMgr.userCard != null)
        {
            var baseCard = dataMgr.userCard.mstCard;
            var awakingCostumes = Cache.mst.GetAwakingCostumeData(baseCard.itemId);

            //非純正衣装も含めてダウンロードしておく。ダウンロードされていない衣装に切り替えると表示がおかしくなる
            if (awakingCostumes != null)
            {
                // Every awakening costume of the base card is preloaded: detail image and big
                // background when their paths are non-empty, and the SD character prefab when the
                // costume exists in the master.
                foreach (var awakingCostume in awakingCostumes.Values)
                {
                    var cardFile = baseCard.GetCardDetailImageFilePath(awakingCostume.awakeningCount);
                    var bgFile = baseCard.GetCardBackGroundBigImage(awakingCostume.awakeningCount);

                    if (!string.IsNullOrEmpty(cardFile))
                    {
                        preDownloader.AddUnityAsset(cardFile, ensureLoaded: true, cacheType: Cache.CACHE_TYPE.PANEL);
                    }

                    if (!string.IsNullOrEmpty(bgFile))
                    {
                        preDownloader.AddUnityAsset(bgFile, ensureLoaded: true, cacheType: Cache.CACHE_TYPE.PANEL);
                    }

                    if (Cache.mst.costume.ContainsKey(awakingCostume.costumeId))
                    {
                        var costume = Cache.mst.costume[awakingCostume.costumeId];

                        //SDキャラ
                        preDownloader.AddUnityAsset(costume.sdCharaPrefabPath, ensureLoaded: true, cacheType: Cache.CACHE_TYPE.PANEL);
                    }
                }
            }

            // Two voice resources of the base card's character are bound as temporary, using the
            // numbers exactly as given.
            preDownloader.AddVoiceResource(baseCard.charactorId, 51, ensureLoaded: true, bindType: AppCriAtom.BIND_TYPE.TEMP);
            preDownloader.AddVoiceResource(baseCard.charactorId, 21, ensureLoaded: true, bindType: AppCriAtom.BIND_TYPE.TEMP);
        }
    }
    #endregion IAPIControllHandler 実装
    protected override void ViewActionInstantiate()
    {
        //演出用プレハブ
        var backEffect = (Instantiate(Resources.Load("Prefabs/Talent/Parts/GrowthBoard/GrowthBoardBackEffect")) as GameObject);
        // The background effect prefab is parented under tranBackParent and reset to unit scale.
        backEffect.transform.SetParent(tranBackParent);
        backEffect.transform.localScale = new Vector3(1f, 1f, 1f);

        //カードデータ
        this.CreateUserCardView(this.dataMgr.userCard);//ユーザーカードデータをセットする

        //背景情報設定
        if (imgCardDataView != null)
        {
            var mstCardData = Cache.mst.card[this.dataMgr.userCard.cardId];
            imgCardDataView.InitCardImage(mstCardData, this.dataMgr.userCard.costumeNo);
        }

        //ボタンイベント設定
        this.btnReleaseBoardList.SetBtnInit(this.OnReleaseBoardListButton);
        this.btnItemList.SetBtnInit(this.OnItemListButton);
        this.btnCompleteItemList.SetBtnInit(this.OnCompleteItemListButton);
        this.btnTalentRank.SetBtnInit(this.OnRankButton);

        // Board views from an earlier instantiate are destroyed and forgotten, so CreatePanel
        // below loads a fresh view for the default board.
        foreach (var kvp in makedDataViewDict)
        {
            kvp.Value.ViewWillDestroy();
        }
        makedDataViewDict.Clear();

        //カードを表示します
        CreatePanel(this.dataMgr.defaultBoardId);

        // The detail background square is tinted by the card's main attribute; an attribute
        // outside the three cases leaves its colour unchanged.
        switch ((AppDefine.PARAM_ATTRIBUTE)Cache.mst.card[dataMgr.userCard.cardId].mainAttribute)
        {
            case AppDefine.PARAM_ATTRIBUTE.RED:
                imgBackIamge.SetColor(AppDefine.CARD_RED_COLOR);
                break;
            case AppDefine.PARAM_ATTRIBUTE.BLUE:
                imgBackIamge.SetColor(AppDefine.CARD_BLUE_COLOR);
                break;
            case AppDefine.PARAM_ATTRIBUTE.YELLOW:
                imgBackIamge.SetColor(AppDefine.CARD_YELLOW_COLOR);
                break;
        }

        // The per-frame steps of the completion card animation depend on the panel rect, so they
        // are computed here, once the view exists.
        CalcScreenSize();
        this.ViewInstantiated();
    }

    protected override void ViewActionWillApper()
    {
        // The effect SD character is set up with the card's costume and its board display is
        // turned off.
        charaMgr.InitEffectSDchara(dataMgr.userCard.costumeData);
        //OnReleaceBoardをしているとき演出を消す
        if (charaMgr.effectSDCharaView != null)
        {
            charaMgr.effectSDCharaView.SetBoardNotActive();
        }

        // CreatePanel in ViewActionInstantiate ran while this was still true and so passed false
        // as InitChara's last argument; every later CreatePanel call passes true.
        isFirst = false;

        this.ViewDidApper();
    }
    #endregion スクリプト側で使用する処理群

    #region 演出

    /// <summary>
    /// ユーザカードビューを元に、新しいカードビューを生成します。
    /// </summary>
    /// <param name="userCardData"></param>
    void CreateUserCardView(UserCardData userCardData)
    {
        // Stores the card that the tap handlers and API payloads read; the card view is optional.
        this.userCardData = userCardData;

        if (null != userCardView)
        {
            userCardView.InitBaseCardData(userCardData);

            //育成取得上限は再描画する場合に上限突破可能フラグが切れてしまうので上書きする
            userCardView.SetFashonableMaxFrame(userCardData);
        }
    }

    /// <summary>
    /// 現在表示するボードを定義します
    /// </summary>
    /// <param name="boardId"></param>
    void CreatePanel(int boardId, bool updateChara = true)
    {
        // Board views are created once per board id and cached, so a repeat call only
        // reinitialises the cached view.
        if (makedDataViewDict == null)
        {
            this.makedDataViewDict = new Dictionary<int, GrowthBoardDataView>();
        }

        GrowthBoardDataView dataView = null;
        if (makedDataViewDict.ContainsKey(boardId))
        {
            dataView = this.makedDataViewDict[boardId];
        }
        else
        {
            //prefab読み込み
            PrefabBehaviour.Load("Prefabs/Talent/Parts/GrowthBoard/GrowthBoard",
                                 boardRoot,
                                 (GrowthBoardDataView data) =>
                                 {
                                     data.ViewWillApper();
                                     data.rectTransform.Stretched();
                                     var mst = Cache.mst.GetGrowthBoardData(boardId);
                                     // Only the board whose releaseOrderNum is 1 is activated when
                                     // its view is first loaded.
                                     data.BoardActivate(mst.releaseOrderNum == 1);
                                     dataView = data;
                                     makedDataViewDict.Add(boardId, data);
                                 },
                                 Cache.CACHE_TYPE.PANEL);
        }

        // Reinitialised on every call, so panel statuses and the tap and long-hold callbacks
        // reflect the current dataMgr.
        dataView.InitGrowthBoard(dataMgr, boardId, OnTapPanel, OnLongHoldPanel);

        // updateChara is false after a panel release, so InitChara is not called again while the
        // release effect runs.
        if (updateChara && charaMgr != null)
        {
            var userCostume = this.dataMgr.userCard.costumeData;
            charaMgr.InitChara(boardId, dataMgr.GetLastReleasedPositionId(boardId), dataView, userCostume, !isFirst);
        }

        txtBoardName.SetLabel
        (
            "ツキノボード" + Cache.mst.growthBoard[boardId].releaseOrderNum + "\n" +
            "[" + userCardData.mstCard.itemName + "]"
        );

        //コンプリート報酬があるかどうか（ボタンの状態）
        var completeComp = this.dataMgr.GetBoardData(boardId).completeRewardGroupId != 0 ? true : false;
        // The reward button state follows the board just built; for completeRewardGroupId 0 it is
        // false.
        this.btnCompleteItemList.State = completeComp;
    }

    public override void OnBack()
    {
        // Back is ignored during processing, effects or an input lock, and while a modal is open;
        // otherwise the card data is passed back to the previous page.
        if (isProcess || isScreenEffect || AppManager.IsLockInput)
        {
            return;
        }

        if (!ModalMonoManager.IsExist)
        {
            PageManager.Back(true, this.userCardData);
        }
    }

    protected override void Update()
    {
        base.Update();

        // Each frame the default board's view gets false while the character walks or a release
        // effect plays and true otherwise; a view for defaultBoardId must already exist when
        // Update runs.
        if (charaMgr.GetMoveState() || isPlayingReleaseEffect)
        {
            var dataView = makedDataViewDict[dataMgr.defaultBoardId];
            dataView.MoveRockSetting(false);
        }
        else
        {
            var dataView = makedDataViewDict[dataMgr.defaultBoardId];
            dataView.MoveRockSetting(true);
        }

        CompleteCardInUpdate();
    }

    /// <summary>
    /// 　アニメーションキャラクターをUpdateで動かしています。
    /// </summary>
    void CompleteCardInUpdate()
    {
        //画面右下からカードを移動させます
        if (isCompleteCardMoveStart)
        {
            // One counter is shared by the move-in, float and move-out phases; each phase resets
            // it to 0 on finishing, and AnimationCardMoveEnd resets it when the float phase is
            // turned off and the move-out starts.
            completeCardFloatCount += 1;
            // Example with a 1136 by 640 rect: each frame adds 24.4 to x and 4 to y, so after 20
            // frames the card goes from (80, 240) to the centre (568, 320), which is then set
            // exactly.
            var pos = trCardGroup.anchoredPosition;
            pos.x += this.moveCardPosXValueParFrame;
            pos.y += this.moveCardPosYValueParFrame;
            trCardGroup.anchoredPosition = pos;

            //移動が終わったら、画面中央でカードをふわふわさせます
            if (completeCardFloatCount == moveCardTakeFlame)
            {
                trCardGroup.anchoredPosition = new Vector2(this.rectTransform.rect.width / 2, this.rectTransform.rect.height / 2);
                isCompleteCardMoveStart = false;
                isCompleteCardFloat = true;
                completeCardFloatCount = 0;
            }
        }

        //ふわふわ
        if (isCompleteCardFloat)
        {
            // Float phase: 0.5 per frame for 20 frames moves 10 units, then the sign flips, so the
            // card bobs up and down until AnimationCardMoveEnd stops it.
            completeCardFloatCount += 1;
            var pos = trCardGroup.anchoredPosition;
            pos.y += completeCardFloatSign * 0.5f;
            trCardGroup.anchoredPosition = pos;
            if (completeCardFloatCount == 20)
            {
                completeCardFloatCount = 0;
                completeCardFloatSign = -1 * completeCardFloatSign;
            }
        }

        //カードを右下へ移動させます
        if (this.isCompleteCardMoveEnd)
        {
            // Move-out subtracts the same per-frame step, retracing the move-in path over
            // moveCardTakeFlame frames.
            completeCardFloatCount += 1;
            var pos = trCardGroup.anchoredPosition;
            pos.x -= this.moveCardPosXValueParFrame;
            pos.y -= this.moveCardPosYValueParFrame;
            trCardGroup.anchoredPosition = pos;

            //画面右下から元の位置に戻ったら指定の位置にカードの位置を戻す
            if (this.completeCardFloatCount == this.moveCardTakeFlame)
            {
                // The card snaps to (80, 240), the origin CalcScreenSize measures from, and
                // lifting isScreenEffect ends the completion sequence.
                trCardGroup.anchoredPosition = new Vector2(80, 240);
                this.isCompleteCardMoveEnd = false;
                this.completeCardFloatCount = 0;
                this.SetScreenEffect(false);
            }
        }
    }

    /// <summary>
    /// 演出中はパネル選択やボタンが押せないようにします。
    /// </summary>
    void SetScreenEffect(bool isEffect)
    {
        this.isScreenEffect = isEffect;
    }

    #endregion 演出

    /// <summary>
    /// パネルを押した際の処理
    /// </summary>
    /// <param name="panelData">Panel data.</param>
    void OnTapPanel(MstGrowthBoardPanelData panel)
    {
        if (this.isScreenEffect)
        {
            return;
        }

        //表示中のボードの各パネルステータスを検出します
        if (dataMgr.IsOpenBoard(panel.boardId))
        {
            // The status chooses the modal: release confirmation, a chain release of locked
            // panels, or an info view of a released panel.
            var status = dataMgr.GetPanelStatus(panel);
            switch (status)
            {
                //報酬獲得可能
                //報酬獲得不可能
                //対応できないアイテムもここ
                case DEFINE_GROWTH_BOARD.PANEL_STATUS.CAN_RELEASE:
                case DEFINE_GROWTH_BOARD.PANEL_STATUS.CANNOT_RELEASE:

                    {
                        // Before the modal opens, the character walks to the panel keyed by
                        // lastPanelIndex when that key exists.
                        var panelDict = dataMgr.GetBoardPanelData(panel.boardId);
                        if (panelDict.ContainsKey(panel.lastPanelIndex))
                        {
                            charaMgr.MoveChara(panelDict[panel.lastPanelIndex]);
                        }
                    }

                    ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Talent/GrowthBoardReleaseCheckModal"), true, (modal) =>
                    {
                        var ctrl = modal as GrowthBoardReleaseModalController;
                        if (null != ctrl)
                        {
                            //解放確認モーダルを開きます
                            ctrl.SetData(panel, dataMgr, status, this.OnRewardPanelRelease);
                        }
                    });
                    break;

                //解放前のパネル
                case DEFINE_GROWTH_BOARD.PANEL_STATUS.NOT_RELEASE_PRE_PANEL:

                    // A locked panel opens a bulk confirmation listing it and every unreleased
                    // panel back along lastPanelIndex; the list is kept for
                    // ReuqestPanelInBulkRelease.
                    releasePanelList = this.FindLockPanel(panel);

                    ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Talent/GrowthBoardReleaseCheckModal"), true, (modal) =>
                    {
                        var ctrl = modal as GrowthBoardReleaseModalController;

                        if (null != ctrl)
                        {
                            ctrl.SetData(releasePanelList, dataMgr, OnDecideAllRleasePanel);
                        }
                    });

                    break;

                //解放済み、
                case DEFINE_GROWTH_BOARD.PANEL_STATUS.RELEASED:
                    //選択時にキャラクターが移動する
                    charaMgr.MoveChara(panel);

                    // A released panel is only shown; no release callback is passed to the modal.
                    ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Talent/GrowthBoardReleaseCheckModal"), true, (modal) =>
                    {
                        var ctrl = modal as GrowthBoardReleaseModalController;
                        if (null != ctrl)
                        {
                            ctrl.SetData(panel, dataMgr, status);
                        }
                    });
                    break;
            }
        }
        else
        {
            //解放してないボードはモーダルで知らせます
            OpenPanelStatusDialog(panel, DEFINE_GROWTH_BOARD.PANEL_STATUS.NOT_RELEASE_BOARD);
        }
    }

    /// <summary>
    /// パネルの長押しをした時に来るんちくん説明をするモーダルを表示するかどうか。
    /// </summary>
    /// <param name="panel"></param>
    void OnLongHoldPanel(MstGrowthBoardPanelData panel)
    {
        if (isScreenEffect)
        {
            return;
        }

        //全パネルのステータス情報を取得
        var panelStatus = dataMgr.GetPanelStatus(panel);

        // Only NOT_RELEASE_PRE_PANEL reacts to a long hold; every other status does nothing.
        switch (panelStatus)
        {
            case DEFINE_GROWTH_BOARD.PANEL_STATUS.NOT_RELEASE_PRE_PANEL:
                OpenPanelStatusDialog(panel, panelStatus);
                break;
        }
    }

    /// <summary>
    /// 解放状態チェック用モーダル
    /// </summary>
    /// <param name="panel"></param>
    /// <param name="status"></param>
    void OpenPanelStatusDialog(MstGrowthBoardPanelData panel, DEFINE_GROWTH_BOARD.PANEL_STATUS status)
    {
        // A release decided in this dialog goes through OnRewardPanelRelease, the same API path as
        // a normal tap.
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Talent/GrowthBoardReleaseCheckModal"), true, (modal) =>
        {
            var ctrl = modal as GrowthBoardReleaseModalController;
            if (null != ctrl)
            {
                ctrl.SetData(panel, dataMgr, status, this.OnRewardPanelRelease);
            }
        });
    }

    /// <summary>
    /// パネル解放ボタンタップ
    /// </summary>
    /// <param name="panel"></param>
    /// <param name="isStone"></param>
    void OnRewardPanelRelease(MstGrowthBoardPanelData panel, bool isStone)
    {
        // Set before the request so ShowPanelReleaseEffect passes it on to the release effect.
        this.isPanelReleaseEffect = true;

        IDictionary<object, object> data = new Dictionary<object, object>();
        data.Add("item_id", this.userCardData.cardId);
        data.Add("growth_board_id", panel.boardId);
        data.Add("growth_board_panel_id", panel.panelIndex);
        data.Add("is_virtual_money", isStone ? 1 : 0);

        // The success lambda only forwards the response; no failure handler is given.
        this.RequestApiAccess("growthBoard/Releasepanel", data,
                              (access, appData) =>
                              {

                                  OnSuccessPanelReleaseApi(access, appData);
                              }, null);
    }

    static System.Comparison<UserItemDataBase> ctr;

    /// <summary>
    /// 円相通信
    /// </summary>
    /// <param name="access">Access.</param>
    /// <param name="appData">App data.</param>
    void OnSuccessPanelReleaseApi(ServerAccess access, AppData appData)
    {
        #region クリアしているかどうか
        // Clearing the cached stone list makes OnItemListButton rebuild it from the cache, whose
        // counts the release may have changed.
        if (this.dispItemList != null)
        {
            this.dispItemList.Clear();
        }
        #endregion

        #region アクションデータの取得

        var actionData = appData["action"];

        var rewardData = actionData["reward"];

        var growthBoardPanelData = rewardData["growthboard_panel"];

        // Board and panel ids come from action.reward.growthboard_panel, not from the request, so
        // the view follows what the server recorded.
        var growth_board_id = (int)growthBoardPanelData["growth_board_id"];
        var growth_panel_id = (int)growthBoardPanelData["growth_board_panel_id"];

        //サーバから帰ってくる情報を元に値を更新しています。
        if (this.dataMgr != null)
        {
            // The panel is recorded before CompCheck below, so the cleared count used for
            // completion already includes it.
            this.dataMgr.AddClearPanel(growth_board_id, growth_panel_id);
        }

        // panelDict must contain growth_panel_id, or the indexer below throws.
        var panelDict = dataMgr.GetBoardPanelData(growth_board_id);

        //演出表示
        ShowPanelReleaseEffect(panelDict, panelDict[growth_panel_id]);

        //ひとつ前に開けていたボードを覚えておきます
        this.currentBoardId = growth_board_id;

        //データを作り直します
        this.CreatePanel(growth_board_id, false);

        #endregion

        #region 取得アイテムから完成しているかをチェックします。
        // Completion state is reset on every release, so a previous completion cannot steer
        // AnimationCompleteEffectFinished.
        ChangedCardData = null;
        isEvolutioned = false;
        isExtraRatiry = false;

        //開けたボードがコンプリートしているかチェックする
        if (CompCheck(growth_board_id))
        {
            //解放報酬有無チェック
            if (dataMgr.GetBoardData(growth_board_id).completeRewardGroupId == 0 &&
               !growthBoardPanelData.ContainsKey("extra_rarity")
                )
            {
                // A completed board with no reward group and no extra_rarity only refreshes the
                // card view and returns, skipping the effects and the sound.
                userCardView.InitBaseCardData(Cache.user.card[this.userCardData.cardId]);
                return;
            }
            else
            {
                //　1.ボーナス解放報酬がある時の演出フラグ
                if (growthBoardPanelData.ContainsKey("extra_rarity"))
                {
                    // extra_rarity takes precedence over the normal completion path; the changed
                    // card is the cached user card under the first entry's item_id.
                    isExtraRatiry = true;
                    var extraRatiry = growthBoardPanelData["extra_rarity"];

                    SetScreenEffect(true);

                    //Flagをオンにしたら開く
                    fullCompleteEffectView.gameObject.SafeActive(true);

                    ChangedCardData = Cache.user.card[(int)extraRatiry[0]["item_id"]];
                    fullCompleteEffectView.ReleaceEffect(
                       new System.Action(this.AnimationCompleteEffectFinished));

                    // Completion is flagged on the default board's master before the effect ends,
                    // because AnimationCompleteEffectFinished checks isComplete on that same
                    // board.
                    Cache.mst.growthBoard[dataMgr.defaultBoardId].SetComp(true);

                    userCardView.InitBaseCardData(ChangedCardData, true);
                }
                else
                {
                    //　2.成長完了時演出
                    SetScreenEffect(true);

                    //Flagをオンにしたら開く
                    CompleteEffectView.gameObject.SafeActive(true);
                    CompleteEffectView.ReleaceEffect(
                        new System.Action(this.AnimationCompleteEffectFinished));

                    Cache.mst.growthBoard[dataMgr.defaultBoardId].SetComp(true);
                    var growthBoardCompComp = rewardData["growthboard_complete"];

                    //覚醒進化演出がある時
                    //　3.覚醒進化演出
                    if (growthBoardCompComp.ContainsKey("evolution"))
                    {
                        isEvolutioned = true;
                        // Each evolution entry removes the old card from the cache and takes the
                        // new one; with several entries the last new card is kept.
                        foreach (AppData data in growthBoardCompComp["evolution"])
                        {
                            var oldId = (int)data["old_item_id"];
                            var newId = (int)data["new_item_id"];

                            //古いユーザーカードを削除する
                            Cache.user.RemoveUserCard(oldId);
                            ChangedCardData = Cache.user.GetUserCard(newId);
                        }
                    }
                    //覚醒変化演出にがある時
                    //　3.覚醒変換演出
                    else
                    {
                        // Without evolution, a board with an arousal reward sets ChangedCardData
                        // to the refreshed cached card, which later selects the arousal trigger;
                        // otherwise ChangedCardData stays null.
                        if (Cache.mst.CheckRewardArousal(this.dataMgr.defaultBoardId))
                        {
                            ChangedCardData = Cache.user.card[this.userCardData.cardId];
                            userCardView.InitBaseCardData(ChangedCardData, true);
                        }
                        //　4.どちらの演出もない時
                        //変化しないパターン
                        else
                        {
                            userCardView.InitBaseCardData(Cache.user.card[this.userCardData.cardId]);
                        }
                    }
                }
                //解放音声番号は  12
                CallbackWaitForSeconds(this.PanelReleaceSound, 0.5f);
            }
        }
        else
        {
            //比較して普通のカード画像を表示するようにしています。
            userCardView.InitBaseCardData(Cache.user.card[this.userCardData.cardId]);
        }
        #endregion
    }

    /// <summary>
    /// 解放時効果音
    /// </summary>
    void PanelReleaceSound()
    {
        // Played half a second after a completing release that has rewards or extra_rarity.
        AppAudioManager.PlaySE(DEFINE_SE.COMPLETE, Cache.CACHE_TYPE.PANEL);
    }

    /// <summary>
    /// 先に来るのはこっち
    /// </summary>
    void AnimationCompleteEffectFinished()
    {
        // Called when the completion effect view ends. With a changed card one animator trigger is
        // set, checked in the order evolution, extraRarity, arousal; without one the screen is
        // unlocked and the reward modal opens at once.
        if (Cache.mst.growthBoard[dataMgr.defaultBoardId].isComplete)
        {
            if (this.ChangedCardData != null)
            {
                if (isEvolutioned)
                {
                    //トリガー_進化
                    animArousal.SetTrigger("evolution");
                }
                else if (isExtraRatiry)
                {
                    //トリガー_SR覚醒
                    animArousal.SetTrigger("extraRarity");

                    //SR覚醒後カードの表示イメージ
                    if (extraRarityCardView != null)
                    {
                        extraRarityCardView.InitCardImage(ChangedCardData.mstCard, ChangedCardData.costumeNo);
                    }
                }
                else
                {
                    //トリガー_覚醒
                    animArousal.SetTrigger("arousal");

                    //覚醒後カードの表示イメージ
                    if (arousalCardView != null)
                    {
                        arousalCardView.InitCardImage(ChangedCardData.mstCard, ChangedCardData.costumeNo);
                    }
                }
            }
            else
            {
                this.SetScreenEffect(false);

                //演出終了後にコンプリート報酬表示モーダルを開く
                OpenCompleteRewardModal();
            }
        }

        //Flagをオフにしたら消す
        CompleteEffectView.gameObject.SafeActive(false);
        // Both effect views are hidden whichever one ran, so this handler serves either.
        fullCompleteEffectView.gameObject.SafeActive(false);

    }

    #region ボード入れ替え時演出

    /// <summary>
    /// タップした時点でタップ不可に
    /// </summary>
    /// <param name="growthBoardData"></param>
    void ChangeBoard(int orderNumber)
    {
        // The cover blocks input until AnimationBoardRollInFinished removes it.
        this.gmoCover.SafeActive(true);

        // Particles on the board being left are reset before the switch.
        foreach (var kvp in makedDataViewDict[this.dataMgr.defaultBoardId].GetPanelData())
        {
            kvp.Value.ReleaseParticleReset();
        }

        //演出前に表示していたボードの情報を覚えておきます
        this.currentBoardId = this.dataMgr.defaultBoardId;

        // The order number from the list becomes a board id through dataMgr; currentBoardId keeps
        // the old id for the roll-out.
        dataMgr.defaultBoardId = dataMgr.GetOrderGrowthBoard(orderNumber).boardId;
        this.CreatePanel(dataMgr.defaultBoardId);

        // Goes straight into the roll sequence, without the release effect that
        // OnSuccessBoardReleaseApi plays first.
        AnimationReleaceEffectFinished();
    }

    /// <summary>
    /// ボーナス報酬型のボード解放依頼用イベント
    /// </summary>
    /// <param name="growthBoardData"></param>
    /// <param name="itemId"></param>
    /// <param name="needNum"></param>
    void OnRewardBoardConfilmRelease(MstGrowthBoardData growthBoardData, int itemId, int needNum)
    {
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Talent/GrowthBoardReleaseCheckModal"), true, mdl =>
        {
            var ctrl = mdl as GrowthBoardReleaseModalController;

            if (null != ctrl)
            {
                // The decide button leads to OnRewardBoardRelease with the card and cost item;
                // cancel reopens the board list and closes this modal.
                ctrl.SetData(
                    growthBoardData,
                    DEFINE_GROWTH_BOARD.PANEL_STATUS.CAN_RELEASE,
                    OnRewardBoardRelease,
                    itemId,
                    needNum);
                ctrl.SetDecideButtonName("解放する");
                ctrl.SetCancelButton(new BtnOption("キャンセル", 2, () =>
                {
                    OnReleaseBoardListButton();
                    ctrl.HideModal();
                }));
            }
        });
    }

    /// <summary>
    /// ここまで来たらアクセスをしてボード解放を行います。
    /// </summary>
    /// <param name="cardId"></param>
    /// <param name="costItemId"></param>
    void OnRewardBoardRelease(int cardId, int costItemId)
    {
        // The cover goes up and the board shown now is remembered before the request, so the
        // roll-out later removes that board.
        this.gmoCover.SafeActive(true);

        //演出前に表示していたボードの情報を覚えておきます
        this.currentBoardId = this.dataMgr.defaultBoardId;

        IDictionary<object, object> param;
        {
            var tempParam = new Dictionary<object, object>();
            tempParam.Add("item_id", cardId);

            tempParam.Add("cost_item_id", costItemId);

            param = tempParam;
        }

        this.RequestApiAccess("growthBoard/Releaseboard", param, OnSuccessBoardReleaseApi);
    }

    /// <summary>
    /// ツキノボードテスト用リリースAPI契約
    /// </summary>
    void OnSuccessBoardReleaseApi(ServerAccess access = null, AppData appData = null)
    {
        #region クリアしているかどうか
        // As after a panel release, the stone list is emptied so that it is rebuilt on the next
        // open.
        if (this.dispItemList != null)
        {
            this.dispItemList.Clear();
        }
        #endregion

        #region アクションデータの取得

        // With a response, the released board is built and made the default before the effect;
        // without appData the effect plays on the current state.
        if (appData != null)
        {
            var actionData = appData["action"];

            var growth_board_id = (int)actionData["growth_board_id"];

            CreatePanel(growth_board_id);

            // This follows CreatePanel, and the later roll-in reads defaultBoardId, so the newly
            // released board is the one rolled in.
            dataMgr.SetDefaultBoardId(growth_board_id);
        }
        #endregion

        // The release effect's end callback starts the same roll sequence that ChangeBoard uses.
        this.ReleaceEffectView.gameObject.SafeActive(true);
        this.ReleaceEffectView.ReleaceEffect(new System.Action(this.AnimationReleaceEffectFinished));
    }

    //ツキノボード解放完了
    void AnimationReleaceEffectFinished()
    {
        //ボード交換中になったらチャット無しに戻るので
        SetScreenEffect(true);

        //演出中はジャンプできません
        isJump = true;

        //飛ばすボードの表示を切って演出を表示
        charaMgr.BoardRollHighJumpEffect(this.currentBoardId, true);

        // Particles on the outgoing board are reset; currentBoardId must have a view in
        // makedDataViewDict.
        foreach (var kvp in makedDataViewDict[this.currentBoardId].GetPanelData())
        {
            kvp.Value.ReleaseParticleReset();
        }

        ReleaceEffectView.gameObject.SafeActive(false);
        //ボードを回転させて消します
        makedDataViewDict[this.currentBoardId].BoardRollOut
        (
            new System.Action
            (
                AnimationBoardRollOutFinished
            )
        );
    }

    //切り替え元のボードが回転して消えたら
    void AnimationBoardRollOutFinished()
    {
        //切り替え元のボードを半透明状態にしていたら透明度を元に戻し
        //キャラを消します(演出があるので)
        charaMgr.BoardCharaNotActive(this.currentBoardId);

        //新しいボードの場所を指す矢印を表示するかを決めています
        var show = 1 < dataMgr.GetDefaultBoard().releaseOrderNum ? true : false;
        // The spot group shows only when the new default board's releaseOrderNum is above 1; for
        // the first board it is hidden.
        gmoSpotGroup.gameObject.SafeActive(show);

        // The incoming board is the default set earlier by ChangeBoard or
        // OnSuccessBoardReleaseApi.
        makedDataViewDict[dataMgr.defaultBoardId].BoardRollIn
        (
            new System.Action
            (
                AnimationBoardRollInFinished
            )
        );
    }
    //向こうから新しいボードが来て、着地までを演出
    void AnimationBoardRollInFinished()
    {
        //例は覚醒から持ってきたので、着地したらエフェクトが消えてるとか
        charaMgr.BoardRollLandingEffect(this.dataMgr.defaultBoardId);

        //ジャンプ（動き）はできる
        isJump = false;

        //演出終了
        this.SetScreenEffect(false);
        // Input comes back only here, at the end of the roll chain.
        this.gmoCover.SafeActive(false);
    }
    /// <summary>
    /// パネルの交換演出依頼用メソッド
    /// </summary>
    public void OnReversBoardAnimationFadeAction()
    {
        // Rebuilds the default board and then shows only its view, hiding every other cached
        // board.
        this.CreatePanel(dataMgr.defaultBoardId);

        //今表示してるボード以外は切る
        foreach (var kvp in makedDataViewDict)
        {
            kvp.Value.gameObject.SetActive(false);
        }
        makedDataViewDict[this.dataMgr.defaultBoardId].gameObject.SetActive(true);
    }
    #endregion

    /// <summary>
    /// パネルの解放演出
    /// </summary>
    void ShowPanelReleaseEffect(IDictionary<int, MstGrowthBoardPanelData> panelDict, MstGrowthBoardPanelData panelData)
    {
        // Passes the effect the released panel, the card, the character manager, the board view
        // and the panel's view; both views are looked up by panelData.boardId.
        if (null != releaseEffectView)
        {
            releaseEffectView.InitReleaseEffect(panelData,
                                                this.dataMgr.userCard,
                                                this.charaMgr,
                                                makedDataViewDict[panelData.boardId],
                                                makedDataViewDict[panelData.boardId].GetPanelData(panelData.panelIndex),
                                                this.isPanelReleaseEffect);
        }
    }

    /// <summary>
    /// カードの覚醒(時)アニメ(を使っているのでわかりづらいですがジャンプ演出)
    /// </summary>
    protected void AnimationArousalHighJumpOnBoard()
    {
        //演出中は矢印を押せないように
        var header = AppSceneManager.CurrentScene<AppScene>().headerCtrl;
        // Header and back button stay off from this jump until AnimationArousalLandingOnBoard
        // turns them back on.
        header.ActivateHeader(false);
        header.ActivateBackButton(false);

        //飛ばすボードの表示を切って演出を表示
        charaMgr.BoardRollHighJumpEffect(this.currentBoardId, true);

        // The over-limit frame is hidden here and turned back on only in AnimationArousalEnd.
        AnimationFashonableActive(false);
    }

    /// <summary>
    /// Starts the move-in phase that CompleteCardInUpdate steps each frame.
    /// </summary>
    protected void AnimationCardMoveStart()
    {
        isCompleteCardMoveStart = true;
    }

    protected void AnimationArousalLanding()
    {
        charaMgr.EffectLanding();
    }
    protected void AnimationArousalClapCard()
    {
        charaMgr.EffectClapCard();
    }

    protected void AnimationExtraRarityClapCard()
    {
        //セリフネジ一本
        var voice = Cache.mst.GetVoiceData(210101);
        // Plays a fixed voice for the card's character and passes the clap effect as the callback
        // to PlayVoice.
        AppAudioManager.PlayVoice(this.userCardData.mstCard.charaData, voice, this.charaMgr.EffectClapCard);
    }

    //アニメーションから効果音を呼びたい時に使用
    public void AnimationPlaySe(int seId)
    {
        AppAudioManager.PlaySE(seId, Cache.CACHE_TYPE.PANEL);
    }

    //各カードから、効果音を流すメソッド
    protected void AnimationArousalIntoCard()
    {
        charaMgr.EffectIntoCard();
    }

    protected void AnimationArousalChangeBgCard()
    {
        // The background card image switches to the changed card only when both exist.
        if (imgCardDataView != null && ChangedCardData != null)
        {
            imgCardDataView.InitCardImage(ChangedCardData.mstCard, ChangedCardData.costumeNo);
        }
    }
    /// <summary>
    /// ツキノキャラの交換
    /// </summary>
    protected void AnimationChangeArousal()
    {
        // Reinitialises the board character on currentBoardId with the changed card's costume,
        // then the effect SD character, whose board display is turned off.
        if (ChangedCardData != null)
        {
            var userCostume = ChangedCardData.costumeData;
            charaMgr.InitChara(currentBoardId, dataMgr.GetLastReleasedPositionId(currentBoardId), makedDataViewDict[currentBoardId], userCostume, true);
            charaMgr.InitEffectSDchara(userCostume);
            //アニメーションロジックつく前は置くと表示がおかしくなるのでナシでおけ
            if (charaMgr.effectSDCharaView != null)
            {
                charaMgr.effectSDCharaView.SetBoardNotActive();
            }
        }
    }

    protected void AnimationArousalExitCard()
    {
        // The character is shown again one frame after the exit effect, through
        // ChangeStateNotActive.
        charaMgr.effectSDCharaView.SetEffectExitCard();

        //キャラが表示されてないから一瞬表示されている感じにみえる(このメソッドを挟めば)
        CallbackWaitForFrame(ChangeStateNotActive, 1);
    }

    void ChangeStateNotActive()
    {
        charaMgr.effectSDCharaView.DisplayCharactor(true);
        //ここで他のエフェクトを解除していないとくるくるし続ける------
        charaMgr.effectSDCharaView.SetPetActivate(false, false);
        // Pet activation is switched off first and then back on.
        charaMgr.effectSDCharaView.SetPetActivate(true, true);
    }

    protected void AnimationArousalHighJump()
    {
        charaMgr.EffectHighJump();
    }

    //SR覚醒はもともとの音声と言葉を使います
    protected void AnimationExtraRarityHighJump()
    {
        // The extra-rarity jump plays a random voice of the card's own character before the high
        // jump effect.
        AppAudioManager.PlayRandomVoiceByType(this.userCardData.mstCard.charaData, AppDefine.VOICE_TYPE.LIVE_GAME_RESULT_A, null, 0);
        charaMgr.EffectHighJump();
    }

    protected void AnimationCardMoveEnd()
    {
        // Ends the float phase and starts the move-out; resetting the counter lets the move-out
        // count a full moveCardTakeFlame frames from zero.
        this.isCompleteCardFloat = false;
        this.completeCardFloatCount = 0;
        this.isCompleteCardMoveEnd = true;
    }

    //成長ボードの場所に戻ってきた)
    protected void AnimationArousalLandingOnBoard()
    {
        // Undoes the header lock from AnimationArousalHighJumpOnBoard, shows the landing effect on
        // currentBoardId, and replaces the original card image with the after-card view that
        // matches isExtraRatiry.
        var header = AppSceneManager.CurrentScene<AppScene>().headerCtrl;
        header.ActivateHeader(true);
        header.ActivateBackButton(true);
        //キャラの下エフェクト出すためフラグをオン
        charaMgr.BoardRollLandingEffect(this.currentBoardId);

        userCardView.cardImageView.gameObject.SafeActive(false);
        arousalCardView.gameObject.SafeActive(!isExtraRatiry);
        extraRarityCardView.gameObject.SafeActive(isExtraRatiry);
    }
    /// <summary>
    /// Opens the reward modal and turns the over-limit frame back on after it was hidden at the
    /// jump.
    /// </summary>
    protected void AnimationArousalEnd()
    {
        // 覚醒後のカードからボードモーダルを開く
        OpenCompleteRewardModal();

        //ここに限り上限突破可能フラグをオンに戻す
        AnimationFashonableActive(true);
    }

    public void AnimationFashonableActive(bool isActive)
    {
        userCardView.SetActiveFashonableMax(isActive);
    }
    #region ボード計算

    void CalcScreenSize()
    {
        AppDebug.Log("CalcScreenSize" + rectTransform.rect, "Develop");

        // The divisor 20 matches moveCardTakeFlame and (80, 240) matches the snap in
        // CompleteCardInUpdate; a 1000 by 600 rect gives (500 - 80) / 20 = 21 and (300 - 240) / 20
        // = 3 per frame.
        moveCardPosXValueParFrame = ((this.rectTransform.rect.width / 2) - 80) / 20;
        moveCardPosYValueParFrame = ((this.rectTransform.rect.height / 2) - 240) / 20;
    }

    bool CompCheck(int boardId)
    {
        // A board is complete when its cleared panel count equals its master panel count, for
        // example 12 of 12; a board missing from mstPanelData is never complete.
        if (dataMgr.mstPanelData.ContainsKey(boardId))
        {
            //データ取得処理
            var dataLength = dataMgr.mstPanelData[boardId].Count;
            var boardLen = dataMgr.GetClearPanelCount(boardId);

            return dataLength == boardLen ? true : false;
        }
        return false;
    }

    #endregion

    #region 未取得パネルを指定までまとめて解放演出

    /// <summary>
    /// panelData未指定で未取得パネルすべて　指定した物までの未取得パネルを返す
    /// </summary>
    /// <param name="panelData"></param>
    /// <returns></returns>
    List<MstGrowthBoardPanelData> FindLockPanel(MstGrowthBoardPanelData panelData)
    {
        // Always reads the default board, whatever board the given panel belongs to.
        var nowBoardId = dataMgr.defaultBoardId;
        var panelListDic = dataMgr.GetBoardPanelData(nowBoardId);

        var rerturnList = new List<MstGrowthBoardPanelData>();

        // With null, every non-released panel of the board is returned in dictionary order.
        if (panelData == null)
        {
            foreach (var kvp in panelListDic)
            {
                var status = dataMgr.GetPanelStatus(kvp.Value);

                if (status != DEFINE_GROWTH_BOARD.PANEL_STATUS.RELEASED)
                {
                    var mstPanelData = kvp.Value;
                    rerturnList.Add(kvp.Value);
                }
            }
        }
        else
        {
            //0基底の配列
            var panelId = panelData.panelIndex;
            // Otherwise the chain is walked from the tapped panel through lastPanelIndex until a
            // released panel or a missing index: if panel 5 points to 4, 4 points to 3 and 3 is
            // released, the result is [5, 4].
            while (panelListDic.ContainsKey(panelId))
            {
                var tempPanelData = panelListDic[panelId];
                var tempStatus = dataMgr.GetPanelStatus(tempPanelData);

                if (tempStatus != DEFINE_GROWTH_BOARD.PANEL_STATUS.RELEASED)
                {
                    // Setting -1 in the released branch ends the walk, as long as no panel uses
                    // that index.
                    panelId = tempPanelData.lastPanelIndex;
                    rerturnList.Add(tempPanelData);
                }
                else
                {
                    //解放済みなら無視して回さない
                    panelId = -1;
                }
            }
        }
        return rerturnList;
    }

    /// <summary>
    /// 一括解放モーダルで解放ダイヤから解放するか、誕生石から解放するかが選択された時に
    /// これが呼ばれる
    /// </summary>
    /// <param name="flag"></param>
    void OnDecideAllRleasePanel(bool flag)
    {
        // Records whether diamonds pay for the chain, then starts the first pass.
        isVirtualMoney = flag;
        isPanelReleaseEffect = true;
        ReuqestPanelInBulkRelease();
    }

    /// <summary>
    /// 渡されたリストをIndexで管理して順番に送ってリストを消していきます
    /// </summary>
    void ReuqestPanelInBulkRelease()
    {
        // Each pass calls LockInput(false) first; LockInput(true) is called only once nothing is
        // left to send.
        AppManager.LockInput(false);
        MstGrowthBoardPanelData rePanelData = null;

        var releaseCounter = 0;
        // Statuses are reread on each pass, so a panel can become the pick once the one before it
        // is recorded as cleared; the first CAN_RELEASE or CANNOT_RELEASE panel in list order is
        // sent.
        foreach (var releasePanel in releasePanelList)
        {

            var status = dataMgr.GetPanelStatus(releasePanel);

            if (status == DEFINE_GROWTH_BOARD.PANEL_STATUS.CAN_RELEASE ||
                status == DEFINE_GROWTH_BOARD.PANEL_STATUS.CANNOT_RELEASE)
            {
                if (rePanelData == null)
                {
                    rePanelData = releasePanel;
                }
            }

            if (status != DEFINE_GROWTH_BOARD.PANEL_STATUS.RELEASED)
            {
                releaseCounter++;
            }
        }

        // One request per pass; its success handler waits for the effect and then calls this
        // method again, so passes continue until no panel in the list qualifies.
        if (rePanelData != null)
        {
            IDictionary<object, object> data = new Dictionary<object, object>();
            data.Add("item_id", userCardData.cardId);
            data.Add("growth_board_id", rePanelData.boardId);
            data.Add("growth_board_panel_id", rePanelData.panelIndex);
            data.Add("is_virtual_money", isVirtualMoney ? 1 : 0);

            RequestApiAccess("growthBoard/Releasepanel", data,
                                 (access, appData) =>
                                 {

                                     SuccessPanelInBulkRelease(access, appData);
                                 }, null);
        }
        else
        {
            AppManager.LockInput(true);
            AppDebug.Log("解放できるパネルがありません", "Develop");
        }
    }

    void SuccessPanelInBulkRelease(ServerAccess access, AppData appData)
    {
        // The response is applied exactly as for a single release before the wait begins.
        OnSuccessPanelReleaseApi(access, appData);
        StartCoroutine(WaitReleaseEffect());
    }

    IEnumerator WaitReleaseEffect()
    {
        // Waits frame by frame while releaseEffectView plays; with no view assigned it moves on at
        // once.
        while (isPlayingReleaseEffect)
        {
            yield return null;
        }

        isPanelReleaseEffect = false;
        //待機後ここに来る
        ReuqestPanelInBulkRelease();
    }

    void OpenCompleteRewardModal()
    {
        // Rewards are read from the default board's completeRewardGroupId.
        var mstGrowthBoard = Cache.mst.growthBoard[this.dataMgr.defaultBoardId];

        var rewardList = Cache.mst.GetGrowthBoardCompleteReward(mstGrowthBoard.completeRewardGroupId);

        //Cacheで処理を受け取れないので、ここで強引にカードが放されるように調整する
        if (isEvolutioned && rewardList.Count > 0 && userCardData != null && ChangedCardData != null && userCardData.costumeId != ChangedCardData.costumeId)
        {
            // After an evolution that changed the costume, the new costume is added as a reward
            // when the list lacks it, so the modal shows it; the entry reuses the first reward's
            // group id with num 1.
            var findFlag = false;

            foreach (var elem in rewardList)
            {
                if (elem.targetId == ChangedCardData.costumeId)
                {
                    findFlag = true;
                }
            }

            if (!findFlag)
            {
                // Count > 0 was checked above, so the first entry exists.
                var rewardData = rewardList[0];

                AppData param = TreeData.Map;

                param["complete_reward_group_id"] = (TreeData)rewardData.completeRewardGroupId;
                param["reward_type"] = (TreeData)(int)AppDefine.REWARD_TYPE.COSTUME;
                param["target_id"] = (TreeData)ChangedCardData.costumeId;
                param["num"] = (TreeData)1;

                var evolveCompReward = new MstGrowthBoardCompleteRewardData(param);


                rewardList.Add(evolveCompReward);
            }
        }

        // Closing the modal calls OnClosedCompleteRewardModal.
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/GetItemListModal"), true,
                              (modal) =>
                              {
                                  var ctrl = modal as GetItemListModalController;
                                  if (null != ctrl)
                                  {
                                      ctrl.title = "コンプリート報酬";
                                      ctrl.SetData(rewardList, this.OnClosedCompleteRewardModal);
                                  }
                              });
    }

    /// <summary>
    /// コンプリート報酬に覚醒変化後コスチュームがあった場合の処理
    /// </summary>
    void OnClosedCompleteRewardModal()
    {
        // After an evolution the page is reopened with the new card id, since
        // OnSuccessPanelReleaseApi removed the old card from the cache.
        if (ChangedCardData != null && isEvolutioned)
        {
            PageManager.ReOpen(true, ChangedCardData.cardId);
        }
    }
    #endregion
}
