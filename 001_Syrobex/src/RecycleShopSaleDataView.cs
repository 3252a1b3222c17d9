/*
 * Lists the user's convertible items so the player can choose counts to turn into recycle points,
 * then submits the choice. SaleItemData pairs a user item with its master row and the chosen
 * count, and derives a point value from them. CreateList rebuilds setItemList from the cached user
 * items on every view update, which drops earlier choices. Each row opens a count modal whose
 * result updates that row and the running total. The convert button checks the cap of master item
 * 601 against current points plus the total, shows a confirm list, and passes the selected rows to
 * the action given to Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

/// <summary>
/// アイテム変換一覧データ.
/// </summary>
public class SaleItemData
{
    /// <summary>
    /// アイテム.
    /// </summary>
    public UserItemDataBase item;

    /// <summary>
    /// 選択数.
    /// </summary>
    public int              count;

    /// <summary>
    /// 対象アイテムマスタ.
    /// </summary>
    public MstCommunicationItemData mstCcnItem;

    /// <summary>
    /// ポイント.
    /// </summary>
    public int point
    {
        get{
            // Example: count 3 with recyclePoint 15 gives 45; without a master row the value is 0.
            return (this.count * ((null != mstCcnItem)?mstCcnItem.recyclePoint:0));
        }
    }

    public SaleItemData(UserItemDataBase _item, MstCommunicationItemData _mstCcnItem)
    {
        this.item = _item;
        // Every new row starts with nothing chosen.
        this.count = 0;

        this.mstCcnItem = _mstCcnItem;
    }
}

/// <summary>
/// 交換所アイテム売却.
/// </summary>
public class RecycleShopSaleDataView : PrefabBehaviour
{
    /// <summary>
    /// アイテムリスト.
    /// </summary>
    [SerializeField, DisplayName("アイテムビュー管理")]
    private DataViewListScrollComponent scroll;

    /// <summary>
    /// リスト空表示オブジェクト.
    /// </summary>
    [SerializeField, DisplayName("リスト空時の表示")]
    private GameObject gmoEmpty;

    /// <summary>
    /// 所有ポイント.
    /// </summary>
    [SerializeField, DisplayName("所持ポイント")]
    private Text havePointText;

    /// <summary>
    /// ポイント.
    /// </summary>
    [SerializeField, DisplayName("合計ポイント")]
    private Text totalPointText;


    /// <summary>
    /// 変換ボタン.
    /// </summary>
    [SerializeField,DisplayName("変換ボタン")]
    private ButtonComponent saleButton;

    /// <summary>
    /// 選択リスト.
    /// </summary>
    private List<SaleItemData> setItemList = new List<SaleItemData>();

    /// <summary>
    /// 変換実行アクション.
    /// </summary>
    private Action<List<SaleItemData>> saleAction = null;

    private void Awake()
    {
        // The convert button is wired once here; whether it is enabled is set by Reset and
        // OnSaleItemDecideButton.
        saleButton.SetBtnInit(OnSaleItem);
    }

    protected override void ViewActionPrep()
    {
        base.ViewActionPrep();
    }

    protected override void ViewActionInstantiate()
    {
        base.ViewActionInstantiate();
    }

    protected override void ViewActionWillApper()
    {
        // The list is rebuilt on every appearance.
        ViewUpdate();

        base.ViewActionWillApper();
    }

    protected override void ViewActionWillDisappear()
    {
        base.ViewActionWillDisappear();
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Init(Action<List<SaleItemData>> action)
    {
        this.saleAction = action;
    }


    /// <summary>
    /// 画面更新.
    /// </summary>
    public override void ViewUpdate()
    {
        this.havePointText.SetLabel( string.Format("{0:#,0}",Cache.user.param.recyclePoint) );

        CreateList();
    }

    /// <summary>
    /// リセット.
    /// </summary>
    private void Reset()
    {
        // Reset clears the rows, zeroes the total and disables the convert button; CreateList
        // always runs it first, so any update discards the chosen counts.
        setItemList.Clear();
        totalPointText.SetLabel(0);
        saleButton.State = false;
    }

    /// <summary>
    /// リスト生成.
    /// </summary>
    private void CreateList()
    {
        Reset();

        foreach(UserItemDataBase data in Cache.user.itemCommunication.Values)
        {
            // Only items the user holds at least one of, whose master row has a recyclePoint above
            // zero, are listed.
            if (0 < data.itemCount)
            {
                MstCommunicationItemData mstSearch = Cache.mst.GetCommuninationItemData(data.itemId);
                if( null != mstSearch && mstSearch.recyclePoint > 0)
                {
                    setItemList.Add(new SaleItemData(data, mstSearch));
                }
            }
        }

        gmoEmpty.SafeActive((0 >= setItemList.Count));

        // Rows are created from the SaleItemListView prefab and set up by InitItemDataView.
        scroll.InitData<SaleItemData>(setItemList,"Prefabs/Shop/Parts/SaleItemListView",InitItemDataView);
        scroll.SetVertialcalScrollPosition(1.0f);
    }

    /// <summary>
    /// 表示アイテムの開始処理
    /// </summary>
    /// <param name="prefabComponent"></param>
    /// <param name="data"></param>
    private void InitItemDataView(PrefabBehaviour prefabComponent, object data)
    {
        SaleItemData dat = data as SaleItemData;
        SaleItemListView itemListDataView = prefabComponent as SaleItemListView;

        // A tap on a row opens the count modal for that row's view.
        itemListDataView.InitDataView(dat, ()=>{
            OnSelectItem(itemListDataView);
        });
        itemListDataView.ViewWillApper();
    }
    /// <summary>
    /// 変換アイテムの選択
    /// </summary>
    /// <param name="view"></param>
    private void OnSelectItem(SaleItemListView view)
    {
        ModalMonoManager.Open(
            "Prefabs/Modal/Common/ItemExchangeModal",
            true,
            (ModalController modal)=>{
                var _modal = modal as ItemExchangeModalController;
                if( null != _modal )
                {
                    // The holding is re-read from the cache, and if it is absent a record with
                    // count 0 is used, so the modal still has an item to show.
                    int id = view.itemData.item.itemId;
                    UserItemDataBase userItemData = Cache.user.GetUserItem(id);
                    if( null == userItemData )
                    {
                        userItemData = new UserItemDataBase(id,0);
                    }
                    MstCommunicationItemData searchCommItemData = Cache.mst.GetCommuninationItemData(id);
                    MstItemData mstItemData = Cache.mst.GetItemData(601);

                    // Among its arguments, the modal receives the item, master item 601, the
                    // current chosen count, the item's recyclePoint and the owned count; its
                    // result stores the new count and recomputes the totals.
                    _modal.SetData(userItemData,mstItemData,view.itemData.count,1,
                                    searchCommItemData.recyclePoint, userItemData.itemCount,0, 
                                    (int _cnt)=>{
                                        view.itemData.count = _cnt;
                                        OnSaleItemDecideButton(view);
                                    },null );
                }
            }
        );

    }

    /// <summary>
    /// 変換開始ボタン
    /// </summary>
    /// <param name="view"></param>
    private void OnSaleItemDecideButton(SaleItemListView view)
    {
        // The row's display is updated first; then the total and the button state are recomputed
        // over every row.
        view.ViewUpdate();

        int totalPoint = 0;
        bool active = false;
        foreach( SaleItemData data in setItemList )
        {
            // The button is enabled when any row has a count above zero; for example, rows of 2×15
            // and 0×40 give a total of 30 with the button enabled.
            if( 0 < data.count )
            {
                active = true;
            }
            totalPoint += data.point;
        }

        saleButton.State = active;
        totalPointText.SetLabel( string.Format("{0:#,0}",totalPoint) );
    }

    /// <summary>
    /// アイテム変換開始
    /// </summary>
    private void OnSaleItem()
    {
        // Points are summed only over rows with a count above zero.
        List<SaleItemData> list = new List<SaleItemData>();
        int totalPoint = 0;
        foreach( SaleItemData data in setItemList )
        {
            if( 0 < data.count )
            {
                totalPoint += data.point;
                list.Add(data);
            }
        }

        MstItemData mstItemData = Cache.mst.GetItemData(601);
        // Conversion is blocked when the points after it would exceed the cap of master item 601:
        // a cap of 1000 with 950 held and a total of 60 gives 1010 and shows the message, while a
        // sum equal to the cap is allowed.
        if ((mstItemData.itemMaxHavingCount < Cache.user.param.recyclePoint + totalPoint))
        {
            ModalMonoManager.OpenMessageModal(
                "所持上限",
                string.Format("{0}所持上限を超えるため、変換できません", mstItemData.itemName),
                BTN_TYPE.CLOSE,
                null,
                new BtnOption("閉じる", BtnOption.BUTTON_TYPE.CLOSE, null),
                TextAnchor.MiddleCenter);
        }
        else
        {
            ModalMonoManager.Open(
                new DisplayOption("Prefabs/Modal/Shop/SaleItemListModal"),
                true,
                (ModalController modal)=>{
                    var _modal = modal as SaleItemListModalController;
                    if( null != _modal )
                    {
                        _modal.title = "アイテム変換";
                        // The confirm modal receives the selected rows, a text for an empty list,
                        // and the final callback.
                        _modal.SetData(list, 
                                        "変換アイテムがありません。",
                                        OnSaleItemListDecideButton);
                    }
                }
            );
        }

    }

    /// <summary>
    /// アイテム交換依頼.
    /// </summary>
    private void OnSaleItemListDecideButton()
    {
        // The selection is collected again from setItemList at the moment the confirm is decided.
        List<SaleItemData> list = new List<SaleItemData>();
        foreach( SaleItemData data in setItemList )
        {
            if( 0 < data.count )
            {
                list.Add(data);
            }
        }
        // If Init was not called, there is no action and the request is dropped.
        if (this.saleAction != null)
        {
            saleAction(list);
        }
    }
}
