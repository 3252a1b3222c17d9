/*
 * Shows the recycle-shop exchange list 20 entries per page, along with the owned recycle points
 * and prev/next paging. SetData filters the master shop table against the user's records into
 * dispList, sorts it, computes maxPage and resets page to -1. ViewUpdate runs whenever the view
 * will appear and draws page 0 through ChangePage, which cuts a slice of dispList for the scroll
 * list. Tapping a row opens a confirm modal whose decide callback forwards the id and count to the
 * action given to Init. Init must therefore run before any row or paging button is used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Syrobex;

/// <summary>
/// 交換所：交換One.
/// </summary>
public class RecycleShopBuyDataView : PrefabBehaviour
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
    /// 「次へ」ボタン.
    /// </summary>
    [SerializeField, DisplayName("次へボタン")]
    private ButtonComponent nextButton;

    /// <summary>
    /// 「前へ」ボタン.
    /// </summary>
    [SerializeField, DisplayName("前へボタン")]
    private ButtonComponent backButton;

    /// <summary>
    /// ページ番号.
    /// </summary>
    [SerializeField, DisplayName("ページ番号")]
    private PageNumber pageNumber;
    /// <summary>
    /// Holds three labels around the current page; Set takes a 1-based page number and the page
    /// count.
    /// </summary>
    [System.Serializable]
    public class PageNumber
    {
        public Text prevText;
        public Text nowText;
        public Text nextText;

        /// <summary>
        /// Example: Set(1, 3) leaves the previous label empty, shows 1 and shows 2 as next; Set(3,
        /// 3) shows 2 and 3 and leaves the next label empty.
        /// </summary>
        public void Set(int now, int max)
        {
            this.prevText.SetLabel((now - 1 > 0) ? (now - 1).ToString() : string.Empty);
            this.nowText.SetLabel(now);
            this.nextText.SetLabel((now + 1 <= max) ? (now + 1).ToString() : string.Empty);
        }

    }

    /// <summary>
    /// 交換所リスト.
    /// </summary>
    private List< UserRecycleShopData > dispList = new List< UserRecycleShopData >();

    /// <summary>
    /// ユーザーのリサイクル情報.
    /// </summary>
    private Dictionary<int,UserRecycleShopData> dicUserRecycleShopData = null;

    /// <summary>
    /// ページ.
    /// </summary>
    private const int MAX_DISPLAY_LIST = 20;
    /// <summary>
    /// Zero-based index of the page shown; -1 means no page has been drawn yet, so the next
    /// ChangePage(0) passes its same-page check and rebuilds the list.
    /// </summary>
    private int      page = -1;

    /// <summary>
    /// 最大ページ.
    /// </summary>
    private int      maxPage = 0;

    /// <summary>
    /// 購入通知アクション.
    /// </summary>
    private Action<int/* _id */, int/* _num */> buyAction = null;


    protected override void ViewActionPrep()
    {
        base.ViewActionPrep();
    }

    protected override void ViewActionInstantiate()
    {
        base.ViewActionInstantiate();
    }

    /// <summary>
    /// The points label and the list are refreshed on every appearance, before the base handling
    /// runs.
    /// </summary>
    protected override void ViewActionWillApper()
    {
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
    public void Init(Action<int/* _id */, int/* _num */> action)
    {
        this.buyAction = action;

        nextButton.SetBtnInit(OnNextButton);
        backButton.SetBtnInit(OnBackButton);
    }

    /// <summary>
    /// データ設定.
    /// </summary>
    /// <param name="dic"></param>
    public void SetData(Dictionary<int,UserRecycleShopData> dic)
    {
        // Resetting page to -1 keeps the following ViewUpdate's ChangePage(0) from being skipped
        // as a same-page call, so page 0 is redrawn with the new data.
        page = -1;
        // The caller's dictionary is kept, and the entries added to dispList below are taken
        // straight from it.
        dicUserRecycleShopData = dic;
        dispList.Clear();

        // Only master rows in their sales period and outside category 10000001 are considered; dic
        // must be non-null once any row passes this test.
        foreach(MstShopRecycleData mstData in Cache.mst.shopRecycle.Values)
        {
            if (true == mstData.isSalesPeriod && mstData.categoryId != 10000001)
            {
                if (dicUserRecycleShopData.ContainsKey(mstData.shopRecycleId))
                {
                    UserRecycleShopData userData = dicUserRecycleShopData[mstData.shopRecycleId];
                    // A row the user already has a record for stays listed only if it is daily or
                    // has remnant above zero; for example, a non-daily row with remnant 0 is
                    // dropped.
                    if (mstData.isDaily || userData.remnant > 0)
                    {
                        dispList.Add(dicUserRecycleShopData[mstData.shopRecycleId]);
                    }

                }
                else
                {
                    // A row with no user record is listed through a new record built from the
                    // master row.
                    dispList.Add(new UserRecycleShopData(mstData));
                }
            }
        }
        dispList.Sort(SortList);
        // Ceiling division: 45 rows give 45/20 = 2 plus 1 for the remainder of 5, so 3 pages; 40
        // rows give exactly 2; 0 rows give 0.
        maxPage = (dispList.Count / MAX_DISPLAY_LIST) + (((dispList.Count % MAX_DISPLAY_LIST)==0) ? 0 : 1);
    }

    /// <summary>
    /// 画面初期化
    /// </summary>
    public override void ViewUpdate()
    {
        this.havePointText.SetLabel( string.Format("{0:#,0}",Cache.user.param.recyclePoint) );

        scroll.ViewUpdate();
        // When page is already set, ChangePage(0) returns at once, so the list is rebuilt only
        // after SetData has reset page to -1, and then always from page 0.
        ChangePage(0);
    }

    /// <summary>
    /// リストの作成
    /// </summary>
    /// <param name="list"></param>
    private void CreateList(List<UserRecycleShopData> list)
    {
        // The empty-state object is shown when the slice for this page has no rows.
        gmoEmpty.SafeActive((0 >= list.Count));

        // Each row is created from the BuyItemListView prefab and set up by InitItemDataView; the
        // scroll position is reset to 1.0 every time a page is built.
        scroll.InitData<UserRecycleShopData>(list,"Prefabs/Shop/Parts/BuyItemListView",InitItemDataView);
        scroll.SetVertialcalScrollPosition(1.0f);
    }

    /// <summary>
    /// リストのソート
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    private int SortList(UserRecycleShopData a, UserRecycleShopData b)
    {
        // Rows with isLimitedFrom set come first, and each group is ordered by ascending orderNo;
        // for example, orderNo 3 comes before 7 because 3 - 7 is negative.
        if( true == a.mstData.isLimitedFrom && false == b.mstData.isLimitedFrom ) return -1;
        if( false == a.mstData.isLimitedFrom && true == b.mstData.isLimitedFrom ) return 1;
        return a.mstData.orderNo - b.mstData.orderNo;
    }

    /// <summary>
    /// 表示アイテムの開始処理
    /// </summary>
    /// <param name="prefabComponent"></param>
    /// <param name="data"></param>
    private void InitItemDataView(PrefabBehaviour prefabComponent, object data)
    {
        // Each row is used as a BuyItemListView, and a tap on it reports back through
        // OnSelectItem.
        BuyItemListView itemListDataView = prefabComponent as BuyItemListView;

        itemListDataView.SetData( data as UserRecycleShopData , OnSelectItem );
        itemListDataView.ViewWillApper();
    }

    /// <summary>
    /// 交換ページの切り替え
    /// </summary>
    /// <param name="value"></param>
    private void ChangePage(int value)
    {
        // The target page is clamped to 0..maxPage-1; with maxPage 0 the upper bound is -1, and
        // Max lifts the result to 0.
        int num = Mathf.Max(0,Mathf.Min(maxPage-1,page + value));
        // Nothing is redrawn when the clamped page is unchanged, for example when Next is tapped
        // on the last page.
        if( page == num ) return;
        page = num;
        // The paging buttons are shown only when there are more rows than fit on one page of 20.
        bool isActive = dispList.Count > MAX_DISPLAY_LIST;
        if( null != backButton && null != nextButton )
        {
            backButton.gameObject.SafeActive(isActive);
            nextButton.gameObject.SafeActive(isActive);
            // Both buttons are re-enabled first; then Back is disabled on page 0, or Next is
            // disabled on the last page.
            backButton.State=true;
            nextButton.State=true;
            if (page == 0)
            {
                backButton.State=false;
            }
            else if (page == maxPage - 1)
            {
                nextButton.State=false;
            }
        }
        if (pageNumber != null)
        {
            // Labels are 1-based, so page index 0 is shown as 1.
            pageNumber.Set(page + 1, maxPage);
        }

        // Worked example: with 45 rows, page 2 takes Min(20, 45 - 40) = 5 rows starting at index
        // 40; with 0 rows, it takes 0 rows from index 0, which shows the empty state.
        int listnum = Mathf.Min( MAX_DISPLAY_LIST , Mathf.Abs(dispList.Count - (page*MAX_DISPLAY_LIST)) );
        CreateList( dispList.GetRange( page * MAX_DISPLAY_LIST , listnum ) );
    }

    /// <summary>
    /// 購入アイテムの選択
    /// </summary>
    /// <param name="view"></param>
    private void OnSelectItem(BuyItemListView view)
    {
        // The tapped entry's master row supplies both the point cost and the item name for the
        // confirm message.
        MstShopRecycleData data = view.myData.mstData;

        ModalMonoManager.Open(
            new DisplayOption("Prefabs/Modal/Shop/BuyItemModal"),
            true,
            (ModalController modal)=>{
                var _modal = modal as BuyItemModalController;
                if( null != _modal )
                {
                    _modal.title = "アイテム交換";
                    _modal.message = string.Format("ポイントを<color=#ff0000>{0}</color>pt消費して\n<color=#ff0000>{1}</color>を交換します。", data.recyclePoint, data.item.itemName );
                    // The modal receives the master row, with OnBuyItemDecideButton as its decide
                    // callback.
                    _modal.SetData(view.myData.mstData, OnBuyItemDecideButton);
                }
            }
        );

    }

    /// <summary>
    /// 購入モーダルの決定ボタン
    /// </summary>
    /// <param name="id"></param>
    /// <param name="num"></param>
    private void OnBuyItemDecideButton(int id, int num)
    {
        // If Init was never called there is no action, and the decision is dropped.
        if (buyAction != null)
        {
            buyAction(id, num);
        }
    }


    /// <summary>
    /// 「次へ」ボタンタップ時の処理
    /// </summary>
    private void OnNextButton()
    {
        // Steps one page forward; the clamping in ChangePage keeps the page in range.
        ChangePage(1);
    }

    /// <summary>
    /// 「前へ」ボタンタップ時の処理
    /// </summary>
    private void OnBackButton()
    {
        // Steps one page back; page 0 stays at 0 because of the clamping.
        ChangePage(-1);
    }
}
