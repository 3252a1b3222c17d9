/*
 * Drives the talent-bloom card detail page for the user card passed as argument. For most
 * characters it first requests fashion (luck) cost data from the server, and only then lets the
 * base panel continue building the view. It fills a CardDetailDataView and switches it between
 * parameter, training and fashion modes, and while the card is enlarged the navigation handlers
 * return early. Training and fashion input from the data view is sent to the server. A successful
 * fashion-up runs a small step machine: a reward modal, then a new-rarity modal, then a view
 * refresh. Max-rarity cards also get a row of costume buttons that send costume change requests.
 */
using UnityEngine;
using System.Collections;
using Syrobex;

using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 　​才能開花カード詳細
/// </summary>
public class TalentCardDetailPanelController : PanelController
{
    #region Variable
    //----------------------------------------
    // Variable
    //----------------------------------------

    // StateAnimationPath
    private readonly int AnimPathHashCard = Animator.StringToHash("Base Layer.Card");
    /// <summary>
    /// These path hashes are compared with fullPathHash from layer 0 to tell whether the card is at
    /// rest, enlarged, or the fashion-max effect is still playing.
    /// </summary>
    private readonly int AnimPathHashFullScreen = Animator.StringToHash("Base Layer.FullScreen");
    private readonly int AnimPathHashOsyare = Animator.StringToHash("Base Layer.OsyareMax");
    
    /// <summary>
    /// Chooses which display OnInfChangeButton switches to next; it is set back to true each time
    /// the page appears.
    /// </summary>
    private bool isInfoParam = true;

    private UserCardData uCard = null;

    /// <summary>
    /// Set when an enlarge starts and cleared when a shrink starts. While it is set, the navigation
    /// and costume handlers do nothing, and OnBack shrinks the card instead of leaving.
    /// </summary>
    private bool isExpansion = false;  //拡大しているか

    /// <summary>
    /// Created only from the "card/luck/top" response; for characters that skip that request it
    /// stays null and is passed to the data view as null.
    /// </summary>
    private FashionableData fashionableData = null;
    
	/// <summary>
	/// Rewards from the latest fashion-up response, shown by the ITEM step.
	/// </summary>
	private List<GetItemData> getItemList = new List<GetItemData>();

    private bool isNewRearity = false;

    /// <summary>
    /// Current step of the post-fashion-up sequence. NextStep adds one, so the enum order NONE,
    /// ITEM, REARITY, FINISH is the order the steps run in.
    /// </summary>
    private CHECK_STEP step = CHECK_STEP.NONE;

    private enum CHECK_STEP
    {
        NONE,
        ITEM,
        REARITY,
        FINISH,
    }
    private List<CardCostumeChangeButton> costumeChangeButtonList = new List<CardCostumeChangeButton>();

    #endregion
    //----------------------------------------
    #region Serialize class
    //----------------------------------------

    /// <summary>
    /// 　​才能開花カード詳細 View Prefubs
    /// </summary>
    [SerializeField, Space, DisplayName("CardDetailDataViewオブジェクト")]
    private CardDetailDataView dataview = null;

    [SerializeField, DisplayName("オシャレMAXアニメーター")]
    private Animator fashionableAnimator = null;

    /// <summary>
    /// 拡大アニメーター
    /// </summary>
    [SerializeField, DisplayName("カード拡大アニメーター")]
    private Animator animator = null;
    
    [SerializeField, DisplayName("詳細ボタン")]
    private ButtonComponent btnDetails = null;

    [SerializeField, DisplayName("オシャレボタン")]
    private ButtonComponent btnFashionable = null;

    [SerializeField, DisplayName("育成ボタン")]
    private ButtonComponent btnTraining = null;

    [SerializeField, DisplayName("ツキノボードボタン")]
    private ButtonComponent btnGrowthBoad = null;

    [SerializeField, DisplayName("カードボタン")]
    private ButtonComponent btnCard = null;
    
    [SerializeField, DisplayName("通常拡大アニメーション")]
    private RuntimeAnimatorController runAnimNormalExpansion = null;
    
