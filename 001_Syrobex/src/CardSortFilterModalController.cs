/*
 * Lets the user edit a card sort and filter state and hands the result to a callback. SetData
 * copies the caller's AppDefine.SortFilter.Card into a private working struct, keeps the callback,
 * builds one group toggle per master filter entry and runs the event check. ViewActionInstantiate
 * then pushes that struct onto the UI: the all/owned card buttons, the sort button, the
 * attribute/rarity bit mask, the group toggles and one loaded character toggle per character whose
 * main group has a toggle. OnDecideButton reads every toggle back into the struct, calls the
 * callback and hides the modal. SetData has to run before ViewActionInstantiate, which reads the
 * struct and groupFilter that SetData fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CardSortFilterModalController : SortFilterModalControllerBase
{
    [Header("グループ関連")]
    [SerializeField, DisplayName("グループボタン")]
    public GameObject groupToggle;
    [SerializeField, DisplayName("グループの親")]
    public Transform rootGroupList;
    [SerializeField, DisplayName("CharaView親")]
    private Transform gmoCharaViewParent;
    [SerializeField, DisplayName("eventGroupDataView親")]
    private Transform trnEventGroupViewParent;
    [SerializeField, DisplayName("eventGroup")]
    private GameObject gmoEventGroup;
    [SerializeField, DisplayName("attractionGroup")]
    private GameObject gmoAttractionGroup;
    [SerializeField, DisplayName("全てのカード表示ボタン")]
    public ButtonComponent btnAllCard;
    [SerializeField, DisplayName("所持しているカード表示ボタン")]
    public ButtonComponent btnGetCard;

    [Header("フィルターグループ")]
    [SerializeField]
    Toggle togAllCard;
    [SerializeField]
    Toggle togGetCard;
    [SerializeField]
    Toggle togLove;
    [SerializeField]
    Toggle togPower;
    [SerializeField]
    Toggle togCool;
    [SerializeField]
    Toggle togRare1;
    [SerializeField]
    Toggle togRare2;
    [SerializeField]
    Toggle togRare3;
    [SerializeField]
    Toggle togRare4;
    [SerializeField]
    Toggle togArousal;
    [SerializeField]
    Toggle togRare4Sr;
    [SerializeField]
    Toggle togAttractionRunGame;

    /// <summary>
    /// Stays null until ViewActionInstantiate. It is filled from the prefab Load callbacks, one
    /// entry per loaded character view.
    /// </summary>
    List<CharaToggleDataView> charaToggleList;
    Dictionary<int, MstTalentSortFilterData> groupFilterData = new Dictionary<int, MstTalentSortFilterData>();
    /// <summary>
    /// Keyed by group id, and filled only by CreateGroupList. When etcFlg is set, key 0 also gets a
    /// toggle.
    /// </summary>
    protected Dictionary<int, CharaGroupDataView> groupFilter = new Dictionary<int, CharaGroupDataView>();
    List<EventToggleDataView> eventSpecToggleList = new List<EventToggleDataView>();

    Action<AppDefine.SortFilter.Card> sortAction;
    /// <summary>
    /// SetData copies it field by field, but the list and dictionary fields still point at the
    /// caller's objects. OnDecideButton replaces them with new ones.
    /// </summary>
    AppDefine.SortFilter.Card sortFilterStruct = new AppDefine.SortFilter.Card();

    //--------------------------------------------------------------------------------
    public void ButtonSetting(AppDefine.CARD_SORT[] sorts, CardFilterGroup.Element[] filters)
    {
        // Each sort button's State becomes true only if its id is in sorts. An empty or null array
        // hides the header and sets every button false.
        if (sorts != null && sorts.Length > 0)
        {
            this.gmoSortHeader.SafeActive(true);
            var sortHash = new HashSet<AppDefine.CARD_SORT>(sorts);
            foreach (CardSortButton sortElem in this.arraySortButton)
            {
                sortElem.State = sortHash.Contains(sortElem.cardSortId) ? true : false;
            }
        }
        else
        {
            this.gmoSortHeader.SafeActive(false);
            foreach (CardSortButton sortElem in this.arraySortButton)
            {
                sortElem.State = false;
            }
        }

        // A null filters array is treated as an empty set, so the Gallery check below can still
        // call Contains.
        var filterHash = new HashSet<CardFilterGroup.Element>(filters ?? new CardFilterGroup.Element[0]);
        if (filters != null && filters.Length > 0)
        {
            this.gmoFilterHeader.SafeActive(true);
            foreach (CardFilterGroup filterElem in this.arrayFilterGroup)
            {
                filterElem.State = filterHash.Contains(filterElem.GroupElement) ? true : false;
            }
        }
        else
        {
            // Unlike the sort buttons, the filter groups' State is left as it was when no filters
            // are given.
            this.gmoFilterHeader.SafeActive(false);
        }

        // The all-select button is hidden only when Gallery is the one and only filter. In every
        // other case its active state is left unchanged.
        if (filters != null && filters.Length == 1 && filterHash.Contains(CardFilterGroup.Element.Gallery))
        {
            this.btnAllSelect.SafeActive(false);
        }
    }

    public void SetData(AppDefine.SortFilter.Card workFilterStruct, Action<AppDefine.SortFilter.Card> action, int filterId, bool etcFlg = false, bool isMeltaniaLand = false)
    {
        this.sortFilterStruct.sortId = workFilterStruct.sortId;
        this.sortFilterStruct.attrRare = workFilterStruct.attrRare;
        this.sortFilterStruct.group = workFilterStruct.group;
        this.sortFilterStruct.charaList = workFilterStruct.charaList;
        this.sortFilterStruct.isAllCard = workFilterStruct.isAllCard;
        this.sortFilterStruct.dicEventSpec = workFilterStruct.dicEventSpec;
        this.sortFilterStruct.isAttraction = workFilterStruct.isAttraction;
        this.sortAction = action;
        // The attraction group is visible only when isMeltaniaLand is true.
        this.gmoAttractionGroup.SafeActive(isMeltaniaLand);
        CreateGroupList(this.sortFilterStruct.group, filterId, etcFlg);
        CreateEventFilter();
    }

    protected override void ViewActionInstantiate()
    {
        if (this.btnAllCard != null)
        {
            this.btnAllCard.BtnInit(OnAllCardButton);
        }
        if (this.btnGetCard != null)
        {
            this.btnGetCard.BtnInit(OnGetCardButton);
        }
        this.btnAllSelect.BtnInit(AllSelectButtonAction);

        // 511 is 1+2+…+256, so all nine attribute/rarity bits are set. Together with no excluded
        // groups and no excluded characters, nothing is filtered out, so isAllSelectFilter is
        // false.
        if (sortFilterStruct.attrRare == 511 && ((sortFilterStruct.group == null || sortFilterStruct.group.Count == 0) && (sortFilterStruct.charaList == null || sortFilterStruct.charaList.Count == 0)))
        {
            isAllSelectFilter = false;
        }
        else
        {
            isAllSelectFilter = true;
        }
        SettingAllSelectButton(isAllSelectFilter);
        if (sortFilterStruct.isAllCard == true)
        {
            OnAllCardButton();
        }
        else
        {
            OnGetCardButton();
        }
        this.SortButtonInit(sortFilterStruct.sortId);
        this.AttriRareFilterInit(sortFilterStruct.attrRare);
        this.GroupFilterInit(sortFilterStruct.group);

        // Keeps only characters whose mainGroupId has a group toggle. If SetData never ran,
        // groupFilter is empty and no character toggles are created.
        List<MstCharaData> localCharaList = new List<MstCharaData>();
        charaToggleList = new List<CharaToggleDataView>();
        foreach (MstCharaData data in Cache.mst.chara.Values)
        {
            if (groupFilter.ContainsKey(data.mainGroupId) == true)
            {
                localCharaList.Add(data);
            }
        }
        // Sorts ascending by orderNo. The subtraction comparator gives a negative result when a
        // comes first.
        localCharaList.Sort((a, b) => { return a.orderNo - b.orderNo; });

        foreach (var charaData in localCharaList)
        {
            PrefabBehaviour.Load<CharaToggleDataView>("Prefabs/Common/Parts/CharaToggleDataView", gmoCharaViewParent, (charaView) =>
            {
                charaView.InitDataView(charaData);
                charaView.ViewWillApper(null);

                // charaList holds excluded character ids. With no list, every character starts
                // checked; otherwise a listed id starts unchecked.
                if (sortFilterStruct.charaList == null || sortFilterStruct.charaList.Count == 0)
                {
                    charaView.ToggleCheck(true);
                }
                else
                {
                    charaView.ToggleCheck(!sortFilterStruct.charaList.Contains(charaData.charaId));
                }

                charaToggleList.Add(charaView);
            });
        }
        togAttractionRunGame.isOn = sortFilterStruct.isAttraction;
        // The base call comes last, after every toggle already reflects sortFilterStruct.
        base.ViewActionInstantiate();
    }

    void OnAllCardButton()
    {
        this.togAllCard.isOn = true;
        this.togGetCard.isOn = false;
        // Sets the toggles, the struct flag and both button states together, so they never
        // disagree. OnGetCardButton mirrors this.
        this.sortFilterStruct.isAllCard = true;
        this.btnAllCard.State = true;
        this.btnGetCard.State = false;
    }

    void OnGetCardButton()
    {
        this.togAllCard.isOn = false;
        this.togGetCard.isOn = true;
        this.sortFilterStruct.isAllCard = false;
        this.btnAllCard.State = false;
        this.btnGetCard.State = true;
    }

    /// <summary>
    /// This is a coroutine, so it only runs when passed to StartCoroutine. After 0.1 seconds it
    /// re-syncs the character toggles from the group toggles.
    /// </summary>
    IEnumerator listRemake()
    {
        yield return new WaitForSeconds(0.1f);
        ChangedGroupFilter();
    }

    /// <summary>
    /// Each character toggle is first cleared and then checked only if its group's toggle exists
    /// and is on. This overwrites any individual character choices.
    /// </summary>
    protected void ChangedGroupFilter()
    {
        if (charaToggleList != null)
        {
            foreach (CharaToggleDataView view in charaToggleList)
            {
                int groupId = view.groupId;
                view.ToggleCheck(false);

                if (this.groupFilter.ContainsKey(groupId) && this.groupFilter[groupId].isOn)
                {
                    view.ToggleCheck(true);
                }
            }
        }
    }

    protected void CreateGroupList(List<int> group, int filterId,bool etcFlg = false)
    {
        if (rootGroupList != null)
        {
            // Replaces groupFilterData with the master list for filterId. With etcFlg, key 0 is
            // added with null data so an extra group toggle gets built.
            groupFilterData = Cache.mst.GetTalentSortFilterList(filterId);

            if (etcFlg)
            {
                groupFilterData.Add(0, null);
            }

            foreach (var data in groupFilterData)
            {
                GameObject go = Syrobex.ObjectManager.Instantiate(groupToggle, rootGroupList);
                CharaGroupDataView sortCharaToggleButtonView = go.GetComponent<CharaGroupDataView>();
                if (null != sortCharaToggleButtonView)
                {
                    // Starts on when group is null or empty, otherwise only when group lists this
                    // id. GroupFilterInit later resets these values from sortFilterStruct.group.
                    bool isOn = group == null || group.Count == 0 ? true : group.Contains(data.Key);
                    sortCharaToggleButtonView.SetData(Cache.mst.GetCharaGroup(data.Key), isOn, ChangedGroupFilter);
                    this.groupFilter.Add(data.Key, sortCharaToggleButtonView);
                    // The toggle is also added to togAllList alongside the base class's toggles.
                    this.togAllList.Add(sortCharaToggleButtonView.toggle);
                }
            }
        }
    }

    /// <summary>
    /// groupList holds excluded group ids: listed groups are turned off, others on. A null list
    /// turns every group on.
    /// </summary>
    protected void GroupFilterInit(List<int> groupList)
    {
        // Looks each view up again by its own groupId. A view whose groupId differs from its
        // dictionary key is skipped.
        foreach (var data in groupFilter.Values)
        {
            int groupId = data.groupId;
            if (this.groupFilter.ContainsKey(groupId))
            {
                if (groupList == null || !groupList.Contains(groupId))
                {
                    this.groupFilter[groupId].isOn = true;
                }
                else
                {
                    this.groupFilter[groupId].isOn = false;
                }
            }
        }
    }

    protected void AllClearEventSpecFilter(){
        if(this.eventSpecToggleList == null){
            return;
        }

        foreach (EventToggleDataView view in this.eventSpecToggleList)
        {
            // Each event toggle is passed null.
            view.ToggleCheck(null);
        }
    }
    protected void AllClearAttractionSpecFilter()
    {
        togAttractionRunGame.isOn = false;
    }

    /// <summary>
    /// Each of the nine bits drives one toggle. For example, 9 = 1 + 8 turns on togLove and
    /// togRare1 and turns the other seven off.
    /// </summary>
    void AttriRareFilterInit(int localBit)
    {
        int filterBit = 0;

        filterBit = 1 & localBit; // 愛
        this.togLove.isOn = filterBit == 1 ? true : false;

        filterBit = 2 & localBit; // ポ
        this.togPower.isOn = filterBit == 2 ? true : false;

        filterBit = 4 & localBit; // クール
        this.togCool.isOn = filterBit == 4 ? true : false;

        filterBit = 8 & localBit; // R
        this.togRare1.isOn = filterBit == 8 ? true : false;

        filterBit = 16 & localBit; // SR
        this.togRare2.isOn = filterBit == 16 ? true : false;

        filterBit = 32 & localBit; // SSR
        this.togRare3.isOn = filterBit == 32 ? true : false;

        filterBit = 64 & localBit; // UR
        this.togRare4.isOn = filterBit == 64 ? true : false;

        filterBit = 128 & localBit; // 極値
        this.togArousal.isOn = filterBit == 128 ? true : false;

        filterBit = 256 & localBit; // URS
        this.togRare4Sr.isOn = filterBit == 256 ? true : false;
    }

    /// <summary>
    /// The inverse of AttriRareFilterInit: each checked toggle adds its bit. For example, togPower
    /// and togRare3 checked gives 2 + 32 = 34.
    /// </summary>
    int AttriRareFilterSetting()
    {
        int localBit = 0;

        if (this.togLove.isOn == true) // 愛
        {
            localBit = localBit + 1;
        }
        if (this.togPower.isOn == true) // ポ
        {
            localBit = localBit + 2;
        }
        if (this.togCool.isOn == true) // クール
        {
            localBit = localBit + 4;
        }
        if (this.togRare1.isOn == true) // R
        {
            localBit = localBit + 8;
        }
        if (this.togRare2.isOn == true) // SR
        {
            localBit = localBit + 16;
        }
        if (this.togRare3.isOn == true) // SSR
        {
            localBit = localBit + 32;
        }
        if (this.togRare4.isOn == true) // UR
        {
            localBit = localBit + 64;
        }
        if (this.togArousal.isOn == true) // 極値
        {
            localBit = localBit + 128;
        }
        if (this.togRare4Sr.isOn == true) // URS
        {
            localBit = localBit + 256;
        }

        return localBit;
    }

    public override void OnDecideButton()
    {
        List<int> charaFilter = new List<int>();
        // Unchecked characters become the exclusion list, using the same meaning that
        // ViewActionInstantiate reads from charaList.
        foreach (CharaToggleDataView view in charaToggleList)
        {
            if (view.togChara.isOn == false)
            {
                charaFilter.Add(view.chara.charaId);
            }
        }

        // This local list shadows the groupFilter field, which is reached through
        // this.groupFilter. Groups whose toggle is off are collected as excluded ids.
        List<int> groupFilter = new List<int>();
        foreach (var data in this.groupFilter)
        {
            if (data.Value.isOn == false)
            {
                groupFilter.Add(data.Key);
            }
        }

        // Checked event toggles are grouped by event. For example, toggles (event 5, boost 2), (5,
        // 3) and (7, 1) give {5: [2, 3], 7: [1]}.
        IDictionary<int, List<int>> dicEventSpecId = new Dictionary<int, List<int>>();
        foreach (var view in eventSpecToggleList)
        {
            if (view.isOn == true)
            {
                if (dicEventSpecId.ContainsKey(view.eventId))
                {
                    dicEventSpecId[view.eventId].Add(view.boostNum);
                }
                else
                {
                    List<int> workList = new List<int>();
                    workList.Add(view.boostNum);
                    dicEventSpecId.Add(view.eventId, workList);
                }
            }
        }

        bool isAttraction = false;
        if (togAttractionRunGame.isOn == true)
        {
            isAttraction = true;
        }

        // Despite the name, this holds the attribute/rarity bit mask, not a filter id.
        int filterId = AttriRareFilterSetting();

        // Without a callback, nothing is written into sortFilterStruct, but the modal still hides.
        if (this.sortAction != null)
        {
            // With no selected sort button, sortId falls back to 0.
            sortFilterStruct.sortId = this.selectSort != null ? this.selectSort.sortId : 0;
            sortFilterStruct.attrRare = filterId;
            sortFilterStruct.charaList = charaFilter;
            sortFilterStruct.group = groupFilter;
            sortFilterStruct.dicEventSpec = dicEventSpecId;
            sortFilterStruct.isAttraction = isAttraction;
            this.sortAction(sortFilterStruct);
        }
        HideModal();
    }

    public override void OnCancelButton()
    {
        HideModal();
    }

    /// <summary>
    /// After the base all-select step, the character toggles are re-synced to the group toggles,
    /// all event toggles are cleared and the attraction toggle is turned off.
    /// </summary>
    protected override void SetAllSelectButton(bool isSelect)
    {
        base.SetAllSelectButton(isSelect);
        ChangedGroupFilter();
        AllClearEventSpecFilter();
        AllClearAttractionSpecFilter();
    }

    /// <summary>
    /// Loads the started events in ascending orderNo and hides the event group when there is at
    /// least one. When the list is empty, the group's active state is left unchanged.
    /// </summary>
    void CreateEventFilter()
    {
        List<MstEventData> resultData = new List<MstEventData>();
        resultData = Cache.mst.GetStartEventList(AppDefine.EVENT_TYPE.NONE);
        resultData.Sort((a, b) => { return a.orderNo - b.orderNo; });
        if (resultData.Count > 0)
        {
            gmoEventGroup.SafeActive(false);
        }
    }

    /// <summary>
    /// Loads one event filter view and gives it this event's boost list from eventSpec, or null
    /// when the event is absent. Its non-null toggles are added to eventSpecToggleList, which
    /// OnDecideButton and AllClearEventSpecFilter read.
    /// </summary>
    void CreateEventToggleGroup(MstEventData eventdata, IDictionary<int, List<int>> eventSpec = null)
    {
        PrefabBehaviour.Load<EventFilterGoupDataView>("Prefabs/Talent/Parts/EventFilterGoupDataView", trnEventGroupViewParent, (dataView) =>
        {
            List<int> boostList = (eventSpec != null && eventSpec.ContainsKey(eventdata.eventId)) ? eventSpec[eventdata.eventId] : null;
            dataView.SetData(eventdata, boostList);
            if (dataView.eventToggleDataList.Count > 0)
            {
                foreach (var eventToggle in dataView.eventToggleDataList)
                {
                    if (null != eventToggle)
                    {
                        this.eventSpecToggleList.Add(eventToggle);
                    }
                }
            }
            dataView.ViewWillApper(null);
        });
    }
}
