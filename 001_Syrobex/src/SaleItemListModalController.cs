/*
 * Shows the items to be handed over, the user's current points and the total points the hand-over
 * brings. SetData stores the list and the callback, adds up the points and sets both point labels.
 * ViewActionPrep later builds the rows from the stored list, so SetData must be called first.
 * Decide hides the modal and passes the stored callback to HideModal. Cancel hides it with no
 * callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// チームメイト譲渡の際の、獲得ポイント表示ウィンドウ
/// </summary>
public class SaleItemListModalController : ModalController
{
    /// <summary>
    /// スクロールビューのコンポーネント
    /// </summary>
    [SerializeField]
    private DataViewListScrollComponent dataViewList;

    /// <summary>
    /// ユーザー所持している譲渡ポイント
    /// </summary>
    [SerializeField, DisplayName("所持ポイント")]
    private Text havePointText;
    /// <summary>
    /// 合計増減後のポイント
    /// </summary>
    [SerializeField, DisplayName("合計ポイント")]
    private Text totalPointText;
    /// <summary>
    /// リストが空の場合に表示されるオブジェクト
    /// </summary>
    [SerializeField, DisplayName("空リスト時表示")]
    private GameObject gmoEmpty;
    /// <summary>
    /// 空リストの時に表示されるテキスト
    /// </summary>
    [SerializeField, DisplayName("空リスト文言")]
    private Text emptyText;

    /// <summary>
    /// 譲渡アイテム一覧
    /// </summary>
    private List<SaleItemData> itemList;

    /// <summary>
    /// 決定ボタンを押した時のコールバック
    /// </summary>
    private System.Action itemAction;

    /// <summary>
    /// 譲渡リストの設定
    /// </summary>
    /// <param name="list"></param>
    public void SetData(List<SaleItemData> list, string empty = "", System.Action callback = null)
    {
        this.itemList = list;
        itemAction = callback;
        // An empty or null message leaves the prefab's existing empty-list text in place.
        if (!string.IsNullOrEmpty(empty))
        {
            emptyText.SetLabel(empty);
        }
        //合計したポイントを更新
        int total = 0;
        // Adds up every item's point, so items worth 100 and 250 give a total of 350. The list
        // must be non-null. An empty list gives 0.
        for (int i = 0; i < this.itemList.Count; i++)
        {
            total += this.itemList[i].point;
        }
        // The "#,0" format adds group separators and drops decimals, so 12345 shows as "12,345".
        havePointText.SetLabel(string.Format("{0:#,0}", Cache.user.param.recyclePoint));
        totalPointText.SetLabel(string.Format("{0:#,0}", total));
    }

    /// <summary>
    /// ViewActionPrepメソッドの終盤に呼ぶスクロールアイテムの作成
    /// </summary>
    protected override void ViewActionPrep()
    {
        // The rows are built before the base preparation continues.
        CreateItemList(this.itemList);
        base.ViewActionPrep();
    }

    //ヘッダーのアイテムリスト作成：全
    private void CreateItemList(List<SaleItemData> list)
    {
        // The scroll list is initialised only when there is at least one item. Otherwise only the
        // empty marker is shown.
        if (0 < list.Count)
        {
            dataViewList.InitData(list, "Prefabs/Shop/Parts/SaleItemListView2", InitItemDataView);
        }
        //空リストの表示
        gmoEmpty.SafeActive(list.Count <= 0);
    }

    //ヘッダーのアイテムリスト作成：個別
    private void InitItemDataView(PrefabBehaviour prefabComponent, object data)
    {
        SaleItemData saleItem = data as SaleItemData;
        SaleItemListView saleItemView = prefabComponent as SaleItemListView;
        // Each row gets its item and no press handler, so rows are display-only here.
        saleItemView.InitDataView(saleItem, null);
        saleItemView.ViewWillApper();
    }

    /// <summary>
    /// 決定ボタン
    /// </summary>
    public override void OnDecideButton()
    {
        // Decide skips base.OnDecideButton and hands the stored callback, which may be null, to
        // HideModal.
        HideModal(itemAction);
    }

    /// <summary>
    /// キャンセルボタン
    /// </summary>
    public override void OnCancelButton()
    {
        HideModal(null);
    }
}
