/*
 * Lists the rewards of a panel-mission group as exchangeable cards, with filter and sort settings
 * that persist in AppKvsManager.user. The group arrives as the panel argument on first display,
 * and instantiation builds the list. FilterUpdate rebuilds the list from the master reward data,
 * dropping cards by character, group and attribute bitmask. ResetList then sorts it and reloads
 * the scroll view. The sort modal and the order button both end in ResetList, and the comparator
 * reads the sort type from storage, so stored settings must be written before each re-sort.
 * Tapping a row opens the exchange detail page with that reward.
 */
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

using System;
using System.Collections.Generic;

public class MissionExchangeListPanelController : PanelController
{
    #region inspector
    [SerializeField]
    DataViewListScrollComponent scroll;

    [SerializeField]
    ButtonComponent btnSortFilterButton;
    [SerializeField]
    ButtonComponent btnOrderChangeButton;
    [SerializeField]
    Text txtSort;
    [SerializeField]
    GameObject objAscDescArrow;

    /// <summary>
    /// Setting this also rotates the order arrow about Z, 180 degrees for ascending and 0 for
    /// descending; the value is stored even when no arrow is assigned.
    /// </summary>
    bool IsAscOrder {
        get { return isAscOrder; }
        set
        {
            if (objAscDescArrow != null) {
                objAscDescArrow.transform.rotation = value ? Quaternion.Euler(0f, 0f, 180f) : Quaternion.Euler(0f, 0f, 0f);
            }
            isAscOrder = value;
        }
    }

    MstPanelMissionGroupData missionGroupData;

    /// <summary>
    /// The list handed to the scroll view. FilterUpdate clears and refills it in place, so
    /// CreateList must create it before any filter update runs.
    /// </summary>
    List<MstPanelMissionCompleteRewardData> rewardDatas;

    /// <summary>
    /// Sort keys and filter sections offered in the sort/filter modal, built once in Awake.
    /// </summary>
    List<AppDefine.CARD_SORT> sortList;
    List<CardFilterGroup.Element> filterList;

    /// <summary>
    /// Working copy of the filter settings, rebuilt from storage in Awake and each time the modal
    /// opens, and handed to the modal to edit.
    /// </summary>
    AppDefine.SortFilter.Card workFilterStruct;
    #endregion

    bool isAscOrder = false;

    #region MonoBehaviour
    void Awake() {
        // ソートリストの生成
        sortList = new List<AppDefine.CARD_SORT>() {
            AppDefine.CARD_SORT.CHARA_NO,
            AppDefine.CARD_SORT.LOVE,
            AppDefine.CARD_SORT.POWER,
            AppDefine.CARD_SORT.COOL,
            AppDefine.CARD_SORT.ALL_STATE
        };
        // フィルタリストの生成
        filterList = new List<CardFilterGroup.Element>() {
            CardFilterGroup.Element.Attribute,
            CardFilterGroup.Element.Chara,
            CardFilterGroup.Element.Group,
            CardFilterGroup.Element.None
        };

        // Restores the saved attribute bitmask, sort type, group filter and character filter, so
        // the first list build uses them.
        workFilterStruct = new AppDefine.SortFilter.Card();
        workFilterStruct.attrRare = AppKvsManager.user.PanelMissionSelectListFilterAttriRareBit;
        workFilterStruct.sortId = AppKvsManager.user.PanelMissionSelectListSortType;
        workFilterStruct.group = AppKvsManager.user.MissionTradeGroupFilter;
        workFilterStruct.charaList = AppKvsManager.user.MissionTradeCharaFilter;

        // Assigned through the property so the arrow matches the saved order from the start.
        IsAscOrder = AppKvsManager.user.PanelMissionSelectListSortOrder;
        txtSort.SetLabel(AppUtility.GetSortString(AppKvsManager.user.PanelMissionSelectListSortType));

        // ボタンの初期化
        btnSortFilterButton.SetBtnInit(CreateSortFilterModal);
        btnOrderChangeButton.SetBtnInit(OnAscOrderButton);
    }
    #endregion

