/*
 * Shows a modal that lists complete-reward entries. The caller passes the list and a completion
 * flag through SetData, and when the modal prepares its view each entry is built from a prefab.
 * Every row's completion icon follows that one flag. Cancelling hides the modal.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// フルコンプ以外の達成時に獲得可能な報酬一覧
/// </summary>
public class CompleteItemListModalController : ModalController
{
    /// --------------------------------------------------------Components
    [SerializeField, DisplayName("DataViewListScrollコンポーネント")]
    private DataViewListScrollComponent dataViewList;


    public List<MstGrowthBoardCompleteRewardData> displayItemList { get; private set; }
    private bool isComp = false;

    public void SetData(List<MstGrowthBoardCompleteRewardData> itemList, bool isComp = false)
    {
        displayItemList = itemList;
        this.isComp = isComp;
    }

    /// <summary>
    /// SetData must run before this; otherwise the list passed on is null.
    /// </summary>
    protected override void ViewActionPrep()
    {
        CreateItemList(displayItemList);
        base.ViewActionPrep();
    }

    private void CreateItemList(List<MstGrowthBoardCompleteRewardData> dispItemList)
    {
        dataViewList.InitData<MstGrowthBoardCompleteRewardData>(dispItemList, "Prefabs/Talent/Parts/CompleteItemListDataView",
                                                            this.ItemListViewCreate);
    }

    /// <summary>
    /// The scroll component calls this once per entry. It casts the prefab to CompleteItemDataView
    /// and the data to the reward type.
    /// </summary>
    private void ItemListViewCreate(PrefabBehaviour prefabComponent, object data)
    {
        var completeItemRewardData = data as MstGrowthBoardCompleteRewardData;
        var compltItemView = prefabComponent as CompleteItemDataView;
        compltItemView.InitItemData(completeItemRewardData, null);
        compltItemView.SetCompIcon(isComp);
        compltItemView.ViewWillApper(null);
    }

    public override void OnCancelButton()
    {
        this.HideModal(null);
    }
}
