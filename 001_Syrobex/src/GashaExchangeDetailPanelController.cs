/*
 * Shows one card that can be exchanged for gacha points and performs the exchange. ViewActionPrep
 * takes the exchange entry and the exchange item from the panel arguments, resolves the card
 * master from the item id and fills the views. AddPreloadResource queues the card and costume
 * assets, and ViewActionInstantiate picks the enlargement animator controller. The exchange button
 * opens a confirm modal whose decide button sends a "gacha/exchange" request. A success merges the
 * returned point balances into the user cache, builds a ResultGashaData, downloads its assets and
 * then opens the "GASHA_EFFECT" page; a failure shows the error with a button that leads to
 * "GASHA_TOP".
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using EnumData = AppDefine;

public class GashaExchangeDetailPanelController : PanelController
{
    [SerializeField]
    private GashaTalentDetailDataView dataView;
    /// <summary>
    /// Its controller is replaced in ViewActionInstantiate according to the card's background item,
    /// and its layer 0 state decides what OnExpansionAnimation does.
    /// </summary>
    [SerializeField]
    [DisplayName("カード拡大アニメーター")]
    private Animator animator;
    [SerializeField]
    [DisplayName("通常拡大アニメーション")]
    private RuntimeAnimatorController runAnimNormalExpansion;
    [SerializeField]
    [DisplayName("レア度４拡大アニメーション")]
    private RuntimeAnimatorController runAnimFullScreenExpansion;
    [SerializeField]
    [DisplayName("所持アイテム")]
    private ItemDataView itemView;
    [SerializeField]
    [DisplayName("期間")]
    private Text termText;
    [SerializeField]
    [DisplayName("交換ボタン")]
    private ButtonComponent exchangeButton;
    [SerializeField]
    [DisplayName("交換ボタンカバー")]
    private GameObject gmoEchangeCover;
    [SerializeField]
    [DisplayName("交換アイテム")]
    private ItemDataView exchangeItemView;
    [SerializeField]
    [DisplayName("所持バッジ")]
    private GameObject gmoHaveBadge;
    [SerializeField]
    [DisplayName("未所持バッジ")]
    private GameObject gmoNoHaveBadge;

    /// <summary>
    /// Set in ViewActionPrep from the panel arguments; SetData and the exchange request read them
    /// afterwards.
    /// </summary>
    private MstGashaExchangeData mstExchangeData;
    private MstGashaExchangeItemData mstExchangeItemData;
    /// <summary>
    /// Taken from the exchange entry in SetData; its gashaPointId is read again when the confirm
    /// modal is filled.
    /// </summary>
    private MstGashaPointData mstPointData;
    private MstCardData mstCardData;
    /// <summary>
    /// True while the card is enlarged; OnBack then shrinks the card instead of leaving the panel.
    /// </summary>
    private bool isExpansion = false;
    /// <summary>
    /// Fetched from the current scene the first time the card is enlarged or shrunk, then reused.
    /// </summary>
    private HeaderController header;

    /// <summary>
    /// Compared with the full path hash of the animator's current layer 0 state to tell the normal
    /// card state from the enlarged one.
    /// </summary>
    private readonly int AnimPathHashCard = Animator.StringToHash("Base Layer.Card");
    private readonly int AnimPathHashFullScreen = Animator.StringToHash("Base Layer.FullScreen");

    private void Awake()
    {
        // Registered once in Awake so every tap goes to OnExchangeButton.
        exchangeButton.SetBtnInit(OnExchangeButton);
    }

    protected override void ViewActionPrep()
    {
        //　表示データ取得
        mstExchangeData = GetArgument<MstGashaExchangeData>();
        // The exchange item's itemId is used as a card id here, so the card master is looked up
        // directly from it.
        mstExchangeItemData = GetArgument<MstGashaExchangeItemData>();
        mstCardData = Cache.mst.GetCardData(mstExchangeItemData.itemId);
        //　表示データ設定
        SetData();
        // Called after SetData so the views are filled before the panel reports that it is
        // prepared.
        ViewPreped();
    }

    protected override void AddPreloadResource(ref ResourceDownLoad downloader)
    {
        // Without a card master no images or costumes are queued.
        if (mstCardData == null)
        {
            return;
        }

        // The base card image at awakening count 0 and its default costume are queued first.
        downloader.AddCardImage(mstCardData, 0, false);
        downloader.AddCostumeResource(mstCardData.costumeData, true);

        //　覚醒時画像の取得
        var cardAwakingCosutomeData = Cache.mst.GetAwakingCostumeData(mstCardData.cardId);
        // Awakening costumes are optional; a card without them only preloads the base assets.
        if (cardAwakingCosutomeData != null)
        {
            foreach (var dataCostume in cardAwakingCosutomeData.Values)
            {
                var costumeData = Cache.mst.GetCostumeData(dataCostume.costumeId);
                // Entries whose costume master is missing are skipped, so neither the costume nor
                // the card image at that awakening count is queued for them.
                if (costumeData != null)
                {
                    downloader.AddCostumeResource(costumeData, true);
                    downloader.AddCardImage(mstCardData, dataCostume.awakeningCount, false);
                }
            }
        }
    }

    /// <summary>
    /// SetPrepedChildren が実行される直前に呼ばれる
    /// 必要に応じて子の親子関係の変更等行う
    /// </summary>
    protected override void ViewActionInstantiate()
    {
        if (animator != null)
        {
            // A backgroundItemId of 0 selects the normal enlargement; any other id selects the
            // full-screen one.
            if (mstCardData.backgroundItemId == 0)
            {// 背景表示なし
                animator.runtimeAnimatorController = runAnimNormalExpansion;
            }
            else
            {// 背景表示あり
                animator.runtimeAnimatorController = runAnimFullScreenExpansion;
            }
        }
        base.ViewActionInstantiate();
    }

    /// <summary>
    /// View表示前
    /// パネル自身と全ての子の View の初期化が完了した時に呼ばれる
    /// </summary>
    protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper();
    }

    /// <summary>
    /// View非表示前
    /// </summary>
    protected override void ViewActionWillDisappear()
    {
        base.ViewActionWillDisappear();
    }

    /// <summary>
    /// 初期表示データ設定
    /// </summary>
    private void SetData()
    {
        //　交換カード
        if (null != dataView)
        {
            // The detail view is built from the item id before it creates the SD character.
            dataView.InitView(mstExchangeItemData.itemId);
            //　キャラクターを生成する
            dataView.CreateSDChara();
        }

        //　交換アイテム
        mstPointData = mstExchangeData.mstGashaPointData;

        // Null when the user has no record for this point type; the lines below then treat the
        // balance as 0.
        UserGashaPointData userGashaPointData = Cache.user.GetGashaPointData(mstPointData.gashaPointId);

        //　所持アイテム
        if(null != itemView)
        {
            // Shows the point item with the user's current balance.
            itemView.InitItemData(mstPointData.mstItemData, userGashaPointData != null ? userGashaPointData.point : 0);
        }
        // The term is the point type's validTo, formatted as a date.
        termText.SetLabel(AppUtility.FormatDateString(mstPointData.validTo));

        //　交換アイテム
        if (null != exchangeItemView)
        {
            // Uses the same point item as itemView, but with the exchange item's cost instead of
            // the balance.
            exchangeItemView.InitItemData(mstPointData.mstItemData, mstExchangeItemData.gashaPoint);
        }

        //　所持状況
        UserCardData userCard = Cache.user.GetUserCard(mstCardData.cardId);
        // The badge reflects whether the card is already in the user's collection.
        SwitchBadge(null != userCard);

        //　ガシャポイント
        int point = userGashaPointData != null ? userGashaPointData.point : 0;
        // A balance of 100 against a cost of 100 hides the cover, while a balance of 99 shows it.
        gmoEchangeCover.SafeActive(point < mstExchangeItemData.gashaPoint);
    }

    /// <summary>
    /// 所持フラグ切替
    /// </summary>
    /// <param name="flag"></param>
    private void SwitchBadge(bool flag)
    {
        // Exactly one of the two badges is active at a time.
        gmoHaveBadge.SafeActive(flag);
        gmoNoHaveBadge.SafeActive(!flag);
    }

    /// <summary>
    /// モーダルを開いている場合などの戻る動作はこのメソッドで行う。
    /// </summary>
    public override void OnBack()
    {
        // While enlarged, back only shrinks the card; the next back leaves the panel through the
        // base handler.
        if (isExpansion)
        {
            OnExpansionAnimation();
            return;
        }
        base.OnBack();
    }

    /// <summary>
    /// 交換ボタン
    /// </summary>
    private void OnExchangeButton()
    {
        // The modal is filled in its open callback; if it is not a BuyItemModalController nothing
        // is set.
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Gasha/GashaExchangeConfilmModal"), true, (modal) =>
        {
            var commonModal = modal as BuyItemModalController;
            if (null != commonModal)
            {
                //　表示データ取得
                MstCardData mstCard = Cache.mst.GetCardData(mstExchangeItemData.itemId);
                // The display name is the character name, a space, and a common text formatted
                // with the item name.
                MstCharaData mstChara = Cache.mst.GetCharaData(mstCard.charactorId);
                string charaName = mstChara.charaName + " " + string.Format(AppTextData.GetText("Common", 1004, mstExchangeItemData.mstItemData.itemName));
                commonModal.title = AppTextData.GetText("Gasha", 1401);
                // The message is formatted with the cost in points and that display name.
                commonModal.message = AppTextData.GetText("Gasha", 1402, new object[] { mstExchangeItemData.gashaPoint, charaName } );
                // A quantity of 1 is passed with the user's current point record, which may be
                // null, and OnDialogDecideButton as the decide action.
                commonModal.SetData(mstExchangeItemData, 
                                    1, 
                                    Cache.user.GetGashaPointData(mstPointData.gashaPointId),
                                    OnDialogDecideButton);
            }
        });
    }

    /// <summary>
    /// 交換ダイアログの決定ボタン
    /// </summary>
    /// <param name="no"></param>
    /// <param name="num"></param>
    private void OnDialogDecideButton(int no, int num)
    {
        // The modal's arguments are ignored; the request uses the exchange entry and item stored
        // in this panel.
        RequestExchange();
    }

    /// <summary>
    /// 拡大アニメーション
    /// </summary>
    private void OnExpansionAnimation()
    {
        if(null == header)
        {
            var scene = AppSceneManager.CurrentScene<AppScene>();
            header = scene.headerCtrl;
        }

        // Only the two known layer 0 states act; in any other state nothing changes and
        // isExpansion keeps its value.
        AnimatorStateInfo currentStateInfo = animator.GetCurrentAnimatorStateInfo(0);
        if (currentStateInfo.fullPathHash == AnimPathHashCard)
        {
            // Enlarging hides the header and its back button so the card can fill the screen; the
            // other branch restores both.
            header.ActivateHeader(false);
            animator.SetBool("isExpansion", true);
            header.ActivateBackButton(false);
            isExpansion = true;
        }
        else if(currentStateInfo.fullPathHash == AnimPathHashFullScreen)
        {
            header.ActivateHeader(true);
            animator.SetBool("isExpansion", false);
            header.ActivateBackButton(true);
            isExpansion = false;
        }
    }

    /// <summary>
    /// 交換リクエスト
    /// </summary>
    private void RequestExchange()
    {
        //　パラメーター作成
        var param = new Dictionary<object, object>()
        {
            { "gacha_exchange_id", mstExchangeData.gashaExchangeId },
            { "list_no", mstExchangeItemData.listNo },
        };

        // The exchange id and the list number identify the item on the server; success goes to
        // ResponseSuccessExchange and errors go to ResponseErrorExchange.
        RequestApiAccess("gacha/exchange", param, ResponseSuccessExchange, null, ResponseErrorExchange, Access.LOADER_TYPE.Normal);
    }

    /// <summary>
    /// 交換レスポンス
    /// </summary>
    /// <param name="access"></param>
    /// <param name="data"></param>
    private void ResponseSuccessExchange(ServerAccess access, AppData data)
    {
        // Every result below is read from the response's "action" node; each part is optional and
        // stays empty when its key is missing.
        var actionData = data["action"];

        //　保有ポイント
        var gachaPoints = new List<UserGashaPointData>();
        if (actionData.ContainsKey("gacha_points"))
        {
            foreach (AppData point in actionData["gacha_points"])
            {
                // Each returned balance updates the cached record in place, or is added as a new
                // record when the user had none for that id.
                int gachaPointId = (int)point["gacha_point_id"];
                UserGashaPointData userGashaPoint = Cache.user.GetGashaPointData(gachaPointId);
                if (userGashaPoint == null)
                {
                    Cache.user.userGashaPoint.Add(gachaPointId, new UserGashaPointData(point));
                }
                else
                {
                    userGashaPoint.UpdateData(point);
                }
            }
        }

        //　入手アイテム
        var getItems = new List<GetGashaItem>();
        if (actionData.ContainsKey("get_items"))
        {
            // Obtained items are read from the "item" array under "get_items".
            var items = actionData["get_items"];
            if (items.ContainsKey("item"))
            {
                var gachaItems = items["item"];
                foreach (AppData item in gachaItems.getArray)
                {
                    getItems.Add(new GetGashaItem(item));
                }
            }
        }

        //　シリアルコード
        var serialCodes = new List<GetGashaSerialCodeData>();
        if (actionData.ContainsKey("charamide_serial"))
        {
            foreach (AppData serialCode in actionData["charamide_serial"])
            {
                var data2 = new GetGashaSerialCodeData(serialCode);
                serialCodes.Add(data2);
            }
        }

        //　報酬アイテム（ローカル保持）
        var itemReward = new Dictionary<int,GetItemData>();
        if (actionData.ContainsKey("item_reward"))
        {
            // Rewards with the same item id are merged, so two entries for one item with counts 2
            // and 3 become one entry with count 5.
            foreach (AppData item in actionData["item_reward"].getArray)
            {
                var items = new GetItemData(item);
                if (itemReward.ContainsKey(items.itemId))
                {
                    itemReward[items.itemId].AddGetCount(items.getCount);
                }
                else
                {
                    itemReward.Add(items.itemId, items);
                }
                
            }
        }

        // The result bundles the obtained items, serial codes and merged rewards for the effect
        // page.
        var resultData = new ResultGashaData(getItems, null, 1, gachaPoints, serialCodes, itemReward);

        //　表示に必要なリソースダウンロード処理
        var downloader = new ResourceDownLoad((_keeper) =>
        {
            // The effect page opens only after the result's assets have finished downloading.
            Syrobex.PageManager.NewOpen("GASHA_EFFECT", true, resultData);
        });
        // This download cannot be cancelled.
        downloader.isCantCancel = true;
        downloader.AddGashaResultResource(resultData);

        // The download is handed to the access manager with the download-progress loader type.
        ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(downloader,
            Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);

    }

    /// <summary>
    /// エラーレスポンス
    /// </summary>
    /// <param name="access"></param>
    /// <param name="data"></param>
    private void ResponseErrorExchange(ServerAccess access, AppData data)
    {
        // The failed access is cancelled before the error modal appears.
        access.AccessCancel(false);

        //　エラー時モーダル表示
        ModalMonoManager.OpenMessageModal(string.Empty, access.GetErrorMessage(),
                    BTN_TYPE.CLOSE,
                    null, new BtnOption("ガシャTOPへ", 1, () => {
                        // The modal's extra button opens the gasha top page.
                        Syrobex.PageManager.NewOpen("GASHA_TOP", true);
                    }));
    }

}