    [SerializeField, DisplayName("レア度４拡大アニメーション")]
    private RuntimeAnimatorController runAnimFullScreenExpansion = null;
    
    [SerializeField, DisplayName("SDキャラボタン")]
    private ButtonComponent btnSDChara = null;

    [SerializeField, DisplayName("プロフィールボタン")]
    private ButtonComponent profileButton = null;

    [SerializeField, DisplayName("オシャレMAXアイコンView")]
    private GameObject objRibon = null;

    [SerializeField, DisplayName("コスチューム切り替えボタンRoot")]
    private Transform trnCosChangeButton = null;

    [SerializeField, DisplayName("オシャレボタンのグレーアウト")]
    private GameObject objGrayFashonableButton = null;

    #endregion
    //----------------------------------------
    #region Production-DESIGN method
    //----------------------------------------
    protected override void ViewActionPrep()
    {
        // With no UserCardData argument the card from the previous display is kept.
        UserCardData targetCard = GetArgument<UserCardData>();
        if(targetCard != null)
        {
            uCard = targetCard;
        }

        // 万です、チアキは除く
        if(uCard.mstCard.charaData.mainGroupId != 4004 && uCard.mstCard.charaData.mainGroupId != 5001)
        {
            // Cards whose character mainGroupId is neither 4004 nor 5001 request fashion cost data
            // first, and base.ViewActionPrep runs only in SuccessedFashionable, so the rest of
            // setup waits for the server. The grey-out state set here is read again in
            // ViewActionInstantiate.
            objGrayFashonableButton.gameObject.SetActive(false);
            Dictionary<object,object> requestParam = new Dictionary<object,object>()
            {
                {"card_item_id", uCard.cardId},
            };
            RequestApiAccess("card/luck/top",requestParam , SuccessedFashionable, null, null, Access.LOADER_TYPE.Normal);
        }
        // 万です、チアキのみ
        else
        {
            // For the two excluded groups the fashion button is greyed and setup continues at once
            // without a request.
            objGrayFashonableButton.gameObject.SetActive(true);
            base.ViewActionPrep();
        }
    }

    /// <summary>
    /// オシャレposFinish
    /// </summary>
    private void SuccessedFashionable(ServerAccess access, AppData appData)
    {
        //データベース操作
        if(null != appData && appData.ContainsKey("action"))
        {
            // Item id and count are read directly from "luck_cost_item"; if "action" or that key
            // is absent, fashionableData keeps its previous value.
            var action = appData["action"];
            if(action.ContainsKey("luck_cost_item"))
            {
                int itemNum = (int)action["luck_cost_item"]["num"];
                MstItemData item = Cache.mst.GetItemData((int)action["luck_cost_item"]["item_id"]);
                fashionableData = new FashionableData(item, itemNum);
            }
        }

        // Runs whether or not the response carried cost data, so setup always continues after a
        // successful request.
        base.ViewActionPrep();
    }
    
    
    /// <summary>
    /// プリロードリソースデータを追加する
    /// </summary>
    /// <param name="downloader"><see cref="ResourceDownLoad"/></param>
    protected override void AddPreloadResource(ref ResourceDownLoad downloader)
    {
        downloader.AddCardImage(uCard.mstCard, uCard.awakingCount, true);

        // 才能開花の透明状態になる前に音声を利用する可能性のあり、なんと音声の必要数は大量にあり　なので回避する
        if (uCard != null && uCard.mstCard != null) {
            downloader.AddVoiceResource(uCard.mstCard.charactorId, 14, true, AppCriAtom.BIND_TYPE.TEMP);
        }

        return;
    }

