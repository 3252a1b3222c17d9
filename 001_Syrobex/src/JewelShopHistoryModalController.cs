/*
 * Shows the user's jewel purchase history. While the modal is preparing, it requests
 * "shop/history" and builds a JewelShopHistoryApiData for each entry under action.historys. It
 * then shows an empty marker when there are no entries and fills a scroll list through
 * InitItemView. The base preparation runs only inside the success callback.
 */
using UnityEngine;

/// <summary>
/// ツキジュエル購入履歴
/// </summary>
public class JewelShopHistoryModalController : ModalController
{
    /// <summary>
    /// データリスト
    /// </summary>
    [SerializeField]
    private DataViewListScrollComponent dataViewList;
    /// <summary>
    /// 空だった時のオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject gmoEmpty;

    /// <summary>
    /// 事前準備
    /// </summary>
    protected override void ViewActionPrep()
    {
        ApiAccessRapper apiCom = new ApiAccessRapper();
        // Only a success callback is passed here. No failure path calls base.ViewActionPrep from
        // this class.
        apiCom.RequestApiAccess("shop/history", null, SuccessedRequestHistoryList, true, null, null, Access.LOADER_TYPE.Normal);
    }

    /// <summary>
    /// リクエスト成功
    /// </summary>
    /// <param name="access"></param>
    /// <param name="appData"></param>
    private void SuccessedRequestHistoryList(ServerAccess access, AppData appData)
    {
        AppData action = appData["action"];
        // When the response has no "historys" key, the list is left uninitialised and only the
        // empty marker is shown.
        if (action.ContainsKey("historys"))
        {
            //ツキジュエル購入履歴
            var apiDataList = new System.Collections.Generic.List<JewelShopHistoryApiData>();
            foreach (AppData eachAppData in action["historys"])
            {
                JewelShopHistoryApiData apiData = new JewelShopHistoryApiData(eachAppData);
                apiDataList.Add(apiData);
            }
            //空だったら見せる
            gmoEmpty.SafeActive(apiDataList.Count == 0);
            //獲得報酬表示
            dataViewList.InitData(apiDataList, "Prefabs/Shop/Parts/JewelShopHistoryDataView", InitItemView);
        }
        else
        {
            //空だったら見せる
            gmoEmpty.SafeActive(true);
        }

        // The base preparation runs after the list is filled, so the modal moves on with its
        // content already in place.
        base.ViewActionPrep();
    }

    /// <summary>
    /// データの初期化
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="data"></param>
    private void InitItemView(PrefabBehaviour obj, object data)
    {
        // The cast assumes the scroll list made the JewelShopHistoryDataView prefab named above.
        // Each row is initialised and told to appear at once.
        JewelShopHistoryDataView historyData = obj as JewelShopHistoryDataView;
        historyData.InitData(data as JewelShopHistoryApiData);
        historyData.ViewWillApper();
    }
}