    #region protected
    protected override void ViewActionPrep()
    {
        // The argument is read only on first display, so a later re-show keeps the group already
        // held.
        if( displayed == false ){
            missionGroupData = this.GetArgument<MstPanelMissionGroupData>();
        }
        ViewPreped();
    }

    protected override void ViewActionInstantiate()
    {
        // The list is built before the base instantiate step runs.
        CreateList();
        base.ViewActionInstantiate();
    }
    #endregion

    #region リスト作成
    void CreateList(){
        // Copies the master rewards into a new list; FilterUpdate then clears and refills it with
        // the filtered subset, so this copy only ensures the list is non-null.
        rewardDatas = new List<MstPanelMissionCompleteRewardData>(Cache.mst.GetPanelMissionCompleteRewardData(missionGroupData.panelMissionCompleteRewardId));

        FilterUpdate(workFilterStruct);
    }

    void ResetList(){
        // Sorting lives here rather than in FilterUpdate, so the order button can re-sort without
        // filtering again.
        rewardDatas.Sort(SortCharaList);

        //スクロール位置を初期位置に戻す。
        scroll.ResetData();
        // Each row is built from this prefab and filled by InitExchangeItemDataView; ReLayout then
        // places the rows.
        scroll.InitData(rewardDatas, "Prefabs/Other/Parts/MissionExchangeCardListView", InitExchangeItemDataView);
        scroll.ReLayout();
    }

    void InitExchangeItemDataView(PrefabBehaviour prefabComponent, object data)
    {
        // Rows come from rewardDatas, so the data is a reward and the prefab carries a
        // MissionExchangeListDataView.
        var prefData = data as MstPanelMissionCompleteRewardData;
        var itemView = prefabComponent as MissionExchangeListDataView;
        itemView.SetData(prefData, OnExchangeListButton);

        itemView.ViewWillApper(null);
    }
    #endregion

    #region ボタン
    void OnExchangeListButton(MstPanelMissionCompleteRewardData data){
        // The tapped reward becomes the detail page's argument.
        PageManager.AddOpen("MISSION_EXCHANGE_DETAIL", true, data);
    }
    #endregion