    /// <summary>
    /// Viewの初期化
    /// ・表示に必要なデータの作成
    /// </summary>
    protected override void ViewActionInstantiate()
    {
        // アニメーション
        if (null != animator)
        {
            //レア度4の場合、拡大アニメーションが特殊なのでこちらから指定する
            if (uCard.mstCard.backgroundItemId == 0)
            {
                //通常
                animator.runtimeAnimatorController = runAnimNormalExpansion;
            }
            else
            {
                //レア度4
                animator.runtimeAnimatorController = runAnimFullScreenExpansion;
            }
        }

        btnDetails.SetBtnInit(OnDetailsButton);
        btnTraining.SetBtnInit(OnTrainingButton);

        // The fashion button gets a click handler only when its grey-out overlay is hidden, that
        // is, only when the "card/luck/top" request was made.
        if (!objGrayFashonableButton.activeSelf)
        {
            btnFashionable.SetBtnInit(OnFashionableButton);
        }

        btnGrowthBoad.SetBtnInit(OnGrowthBoardButton);
        btnCard.SetBtnInit(OnExpansionAnimation);
        btnSDChara.SetBtnInit(SDCharaRandomAction);
        profileButton.SetBtnInit(OnProfileButton);

        //「詳細」と「育成」
        btnDetails.State     = true;
        // The page opens in parameter mode to match ChangeDisplay(Param) below, so the first press
        // of the details button is ignored.
        btnTraining.State    = false;
        btnFashionable.State = false;


        if (null != dataview) {
            dataview.CardDataTalentInitDisplay(uCard, true);
            dataview.ChangeDisplay(CardDetailDataView.DisplayMode.Param);
            // Hands the data view the callbacks it uses when training or fashion input is
            // confirmed; TrainingAction and FashionableAction send the server requests.
            dataview.TrainingDataSet(TrainingAction);
            dataview.FashionableDataSet(fashionableData, FashionableAction);
        }

        //オシャレlvMAXの演出を出すかどうかのチェック
        if (uCard.luckParam == uCard.mstCard.luckMax && uCard.isSetExtraRarity == false) {
            // The fashion-max ribbon shows only when luckParam equals the master luckMax exactly
            // and no extra rarity is set on the card.
            objRibon.gameObject.SetActive(true);
        }

        // Rarity5じゃなかったらボタン非表示
        if (uCard.mstCard.rarityId != AppDefine.NORMAL_MAX_RARITY) {
            // Costume buttons are built only for cards at AppDefine.NORMAL_MAX_RARITY; for any
            // other rarity their container is hidden.
            trnCosChangeButton.gameObject.SafeActive(false);
        } else {
            CreateCardCostumeChangeButton();
        }

        base.ViewActionInstantiate();
    }

    /// <summary>
    /// 表示された
    /// </summary>
    protected override void ViewActionWillApper() {
        // チュートリアルによるボタンの連打対策
        if (beforePanelName == "GASHA_RESULT" || beforePanelName == "LIVE_FINAL_CONFIRMATION" ||
            beforePanelName == "LIVE_CARD_SELECT" || beforePanelName == "RUNGAME_UNIT_SELECT" ||
            Syrobex.PageManager.GetCurrentPage<SugorokuPageController> () != null) {
            // Arriving from the gacha result, live or run-game selection pages, or while a
            // Sugoroku page is current, disables the growth board, profile, fashion, details and
            // training buttons. Card tap, SD character and costume buttons stay active.
            if(null != btnGrowthBoad)
                btnGrowthBoad.Disable();

            if (null != profileButton)
                profileButton.Disable();

            if (null != btnFashionable)
                btnFashionable.Disable();

            if (null != btnDetails)
                btnDetails.Disable();

            if (null != btnTraining)
                btnTraining.Disable();
        }
        isInfoParam = true;

        base.ViewActionWillApper();
    }

