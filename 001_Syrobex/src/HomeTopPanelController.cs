/*
 * Runs the home screen. A home/top server response fills the user cache, the badges, the banner
 * carousel, the welcome characters and the pending event prompts. After that, a chain of modal
 * dialogs runs one at a time while screen input stays locked. Each dialog's close callback calls
 * the next check, until EndAllCheck unlocks input. The same panel also hosts an option mode for
 * picking the home background and arranging the two welcome characters, switched by animator
 * triggers. Update auto-advances the banner carousel. ITutorial entry points reuse the same
 * response handler with lighter appear steps.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System;
using Syrobex;

/// <summary>
/// Implements ITutorial so that the tutorial flow can drive the panel through the Tutorial* methods
/// instead of the normal ViewAction* lifecycle overrides.
/// </summary>
public class HomeTopPanelController : PanelController, ITutorial
{
    /// <summary>
    /// Holds the triggers this class fires ("showBaseOption", "hideHome", "showHome", "hideOption",
    /// "showBackgroundList", "hideBackgroundList"). It also holds the integer "optionState" and the
    /// badge booleans written once it is initialized.
    /// </summary>
    [SerializeField]
    private Animator animator;

    /// <summary>
    /// Counted in rendered frames by Update, not seconds. At the default 120 and a steady 60 frames
    /// per second, the carousel advances roughly every two seconds.
    /// </summary>
    [SerializeField, DisplayName("バナー自動スクロール間隔(フレーム)")]
    private int bannerScrollFrameTerm = 120;

    [SerializeField, DisplayName("MENUボタン")]
    private GameObject gmoMenuButton;

    /// <summary>
    /// Each entry names the page its button opens. Awake wires every entry, and
    /// IPlayTutorialLastText searches here for the entry whose pageName is "ACHIEVEMENTS" to point
    /// the tutorial marker at it.
    /// </summary>
    [SerializeField]
    private PageButtonParam[] pageButtonArray;

    [SerializeField, DisplayName("ワイドボタン")]
    private ButtonComponent wideButton;

    [SerializeField, DisplayName("ワイドクローズボタン")]
    private ButtonComponent wideCloseButton;

    [SerializeField, DisplayName("イベントボタン親")]
    private Transform eventButtonParent;

    /// <summary>
    /// Parent for the present badge, created lazily during prep. It must exist before the response
    /// handler writes the unread count into it.
    /// </summary>
    [SerializeField, DisplayName("プレゼントBOXバッヂ位置")]
    Transform presentBadgeTransform;

    [SerializeField, DisplayName("お知らせボタン")]
    private ButtonComponent notificationButton;
    [SerializeField, DisplayName("お知らせバッジ")]
    private GameObject objNotificationNew;

    /// <summary>
    /// Parent for the achievement badge, created lazily during prep. ResponseSuccessHomeTop writes
    /// to that badge without a null check, so prep must run first.
    /// </summary>
    [SerializeField, DisplayName("実績バッヂ位置")]
    Transform achievementBadgeTransform;

    [SerializeField, DisplayName("期間限定ガチャバッチ")]
    private GameObject objGachaLimitBadge;

    [SerializeField, DisplayName("ショップのnewバッジ")]
    private GameObject objShopNewIcon;

    [SerializeField, DisplayName("親密度シナリオバッジ")]
    private GameObject objClosenessBadge;

    [SerializeField, DisplayName("期間限定ミッションリボン")]
    private GameObject gmoLimitAchievementRibbon;

    [SerializeField, DisplayName("お出迎え設定ボタン")]
    private ButtonComponent optionButton;
    [SerializeField, DisplayName("お出迎えタレントボタン")]
    private ButtonComponent optionTalentButton;
    [SerializeField, DisplayName("お出迎え背景選択エリア非表示ボタン")]
    private ButtonComponent optionHideScrollButton;
    [SerializeField, DisplayName("オプション用戻るボタン")]
    private ButtonComponent optionBackButton;
    /// <summary>
    /// Rebuilt from backgroundList by BackgroundListSort and OnOptionOrderChange. Each rebuild
    /// scrolls back to the left edge.
    /// </summary>
    [SerializeField, DisplayName("お出迎え設定背景リスト")]
    private DataViewListScrollComponent backgroundDataViewList;
    [SerializeField, DisplayName("お出迎え設定するボタン")]
    private ButtonComponent btnOptionOK;
    [SerializeField, DisplayName("お出迎えキャラ左右交換ボタン")]
    private ButtonComponent btnOptionCharaChangePosButton;
    [SerializeField, DisplayName("お出迎えキャラ上下交換ボタン")]
    private ButtonComponent btnOptionCharaChangeLapButton;
    [SerializeField, DisplayName("お出迎え背景フィルターボタン")]
    private ButtonComponent btnOptionSortFilterButton;
    [SerializeField, DisplayName("お出迎え背景昇順降順切替ボタン")]
    private ButtonComponent btnOptionOrderChangeButton;
    /// <summary>
    /// Rotated by OnOptionOrderChange to 0 or 180 degrees around Z, following sortOrderState.
    /// </summary>
    [SerializeField, DisplayName("昇順降順矢印")]
    private GameObject objAscDescArrow;

    [SerializeField, DisplayName("寮ボタン")]
    private ButtonComponent apartmentButton;
    [SerializeField, DisplayName("おでかけボタン")]
    private ButtonComponent outingButton;
    [SerializeField, DisplayName("スタジオボタン")]
    private ButtonComponent studioButton;
    [SerializeField, DisplayName("ツキノランドボタン")]
    private ButtonComponent meltaniaLandButton;

    /// <summary>
    /// Positions the two welcome characters on the first layout pass only. IEInitWelcomeCharaLayout
    /// disables it one frame later, so reordering siblings afterwards changes draw order but not
    /// positions.
    /// </summary>
    [SerializeField, DisplayName("キャラ配置グリッド")]
    private GridLayoutGroup gridChara;
    [SerializeField, DisplayName("キャラボタン")]
    private ButtonComponent charaButton;
    /// <summary>
    /// Shows the user's welcomeLeftCard. It is hidden when no left card is set.
    /// </summary>
    [SerializeField, DisplayName("お出迎えキャラ")]
    private WelcomeCharctorView welcomeCharaView;
    [SerializeField, DisplayName("キャラボタン2")]
    private ButtonComponent charaButton2;
    /// <summary>
    /// Shows the user's welcomeRightCard. It is hidden when no right card is set.
    /// </summary>
    [SerializeField, DisplayName("お出迎えキャラ2")]
    private WelcomeCharctorView welcomeCharaView2;
    /// <summary>
    /// Switched on whenever a displayed welcome card has isSetExtraRarity, both after the home
    /// response and after a left/right swap.
    /// </summary>
    [SerializeField, DisplayName("SRエフェクト")]
    private GameObject gmoExtraRarityEffect;

    /// <summary>
    /// Its centerChangedAction is pointed at BannerCenterChanged during instantiate, which keeps
    /// the pager index in step with the centered banner.
    /// </summary>
    [SerializeField, DisplayName("バナーリスト中央表示")]
    private CenterOnChild bannerCenterOn;

    [SerializeField, DisplayName("スクロール")]
    private UniScrollRect scroll;
    /// <summary>
    /// Receives the cached banner list and the OnBannerSelected callback at the end of every home
    /// response.
    /// </summary>
    [SerializeField, DisplayName("バナーリスト(ループ)")]
    private BannerInfinateLoop bannerInfinateLoop;

    /// <summary>
    /// Update uses its index as the base for the next automatic banner target.
    /// </summary>
    [SerializeField, DisplayName("バナーページャ")]
    private Pager pager;

    [SerializeField, DisplayName("寮")]
    private GameObject gmoApartment;
    [SerializeField, DisplayName("おでかけ")]
    private GameObject gmoOuting;
    /// <summary>
    /// Made visible only when an outing exists and is not finished. The text under it is refreshed
    /// from Update.
    /// </summary>
    [SerializeField, DisplayName("おでかけ時間")]
    private GameObject gmoOutingTime;
    [SerializeField]
    private Text outingTimeValue;
    /// <summary>
    /// Made visible when the scrounge info reports an active scrounge. The text under it is
    /// refreshed every frame from Update.
    /// </summary>
    [SerializeField, DisplayName("おねだり時間")]
    private GameObject gmoScroungeTime;
    [SerializeField]
    private Text scroungeTime;

    /// <summary>
    /// The badges in this group are set from the response's badge_data. WaitInitAnimation later
    /// copies their visibility into animator booleans.
    /// </summary>
    [SerializeField, DisplayName("LIVE未プレイ楽曲NEW")]
    private GameObject gmoLiveNew;
    [SerializeField, DisplayName("メインストーリーNEW")]
    private GameObject gmoDramaNew;
    [SerializeField, DisplayName("ストーリーミッション受取可能")]
    private GameObject gmoDramaMission;

    [SerializeField, DisplayName("ステキデイリー報酬受け取り可能")]
    private GameObject gmoStudioMisson;

    /// <summary>
    /// Frames since the carousel last moved. It is reset to zero on every center change and at the
    /// start of a drag.
    /// </summary>
    private int bannerScrollFrameCount;
    /// <summary>
    /// Gates the auto-scroll counter. It is cleared when a drag begins or when the banner list is
    /// empty, and set again when a drag ends.
    /// </summary>
    private bool isBannerScrollFrameCount = true;
    /// <summary>
    /// Every background data view created so far. Selection and save handlers walk it to move the
    /// selection frame on each view.
    /// </summary>
    private List<HomeOptionBackgroundDataView> homeOptionBackgroundDataViews = new List <HomeOptionBackgroundDataView>();

    private OutingView outingView;

    /// <summary>
    /// Makes CreateBaseFilterStruct initialise selectFilterStruct only once per panel instance, so
    /// sort and filter choices survive reopening the option mode.
    /// </summary>
    private bool createFilterStructFlg = false;
    /// <summary>
    /// The background actually applied for the user. It only changes after the server accepts
    /// OnOptionOK.
    /// </summary>
    private int currentBackgroundId;
    /// <summary>
    /// The background being previewed in option mode. It differs from currentBackgroundId while an
    /// unsaved preview is shown, which the back button checks before leaving.
    /// </summary>
    private int selectBackgroundId;

    /// <summary>
    /// The limited mission group active at instantiate. Its presence drives the ribbon and the
    /// "showLimitAchievementRibbon" animator flag.
    /// </summary>
    private MstAchievementLimitedGroupData achievementLimitedData;
    /// <summary>
    /// Values are written into the animator integer "optionState". HOME is 1, so OPTION is 2.
    /// </summary>
    private enum OPTION_STATE
    {
        HOME = 1,
        OPTION
    };


    private OPTION_STATE optionState = OPTION_STATE.HOME;
    /// <summary>
    /// Toggled after each successful left/right swap. It records whether the two character buttons
    /// currently play the opposite views' voices.
    /// </summary>
    private bool isWelcomeCharaChangePos = false;
    /// <summary>
    /// Kept in step with selectFilterStruct.sortId by CreateBaseFilterStruct and
    /// BackgroundListSort. It picks the keys CompareItem compares and the label SetOptionSortName
    /// shows.
    /// </summary>
    private AppDefine.OPTION_BACKGROUND_SORT optionBgSortState = AppDefine.OPTION_BACKGROUND_SORT.ITEM_ID;        // デフォルトはアイテムID順
    /// <summary>
    /// BackgroundListSort sorts ascending with CompareItem and reverses the result when this is 0.
    /// OnOptionOrderChange flips it between 0 and 1.
    /// </summary>
    private int sortOrderState = 1;                                                                         // 1の時は降順       0の時は昇順
    /// <summary>
    /// Every background the server lists in user/edit/top, unfiltered. It is cleared and refilled
    /// on each such response.
    /// </summary>
    private List<MstBackgroundItemData> orgBackgroundList = new List<MstBackgroundItemData>();
    /// <summary>
    /// The filtered and sorted subset of orgBackgroundList that is shown in the scroll list.
    /// </summary>
    private List<MstBackgroundItemData> backgroundList = new List<MstBackgroundItemData>();
    /// <summary>
    /// Shared with the sort/filter modal. In BackgroundListSort, group and charaList act as
    /// exclusion lists, and sortId maps to optionBgSortState.
    /// </summary>
    private AppDefine.SortFilter.Card selectFilterStruct = new AppDefine.SortFilter.Card();

    private BadgeView presentBadge;
    private BadgeView achievementBadge;

    /// <summary>
    /// Non-null only while the outing label still needs refreshing. Update nulls it the frame the
    /// outing completes, so the completed text is written once.
    /// </summary>
    private UserOutingData outingData;
    /// <summary>
    /// Latched to true once the outing monitor has been opened for a completed outing. It is passed
    /// to later monitor openings.
    /// </summary>
    private bool isShowCompleteOuting = false;

    private UserScroungeInformationData scroungeInfoData;

    /// <summary>
    /// Non-null only when this home response carried at least one login bonus stamp. Several checks
    /// treat that as the first home visit of the bonus period. EndAllCheck clears it.
    /// </summary>
    private LoginBonusApiData loginBonusData;
    /// <summary>
    /// Index of the next stamp modal that DisplayLoginBonus will open. Each will-appear resets it
    /// to 0.
    /// </summary>
    private int dispLoginBonusIdx;
    /// <summary>
    /// Whether today's login bonus granted an auto play ticket. It is forwarded to the ticket
    /// modal.
    /// </summary>
    private bool isGetAutoTicket = false;
    /// <summary>
    /// Whether today's login bonus granted a park ticket. It is forwarded to the ticket modal.
    /// </summary>
    private bool isGetMeltaniaPass = false;
    /// <summary>
    /// Jewel shop items to announce, gathered by the home response. OpenNewReleaseShopItem walks it
    /// in order.
    /// </summary>
    private List<MstShopJewelData> newShopItemInDialogs;

    /// <summary>
    /// Event buttons by event id. AddPreloadResource skips ribbons for ids present here, and
    /// EventTopOpen removes and destroys the entry when the event has ended.
    /// </summary>
    private Dictionary<int, EventTopButton> dicEventTopButton = new Dictionary<int, EventTopButton>();

    /// <summary>
    /// News entries by id, rebuilt on every home response. It feeds banner-triggered notification
    /// modals and the mark-all-read loops.
    /// </summary>
    private Dictionary<int, NotificationData> dicNotification = new Dictionary<int, NotificationData>();

    /// <summary>
    /// Tracks which background-list trigger OnOptionHideScrollButton fires next. It is reset when
    /// leaving option mode.
    /// </summary>
    private bool isOptionBgListHide = false;
    /// <summary>
    /// Set when returning from the talent list, where "showBaseOption" has already fired.
    /// SuccessHomeOptionImage then skips "hideHome" and clears the flag.
    /// </summary>
    private bool isBackHomeOptionTalent = false;

    /// <summary>
    /// Set at the start of CheckEventDialog. Update consumes it once no page transition is running,
    /// to play the first welcome voice.
    /// </summary>
    private bool isFirstVoice = false;

    /// <summary>
    /// Only events whose info has a reward, lacks initialization, or has an exchange reward are
    /// stored here. Other events have no entry.
    /// </summary>
    private Dictionary<int, EventInfoData> eventRewardInfo;
    /// <summary>
    /// Blocks the Android back button while non-null. It is cleared when the user declines its
    /// prompt.
    /// </summary>
    private MstEventData eventNotRecivedRankingReward;
    private MstEventData eventNotRecivedPointReward;
    /// <summary>
    /// Blocks the Android back button while non-null. CheckEventDialog offers to open this event's
    /// top page.
    /// </summary>
    private MstEventData notInitializedEvent;
    /// <summary>
    /// Only set when a login bonus is present. It is cleared after the user answers its prompt.
    /// </summary>
    private MstEventData exchangeRewardExistsEvent;

    /// <summary>
    /// True when the latest response's login_bonus list had stamps, false when it was present but
    /// empty. It keeps its previous value when the key is missing. It gates both ticket modals.
    /// </summary>
    private bool isLoginBonus;
    /// <summary>
    /// Set while a background change effect plays. Taps on other backgrounds are ignored until
    /// ChangeBackgroundFinished clears it.
    /// </summary>
    private bool isBgChangeEffect = false;

    /// <summary>
    /// The single event list button currently shown. Each instantiate destroys it before loading a
    /// new one.
    /// </summary>
    private EventTopButton createEventButton;

    /// <summary>
    /// Read live from the user cache each time, so the count follows the latest
    /// UpdateMenuBannerData call.
    /// </summary>
    private List<BannerData> bannerList { get { return Cache.user.homeBannerList; } }
    //--------------------------------------

    private int AprilBgmId = 9041;

    #region ITutorial
    //--------------------------------------
    public void TutorialViewActionPrep()
    {
        // Tutorial counterpart of ViewActionPrep. It calls the tutorial endpoint but feeds the
        // same ResponseSuccessHomeTop, and it neither locks input nor disables the apartment
        // button.
        ResetProcess();

        // Both badges must exist before the response arrives, because the handler writes counts
        // into them.
        if (null == presentBadge) { presentBadge = BadgeView.Create(presentBadgeTransform); }
        if (null == achievementBadge) { achievementBadge = BadgeView.Create(achievementBadgeTransform); }

        RequestApiAccess("tutorial/home/top", null, ResponseSuccessHomeTop, null, null, Access.LOADER_TYPE.Normal);
    }

    public void TutorialViewActionInstantiate()
    {
        // Defers the base instantiate until the apartment monitor has finished instantiating. If
        // no apartment scene is created, the base instantiate runs at once.
        this.CreateApartmentMnitor(ViewActionInstantiate);
    }

    //--------------------------------------
    public void TutorialViewActionWillApper()
    {
        // Runs the lighter appear steps first so the background and layout are ready, then starts
        // whatever guide belongs to the current tutorial step.
        TestViewActionWillApper();
        PlayTutorialStep(TutorialManager.tutorialStep);
    }

    //--------------------------------------
    public void TutorialViewActionDidApper()
    {
        ViewActionDidApper();
    }

    //--------------------------------------
    public void TutorialViewActionWillDisappear()
    {
        ViewActionWillDisappear();
    }

    //--------------------------------------
    private void TestViewActionWillApper()
    {
        // Unlike ViewActionWillApper, this skips the login bonus dialog chain and calls
        // ViewDidApper at once, without waiting a frame for the character grid.
        currentBackgroundId = Cache.user.param.backgroundItemId;
        selectBackgroundId = currentBackgroundId;

        MstItemData itemData = Cache.mst.GetItemData(currentBackgroundId);
        if (null != itemData)
        {
            PageManager.Instance.SetBackGroundImage(
                string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.HOME_BACKGROUND], itemData.resource));
        }

        // Setting OPTION before the request makes SuccessedOptionTop take its sort branch directly
        // instead of downloading thumbnails first.
        if (beforePanelName == "HOME_TALENT_LIST")
        {
            animator.SetTrigger("showBaseOption");
            optionState = OPTION_STATE.OPTION;
            RequestApiAccess("user/edit/top", new Dictionary<object, object>(), SuccessedOptionTop, null, null, Access.LOADER_TYPE.Normal);
        }

        ViewDidApper();
    }

    //--------------------------------------
    private void PlayTutorialStep(int tutorialStep)
    {
        // Steps other than 31, 61 to 64 and 91 add nothing on this panel.
        switch (tutorialStep)
        {
            // Reports step 31 finished to the tutorial manager, then moves to TALENT_TOP from its
            // completion callback.
            case 31:
                TutorialManager.Instance.RequestStepDone(31, () =>
                {
                    PageManager.Open("TALENT_TOP");
                });
                break;

            // Steps 61 to 64 share the same guide toward the apartment button.
            case 61:
            case 62:
            case 63:
            case 64:
                StartCoroutine(IPlayTutorialGoToApartment());
                break;

            case 91:
                StartCoroutine(IPlayTutorialLastText());
                break;
        }
    }

    //--------------------------------------
    private IEnumerator IPlayTutorialGoToApartment()
    {
        // Shadow first, then a half-second pause before the guide message, so the message appears
        // over a settled overlay.
        TutorialManager.Instance.ShowShadow(TutorialManager.SHADOW_TYPE.WHITE, null);
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 9000), new Vector2(0.4f, 0.5f)));

        // Marks the panel busy, so the normal button handlers that check isProcess ignore taps
        // while the marker is up.
        ProcessIncrement();
        // ShowMarker returns a copy of the apartment button shown above the shadow. The tap
        // handler is attached to that copy because it is what the user can reach.
        GameObject copy = TutorialManager.Instance.ShowMarker(apartmentButton, TutorialManager.MARKER_TYPE.DOWNER_ARROW, 100f, true, null, TutorialManager.SHADOW_TYPE.WHITE);
        ButtonComponent button = copy.GetComponent<ButtonComponent>();
        button.SetBtnInit(() =>
        {
            PageManager.Open("APARTMENT_TOP");
        });
    }

    //--------------------------------------
    private IEnumerator IPlayTutorialLastText()
    {
        // The final tutorial sequence: two guide messages, a sub-tutorial image, a marker on the
        // achievements menu button with two more messages, then reporting step 91 finished.
        TutorialManager.Instance.ShowShadow(TutorialManager.SHADOW_TYPE.WHITE, null);
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 90101, Cache.user.param.nickName), new Vector2(0.4f, 0.5f)));
        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 90102, Cache.user.param.nickName), new Vector2(0.4f, 0.5f)));
        TutorialManager.Instance.HideAll();
        yield return StartCoroutine(PlaySubTutorialImage("TUTORIAL_LAST", false, true));

        // If several entries name ACHIEVEMENTS, the last one wins. If none does, the marker
        // receives null.
        GameObject objAchievement = null;
        foreach (PageButtonParam param in pageButtonArray)
        {
            if (null != param && param.pageName == "ACHIEVEMENTS")
            {
                objAchievement = param.gameObject;
            }
        }
        TutorialManager.Instance.ShowMarker(objAchievement, TutorialManager.MARKER_TYPE.LEFT_ARROW, 100f, true, null, TutorialManager.SHADOW_TYPE.WHITE);

        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 90103, Cache.user.param.nickName), new Vector2(0.4f, 0.5f)));
        yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 90104, Cache.user.param.nickName), new Vector2(0.4f, 0.5f)));
        TutorialManager.Instance.HideAll();

        // Resets the rhythm-game interruption state that CheckLiveRestoreDialog later inspects,
        // before the last tutorial step is reported.
        MusicBreakData.instance.Reset();
        TutorialManager.Instance.RequestStepDone(91, () =>
        {
            TutorialManager.Instance.HideAll();
            // After the server accepts step 91, overlays are cleared, the advertisement manager is
            // told the tutorial is complete, and the resource download dialog starts.
            AdvertisementManager.SetTutorialComplete();
            StartCoroutine(EndTutorialDataCoroutine());
        });
    }

    //--------------------------------------
    private IEnumerator EndTutorialDataCoroutine()
    {
        // The modal buttons flip these locals. The loop below polls isModalOpen every frame until
        // one of the two choices is made.
        bool isModalOpen = true;
        bool isFullDl = false;

        // Falls back to a built-in message when the text table has no entry for this id.
        string text = AppTextData.GetText("Download", 1);
        if (string.IsNullOrEmpty(text))
        {
            text = "これからプレイに必要なリソースのダウンロードを行います。\n\nDL形式を選択してください。\n後から一括DLすることもできます。";
        }

        ModalMonoManager.Open("Prefabs/Modal/Tutorial/TutorialCompleteModal", true,
                              (ModalController modal) =>
                              {
                                  if (null != modal)
                                  {
                                      AppData displayData = TreeData.Map;
                                      displayData["button_type"] = (AppData)(TreeData)3;
                                      displayData["message"] = (AppData)(TreeData)text;

                                      // The decide button chooses a full download and the cancel
                                      // button a partial one. Both close the modal and release the
                                      // wait loop.
                                      BtnOption fullDlOption = new BtnOption("一括でDLする", 1, () =>
                                      {
                                          isModalOpen = false;
                                          isFullDl = true;
                                          modal.HideModal(null);
                                      });
                                      BtnOption partDlOption = new BtnOption("一部DLする", 1, () =>
                                      {
                                          isModalOpen = false;
                                          isFullDl = false;
                                          modal.HideModal(null);
                                      });
                                      modal.SetDecideButton(fullDlOption);
                                      modal.SetCancelButton(partDlOption);
                                      modal.DisplaySetting(displayData);
                                  }
                              });

        while (isModalOpen)
        {
            yield return null;
        }

        // Asks the server which master tables exist and waits, one frame at a time, until the
        // callback has copied every table name.
        bool isLoading = true;
        List<string> tableNames = new List<string>();
        RequestApiAccess("system/master/getTables", null, (ServerAccess _access, AppData _data) =>
        {
            foreach (AppData tableName in _data["action"].getArray)
            {
                tableNames.Add((string)tableName);
            }
            isLoading = false;
        }, null, null, Access.LOADER_TYPE.Normal);

        while (isLoading)
        {
            yield return null;
        }

        // On completion, home is reopened fresh and the master data pack is reset. Cancelling
        // reruns this coroutine, so the user is asked for the download type again.
        ResourceDownLoad downloader = new ResourceDownLoad((AccessKeeper _keeper) =>
        {
            PageManager.NewOpen("HOME_TOP");
            MasterDataPack.Reset();
        });
        downloader.immidiateLocalFile = false;
        downloader.SetCancelCallback(() =>
        {
            StartCoroutine(EndTutorialDataCoroutine());
        });
        downloader.SetDLStartCallback(() =>
        {
            AppAudioManager.Instance.PlayBgm(5);
        });

        // Each table is both registered with the master data pack and queued as a JSON download.
        foreach (string tableName in tableNames)
        {
            MasterDataPack.AddTableName(tableName);
            downloader.AddDbJson(tableName);
        }

        // Queues the title resources for the chosen full or partial download and waits for that
        // call before voices are added.
        yield return downloader.AddTitleResource(isFullDl);

        // For every owned character, queues the mutter voices and the first move-in voices with a
        // temporary bind type.
        foreach (UserCharaData userChara in Cache.user.chara.Values)
        {
            foreach (MstVoiceMutterData mutterVoice in Cache.mst.GetMutterVoiceList(userChara.charaId, 0, 0, 0, 0))
            {
                downloader.AddVoiceResource(userChara.charaId, mutterVoice.fileSetId, false, AppCriAtom.BIND_TYPE.TEMP);
            }
            foreach (MstVoiceData voice in Cache.mst.GetVoiceListByTypeAll(userChara.charaId, AppDefine.VOICE_TYPE.APART_FIRST_MOVE_IN))
            {
                downloader.AddVoiceResource(userChara.charaId, voice.fileSetId, false, AppCriAtom.BIND_TYPE.TEMP);
            }
        }
        downloader.AddGashaResource(false);

        // Handing the keeper to the access manager starts the download with the download and
        // progress loaders.
        AccessMonoManager.Instance.AccessKeeperSet(downloader, Access.LOADER_TYPE.Download, Access.LOADER_TYPE.DownloadProgress);
    }
    #endregion

    //--------------------------------------
    private void LockScreenOperation(bool flag)
    {
        // Disables or enables the main canvas raycaster. While it is disabled, UI under that
        // canvas receives no pointer events, so true means locked.
        AppScene sceneObj = AppSceneManager.CurrentScene<AppScene>();
        if (null != sceneObj)
        {
            GraphicRaycaster graphic = sceneObj.mainCanvas.GetComponent<GraphicRaycaster>();
            graphic.enabled = !flag;
        }
    }
    //--------------------------------------
    private void Awake()
    {
        // Every menu button starts in its released state. A tap passes the page name to
        // OnMenuButton. Press and release pass the button itself so its pressed look can be
        // toggled.
        for (int i = 0; i < this.pageButtonArray.Length; ++i)
        {
            PageButtonParam wk = this.pageButtonArray[i];
            ButtonComponent btn = wk.GetComponent<ButtonComponent>();
            if (null != btn)
            {
                btn.BtnInit(wk.pageName, this.OnMenuButton, 1);
                btn.BtnInit(btn, this.OnMenuButtonDown, 0, ButtonComponent.Trigger.OnButtonDown);
                btn.BtnInit(btn, this.OnMenuButtonRelease, 0, ButtonComponent.Trigger.OnRelease);
                btn.State = false;
            }
        }

        // These handlers are bound once per component lifetime. Option and wide buttons are
        // rebound on every instantiate instead.
        apartmentButton.SetBtnInit(this.OnApartmentButton);
        outingButton.SetBtnInit(this.OnOutingButton);
        studioButton.SetBtnInit(this.OnStudioButton);
        meltaniaLandButton.SetBtnInit(this.OnMeltaniaLandButton);
        charaButton.SetBtnInit(this.OnCharaButton);
        charaButton2.SetBtnInit(this.OnCharaButton2);
        // Both timers stay hidden until instantiate or the scrounge check finds something to show.
        gmoOutingTime.SafeActive(false);
        gmoScroungeTime.SafeActive(false);
    }

    //--------------------------------------
    protected override void Update()
    {
        base.Update();
        // Waits until no page transition is in progress, then plays the left character's voice
        // once after the dialog chain has reached the event checks.
        if (!PageManager.IsProcess() &&  isFirstVoice)
        {
            isFirstVoice = false;
            OnCharaButton();
        }

        // Example: with 5 banners and the pager on index 4, the next target is (4 + 1) % 5 = 0, so
        // the carousel wraps to the first banner.
        if (isBannerScrollFrameCount)
        {
            if (0 < bannerList.Count)
            {
                bannerScrollFrameCount++;
                if (bannerScrollFrameTerm <= bannerScrollFrameCount)
                {
                    bannerScrollFrameCount = 0;
                    int nextCenterIdx = (pager.index + 1) % bannerList.Count;
                    bannerCenterOn.CenterOn(nextCenterIdx, true);
                }
            }
            else
            {
                // An empty list stops counting altogether. Counting only restarts when a drag
                // ends.
                isBannerScrollFrameCount = false;
            }
        }
        // Refreshes the remaining-time text every frame. When the outing completes, the label
        // turns red, gets the completion text, and outingData is dropped so this block stops
        // running.
        if (outingData != null)
        {
            if (outingData.IsComplete)
            {
                outingTimeValue.color = Color.red;
                outingTimeValue.SetLabel(AppTextData.GetText(AppTextData.Flag.Apartment, 3034));
                outingData = null;
            }
            else
            {
                outingTimeValue.SetLabel(AppTextData.GetText(AppTextData.Flag.Apartment,
                                                             3035,
                                                             outingData.stringRemainTime));
            }
        }
        // Shows only the Hours and Minutes parts of the remaining TimeSpan. With 1 day 3 hours 20
        // minutes left, the label receives 3 and 20, because TimeSpan.Hours excludes whole days.
        if (scroungeInfoData != null && scroungeInfoData.isScrounge)
        {
            gmoScroungeTime.SafeActive(true);

            TimeSpan leftTime = AppDateTime.LimitTime(scroungeInfoData.receiveEndData);

            scroungeTime.SetLabel(string.Format(AppTextData.GetText(AppTextData.Flag.Friend, 1001, leftTime.Hours, leftTime.Minutes)));
        }
    }

    //--------------------------------------
    protected override void OnAndroidBackButton()
    {
        // Back is ignored while a modal is up or while any event prompt is still pending.
        if (ModalMonoManager.IsExist) { return; }
        if (notInitializedEvent != null || eventNotRecivedRankingReward != null || eventNotRecivedPointReward != null)
        {
            return;
        }
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (optionState == OPTION_STATE.OPTION)
            {
                // In option mode, back only acts when the animator sits in the settled
                // "baseOption" or "hideBackgroundList" state, so a press during a transition does
                // nothing.
                AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
                if (stateInfo.IsName("baseOption")
                    || stateInfo.IsName("hideBackgroundList"))
                {
                    OnOptionBackButton();
                }
            }
            else
            {
                // Outside option mode, back asks whether to quit. Only the first button quits the
                // app.
                ModalMonoManager.OpenMessageModal(AppTextData.GetText(AppTextData.Flag.Home, 1000),
                                                  AppTextData.GetText(AppTextData.Flag.Home, 1001),
                                                  BTN_TYPE.BOTH,
                                                  new BtnOption("はい", 1, () =>
                                                  {
                                                      AppUtility.Quit();
                                                  }),
                                                  new BtnOption("いいえ", 2, null),
                                                  TextAnchor.MiddleCenter);
            }
        }
    }

    //--------------------------------------
    protected override void ViewActionPrep()
    {
        // Locks input before requesting data. It stays locked until the dialog chain reaches
        // EndAllCheck or a step navigates away and unlocks it first.
        LockScreenOperation(true);
        ResetProcess();

        if (null == presentBadge) { presentBadge = BadgeView.Create(presentBadgeTransform); }
        if (null == achievementBadge) { achievementBadge = BadgeView.Create(achievementBadgeTransform); }
        // The apartment button stays pressed-off and disabled until CreateApartmentMnitor's
        // instantiate callback turns it back on.
        if (null != apartmentButton)
        {
            apartmentButton.State = false;
            apartmentButton.enabled = false;
        }

        // The response handler ends by calling ViewPreped, which lets the base lifecycle continue.
        RequestHomeTop();
    }

    //--------------------------------------
    protected override void AddPreloadResource(ref ResourceDownLoad downloader)
    {
        // For each apartment room, queues the interior asset bundle and, when the character is
        // owned, that character's costume.
        foreach (KeyValuePair<int, UserApartmentRoomData> pair in Cache.user.apartmentRoom)
        {
            UserApartmentRoomData ucd = pair.Value;
            MstItemData itemData = Cache.mst.GetItemData(ucd.interiorItemId);
            downloader.AddAssetBundle(ApartmentRoomView.RegistAssetBunlde(itemData.resourceId, itemData.itemType),
                                      Cache.ASSETBUNDLE_CACHE_TYPE.APARTMENT,
                                      true);
            UserCharaData uc = Cache.user.GetUserChara(ucd.charaId);
            if (null != uc)
            {
                downloader.AddCostumeResource(uc.costumeData);
            }
        }
        // Preloads the full-size home background so it can be applied on appear.
        MstItemData bkgData = Cache.mst.GetItemData(Cache.user.param.backgroundItemId);
        if (null != bkgData)
        {
            downloader.AddImage(
                string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.HOME_BACKGROUND], bkgData.resource),
                false,
                false,
                Cache.CACHE_TYPE.PANEL);

        }

        // Preloads the birthday tap voices of the character behind the favorite card.
        MstCardData mcd = Cache.mst.GetCardData(Cache.user.param.favoriteCardId);
        if (null != mcd)
        {
            downloader.AddVoiceListByVoiceType(mcd.charactorId, AppDefine.VOICE_TYPE.HOME_TAP_YOUR_BIRTYDAY);
        }

        // Only runs when loginBonusData is already set. For each stamp, it queues the stamp image,
        // the character's images, each reward item icon and the now, next and last voices.
        if (loginBonusData != null)
        {
            foreach (LoginBonusApiData.Data data in this.loginBonusData.getStampList)
            {
                MstLoginBonusData mstLogin = data.loginBonusData;
                MstCharaData mstChara = mstLogin.loginBonusCharaData.charaData;
                downloader.AddImage(mstLogin.resouceImage, false);
                downloader.AddImage(mstChara.OrgCharaImage, false);
                downloader.AddImage(mstChara.ribonImage, false);
                List<MstLoginBonusItemData> itemList = mstLogin.loginBonusItemList;
                if (itemList != null)
                {
                    foreach (MstLoginBonusItemData item in itemList)
                    {
                        downloader.AddItemIcon(item.item, false, false);
                    }
                }
                downloader.AddVoiceResource(mstChara.charaId, MstVoiceBaseData.GetFileSetId(mstLogin.loginBonusCharaData.nowVoiceId));
                downloader.AddVoiceResource(mstChara.charaId, MstVoiceBaseData.GetFileSetId(mstLogin.loginBonusCharaData.nextVoiceId));
                downloader.AddVoiceResource(mstChara.charaId, MstVoiceBaseData.GetFileSetId(mstLogin.loginBonusCharaData.lastVoiceId));
            }
        }

        // Preloads ribbons only for in-session events that have no button in dicEventTopButton
        // yet.
        List<MstEventData> eventList = Cache.mst.GetActiveEventList();
        foreach (MstEventData mst in eventList)
        {
            if (mst.inSession && !dicEventTopButton.ContainsKey(mst.eventId))
            {
                downloader.AddImage(
                    string.Format(DEFINE_FILE.EVENT.EVENT_RIBBON_FORMAT, mst.eventId, (int)mst.state),
                    false,
                    false,
                    Cache.CACHE_TYPE.PANEL);
            }
        }

        // Matches the April BGM playback in ViewActionWillApper, which also skips the tutorial.
        if (Cache.mst.isAprilFool && !TutorialManager.isTutorial)
        {
            downloader.AddBgm(AprilBgmId);
        }
    }

    //--------------------------------------
    protected override void ViewActionInstantiate()
    {
        // Clears any pending first voice so the greeting only plays after this visit's dialog
        // chain sets it again.
        isFirstVoice = false;

        // バナーページャ初期化
        if (null != this.pager) { this.pager.Init(bannerList.Count); }

        // バナー中央時のデリゲートセット
        if (null != this.bannerCenterOn) { this.bannerCenterOn.centerChangedAction = BannerCenterChanged; }

        // The outing view is created once per panel lifetime. Its creation callback initializes it
        // from the cached outing data.
        if (null != gmoOuting && null == outingView)
        {
            OutingView.Create(this.gmoOuting.transform,
                                (OutingView view) =>
                                {
                                    outingView = view;
                                    view.Initialize(Cache.user.GetUserOutingData());
                                    view.ViewWillApper();
                                });
        }
        gmoOuting.SafeActive(true);

        // Shows the timer only for an outing that exists and is not finished. A completed one is
        // shown in red with the completion text. A running one is shown in dark gray with the
        // remaining time, which Update keeps current.
        outingData = Cache.user.GetUserOutingData();
        if (outingData != null && !outingData.isFinished)
        {
            gmoOutingTime.SafeActive(true);
            if (outingData.IsComplete)
            {
                outingTimeValue.color = Color.red;
                outingTimeValue.SetLabel(AppTextData.GetText(AppTextData.Flag.Apartment, 3034));
            }
            else
            {
                outingTimeValue.color = new Color32(0x33, 0x33, 0x33, 0xff);
                outingTimeValue.SetLabel(AppTextData.GetText(AppTextData.Flag.Apartment,
                                                             3035,
                                                             outingData.stringRemainTime));
            }
        }
        else
        {
            gmoOutingTime.SafeActive(false);
        }
        gmoApartment.SafeActive(true);


        // Wires the wide-view, notification and option-mode buttons on each instantiate.
        wideButton.SetBtnInit(this.OnWideButton);
        wideCloseButton.SetBtnInit(this.OnWideCloseButton);
        notificationButton.SetBtnInit(this.OnNotificationButton);
        optionButton.SetBtnInit(OnOptionButton);
        optionTalentButton.SetBtnInit(OnOptionTalentButton);
        optionBackButton.SetBtnInit(OnOptionBackButton);
        optionHideScrollButton.SetBtnInit(OnOptionHideScrollButton);
        btnOptionOK.SetBtnInit(OnOptionOK);
        btnOptionCharaChangePosButton.SetBtnInit(OnOptionCharaChangePos);
        btnOptionCharaChangeLapButton.SetBtnInit(OnOptionCharaChangeLap);
        btnOptionSortFilterButton.SetBtnInit(OnOptionSortFilter);
        btnOptionOrderChangeButton.SetBtnInit(OnOptionOrderChange);

        // Drag callbacks pause auto-scroll during a manual drag and resume it afterwards.
        scroll.onBeginDrag = OnBeginDrag;
        scroll.onDrag = OnDrag;
        scroll.onEndDrag = OnEndDrag;

        // Sets the scrounge label immediately so it is correct before the first Update.
        if (scroungeInfoData != null && scroungeInfoData.isScrounge)
        {
            gmoScroungeTime.SafeActive(true);

            TimeSpan leftTime = AppDateTime.LimitTime(scroungeInfoData.receiveEndData);

            scroungeTime.SetLabel(string.Format(AppTextData.GetText(AppTextData.Flag.Friend, 1001, leftTime.Hours, leftTime.Minutes)));
        }

        // Event buttons and the limited mission ribbon are skipped during the tutorial.
        if (!TutorialManager.isTutorial)
        {
            List<MstEventData> eventList = Cache.mst.GetActiveEventList();
            List<MstEventData> inSessionEventList = new List<MstEventData>();
            bool isEventReward = false;
            achievementLimitedData = Cache.mst.GetActiveAchievementLimitedData(AppDateTime.Now);
            foreach (MstEventData mst in eventList)
            {
                if (mst.inSession)
                {
                    inSessionEventList.Add(mst);
                }
                // isEventReward is overwritten for every listed event that has info. Example:
                // event A with a reward, then event B without one, leaves false, because only the
                // last match counts.
                if (eventRewardInfo != null && eventRewardInfo.ContainsKey(mst.eventId))
                {
                    isEventReward = eventRewardInfo[mst.eventId].isReward;
                }
            }

            // 作られていたら破棄
            if (createEventButton != null)
            {
                Destroy(createEventButton.gameObject);
                createEventButton = null;
            }
            // Any in-session event replaces the park button with the event list button, which
            // loads asynchronously and is initialized in its callback.
            if (inSessionEventList.Count > 0)
            {
                meltaniaLandButton.gameObject.SafeActive(false);
                string path = "Prefabs/Event/Parts/EventTopListButton";
                EventTopButton.Load<EventTopButton>(path,
                                    eventButtonParent,
                                    (EventTopButton btnObj) =>
                                    {
                                        createEventButton = btnObj;
                                        createEventButton.InitData(isEventReward, OpenEventListModal);
                                        createEventButton.ViewWillApper();
                                    });
            }
            else
            {
                // Without an event, the park button appears only when the park can be opened. The
                // limited mission ribbon follows whether such a group is active.
                if (Cache.mst.CanOpenMeltaniaLand())
                {
                    meltaniaLandButton.gameObject.SafeActive(true);
                }
                gmoLimitAchievementRibbon.SafeActive(achievementLimitedData != null);
            }
        }

        // The base instantiate runs after all panel wiring is in place.
        base.ViewActionInstantiate();
    }

    //--------------------------------------
    protected override void ViewActionWillApper()
    {
        // Plays the April BGM when that flag is set. Outside it, the current BGM is left alone.
        if (Cache.mst.isAprilFool && !TutorialManager.isTutorial)
        {
            AppAudioManager.Instance.PlayBgm(AprilBgmId);
        }

        // Resets the preview to the applied background and shows it as the page background.
        currentBackgroundId = Cache.user.param.backgroundItemId;
        selectBackgroundId = currentBackgroundId;

        MstItemData itemData = Cache.mst.GetItemData(currentBackgroundId);
        if (null != itemData)
        {
            PageManager.Instance.SetBackGroundImage(
                string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.HOME_BACKGROUND], itemData.resource));
        }

        // Coming back from the talent list reopens option mode. The header is hidden,
        // "showBaseOption" fires, and the option data is requested again.
        switch (beforePanelName)
        {
            case "HOME_TALENT_LIST":
                isBackHomeOptionTalent = true;
                AppScene appScene = AppSceneManager.CurrentScene<AppScene>();
                appScene.headerCtrl.ActivateHeader(false);
                animator.SetTrigger("showBaseOption");
                RequestApiAccess("user/edit/top", new Dictionary<object, object>(), SuccessedOptionTop, null, null, Access.LOADER_TYPE.Normal);
                break;
        }

        // Starts the dialog chain at the first stamp. The chain continues through the callbacks
        // described above until EndAllCheck.
        dispLoginBonusIdx = 0;

        this.DisplayLoginBonus();

        // Both swap buttons work only when both left and right welcome cards are set.
        if (Cache.user.param.welcomeRightCardItemId == 0
            || Cache.user.param.welcomeLeftCardItemId == 0)
        {
            btnOptionCharaChangePosButton.State = false;
            btnOptionCharaChangeLapButton.State = false;
        }
        else
        {
            btnOptionCharaChangePosButton.State = true;
            btnOptionCharaChangeLapButton.State = true;
        }
        // IEInitWelcomeCharaLayout is what finally calls ViewDidApper, one frame later, so the
        // panel is shown only after the character layout is fixed.
        StartCoroutine(IEInitWelcomeCharaLayout());
        StartCoroutine(WaitInitAnimation());
        CreateApartmentMnitor();
    }

    //--------------------------------------
    protected override void ViewActionWillDisappear()
    {
        base.ViewActionWillDisappear();
    }


    //--------------------------------------
    private IEnumerator IEInitWelcomeCharaLayout()
    {
        yield return null;      // 1フレ待たないと、グリッドが効かない

        // Disabling the grid after its first layout keeps the two characters where it placed them,
        // so SetWelcomeCharaLap can reorder siblings without moving them.
        gridChara.enabled = false;
        SetWelcomeCharaLap();
        //　フレーム待機後　画面表示開始
        ViewDidApper();
    }

    //--------------------------------------
    private void CreateApartmentMnitor(Action actInit = null)
    {
        // Creates the apartment scene behind the home panel. When instantiated, it shows its
        // background, re-enables the apartment button, and resets and locks its scroll, then runs
        // actInit. With no scene, actInit runs at once.
        ApartmentScene apartmentScene = ApartmentManager.Create();
        if (null != apartmentScene)
        {
            apartmentScene.ViewPrep();
            apartmentScene.ViewWillInstantiate((PrefabBehaviour component) =>
            {
                ApartmentManager.Instance.SwitchBackground(true);
                if (null != apartmentButton)
                {
                    apartmentButton.State = true;
                    apartmentButton.enabled = true;
                }
                ApartmentManager.Instance.ResetScrollPosition();
                ApartmentManager.Instance.LockScroll(true);

                if (null != actInit)
                {
                    actInit();
                }
            });
        }
        else
        {
            if (null != actInit)
            {
                actInit();
            }
        }
    }

    //--------------------------------------
    private IEnumerator WaitInitAnimation()
    {
        // Animator parameters cannot be set before the animator is initialized, so this polls once
        // per frame.
        while(!this.animator.isInitialized)
        {
            yield return null;
        }

        // Mirrors the badge objects' visibility, as set by the home response, into animator
        // booleans.
        this.animator.SetBool("showLiveBadge", this.gmoLiveNew.activeInHierarchy);
        this.animator.SetBool("showDramaBadge", this.gmoDramaNew.activeInHierarchy);
        this.animator.SetBool("showDramaMissionBadge", this.gmoDramaMission.activeInHierarchy);
        this.animator.SetBool("showGashaBadge", this.objGachaLimitBadge.activeInHierarchy);
        this.animator.SetBool("showApartmentBadge", this.objClosenessBadge.activeInHierarchy);
        this.animator.SetBool("showLimitAchievementRibbon", this.achievementLimitedData != null);
    }


    //--------------------------------------
    protected override void ViewActionDidApper()
    {
        base.ViewActionDidApper();
    }

    //--------------------------------------
    private void InitBannerDataView(PrefabBehaviour insObj, System.Object data)
    {
        // Binds one banner view to its BannerData, with OnBannerSelected as the tap handler.
        BannerDataView view = insObj as BannerDataView;
        view.InitView(data as BannerData, OnBannerSelected);
        view.ViewWillApper();
    }
    private void OnBannerSelected(BannerDataView banner)
    {
        // Notification banners open the matching news modal. Any other banner is handed to the app
        // header to handle its transition.
        if(banner.myData.isNotification)
        {
            this.OnBannerNotification(banner.myData);
        }
        else
        {
            AppHeaderController headerCtrl = AppSceneManager.CurrentScene<AppScene>().headerCtrl as AppHeaderController;
            if(headerCtrl != null)
            {
                headerCtrl.OnBannerPush(banner);
            }
        }
    }
    private void OnBannerNotification(BannerData data)
    {
        // A notification banner without a news_id parameter does nothing.
        if(data.transition_param.ContainsKey("news_id") == false)
        {
            return;
        }

        // The modal only opens when that news id was in this visit's home response.
        int newsId = (int)data.transition_param["news_id"];
        if(this.dicNotification.ContainsKey(newsId) == true)
        {
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/NotificationModal"), true,
                                  (ModalController modal) =>
                                  {
                                      NotificationModalController modalCtrl = modal as NotificationModalController;
                                      if (null != modalCtrl)
                                      {
                                          modalCtrl.SetData(this.dicNotification[newsId], null);
                                      }
                                  });
        }
    }

    //--------------------------------------
    private void DisplayLoginBonus()
    {
        // Example: with two stamps, the first call opens stamp 0, its close callback reenters and
        // opens stamp 1, and the third call finds the index at 2 and falls through to the birthday
        // check.
        if (loginBonusData != null && loginBonusData.getStampList.Count > dispLoginBonusIdx)
        {
            LoginBonusApiData.Data logboData = loginBonusData.getStampList[dispLoginBonusIdx];
            string pathName = logboData.loginBonusData.GetPrefabPath(true);
            ModalMonoManager.Open(new DisplayOption(pathName), true,
                                  (ModalController modal) =>
                                  {
                                      LoginBonusModalControllerBase loginBonusModal = modal as LoginBonusModalControllerBase;
                                      if (null != loginBonusModal)
                                      {
                                          loginBonusModal.SetData(logboData, DisplayLoginBonus);
                                      }
                                  });
            // Incremented right after the open call, so the reentrant close callback sees the next
            // index.
            dispLoginBonusIdx++;
        }
        else if (AppKvsManager.user.isSetUserBirthDay && !AppKvsManager.user.isTodayCheckedBirthDay)
        {
            int birthMonth = AppKvsManager.user.GetUserBirthMonth();
            int birthDay = AppKvsManager.user.GetUserBirthDay();
            if (AppDateTime.Now.Month == birthMonth && AppDateTime.Now.Day == birthDay)
            {
                ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Home/BirthdayModal"),
                                      true,
                                      (ModalController modal) =>
                                      {
                                          BirthdayModalController birthdayModal = modal as BirthdayModalController;
                                          if (null != birthdayModal)
                                          {
                                              birthdayModal.SetData(CheckNotificationDialog);
                                          }
                                      });
            }
            else
            {
                CheckNotificationDialog();
            }
            // Recorded whether or not today matched, so the check is not repeated later the same
            // day.
            AppKvsManager.user.lastCheckedBirthDate = AppDateTime.Now;
        }
        else
        {
            CheckNotificationDialog();
        }
    }

    //--------------------------------------
    private void CheckNotificationDialog()
    {
        // The notice list opens automatically only on a login bonus visit. Every listed news item
        // is then marked read and saved, and the new badge is hidden.
        if (loginBonusData != null && 0 < loginBonusData.getStampList.Count)
        {
            OpenFirstNotifilationDialog(DisplayAutoPlayTicketModal);

            foreach (var data in dicNotification)
            {
                AppKvsManager.user.ReadNews(data.Key, false);
            }

            AppKvsManager.user.SaveNewsInfo();

            objNotificationNew.SafeActive(false);
        }
        else
        {
            DisplayAutoPlayTicketModal();
        }
    }

    //--------------------------------------
    private void OpenFirstNotifilationDialog(Action endAction)
    {
        // The reload action reopens this same modal with the same continuation, so a reload does
        // not break the chain.
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Home/NotificationTopModal"), true,
                              (ModalController modal) =>
                              {
                                  NotificationTopModalController notificationTopCtrl = modal as NotificationTopModalController;
                                  if (null != notificationTopCtrl)
                                  {
                                      notificationTopCtrl.SetData(endAction);
                                      notificationTopCtrl.SetReloadAction(() => {
                                          OpenFirstNotifilationDialog(endAction); 
                                      });
                                  }
                              });
    }

    //--------------------------------------
    private void DisplayAutoPlayTicketModal()
    {
        // Shows the ticket modal when today brought a login bonus and the user holds at least one
        // auto play ticket. It continues to the park pass check either way.
        UserItemDataBase item = Cache.user.GetConsumableItem(AppDefine.AUTO_PLAY_TICKET);
        if (isLoginBonus && item != null && item.itemCount > 0)
        {
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Home/TicketGetModal"), true,
                                  (ModalController modal) =>
                                  {
                                      TicketGetModalController ticketModal = modal as TicketGetModalController;
                                      if(ticketModal!=null)
                                      {
                                          ticketModal.SetDate(AppDefine.AUTO_PLAY_TICKET, isGetAutoTicket, DisplayMeltaniaPassModal);
                                      }
                                  });
        }
        else
        {
            DisplayMeltaniaPassModal();
        }
    }

    //--------------------------------------
    private void DisplayMeltaniaPassModal()
    {
        // Same rule for the park ticket. It continues to the interrupted-play checks either way.
        UserItemDataBase item = Cache.user.GetConsumableItem(AppDefine.MELTANIA_TICKET_ITEM_ID);
        if (isLoginBonus && item != null && item.itemCount > 0)
        {
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Home/TicketGetModal"), true,
                                  (ModalController modal) =>
                                  {
                                      TicketGetModalController ticketModal = modal as TicketGetModalController;
                                      if(ticketModal!=null)
                                      {
                                          ticketModal.SetDate(AppDefine.MELTANIA_TICKET_ITEM_ID, isGetMeltaniaPass, CheckLiveRestoreDialog);
                                      }
                                  });
        }
        else
        {
            CheckLiveRestoreDialog();
        }
    }

    //--------------------------------------
    private void CheckLiveRestoreDialog()
    {
        AppDebug.Log("breakState:" + MusicBreakData.instance.breakState + "->" +
                     MusicBreakData.instance.isMoveToGame + ":" + MusicBreakData.instance.isMoveToResult, DebugTag.Develop);
        // Offers to resume an interrupted rhythm game or its result screen. Declining resets the
        // break data and moves on to the park-game check.
        if (MusicBreakData.instance.isMoveToGame)
        {
            string text = AppTextData.GetText(AppTextData.Flag.Live, 1401);
            if (string.IsNullOrEmpty(text))
            {
                text = "リズムゲームの中断データが存在します。復帰しますか？";
            }
            ModalMonoManager.OpenMessageModal("中断確認",
                                              text,
                                              BTN_TYPE.BOTH,
                                              new BtnOption("はい", 1, () =>
                                                            {
                                                                this.MoveToLive(this.ExecLiveGame);
                                                            }),
                                              new BtnOption("いいえ", 2, () =>
                                                            {
                                                                MusicBreakData.instance.Reset();
                                                                CheckRunGameRestore();
                                                            }),
                                              TextAnchor.MiddleCenter);

        }
        else if (MusicBreakData.instance.isMoveToResult)
        {
            string text = AppTextData.GetText(AppTextData.Flag.Live, 1402);
            if (string.IsNullOrEmpty(text))
            {
                text = "リズムゲームの結果データが存在します。復帰しますか？";
            }
            AppDebug.Log("result:" + text, DebugTag.Develop);
            ModalMonoManager.OpenMessageModal("中断確認",
                                              text,
                                              BTN_TYPE.BOTH,
                                              new BtnOption("はい", 1, () =>
                                                            {
                                                                this.MoveToLive(this.MoveToLiveResult);
                                                            }),
                                              new BtnOption("いいえ", 2, () =>
                                                            {
                                                                MusicBreakData.instance.Reset();
                                                                CheckRunGameRestore();
                                                            }),
                                              TextAnchor.MiddleCenter);
        }
        else
        {
            CheckRunGameRestore();
        }
    }

    //--------------------------------------
    private void MoveToLive(Action action)
    {
        // Without a main unit in the cache, talent/top is requested first, and the action runs
        // from its success callback.
        if (Cache.user.param.mainUnit == null)
        {
            RequestApiAccess("talent/top", null, (ServerAccess _access, AppData _data) =>
            {
                action();
            }, null, null, Access.LOADER_TYPE.Normal);
        }
        else
        {
            action();
        }
    }

    //--------------------------------------
    private void ExecLiveGame()
    {
        // Restores the game from break data. A load failure resets it, shows an error, and
        // continues with the event checks.
        if (MusicInterface.Instance.LoadFromBreakData(MusicBreakData.instance))
        {
            MstEventData mstEvent = MusicInterface.Instance.eventData;
            // If the interrupted play belonged to an event that is no longer in session, the break
            // data is discarded.
            if (mstEvent != null && !mstEvent.inSession)
            {
                ErroredLiveResult("イベントが終了しました。中断情報を破棄します。");
                return;
            }

            // On successful download, audio binds are reset and the game starts in resume mode. On
            // failure, the break data is discarded and the chain continues.
            MusicInterface.Instance.DownloadResource(() =>
                                                     {
                                                         AppCriAtom.Instance.ResetBind();
                                                         MusicInterface.Instance.ExecMusicGame(true);
                                                     },
                                                     () =>
                                                     {
                                                         MusicBreakData.instance.Reset();
                                                         CheckEventDialog();
                                                     });
        }
        else
        {
            MusicBreakData.instance.Reset();
            ModalMonoManager.OpenMessageModal("エラー",
                                              "中断情報の取得に失敗しました。",
                                              BTN_TYPE.CLOSE,
                                              new BtnOption("閉じる", 1, () => {
                                                  CheckEventDialog();
                                              }),
                                              new BtnOption("閉じる", 1, () => {
                                                  CheckEventDialog();
                                              }),
                                              TextAnchor.MiddleCenter);
        }
    }

    //--------------------------------------
    private void MoveToLiveResult()
    {
        // If the result request had been started but not finished, the saved parameters are sent
        // again. Otherwise the stored result is shown directly.
        if (MusicBreakData.instance.breakState == MusicBreakData.BREAK_STATE.RESULT_API_START)
        {
            if (MusicBreakData.instance.resultSendParam != null && MusicBreakData.instance.resultSendParam.Count > 0)
            {
                RequestApiAccess("live/result",
                                 MusicBreakData.instance.resultSendParam,
                                 (ServerAccess _acc, AppData _data) =>
                                 {
                                     AppData action = _data["action"];
                                     // Only a response whose action holds "grade" counts as a
                                     // usable result. It is saved, and the state moves to
                                     // RESULT_API_END before the result screen loads.
                                     if (action.ContainsKey("grade"))
                                     {
                                         MusicBreakData.instance.breakState = MusicBreakData.BREAK_STATE.RESULT_API_END;
                                         MusicBreakData.instance.SaveResultApiData(_data);
                                         ExexLiveResult();
                                     }
                                     else
                                     {
                                         ErroredLiveResult();
                                     }
                                 },
                                 false,
                                 null,
                                 (ServerAccess _acc, AppData _data) =>
                                 {
                                     // On request failure, the access is cancelled without its own
                                     // error handling and the break data is discarded with a
                                     // specific message.
                                     _acc.AccessCancel(false);
                                     string text = AppTextData.GetText(AppTextData.Flag.Live, 1404);
                                     if (string.IsNullOrEmpty(text))
                                     {
                                         text = "ライブ情報は送信されましたが、\nリザルト情報の表示に失敗しました。\n中断情報を破棄します。";
                                     }
                                     ErroredLiveResult(text);
                                 });
            }
            else
            {
                ErroredLiveResult();
            }
        }
        else
        {
            ExexLiveResult();
        }
    }

    //--------------------------------------
    private void ExexLiveResult()
    {
        // Rebuilds the music interface from break data, rejects results for ended events, then
        // passes the saved stage result to the launcher before loading the result scene.
        if (MusicInterface.Instance.LoadFromBreakData(MusicBreakData.instance))
        {
            MstEventData mstEvent = MusicInterface.Instance.eventData;
            if (mstEvent != null && !mstEvent.inSession)
            {
                ErroredLiveResult("イベントが終了しました。中断情報を破棄します。");
                return;
            }

            OtoGameLauncher.Instance.StageResult = MusicBreakData.instance.stageResultInfo;
            AppSceneManager.LoadLevel("Main", "LIVE_RESULT", false);
        }
        else
        {
            ErroredLiveResult();
        }
    }

    //--------------------------------------
    private void ErroredLiveResult(string text = "")
    {
        // Always clears break data and the music interface first. The message comes from the
        // argument, else the text table, else a built-in fallback.
        MusicBreakData.instance.Reset();
        MusicInterface.ResetMusicInterface();
        if (string.IsNullOrEmpty(text))
        {
            text = AppTextData.GetText(AppTextData.Flag.Live, 1403);
            if (string.IsNullOrEmpty(text))
            {
                text = "リザルト情報の表示ができませんでした。\n復元情報を破棄します。";
            }
        }
        ModalMonoManager.OpenMessageModal("エラー",
                                          text,
                                          BTN_TYPE.CLOSE,
                                          null,
                                          new BtnOption("閉じる", 1, () => {
                                              CheckEventDialog();
                                          }),
                                          TextAnchor.MiddleCenter);
    }
    //--------------------------------------
    private void GetRungameUnitInfo(Action callback)
    {
        // When the unit is already cached, the callback runs right away. Otherwise unit/get/index
        // is fetched and cached first. The callback runs after the response even when it has no
        // "action".
        if (Cache.user.unit.ContainsKey(RungameBreakData.instance.userUnitId))
        {
            callback();
            return;
        }
        IDictionary<object, object> sendParam = new Dictionary<object, object>();
        sendParam.Add("unit_id", RungameBreakData.instance.userUnitId);
        RequestApiAccess("unit/get/index", sendParam, (ServerAccess _access, AppData _data) =>
        {
            if (_data.ContainsKey("action"))
            {
                AppData action = _data["action"];
                Cache.user.Update_unit(_data);
            }
            callback();
        }, null, null, Access.LOADER_TYPE.Normal);
    }

    //--------------------------------------
    private void CheckRunGameRestore()
    {
        // Same pattern as the rhythm-game check, for interrupted park games. Every path ends in
        // CheckEventDialog.
        if (RungameBreakData.instance.isMoveToGame)
        {
            string title = AppTextData.GetText(AppTextData.Flag.Meltanialand, 4005);
            string text = AppTextData.GetText(AppTextData.Flag.Meltanialand, 4002);

            if (string.IsNullOrEmpty(text))
            {
                text = "ツキノランドの中断データが存在します。復帰しますか？";
            }
            ModalMonoManager.OpenMessageModal(title, text,
                                              BTN_TYPE.BOTH,
                                              new BtnOption("はい", 1, () =>
                                              {
                                                  GetRungameUnitInfo(ExecRunGame);
                                              }),
                                              new BtnOption("いいえ", 2, () =>
                                              {
                                                  RungameBreakData.instance.Reset();
                                                  CheckEventDialog();
                                              }),
                                              TextAnchor.MiddleCenter);

        }
        else if (RungameBreakData.instance.isMoveToResult)
        {
            string title = AppTextData.GetText(AppTextData.Flag.Meltanialand, 4005);
            string text = AppTextData.GetText(AppTextData.Flag.Meltanialand, 4003);
            if (string.IsNullOrEmpty(text))
            {
                text = "ツキノランドの結果データが存在します。復帰しますか？";
            }
            AppDebug.Log("result:" + text, DebugTag.Develop);
            ModalMonoManager.OpenMessageModal(title, text,
                                              BTN_TYPE.BOTH,
                                              new BtnOption("はい", 1, () =>
                                              {
                                                  GetRungameUnitInfo(SetupMoveRungameResult);
                                              }),
                                              new BtnOption("いいえ", 2, () =>
                                              {
                                                  RungameBreakData.instance.Reset();
                                                  CheckEventDialog();
                                              }),
                                              TextAnchor.MiddleCenter);
        }
        else
        {
            CheckEventDialog();
        }
    }

    //--------------------------------------
    private void ExecRunGame()
    {
        // Resumes the park game from break data. On failure, the data is reset and a close-only
        // error modal continues the chain.
        if (RungameInterface.Instance.LoadRungameInfoFromBreakData(RungameBreakData.instance))
        {
            RungameInterface.Instance.ExecRungame(RungameInterface.Instance.AtractionId);
        }
        else
        {
            RungameBreakData.instance.Reset();
            string text = AppTextData.GetText(AppTextData.Flag.Meltanialand, 4004);
            string title = AppTextData.GetText(AppTextData.Flag.Meltanialand, 4006);
            ModalMonoManager.OpenMessageModal(title, text,
                                              BTN_TYPE.CLOSE,
                                              null,
                                              new BtnOption("閉じる", 1, () =>
                                              {
                                                  CheckEventDialog();
                                              }),
                                              TextAnchor.MiddleCenter);
        }
    }

    //--------------------------------------
    private void SetupMoveRungameResult()
    {
        // Resends saved parameters to live/result when the result request was in flight. Unlike
        // the rhythm-game path, any success response is accepted without checking its contents.
        if (RungameBreakData.instance.breakState == RungameBreakData.BREAK_STATE.RESULT_API_START)
        {
            if (RungameBreakData.instance.resultSendParam != null
                && RungameBreakData.instance.resultSendParam.Count > 0)
            {
                RequestApiAccess("live/result",
                                 RungameBreakData.instance.resultSendParam,
                                 (ServerAccess access, AppData data) =>
                                 {
                                     RungameBreakData.instance.breakState = RungameBreakData.BREAK_STATE.RESULT_API_END;
                                     RungameBreakData.instance.SaveResultApiData(data);
                                     MoveToRungameResult();
                                 },
                                 null,
                                 (ServerAccess access, AppData data) =>
                                 {
                                     access.AccessCancel(false);
                                     ErrorMoveToRungameResult();
                                 },
                                 Access.LOADER_TYPE.Normal);
            }
            else
            {
                ErrorMoveToRungameResult();
            }
        }
        else
        {
            MoveToRungameResult();
        }
    }

    //--------------------------------------
    private void MoveToRungameResult()
    {
        // Loads the park result scene only when the break data can be read back. Otherwise it
        // reports the error.
        if (RungameInterface.Instance.LoadRungameInfoFromBreakData(RungameBreakData.instance))
        {
            AppSceneManager.LoadLevel("Main", "RUNGAME_RESULT_TOP", false);
        }
        else
        {
            ErrorMoveToRungameResult();
        }
    }

    //--------------------------------------
    private void ErrorMoveToRungameResult(string errorMsg = null)
    {
        // An empty or null message falls back to the text table entry, and the break data is reset
        // before the modal opens.
        string text = errorMsg;
        if (string.IsNullOrEmpty(text))
        {
            text = AppTextData.GetText(AppTextData.Flag.Meltanialand, 4004);   
        }
        RungameBreakData.instance.Reset();
        string title = AppTextData.GetText(AppTextData.Flag.Meltanialand, 4006);
        ModalMonoManager.OpenMessageModal(title, text,
                                            BTN_TYPE.CLOSE,
                                            null,
                                            new BtnOption("閉じる", 1, () =>
                                            {
                                                CheckEventDialog();
                                            }),
                                            TextAnchor.MiddleCenter);
    }

    //--------------------------------------
    private void CheckEventDialog()
    {
        // Marks both welcome characters as talking and arms isFirstVoice, so Update plays the
        // greeting once the dialogs finish and no page transition is running.
        isFirstVoice = true;
        if(null != welcomeCharaView)
        {
            welcomeCharaView.isTalking = true;
        }
        if (null != welcomeCharaView2)
        {
            welcomeCharaView2.isTalking = true;
        }

        // Only one event prompt is shown per pass, in this priority: uninitialized event, ranking
        // reward, point reward, exchange reward. Each ends in the shop item check or an event
        // page.
        if (notInitializedEvent != null)
        {
            // lookedEventDialogIds is static, so it survives panel instances. It is cleared only
            // on a login bonus visit, which lets the uninitialized-event prompt reappear once per
            // bonus period.
            if (loginBonusData != null)
            {
                lookedEventDialogIds.Clear();
            }

            if (!lookedEventDialogIds.Contains(notInitializedEvent.eventId))
            {
                lookedEventDialogIds.Add(notInitializedEvent.eventId);
                // Unlocks input before this prompt, because accepting it navigates to the event
                // page.
                LockScreenOperation(false);

                ModalMonoManager.OpenMessageModal(AppTextData.GetText(AppTextData.Flag.Home, 2010),
                                                  AppTextData.GetText(AppTextData.Flag.Home, 2012),
                                                  BTN_TYPE.BOTH,
                                                  new BtnOption(AppTextData.GetText(AppTextData.Flag.Home, 2001), 1, () =>
                                                  {
                                                      EventTopOpen(notInitializedEvent);
                                                  }),
                                                  new BtnOption(AppTextData.GetText(AppTextData.Flag.Home, 2002), 2, () =>
                                                  {
                                                      CheckNewReleaseShopItem();
                                                  }),
                                                  TextAnchor.MiddleCenter);
            }
            else
            {
                CheckNewReleaseShopItem();
            }
        }
        else if (eventNotRecivedRankingReward != null)
        {
            // Declining clears the field. This also stops it from blocking the Android back
            // button.
            ModalMonoManager.OpenMessageModal(AppTextData.GetText(AppTextData.Flag.Home, 2010),
                                              AppTextData.GetText(AppTextData.Flag.Home, 2011),
                                              BTN_TYPE.BOTH,
                                              new BtnOption(AppTextData.GetText(AppTextData.Flag.Home, 2001), 1, () =>
                                              {
                                                  EventTopOpen(eventNotRecivedRankingReward);
                                              }),
                                              new BtnOption(AppTextData.GetText(AppTextData.Flag.Home, 2002), 2, () =>
                                              {
                                                  eventNotRecivedRankingReward = null;
                                                  CheckNewReleaseShopItem();
                                              }),
                                              TextAnchor.MiddleCenter);
        }
        else if (eventNotRecivedPointReward != null)
        {
            ModalMonoManager.OpenMessageModal(AppTextData.GetText(AppTextData.Flag.Home, 2010),
                                              AppTextData.GetText(AppTextData.Flag.Home, 2014),
                                              BTN_TYPE.BOTH,
                                              new BtnOption(AppTextData.GetText(AppTextData.Flag.Home, 2001), 1, () =>
                                              {
                                                  EventTopOpen(eventNotRecivedPointReward);
                                              }),
                                              new BtnOption(AppTextData.GetText(AppTextData.Flag.Home, 2002), 2, () =>
                                              {
                                                  eventNotRecivedPointReward = null;
                                                  CheckNewReleaseShopItem();
                                              }),
                                              TextAnchor.MiddleCenter);
        }
        else if (exchangeRewardExistsEvent != null)
        {
            // Accepting opens the event's top page and ends the chain there. Declining clears the
            // event and continues.
            ModalMonoManager.OpenMessageModal(exchangeRewardExistsEvent.name,
                                              AppTextData.GetText(AppTextData.Flag.Home, 2013), 
                                              BTN_TYPE.BOTH,
                                              new BtnOption("はい", 1, () => {
                                                  EventTopOpen(exchangeRewardExistsEvent);
                                                  exchangeRewardExistsEvent = null;
                                              }),
                                              new BtnOption("いいえ", 2, () =>
                                              {
                                                    exchangeRewardExistsEvent = null;
                                                    CheckNewReleaseShopItem();
                                              }),
                                              TextAnchor.MiddleCenter);
        }
        else
        {
            CheckNewReleaseShopItem();
        }
    }

    //--------------------------------------
    private void CheckNewReleaseShopItem()
    {
        // The check time is saved before the items are shown. The next response's filter
        // (validFrom at or after this time) then leaves out what was already announced.
        AppKvsManager.user.lastCheckedJewelShop = AppDateTime.Now;
        OpenNewReleaseShopItem(0);
    }

    //--------------------------------------
    private void OpenNewReleaseShopItem(int nowIdx)
    {
        // Recurses by index. Each modal's close callback opens the next item, and after the last
        // one the limited mission check runs. The buy action unlocks input and jumps to the item
        // shop instead.
        if (newShopItemInDialogs.Count > nowIdx)
        {
            ModalMonoManager.Open("Prefabs/Modal/Shop/JewelShopReleaseInfoModal", true,
                (ModalController _modal) =>
                {
                    JewelShopReleaseInfoModalController jewelShopReleaseInfoModal = _modal as JewelShopReleaseInfoModalController;
                    if (null != jewelShopReleaseInfoModal)
                    {
                        jewelShopReleaseInfoModal.SetData(newShopItemInDialogs[nowIdx],
                                                          (MstShopJewelData _data) => {
                                                              LockScreenOperation(false);
                                                              PageManager.NewOpen("SHOP_TOP", true,
                                                                                  ShopTopPanelController.SHOP_TAB.ITEM_SHOP);
                                                          },
                                                          () => {
                                                              OpenNewReleaseShopItem(nowIdx + 1);
                                                          });
                    }
                });
        }
        else
        {
            CheckLimitedAchievementDialog();
        }
    }

    //--------------------------------------
    private void CheckLimitedAchievementDialog()
    {
        // Fetches a limited mission group newer than the last check, then immediately moves the
        // check time to now, so each group is announced once.
        MstAchievementLimitedGroupData openedAchievementGroup = Cache.mst.GetNewAchievementLimitedData(AppKvsManager.user.lastCheckedLimitedAchievement);
        AppKvsManager.user.lastCheckedLimitedAchievement = AppDateTime.Now;
        if (openedAchievementGroup != null)
        {
            ModalMonoManager.Open(
            new DisplayOption("Prefabs/Modal/Home/LimitedAchievementOpenModal"), true,
            (ModalController _modal) =>
            {
                LimitedAchievementOpenModalController limitedAchievementOpenModal = _modal as LimitedAchievementOpenModalController;
                limitedAchievementOpenModal.SetBannerData(openedAchievementGroup);
                _modal.SetDecideButton(new BtnOption(
                    "はい",
                    1, () =>
                    {
                        CheckAppReview();
                        LockScreenOperation(false);
                        _modal.HideModal(null);
                        PageManager.Open("ACHIEVEMENTS", true, 2);
                    })
                );
                _modal.SetCancelButton(new BtnOption(
                    "いいえ",
                    2, () =>
                    {
                        _modal.HideModal(null);
                        CheckAppReview();
                    })
                );
            });
        }
        else
        {
            CheckAppReview();
        }
    }

    //--------------------------------------
    private void CheckAppReview()
    {
        // Asks for an app review, then finishes the chain.
        AppUtility.RequestReview(false);
        EndAllCheck();
    }

    //--------------------------------------
    private void EndAllCheck()
    {
        // Clearing loginBonusData makes later returns to this panel skip the login-bonus-only
        // checks. Unlocking input ends the lock set in ViewActionPrep.
        loginBonusData = null;
        LockScreenOperation(false);
    }
    //--------------------------------------
    private void OnMenuButtonDown(System.Object data)
    {
        // Receives the button itself (bound in Awake) and shows it as pressed.
        ButtonComponent btn = data as ButtonComponent;
        if (null != btn) { btn.State = true; }
    }

    //--------------------------------------
    private void OnMenuButtonRelease(System.Object data)
    {
        ButtonComponent btn = data as ButtonComponent;
        if (null != btn) { btn.State = false; }
    }

    //--------------------------------------
    private void OnMenuButton(System.Object data)
    {
        // Ignores taps while another transition holds the process counter. Otherwise it increments
        // the counter before opening the named page.
        if (isProcess) { return; }

        string pageName = data as string;
        if (false == string.IsNullOrEmpty(pageName))
        {
            ProcessIncrement();
            PageManager.Open(pageName);
        }
    }
    /// <summary>
    /// Opens the apartment only when no transition is in progress, marking the panel busy first.
    /// </summary>
    private void OnApartmentButton()
    {
        if (isProcess) { return; }
        ProcessIncrement();  PageManager.Open("APARTMENT_TOP");
    }
    private void OnOutingButton()
    {
        if (isProcess) { return; }
        // With outing data, the monitor modal opens with handlers for shortening, completing, and
        // reopening itself. Without data, it goes to the outing page instead.
        if (null != outingView && null != outingView.data)
        {
            ModalMonoManager.Open(
                new DisplayOption("Prefabs/Modal/Apartment/OutingMonitorModal"), true,
                (ModalController ctrl) =>
                {
                    OutingMonitorModalController monitorModal = ctrl as OutingMonitorModalController;
                    if (null != monitorModal)
                    {
                        monitorModal.SetData(OnShortTime, OnComplete, OnOutingButton, isShowCompleteOuting);
                    }
                });
            // Once a completed outing has been shown, later monitor openings receive true.
            if (outingView.data.IsComplete && !isShowCompleteOuting)
            {
                isShowCompleteOuting = true;
            }
        }
        else
        {
            ProcessIncrement();  PageManager.Open("OUTING_TOP", true);
        }
    }
    private void OnStudioButton()
    {
        // These pages are blocked during the tutorial. They use NewOpen instead of the process
        // counter.
        if (!TutorialManager.isTutorial)
        {
            PageManager.NewOpen("STUDIO_TOP");
        }
    }
    private void OnMeltaniaLandButton()
    {
        if (!TutorialManager.isTutorial)
        {
            PageManager.NewOpen("LAND_TOP");
        }
    }
    public void OnCharaButton()
    {
        // Plays this view's voice and resets the other view's interval. The swap handler exchanges
        // which button calls which method.
        if (null != welcomeCharaView)
        {
            welcomeCharaView.PlayVoice();
        }
        if (null != welcomeCharaView2)
        {
            welcomeCharaView2.ResetInterval();
        }
    }
    public void OnCharaButton2()
    {
        if (null != welcomeCharaView2)
        {
            welcomeCharaView2.PlayVoice();
        }
        if (null != welcomeCharaView)
        {
            welcomeCharaView.ResetInterval();
        }
    }

    public void OnWideButton()
    {
        // Hides the home UI and the header for a wide view of the background. OnWideCloseButton
        // reverses both.
        animator.SetTrigger("hideHome");

        AppScene appScene = AppSceneManager.CurrentScene<AppScene>();
        appScene.headerCtrl.ActivateHeader(false);
    }
    public void OnWideCloseButton()
    {
        animator.SetTrigger("showHome");

        AppScene appScene = AppSceneManager.CurrentScene<AppScene>();
        appScene.headerCtrl.ActivateHeader(true);
    }
    public void OnNotificationButton()
    {
        // Opens the notice list, marks every news item from this response read, saves, and hides
        // the new badge.
        if (isProcess)
        {
            return;
        }

        ContentsBehaviour<ModalMonoManager>.Instance.ShowModal(new DisplayOption("Prefabs/Modal/Home/NotificationTopModal"), true);

        foreach (var data in dicNotification)
        {
            AppKvsManager.user.ReadNews(data.Key, false);
        }

        AppKvsManager.user.SaveNewsInfo();

        objNotificationNew.SafeActive(false);
    }

    //--------------------------------------
    public void OnOptionButton()
    {
        if (isProcess)
        {
            return;
        }

        // Refreshes the sort label, hides the header, and requests the owned backgrounds.
        // SuccessedOptionTop then switches to option mode.
        SetOptionSortName();

        AppScene appScene = AppSceneManager.CurrentScene<AppScene>();
        appScene.headerCtrl.ActivateHeader(false);
        RequestApiAccess("user/edit/top", new Dictionary<object, object>(), SuccessedOptionTop, null, null, Access.LOADER_TYPE.Normal);
    }

    //--------------------------------------
    public void OnOptionTalentButton()
    {
        if (isProcess)
        {
            return;
        }

        // Opening the talent list from option mode. On return, ViewActionWillApper sees
        // HOME_TALENT_LIST and reopens option mode.
        ProcessIncrement();
        PageManager.Open("HOME_TALENT_LIST");
    }

    //--------------------------------------
    public void OnOptionBackButton()
    {
        // Leaving with an unsaved preview asks for confirmation first. "No" keeps the user in
        // option mode.
        if (currentBackgroundId != selectBackgroundId)
        {
            ModalMonoManager.OpenMessageModal("確認",
                                              "現在の設定が反映されてませんが宜しいですか？",
                                              BTN_TYPE.BOTH,
                                              new BtnOption("はい", 1, ConfirmOptionSettingOK),
                                              new BtnOption("いいえ", 2, null),
                                              TextAnchor.MiddleCenter);
        }
        else
        {
            ConfirmOptionSettingOK();
        }
    }

    //--------------------------------------
    private void ConfirmOptionSettingOK()
    {
        // Returns the animator to home, shows the header, and resets the list-hidden toggle.
        AppScene appScene = AppSceneManager.CurrentScene<AppScene>();
        optionState = OPTION_STATE.HOME;
        animator.SetInteger("optionState", (int)optionState);
        animator.SetTrigger("hideOption");

        appScene.headerCtrl.ActivateHeader(true);
        isOptionBgListHide = false;

        // If a different background was being previewed, the page background is switched back to
        // the applied one.
        if (currentBackgroundId != selectBackgroundId)
        {
            MstItemData itemData = Cache.mst.GetItemData(currentBackgroundId);
            PageManager.Instance.ChangeBackGround(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.HOME_BACKGROUND], itemData.resource));
        }
    }

    //--------------------------------------
    public void OnOptionHideScrollButton()
    {
        // Toggles the background list between shown and hidden with the matching trigger.
        if (isOptionBgListHide)
        {
            animator.SetTrigger("showBackgroundList");
            isOptionBgListHide = false;
        }
        else
        {
            animator.SetTrigger("hideBackgroundList");
            isOptionBgListHide = true;
        }
    }

    //--------------------------------------
    private void SuccessedOptionTop(ServerAccess access, AppData data)
    {
        // Resets the preview to the applied background and rebuilds orgBackgroundList. Ids with no
        // master entry are logged and skipped. A missing item_id becomes 0.
        AppData action = data["action"];

        selectBackgroundId = currentBackgroundId;

        orgBackgroundList.Clear();
        if (action.ContainsKey("background_item"))
        {
            foreach (AppData backgroundData in action["background_item"])
            {
                int itemId = backgroundData.ContainsKey("item_id") ? (int)backgroundData["item_id"] : 0;
                MstBackgroundItemData item = Cache.mst.GetBackgroundItemData(itemId);
                if (item != null)
                {
                    item.createdAtDate = AppUtility.GetDateTime((string)backgroundData["created_at"]);
                    orgBackgroundList.Add(item);
                }
                else
                {
                    AppDebug.LogError("mission backgroun item " + itemId, DebugTag.Develop);
                }
            }
        }

        // On first entry from home, the state switches to OPTION, and every thumbnail is
        // downloaded before SuccessHomeOptionImage builds the list. If already in option mode, the
        // list is sorted at once.
        if (optionState == OPTION_STATE.HOME)
        {
            optionState = OPTION_STATE.OPTION;

            ResourceDownLoad downloader = new ResourceDownLoad(SuccessHomeOptionImage);
            foreach (MstBackgroundItemData mstBackgroundItem in orgBackgroundList)
            {
                MstItemData itemData = Cache.mst.GetItemData(mstBackgroundItem.id);
                if (itemData != null)
                {
                    downloader.AddImage(
                        string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.HOME_BACKGROUND_THUMBNAIL], itemData.resource),
                        false,
                        false,
                        Cache.CACHE_TYPE.PANEL);
                }
            }
            AccessMonoManager.Instance.AccessKeeperSet(downloader, Access.LOADER_TYPE.Normal, Access.LOADER_TYPE.DownloadProgress);
        }
        else if (optionState == OPTION_STATE.OPTION)
        {
            CreateBaseFilterStruct();
            BackgroundListSort(selectFilterStruct);
        }
        // The same response also updates the card badge state.
        Cache.user.SetCardBadge(data);
    }

    //--------------------------------------
    private void SuccessHomeOptionImage(AccessKeeper access)
    {
        // Builds the list once thumbnails are ready, pushes the OPTION value into the animator,
        // and hides home unless returning from the talent list already showed option mode.
        CreateBaseFilterStruct();
        BackgroundListSort(selectFilterStruct);

        animator.SetInteger("optionState", (int)optionState);
        if (!isBackHomeOptionTalent)
        {
            animator.SetTrigger("hideHome");
        }

        isBackHomeOptionTalent = false;
    }

    //--------------------------------------
    private void InitBackgroundListView(PrefabBehaviour preb, System.Object data)
    {
        // Every created view is remembered so later selection changes can move the frame on all of
        // them.
        HomeOptionBackgroundDataView backgroundDataView = preb as HomeOptionBackgroundDataView;
        backgroundDataView.InitDataView(data as MstBackgroundItemData, selectBackgroundId, OnOptionBackgroundDataView);
        homeOptionBackgroundDataViews.Add(backgroundDataView);
        backgroundDataView.ViewWillApper();
    }

    //--------------------------------------
    private void OnOptionBackgroundDataView(HomeOptionBackgroundDataView dataView)
    {
        // Ignores taps while a background change effect is still playing.
        if (this.isBgChangeEffect)
        {
            return;
        }

        this.isBgChangeEffect = true;

        selectBackgroundId = dataView.mstItem.itemId;
        foreach (HomeOptionBackgroundDataView view in this.homeOptionBackgroundDataViews)
        {
            view.SetFrame(selectBackgroundId);
        }
        MstItemData itemData = Cache.mst.GetItemData(selectBackgroundId);

        // After the full-size image downloads, the page background changes with an effect.
        // ChangeBackgroundFinished then releases the tap guard.
        ResourceDownLoad downloader = new ResourceDownLoad((AccessKeeper keeper) =>
        {
            PageManager.Instance.ChangeBackGround(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.HOME_BACKGROUND], itemData.resource), true, this.ChangeBackgroundFinished);
        });

        foreach (MstBackgroundItemData mstBackgroundItem in this.orgBackgroundList)
        {
            if (itemData != null)
            {
                downloader.AddImage(
                    string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.HOME_BACKGROUND], itemData.resource),
                    false,
                    false,
                    Cache.CACHE_TYPE.PANEL);
            }
        }
        AccessMonoManager.Instance.AccessKeeperSet(downloader, Access.LOADER_TYPE.Normal, Access.LOADER_TYPE.DownloadProgress);
    }

    private void ChangeBackgroundFinished()
    {
        this.isBgChangeEffect = false;
    }

    //--------------------------------------
    private void OnOptionOK()
    {
        // Saves the previewed background on the server. Only SuccessedOptionBackground makes it
        // the applied one.
        IDictionary<object, object> sendParam = new Dictionary<object, object>() {
                { "bg_item_id", selectBackgroundId }
            };
        RequestApiAccess("user/edit/background", sendParam, SuccessedOptionBackground, null, null, Access.LOADER_TYPE.Normal);
    }

    //--------------------------------------
    private void OnOptionCharaChangePos()
    {
        // Needs both views and both cards set. Otherwise nothing is sent.
        if (null == welcomeCharaView || null == welcomeCharaView2)
        {
            return;
        }

        if (Cache.user.param.welcomeRightCardItemId == 0 || Cache.user.param.welcomeLeftCardItemId == 0)
        {
            return;
        }

        // Sends the right card as the first id and the left card as the second.
        IDictionary<object, object> sendParam = new Dictionary<object, object>() {
                { "card_item_id_1", Cache.user.param.welcomeRightCardItemId },
                { "card_item_id_2", Cache.user.param.welcomeLeftCardItemId }
            };
        RequestApiAccess("user/edit/welcome", sendParam, SuccessedOptionCharaChangePos, null, null, Access.LOADER_TYPE.Normal);
    }

    //--------------------------------------
    private void SuccessedOptionCharaChangePos(ServerAccess access, AppData data)
    {
        // Flips the swap flag and exchanges which button plays which view's voice.
        if (isWelcomeCharaChangePos)
        {
            isWelcomeCharaChangePos = false;
            charaButton.SetBtnInit(OnCharaButton);
            charaButton2.SetBtnInit(OnCharaButton2);
        }
        else
        {
            isWelcomeCharaChangePos = true;
            charaButton.SetBtnInit(OnCharaButton2);
            charaButton2.SetBtnInit(OnCharaButton);
        }

        // Reloads both character images from the cached cards after the swap, and turns the extra
        // rarity effect on for either side that has it.
        if (null != welcomeCharaView && 0 != Cache.user.param.welcomeLeftCardItemId)
        {
            welcomeCharaView.UpdateCharaImage(Cache.user.param.welcomeLeftCard);

            if (Cache.user.param.welcomeLeftCard.isSetExtraRarity)
            {
                gmoExtraRarityEffect.SafeActive(true);
            }
        }

        if (null != welcomeCharaView2 && 0 != Cache.user.param.welcomeRightCardItemId)
        {
            welcomeCharaView2.UpdateCharaImage(Cache.user.param.welcomeRightCard);

            if (Cache.user.param.welcomeRightCard.isSetExtraRarity)
            {
                gmoExtraRarityEffect.SafeActive(true);
            }
        }

        // Records the left character, or the right one when there is no left, as the user's
        // maintenance character.
        MstCharaData mstChara = Cache.user.param.welcomeLeftChara;
        if (mstChara == null)
        {
            mstChara = Cache.user.param.welcomeRightChara;
        }

        if (mstChara != null)
        {
            AppKvsManager.user.maintenanceCharaId = mstChara.charaId;
        }
    }

    //--------------------------------------
    private void OnOptionCharaChangeLap()
    {
        // Flips which character is drawn in front, and persists the choice.
        SetWelcomeCharaLap(true);
    }

    //--------------------------------------
    private void OnOptionSortFilter()
    {
        CreateSortFilterModal();
    }

    //--------------------------------------
    private void CreateBaseFilterStruct()
    {
        // Runs once per panel instance. It translates the current sort state into a sortId and
        // starts with empty group and character lists, so nothing is filtered out at first.
        if (!createFilterStructFlg)
        {
            createFilterStructFlg = true;
            switch (optionBgSortState)
            {
                    case AppDefine.OPTION_BACKGROUND_SORT.ITEM_ID:
                        {
                            selectFilterStruct.sortId = 13;
                        }
                        break;

                    case AppDefine.OPTION_BACKGROUND_SORT.GET_NO:
                        {
                            selectFilterStruct.sortId = 1;
                        }
                        break;

                    case AppDefine.OPTION_BACKGROUND_SORT.GROUP_CHARA:
                        {
                            selectFilterStruct.sortId = 14;
                        }
                        break;
            }

            selectFilterStruct.group = new List<int>();
            selectFilterStruct.charaList = new List<int>();
            selectFilterStruct.attrRare = 255;
        }
    }

    //--------------------------------------
    private void CreateSortFilterModal()
    {
        // The modal offers three sort keys and group and character filters. Its result comes back
        // through BackgroundListSort.
        List<AppDefine.CARD_SORT> sortList = new List<AppDefine.CARD_SORT>();
        List<CardFilterGroup.Element> filterList = new List<CardFilterGroup.Element>();

        sortList.Add(AppDefine.CARD_SORT.ITEM_ID);
        sortList.Add(AppDefine.CARD_SORT.GET_NO);
        sortList.Add(AppDefine.CARD_SORT.GROUP_CHARA);

        filterList.Add(CardFilterGroup.Element.Group);
        filterList.Add(CardFilterGroup.Element.Chara);

        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/SortFilterModal"), true,
                              (ModalController ctrl) =>
                              {
                                  CardSortFilterModalController filterModal = ctrl as CardSortFilterModalController;
                                  if (null != filterModal)
                                  {
                                      filterModal.ButtonSetting(sortList.ToArray(), filterList.ToArray());
                                      filterModal.SetData(selectFilterStruct, BackgroundListSort, 5, true,false);
                                  }
                              });
    }

    //--------------------------------------
    private void BackgroundListSort(AppDefine.SortFilter.Card workSortFilterStruct)
    {
        // Copies the modal's choice into selectFilterStruct, then maps sortId back to
        // optionBgSortState with the same pairs CreateBaseFilterStruct uses. An unknown sortId
        // leaves the state unchanged.
        selectFilterStruct.CopySortFilter(workSortFilterStruct);
        switch (selectFilterStruct.sortId)
        {
            case 13:
                optionBgSortState = AppDefine.OPTION_BACKGROUND_SORT.ITEM_ID;
                break;

            case 1:
                optionBgSortState = AppDefine.OPTION_BACKGROUND_SORT.GET_NO;
                break;

            case 14:
                optionBgSortState = AppDefine.OPTION_BACKGROUND_SORT.GROUP_CHARA;
                break;
        }
        backgroundList.Clear();
        foreach(MstBackgroundItemData mstBackgroundItem in orgBackgroundList)
        {
            // Group-ordered backgrounds are kept unless their ref id is in the group list. If the
            // list contains 0, only ref ids from the fixed set below survive. Character-ordered
            // ones are kept unless listed in charaList. Other order groups are dropped.
            if(mstBackgroundItem.orderGroupNo == 1)
            {
                if(!selectFilterStruct.group.Contains(mstBackgroundItem.orderNoRefId))
                {
                    if (selectFilterStruct.group.Contains(0))
                    {
                        if (new List<int>(){1001, 1002, 2001, 3001, 3002, 4004, 7001}.Contains(mstBackgroundItem.orderNoRefId))
                        {
                            backgroundList.Add(mstBackgroundItem);
                        }
                    }
                    else
                    {
                        backgroundList.Add(mstBackgroundItem);
                    }
                }
            }
            else if(mstBackgroundItem.orderGroupNo == 2)
            {
                if (!selectFilterStruct.charaList.Contains(mstBackgroundItem.orderNoRefId))
                {
                    backgroundList.Add(mstBackgroundItem);
                }
            }
        }

        // Sorts ascending, reverses for sortOrderState 0, rebuilds the views from the left edge,
        // and refreshes the sort label.
        backgroundList.Sort(CompareItem);
        if (sortOrderState == 0)
        {
            backgroundList.Reverse();
        }
        backgroundDataViewList.InitData(backgroundList, "Prefabs/Home/Parts/HomeOptionBackgroundDataView", InitBackgroundListView);
        backgroundDataViewList.scrollRect.horizontalNormalizedPosition = 0;
        SetOptionSortName();
    }

    /// <summary>
    /// Returns the difference of the chosen keys. Example: GROUP_CHARA with a in group 1 and b in
    /// group 2 gives 1 - 2 = -1, so a sorts first. With equal group and orderNo, the ids decide.
    /// </summary>
    int CompareItem(MstBackgroundItemData a, MstBackgroundItemData b)
    {
        int num1 = 0;
        int num2 = 0;

        switch(optionBgSortState)
        {
            case AppDefine.OPTION_BACKGROUND_SORT.ITEM_ID:
            {
                num1 = a.id;
                num2 = b.id;
            }
            break;

            case AppDefine.OPTION_BACKGROUND_SORT.GET_NO:
            {
                if(a.createdAtDate.CompareTo(b.createdAtDate) == 0)
                {
                    if(a.orderNo == b.orderNo)
                    {
                        num1 = a.id;
                        num2 = b.id;
                    }
                    else
                    {
                        num1 = a.orderNo;
                        num2 = b.orderNo;
                    }
                }
                else
                {
                    num1 = GetUnixTime(a.createdAtDate);
                    num2 = GetUnixTime(b.createdAtDate);
                }
            }
            break;

            case AppDefine.OPTION_BACKGROUND_SORT.GROUP_CHARA:
            {
                if(a.orderGroupNo == b.orderGroupNo)
                {
                    if(a.orderNo == b.orderNo)
                    {
                        num1 = a.id;
                        num2 = b.id;
                    }
                    else
                    {
                        num1 = a.orderNo;
                        num2 = b.orderNo;
                    }
                }
                else
                {
                    num1 = a.orderGroupNo;
                    num2 = b.orderGroupNo;
                }
            }
            break;
        }

        return num1 - num2;
    }

    /// <summary>
    /// Returns whole seconds between the UTC-converted time and a fixed reference DateTime.
    /// CompareItem only compares two such values, so only their order matters.
    /// </summary>
    public static int GetUnixTime(DateTime targetTime)
    {
        //ローカル時間をUTCに変換
        var dt1970 = new DateTime(2017, 1, 1, 0, 0, 0, 0);
        targetTime = targetTime.ToUniversalTime();
        return (int)(targetTime - dt1970).TotalSeconds;
    }

    //--------------------------------------
    private void SetOptionSortName()
    {
        // Labels the sort button with the current sort key. An unknown state leaves the label
        // unchanged.
        switch (optionBgSortState)
        {
            case AppDefine.OPTION_BACKGROUND_SORT.ITEM_ID:
                btnOptionSortFilterButton.txtName.SetLabel("アイテムID");
                break;

            case AppDefine.OPTION_BACKGROUND_SORT.GET_NO:
                btnOptionSortFilterButton.txtName.SetLabel("入手順");
                break;

            case AppDefine.OPTION_BACKGROUND_SORT.GROUP_CHARA:
                btnOptionSortFilterButton.txtName.SetLabel("グループ/キャラ順");
                break;
        }
    }

    //--------------------------------------
    private void OnOptionOrderChange()
    {
        // Example: state 1 becomes 0 and the arrow rotates to 0 degrees. State 0 becomes 1 and it
        // rotates to 180. The current list is reversed as it stands, not sorted again.
        this.sortOrderState = this.sortOrderState == 0 ? 1 : 0;
        this.objAscDescArrow.transform.rotation = Quaternion.Euler(0, 0, sortOrderState * 180);
        backgroundList.Reverse();
        backgroundDataViewList.InitData(backgroundList, "Prefabs/Home/Parts/HomeOptionBackgroundDataView", InitBackgroundListView);
        backgroundDataViewList.scrollRect.horizontalNormalizedPosition = 0;
    }

    //--------------------------------------
    private void SetWelcomeCharaLap(bool isChange = false)
    {
        // Reordering needs both views and both cards set.
        if (null == welcomeCharaView || null == welcomeCharaView2)
        {
            return;
        }

        if (Cache.user.param.welcomeRightCardItemId == 0 || Cache.user.param.welcomeLeftCardItemId == 0)
        {
            return;
        }

        bool isLeftCharaFront = AppKvsManager.user.WelcomeLeftCharaFront;
        if (isChange)
        {
            isLeftCharaFront = !AppKvsManager.user.WelcomeLeftCharaFront;
        }

        // In Unity UI, later siblings draw on top. Index 1 therefore puts a view in front, and the
        // two views always take opposite indices.
        welcomeCharaView.transform.SetSiblingIndex(isLeftCharaFront ? 1 : 0);
        welcomeCharaView2.transform.SetSiblingIndex(isLeftCharaFront ? 0 : 1);

        AppKvsManager.user.WelcomeLeftCharaFront = isLeftCharaFront;
    }

    //--------------------------------------
    private void SuccessedOptionBackground(ServerAccess access, AppData data)
    {
        // Makes the preview the applied background, shows a confirmation with no buttons, and
        // moves the selection frames to it.
        currentBackgroundId = selectBackgroundId;
        MstItemData itemData = Cache.mst.GetItemData(currentBackgroundId);

        ModalMonoManager.OpenMessageModal(AppTextData.GetText(AppTextData.Flag.Home, 1330),
                                          AppTextData.GetText(AppTextData.Flag.Home, 1331, itemData.itemName),
                                          BTN_TYPE.NONE,
                                          null,
                                          null,
                                          TextAnchor.MiddleCenter);

        foreach (HomeOptionBackgroundDataView view in this.homeOptionBackgroundDataViews)
        {
            view.SetFrame(selectBackgroundId);
        }
    }
    //--------------------------------------
    private void AnimationChageBackground()
    {
        // In option mode, this shows the user's saved background from the cache. Otherwise it
        // shows the previewed one.
        if (optionState == OPTION_STATE.OPTION)
        {
            MstItemData itemData = Cache.mst.GetItemData(Cache.user.param.backgroundItemId);

            PageManager.Instance.SetBackGroundImage(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.HOME_BACKGROUND], itemData.resource));
        }
        else
        {
            MstItemData itemData = Cache.mst.GetItemData(selectBackgroundId);

            PageManager.Instance.SetBackGroundImage(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.HOME_BACKGROUND], itemData.resource));
        }
    }

    //--------------------------------------
    private void OnShortTime(int useAp)
    {
        // Shortening the outing reopens the monitor through OnOutingButton once the request
        // finishes.
        ApartmentManager.Instance.RequestShortTimeOuting(useAp, OnOutingButton);
    }
    private void OnComplete()
    {
        ApartmentManager.Instance.RequestCompleteOuting(ResponseSuccessCompleteOuting);
    }
    private void ResponseSuccessCompleteOuting()
    {
        // After completion, the outing view reloads from the cache and the timer is hidden.
        outingView.Initialize(Cache.user.GetUserOutingData());
        gmoOutingTime.SafeActive(false);
    }

    /// <summary>
    /// Unlocks input, since every path leaves the dialog chain here. An in-session event opens its
    /// own top page.
    /// </summary>
    private void EventTopOpen(MstEventData mstEvent)
    {
        LockScreenOperation(false);

        if (mstEvent.inSession)
        {
            ProcessIncrement();
            PageManager.Open(mstEvent.GetTopPageName(), true, mstEvent);
        }
        else
        {
            ModalMonoManager.OpenMessageModal(
                string.Empty,
                AppTextData.GetText(AppTextData.Flag.Event, 1006),
                BTN_TYPE.CLOSE,
                null,
                new BtnOption("閉じる", 2, () =>
                {
                    // For an ended event, closing the message removes and destroys its button if
                    // one is registered.
                    if (dicEventTopButton.ContainsKey(mstEvent.eventId))
                    {
                        EventTopButton btnObj = dicEventTopButton[mstEvent.eventId];
                        dicEventTopButton.Remove(mstEvent.eventId);
                        Destroy(btnObj.gameObject);
                    }
                }),
                 TextAnchor.MiddleCenter);
        }
    }

    /// <summary>
    /// Passes the reward info from the last home response and the limited mission group active at
    /// the moment the modal opens.
    /// </summary>
    private void OpenEventListModal()
    {
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Home/EventListModal"), true,
                              (ModalController modal) =>
                              {
                                  EventListModalController eventModal = modal as EventListModalController;
                                  if (null != eventModal)
                                  {
                                      MstAchievementLimitedGroupData limitedAchievementGroupData = Cache.mst.GetActiveAchievementLimitedData(AppDateTime.Now);
                                      eventModal.SetData(eventRewardInfo, limitedAchievementGroupData);
                                  }
                              });
    }

    /// <summary>
    /// Example: with 5 banners and the loop reporting center index 7, the pager moves to 7 % 5 = 2.
    /// The frame counter resets so auto-scroll waits a full term again.
    /// </summary>
    private void BannerCenterChanged(GameObject gmo)
    {
        this.bannerScrollFrameCount = 0;    // 自動スクロール用のフレームカウント初期化

        int nextIdx = this.bannerCenterOn.centerIdx % this.bannerList.Count;
        this.pager.index = nextIdx;
    }


    //--------------------------------------
    private static List<int> lookedEventDialogIds = new List<int>();

    //--------------------------------------
    private void RequestHomeTop()
    {
        // The response handler completes prep by calling ViewPreped.
        RequestApiAccess("home/top", null, ResponseSuccessHomeTop, null, null, Access.LOADER_TYPE.Normal);
    }

    //--------------------------------------
    private void ResponseSuccessHomeTop(ServerAccess access = null, AppData data = null)
    {
        // Writes a debug dump of the whole response, bracketed by start and end markers.
        AppDebug.Log("↓--- ResponseSuccessHomeTop", DebugTag.Develop);
        AppDataDump.DumpData(data);
        AppDebug.Log("↑--- ResponseSuccessHomeTop", DebugTag.Develop);

        AppData action = data["action"];
        // Gathers the flags that choose the welcome characters' greeting lines as the response is
        // read.
        WelcomeCharctorView.Data welcomeData = new WelcomeCharctorView.Data();

        // Updates the apartment cache and, when present, its rooms, before the preload step reads
        // them.
        if (action.ContainsKey("dormitory_info"))
        {
            AppData dormitoryInfoData = action["dormitory_info"];
            Cache.user.UpdateApartment(dormitoryInfoData);

            if (dormitoryInfoData.ContainsKey("rooms"))
            {
                Cache.user.UpdateRoom(dormitoryInfoData["rooms"]);
            }
        }

        // Passes the side story ids released by the server to the apartment manager.
        if (action.ContainsKey("released_side_story_ids"))
        {
            List<int> ids = new List<int>();
            foreach (AppData element in action["released_side_story_ids"])
            {
                System.Int32 num = (System.Int32)element;
                ids.Add(num);
            }
            ApartmentManager.Instance.MakeOpenSideStory(ids.ToArray());
        }

        if (action.ContainsKey("glitter"))
        {
            Cache.user.Update_glitter(action["glitter"]);
        }

        if (action.ContainsKey("outing_data"))
        {
            Cache.user.Update_outing_data(action["outing_data"]);
            // Outings are offered in the greeting only when none is running.
            welcomeData.canOuting = !Cache.user.IsOuting();
        }
        if (action.ContainsKey("mail_manage"))
        {
            if (action["mail_manage"].ContainsKey("unread_num"))
            {
                // The unread present count goes to the cache, the badge and the greeting flag.
                int unread = (int)action["mail_manage"]["unread_num"];
                Cache.user.unReadPresentCount = unread;
                if (null != presentBadge)
                {
                    presentBadge.Num = unread;
                }

                welcomeData.unreadMail = unread > 0;
            }
            if (action["mail_manage"].ContainsKey("read_num"))
            {
                int readed = (int)action["mail_manage"]["read_num"];
                Cache.user.readPresentCount = readed;
            }
        }
        if (action.ContainsKey("scrounge_info"))
        {
            Cache.user.UpdateScoungeInfo(action["scrounge_info"]);
            this.scroungeInfoData = Cache.user.scroungeInformation;

            // Scrounging is offered in the greeting only when none is active.
            welcomeData.canScrounge = !scroungeInfoData.isScrounge;
        }

        // Cleared first, so loginBonusData is non-null only when this response carries stamps.
        loginBonusData = null;
        if (action.ContainsKey("login_bonus"))
        {
            int? stampcnt = action["login_bonus"].Count;
            if (stampcnt != null && 0 < (int)stampcnt)
            {
                isLoginBonus = true;
                loginBonusData = new LoginBonusApiData(action["login_bonus"]);
            }
            else
            {
                isLoginBonus = false;
            }
        }

        // The ticket flags are reset each response and set only when the granted item count is
        // positive.
        isGetAutoTicket = false;
        if (action.ContainsKey("login_bonus_auto_ticket"))
        {
            int? cnt = action["login_bonus_auto_ticket"].Count;
            if (cnt != null)
            {
                UserItemDataBase autoPlayTicket = new UserItemDataBase(action["login_bonus_auto_ticket"]);
                isGetAutoTicket = autoPlayTicket.itemCount > 0;
            }
        }

        isGetMeltaniaPass = false;
        if (action.ContainsKey("login_bonus_park_ticket"))
        {
            int? cnt = action["login_bonus_park_ticket"].Count;
            if (cnt != null)
            {
                UserItemDataBase autoPlayTicket = new UserItemDataBase(action["login_bonus_park_ticket"]);
                isGetMeltaniaPass = autoPlayTicket.itemCount > 0;
            }
        }

        // Reset so the friend request count reflects only this response's badge data.
        Cache.user.friendRequestCount = 0;

        if (action.ContainsKey("badge_data"))
        {
            AppData badgeData = action["badge_data"];

            // Each badge is hidden first, then shown only when the response explicitly sets it.
            gmoLiveNew.SafeActive(false);      // 初期化
            if (badgeData.ContainsKey("live_new"))
            {
                gmoLiveNew.SetActive((bool)badgeData["live_new"]);
            }

            gmoDramaNew.SafeActive(false);      // 初期化
            if (badgeData.ContainsKey("mainstory_new"))
            {
                gmoDramaNew.SetActive((bool)badgeData["mainstory_new"]);
            }

            gmoDramaMission.SafeActive(false);      // 初期化
            if (badgeData.ContainsKey("mainstory_release_mission_new"))
            {
                gmoDramaMission.SetActive((bool)badgeData["mainstory_release_mission_new"]);
            }

            if (badgeData.ContainsKey("friend_request"))
            {
                Cache.user.friendRequestCount = (int)badgeData["friend_request"];
            }

            if (badgeData.ContainsKey("like_available_reward"))
            {
                gmoStudioMisson.SetActive((bool)badgeData["like_available_reward"]);
            }

            // Sums every mission category present. Example: 2 constant, 3 daily and 1 panel
            // mission give a badge of 6.
            int sumAchievementCount = 0;
            if(badgeData.ContainsKey("achievement_constant"))
            {
                sumAchievementCount += (int)badgeData["achievement_constant"];
            }
            if(badgeData.ContainsKey("achievement_monthly"))
            {
                sumAchievementCount += (int)badgeData["achievement_monthly"];
            }
            if(badgeData.ContainsKey("achievement_daily"))
            {
                sumAchievementCount += (int)badgeData["achievement_daily"];
            }
            if(badgeData.ContainsKey("achievement_limited"))
            {
                sumAchievementCount += (int)badgeData["achievement_limited"];
            }
            if (badgeData.ContainsKey("achievement_beginner"))
            {
                sumAchievementCount += (int)badgeData["achievement_beginner"];
            }
            if (badgeData.ContainsKey("panel_mission"))
            {
                sumAchievementCount += (int)badgeData["panel_mission"];
            }
            achievementBadge.Num = sumAchievementCount;

            List<int> ids = new List<int>();
            if (badgeData.ContainsKey("gacha_notice_ids"))
            {
                foreach (AppData element in badgeData["gacha_notice_ids"])
                {
                    int id = (int)element;
                    ids.Add(id);
                }
            }
            // Shows the limited gacha badge when at least one gacha notice id is listed.
            objGachaLimitBadge.SafeActive(ids.Count > 0);

            if(badgeData.ContainsKey("sidestory_closeness_new"))
            {
                objClosenessBadge.SafeActive((bool)badgeData["sidestory_closeness_new"]);
            }
        }

        // News is rebuilt from scratch. Unread items count toward the badge and the greeting, and
        // stored read marks for news no longer listed are removed.
        dicNotification.Clear();

        int cntNotification = 0;
        if (action.ContainsKey("news"))
        {
            foreach (AppData notificationData in action["news"].getArray)
            {
                NotificationData data2 = new NotificationData(notificationData);
                dicNotification.Add(data2.id, data2);
                if (!AppKvsManager.user.CheckNewsReaded(data2.id))
                {
                    cntNotification++;
                    welcomeData.unreadNews = true;
                }
            }
        }
        objNotificationNew.SafeActive(cntNotification > 0);
        AppKvsManager.user.RemoveUnActiveNews(dicNotification);

        if (action.ContainsKey("prev_login"))
        {
            DateTime prevLogin = (DateTime)action["prev_login"];
            Cache.user.UpdatePrevLoginBonusGetDate(prevLogin, this.isLoginBonus);
            welcomeData.loginContinue = Cache.user.isPlayLoginContinueVoice;
            // Whole hours since the previous login, truncated. 72.9 hours gives 72, which is not a
            // long absence. 73.2 gives 73, which is.
            int checkValue = (int)(AppDateTime.Now - prevLogin).TotalHours;
            AppDebug.Log("check:long_time_no_se:" + checkValue, DebugTag.Develop);
            welcomeData.longTimeNoSe = checkValue > 72;
        }
        else
        {
            welcomeData.longTimeNoSe = false;
            welcomeData.loginContinue = false;
        }

        // Collects valid jewel shop items flagged for announcement whose start is at or after the
        // last check time.
        newShopItemInDialogs = new List<MstShopJewelData>();

        DateTime prevLoginCheck = AppKvsManager.user.lastCheckedJewelShop;

        foreach (MstShopJewelData mstShopJewel in Cache.mst.shopJewel.Values)
        {
            if (mstShopJewel.isValid && mstShopJewel.isDispNewRelease && mstShopJewel.validFrom >= prevLoginCheck)
            {
                newShopItemInDialogs.Add(mstShopJewel);
            }
        }
        objShopNewIcon.SafeActive(AppKvsManager.user.CheckUnCheckedJewelShopItem());

        if (action.ContainsKey("banner"))
        {
            Cache.user.UpdateMenuBannerData(action["banner"]);
        }

        // Event prompt fields are reset each response, except the exchange reward one.
        eventNotRecivedRankingReward = null;
        eventNotRecivedPointReward = null;
        notInitializedEvent = null;
        eventRewardInfo = new Dictionary<int, EventInfoData>();
        if (action.ContainsKey("event_info"))
        {
            AppData infoData = action["event_info"];
            EventInfoData data2 = null;
            if (infoData.isArray)
            {
                foreach (AppData eventInfoData in infoData.getArray)
                {
                    data2 = new EventInfoData(eventInfoData);
                    // 必要情報のみ
                    if (data2.isReward || !data2.isInitialized || data2.isExchangeRewardExists)
                    {
                        // Keeps only events that need attention. Others get no entry, and later
                        // lookups treat them as having nothing pending.
                        eventRewardInfo.Add(data2.id, data2);
                    }
                }
            }
            else
            {
                data2 = new EventInfoData(infoData);
                // 必要情報のみ
                if (data2.isReward || !data2.isInitialized || data2.isExchangeRewardExists)
                {
                    eventRewardInfo.Add(data2.id, data2);
                }
            }
        }

        List<MstEventData> eventList = Cache.mst.GetActiveEventList();
        foreach (MstEventData mstEvent in eventList)
        {
            // Only in-session events with stored info can set a prompt. Any live-active in-session
            // event marks the greeting as event term.
            if (mstEvent.inSession)
            {
                if (eventRewardInfo.ContainsKey(mstEvent.eventId))
                {
                    EventInfoData info = eventRewardInfo[mstEvent.eventId];
                    // An uninitialized live-active event always wins, and the last such event
                    // wins. Ranking and point rewards keep the first match and apply only on a
                    // login bonus visit.
                    if (!info.isInitialized && mstEvent.isEventLiveActive)
                    {
                        notInitializedEvent = mstEvent;
                    }
                    else if (info.isRankingReward)
                    {
                        // ホーム起動時のみ
                        if (loginBonusData != null && eventNotRecivedRankingReward == null)
                        {
                            eventNotRecivedRankingReward = mstEvent;
                        }
                    }
                    else if (info.isPointReward
                        && mstEvent.eventType == AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT
                        && mstEvent.state == AppDefine.EVENT_STATUS.RESULT
                        && !Cache.mst.IsSetEventRankingReward(mstEvent.eventId))
                    {
                        if (loginBonusData != null && eventNotRecivedPointReward == null)
                        {
                            eventNotRecivedPointReward = mstEvent;
                        }
                    }

                    // Exchange reward prompts apply to in-session events whose live is not active,
                    // and only on a login bonus visit.
                    if (!mstEvent.isEventLiveActive && eventRewardInfo.ContainsKey(mstEvent.eventId) && loginBonusData != null)
                    {
                        if(info.isExchangeRewardExists)
                        {
                            exchangeRewardExistsEvent = mstEvent;
                        }
                    }
                }
                if (mstEvent.isEventLiveActive)
                {
                    welcomeData.eventTerm = true;
                }
            }
        }

        // Refreshes the banner loop from the cache updated above.
        bannerInfinateLoop.SetBannerLoopData(bannerList, OnBannerSelected);

        // Each welcome view is shown and initialized with the greeting flags only when its card is
        // set. Otherwise it is hidden.
        if (null != welcomeCharaView)
        {
            if (Cache.user.param.welcomeLeftCardItemId != 0)
            {
                welcomeCharaView.gameObject.SafeActive(true);
                welcomeCharaView.InitWelcomeCharactor(Cache.user.param.welcomeLeftCard, welcomeData);

                if (Cache.user.param.welcomeLeftCard.isSetExtraRarity)
                {
                    gmoExtraRarityEffect.SafeActive(true);
                }
            }
            else
            {
                welcomeCharaView.gameObject.SafeActive(false);
            }
        }

        if (null != welcomeCharaView2)
        {
            if (Cache.user.param.welcomeRightCardItemId != 0)
            {
                welcomeCharaView2.gameObject.SafeActive(true);
                welcomeCharaView2.InitWelcomeCharactor(Cache.user.param.welcomeRightCard, welcomeData);

                if (Cache.user.param.welcomeRightCard.isSetExtraRarity)
                {
                    gmoExtraRarityEffect.SafeActive(true);
                }
            }
            else
            {
                welcomeCharaView2.gameObject.SafeActive(false);
            }
        }

        // Keeps only the first campaign entry. Without the key, the cached campaign is cleared.
        if (action.ContainsKey("twitter_campaign"))
        {
            foreach (AppData item in action["twitter_campaign"].getArray)
            {
                Cache.user.param.twitterCampaignData = new MstTwitterCampaignData(item);
                break;
            }
        }
        else
        {
            Cache.user.param.twitterCampaignData = null;
        }

        // Signals the base panel that prep is done, so the lifecycle continues to preload and
        // instantiate.
        ViewPreped();
    }

    #region バナースクロール
    /// <summary>
    /// A manual drag stops auto-scroll and zeroes the frame counter.
    /// </summary>
    protected virtual void OnBeginDrag(PointerEventData eventData)
    {
        this.bannerScrollFrameCount = 0;    // 自動スクロール用のフレームカウント初期化
        this.isBannerScrollFrameCount = false;
    }

    protected virtual void OnDrag(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Auto-scroll resumes after the drag, counting from the reset made when the drag began or the
    /// banner recentered.
    /// </summary>
    protected virtual void OnEndDrag(PointerEventData eventData)
    {
        this.isBannerScrollFrameCount = true;
    }
    #endregion
}
