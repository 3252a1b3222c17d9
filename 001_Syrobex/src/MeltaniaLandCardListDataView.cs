/*
 * Builds the scrolling card list for the MeltaniaLand screens by overriding list creation, per-row
 * setup and the card-info toggle of TalentListDataView. CreateUserCardList picks the cards, and
 * InitData then creates the rows and calls MemberSelectListView for each one. OnCardInfoChange
 * flips the shared isSpecificView flag and reapplies it to the rows currently shown.
 * MemberSelectListView reads the same flag, so rows set up later match.
 */
using System;
using UnityEngine;

public class MeltaniaLandCardListDataView : TalentListDataView
{
    /// <summary>
    /// Shared display toggle that starts false and is changed only by OnCardInfoChange.
    /// </summary>
    private bool isSpecificView;

    protected override void CreateUserCardList(System.Collections.Generic.List<UserCardData> userCardList)
    {
        System.Collections.Generic.List<UserCardData> cardList = new System.Collections.Generic.List<UserCardData>();

        // In HOME_OPTION and UNIT_CHANGE, a new list puts the priority cards ahead of the passed
        // cards; every other state uses the passed list itself.
        if (AppDefine.CARD_PAGE_STATE.HOME_OPTION == pageState || AppDefine.CARD_PAGE_STATE.UNIT_CHANGE == pageState)
        {
            cardList.AddRange(priorityUserCardList);
            cardList.AddRange(userCardList);
        }
        else
        {
            cardList = userCardList;
        }

        if (dataViewList.scrollRect != null && dataViewList.scrollRect.content != null)
        {
            // Resets the horizontal scroll to defaultListPosX before rebuilding, so a new list
            // does not open at the old offset.
            dataViewList.scrollRect.content.SetAnchorPositionX(defaultListPosX);
        }
    
        dataViewList.InitData<UserCardData>(cardList, "Prefabs/MeltaniaLand/Parts/MeltaniaLandUnitCardDataView", MemberSelectListView);
        // The no-data image shows only when the final list, priority cards included, is empty.
        gmoNoDataImage.SafeActive(0 == cardList.Count);
    }

    protected override void MemberSelectListView(PrefabBehaviour prefabComponent, object data)
    {
        UserCardData userCardData = data as UserCardData;
        MeltaniaLandUnitCardDataView cardDataView = prefabComponent as MeltaniaLandUnitCardDataView;
        // These defaults stay in place when the sort type has no entry in CARD_DISP_SORT_PATTERN,
        // or when the page is not UNIT_CHANGE.
        AppDefine.CARD_DISP_PATTERN dispPattern = AppDefine.CARD_DISP_PATTERN.BASE;
        AppDefine.ICON_DISP_PATTERN iconPattern = AppDefine.ICON_DISP_PATTERN.NONE;

        // 表示パターン
        if (AppDefine.CARD_DISP_SORT_PATTERN.ContainsKey(saveSortType))
        {
            dispPattern = AppDefine.CARD_DISP_SORT_PATTERN[saveSortType];
        }

        // めとりリスト
        switch (pageState)
        {
            case AppDefine.CARD_PAGE_STATE.HOME_OPTION:
            case AppDefine.CARD_PAGE_STATE.CARD_LIST:
                cardDataView.SetData(userCardData, tapCardAction, longTapCardAction, dispPattern, true);
                cardDataView.ChangeCardInfo(isSpecificView);
                break;

            case AppDefine.CARD_PAGE_STATE.MELTANIA_BOARD:
                cardDataView.SetData(userCardData, tapCardAction, longTapCardAction, dispPattern, true);
                cardDataView.ChangeCardInfo(isSpecificView);
                break;

            // Unit-change rows also get a set-state icon; page states the switch does not list get
            // no SetData call here but still reach ViewWillApper.
            case AppDefine.CARD_PAGE_STATE.UNIT_CHANGE:
                if (userUnitData == null)
                {
                    // An empty unit with an empty position map makes the loop below run zero
                    // times, so every card keeps the NONE icon.
                    userUnitData = new UserUnitData();
                    userUnitData.positionData = new System.Collections.Generic.Dictionary<int, UserUnitPositionData>();
                }

                // 該当カードがセットポジションにセットされているか
                foreach (UserUnitPositionData positionData in userUnitData.positionData.Values)
                {
                    if (positionData.cardId == userCardData.cardId)
                    {
                        // A card found at UNIT_CENTER_LEFT or UNIT_CENTER_RIGHT gets CENTER_SET
                        // and a card at any other position gets SET; the loop stops at the first
                        // matching position.
                        if (positionData.positionNo == AppDefine.UNIT_CENTER_LEFT
                            || positionData.positionNo == AppDefine.UNIT_CENTER_RIGHT)
                        {
                            iconPattern = AppDefine.ICON_DISP_PATTERN.CENTER_SET;
                        }
                        else
                        {
                            iconPattern = AppDefine.ICON_DISP_PATTERN.SET;
                        }

                        break;
                    }
                }
             
                cardDataView.SetData(userCardData, tapCardAction, longTapCardAction, dispPattern, true);
                cardDataView.SetIcon(iconPattern, true);

                // Runs after the set icon, so for the card that matches posData the RELEACE icon
                // call comes last.
                if (posData.cardId == userCardData.cardId)
                {
                    cardDataView.SetIcon(AppDefine.ICON_DISP_PATTERN.RELEACE, true);
                }
                cardDataView.ChangeCardInfo(isSpecificView);

                break;
        }

        // New時アニメ
        if (null != cardListNewAnim)
        {
            // A new card registers its badge transform with cardListNewAnim only when that
            // animator exists.
            if (userCardData.isNew)
            {
                cardListNewAnim.ListAdd(cardDataView.GetNewTransform());
            }
        }

        cardDataView.ViewWillApper();
    }

    protected override void OnCardInfoChange()
    {
        // Only active rows are updated here; any row set up later picks up the flag through
        // MemberSelectListView.
        isSpecificView = !isSpecificView;
        foreach (PrefabBehaviour prefabBehaviour in dataViewList.GetActiveObjects())
        {
            MeltaniaLandUnitCardDataView cardDataView = prefabBehaviour as MeltaniaLandUnitCardDataView;
            cardDataView.ChangeCardInfo(isSpecificView);
        }
    }
}
