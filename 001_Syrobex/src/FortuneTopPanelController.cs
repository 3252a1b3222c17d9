/*
 * Runs the fortune-telling top panel. Before the panel shows, it requests the attraction top data,
 * which holds the previous fortune result and a list of story ids, and base preparation continues
 * only once that response arrives. When the panel appears, it picks a normal or rare face, fills
 * the previous result view, plays the queued stories one after another with the panel hidden, and
 * starts the fortune BGM. The decide button spends a ticket through the draw request and opens the
 * result page. The other buttons show, share or follow up the previous result, or start desk and
 * character tap animations that are guarded by the animator's current state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;


public class FortuneTopPanelController : PanelController {

    /// <summary>
    /// Values are cast to int and used as Animator layer indices 0 to 4, so their order must match
    /// the layer order in the animator controller.
    /// </summary>
    private enum ANIM_LAYER {
        BASE,
        NAVIUSA,
        SHUN,
        KAZARI_LEFT,
        KAZARI_RIGHT
    }

    [SerializeField]
    [DisplayName("アニメーション")]
    private Animator fortuneTopAnimator;
    [SerializeField]
    [DisplayName("決定ボタン")]
    private ButtonComponent decideButton;
    [SerializeField]
    [DisplayName("前回の占い結果ボタン")]
    private ButtonComponent lastFortuneDataButton;
    [SerializeField]
    [DisplayName("セリフ")]
    private Text txtSpeech;
    [SerializeField]
    [DisplayName("MENU")]
    private GameObject objMenu;
    [SerializeField]
    [DisplayName("隼さん顔ノーマル")]
    private GameObject objFaceNormal;
    [SerializeField]
    [DisplayName("隼さん顔レア")]
    private GameObject objFaceRare;
    [SerializeField]
    [DisplayName("前回の占い結果まとめ")]
    private GameObject objLastFortuneResult;
    [SerializeField]
    [DisplayName("占い結果画像")]
    private GameImageView imgFotune;
    [SerializeField]
    [DisplayName("運勢")]
    private GameImageView imgLuck;
    [SerializeField]
    [DisplayName("ラッキー楽曲")]
    private Text txtLuckMusic;
    [SerializeField]
    [DisplayName("SNSボタン")]
    private ButtonComponent snsButton;
    [SerializeField]
    [DisplayName("ラッキー楽曲ボタン")]
    private ButtonComponent luckyMusicButton;
    [SerializeField]
    [DisplayName("チケット")]
    private ItemDataView ticketDataView;

    [SerializeField]
    [Header("アニメーションボタン")]
    [DisplayName("左側グッズ")]
    private ButtonComponent deskLeftItemButton;
    [SerializeField]
    [DisplayName("右側グッズ")]
    private ButtonComponent deskRightItemButton;
    [SerializeField]
    [DisplayName("隼さん")]
    private ButtonComponent shunButton;
    [SerializeField]
    [DisplayName("ナビウサ")]
    private ButtonComponent naviusaButton;

    /// <summary>
    /// Set from the top response only when last_fortune_result is non-empty; null means no previous
    /// result, which disables the result button and skips the image preloads and labels.
    /// </summary>
    private FortuneData lastFortuneData;
    /// <summary>
    /// Built from the draw response and handed to the result page together with the face flag.
    /// </summary>
    private FortuneData newFortuneData;
    private ADVStoryPlayer advPlayer = new ADVStoryPlayer();
    private HeaderController headerController;
    // 隼さんの表情情報　レアならtrue
    private bool isShunFaceRare;

    // チケット情報
    private UserItemDataBase userTicket;
    /// <summary>
    /// Receives main_story_info from each finished story's response in EndADV.
    /// </summary>
    private DramaApiData dramaApiData = new DramaApiData();

    // 再生するストーリーリスト
    private List<int> storyIdList = new List<int>();

    // アニメーションパス
    private readonly int AnimPathHashKazariLeft = Animator.StringToHash("Kazari_Left Layer.FortuneTop@Kazari_Left");
    /// <summary>
    /// Each hash is a full "layer.state" path and is compared with fullPathHash of that layer's
    /// current state, so a tap is ignored while its tap state is still playing.
    /// </summary>
    private readonly int AnimPathHashKazariRight = Animator.StringToHash("Kazari_Right Layer.FortuneTop@Kazari_Right");
    private readonly int AnimPathHashShun = Animator.StringToHash("Shun Layer.FortuneTop@shun_Tap");
    private readonly int AnimPathHashNaviusa = Animator.StringToHash("Naviusa Layer.FortuneTop@naviusa_Tap");

    // 再生回数
    private int playAdvNum;

    // 占いBGM
    private const int fortuneBgmId = 9027;

    /// <summary>
    /// Completion callback for the story chain; the first PlayAdv call stores it, and it runs once
    /// playAdvNum reaches the end of storyIdList.
    /// </summary>
    private Action endDramaAction;

    #region OverrideAction

    // 表示前準備
    protected override void ViewActionPrep() {
        // Buttons, the greeting and the ticket view are set up here, but base.ViewActionPrep is
        // deferred to the top response, so base preparation runs with lastFortuneData and
        // storyIdList already filled.
        AppScene scene = AppSceneManager.CurrentScene<AppScene>();
        this.headerController = scene.headerCtrl;

        this.decideButton.SetBtnInit(OnDecideButton, ButtonComponent.Trigger.OnClick);
        this.snsButton.SetBtnInit(OnSnsButton);
        this.luckyMusicButton.SetBtnInit(OnLuckyMusicButton);
        this.deskLeftItemButton.SetBtnInit(OnDeskLeftItemButton);
        this.deskRightItemButton.SetBtnInit(OnDeskRightItemButton);
        this.shunButton.SetBtnInit(OnShunButton);
        this.naviusaButton.SetBtnInit(OnNaviusaButton);

        var nickName = Cache.user.param.nickName;
        this.txtSpeech.SetLabel(AppTextData.GetText("Meltanialand", 2001, nickName));

        // OnDecideButton later reads this record to choose between drawing and offering a ticket
        // purchase.
        this.userTicket = Cache.user.GetConsumableItem(AppDefine.MELTANIA_TICKET_ITEM_ID);
        this.ticketDataView.InitItemData(userTicket.itemData);

        var param = new Dictionary<object, object>() { { "park_atraction_id", 2 } };
        // Attraction id 2 is sent both here and in the draw request.
        RequestApiAccess("park/atraction/top", param, ResponseSuccessFortuneTop);
    }

    private void ResponseSuccessFortuneTop(ServerAccess access = null, AppData data = null) {

        // Cleared so a repeated preparation does not replay story ids from an earlier response.
        storyIdList.Clear();
        if (data != null && data.ContainsKey("action")) {
            var apiAction = data["action"];
            // An empty last_fortune_result leaves lastFortuneData unchanged.
            if (apiAction.ContainsKey("last_fortune_result") &&
                apiAction["last_fortune_result"].Count != 0) {
                this.lastFortuneData = new FortuneData(apiAction["last_fortune_result"]);
            }
            if (apiAction.ContainsKey("get_main_story_ids")) {
                // Each entry of get_main_story_ids is cast to an int id and queued in response
                // order.
                foreach (AppData storyId in apiAction["get_main_story_ids"].getArray) {
                    storyIdList.Add((int)storyId);
                }
            }
        }

        // This is the only call to the base preparation, so the panel's preparation waits on the
        // top response.
        base.ViewActionPrep();
    }

    /// <summary>
    /// The BGM is always queued; the luck and character images of the previous result are queued
    /// only when one exists, with the same file name formats that ViewActionWillApper loads.
    /// </summary>
    protected override void AddPreloadResource(ref ResourceDownLoad downloader) {

        downloader.AddBgm(fortuneBgmId);
        if (lastFortuneData != null) {
            downloader.AddImage(string.Format(DEFINE_FILE.MELTANIALAND.FORTUNE.FORTUNE_LUCK, this.lastFortuneData.gradeFileName));
            downloader.AddImage(string.Format(DEFINE_FILE.MELTANIALAND.FORTUNE.FORTUNE_CHARA, this.lastFortuneData.fileName));
        }
    }

    // 表示直前
    protected override void ViewActionWillApper() {
        this.objLastFortuneResult.SetActive(false);

        //隼さんの顔ランダム
        int i = UnityEngine.Random.Range(0, 9);
        // ０の時にレア
        this.isShunFaceRare = (i == 0) ? true : false;
        // Random.Range with int arguments returns 0 to 8, so the rare face shows with a 1 in 9
        // chance; the flag is later passed to the result page.
        this.objFaceRare.gameObject.SetActive(isShunFaceRare);
        // Uses the inverse of the rare object's own active state, so exactly one of the two faces
        // is active.
        this.objFaceNormal.gameObject.SetActive(!objFaceRare.activeSelf);

        // The button is enabled only when there is a previous result, and its handler is bound
        // only in that case.
        this.lastFortuneDataButton.State = (lastFortuneData != null) ? true : false;
        if (this.lastFortuneData != null) {
            this.lastFortuneDataButton.SetBtnInit(OnLastFortuneResultData);

            this.imgFotune.LoadImageName(string.Format(DEFINE_FILE.MELTANIALAND.FORTUNE.FORTUNE_CHARA, this.lastFortuneData.fileName));
            this.imgLuck.LoadImageName(string.Format(DEFINE_FILE.MELTANIALAND.FORTUNE.FORTUNE_LUCK, this.lastFortuneData.gradeFileName));
            this.txtLuckMusic.SetLabel(Cache.mst.GetLiveMusicData(this.lastFortuneData.luckyMusicId).musicName);
        }

        // When stories are pending, the panel object is deactivated and then reactivated by the
        // chain's end action, so the stories play before the panel is seen; the BGM below starts
        // either way.
        if (storyIdList.Count > 0) {
            this.gameObject.SetActive(false);
            PlayAdv(() => {
                this.gameObject.SetActive(true);
            });
        }
        ContentsBehaviour<AppAudioManager>.Instance.PlayBgm(fortuneBgmId, null, Cache.CACHE_TYPE.SCENE);
        base.ViewActionWillApper();
    }

    // 非表示直前
    protected override void ViewActionWillDisappear() {
        base.ViewActionWillDisappear();
    }

    // 非表示完了後
    public override void ViewDidDisappear() {
        base.ViewDidDisappear();
    }

    #endregion OverrideAction

    #region BtnAction

    // 占いボタン押下
    public void OnDecideButton() {
        // Ignores taps while isProcess is set.
        if (isProcess == true) return;

        // A null ticket record or a count of zero opens the purchase prompt instead, where "はい"
        // opens the ticket buy modal and "いいえ" carries no action.
        if (userTicket != null && userTicket.itemCount != 0) {
            var param = new Dictionary<object, object>() { { "park_atraction_id", 2 } };
            RequestApiAccess("park/fortune/draw", param, ResponseSuccessFortune);
        } else {
            ModalMonoManager.OpenMessageModal(
                string.Empty,
                AppTextData.GetText("Meltanialand", 1040),
                BTN_TYPE.BOTH,
                new BtnOption("はい", 1, () => TsikinolandTicketRecoverManager.instance.OpenMeltanialandTicketBuyModal()),
                new BtnOption("いいえ", 2),
                TextAnchor.MiddleCenter
            );
        }
    }

    private void ResponseSuccessFortune(ServerAccess access = null, AppData data = null) {
        // Reset so that a response without fortune_result hands null to the result page.
        newFortuneData = null;
        if (data != null && data.ContainsKey("action")) {
            var apiAction = data["action"];
            if (apiAction.ContainsKey("fortune_result")) {
                if (newFortuneData == null && apiAction["fortune_result"].Count != 0) {
                    newFortuneData = new FortuneData(apiAction["fortune_result"]);
                }
            }
            if (apiAction.ContainsKey("get_items")) {
                var getItems = apiAction["get_items"];
                if (getItems.ContainsKey("item")) {
                    // The point value comes from num of the first entry in get_items.item.
                    newFortuneData.SetPoint((int)getItems["item"][0]["num"]);
                }
            }

            // The result page opens only when the response has an action block; the face flag lets
            // it reuse the face chosen in ViewActionWillApper.
            Syrobex.PageManager.AddOpen("LAND_FORTUNE_RESULT", true, new object[] { newFortuneData, isShunFaceRare });
        }
    }


    // ボタン情報、占い結果
    public void OnLastFortuneResultData() {
        if (isProcess == true) return;

        ContentsBehaviour<AppAudioManager>.Instance.PlaySe(1, Cache.CACHE_TYPE.PANEL, true);

        this.objMenu.gameObject.SetActive(false);
        // Swaps the menu for the previous result summary; OnBack reverses this swap.
        this.objLastFortuneResult.SetActive(true);

        // The header switches to the back type, so the next back press goes through OnBack and
        // closes this summary.
        this.headerController.UpdateHeader(panelTitle, AppDefine.HEADER_TYPE.BACK_PANEL, isBack);
    }

    // 状況によって戻る項目を変える
    public override void OnBack() {

        // Back first closes an open result summary and restores the land header and the menu; only
        // from the menu does it open LAND_TOP.
        if (objLastFortuneResult.activeSelf) {
            this.headerController.UpdateHeader(panelTitle, AppDefine.HEADER_TYPE.LAND_PANEL, isBack);
            this.objMenu.gameObject.SetActive(true);
            this.objLastFortuneResult.SetActive(false);
        } else {
            Syrobex.PageManager.Open("LAND_TOP", true, new object[0]);
        }
    }

    // twitterに送信ボタンの処理
    private void OnSnsButton() {

        // Setup runs in the open callback; if the opened modal is not a
        // TwitterConfirmFortuneModalController, nothing is set. The shared data is the previous
        // result, and OnSuccessedTweet runs after a post succeeds.
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Other/TwitterConfilmFortuneModal"), true,
            (modal) => {
                TwitterConfirmFortuneModalController tfModal = modal as TwitterConfirmFortuneModalController;
                if (null != tfModal) {
                    tfModal.SetData(this.lastFortuneData, "占い結果", string.Empty, AppTextData.GetText("Meltanialand", 2100), OnSuccessedTweet);
                }
            }
        );
    }

    // ツイート成功
    private void OnSuccessedTweet() {
        ModalMonoManager.OpenMessageModal("投稿完了", AppTextData.GetText("Studio", 3), BTN_TYPE.DONE, null, null, TextAnchor.MiddleCenter);
    }

    // ラッキー楽曲ボタンの処理
    private void OnLuckyMusicButton() {
        // Uses the previous result's lucky music id and passes its master entry to the music
        // select page.
        var musicData = Cache.mst.GetLiveMusicData(this.lastFortuneData.luckyMusicId);
        Syrobex.PageManager.Open("LIVE_MUSIC_SELECT", true, new object[] { musicData });
    }

    // アニメーションに仕込む音再生
    public void AnimPlaySE(int seId) {
        // Meant to be called from animation events with a sound effect id.
        AppAudioManager.PlaySE(seId, Cache.CACHE_TYPE.PANEL);
    }

    #endregion
    #region ADV

    void PlayAdv(Action action = null) {
        // playAdvNum is the index of the next story and advances before playback. With two ids,
        // the first call plays index 0 and leaves 1, the second plays index 1 and leaves 2, which
        // ends the chain.
        int storyId = this.storyIdList[playAdvNum++];

        // Only the first call passes an action; chained calls pass null and keep the end action
        // captured for the whole chain.
        if (action != null) {
            endDramaAction = action;
        }

        MstMainStoryData phase1MSD = Cache.mst.GetMainStoryData(storyId);
        // With no master entry for the id, no callbacks are registered, so the chain stops at this
        // story.
        if (phase1MSD != null) {
            this.advPlayer.PlayMainStory(phase1MSD,
                AppDefine.TITLE_TYPE.EVENT,
                null,
                _data => {
                    // Marks the story read locally before EndADV processes the response.
                    AppKvsManager.user.ReadDrama(storyId, true);
                    EndADV(_data);
                },
                () => {
                    // This second callback applies the same end-or-next check as EndADV.
                    if (this.playAdvNum >= this.storyIdList.Count) {
                        if (endDramaAction != null) {
                            endDramaAction();
                        }
                    } else {
                        PlayAdv();
                    }
                },
                true,
                true);
        }
    }

    // ストーリー再生後の通信
    private void EndADV(AppData resultData) {
        // Expects an action key in the story response.
        AppData action = resultData["action"];
        // 既読データ更新
        if (action.ContainsKey("main_story_info")) {
            this.dramaApiData.UpdateReleasedDramaData(action["main_story_info"]);
        }

        // Ends the chain with endDramaAction when every queued id has been played; otherwise plays
        // the next story.
        if (this.playAdvNum >= this.storyIdList.Count) {
            if (endDramaAction != null) {
                endDramaAction();
            }
        } else {
            PlayAdv();
        }
    }
    #endregion

    #region 机のアイテムボタン
    /// <summary>
    /// The left item's tap is skipped while its own layer is in the tap state.
    /// </summary>
    private void OnDeskLeftItemButton() {
        // 左側グッズのアニメを再生していないかを判定
        var kazariLeftInfo = fortuneTopAnimator.GetCurrentAnimatorStateInfo((int)ANIM_LAYER.KAZARI_LEFT);
        // 左側グッズのアニメを再生していたら以下の処理に行かない
        if (kazariLeftInfo.fullPathHash == AnimPathHashKazariLeft) return;

        // アニメーションが登録されているのか
        if (fortuneTopAnimator != null) {
            fortuneTopAnimator.SetTrigger("kazari_left");
        }
    }

    private void OnDeskRightItemButton() {
        // ナビウサアニメーションを再生していないことを判定
        var naviusaInfo = fortuneTopAnimator.GetCurrentAnimatorStateInfo((int)ANIM_LAYER.NAVIUSA);
        // The right item and Naviusa share a guard on both the NAVIUSA and KAZARI_RIGHT layers, so
        // neither tap starts while either animation plays.
        var kazariRightInfo = fortuneTopAnimator.GetCurrentAnimatorStateInfo((int)ANIM_LAYER.KAZARI_RIGHT);
        // ナビウサのアニメーションを再生していたら以下の処理に行かない
        if (naviusaInfo.fullPathHash == AnimPathHashNaviusa || kazariRightInfo.fullPathHash == AnimPathHashKazariRight) return;

        // アニメーションが登録されているのか
        if (fortuneTopAnimator != null) {
            // Trigger names must match the animator's parameter names.
            fortuneTopAnimator.SetTrigger("kazari_right");
        }
    }

    /// <summary>
    /// Skipped while the SHUN layer is still in the tap state.
    /// </summary>
    private void OnShunButton() {
        // アニメーションを再生していないかを判定
        var shunInfo = fortuneTopAnimator.GetCurrentAnimatorStateInfo((int)ANIM_LAYER.SHUN);
        // アニメーションを再生していたら以下の処理に行かない
        if (shunInfo.fullPathHash == AnimPathHashShun) return;

        // アニメーションが登録されているのか
        if (fortuneTopAnimator != null) {
            fortuneTopAnimator.SetTrigger("shun_tap");
        }
    }

    private void OnNaviusaButton() {
        // アニメーションを再生していないかを判定
        var naviusaInfo = fortuneTopAnimator.GetCurrentAnimatorStateInfo((int)ANIM_LAYER.NAVIUSA);
        // Same two-layer guard as the right desk item.
        var kazariRightInfo = fortuneTopAnimator.GetCurrentAnimatorStateInfo((int)ANIM_LAYER.KAZARI_RIGHT);
        // アニメーションを再生していたら以下の処理に行かない
        if (naviusaInfo.fullPathHash == AnimPathHashNaviusa || kazariRightInfo.fullPathHash == AnimPathHashKazariRight) return;

        // アニメーションが登録されているのか
        if (fortuneTopAnimator != null) {
            fortuneTopAnimator.SetTrigger("naviusa_tap");
        }
    }

    #endregion
}