    #region ボタン側のアクションに関係する処理
    /// <summary>
    /// カード状態変更（拡大アニメーション呼び出し）
    /// </summary>
    private void OnExpansionAnimation()
    {
        AppScene appScene = AppSceneManager.CurrentScene<AppScene>();

        //カードの状態と拡大アニメーションに使用しているフレーム一致チェック
        //これをしない限り左上の「←」ボタンを大きいサイズで操作できてしまう
        //＊拡大前/縮小前にモーションを取ろうとするとMecanim側の動き始めるまでの最小時間となる「0.00917とか」で処理できない！
        AnimatorStateInfo  state = animator.GetCurrentAnimatorStateInfo(0);
        // A tap while Card is the current state enlarges, and a tap while FullScreen is current
        // shrinks. Any other state, such as mid-transition, matches neither, and isExpansion is
        // left unchanged.
        if (state.fullPathHash == AnimPathHashCard)
        {
            // Enlarging hides the header and its back button, so only a card tap or OnBack can
            // shrink the card again.
            appScene.headerCtrl.ActivateHeader(false);

            //拡大
            animator.SetBool("isExpansion", true);  //拡大フラグ：ON
            appScene.headerCtrl.ActivateBackButton(false);
            
            //カードの状態を「拡大状態」に制御する
            this.isExpansion = true;

            // オシャレMAX非表示
            dataview.SetActiveFashonableMax(false);
        }
        else if (state.fullPathHash == AnimPathHashFullScreen)
        {
            // Shrinking restores the header and back button and clears the flag that blocks the
            // other buttons.
            appScene.headerCtrl.ActivateHeader(true);

            //縮小
            animator.SetBool("isExpansion", false); //拡大フラグ：OFF
            appScene.headerCtrl.ActivateBackButton(true);

            //カードの状態を「縮小状態」に制御する
            this.isExpansion = false;
        }
    }

    /// <summary>
    /// 戻るコントローラー
    /// </summary>
    public override void OnBack()
    {
        // 拡大中の場合
        if(isExpansion == true)
        {
            // アニメーション実行
            OnExpansionAnimation();
        }
        // 拡大中じゃない場合
        else
        {
            // 遷移した画面側から才能開花カードパネルへ呼ばれた場合
            UserUnitData targetUnitData = GetArgument<UserUnitData>();
            // When the page was opened with a UserUnitData argument, going back passes that unit
            // to the previous page; otherwise the default back is used.
            if(targetUnitData != null)
            {
				// ユニットの才能開花パネルへBack
                PageManager.Back(true, targetUnitData);
            }
            else
            {
                // デフォルト
                base.OnBack();
            }
        }
    }

    /// <summary>
    /// 才能開花ボードへのボタン
    /// </summary>
    public void OnGrowthBoardButton()
    {
        // 拡大中の場合
        if(isExpansion == true)
        {
            return;
        }

		// Training input is reset before the growth board page opens with this card's id.
		dataview.TrainingReset();

        // 才能開花ボードへのボタンが押下された
        PageManager.AddOpen("TALENT_GROWTH_BOARD", true, uCard.cardId);
    }

    /// <summary>
    /// 情報⇔パラメーターの切り替えボタン
    /// </summary>
    private void OnInfChangeButton()
    {
        // 拡大中の場合
        if(isExpansion == true)
        {
            return;
        }

        if(null == dataview)
        {
            return;
        }

        // Alternates between training and parameter display; leaving training also resets its
        // input.
        if(isInfoParam == true)
        {
            dataview.ChangeDisplay(CardDetailDataView.DisplayMode.Training);
        }
        else
        {
            dataview.ChangeDisplay(CardDetailDataView.DisplayMode.Param);

			dataview.TrainingReset();
        }
        isInfoParam = !isInfoParam;
    }

    /// <summary>
    /// 詳細ボタン
    /// </summary>
    private void OnDetailsButton()
    {
        // 拡大中の場合
        if(isExpansion == true)
        {
            return;
        }

        if(null == dataview)
        {
            return;
        }
        // Pressing the tab of the mode already shown does nothing, so the reset below runs only on
        // a real switch.
        if(dataview.displayMode == CardDetailDataView.DisplayMode.Param)
        {
            return;
        }
        
        btnDetails.State     = true;
        btnTraining.State    = false;
        btnFashionable.State = false;

        // PageReset runs before ChangeDisplay, so it resets the mode being left, for example
        // Training when switching to Param.
        PageReset();

        dataview.ChangeDisplay(CardDetailDataView.DisplayMode.Param);
		dataview.TrainingReset();
    }
    
