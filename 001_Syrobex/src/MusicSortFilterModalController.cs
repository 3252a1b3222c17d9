/*
 * Drives a music sort/filter modal. SetData loads a filter struct, builds one group toggle per
 * music filter group, and sets the composition, unreleased-song and mission toggles from it. The
 * user then edits toggles, and OnDecideButton reads every toggle back into the same struct and
 * hands it to the stored callback before hiding. Normal and carnival modes share the struct but
 * swap which "all" mission toggles and difficulty list apply. The default and all-clear buttons
 * are shown one at a time, depending on whether any visible toggle is on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Syrobex;

//ベースのSortFilterModalControllerBaseを継承しています
//グループ関連は独自にグループ分けしているので、ベースでは処理していない
//ボタンの有効表示の切り替えとかは、元の処理を利用しています
//追加した分の処理にコメント付けてます
//グループフィルタ表示用のプレハブは弊社の環境にしか存在しないので、MusicSortFilterModel.prefabのグループフィルタ表示用をアタッチしてあるプレハブを作成して下さい。
//プレハブのひな形は『SortFilterModal.prefab』で、キャラのグループ分けの表記の項目にアタッチしてます。
//プレハブ作成時についている子オブジェクトは付けたままにしないと（アタッチ位置が分からないので）
public class MusicSortFilterModalController : SortFilterModalControllerBase
{
    // グループボタン
    [Header("グループ関連")]
    [SerializeField, DisplayName("グループボタン")]
    public GameObject groupToggle = null;
    // グループの親
    [SerializeField, DisplayName("グループの親")]
    public Transform rootGroupList = null;
    // 未開放楽曲表示ボタン
    [SerializeField, DisplayName("未開放楽曲表示ボタン")]
    private Toggle togDispUnReleased = null;

    //非表示キャラ一覧
    protected Dictionary<int, CharaGroupDataView> groupFilter = new Dictionary<int, CharaGroupDataView>();

    //ソート
    private AppDefine.SortFilter.Music sortFilterStruct = new AppDefine.SortFilter.Music();
    //グループフィルタ用UI管理
    [Header("フィルターグループ")]
    [SerializeField]
    private Toggle togGCSolo = null;
    /// <summary>
    /// The composition toggles form a bitmask: Solo is 1, Duet 2 and Other 4, so a stored value of
    /// 7 means all three are on.
    /// </summary>
    [SerializeField]
    private Toggle togGCDuet = null;
    [SerializeField]
    private Toggle togGCOther = null;

    // 決定時のアクション
    private System.Action<AppDefine.SortFilter.Music> sortAction;
    /// <summary>
    /// SetData activates exactly one of these two roots from the carnival flag.
    /// </summary>
    [Header("カーニバル-通常切り替え")]
    [SerializeField]
    private GameObject gmoNormalMode = null;
    [SerializeField]
    private GameObject gmoCarnivalMode = null;
    /// <summary>
    /// Index i in each mission list stands for difficulty value i + 1 both when loading and when
    /// saving, so list order decides which difficulty a toggle controls.
    /// </summary>
    [Header("ミッション系フィルタ(難易度が低い順から配列に入れること")]
    [SerializeField]
    private List<Toggle> togChainMissions = null;
    [SerializeField]
    private List<Toggle> togScoreMissions = null;
    [SerializeField]
    private Toggle togChainNormalAll = null;
    [SerializeField]
    private Toggle togScoreNormalAll = null;
    [SerializeField]
    private Toggle togChainCarnivalAll = null;
    [SerializeField]
    private Toggle togScoreCarnivalAll = null;
    /// <summary>
    /// Resolves to the carnival or the normal "all" toggle from isCarnivalMode, so it reflects the
    /// mode only after SetData has set that flag.
    /// </summary>
    private Toggle togChainAll { get { return isCarnivalMode ? togChainCarnivalAll : togChainNormalAll; } }
    private Toggle togScoreAll { get { return isCarnivalMode ? togScoreCarnivalAll : togScoreNormalAll; } }

    //カーニバルモードか
    private bool isCarnivalMode = false;

    /// <summary>
    /// ChangeButtonState shows at most one of these two buttons at a time.
    /// </summary>
    [Header("デフォルトボタン")]
    [SerializeField]
    private ButtonComponent defaultButton = null;
    [SerializeField]
    private ButtonComponent allClearButton = null;



    #region MonoMethod

    /// <summary>
    /// 生成した際に呼ばれるメソッド.
    /// </summary>
    protected override void Awake()
    {
        // Wires the inherited select-all button and the default button once, while the all-clear
        // button is wired again in ViewActionWillApper.
        base.Awake();
        // 全選択ボタン
        ButtonComponentExtension.SetBtnInit(btnAllSelect, AllSelectButtonAction, true);
        ButtonComponentExtension.SetBtnInit(defaultButton, OnPushDefaultButton, true);
    }
    #endregion

    #region protected Method
    protected override void ViewActionWillApper()
    {
        ButtonComponentExtension.SetBtnInit(allClearButton, OnPushAllClear, true);
        // Stays true only if no active toggle in the group list, the score missions or the chain
        // missions is on. Each later scan is skipped once an on toggle is found, and hidden
        // toggles are ignored.
        bool isAllUnSelect = true;

        if (togAllList != null)
        {
            foreach (var toggle in togAllList)
            {
                if (toggle != null && toggle.gameObject.activeInHierarchy)
                {
                    if (toggle.isOn)
                    {
                        isAllUnSelect = false;
                        break;
                    }
                }
            }
        }
        if (isAllUnSelect && togScoreMissions != null)
        {
            foreach (var toggle in togScoreMissions)
            {
                if (toggle != null && toggle.gameObject.activeInHierarchy)
                {
                    if (toggle.isOn)
                    {
                        isAllUnSelect = false;
                        break;
                    }
                }
            }
        }
        if (isAllUnSelect && togChainMissions != null)
        {
            foreach (var toggle in togChainMissions)
            {
                if (toggle != null && toggle.gameObject.activeInHierarchy)
                {
                    if (toggle.isOn)
                    {
                        isAllUnSelect = false;
                        break;
                    }
                }
            }
        }


        // True shows the default button and hides all-clear; false does the reverse.
        ChangeButtonState(isAllUnSelect);
        base.ViewActionWillApper();
    }
    #endregion


    #region public Method

    /// <summary>
    /// Sets the data.
    /// </summary>
    /// <param name="workFilterStruct">Work filter structure.</param>
    /// <param name="action">Action.</param>
    public void SetData(AppDefine.SortFilter.Music workFilterStruct, System.Action<AppDefine.SortFilter.Music> action, bool isCarnival = false)
    {
        // Later edits and resets work on this held struct, which OnDecideButton passes to the
        // callback.
        sortFilterStruct.CopySortFilter(workFilterStruct);
        sortAction = action;

        //カーニバル用の表示とかアクションの切り替え
        isCarnivalMode = isCarnival;
        // The carnival flag is set above before MissionUnClearFilterInit runs, because
        // togScoreAll, togChainAll and the difficulty list all depend on it.
        gmoNormalMode.SafeActive(!isCarnival);
        gmoCarnivalMode.SafeActive(isCarnival);

        // CreateGroupList must run before GroupFilterInit, which only iterates the group views it
        // created.
        CreateGroupList(sortFilterStruct.groupIds);
        GroupFilterInit(sortFilterStruct.groupIds);
        DispUnReleasedFilterInit(sortFilterStruct.dispUnOpend);

        GroupCompositioinFilterInit(sortFilterStruct.groupComposition);
        MissionUnClearFilterInit(sortFilterStruct.onlyScoreMissionUnclear, sortFilterStruct.onlyComboMissionUnclear);
        SortButtonInit(sortFilterStruct.sortId);
    }
    #endregion


    #region 表示初期化処理

    #region ProtectedMethod

    //キャラのグループ分けの生成
    protected void CreateGroupList(List<int> group)
    {
        if (rootGroupList != null)
        {
            var mstMusics = Cache.mst.music;
            // Collects each distinct positive filterGroupID found in the music master entries.
            List<int> groupFilterIDList = new List<int>();
            foreach (var data in mstMusics.Values)
            {
                if (!groupFilterIDList.Contains(data.filterGroupID) && ( data.filterGroupID != 0 && data.filterGroupID > 0))
                {
                    groupFilterIDList.Add(data.filterGroupID);
                }
            }
            // Sorts by each group's orderNo, so orderNo 3 and 1 give the order 1, 3. An ID with no
            // group master data sorts before one that has it.
            groupFilterIDList.Sort((x, y) => {
                MstCharaGroupData aa = Cache.mst.GetCharaGroup(x);
                MstCharaGroupData bb = Cache.mst.GetCharaGroup(y);

                if (aa != null && bb != null) {
                    return aa.orderNo - bb.orderNo;
                }
                else if(aa != null) {
                    return 1;
                } else if(bb != null) {
                    return -1;
                } else {
                    return 0;
                }
            });

            // ID 0 is appended after sorting, so its toggle comes last.
            groupFilterIDList.Add(0);



            foreach (var groupFilterId in groupFilterIDList)
            {
                GameObject filter = ObjectManager.Instantiate(groupToggle, rootGroupList);
                var charaGroup = filter.GetComponent<CharaGroupDataView>();
                if (null != charaGroup)
                {
                    // Every group starts on when the list is null or empty; GroupFilterInit,
                    // called next from SetData, then sets the final on state.
                    bool isSet = group == null || group.Count == 0 ? true : group.Contains(groupFilterId);
                    MstCharaGroupData feildData = Cache.mst.GetCharaGroup(groupFilterId);
                    charaGroup.SetData(feildData, isSet, null, CheckedGroupFilter);
                    groupFilter.Add(groupFilterId, charaGroup);
                    // Group toggles join togAllList, so select-all, all-clear and the appear-time
                    // check include them.
                    togAllList.Add(charaGroup.toggle);
                }
            }
        }
    }

    /// <summary>
    /// Passed to each group view as its callback. When all three composition toggles are off, it
    /// turns all three back on.
    /// </summary>
    private void CheckedGroupFilter()
    {
        if (!togGCSolo.isOn && !togGCDuet.isOn && !togGCOther.isOn)
        {
            togGCSolo.isOn = true;
            togGCDuet.isOn = true;
            togGCOther.isOn = true;
        }
    }
    //非表示キャラ一覧
    protected void GroupFilterInit(List<int> groupList)
    {
        // The list holds IDs to hide: a group is on unless its ID is in the list, and a null list
        // leaves every group on.
        foreach (var data in groupFilter)
        {
            if (groupList == null || !groupList.Contains(data.Key))
            {
                groupFilter[data.Key].isOn = true;
            }
            else
            {
                groupFilter[data.Key].isOn = false;
            }
        }
    }


    //未開放楽曲表示ボタン
    private void DispUnReleasedFilterInit(bool isDisplay)
    {
        if (togDispUnReleased != null)
        {
            togDispUnReleased.isOn = isDisplay;
        }
    }


    //グループフィルタ初期化処理
    private void GroupCompositioinFilterInit(int localBit)
    {

        // Each toggle tests one bit; e.g. 6 (2 + 4) leaves Solo off and turns Duet and Other on.
        int andInt = 0;
        andInt = 1 & localBit;
        togGCSolo.isOn = andInt == 1 ? true : false;
        andInt = 2 & localBit;
        togGCDuet.isOn = andInt == 2 ? true : false;
        andInt = 4 & localBit;
        togGCOther.isOn = andInt == 4 ? true : false;
    }

    //選択しているフィルターの合計値計算
    private int GroupCompositioinFilterSetting()
    {
        // Inverse of GroupCompositioinFilterInit: adds 1, 2 and 4 for Solo, Duet and Other, so all
        // three on gives 7.
        int localBitTotal = 0;
        if (togGCSolo.isOn)
        {
            localBitTotal++;
        }

        if (togGCDuet.isOn)
        {
            localBitTotal += 2;
        }

        if (togGCOther.isOn)
        {
            localBitTotal += 4;
        }

        return localBitTotal;
    }

    //ミッション系、クリア仕様状況に応じてtoggleのonOffの切り替え
    private void MissionUnClearFilterInit(Dictionary<AppDefine.LIVE_DIFFICULTY, bool> onlyScoreMissionUnclear, Dictionary<AppDefine.LIVE_DIFFICULTY, bool> onlyChainMissionUnclear)
    {
        // A null dictionary is replaced by an empty local one, which leaves that set of mission
        // toggles off.
        if(onlyScoreMissionUnclear == null)
        {
            onlyScoreMissionUnclear = new Dictionary<AppDefine.LIVE_DIFFICULTY, bool>();
        }
        if (onlyChainMissionUnclear == null)
        {
            onlyChainMissionUnclear = new Dictionary<AppDefine.LIVE_DIFFICULTY, bool>();
        }

        onlyScoreMissionUnclear.ToString();
        onlyChainMissionUnclear.ToString();

        // The "all" toggles consider only the difficulties in the current mode's list.
        List<AppDefine.LIVE_DIFFICULTY> checkList = isCarnivalMode ? AppDefine.CARNIVAL_DIFFICULT_LIST : AppDefine.NORMAL_DIFFICULT_LIST;

        if (togScoreAll != null)
        {
            // Starts true only when the dictionary has entries, then ANDs in each listed
            // difficulty, with a missing key counting as false. E.g. one difficulty true and
            // another absent gives off.
            bool scoreAllUnClear = onlyScoreMissionUnclear.Count > 0;
            foreach (var diff in checkList)
            {
                var on = onlyScoreMissionUnclear.ContainsKey(diff) && onlyScoreMissionUnclear[diff];
                AppDebug.Log("Score:" + diff + ":" + on , "Develop");
                scoreAllUnClear &= on;
            }
            AppDebug.Log("TogAll:" + togScoreAll.gameObject.name + ":" + scoreAllUnClear, "Develop");
            togScoreAll.isOn = scoreAllUnClear;
        }

        if (togChainAll != null)
        {
            bool chainAllUnClear = onlyChainMissionUnclear.Count > 0;
            foreach (var diff in checkList)
            {
                var on = onlyChainMissionUnclear.ContainsKey(diff) && onlyChainMissionUnclear[diff];
                AppDebug.Log("Chain:" + diff + ":" + on, "Develop");
                chainAllUnClear &= on;
            }
            togChainAll.isOn = chainAllUnClear;
        }

        //スコアミッション
        for (int i = 0; i < togScoreMissions.Count; i++)
        {
            // Toggle i shows difficulty i + 1, and an absent key turns it off.
            AppDefine.LIVE_DIFFICULTY dif = (AppDefine.LIVE_DIFFICULTY)(i + 1);
            togScoreMissions[i].isOn = onlyScoreMissionUnclear.ContainsKey(dif) && onlyScoreMissionUnclear[dif];
        }

        //コンボミッション
        for (int i = 0; i < togChainMissions.Count; i++)
        {
            AppDefine.LIVE_DIFFICULTY dif = (AppDefine.LIVE_DIFFICULTY)(i + 1);
            togChainMissions[i].isOn = onlyChainMissionUnclear.ContainsKey(dif) && onlyChainMissionUnclear[dif];
        }
    }

    #endregion

    /// <summary>
    /// Sets each active chain mission toggle to the given state; hidden toggles keep theirs.
    /// </summary>
    public void ChangedChainAllToggle(bool isOn)
    {
        for (int i = 0; i < togChainMissions.Count; i++)
        {
            var toggle = togChainMissions[i];
            if (toggle.gameObject.activeInHierarchy)
            {
                toggle.isOn = isOn;
            }
        }
    }

    /// <summary>
    /// Same as ChangedChainAllToggle, for the score mission toggles.
    /// </summary>
    public void ChangedScoreAllToggle(bool isOn)
    {
        for (int i = 0; i < togScoreMissions.Count; i++)
        {
            var toggle = togScoreMissions[i];
            if (toggle.gameObject.activeInHierarchy)
            {
                toggle.isOn = isOn;
            }
        }
    }

    //個々のトグルでの現在の状態によって、ALLのトグルのOnとOffを切り替える
    //メソッドの都合上1つづつ呼ばれるので、1つ1つで判定とってます。
    public void ChangedChainToggleOne(bool isOn)
    {
        // Does nothing when the current mode has no chain "all" toggle or this modal is inactive
        // in the hierarchy.
        if(togChainAll == null)
        {
            return;
        }

        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        //一つでもONにされたら
        if (isOn)
        {
            // Turning one toggle on sets the "all" toggle on only when every active chain toggle
            // is now on. Turning one off clears it only when every active one is off. A partial
            // selection therefore leaves the "all" toggle as it was.
            bool anyFalseFlag = true;
            for (int i = 0; i < togChainMissions.Count; i++)
            {
                var toggle = togChainMissions[i];
                if (toggle.gameObject.activeInHierarchy)
                {
                    anyFalseFlag &= toggle.isOn;
                }
            }
            if (anyFalseFlag)
            {
                togChainAll.isOn = true;
            }
        }
        else
        {
            bool anyFalseFlag = true;
            for (int i = 0; i < togChainMissions.Count; i++)
            {
                var toggle = togChainMissions[i];
                if (toggle.gameObject.activeInHierarchy)
                {
                    anyFalseFlag &= !toggle.isOn;
                }
            }
            if (anyFalseFlag)
            {
                togChainAll.isOn = false;
            }

        }
    }

    /// <summary>
    /// Same rules as ChangedChainToggleOne, applied to the score mission toggles and togScoreAll.
    /// </summary>
    public void ChangedScoreToggleOne(bool isOn)
    {

        if (togScoreAll == null)
        {
            return;
        }

        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        //一つでもONにされたら
        if (isOn)
        {
            bool anyFalseFlag = true;
            for (int i = 0; i < togScoreMissions.Count; i++)
            {
                var toggle = togScoreMissions[i];
                if (toggle.gameObject.activeInHierarchy)
                {
                    anyFalseFlag &= toggle.isOn;
                }
            }
            if (anyFalseFlag)
            {
                togScoreAll.isOn = true;
            }
        }
        else
        {
            bool anyFalseFlag = true;
            for (int i = 0; i < togScoreMissions.Count; i++)
            {
                var toggle = togScoreMissions[i];
                if (toggle.gameObject.activeInHierarchy)
                {
                    anyFalseFlag &= !toggle.isOn;
                }
            }
            if (anyFalseFlag)
            {
                togScoreAll.isOn = false;
            }

        }
    }


    //決定ボタン
    public override void OnDecideButton()
    {
        // Without a callback, nothing is written back and the modal just hides.
        if (sortAction != null)
        {
            sortFilterStruct.sortId = selectSort.sortId;

            // Groups whose toggle is off are saved as the hidden ID list that GroupFilterInit
            // reads.
            List<int> nonGroup = new List<int>();
            foreach (var flt in groupFilter)
            {
                if (!flt.Value.isOn)
                {
                    nonGroup.Add(flt.Key);
                }
            }
            sortFilterStruct.groupIds = nonGroup;
            sortFilterStruct.groupComposition = GroupCompositioinFilterSetting();
            //未開放楽曲表示ボタン
            if (togDispUnReleased != null)
            {
                sortFilterStruct.dispUnOpend = togDispUnReleased.isOn;
            }

            // Every score toggle is saved on or off, keyed by difficulty i + 1, whether or not it
            // is active in the hierarchy.
            Dictionary<AppDefine.LIVE_DIFFICULTY, bool> scoreMissionData = new Dictionary<AppDefine.LIVE_DIFFICULTY, bool>();
            for (int i = 0; i < togScoreMissions.Count; i++)
            {
                AppDefine.LIVE_DIFFICULTY dif = (AppDefine.LIVE_DIFFICULTY)(i + 1);
                scoreMissionData.Add(dif, togScoreMissions[i].isOn);
            }

            sortFilterStruct.onlyScoreMissionUnclear = scoreMissionData;

            // The same variable is reused for the chain toggles, which are saved as
            // onlyComboMissionUnclear.
            scoreMissionData = new Dictionary<AppDefine.LIVE_DIFFICULTY, bool>();
            for (int i = 0; i < togChainMissions.Count; i++)
            {
                AppDefine.LIVE_DIFFICULTY dif = (AppDefine.LIVE_DIFFICULTY)(i + 1);
                scoreMissionData.Add(dif, togChainMissions[i].isOn);
            }
            sortFilterStruct.onlyComboMissionUnclear = scoreMissionData;

            sortAction(sortFilterStruct);
        }
        HideModal();
    }

    //キャンセルボタン
    public override void OnCancelButton()
    {
        HideModal();
    }

    /// <summary>
    /// A button left unassigned is skipped.
    /// </summary>
    private void ChangeButtonState(bool isDefault)
    {
        //処理分け
        if (defaultButton != null)
        {
            defaultButton.gameObject.SetActive(isDefault);
        }

        if (allClearButton != null)
        {
            allClearButton.gameObject.SetActive(!isDefault);
        }
    }
    /// <summary>
    /// Resets the held struct and redraws the toggles from it: all three composition bits (7), no
    /// hidden groups, unreleased songs shown and mission flags false. Only mission keys already
    /// present for the current mode's difficulties are cleared. Absent keys stay absent, which
    /// still reads as off.
    /// </summary>
    private void OnPushDefaultButton()
    {
        //初期化処理
        //グループフィルタ初期化処理
        sortFilterStruct.groupComposition = 1 + 2 + 4 ;

        //非表示キャラ一覧の初期化
        if(sortFilterStruct.groupIds != null)
        {
            // Clearing in place means a null list stays null, which GroupFilterInit also treats as
            // no hidden groups.
            sortFilterStruct.groupIds.Clear();
        }

        //スコアミッションとコンボミッションの初期化
        if (sortFilterStruct.onlyScoreMissionUnclear == null)
        {
            sortFilterStruct.onlyScoreMissionUnclear = new Dictionary<AppDefine.LIVE_DIFFICULTY, bool>();
        }

        if(sortFilterStruct.onlyComboMissionUnclear == null)
        {
            sortFilterStruct.onlyComboMissionUnclear = new Dictionary<AppDefine.LIVE_DIFFICULTY, bool>();
        }

        List<AppDefine.LIVE_DIFFICULTY> checkList = isCarnivalMode ? AppDefine.CARNIVAL_DIFFICULT_LIST : AppDefine.NORMAL_DIFFICULT_LIST;

        foreach (var diff in checkList)
        {
            if (sortFilterStruct.onlyScoreMissionUnclear.ContainsKey(diff))
            {
                sortFilterStruct.onlyScoreMissionUnclear[diff] = false;
            }

            if (sortFilterStruct.onlyComboMissionUnclear.ContainsKey(diff))
            {
                sortFilterStruct.onlyComboMissionUnclear[diff] = false;
            }
        }
        //未開放楽曲表示ボタンの初期化
        sortFilterStruct.dispUnOpend = true;

        
        
        
        GroupFilterInit(sortFilterStruct.groupIds);
        DispUnReleasedFilterInit(sortFilterStruct.dispUnOpend);

        GroupCompositioinFilterInit(sortFilterStruct.groupComposition);
        MissionUnClearFilterInit(sortFilterStruct.onlyScoreMissionUnclear, sortFilterStruct.onlyComboMissionUnclear);
        // After a reset the all-clear button is shown instead of default.
        ChangeButtonState(false);
    }

    /// <summary>
    /// Turns off each active toggle in togAllList, which includes the group toggles but not the
    /// mission toggles, then shows the default button.
    /// </summary>
    private void OnPushAllClear()
    {
        foreach(var toggle in togAllList)
        {
            if(toggle != null && toggle.gameObject.activeInHierarchy)
            {
                toggle.isOn = false;
            }
        }

        ChangeButtonState(true);
        
    }
    #endregion
}
