/*
 * Result screen after a jewel set purchase. SetData fills a header view from the set and lists
 * each reward entry as a row. InitItemListView fills each row from the item master data matched by
 * the reward id.
 */
using UnityEngine;

/// <summary>
/// ツキジュエル購入後のリザルト画面
/// </summary>
public class JewelShopResultModalController : ModalController
{
    /// <summary>
    /// データリスト
    /// </summary>
    [SerializeField]
    private DataViewListScrollComponent dataViewList;

    /// <summary>
    /// ツキジュエルの情報
    /// </summary>
    [SerializeField]
    private JewelShopListDataView shopInfo;

    //------------------------------------------------------------------------
    //	public
    //------------------------------------------------------------------------

    /// <summary>
    /// セットデータ
    /// </summary>
    /// <param name="jewelData"></param>
    public void SetData(MstShopJewelData jewelData)
    {
        // The header uses the same set passed in for the rewards, so the header and the list
        // always describe one set.
        shopInfo.InitData(jewelData);

        //獲得報酬表示
        var itemDataList = jewelData.getItemList;
        dataViewList.InitData(itemDataList, "Prefabs/Shop/Parts/JewelShopResultListDataView", InitItemListView);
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
        // Same lookup as the item list modal, but the third argument here is false.
        itemView.InitDataView(Cache.mst.GetItemData(rewardData.rewardId), rewardData.rewardValue, false);
    }
}