    #region フィルタ
    void CreateSortFilterModal()
    {

        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/SortFilterModal"), true, display =>
        {
            var actionDisplay = display as CardSortFilterModalController;
            if (null != actionDisplay)
            {

                actionDisplay.ButtonSetting(sortList.ToArray(), filterList.ToArray());
                // Rebuilt from storage on every open, so the modal starts from the last settings
                // FilterUpdate saved.
                workFilterStruct = new AppDefine.SortFilter.Card();
                workFilterStruct.attrRare = AppKvsManager.user.PanelMissionSelectListFilterAttriRareBit;
                workFilterStruct.sortId = AppKvsManager.user.PanelMissionSelectListSortType;
                workFilterStruct.group = AppKvsManager.user.MissionTradeGroupFilter;
                workFilterStruct.charaList = AppKvsManager.user.MissionTradeCharaFilter;

                // FilterUpdate is the callback the modal uses to apply the chosen settings.
                actionDisplay.SetData(workFilterStruct, FilterUpdate, 1, false, false);
            }
        });
    }

    /// <summary>フィルター情報を更新</summary>
    void FilterUpdate(AppDefine.SortFilter.Card cardStruct)
    {
        // フィルタ情報更新
        AppKvsManager.user.PanelMissionSelectListFilterAttriRareBit = cardStruct.attrRare;
        // Storage is written before ResetList because SortCharaList reads the sort type from
        // storage, not from cardStruct.
        AppKvsManager.user.PanelMissionSelectListSortType = cardStruct.sortId;
        AppKvsManager.user.MissionTradeCharaFilter = cardStruct.charaList;
        AppKvsManager.user.MissionTradeGroupFilter = cardStruct.group;

        // Rebuilds from the full master reward set each time, so a new filter never narrows an
        // already-filtered list.
        rewardDatas.Clear();
        foreach (var reward in Cache.mst.GetPanelMissionCompleteRewardData(missionGroupData.panelMissionCompleteRewardId)){
            MstCardData cardData = Cache.mst.GetCardData(reward.targetId);
            // A card is dropped if its character id is in charaList or its main group is in group;
            // it is kept only when its main attribute's bit is set in attrRare.
            if(cardStruct.charaList.Contains(cardData.charactorId)) continue;

            int mainAttributeFlag = 0;
            // Maps the card's main attribute to its filter bit. If attrRare holds that bit the
            // card can pass; if attrRare is 0, every card is dropped.
            mainAttributeFlag = (int)AppDefine.ATTRI_FILTER_NO[(AppDefine.ATTRIBUTE_NO)cardData.mainAttribute];

            if((cardStruct.attrRare & mainAttributeFlag) != 0){
                if(cardStruct.group.Contains(cardData.charaData.mainGroupId)) continue;
                if(cardStruct.charaList.Contains(cardData.charaData.charaId)) continue;
                rewardDatas.Add(reward);
            }
        }

        ResetList();

        //ソートの文字を更新
        txtSort.SetLabel(AppUtility.GetSortString(cardStruct.sortId));


    }

    public void OnAscOrderButton()
    {
        // Only the direction changes here, so the list is re-sorted but not filtered again.
        IsAscOrder = !IsAscOrder;

        AppKvsManager.user.PanelMissionSelectListSortOrder = IsAscOrder;
        ResetList();
    }
    #endregion

    #region ソート
    /// <summary>
    /// Comparator for List.Sort, where a negative result puts a first. The key comes from the
    /// stored sort type and the direction from IsAscOrder; a sort type not listed below returns 0
    /// for every pair.
    /// </summary>
    int SortCharaList(MstPanelMissionCompleteRewardData a, MstPanelMissionCompleteRewardData b)
    {

        var firstMst = Cache.mst.GetCardData(a.targetId);
        var secondMst = Cache.mst.GetCardData(b.targetId);

        var nowSort = (AppDefine.CARD_SORT)AppKvsManager.user.PanelMissionSelectListSortType;

        int num = 0;
        switch (nowSort)
        {

            case AppDefine.CARD_SORT.CHARA_NO: //キャラ通し番号選択時に第１ソートで使われる
                if (firstMst.charactorId == secondMst.charactorId)
                {
                    // For the same character, card order numbers are compared; otherwise the
                    // characters' order numbers are. For example, orders 3 and 5 give -2 (a first)
                    // in ascending order and +2 (b first) in descending order.
                    num = firstMst.orderNo - secondMst.orderNo;
                }
                else
                {
                    num = firstMst.charaData.orderNo - secondMst.charaData.orderNo;
                }
                if (!IsAscOrder)
                {
                    num *= -1;
                }
                break;
            case AppDefine.CARD_SORT.LOVE:
                if (IsAscOrder)
                {
                    // LOVE, POWER and COOL each compare one start stat, swapping the operands for
                    // descending order.
                    num = firstMst.startRedValue - secondMst.startRedValue;
                }
                else
                {
                    num = secondMst.startRedValue - firstMst.startRedValue;
                }
                break;
            case AppDefine.CARD_SORT.POWER:
                if (IsAscOrder)
                {
                    num = firstMst.startYellowValue - secondMst.startYellowValue;
                }
                else
                {
                    num = secondMst.startYellowValue - firstMst.startYellowValue;
                }
                break;
            case AppDefine.CARD_SORT.COOL:
                if (IsAscOrder)
                {
                    num = firstMst.startBlueValue - secondMst.startBlueValue;
                }
                else
                {
                    num = secondMst.startBlueValue - firstMst.startBlueValue;
                }
                break;
            case AppDefine.CARD_SORT.ALL_STATE:
                if (IsAscOrder)
                {
                    // Compares the totals of the three start stats. For example, 10+20+30=60
                    // against 50 gives 10 in ascending order, so a sorts after b.
                    num = firstMst.startRedValue + firstMst.startYellowValue + firstMst.startBlueValue - (secondMst.startRedValue + secondMst.startYellowValue + secondMst.startBlueValue);
                }
                else
                {
                    num = secondMst.startRedValue + secondMst.startYellowValue + secondMst.startBlueValue - (firstMst.startRedValue + firstMst.startYellowValue + firstMst.startBlueValue);
                }
                break;
        }

        return num;
    }
    #endregion
}
