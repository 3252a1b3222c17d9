/*
 * Fills one purchase-history row: the embedded shop-entry view shows the entry's shop data, and a
 * text label shows the use date.
 */
using UnityEngine;
using UnityEngine.UI;

public class JewelShopHistoryDataView : PrefabBehaviour
{
    /// <summary>
    /// 使用日時.
    /// </summary>
    [SerializeField]
    private Text txtUseDate;

    [SerializeField]
    private JewelShopListDataView shopInfo;

    public void InitData(JewelShopHistoryApiData historyData)
    {
        shopInfo.InitData(historyData.shopData);

        txtUseDate.SetLabel(historyData.dateTimeText);
    }
}
