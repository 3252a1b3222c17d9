/*
 * Shows the player's presents as a paged list, switching between unclaimed items and the claimed
 * history, and lets the player claim one present or all of them. Each list change goes through
 * RequestMailList. Its success handler refills mailList, stores the unread and read totals in
 * Cache.user and downloads the item icons. It then either finishes the screen preparation or
 * rebuilds the list with MakePresentList. Before the mail/read request, each claim is checked
 * locally against the item's holding cap, and the response is split into expired, exchanged and
 * plain received items that drive a chain of modals. The isLimitItem flag carries "a present was
 * skipped for the cap" from the claim step to OpenNotReciveLimitItemModal.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// プレゼント画面.
/// </summary>
public class PresentPanelController : PanelController 
{
	#region Serialize variables

    [SerializeField]
    [DisplayName("「受取履歴へ」ボタン")]
    private ButtonComponent btnToMailHistory = null;

    [SerializeField]
    [DisplayName("「未受取履歴へ」ボタン")]
    private ButtonComponent btnToMailList = null;

    [SerializeField]
    [DisplayName("全て受け取るボタン")]
    private ButtonComponent btnReciveAll = null;

    [SerializeField]
    [DisplayName("未受取リストに表示するボタン")]
    private GameObject gmoMailList = null;

    [SerializeField]
    [DisplayName("受取履歴に表示するボタン")]
    private GameObject gmoMailHistory = null;

    [SerializeField]
    [DisplayName("メールリスト空の文言")]
    private Text txtEmptyList = null;

    [SerializeField]
    [DisplayName("メールリスト空表示")]
    private GameObject gmoNoData = null;

    [SerializeField]
    private DataViewListScrollComponent presentDataViewList = null;

    /// <summary>
    /// The request sends only a page number, so this value affects only the next-button check and
    /// the count label, not how many rows come back.
    /// </summary>
    [SerializeField]
    [DisplayName("1ページの表示件数")]
    private int displayContentsCount = 100;

    [SerializeField]
    [DisplayName("未取得 警告文")]
    private Text warningText = null;

    [SerializeField]
    [DisplayName("履歴 警告文")]
    private Text historyWarningText = null;

    [SerializeField]
    [DisplayName("表示件数")]
    private Text displayContentsText = null;

    [SerializeField]
    [DisplayName("前のページボタン")]
    private ButtonComponent prevButton = null;

    [SerializeField]
    [DisplayName("次のページボタン")]
    private ButtonComponent nextButton = null;
	#endregion
    
    #region member variables

    /// <summary>
    /// ページ最大数.
    /// </summary>
    private const int MAX_PAGE = 5;

    /// <summary>
    /// プレゼントリスト
    /// </summary>
    private List<PresentApiData> mailList = new List<PresentApiData> ();
    /// <summary>
    /// Set when a claim leaves out at least one present because it would pass the holding cap;
    /// OpenNotReciveLimitItemModal reads it, shows the notice once and sets it back to false.
    /// </summary>
    private bool isLimitItem = false;

    /// <summary>
    /// 現在のページ
    /// </summary>
    private int page = 1;

    /// <summary>
    /// 履歴を表示しているかどうか 
    /// </summary>
    private bool _isDisplayHistory = false;
    /// <summary>
    /// 履歴を表示しているかどうか 
    /// </summary>
    private bool isDisplayHistory
    {
        get { return _isDisplayHistory; }
        set
        {
            // Only a real change swaps the two button groups and resets page to 1, so assigning
            // the value already held leaves page as it was.
            if (value != _isDisplayHistory)
            {
                _isDisplayHistory = value;
                gmoMailList.SafeActive(!_isDisplayHistory);
                gmoMailHistory.SafeActive(_isDisplayHistory);
                page = 1;
            }
        }   
    }

    /// <summary>
    /// Rebuilt by ConditionsListAddCheck from each mail/read response: one GetItemData per
    /// originalItemId among exchanged items, with getExchangeItemNum holding the summed
    /// originalItemNum for that id.
    /// </summary>
    private List<GetItemData> getExchangeItemList = new List<GetItemData>();
    /// <summary>
    /// Rebuilt by ConditionsListAddCheck: one GetItemData per itemId among expired items, with
    /// getExpirexpiredItemNum holding the summed getCount for that id.
    /// </summary>
    private List<GetItemData> expiredItemList = new List<GetItemData>();
    private int receivedCnt = 0;
    private IDictionary<int, int> getExchangeItemNum = new Dictionary<int, int>();
    private IDictionary<int, int> getExpirexpiredItemNum = new Dictionary<int, int>();
    /// <summary>
    /// Non-expired items from the last mail/read response; OpenReciveItemModal shows them at the
    /// end of the modal chain.
    /// </summary>
    private List<GetItemData> getItemList = new List<GetItemData>();

    #endregion

    #region Unity methods

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        // Button callbacks are bound once here, so they are in place before any lifecycle step can
        // request data.
        btnToMailHistory.SetBtnInit (new BtnOption (string.Empty, 1, OnBtnToMailHistory));
        btnToMailList.SetBtnInit (new BtnOption (string.Empty, 1, OnBtnToMailList));
        btnReciveAll.SetBtnInit (new BtnOption (string.Empty, 1, OnBtnReciveAll));

        prevButton.SetBtnInit (new BtnOption (string.Empty, 2, OnButtonPrevPage));
        nextButton.SetBtnInit (new BtnOption (string.Empty, 1, OnButtonNextPage));

        // Both warning labels are fixed texts from the OTHER_PAGE text table and are set only
        // once.
        warningText.SetLabel (AppTextData.GetText (AppTextData.Flag.OTHER_PAGE, 3001));
        historyWarningText.SetLabel (AppTextData.GetText (AppTextData.Flag.OTHER_PAGE, 3002));
    }

    #endregion

    #region life cycle

    /// <summary>
    /// 画面遷移用の準備を行う
    /// </summary>
    protected override void ViewActionPrep()
    {
        // Starts on the unclaimed tab. If the tab is already unclaimed, the setter does nothing,
        // so page is set directly on the next line.
        isDisplayHistory = false;
        // page is set to 0 so that ChangePage(1) brings it to 1 and requests that page; the
        // response reaches ViewPreped because displayed is still false.
        page = 0;
        ChangePage (1);
    }

    /// <summary>
    /// 画面遷移アクション開始時に行う
    /// Instance生成直後に行う
    /// </summary>
    protected override void ViewActionInstantiate()
    {
        // Builds the rows from the current contents of mailList before the base class continues
        // the transition.
        MakePresentList (mailList);
        base.ViewActionInstantiate();
    }

    /// <summary>
    /// 画面表示前に行う
    /// </summary>
    protected override void ViewActionWillApper()
    {
        ContentsBehaviour<Syrobex.PageManager>.Instance.DisplayDefaultBackground();

        ChangeListMessage();
        // The welcome character's voice plays only when the list has entries at this point.
        if (mailList.Count > 0)
        {
            AppAudioManager.PlayRandomVoiceByType(Cache.user.param.welcomeChara, 1501);
        }
        base.ViewActionWillApper ();
    }

    /// <summary>
    /// 画面遷移アクション終了時に行う
    /// </summary>
    protected override void ViewActionWillDisappear()
    {
        ContentsBehaviour<Syrobex.PageManager>.Instance.ResetPageBackground();
        base.ViewActionWillDisappear();
    }

    #endregion

    #region Private methods
    /// <summary>
    /// プレゼントリスト作成
    /// </summary>
    /// <param name="list">List.</param>
    private void MakePresentList(List<PresentApiData> list)
    {
        // With no scroll component assigned, the rows are skipped, but the buttons and labels
        // below are still updated.
        if(null != presentDataViewList)
        {
            presentDataViewList.InitData<PresentApiData>(list, "Prefabs/Home/Parts/PresentDataView", InitPresentView);
            presentDataViewList.SetVertialcalScrollPosition(1.0f);
        }
        ChangeListMessage();

        // Totals come from the counts cached by the last mail/list or mail/read response, not from
        // the rows on this page.
        int totalCount = isDisplayHistory ? Cache.user.readPresentCount : Cache.user.unReadPresentCount;
        // The next button shows only when this page came back full, more entries exist than fit on
        // the pages shown so far, and the page cap has not been reached. For example, with 100 per page and 250
        // unclaimed, pages 1 and 2 enable it.
        if(displayContentsCount <= list.Count && displayContentsCount * page < totalCount && page < MAX_PAGE)
        {
            nextButton.Enable ();
            nextButton.transform.SetAsLastSibling ();
        }
        else
        {
            nextButton.Disable ();
        }

        // The previous button is hidden on page 1 and placed first among its siblings otherwise,
        // while the next button is placed last.
        if (page == 1)
        {
            prevButton.Disable();
        }
        else
        {
            prevButton.Enable();
            prevButton.transform.SetAsFirstSibling();
        }
        // History shows its total over one page size, and the unclaimed tab shows its total over
        // the five-page cap, so with 100 per page and 250 unclaimed the label reads 250/500.
        if(isDisplayHistory)
        {
            displayContentsText.SetLabel(string.Format("{0}/{1}", totalCount, displayContentsCount));
        }
        else
        {
            displayContentsText.SetLabel(string.Format("{0}/{1}", totalCount, displayContentsCount * MAX_PAGE));
        }
    }

    /// <summary>
    /// プレゼントリスト初期化
    /// </summary>
    /// <param name="preb">Preb.</param>
    /// <param name="data">Data.</param>
    private void InitPresentView(PrefabBehaviour preb, object data)
    {
        // The cast relies on the scroll list creating PresentDataView rows from the prefab path
        // given in MakePresentList.
        PresentDataView present = preb as PresentDataView;
        // Each row's claim button reports back to OnRecivePresent with that row's data.
        present.SetPresentData (data as PresentApiData, OnRecivePresent);
        present.ViewWillApper (null);
    }

    /// <summary>
    /// プレゼント受取コールバック
    /// </summary>
    /// <param name="data">Data.</param>
    private void OnRecivePresent(PresentApiData data)
    {
        // 現在の所持数を取得
        List<int> mailIds = new List<int> ();
        IDictionary<int, UserItemDataBase> consumableItem = Cache.user.consumableItem;

        // A present is claimed when the user holds none of that item, when holding plus itemNum
        // stays within itemMaxHavingCount, or when the item has an extraItemId above 0. Example:
        // cap 99 and holding 90, a mail of 9 reaches 99 and is claimed, while a mail of 10 reaches
        // 100 and is refused.
        if (consumableItem.ContainsKey(data.itemId) == false ||
            (data.item.itemMaxHavingCount >= (consumableItem[data.itemId].itemCount + data.itemNum)) ||
            data.item.extraItemId > 0)
        {
            // エラーなければ受け取る処理へ
            mailIds.Add (data.mailId);
            RequestMailReadOne (mailIds);
        }
        else
        {
            // The flag must be set first, or OpenNotReciveLimitItemModal would skip the notice and
            // run its callback instead.
            isLimitItem = true;
            OpenNotReciveLimitItemModal();
        }
    }
        
    /// <summary>
    /// 画面の表示状態に応じた文言を設定する
    /// </summary>
    private void ChangeListMessage()
    {
        string message = string.Empty;
        // The empty message and the no-data object are cleared on every call and set again only
        // for an empty list.
        gmoNoData.SafeActive (false);

        if (isDisplayHistory)
        {
            if (mailList.Count == 0)
            {
                // 受取履歴のみ表示
                message = AppTextData.GetText (AppTextData.Flag.OTHER_PAGE, 3010);
                gmoNoData.SafeActive (true);
            }
        }
        else
        {
            // Claim-all is switched on for the unclaimed tab and off again when that list is
            // empty; on the history tab its state is left as it was.
            btnReciveAll.State = true;
            if (mailList.Count == 0)
            {
                btnReciveAll.State = false;
                // 受取履歴のみ表示
                message = AppTextData.GetText (AppTextData.Flag.OTHER_PAGE, 3011);
                gmoNoData.SafeActive (true);
            }
        }
        txtEmptyList.SetLabel (message);
    }

    /// <summary>
    /// ページ変更
    /// </summary>
    /// <param name="value">Value.</param>
    private void ChangePage(int value)
    {
        // Example: from page 5, next gives 6 and the clamp brings it back to 5, which is requested
        // again; from page 1, previous gives 0 and is clamped to 1.
        page += value;
        page = Mathf.Min (Mathf.Max (page, 1), MAX_PAGE);
        RequestMailList (isDisplayHistory, page);
    }

    #endregion

    #region button events

    /// <summary>
    /// 未受取リストへ.
    /// </summary>
    void OnBtnToMailList()
    {
        isDisplayHistory = false;
        // Always asks for page 1; the response rebuilds the rows through MakePresentList once the
        // icons are loaded.
        RequestMailList (isDisplayHistory, page: 1);
    }

    /// <summary>
    /// 受取履歴へ.
    /// </summary>
    void OnBtnToMailHistory()
    {
        isDisplayHistory = true;
        RequestMailList (isDisplayHistory, page: 1);
    }

    /// <summary>
    /// 全て受け取る.
    /// </summary>
    void OnBtnReciveAll()
    {
        // Nothing happens on the history tab or with an empty list, even if the button is pressed.
        if (isDisplayHistory || mailList.Count == 0)
        {
            return;
        }

        // Only the yes button has a callback; the no button just closes the confirmation.
        ModalMonoManager.OpenMessageModal (
            AppTextData.GetText (AppTextData.Flag.OTHER_PAGE, 3020),
            AppTextData.GetText (AppTextData.Flag.OTHER_PAGE, 3021),
            BTN_TYPE.BOTH,
            new BtnOption
            (
                "はい", 1, OnModalReciveAll
            ),
            new BtnOption
            (
                "いいえ", 2
            )
        );
    }
    /// <summary>
    /// 全て受け取る確認モーダル
    /// </summary>
    private void OnModalReciveAll()
    {
        // 現在の所持数を取得
        List<int> mailIds = new List<int>();
        IDictionary<int, UserItemDataBase> consumableItem = Cache.user.consumableItem;
        // Running holding count per itemId. It is seeded from the cached inventory the first time
        // an item appears and raised by each accepted mail, so several mails for one item are
        // checked against the cap together.
        IDictionary<int, int> countReciveNum = new Dictionary<int, int>();

        // After sorting by ascending mailId, lower ids take the remaining room under the cap
        // first.
        mailList.Sort(delegate(PresentApiData data1, PresentApiData data2) {
            return data1.mailId - data2.mailId;
        });

        foreach (var data in mailList)
        {
            var itemId = data.itemId;
            if (consumableItem.ContainsKey(itemId))
            {
                // 受け取り済みのアイテムだった場合
                if (countReciveNum.ContainsKey(itemId) == false)
                {
                    countReciveNum.Add(itemId, consumableItem[itemId].itemCount);
                }
                // Example: cap 10 and holding 6, with two mails of 3 each. The first mail reaches
                // 9 and is accepted; the second would reach 12, so it is left out and isLimitItem
                // is set.
                if ((data.item.itemMaxHavingCount >= (countReciveNum[itemId] + data.itemNum)) ||
                    data.item.extraItemId > 0)
                {
                    // エラーなければ受け取る処理へ
                    mailIds.Add (data.mailId);
                    countReciveNum[itemId] += data.itemNum;
                }
                else
                {
                    isLimitItem = true;
                }
            }
            else
            {
                // Items the user does not hold yet are always accepted, and they are not counted
                // toward the cap for later mails.
                mailIds.Add (data.mailId);
            }
        }
        // Sends only the accepted ids; when every present was refused, the empty list leads to the
        // cap notice instead.
        RequestMailReadAll (mailIds);
    }

    /// <summary>
    /// 次のページへ
    /// </summary>
    private void OnButtonNextPage()
    {
        ChangePage (1);
    }

    /// <summary>
    /// 前のページへ
    /// </summary>
    private void OnButtonPrevPage()
    {
        ChangePage (-1);
    }
    #endregion

    #region API

    /// <summary>
    /// メールリスト
    /// </summary>
    /// <param name="isRead">Is read.</param>
    private void RequestMailList(bool isRead, int page = 1)
    {
        // is_read carries isDisplayHistory, so true asks for the history and false for the
        // unclaimed list.
        IDictionary<object, object> parameters = new Dictionary<object, object> ()
        { 
            {"is_read", isRead },
            {"page", page}
        };

        ApiAccess netAccess = new ApiAccess ("mail/list", parameters);
        // Failures from the list and claim requests both end in ResponseErroredMail.
        RequestApiAccess (netAccess, ResponseSuccessMailList, statusError: ResponseErroredMail);
    }
    /// <summary>
    /// メールリスト取得成功時
    /// </summary>
    void ResponseSuccessMailList (ServerAccess access, AppData data)
    {
        AppData resData = data["action"];
        // mailList is cleared before reading, so a response without mail_list shows an empty page;
        // missing counts leave the cached totals as they were.
        mailList.Clear ();

        if (resData.ContainsKey ("mail_list"))
        {
            // 受取業履歴情報取得
            foreach (AppData mailData in resData["mail_list"])
            {
                mailList.Add (new PresentApiData (mailData));
            }
        }
        if (resData.ContainsKey ("mail_manage"))
        {
            // 未読で割った切り上げで算出
            if (resData["mail_manage"].ContainsKey ("unread_num"))
            {
                int unReadNum = (int)resData["mail_manage"]["unread_num"];
                Cache.user.unReadPresentCount = unReadNum;
            }
            if (resData["mail_manage"].ContainsKey ("read_num"))
            {
                int readNum = (int)resData["mail_manage"]["read_num"];
                Cache.user.readPresentCount = readNum;
            }
        }

        // Icons for all listed items are downloaded before drawing. The callback finishes the
        // first preparation through ViewPreped while the panel is not yet displayed, and
        // afterwards only rebuilds the list.
        var _keeper = new ResourceDownLoad (keeper =>
            {
                if(displayed == false)
                {
                    ViewPreped ();
                }
                else
                {
                    MakePresentList (mailList);
                }
            }
        );

        foreach(var _mail in mailList)
        {
            _keeper.AddItemIcon (_mail.item);
        }

		ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet
        (
            _keeper, preLoadDownloadType, Access.LOADER_TYPE.DownloadProgress
        );
    }

    /// <summary>
    /// 受けとるプレゼントを１つ選択
    /// </summary>
    /// <param name="mailIds">Mail identifiers.</param>
    private void RequestMailReadOne(List<int> mailIds)
    {
        // An empty or null id list returns without a request or any message.
        if (mailIds == null || mailIds.Count == 0)
        {
            return;
        }

        IDictionary<object, object> parameters = new Dictionary<object, object> ()
        { 
            {"mail_ids", mailIds }
        };

        ApiAccess netAccess = new ApiAccess ("mail/read", parameters);
        RequestApiAccess (netAccess, ResponseSuccessMailRead, statusError: ResponseErroredMail);

    }

    /// <summary>
    /// 全て受け取る
    /// </summary>
    /// <param name="mailIds">Mail identifiers.</param>
    private void RequestMailReadAll(List<int> mailIds)
    {
        // Unlike the single claim, an empty id list still reaches the cap notice, so the player
        // learns why nothing was claimed.
        if (mailIds == null || mailIds.Count == 0)
        {
            OpenNotReciveLimitItemModal();
            return;
        }

        IDictionary<object, object> parameters = new Dictionary<object, object> ()
        { 
            {"mail_ids", mailIds }
        };

        ApiAccess netAccess = new ApiAccess ("mail/read", parameters);
        RequestApiAccess (netAccess, ResponseSuccessMailRead, statusError: ResponseErroredMail);
    }

    /// <summary>
    /// プレゼントリスト取得成功時
    /// </summary>
    void ResponseSuccessMailRead (ServerAccess access = null, AppData data = null)
    {
        AppData resData = data["action"];
        List<GetItemData> mailGetItems = new List<GetItemData> ();
        if (resData.ContainsKey ("get_items") &&
            resData["get_items"].ContainsKey ("item"))
        {
            AppDataDump.DumpData(resData["get_items"], AppDefine.DUP_TYPE.GET_ITEM, AppDebug.DEVELOP_TAG);

            foreach (AppData itemData in resData["get_items"]["item"])
            {
                GetItemData mailItem = new GetItemData (itemData);
                mailGetItems.Add (mailItem);
            }
        }
        // Must run before the modal chain starts, because the chain reads the lists this call
        // fills.
        ConditionsListAddCheck(mailGetItems);
        // The cap notice, if flagged, shows first, and its close button starts the exchange,
        // expired and received-item modals. With no notice, the chain starts right away.
        OpenNotReciveLimitItemModal(CreateExchangeLimitItemModal);

        mailList.Clear ();
        if (resData.ContainsKey ("mail_list"))
        {
            // 受取業履歴情報取得
            foreach (AppData mailData in resData["mail_list"])
            {
                mailList.Add (new PresentApiData (mailData));
            }
        }
        if (resData.ContainsKey ("mail_manage"))
        {
            // 未読で割った切り上げで算出
            if (resData["mail_manage"].ContainsKey ("unread_num"))
            {
                int unReadNum = (int)resData["mail_manage"]["unread_num"];
                Cache.user.unReadPresentCount = unReadNum;
            }
            if (resData["mail_manage"].ContainsKey ("read_num"))
            {
                int readNum = (int)resData["mail_manage"]["read_num"];
                Cache.user.readPresentCount = readNum;
            }
        }
        // The claim response carries a refreshed list, which is treated as page 1.
        page = 1;
        MakePresentList (mailList);
    }
    /// <summary>
    /// 受取失敗
    /// </summary>
    /// <param name="access">Access.</param>
    /// <param name="data">Data.</param>
    void ResponseErroredMail (ServerAccess access = null, AppData data = null)
    {
        // The pending access is cancelled before the one-button error modal opens; mailList and
        // the cached counts are left unchanged.
        access.AccessCancel (false);
        ModalMonoManager.OpenMessageModal (
            string.Empty,
            AppTextData.GetText (AppTextData.Flag.OTHER_PAGE, 3030),
            BTN_TYPE.DONE,
            new BtnOption
            (
                "閉じる", 1
            )
        );
    }
    #endregion


    /// <summary>
    /// 獲得アイテムの処理
    /// </summary>
    /// <param name="getItemList">Get item list.</param>
    private void ConditionsListAddCheck(List<GetItemData> getItemList)
    {
        // All five collections are cleared, so they reflect only the latest mail/read response.
        getExchangeItemList.Clear();
        getExchangeItemNum.Clear();
        getExpirexpiredItemNum.Clear();
        expiredItemList.Clear();
        this.getItemList.Clear();
        //上限を超える入れ替え対象にするもの、期限切れアイテムをセットする。
        foreach (GetItemData item in getItemList) {
            // Expired items are grouped for their own modal and are left out of getItemList.
            if (item.isExpiredItem) {
                if (getExpirexpiredItemNum.ContainsKey (item.itemId)) {
                    getExpirexpiredItemNum [item.itemId] += item.getCount;
                } else {
                    expiredItemList.Add (item);
                    getExpirexpiredItemNum.Add (item.itemId, item.getCount);
                }
            } else {
                
                this.getItemList.Add(item);
            
            }
            // The exchange check runs for every item, expired or not, except the CARD_LUCK type.
            // Example: two exchanged items with originalItemId 7 and originalItemNum 2 and 3 give
            // one list entry and a count of 5.
            if (item.isExchangeItem && item.itemType != AppDefine.ITEM_TYPE.CARD_LUCK) {
                if (getExchangeItemNum.ContainsKey (item.originalItemId)) {
                    getExchangeItemNum [item.originalItemId] += item.originalItemNum;
                } else {
                    getExchangeItemList.Add (item);
                    getExchangeItemNum.Add (item.originalItemId, item.originalItemNum);
                }
            }
        }
    }

    //期限切れのアイテムがある場合件数分モーダルを作成
    private void OpenExpiredItemModal(int disCount = 0){
        // disCount walks expiredItemList one modal at a time; each close button calls back with
        // the next index, and once the index passes the end the received-item modal opens.
        if (disCount < expiredItemList.Count && expiredItemList != null) {

            GetItemData item = expiredItemList[disCount];
            // The text shows the item name with the count summed over all expired items of that
            // id.
            string message = string.Format(AppTextData.GetText ("Home", 1113, item.item.itemName, getExpirexpiredItemNum [item.itemId]));
            ModalMonoManager.OpenMessageModal (
                string.Empty,
                message,
                BTN_TYPE.CLOSE,
                null,
                new BtnOption
                (
                    "閉じる", 2, () => OpenExpiredItemModal(++disCount)
                )
            );
        } else {
            //期限切れアイテムが無くなったらアイテムの取得動画を再生
            OpenReciveItemModal ();
        }
    }

    //所持上限を超える受取対象にするアイテムが存在する場合件数分モーダルを作成
    private void OpenExchangeLimitItemModal(int dispCount = 0){
        // Each close button opens the modal for the next index and then hides the current one;
        // after the last one, the expired-item modals start at index 0.
        if (dispCount < getExchangeItemList.Count) {
            ModalMonoManager.Open (new DisplayOption ("Prefabs/Modal/Common/ExchangeLimitItemModal"), true, 
                (ModalController modal) =>
                {
                    ExchangeLimitItemModalController ctrl = modal as ExchangeLimitItemModalController;
                    if(ctrl != null){
                    GetItemData item = getExchangeItemList[dispCount];
                    ctrl.SetData(item,getExchangeItemNum[item.originalItemId]);
                    ctrl.SetCancelButton (new BtnOption ("閉じる", 2, () => {
                        OpenExchangeLimitItemModal(++dispCount);
                        ctrl.HideModal ();
                    }));
                    }
                });
        } else {
            //交換アイテムが無くなったら期限切れアイテムの処理
            OpenExpiredItemModal(0);
                }
    }
    //所持上限を超える受取対象に交換アイテムがある場合の処理　最初のモーダルの作成
    private void CreateExchangeLimitItemModal(){
        
        // Entry point of the modal chain, passed as the callback so it runs after the cap notice
        // closes.
        OpenExchangeLimitItemModal(0);
    }
    /// <summary>
    /// 受取後のモーダルを表示
    /// </summary>
    private void OpenReciveItemModal()
    {
        // One received item uses the single-item modal and several use the list modal; with none,
        // nothing opens and the chain ends here.
        if (getItemList.Count == 1)
        {
            ModalMonoManager.Open (new DisplayOption ("Prefabs/Modal/Home/PresentReciveModal"), true, 
                (modal) =>
                {
                    PresentReciveModalController item = modal as PresentReciveModalController;
                    if (null != item)
                    {
                        item.SetData (getItemList [0]);
                    }
                }
            );
        }
        else if (getItemList.Count > 1)
        {
            ModalMonoManager.Open (new DisplayOption ("Prefabs/Modal/Common/GetItemListModal"), true, 
                (modal) =>
                {
                    GetItemListModalController item = modal as GetItemListModalController;
                    if(null != item)
                    {
                        item.title = "プレゼント一覧";
                        item.SetData (getItemList, this.mailList.Count - this.receivedCnt);
                    }
                }
            );
        }
    }
        
    /// <summary>
    /// 所持上限、アイテム入れ替えが対象になるアイテムを受け取らなかったときtrueに代にし
    /// 表示を促すモーダルを作成
    /// </summary>
    private void OpenNotReciveLimitItemModal(System.Action callback = null)
    {
        // The flag is consumed here, so the notice appears once per claim attempt.
        if (isLimitItem)
        {
            isLimitItem = false;

            AppData _param = TreeData.Map;
            _param ["message"] = "\n所持上限を超えたアイテムを受け取れませんでした\n";
            _param ["button_type"] = (int)BTN_TYPE.DONE;
            _param ["alignment"] = (int)TextAnchor.MiddleCenter;
            _param ["fontSize"] = 23;
            _param ["width"] = (float)560;

            ModalMonoManager.OpenMessageModal (
                _param,
                null,
                new BtnOption
                (
                    "閉じる", 1, callback
                )
            );
        }
        else
        {
            // Without a notice, the callback runs at once in place of the close button.
            callback();
        }
    }
}