    /// <summary>
    /// 育成ボタン
    /// </summary>
    private void OnTrainingButton()
    {
        // 拡大中の場合
        if(isExpansion == true)
        {
            return;
        }

        if(null == dataview)
        {
            return;
        }
        if(dataview.displayMode == CardDetailDataView.DisplayMode.Training)
        {
            return;
        }

        btnDetails.State     = false;
        btnTraining.State    = true;
        btnFashionable.State = false;

        PageReset();

        dataview.ChangeDisplay(CardDetailDataView.DisplayMode.Training);
    }

    /// <summary>
    /// オシャレボタン
    /// </summary>
    private void OnFashionableButton()
    {
        // 拡大中の場合
        if (isExpansion == true)
        {
            return;
        }

        if (null == dataview)
        {
            return;
        }
        if (dataview.displayMode == CardDetailDataView.DisplayMode.Fashionable)
        {
            return;
        }

        btnDetails.State = false;
        btnTraining.State = false;
        btnFashionable.State = true;

        PageReset();

        dataview.ChangeDisplay(CardDetailDataView.DisplayMode.Fashionable);

    }
    /// <summary>
    /// page系のリセット
    /// </summary>
    private void PageReset()
    {
        if(null == dataview) {
            return;
        }

        // page系のリセット
        switch (dataview.displayMode)
        {
            // Only Training and Fashionable keep page state; Param has no case and resets nothing.
            case CardDetailDataView.DisplayMode.Training:
                dataview.TrainingReset();
                break;

            case CardDetailDataView.DisplayMode.Fashionable:
                dataview.FashionableReset();
                break;
        }
    }
    #endregion

    #region コスチューム切り替え処理

    /// <summary>
    /// コスチューム切り替えボタンクリック時の処理
    /// </summary>
    private void OnCosChangeButton(int targetCostumeId, int costumeNo) {
       
        // 拡大中の場合、API処理中
        if(isExpansion == true || IsProcess(checkAccess:true, checkScene:true,checkModal:true)) {
            // Ignored while enlarged or while an API access, scene change or modal is in progress.
            return;
        }
        
        // ボタンの選択を更新
        foreach (CardCostumeChangeButton button in costumeChangeButtonList) {
            // Marks only the button with the matching costumeNo as selected, before the server
            // replies; the card data is refreshed in SuccessedUpdateCostume.
            button.buttonComponent.State = (button.costumeNo == costumeNo ? true : false);
        }

        //リクエストパラメーターを定義（「card/costume/change」用）
        Dictionary<object,object> requestParam = new Dictionary<object,object>()
        {
            { "card_item_id",       uCard.cardId},
            { "costume_item_id",    targetCostumeId },
        };
        RequestApiAccess("card/costume/change",requestParam , SuccessedUpdateCostume, null, null, Access.LOADER_TYPE.Normal);

    }
    #endregion

    #region 自分カード成長処理

    /// <summary>
    /// トレーニング条件が整った際に処理をしてくれる部分のメソッド
    /// </summary>
    /// <param name="userPoint">リンゴ擦り回数</param>
    /// <param name="isLvUp">リンゴ擦りによって、カードがレベルアップするかどうか</param>
    private void TrainingAction(int userPoint, bool isLvUp) {
        // userPoint comes from the data view. Zero or less only plays the touch sound and sends no
        // request.
        if (0 < userPoint) {
            AppAudioManager.Instance.PlaySe((int)SDDefine.SE_INDEX.CARD_TRAINING, Cache.CACHE_TYPE.PANEL, true);

            if(dataview != null && isLvUp) {
                // The banzai animation and a random voice play only when the data view reports
                // that the points will level the card up.
                dataview.SDBanzaiAction();
                AppAudioManager.PlayRandomVoiceByType(uCard.mstCard.charaData, 1401, null, 0, 0);
            }

            var requestParam = new Dictionary<object, object>() {
                { "item_id", uCard.cardId },
                { "point", userPoint },
            };
            // This request sends the card id under "item_id", while the other card requests in
            // this class use "card_item_id".
            RequestApiAccess("shop/recycle/cardexp", requestParam, OnSuccessRequestTraining, null, null, Access.LOADER_TYPE.Normal);
        } else {
            AppAudioManager.Instance.PlaySe( (int)SDDefine.SE_INDEX.TOUCH, Cache.CACHE_TYPE.PANEL, true );
        }
    } /* TrainingAction */

