/*
 * Shows the contents of a jewel shop set. SetData puts the set's name on the title with its
 * newlines stripped, and lists each reward entry in a scroll view. Each row is filled from the
 * item master data matched by the reward id.
 */
using UnityEngine;

/// <summary>
/// アイテム詳細モーダル
/// </summary>
public class JewelShopItemListModalController : ModalController
{
    /// <summary>
    /// データリスト
    /// </summary>
    [SerializeField]
    private DataViewListScrollComponent dataViewList;

    //------------------------------------------------------------------------
    //	public
    //------------------------------------------------------------------------

    /// <summary>
    /// セットデータ
    /// </summary>
    /// <param name="jewelData"></param>
    public void SetData(MstShopJewelData jewelData)
    {
        //タイトル
        txtTitle.SetLabel(jewelData.setName.Replace("\n", string.Empty));

        //獲得報酬表示
        var itemDataList = jewelData.getItemList;
        // Each MstShopJewelRewardData in getItemList becomes one row. InitItemListView is called
        // for each row as it is created.
        dataViewList.InitData(itemDataList, "Prefabs/Shop/Parts/JewelShopRewardListDataView", InitItemListView);
    }

    /// <summary>
    /// アイテム初期化
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="data"></param>
    private void InitItemListView(PrefabBehaviour obj, object data)
    {
        RewardListBaseDataView itemView = obj as RewardListBaseDataView;
        MstShopJewelRewardData rewardData = data as MstShopJewelRewardData;
        // The reward id is looked up in the item master cache, and the row is given that item data
        // and the reward amount. The third argument is true here, while the result modal passes
        // false for the same view type.
        itemView.InitDataView(Cache.mst.GetItemData(rewardData.rewardId), rewardData.rewardValue, true);
    }
}
