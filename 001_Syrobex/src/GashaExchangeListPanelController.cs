/*
 * Lists the cards that can be exchanged for one gacha point type. The point data comes from the
 * panel arguments, either directly or inside a GashaExchangeView.Data, and both AddPreloadResource
 * and CreateList resolve the exchange entry from its gashaPointId. SetData fills the balance, the
 * term and a scroll list of exchange cards. Tapping a card opens "GASHA_EXCHANGE_DETAIL" with the
 * exchange entry and that item. When the panel was opened with a GashaExchangeView.Data, back
 * returns to "SHOP_TOP".
 */
using UnityEngine;
using UnityEngine.UI;

public class GashaExchangeListPanelController : PanelController
{
    [SerializeField]
    [DisplayName("所持アイテム")]
    private ItemDataView itemView;
    [SerializeField]
    [DisplayName("期間")]
    private Text termText;

    [SerializeField]
    private DataViewListScrollComponent scroll;

    private MstGashaPointData mstData;
    private MstGashaExchangeData mstExchangeData;

    /// <summary>
    /// Set only when the panel was opened with a GashaExchangeView.Data; OnBack uses it to choose
    /// the page to return to.
    /// </summary>
    GashaExchangeView.Data data;
   

    protected override void ViewActionPrep()
    {
        // Arguments are read only on the first preparation; later preparations keep the data
        // already set.
        if (!displayed)
        {
            // A direct MstGashaPointData argument takes precedence over a wrapped one.
            if (GetArgument<MstGashaPointData>() != null)
            {
                //　表示データ取得
                mstData = GetArgument<MstGashaPointData>();
            }
            else
            {
                data = GetArgument<GashaExchangeView.Data>();
                mstData = data.pointData;
            }
        }
        ViewPreped();
    }

    protected override void AddPreloadResource(ref ResourceDownLoad downloader)
    {
        if (mstData == null)
        {
            return;
        }

        // Stored so OnExchangeListButton can pass the entry on to the detail panel.
        mstExchangeData = Cache.mst.GetGashaExchangeData(mstData.gashaPointId);
        if (mstExchangeData != null)
        {
            var exchangeItemList = Cache.mst.GetGashaExchangeItemList(mstExchangeData.exchangeListId);
            foreach(var data in exchangeItemList)
            {
                var mstCard = Cache.mst.GetCardData(data.itemId);
                // Each exchange item's id is used as a card id to queue that card's list image.
                downloader.AddCardListImage(mstCard, 0, true);
            }
        }
    }

    /// <summary>
    /// SetPrepedChildren が実行される直前に呼ばれる
    /// 必要に応じて子の親子関係の変更等行う
    /// </summary>
    protected override void ViewActionInstantiate()
    {
        // The views are filled before the base instantiate step runs.
        SetData();
        base.ViewActionInstantiate();
    }

    /// <summary>
    /// View表示前
    /// パネル自身と全ての子の View の初期化が完了した時に呼ばれる
    /// </summary>
    protected override void ViewActionWillApper()
    {
        // The default gasha background is applied each time the panel is about to appear.
        ContentsBehaviour<Syrobex.PageManager>.Instance.ChangeBackGround("gasha/background/background_default.png", false);

        base.ViewActionWillApper();
    }

    /// <summary>
    /// View非表示前
    /// This function is called when the behaviour becomes disabled () or inactive.
    /// パネル自身と全ての子の View の削除が完了した時に呼ばれる
    /// </summary>
    protected override void ViewActionWillDisappear()
    {
        base.ViewActionWillDisappear();
    }



    /// <summary>
    /// データ設定
    /// </summary>
    private void SetData()
    {
        if (mstData == null)
        {
            return;
        }

        //　所持アイテム
        if (null != itemView)
        {
            UserGashaPointData userGashaPoint = Cache.user.GetGashaPointData(mstData.gashaPointId);
            itemView.InitItemData(mstData.mstItemData, userGashaPoint != null ? userGashaPoint.point : 0);
        }

        //　受付期間
        termText.SetLabel(AppUtility.FormatDateString(mstData.validTo));

        //　交換リスト
        CreateList();
    }

    /// <summary>
    /// 交換リスト
    /// </summary>
    private void CreateList()
    {
        if (null == scroll)
        {
            return;
        }

        // As in AddPreloadResource, a point id with no exchange data leaves the list empty.
        mstExchangeData = Cache.mst.GetGashaExchangeData(mstData.gashaPointId);
        if (mstExchangeData == null)
        {
            return;
        }

        var listGashaProb = Cache.mst.GetGashaExchangeItemList(mstExchangeData.exchangeListId);
        if (listGashaProb != null)
        {
            // Each row is built from this prefab and filled by InitExchangeItemDataView.
            scroll.InitData(listGashaProb, "Prefabs/Gasha/Parts/GashaExchangeCardListView", InitExchangeItemDataView);
        }
    }

    private void InitExchangeItemDataView(PrefabBehaviour prefabComponent, object data)
    {
        var itemData = data as MstGashaExchangeItemData;
        var exChangeDataView = prefabComponent as GashaExchangeListDataView;
        // Each row receives the point data for its price, its own exchange item and the tap
        // handler.
        exChangeDataView.SetData(mstData, itemData, OnExchangeListButton);
        exChangeDataView.ViewWillApper();
    }




    /// <summary>
    /// 交換アイテムをタップした際の動作
    /// </summary>
    /// <param name="data"></param>
    private void OnExchangeListButton(MstGashaExchangeItemData data)
    {
        // The exchange entry and the tapped item become the arguments that the detail panel reads
        // in its ViewActionPrep.
        Syrobex.PageManager.AddOpen("GASHA_EXCHANGE_DETAIL", true, mstExchangeData, data);
    }

    /// <summary>
    /// モーダルを開いている場合などの戻る動作はこのメソッドで行う。
    /// </summary>
    public override void OnBack()
    {
        if (data != null)
        {
            Syrobex.PageManager.Back("SHOP_TOP", true, true);
        }
        else
        {
            base.OnBack();
        }
    }
}