    /// <summary>
    /// After a training request succeeds, the training page and the card display are redrawn.
    /// </summary>
    private void OnSuccessRequestTraining(ServerAccess access, AppData appData) {
        if(dataview != null) {
            dataview.TrainingViewUpdate();
            dataview.CardDataTalentInitDisplay( uCard, false );
        }
    }
    #endregion

    #region カード解放処理(オシャレ)

    /// <summary>
    /// オシャレ条件が整った際に処理をしてくれる部分のメソッド
    /// </summary>
    /// <param name="addLuckNum">オシャレ加算数</param>
    private void FashionableAction(int addLuckNum) {
        // An amount of zero or less sends nothing and plays no sound.
        if (0 < addLuckNum) {
            AppAudioManager.Instance.PlaySe((int)SDDefine.SE_INDEX.CARD_TRAINING, Cache.CACHE_TYPE.PANEL, true);

            if(dataview != null ) {
                dataview.SDBanzaiAction();
                AppAudioManager.PlayRandomVoiceByType(uCard.mstCard.charaData, 1401, null, 0, 0);
            }

            var requestParam = new Dictionary<object, object>() {
                { "card_item_id", uCard.cardId },
                { "add_luck_num", addLuckNum },
            };
            RequestApiAccess("card/luck/up", requestParam, OnSuccessRequestFashionable, null, null, Access.LOADER_TYPE.Normal);
        } 
    } /* FashionableAction */
    
    
    private void OnSuccessRequestFashionable(ServerAccess access, AppData appData) {
        
        // 初期化
        getItemList.Clear();
        // Reset on each response so rewards or the rarity flag from a previous fashion-up never
        // carry over.
        isNewRearity = false;

        // データベース操作
        if (null != appData && appData.ContainsKey("action")) {
            var action = appData["action"];

            // アイテム関係
            if (action.ContainsKey("luck_cost_item")) {
                var items = action["luck_cost_item"];
                // Here "luck_cost_item" is read as an array, and its first element's count updates
                // fashionableData, which must already exist from SuccessedFashionable.
                int itemNum = (int)action["luck_cost_item"][0]["num"];
                fashionableData.SetItemCount(itemNum );

                var getItems = action;
                if (getItems.ContainsKey("get_items") && getItems["get_items"].ContainsKey("item")) {
                    foreach (AppData item in getItems["get_items"]["item"].getArray) {
                        getItemList.Add( new GetItemData(item) );
                    }
                }

                // オシャレMaxか
                if (uCard.luckParam == uCard.mstCard.luckMax) {
                    // カード拡張レア度情報
                    if (action.ContainsKey("card_extra_rarity") &&  action["card_extra_rarity"].Count != 0 ) {
                        // Only the first entry's "is_avairable" flag is read.
                        isNewRearity = (bool)action["card_extra_rarity"][0]["is_avairable"];
                    }

                    // At luck max the fashion-max trigger fires. If there is a new rarity or any
                    // reward, the step machine starts after the animation; otherwise NextStep runs
                    // at once and moves through ITEM with nothing to show.
                    fashionableAnimator.SetTrigger("osyareMaxTrigger");

                    if(isNewRearity || 0 < getItemList.Count) {
                        StartCoroutine(StartFashionableMaxAnimation());
                    } else {
                        NextStep();
                    }
                } else {
                    NextStep();
                }
            }
        }
    }

