/*
 * Top-screen exchange list for the exchange entry looked up with key 0. Init must run first,
 * because it stores the exchange callback and resolves the exchange and point data that the later
 * steps read. When the view is about to appear, it builds the list rows and refreshes the balance.
 * Tapping a row opens a quantity modal limited by both the user's points and the item's holding
 * limit, followed by a confirm modal. The confirm modal's decide button calls the stored callback
 * with the exchange id, the row's list number and the chosen count, and the exchange request
 * itself is left to that callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// TOP画面ガシャ交換リスト
/// </summary>
public class GashaExchangeTopListDataView : PrefabBehaviour
{
    /// <summary>
    /// アイテムビュー管理
    /// </summary>
    [SerializeField]
    [DisplayName("アイテムビュー管理")]
    private DataViewListScrollComponent scroll;
    /// <summary>
    /// リストが空の場合の表示オブジェクト
    /// </summary>
    [SerializeField]
    [DisplayName("リスト空時の表示")]
    private GameObject gmoEmpty;
    /// <summary>
    /// 所持アイテム
    /// </summary>
    [SerializeField]
    [DisplayName("所持アイテム")]
    private ItemDataView itemView;
    /// <summary>
    /// 交換ボタン押下時のアクション
    /// </summary>
    private System.Action<int, int, int> exchangeAction;

    /// <summary>
    /// ガシャ交換データ
    /// </summary>
    private MstGashaExchangeData mstGashaExchangeData;
    /// <summary>
    /// ガシャ交換ポイントデータ
    /// </summary>
    private MstGashaPointData mstGashaPointData;

    protected override void ViewActionPrep()
    {
        base.ViewActionPrep();
    }

    /// <summary>
    /// SetPrepedChildren が実行される直前に呼ばれる
    /// 必要に応じて子の親子関係の変更等行う
    /// </summary>
    protected override void ViewActionInstantiate()
    {
        base.ViewActionInstantiate();
    }

    /// <summary>
    /// View表示前
    /// パネル自身と全ての子の View の初期化が完了した時に呼ばれる
    /// </summary>
    protected override void ViewActionWillApper()
    {
        // The list is created before ViewUpdate so that the refresh also reaches the new rows.
        CreateList();
        ViewUpdate();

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
    /// The action receives the exchange id, the list number and the count, in that order.
    /// </summary>
    public void Init(System.Action<int, int, int> action)
    {
        isAutoInActive = true;
        isDestory = false;

        //　ポイント交換アクション
        exchangeAction = action;

        // The key 0 is fixed, so this view always shows the same exchange entry.
        mstGashaExchangeData = Cache.mst.GetGashaExchangeData(0);
        mstGashaPointData = mstGashaExchangeData.mstGashaPointData;
    }

    /// <summary>
    /// ビュー更新
    /// </summary>
    public override void ViewUpdate()
    {
        //　所持アイテム
        if (null != itemView)
        {
            //　アイテム取得
            UserGashaPointData userGashaPoint = Cache.user.GetGashaPointData(mstGashaPointData.gashaPointId);
            // A missing point record shows a balance of 0.
            itemView.InitItemData(mstGashaPointData.mstItemData, userGashaPoint != null ? userGashaPoint.point : 0);
        }

        //　交換品リスト更新
        if (null != scroll)
        {
            scroll.ViewUpdate();
        }
    }

    /// <summary>
    /// リスト作成
    /// </summary>
    private void CreateList()
    {
        // The empty marker shows when the list has no entries, and the scroll starts at position
        // 1.0, the end of the list.
        var listGashaProb = Cache.mst.GetGashaExchangeItemList(mstGashaExchangeData.exchangeListId);

        //　項目が空であれば、画面中央に表示するオブジェクトを表示
        gmoEmpty.SafeActive(0 >= listGashaProb.Count);

        //　交換リスト更新
        scroll.InitData(listGashaProb, "Prefabs/Gasha/Parts/GashaExchangeItemListView", InitItemDataView);

        //　初期位置は終点
        scroll.SetVertialcalScrollPosition(1.0f);
    }

    /// <summary>
    /// アイテム個別情報更新
    /// </summary>
    /// <param name="prefabComponent"></param>
    /// <param name="data"></param>
    private void InitItemDataView(PrefabBehaviour prefabComponent, object data)
    {
        var itemData = data as MstGashaExchangeItemData;
        var exChange = prefabComponent as GashaExchangeItemListView;
        // Each row gets the point data for its cost display and OnExchangeItem as its tap handler.
        exChange.InitDataView(mstGashaPointData, itemData, OnExchangeItem);
        exChange.ViewWillApper();
    }

    /// <summary>
    /// 交換リスト項目押下時
    /// </summary>
    /// <param name="data"></param>
    private void OnExchangeItem(MstGashaExchangeItemData data)
    {
        //　ポイント数、必要ポイント数の取得
        ModalMonoManager.Open("Prefabs/Modal/Common/ItemExchangeModal", true, (modal) =>
        {
            var itemModal = modal as ItemExchangeModalController;
            if (null != itemModal)
            {
                //  所持しているアイテムの数
                var item = Cache.user.GetUserItem(data.mstItemData.itemId);
                // An item the user has never held is represented by a record with a count of 0.
                if (item == null)
                {
                    item = new UserItemDataBase(data.mstItemData.itemId, 0);
                }
                // A user with no point record is treated as having 0 points.
                var userPoint = Cache.user.GetGashaPointData(mstGashaPointData.gashaPointId);

                //  所持数
                int itemCount = item.itemCount;
                //  1つのアイテムを手に入れるのに必要な数
                int itemNeedValue = data.itemNum;
                //  入手できるアイテム1セットに必要なポイント
                int exchangePoint = data.gashaPoint;

                //  入手できる数を求める
                int availableNum = (userPoint != null ? userPoint.point : 0) / exchangePoint; //  ポイントで入手できる個数
                // Both limits use integer division. With 350 points and a cost of 100, 3 sets are
                // affordable; with a holding limit of 10, 6 held and 2 per set, the room is (10 -
                // 6) / 2 = 2, so 3 is reduced to 2.
                if (availableNum >= (data.mstItemData.itemMaxHavingCount - itemCount) / itemNeedValue)
                {
                    //  アイテムの上限所持数と照らし合わせて、入手できる数を決める
                    availableNum = (data.mstItemData.itemMaxHavingCount - itemCount) / itemNeedValue;
                }

                // The point balance is passed as a UserItemDataBase under the point item's id, and
                // the chosen count is forwarded to OnExchangeItemDecideButton.
                itemModal.SetData(
                    new UserItemDataBase(mstGashaPointData.itemId, userPoint != null ? userPoint.point : 0),
                    item.itemData,
                    1,
                    exchangePoint,
                    itemNeedValue,
                    availableNum,
                    1,
                    (_cnt) =>
                    {
                        OnExchangeItemDecideButton(
                            data,
                            _cnt);
                    },
                    null);
            }
        });
    }

    /// <summary>
    /// ダイヤログの「ＯＫ」ボタン押下時
    /// </summary>
    /// <param name="data"></param>
    /// <param name="num"></param>
    private void OnExchangeItemDecideButton(MstGashaExchangeItemData data, int num)
    {

        // A confirm modal opens before the exchange is triggered.
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Shop/BuyItemModal"), true, (modal) =>
        {
            var itemModal = modal as BuyItemModalController;
            if (null != itemModal)
            {
                itemModal.title = AppTextData.GetText("Gasha", 1401);
                // No point record is passed here, and the decide callback uses only the count it
                // receives.
                itemModal.SetData(data, num, null, (_id, _num) =>
                {
                    if (exchangeAction != null)
                    {
                        exchangeAction(mstGashaExchangeData.gashaExchangeId, data.listNo, _num);
                    }
                });
            }
        });
    }

}
