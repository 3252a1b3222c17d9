/*
 * Shows one unit as a row of card views, one per parent object, and marks its center skill.
 * InitPruralDataView must be called first: on the first call with unit data it loads a card view
 * under each parent. It then fills every loaded view from the unit's position data, using an empty
 * placeholder where a position has no card. The other methods work on that list and the two arrow
 * images: toggling the center animation, showing or hiding an arrow tinted by the card's main
 * attribute, and refreshing card info for an event number.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnitDataView : PrefabBehaviour
{
    [SerializeField]
    [DisplayName("Unitアニメーション")]
    private Animator animUnitAnimation = null;

    [SerializeField]
    [DisplayName("右センタースキル矢印")]
    private Image imgCenterSkillRightArrow = null;

    [SerializeField]
    [DisplayName("左センタースキル矢印")]
    private Image imgCenterSkillLeftArrow = null;

    [SerializeField]
    [DisplayName("子要素のCardListDataView")]
    protected List<GameObject> unitCardDataViewParentList = new List<GameObject>();

    /// <summary>
    /// Filled by load callbacks in InitPruralDataView; index n shows position number n + 1.
    /// </summary>
    private List<CardListDataView> cardDataViewList = new List<CardListDataView>();

    /// <summary>
    /// Animator bool parameter names; ChangeCenterAnimation always sets the two to opposite values.
    /// </summary>
    private string strUnitCenterAnimationKey = "isCenter";
    private string strUnitNotCenterAnimationKey = "isNotCenter";

    private List<MstEventData> eventDataList = new List<MstEventData>();

    // ================================================================================

    public UserUnitData unitData { get; protected set; }

    // ================================================================================

    /// <summary>
    /// Unit所持情報の初期化
    /// </summary>
    public void InitPruralDataView(UserUnitData unitData, System.Action<UserUnitPositionData> cardSelectAction = null, System.Action<CardListDataView> cardDetailSelectAction = null, List<MstEventData> eventDataList = null, int eventNum = 1)
    {
        this.unitData = unitData;
        // A null list falls back to the cached start events for EVENT_TYPE.NONE.
        this.eventDataList = (eventDataList == null ? Cache.mst.GetStartEventList(AppDefine.EVENT_TYPE.NONE) : eventDataList);

        // Views are loaded only while the list is empty, so later calls reuse them and only
        // refresh their data.
        if (this.cardDataViewList.Count == 0 && null != this.unitData)
        {
            for (int i = 0; i < this.unitCardDataViewParentList.Count; ++i)
            {
                Load<CardListDataView>("Prefabs/Card/CardListView", this.unitCardDataViewParentList[i].transform, (CardListDataView cardDataView) =>
                {
                    cardDataView.ViewWillApper();
                    this.cardDataViewList.Add(cardDataView);
                });
            }
        }

        // Position numbers are 1-based: i runs 1..Count and view i - 1 shows position i. With
        // three views and positions 1 and 3 set, views 0 and 2 get those cards and view 1 a
        // placeholder.
        for (int i = 1; i < this.cardDataViewList.Count + 1; ++i)
        {
            var no = i - 1;
            // The search matches positionNo inside the values, but the found branch reads the
            // dictionary by key i, so each key and its positionNo must agree.
            if (SettedDataNoSerch(this.unitData.positionData, i) == false)
            {
                // The empty slot gets a placeholder built from the unit id and position number,
                // and no detail-select action.
                var nullPosData = new UserUnitPositionData(this.unitData.unitId, i, 0);
                this.cardDataViewList[no].InitUnitCardData(nullPosData, this.eventDataList, cardSelectAction, null, eventNum);
            }
            else
            {
                this.cardDataViewList[no].InitUnitCardData(this.unitData.positionData[i], this.eventDataList, cardSelectAction, cardDetailSelectAction, eventNum);
            }
            this.cardDataViewList[no].CardInfoChange(eventNum);
        }

        this.imgCenterSkillRightArrow.gameObject.SetActive(false);
        this.imgCenterSkillLeftArrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// 設定済みのデータを検索
    /// </summary>
    protected bool SettedDataNoSerch(IDictionary<int, UserUnitPositionData> userUnitPosDataDict, int checkNo)
    {
        // A null dictionary counts as no match; otherwise every entry is scanned until one
        // matches.
        if(userUnitPosDataDict != null)
        {
            foreach(var userUnitPosData in userUnitPosDataDict)
            {
                if(checkNo == userUnitPosData.Value.positionNo)
                {
                    return true;
                }
            }
        }
        return false;
    }

    // ================================================================================

    //========メソッド=========
    
    /// <summary>
    /// センターUnitのアニメーション
    /// </summary>
    public void ChangeCenterAnimation(bool isActive)
    {
        // Only an existing animator that is active in the hierarchy is updated; otherwise the call
        // does nothing.
        if (this.animUnitAnimation != null && this.animUnitAnimation.gameObject.activeInHierarchy)
        {
            if(isActive)
            {
                this.animUnitAnimation.SetBool(strUnitCenterAnimationKey, true);
                this.animUnitAnimation.SetBool(strUnitNotCenterAnimationKey, false);
            }
            else
            {
                this.animUnitAnimation.SetBool(strUnitCenterAnimationKey, false);
                this.animUnitAnimation.SetBool(strUnitNotCenterAnimationKey, true);
            }
        }
    }

    /// <summary>
    /// Unit情報を設定したCard(View)一覧を取得
    /// </summary>
    public List<CardListDataView> GetUnitCardView()
    {
        return this.cardDataViewList;
    }

    /// <summary>
    /// センタースキルマーカー非表示
    /// </summary>
    public void CenterSkillMarkerClear()
    {
        this.imgCenterSkillRightArrow.SafeActive(false);
        this.imgCenterSkillLeftArrow.SafeActive(false);
    }

    /// <summary>
    /// センタースキルマーカー表示
    /// </summary>
    public void CenterSkillSelect(bool isSelectCenterRight)
    {
        // The attribute stays NONE when the position, its card or its master card is missing, so
        // the arrow takes the NONE color.
        UserUnitPositionData unitCardPosData = null;
        var paramAttribute = AppDefine.PARAM_ATTRIBUTE.NONE;

        if (isSelectCenterRight)
        {
            // Only the chosen arrow is shown and the other keeps its state; CenterSkillMarkerClear
            // hides both.
            unitCardPosData = this.unitData.positionData[AppDefine.UNIT_CENTER_RIGHT];
            if (unitCardPosData != null && unitCardPosData.userCard != null && unitCardPosData.userCard.mstCard != null)
            {
                paramAttribute = (AppDefine.PARAM_ATTRIBUTE)unitCardPosData.userCard.mstCard.mainAttribute;
            }
            this.imgCenterSkillRightArrow.color = AppDefine.CARD_ATTTRIBUTE_COLOR[paramAttribute];
            this.imgCenterSkillRightArrow.SafeActive(true);
        }
        else
        {
            unitCardPosData = this.unitData.positionData[AppDefine.UNIT_CENTER_LEFT];
            if (unitCardPosData != null && unitCardPosData.userCard != null && unitCardPosData.userCard.mstCard != null)
            {
                paramAttribute = (AppDefine.PARAM_ATTRIBUTE)unitCardPosData.userCard.mstCard.mainAttribute;
            }
            this.imgCenterSkillLeftArrow.color = AppDefine.CARD_ATTTRIBUTE_COLOR[paramAttribute];
            this.imgCenterSkillLeftArrow.SafeActive(true);
        }
    }

    /// <summary>
    /// カード内容の変更
    /// </summary>
    public void CardInfoCahge(int eventNum)
    {
        foreach (var unitCard in this.cardDataViewList)
        {
            // Null entries are skipped.
            if (unitCard != null)
            {
                unitCard.CardInfoChange(eventNum);
            }
        }
    }
}