    /// <summary>
    /// オシャレMAXのアニメーションをスタートする
    /// </summary>
    private IEnumerator StartFashionableMaxAnimation() {

        // Waiting one frame lets the trigger take effect before the state is sampled. If the
        // animator is not in the OsyareMax state at that point, the loop is skipped and NextStep
        // runs at once.
        yield return null;

        // 向きGetCurrentAnimatorStateInfoメソッドを用いて現在のアニメーション状態を取得し、ローカル変数に格納
        AnimatorStateInfo stateInfo = fashionableAnimator.GetCurrentAnimatorStateInfo(0);

        //オシャレMAX演出が終わるまで待つ
        while (stateInfo.fullPathHash == AnimPathHashOsyare) {
            yield return null;

            stateInfo = fashionableAnimator.GetCurrentAnimatorStateInfo(0);
        }

        NextStep();
    } /* StartFashionableMaxAnimation */
    
    /// <summary>
    /// カードレベルMAX報酬が残っていたら配布
    /// </summary>
    private void CheckStep() {

        // Trace for a response with two rewards and a new rarity: NextStep moves NONE to ITEM and
        // opens the reward modal. Closing it moves to REARITY, which opens the rarity modal. That
        // modal's NextStep reaches FINISH, which refreshes the view.
        switch (step) {
            case CHECK_STEP.ITEM:
                if(0 < getItemList.Count) {
                    ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/GetItemListModal"), true, delegate (ModalController modal) {
                        GetItemListModalController modalController = modal as GetItemListModalController;
                        if( null != modalController ) {
                            modalController.title = "機能解放";
                            modalController.message = "★オシャレアップの報酬★";
                            modalController.SetData(getItemList, delegate {
                                NextStep();
						    } , false);
                        }
                    } );
                } else {
                    NextStep();
                }
                break;

