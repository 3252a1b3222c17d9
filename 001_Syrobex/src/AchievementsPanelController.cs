/*
 * Runs the achievements screen, which has three category tabs (constant, panel mission and
 * birthday) and a manager or birthday character shown beside the list. Each category switch first
 * swaps the background, then records the new category, sets the tab states, and either asks the
 * server for "achievement/top" or loads the panel mission prefab. Server responses rebuild
 * achievementsAPIList, and that list drives the tab badges, the birthday character dictionaries
 * and the AchievementsConstantView that shows the entries. Receiving rewards goes through
 * "achievement/receive", and the success modal can start the birthday complete animation. That
 * animation runs through animator flags until SetEnd brings the header and tabs back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

public class AchievementsPanelController : PanelController
{
    [SerializeField, DisplayName("アニメーター")]
    Animator animator;

    [SerializeField, DisplayName("Constant tab")]
    ButtonComponent tabConstant;

    [SerializeField, DisplayName("PanelMisson tab")]
    ButtonComponent tabPanelMisson;

    [SerializeField, DisplayName("Birthday tab")]
    ButtonComponent tabBirthday;

    [SerializeField, DisplayName("Constant newバッジ")]
    GameObject newBadgeConstant;

    [SerializeField, DisplayName("PanelMisson newバッジ")]
    GameObject newBadgePanelMisson;

    [SerializeField, DisplayName("Birthday newバッジ")]
    GameObject newBadgeBirthday;

    [SerializeField, DisplayName("Constant receiveバッジ")]
    GameObject receiveBadgeConstant;

    [SerializeField, DisplayName("Constant receiveNum")]
    Text txtReceiveNumConstant;

    [SerializeField, DisplayName("PanelMisson receiveバッジ")]
    GameObject receiveBadgePanelMisson;

    [SerializeField, DisplayName("PanelMisson receiveNum")]
    Text txtReceiveNumPanelMisson;

    [SerializeField, DisplayName("Birthday receiveバッジ")]
    GameObject receiveBadgeBirthday;

    [SerializeField, DisplayName("Birthday receiveNum")]
    Text txtReceiveNumBirthday;

    [SerializeField, DisplayName("実績リスト親オブジェクト")]
    Transform trnAchieveList;

    [SerializeField, DisplayName("キャラroot")]
    Transform charaRoot;

    [SerializeField, DisplayName("リスト空のobj")]
    GameObject gmoNoData;

    [SerializeField, DisplayName("実績の背景オブジェクト")]
    GameObject objBg;

    [SerializeField, DisplayName("誕生日ミッション背景エフェクト")]
    GameObject gmoBirthdayMissonEffect;

    [SerializeField, DisplayName("Completeオブジェクト")]
    GameObject gmoCompleted;

    [SerializeField, DisplayName("CharaRandom")]
    CharaRandomVoiceView completeCharaView;

    /// <summary>
    /// Created on the first top response and reused afterwards; receive requests, receive-all and
    /// SetTabEnable all depend on it being loaded.
    /// </summary>
    AchievementsConstantView achievementsConstantView;
    /// <summary>
    /// The character view currently under charaRoot; ChangeCharaView destroys it and replaces it
    /// each time the character changes.
    /// </summary>
    CharaRandomVoiceView charaVoiceView;
    /// <summary>
    /// Used as the chara id for GetCharaData and compared with charaData.charaId, so only
    /// characters other than this one get a complete-animation callback.
    /// </summary>
    readonly int managerId = 101;
    List<AchievementApiBaseData> achievementsAPIList;
    AppDefine.ACHIEVEMENT_CATEGORY_TYPE achievementCategoryNow;
    /// <summary>
    /// Sub-tab handed to the list view; taken from the page argument at prep and reset to NORMAL on
    /// every category switch.
    /// </summary>
    AppDefine.ACHIEVEMENT_TAB_TYPE achievementTab = AppDefine.ACHIEVEMENT_TAB_TYPE.NORMAL;
    /// <summary>
    /// Shared buffer of achievement ids, filled by the receive handlers and also read by
    /// ResponseAchievementNewDelete.
    /// </summary>
    List<int> requestList = new List<int>();
    /// <summary>
    /// Remembers whether the last receive request came from receive-all, which selects the success
    /// message.
    /// </summary>
    bool isAll;
    PanelMissionController panelMission;
    bool isPanelMissionCompleted;
    /// <summary>
    /// Reward count for the panel mission badge; it keeps its previous value when a response has no
    /// "available_reward_count".
    /// </summary>
    int receiceCountPanelMission;
    /// <summary>
    /// Zero means no birthday completion is pending; otherwise it holds the id that
    /// CompleteBirthdayMission will animate.
    /// </summary>
    int birthdayMissionCompleteId;
    /// <summary>
    /// Set by the tab handlers, passed to UpdateData on the next top response, then cleared there.
    /// </summary>
    bool isChangeCategry;
    string birthdayBgImage = string.Format("achievement/birthday_background_default.png");
    /// <summary>
    /// Keyed by charaId; SetTabBadge refills it from the list and keeps the first birthday entry
    /// for each character.
    /// </summary>
    Dictionary<int, MstAchievementBirthdayData> dicBirthdayMissonChara = new Dictionary<int, MstAchievementBirthdayData>();
    /// <summary>
    /// Keyed by birthday id and never cleared, so each completed id is recorded, and can be flagged
    /// for animation, only the first time it appears.
    /// </summary>
    Dictionary<int, MstAchievementBirthdayData> dicBirthdayMissonCompletedChara = new Dictionary<int, MstAchievementBirthdayData>();

    void Awake()
    {
        // The birthday tab is wired to OnBtnEvent.
        tabConstant.SetBtnInit(() => OnBtnConstant());
        tabPanelMisson.SetBtnInit(() => OnBtnPanelMission());
        tabBirthday.SetBtnInit(() => OnBtnEvent());
    }

    protected override void ViewActionPrep()
    {
        achievementCategoryNow = AppDefine.ACHIEVEMENT_CATEGORY_TYPE.CONSTANT;
        achievementsAPIList = new List<AchievementApiBaseData>();
        tabConstant.State = true;
        tabPanelMisson.State = false;
        tabBirthday.State = false;

        var type = AppDefine.ACHIEVEMENT_CATEGORY_TYPE.CONSTANT;
        // An int argument, if present, is cast to the sub-tab type; the category itself starts
        // from CONSTANT.
        var tabValue = GetArgument(typeof(int).Name);
        if (tabValue != null)
        {
            achievementTab = (AppDefine.ACHIEVEMENT_TAB_TYPE)(int)tabValue;
        }
        switch (type)
        {
            case AppDefine.ACHIEVEMENT_CATEGORY_TYPE.CONSTANT:
                SetConstant(true);
                break;
            case AppDefine.ACHIEVEMENT_CATEGORY_TYPE.PANEL_MISSION:
                SetPanelMission(true);
                break;
            case AppDefine.ACHIEVEMENT_CATEGORY_TYPE.BIRTHDAY:
                SetBirthday(true);
                break;
            default:
                SetConstant(true);
                break;
        }
    }

    /// <summary>
    /// Must run before achievementCategoryNow is updated, because it compares the new type with the
    /// old category. For example, going from BIRTHDAY to CONSTANT resets the page background and
    /// reloads the manager view, while going from CONSTANT to PANEL_MISSION changes only the
    /// effect's visibility.
    /// </summary>
    void ChangeBackGround(AppDefine.ACHIEVEMENT_CATEGORY_TYPE selectType)
    {
        gmoBirthdayMissonEffect.SafeActive(selectType == AppDefine.ACHIEVEMENT_CATEGORY_TYPE.BIRTHDAY);
        if (selectType == AppDefine.ACHIEVEMENT_CATEGORY_TYPE.BIRTHDAY && achievementCategoryNow != AppDefine.ACHIEVEMENT_CATEGORY_TYPE.BIRTHDAY)
        {
            PageManager.Instance.ChangeBackGround(birthdayBgImage, true, null);
        }
        else if (selectType != AppDefine.ACHIEVEMENT_CATEGORY_TYPE.BIRTHDAY && achievementCategoryNow == AppDefine.ACHIEVEMENT_CATEGORY_TYPE.BIRTHDAY)
        {
            PageManager.Instance.ResetPageBackground();
            var charaData = Cache.mst.GetCharaData(managerId);
            if (charaData != null)
            {
                ChangeCharaView(charaData, charaData.defaultCharaPrefabPath);
            }
        }
    }

    /// <summary>
    /// Switching category means swapping the background, setting the tab states and refetching the
    /// top data; isPrep chooses the response handler that also finishes view prep.
    /// </summary>
    void SetConstant(bool isPrep)
    {
        ChangeBackGround(AppDefine.ACHIEVEMENT_CATEGORY_TYPE.CONSTANT);
        achievementCategoryNow = AppDefine.ACHIEVEMENT_CATEGORY_TYPE.CONSTANT;
        tabConstant.State = true;
        tabPanelMisson.State = false;
        tabBirthday.State = false;
        RequestAchievementTop(isPrep);
    }

    void SetBirthday(bool isPrep)
    {
        ChangeBackGround(AppDefine.ACHIEVEMENT_CATEGORY_TYPE.BIRTHDAY);
        achievementCategoryNow = AppDefine.ACHIEVEMENT_CATEGORY_TYPE.BIRTHDAY;
        tabConstant.State = false;
        tabPanelMisson.State = false;
        tabBirthday.State = true;
        RequestAchievementTop(isPrep);
    }

    /// <summary>
    /// Differs from the other categories in that it makes no top request: the panel prefab is
    /// loaded when this is prep or when it has not been loaded yet, and otherwise the existing
    /// panel is simply initialized again.
    /// </summary>
    void SetPanelMission(bool isPrep)
    {
        //初日でも既読を入れる
        if (!AppKvsManager.user.isViewBeginnerPanelMission)
        {
            AppKvsManager.user.isViewBeginnerPanelMission = true;
        }

        ChangeBackGround(AppDefine.ACHIEVEMENT_CATEGORY_TYPE.PANEL_MISSION);
        achievementCategoryNow = AppDefine.ACHIEVEMENT_CATEGORY_TYPE.PANEL_MISSION;
        if (isPrep || panelMission == null)
        {
            //パネルミッションの共通リソース読み込み時
            PrefabBehaviour.Load<PanelMissionController>("Prefabs/Other/Parts/PanelMission", gameObject.transform,
                (panel => {
                    // Places the loaded panel where the list background sits, so the two can take
                    // turns in the same spot.
                    panel.transform.position = objBg.transform.position;
                    panelMission = panel;
                    InitPanelMission();
                })
                , Cache.CACHE_TYPE.PANEL);
        }
        else
        {
            InitPanelMission();
        }
        achievementCategoryNow = AppDefine.ACHIEVEMENT_CATEGORY_TYPE.PANEL_MISSION;
        tabConstant.State = false;
        tabPanelMisson.State = true;
        tabBirthday.State = false;
    }

    /// <summary>
    /// Only shows the panel after its own top API succeeds, through the missionTopApiSucceed
    /// callback; panelMission must already be assigned.
    /// </summary>
    void InitPanelMission()
    {
        panelMission.Initialize();
        panelMission.missionTopApiSucceed = () =>
        {
            SetActivePanelMission(true);
        };
    }

    /// <summary>
    /// Once the panel mission is finished, the tab is hidden and the background is left unchanged;
    /// otherwise the list background and the panel are shown one at a time.
    /// </summary>
    void SetActivePanelMission(bool isActivePanel)
    {
        if (isPanelMissionCompleted)
        {
            tabPanelMisson.gameObject.SetActive(false);
            return;
        }

        objBg.SetActive(!isActivePanel);
        if (panelMission != null) panelMission.gameObject.SetActive(isActivePanel);
    }

    /// <summary>
    /// Preloads the manager prefab, the birthday background, the costume prefab of every birthday
    /// character already known, and the manager's mission voices, which are played without a
    /// separate visual load.
    /// </summary>
    protected override void AddPreloadResource(ref ResourceDownLoad downloader)
    {
        // Assumes the manager's chara data exists; a null result would throw on the next line.
        var managerData = Cache.mst.GetCharaData(managerId);
        downloader.AddUnityAsset(managerData.defaultCharaPrefabPath, true, Cache.CACHE_TYPE.PANEL);
        downloader.AddImage(birthdayBgImage, false, false, Cache.CACHE_TYPE.PANEL);

        //誕生日ミッション(画面右の立ち絵)
        if (dicBirthdayMissonChara.Count > 0)
        {
            foreach (var birthday in dicBirthdayMissonChara)
            {
                downloader.AddUnityAsset(birthday.Value.charaCostumePrefabPath, true, Cache.CACHE_TYPE.PANEL);
            }
        }

        //音声だけ再生したいためこちらで読み込む
        downloader.AddVoiceListByVoiceType(managerData.charaId, AppDefine.VOICE_TYPE.MISSION, true);
    }

    /// <summary>
    /// Clears any page background, turns off the apartment camera when an ApartmentManager instance
    /// exists, and starts loading the manager view.
    /// </summary>
    protected override void ViewActionWillApper()
    {
        PageManager.Instance.ResetPageBackground();
        if (ApartmentManager.Instance != null)
        {
            ApartmentManager.Instance.DisableCamera();
        }
        MstCharaData charaData = Cache.mst.GetCharaData(managerId);
        if (charaData != null)
        {
            ChangeCharaView(charaData, charaData.defaultCharaPrefabPath);
        }
        base.ViewActionWillApper();
    }

    protected override void ViewActionDidApper()
    {
        // charaVoiceView is assigned asynchronously by the load started in ViewActionWillApper;
        // the 0.3 second wait gives that load time before the random voice plays.
        CallbackWaitForSeconds(() =>
        {
            charaVoiceView.PlayRandomVoice();
        }, 0.3f);
        base.ViewActionDidApper();
    }

    protected override void ViewActionWillDisappear()
    {
        AppAudioManager.Instance.StopVoice();
        // Only the birthday category changes the page background and effect, so only that category
        // needs to undo them on leaving.
        if (achievementCategoryNow == AppDefine.ACHIEVEMENT_CATEGORY_TYPE.BIRTHDAY)
        {
            PageManager.Instance.ResetPageBackground();
            gmoBirthdayMissonEffect.SafeActive(false);
        }
        base.ViewActionWillDisappear();
    }

    /// <summary>
    /// Handed to the list view as its callback for clearing new badges.
    /// </summary>
    void DeleteNewBadge(List<int> idList, bool islimited)
    {
        RequestAchievementNewDelete(idList, islimited);
    }

    /// <summary>
    /// Does nothing until a character view exists; otherwise it reloads the manager's mission
    /// voices into the current view.
    /// </summary>
    void ResetManagerVoice()
    {
        if (charaVoiceView == null)
        {
            return;
        }
        MstCharaData charaData = Cache.mst.GetCharaData(managerId);
        charaVoiceView.ResetVoice(charaData, AppDefine.VOICE_TYPE.MISSION);
    }

    /// <summary>
    /// Called by the list view when the birthday sub-tab changes. An id not found in master data
    /// leaves the view as it is, and an id not yet completed marks stopVoice so that the completion
    /// callback returns early.
    /// </summary>
    void BirthdayMissonChangeCharaView(int achievementBirthdayId)
    {
        MstAchievementBirthdayData charaData = null;
        if (Cache.mst.achievementBirthdayData.ContainsKey(achievementBirthdayId))
        {
            charaData = Cache.mst.achievementBirthdayData[achievementBirthdayId];
        }
        if(charaData != null)
        {
            ChangeCharaView(charaData.mCharaData, charaData.charaCostumePrefabPath);
            //未達成のキャラが選ばれた場合音声を再生しない
            if (!dicBirthdayMissonCompletedChara.ContainsKey(achievementBirthdayId))
            {
                charaVoiceView.stopVoice = true;
            }
        }
    }

    /// <summary>
    /// The old voice is stopped right away, but the old view is destroyed only after the new prefab
    /// has loaded, so a character stays on screen during the load.
    /// </summary>
    void ChangeCharaView(MstCharaData charaData, string prefabPath)
    {
        if (charaVoiceView != null)
        {
            charaVoiceView.StopVoice();
        }

        //キャラ表示、音声
        PrefabBehaviour.Load<CharaRandomVoiceView>(
            "Prefabs/Common/Parts/CharaRandomVoiceView",
            charaRoot.transform,
            (CharaRandomVoiceView _view) => {
                if (null != _view)
                {
                    if (null != charaVoiceView)
                    {
                        Destroy(charaVoiceView.gameObject);
                        charaVoiceView = null;
                    }

                    Action completeCallback = null;
                    // Only non-manager (birthday) characters get a completion callback; the
                    // callback bails out while a process is running, when there is no complete
                    // view, or when stopVoice was set.
                    if (charaData.charaId != managerId)
                    {
                        //コンプリート演出
                        completeCallback = () =>
                        {
                            if (IsProcess(true, true, true) ||
                                completeCharaView == null || charaVoiceView.stopVoice)
                            {
                                return;
                            }
                            //演出中にタブ押下防止
                            SetTabEnable(false);
                            completeCharaView.InitCharaCostumeWithVoiceType(charaData, prefabPath, AppDefine.VOICE_TYPE.MISSION, true, SetFinish);
                            completeCharaView.ViewWillApper();
                            OnCharaView();
                        };
                    }
                    charaVoiceView = _view;
                    charaVoiceView.InitCharaCostumeWithVoiceType(charaData, prefabPath, AppDefine.VOICE_TYPE.MISSION, true, completeCallback);
                    charaVoiceView.ViewWillApper();
                }
            }
            ,Cache.CACHE_TYPE.PANEL
        );
    }

    /// <summary>
    /// Sends a single-id receive request; the id goes through the shared requestList, which is
    /// cleared first.
    /// </summary>
    void OnBtnRecievePushed(AchievementApiBaseData data)
    {
        AppDebug.Log("OnBtnRecievePushed", "Develop");
        requestList.Clear();
        requestList.Add(data.achievementId);
        RequestAchievementReceive(requestList, false);
    }

    void OnBtnDetailPushed(AchievementApiBaseData data)
    {
        AppDebug.Log("OnBtnDetailPushed", "Develop");
        // Opens the detail modal and passes it the tapped entry once the modal controller is
        // ready.
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Other/AchievementDetailModal"), true, (ModalController ctrl) =>
        {
            var modalController = ctrl as AchievementDetailModalController;
            modalController.SetData(data);
        });
    }

    /// <summary>
    /// In the birthday category it collects entries whose birthday id matches the view's current
    /// birthday sub-tab; in the other categories it collects entries whose tabType equals the
    /// current sub-tab. No request is sent when nothing matches.
    /// </summary>
    void OnBtnRecieveAll()
    {
        AppDebug.Log("OnBtnRecieveAll", "Develop");
        if (achievementsConstantView == null)
        {
            return;
        }
        requestList.Clear();
        if (achievementsAPIList.Count > 0)
        {
            foreach (var data in achievementsAPIList)
            {
                if (achievementCategoryNow == AppDefine.ACHIEVEMENT_CATEGORY_TYPE.BIRTHDAY)
                {
                    if (data.isBirthday && data.limitedGroupData.birthdayId == achievementsConstantView.achievementBirthdayTabNow)
                    {
                        requestList.Add(data.achievementId);
                    }
                }
                else if ((int)data.tabType == achievementsConstantView.achievementTabNow)
                {
                    requestList.Add(data.achievementId);
                }
            }
        }
        if (requestList.Count > 0)
        {
            RequestAchievementReceive(requestList, true);
        }
    }

    /// <summary>
    /// Re-tapping the active category does nothing; otherwise the sub-tab is reset and the category
    /// change is flagged for the list view.
    /// </summary>
    void OnBtnConstant()
    {
        if (achievementCategoryNow == AppDefine.ACHIEVEMENT_CATEGORY_TYPE.CONSTANT)
        {
            return;
        }
        achievementTab = AppDefine.ACHIEVEMENT_TAB_TYPE.NORMAL;
        isChangeCategry = true;
        SetConstant(false);
    }

    void OnBtnEvent()
    {
        if (achievementCategoryNow == AppDefine.ACHIEVEMENT_CATEGORY_TYPE.BIRTHDAY)
        {
            return;
        }
        achievementTab = AppDefine.ACHIEVEMENT_TAB_TYPE.NORMAL;
        isChangeCategry = true;
        SetBirthday(false);
    }

    void OnBtnPanelMission()
    {
        if (achievementCategoryNow == AppDefine.ACHIEVEMENT_CATEGORY_TYPE.PANEL_MISSION)
        {
            return;
        }
        achievementTab = AppDefine.ACHIEVEMENT_TAB_TYPE.NORMAL;
        isChangeCategry = true;
        SetPanelMission(false);
    }

    /// <summary>
    /// Hides every badge first and then turns on only what the current list supports. For example,
    /// two cleared but unreceived normal entries and one cleared limited birthday entry give
    /// constant count 2 and birthday count 1. When the list is empty, the birthday tab's visibility
    /// and the count labels are left as they were.
    /// </summary>
    void SetTabBadge()
    {
        newBadgeConstant.SafeActive(false);
        newBadgePanelMisson.SafeActive(false);
        newBadgeBirthday.SafeActive(false);
        receiveBadgeConstant.SafeActive(false);
        receiveBadgePanelMisson.SafeActive(false);
        receiveBadgeBirthday.SafeActive(false);

        bool isSetConstantNew = false;
        bool isSetBirthdayNew = false;
        bool isSetConstantReceive = false;
        bool isSetBirthdayReceive = false;
        int receiveNumConstant = 0;
        int receiveNumBirthday = 0;

        // The panel mission new badge comes from the local viewed flag alone, not from the server
        // list.
        newBadgePanelMisson.SafeActive(AppKvsManager.user.isViewBeginnerPanelMission == false);

        if (achievementsAPIList.Count > 0)
        {
            dicBirthdayMissonChara.Clear();
            foreach (var data in achievementsAPIList)
            {
                if (data.isBirthday)
                {
                    int charaId = data.birthdayCharaData.charaId;
                    if (!dicBirthdayMissonChara.ContainsKey(charaId))
                    {
                        dicBirthdayMissonChara.Add(charaId, data.achievementBirthdayData);
                    }
                }
                if (data.isNew)
                {
                    // Only entries that are both LIMITED and birthday count toward the birthday
                    // badges; everything else counts toward the constant tab.
                    if (data.tabType == AppDefine.ACHIEVEMENT_TAB_TYPE.LIMITED && data.isBirthday)
                    {
                        if (!isSetBirthdayNew)
                        {
                            newBadgeBirthday.SafeActive(true);
                            isSetBirthdayNew = true;
                        }
                    }
                    else
                    {
                        if (!isSetConstantNew)
                        {
                            newBadgeConstant.SafeActive(true);
                            isSetConstantNew = true;
                        }
                    }
                }
                if (data.isCleared && !data.isRecieved)
                {
                    if (data.tabType == AppDefine.ACHIEVEMENT_TAB_TYPE.LIMITED && data.isBirthday)
                    {
                        if (!isSetBirthdayReceive)
                        {
                            receiveBadgeBirthday.SafeActive(true);
                            isSetBirthdayReceive = true;
                        }
                        receiveNumBirthday++;
                    }
                    else
                    {
                        if (!isSetConstantReceive)
                        {
                            receiveBadgeConstant.SafeActive(true);
                            isSetConstantReceive = true;
                        }
                        receiveNumConstant++;
                    }
                }
            }
            // The birthday tab is visible only while at least one birthday character is in the
            // list.
            tabBirthday.gameObject.SafeActive(dicBirthdayMissonChara.Count > 0);
            receiveBadgeBirthday.SafeActive(receiveNumBirthday > 0);
            receiveBadgeConstant.SafeActive(receiveNumConstant > 0);
            receiveBadgePanelMisson.SafeActive(receiceCountPanelMission > 0);
            txtReceiveNumConstant.SetLabel(receiveNumConstant);
            txtReceiveNumBirthday.SetLabel(receiveNumBirthday);
            txtReceiveNumPanelMisson.SetLabel(receiceCountPanelMission);
        }
    }

    /// <summary>
    /// Shows the panel mission tab only when master data contains panel mission entries.
    /// </summary>
    void CheckPanelMissionTab()
    {
        var tabOnly = ((ICollection<KeyValuePair<int, MstPanelMissionData>>)Cache.mst.panelMissionData).Count > 0;
        tabPanelMisson.SafeActive(tabOnly);
    }

    /// <summary>
    /// Rebuilds the list from scratch, with normal entries placed before limited ones. Panel
    /// mission fields and completed birthday ids are read only when their keys are present.
    /// </summary>
    void UpdateAchievementApiList(AppData actionData)
    {
        achievementsAPIList.Clear();
        if (actionData.ContainsKey("achievements"))
        {
            foreach (AppData data in actionData["achievements"])
            {
                var APIdata = new AchievementApiData(data);
                achievementsAPIList.Add(APIdata);
            }
        }
        if (actionData.ContainsKey("achievements_limited"))
        {
            foreach (AppData data in actionData["achievements_limited"])
            {
                var APIdata = new AchievementLimitedApiData(data);
                achievementsAPIList.Add(APIdata);
            }
        }
        if (actionData.ContainsKey("panel_mission"))
        {
            if (actionData["panel_mission"].ContainsKey("is_finished"))
            {
                isPanelMissionCompleted = (bool)actionData["panel_mission"]["is_finished"];
                // A finished panel mission also marks the beginner panel as viewed, which keeps
                // its new badge hidden.
                if (isPanelMissionCompleted)
                {
                    //全コンプリートしているプレイヤーはアイコン表示しない
                    AppKvsManager.user.isViewBeginnerPanelMission = true;
                }
            }
            if (actionData["panel_mission"].ContainsKey("available_reward_count"))
            {
                receiceCountPanelMission = (int)actionData["panel_mission"]["available_reward_count"];
            }
        }
        if (actionData.ContainsKey("complete_birthday_ids"))
        {
            foreach (var achievementBirthdayId in actionData["complete_birthday_ids"])
            {
                int birthdayId = (int)achievementBirthdayId;
                if (!dicBirthdayMissonCompletedChara.ContainsKey(birthdayId))
                {
                    // While the screen is displayed, the id is kept so the complete animation can
                    // run after the receive modal closes; ids seen before the screen is displayed
                    // are only recorded.
                    if (this.displayed)
                    {
                        //表示中ならAPIが帰ってくるまで待っておく
                        birthdayMissionCompleteId = birthdayId;
                    }
                    // Indexes master data directly, so the id must exist in
                    // achievementBirthdayData.
                    dicBirthdayMissonCompletedChara.Add(birthdayId, Cache.mst.achievementBirthdayData[birthdayId]);
                }
            }
        }
    }

    #region API
    void RequestAchievementTop(bool isPrep)
    {
        var api = new ApiAccess("achievement/top");
        if (isPrep)
        {
            RequestApiAccess(api, ResponseSuccessAchievementTopPrep);
        }
        else
        {
            RequestApiAccess(api, ResponseSuccessAchievementTop);
        }
    }

    /// <summary>
    /// The order matters: store the data, then set tab visibility and badges, show the list
    /// background, and finally create the list view (asynchronously, the first time) or update the
    /// existing one. The manager's voices are reloaded for every category except birthday.
    /// </summary>
    void ResponseSuccessAchievementTop(ServerAccess access = null, AppData data = null)
    {
        var actionData = data["action"];

        //受信データを保存
        UpdateAchievementApiList(actionData);

        //パネルミッションの有無でタブ表示
        CheckPanelMissionTab();

        //タブの受取可能表示
        SetTabBadge();

        SetActivePanelMission(false);

        //通常・誕生日実績画面の場合
        if (achievementsConstantView == null)
        {
            PrefabBehaviour.Load<AchievementsConstantView>
            (
                "Prefabs/Other/Parts/AchievementsConstantView",
                trnAchieveList,
                (AchievementsConstantView _view) =>
                {
                    if (null != _view)
                    {
                        achievementsConstantView = _view;
                        _view.SetData(
                            achievementCategoryNow,
                            achievementTab,
                            achievementsAPIList,
                            OnBtnRecievePushed,
                            OnBtnDetailPushed,
                            OnBtnRecieveAll,
                            BirthdayMissonChangeCharaView,
                            DeleteNewBadge
                        );
                        _view.ViewWillApper();
                    }
                },
                Cache.CACHE_TYPE.PANEL
            );
        }
        else
        {
            achievementsConstantView.UpdateData(
                achievementCategoryNow,
                achievementTab,
                isChangeCategry,
                achievementsAPIList
            );
        }
        isChangeCategry = false;
        if (achievementCategoryNow != AppDefine.ACHIEVEMENT_CATEGORY_TYPE.BIRTHDAY)
        {
            ResetManagerVoice();
        }
    }

    /// <summary>
    /// ViewPreped is called only after the top data has been applied, so preparation finishes with
    /// the data in place.
    /// </summary>
    void ResponseSuccessAchievementTopPrep(ServerAccess access = null, AppData data = null)
    {
        ResponseSuccessAchievementTop(access, data);
        ViewPreped();
    }

    /// <summary>
    /// Does nothing before the list view exists. The request is marked as limited when the current
    /// sub-tab is LIMITED or the category is birthday.
    /// </summary>
    void RequestAchievementReceive(List<int> ids, bool all)
    {
        if (achievementsConstantView == null)
        {
            return;
        }

        isAll = all;
        IDictionary<object, object> request = new Dictionary<object, object>();
        if (achievementsConstantView.achievementTabNow == (int)AppDefine.ACHIEVEMENT_TAB_TYPE.LIMITED
            || achievementCategoryNow == AppDefine.ACHIEVEMENT_CATEGORY_TYPE.BIRTHDAY)
        {
            request.Add("limited", true);
        }
        else
        {
            request.Add("limited", false);
        }
        request.Add("achievement_ids", ids);
        var api = new ApiAccess("achievement/receive", request);
        RequestApiAccess(api, ResponseSuccessAchievementReceive, null, ResponseErrorAchievementReceive);
    }

    /// <summary>
    /// Refreshes the list view and badges with the returned data before showing the modal. Its
    /// close button runs CompleteBirthdayMission only if a completion id was recorded while the
    /// data was being updated.
    /// </summary>
    void ResponseSuccessAchievementReceive(ServerAccess access = null, AppData data = null)
    {
        var actionData = data["action"];

        //受信データを保存
        UpdateAchievementApiList(actionData);

        achievementsConstantView.UpdateData(achievementCategoryNow, achievementTab, isChangeCategry, achievementsAPIList);
        SetTabBadge();

        Action callback = null;
        if (birthdayMissionCompleteId != 0)
        {
            //コンプリート演出
            callback = CompleteBirthdayMission;
        }
        var message = isAll ? "全ての報酬を受け取りました！" : "報酬を受け取りました！";
        ModalMonoManager.OpenMessageModal("", message, BTN_TYPE.CLOSE,
            new BtnOption("プレゼントBOXへ", MODAL_SE_CUE_SHEET.DECIDE_1, () =>
            {
                // The present-box button opens the HOME_PRESENT page instead of closing normally.
                PageManager.Open("HOME_PRESENT");
            }),
            new BtnOption("閉じる", MODAL_SE_CUE_SHEET.DECIDE_2, callback)
        );
    }

    void ResponseErrorAchievementReceive(ServerAccess access = null, AppData data = null)
    {
        // Cancels the access without its default handling, then tells the player that nothing was
        // received.
        access.AccessCancel(false);
        ModalMonoManager.OpenMessageModal("", "一件も受け取りませんでした。", BTN_TYPE.DONE,
            new BtnOption("閉じる", MODAL_SE_CUE_SHEET.DECIDE_1)
        );
    }

    void RequestAchievementNewDelete(List<int> ids, bool isLimited)
    {
        IDictionary<object, object> request = new Dictionary<object, object>();
        request.Add("limited", isLimited);
        request.Add("achievement_ids", ids);
        var api = new ApiAccess("achievement/new/delete", request);
        // The same handler serves both success and error.
        RequestApiAccess(api, ResponseAchievementNewDelete, null, ResponseAchievementNewDelete);
    }

    /// <summary>
    /// If requestList still holds ids, it sends them as a non-limited new-delete request and then
    /// clears the list.
    /// </summary>
    void ResponseAchievementNewDelete(ServerAccess access = null, AppData data = null)
    {
        if (requestList.Count > 0)
        {
            RequestAchievementNewDelete(requestList, false);
            requestList.Clear();
        }
    }

    /// <summary>
    /// Completeアニメーション実行
    /// </summary>
    void CompleteBirthdayMission()
    {
        // Hides the tabs and header for the animation. The pending id is reset to 0 before the
        // complete view starts, so closing another modal later will not replay it.
        SetTabEnable(false);
        ActiveHeader(false);
        gmoCompleted.SafeActive(true);
        animator.SetBool("isComplete", true);
        var charaData = dicBirthdayMissonCompletedChara[birthdayMissionCompleteId];
        birthdayMissionCompleteId = 0;
        completeCharaView.InitCharaCostumeWithVoiceType(charaData.mCharaData, charaData.charaCostumePrefabPath, AppDefine.VOICE_TYPE.MISSION, true, SetFinish);
        completeCharaView.ViewWillApper();
    }

    //Completeアニメーション用
    public void SetCompleteCharaView()
    {
        // Clears the complete and tap flags and plays the complete character's voice.
        animator.SetBool("isComplete", false);
        animator.SetBool("isTapChara", false);
        completeCharaView.PlayRandomVoice();
    }

    /// <summary>
    /// Passed to the complete character view as its finish callback; it stops the voice and moves
    /// the animator to the finish state.
    /// </summary>
    public void SetFinish()
    {
        completeCharaView.StopVoice();
        animator.SetBool("isFinish", true);
    }

    /// <summary>
    /// Ends the animation sequence by clearing isFinish and bringing back the header and tabs that
    /// CompleteBirthdayMission or the completion callback disabled.
    /// </summary>
    public void SetEnd()
    {
        animator.SetBool("isFinish", false);
        ActiveHeader(true);
        SetTabEnable(true);
    }
    #endregion

    #region 演出用

    void OnCharaView()
    {
        animator.SetBool("isTapChara", true);
    }

    /// <summary>
    /// Toggles both the header and the back button of the current AppScene, so the player cannot
    /// leave during the animation.
    /// </summary>
    void ActiveHeader(bool isActive)
    {
        var iAppScene = AppSceneManager.CurrentScene<AppScene>();
        iAppScene.headerCtrl.ActivateHeader(isActive);
        iAppScene.headerCtrl.ActivateBackButton(isActive);
    }

    /// <summary>
    /// Disables the three category tab components and the list view's own tabs;
    /// achievementsConstantView must already be loaded.
    /// </summary>
    void SetTabEnable(bool isEnable)
    {
        tabConstant.enabled = isEnable;
        tabBirthday.enabled = isEnable;
        tabPanelMisson.enabled = isEnable;
        achievementsConstantView.SetTabEnable(isEnable);
    }
    #endregion
}