            case CHECK_STEP.REARITY:
                if(isNewRearity) {
                    ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Chara/ReleaseNewRarityModal"), true, delegate (ModalController newRarity) {
                        var modal = newRarity as ReleaseNewRarityModalController;
                        if(null != modal) {
                            // Besides NextStep, the rarity modal receives OnGrowthBoardButton, so
                            // it can open the growth board.
                            modal.SetData(OnGrowthBoardButton, NextStep );
                        }
                    } );
                } else {
                    NextStep();
                }
                break;

            case CHECK_STEP.FINISH:
                // Returning to NONE lets the next fashion-up start again at ITEM.
                step = CHECK_STEP.NONE;
                if(dataview != null) {
                    dataview.FashionableViewUpdate();
                    dataview.CardDataTalentInitDisplay( uCard, false );
                }
                break;
        }
    } /* CheckStep */

    /// <summary>
    /// 次
    /// </summary>
    public void NextStep() {
        // Relies on consecutive enum values; called from NONE it moves to ITEM.
        step = (CHECK_STEP)(step + 1);
        CheckStep();
    }
    #endregion

    /// <summary>
    /// プロフィールボタン
    /// </summary>
    private void OnProfileButton()
    {
        // 拡大中の場合
        if(isExpansion == true)
        {
            return;
        }

        // The character id is taken from the master card looked up by card id.
        MstCardData mstCard = Cache.mst.GetCardData(uCard.cardId);

        PageManager.AddOpen("APARTMENT_PROFILE", false, new CmnCharaProfilePanelController.ReciveData(mstCard.charactorId, false));
    }

    /// <summary>
    /// SDキャラランダム動作
    /// </summary>
    private void SDCharaRandomAction()
    {
        dataview.SDCharaRandomAction();
    }

    #endregion
    //----------------------------------------
    #region API method
    //----------------------------------------
    
    /// <summary>
    /// コスチューム変更処理が完了
    /// </summary>
    private void SuccessedUpdateCostume(ServerAccess access, AppData appData) {
        // card情報を更新し再描画してもらう
        this.uCard = Cache.user.card[this.uCard.cardId];
        // The card is reread from the user cache so the new costume is drawn from the updated
        // record.
        dataview.CardDataTalentInitDisplay(uCard, true);
    }
    #endregion
    //----------------------------------------
    #region private method
    //----------------------------------------
    
    /// <summary>
    /// カード画像切り替えボタン作成
    /// </summary>
    private void CreateCardCostumeChangeButton() {
        // コスチュームボタン生成しなおす場合を考慮し、作成済みのやつは破棄
        if(0 < costumeChangeButtonList.Count) {
            // Rebuilding destroys the earlier buttons first, so repeated calls do not stack
            // duplicates.
            foreach(CardCostumeChangeButton button in costumeChangeButtonList) {
                Destroy(button.gameObject);
            }

            costumeChangeButtonList.Clear();
        }
        
        // コスチューム情報を取得
        Dictionary<int,int> dicData = new Dictionary<int,int>();

        // 覚醒情報
        foreach (KeyValuePair<int, MstCardAwakingCostumeData> awakingCostumeData in Cache.mst.GetAwakingCostumeData(uCard.mstCard.cardId)) {
            // Keys are awakening counts and values are costume ids; Dictionary.Add throws on a
            // repeated awakening count.
            dicData.Add(awakingCostumeData.Value.awakeningCount, awakingCostumeData.Value.costumeId);
        }

        // 特殊レア度情報
        var extraRareityCostumeDataList = Cache.mst.GetExtraRarityCostumeData(uCard.mstCard.cardId);
        if (extraRareityCostumeDataList != null) {
            foreach (KeyValuePair<int, MstCardExtraRarityCostumeData> extraRareityCostumeData in extraRareityCostumeDataList) {
                // Each extra-rarity entry is stored under key 2, with its own key as the costume
                // id; Add throws if key 2 is already taken.
                dicData.Add(2, extraRareityCostumeData.Key);
            }
        }

        // ボタン作成
        for (int n = 0; n < dicData.Count; n++) {
            // A copy per iteration: the load callback below runs after the loop has ended.
            int i = n;
            CardCostumeChangeButton.BUTTON_TYPE targetType = CardCostumeChangeButton.BUTTON_TYPE.CENTER;

            // Position follows the index: with three entries, 0 is LEFT, 1 is CENTER and 2 is
            // RIGHT; with a single entry the button is LEFT because the first test wins.
            if (i == 0) {
                targetType = CardCostumeChangeButton.BUTTON_TYPE.LEFT;
            } else if (dicData.Count - 1 == i) {
                targetType = CardCostumeChangeButton.BUTTON_TYPE.RIGHT;
            }
            
            // シーンから、CardCostumeChangeButtonを作成(ロード)
            PrefabBehaviour.Load<CardCostumeChangeButton>("Prefabs/Card/CardCostumeChangeButton", trnCosChangeButton, (CardCostumeChangeButton button) => {
                // dicData[i] expects keys running from 0 to Count-1; a missing key throws
                // KeyNotFoundException inside this callback.
                if (button != null) {
                    // ボタンにデータをセットする
                    // 覚醒段階すべて埋めたいため、column使わず作る
                    // costumeNo = 0-based,0なら0,1なら1,2なら2
                    button.SetData(i, dicData[i], targetType, OnCosChangeButton);
                    button.ViewWillApper(null);
                    // The button whose index equals the card's current costumeNo starts selected.
                    button.buttonComponent.State = (i == uCard.costumeNo ? true : false); //　０が指定されてたらそのまま(及び選択したものが１ので押せない状態でいる)

                    // 覚醒１の画像表示は、データを持っているか否かによってグレーアウトか表示に移るので
                    if (i == 1) {
                        // The index 1 button is greyed out unless awakingCount is exactly 1.
                        button.SetGrayOut(1 == uCard.awakingCount ? false : true);
                    }

                    // 特殊レアリティ覚醒はデータを持っているか否かによって押せないようにする
                    if (i == 2) {
                        // The index 2 button is greyed out unless the card has extra rarity.
                        button.SetGrayOut(uCard.isExtraRarity ? false : true);
                    }

                    // 作成したやつを保持
                    costumeChangeButtonList.Add(button);
                }
            }, Cache.CACHE_TYPE.PANEL);
        }
    } /* CreateCardCostumeChangeButton */

    #endregion
}
