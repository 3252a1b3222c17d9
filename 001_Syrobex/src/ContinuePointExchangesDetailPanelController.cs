/*
 * Shows the detail of one card offered for exchange in a point shop and carries out its exchange.
 * ViewActionPrep reads the shop entry passed in as the panel argument, resolves the card from the
 * entry's item id and fills the owned-point, price and ownership views; AddPreloadResource and
 * ViewActionInstantiate then use that card data for images, costumes and the expansion animator.
 * The exchange button opens a confirm modal whose decision posts shop/buy, and a successful reply
 * is turned into a ResultGashaData and handed to the GASHA_EFFECT page. The header controller is
 * fetched lazily and shared by the header update and the expansion toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Syrobex;

public class ContinuePointExchangesDetailPanelController : PanelController
{
    [SerializeField]
    GashaTalentDetailDataView dataView = null;
    [SerializeField, DisplayName("通常拡大アニメーション")]
    RuntimeAnimatorController runAnimNormalExpansion = null;
    [SerializeField, DisplayName("レア度４拡大アニメーション")]
    RuntimeAnimatorController runAnimFullScreenExpansion = null;
    [SerializeField, DisplayName("所持アイテム")]
    ItemDataView itemView = null;
    [SerializeField, DisplayName("交換ボタン")]
    ButtonComponent exchangeButton = null;
    [SerializeField, DisplayName("交換ボタンカバー")]
    GameObject gmoEchangeCover = null;
    [SerializeField, DisplayName("交換アイテム")]
    ItemDataView exchangeItemView = null;
    [SerializeField, DisplayName("所持バッジ")]
    GameObject gmoHaveBadge = null;
    [SerializeField, DisplayName("未所持バッジ")]
    GameObject gmoNoHaveBadge = null;

    /// <summary>
    /// Shop entry received as the panel argument in ViewActionPrep; SetData, the confirm modal and
    /// the buy request and reply all read it, so they assume prep has run.
    /// </summary>
    UserContinuePointShopData continuePointShopData = null;
    /// <summary>
    /// Card looked up with the shop entry's item id; AddPreloadResource loads nothing while it is
    /// null.
    /// </summary>
    MstCardData mstCardData = null;
    Animator animator = null;
    /// <summary>
    /// True while the card is shown enlarged; OnBack uses it to shrink the card instead of leaving
    /// the panel.
    /// </summary>
    bool isExpansion = false;
    /// <summary>
    /// Full-path hashes of the two animator states that OnExpansionAnimation compares to tell the
    /// normal card from the enlarged one.
    /// </summary>
    readonly int AnimPathHashCard = Animator.StringToHash("Base Layer.Card");
    readonly int AnimPathHashFullScreen = Animator.StringToHash("Base Layer.FullScreen");
    /// <summary>
    /// Cached on first use by ViewActionPrep or OnExpansionAnimation from the current AppScene.
    /// </summary>
    HeaderController header = null;
    const string effectPanelPath = "Prefabs/Gasha/Pages/GashaEffectPanel";
    /// <summary>
    /// Count of the payment item the user holds, 0 when none is held; compared with the price to
    /// decide whether the exchange cover shows.
    /// </summary>
    int havePoint;

    void Awake()
    {
        // Looked up once; ViewActionInstantiate and OnExpansionAnimation both use this Animator,
        // and ViewActionInstantiate skips the controller swap when none was found.
        this.animator = GetComponentInChildren<Animator>();
        this.exchangeButton.SetBtnInit(OnExchangeButton);
        // Registers the effect bundle up front so the GASHA_EFFECT page opened after a successful
        // exchange can load it; the returned name is not needed here.
        this.RegistAssetBundle();
    }

    /// <summary>
    /// アセットバンドルの登録処理
    /// </summary>
    private string RegistAssetBundle()
    {
        // パス
        string path = effectPanelPath;
        string assetBundleName = DEFINE_FILE.ASSET_BUNDLE.GASHA_EFFECT_PATH;
        // AssetBundleManagerに一度も登録されていない場合は、登録してからOK
        if (AssetBundleManager.instance != null && !AssetBundleManager.instance.IsRegistAssetData(assetBundleName))
        {
            var assetData = new AssetData(Cache.ASSETBUNDLE_CACHE_TYPE.OTHER, false);
            assetData.fileName = assetBundleName;
            assetData.bundleName = assetBundleName;
            assetData.AddContents(path);
            AssetBundleManager.instance.RegistAssetData(assetData);
        }

        return assetBundleName;
    }

    protected override void ViewActionPrep()
    {
        this.continuePointShopData = this.GetArgument<UserContinuePointShopData>();

        // Only land-point entries retitle the header and switch it to the land-panel type; other
        // shop types leave the header as it is.
        if (this.continuePointShopData.mstJewel.shopType == AppDefine.SHOP_TYPE.LAND_POINT)
        {
            if (null == header)
            {
                var appScene = AppSceneManager.CurrentScene<AppScene>();
                header = appScene.headerCtrl;
            }
            header.UpdateHeader("カード交換", AppDefine.HEADER_TYPE.LAND_PANEL, true);
        }

        // The shop entry's item id is used as the card id for the master card lookup.
        this.mstCardData = Cache.mst.GetCardData(continuePointShopData.mstItemData.itemId);
        // SetData runs after the card is resolved because the ownership badge looks up the user's
        // copy of that card.
        SetData();
        this.ViewPreped();
    }

    protected override void AddPreloadResource(ref ResourceDownLoad downloader)
    {
        if (this.mstCardData != null)
        {
            // The card image for awakening level 0 and the card's default costume are queued
            // first.
            downloader.AddCardImage(this.mstCardData, 0, false);
            downloader.AddCostumeResource(this.mstCardData.costumeData, true, Cache.CACHE_TYPE.PANEL);

            var awakingCostume = Cache.mst.GetAwakingCostumeData(this.mstCardData.cardId);
            if (awakingCostume != null)
            {
                // Each awakening costume that resolves adds both its costume resource and the card
                // image for that awakening count; entries without costume data add nothing.
                foreach (var item in awakingCostume.Values)
                {
                    var costume = Cache.mst.GetCostumeData(item.costumeId);
                    if (costume != null)
                    {
                        downloader.AddCostumeResource(costume, true, Cache.CACHE_TYPE.PANEL);
                        downloader.AddCardImage(this.mstCardData, item.awakeningCount, false);
                    }
                }
            }
        }
    }

    protected override void ViewActionInstantiate()
    {
        //背景カードの有無にて、拡大アニメーションを切り替える
        if (animator != null)
        {
            // A background item id of 0 selects the normal expansion; any other id selects the
            // full-screen expansion. The controller is assigned before the base instantiate step.
            if (mstCardData.backgroundItemId == 0)
            {
                animator.runtimeAnimatorController = runAnimNormalExpansion;
            }
            else
            {
                animator.runtimeAnimatorController = runAnimFullScreenExpansion;
            }
        }

        base.ViewActionInstantiate();
    }

    void SetData()
    {
        if (null != dataView)
        {
            dataView.InitView(continuePointShopData.mstItemData.itemId);
            dataView.CreateSDChara();
        }

        // Master data for the payment item is the display fallback when the user holds none of it.
        MstItemData itemData = Cache.mst.GetItemData(continuePointShopData.mstJewel.paymentItemId);
        UserItemDataBase item = Cache.user.GetConsumableItem(continuePointShopData.mstJewel.paymentItemId);

        // For example, holding 30 points of an entry priced at 50 leaves havePoint at 30 and the
        // cover below shows; with no user item the count is 0.
        this.havePoint = null != item ? item.itemCount : 0;
        if (null != itemView)
            itemView.InitItemData(itemData, this.havePoint);

        if (null != exchangeItemView)
            exchangeItemView.InitItemData(null != item ? item.itemData : itemData, continuePointShopData.mstJewel.paymentItemNum);

        UserCardData user = Cache.user.GetUserCard(mstCardData.cardId);
        // The owned badge shows when the user has this card, the not-owned badge otherwise.
        SwitchBadge(null != user);

        // The cover over the exchange button is active while held points are below the price;
        // equal counts, such as 50 held for a price of 50, leave it hidden.
        gmoEchangeCover.SafeActive(havePoint < continuePointShopData.mstJewel.paymentItemNum);
    }

    void SwitchBadge(bool flag)
    {
        gmoHaveBadge.SafeActive(flag);
        gmoNoHaveBadge.SafeActive(!flag);
    }

    // Android戻るボタン
    public override void OnBack()
    {
        // While expanded, the back key shrinks the card rather than closing the panel.
        if (isExpansion)
        {
            OnExpansionAnimation();
        }
        else
        {
            base.OnBack();
        }
    }

    void OnExchangeButton()
    {
        DisplayOption modalOption = new DisplayOption("Prefabs/Modal/Shop/ContinuePointExchangeConfilmModal");
        // Title, message and decision callback are set only when the opened modal is the
        // continue-point confirm controller.
        ModalMonoManager.Open(modalOption, true, modal =>
        {
            var menu = modal as ContinuePointExchangeConfilmModalController;
            if (null != menu)
            {
                MstCardData mstCard = Cache.mst.GetCardData(continuePointShopData.mstItemData.itemId);
                MstCharaData mstChara = Cache.mst.GetCharaData(mstCard.charactorId);
                // The character's name is joined with the formatted item-name text, and the result
                // is inserted together with the price into the confirm message.
                string message = mstChara.charaName + " " + string.Format(AppTextData.GetText("Common", 1004, continuePointShopData.mstItemData.itemName));
                menu.title = AppTextData.GetText("Gasha", 1401);
                menu.message = AppTextData.GetText("Gasha", 1402, continuePointShopData.mstJewel.paymentItemNum, message);
                menu.SetData(continuePointShopData, OnDecideExchange);
            }
        });
    }
    void OnExpansionAnimation()
    {
        if (null == header)
        {
            var appScene = AppSceneManager.CurrentScene<AppScene>();
            header = appScene.headerCtrl;
        }

        // Only layer 0 is checked: in the card state the card grows and the header and back button
        // hide; in the full-screen state it shrinks and both return. In any other state, such as
        // mid-transition, the call does nothing and isExpansion keeps its value.
        AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        if (stateInfo.fullPathHash == AnimPathHashCard)
        {
            header.ActivateHeader(false);
            animator.SetBool("isExpansion", true);
            header.ActivateBackButton(false);
            isExpansion = true;
        }
        else if (stateInfo.fullPathHash == AnimPathHashFullScreen)
        {
            header.ActivateHeader(true);
            animator.SetBool("isExpansion", false);
            header.ActivateBackButton(true);
            isExpansion = false;
        }
    }

    private void ResponseErrorExchange(ServerAccess access, AppData data)
    {
        // Cancels the pending access, then shows the server's error with a button that reopens the
        // CONTINUE_POINT page.
        access.AccessCancel(false);
        ModalMonoManager.OpenMessageModal(string.Empty, access.GetErrorMessage(), BTN_TYPE.CLOSE, null
            , new BtnOption("イベント継続pt交換所へ", BtnOption.BTNTAG.MIDDLE, delegate
          {
            Syrobex.PageManager.NewOpen("CONTINUE_POINT", true);
          }), TextAnchor.MiddleCenter);
    }

    void OnDecideExchange(MstShopJewelData userContinuewPoint, int exchangeCount)
    {
        // A null shop entry sends no request.
        if (userContinuewPoint != null)
        {
            AppDebug.Log("Exec Buy!!", "Develop");
            Dictionary<object, object> parameters = new Dictionary<object, object>
            {
                { "type", (int)userContinuewPoint.shopType},
                { "shop_id", userContinuewPoint.shopItemId },
                { "buy_count", exchangeCount }
            };

            // The request carries the shop type, shop item id and the count chosen in the modal;
            // the reply goes to SuccessedRequestBuy or FailedRequestBuy.
            RequestApiAccess("shop/buy", parameters, SuccessedRequestBuy, true, null, FailedRequestBuy);
        }
    }

    void SuccessedRequestBuy(ServerAccess access, AppData appData)
    {
        AppData addData = appData["action"];
        List<GetGashaItem> getItemList = new List<GetGashaItem>();
        UserCardData retCardData = null;
        // A card_data block in the reply is shared by every item below; without it each item gets
        // a card built from its own master data for the effect.
        if (addData.ContainsKey("card_data"))
        {
            retCardData = new UserCardData(addData["card_data"]);
        }

        if (addData.ContainsKey("get_items"))
        {
            AppData getItems = addData["get_items"];
            if (getItems.ContainsKey("item"))
            {
                AppData itemSet = getItems["item"];
                foreach (AppData data in itemSet.getArray)
                {
                    // Each element under get_items.item becomes one effect entry, created with the
                    // shop entry's itemCount.
                    GetGashaItem getItem = new GetGashaItem(data, continuePointShopData.itemCount);
                    if (null == retCardData)
                    {
                        // 演出用カードデータを作成
                        getItem.UpdateUserCardData(new UserCardData(getItem.mstCardData));
                    }
                    else
                    {
                        // レスポンスからカードデータの取得
                        getItem.UpdateUserCardData(retCardData);
                    }

                    getItemList.Add(getItem);
                }
            }
        }

        // When the reply has no get_items.item, an empty list is still passed on to the effect
        // page.
        ResultGashaData resultData = new ResultGashaData(getItemList, null, 1, new List<UserGashaPointData>(), null, null);
        // The continuation shop type returns to CONTINUE_POINT with its own label and
        // CONTINUE_POINT result type; every other type returns to LAND_SHOP_TOP as a
        // MELTANIA_POINT result.
        resultData.returnPageName = continuePointShopData.mstJewel.shopType == AppDefine.SHOP_TYPE.CONTINUATION ? "CONTINUE_POINT" : "LAND_SHOP_TOP";
        resultData.returnPageButtonText = continuePointShopData.mstJewel.shopType == AppDefine.SHOP_TYPE.CONTINUATION ? "イベントpt交換所へ" : "交換所へ";
        resultData.resultDataType = continuePointShopData.mstJewel.shopType == AppDefine.SHOP_TYPE.CONTINUATION ? ResultGashaData.RESULT_DATA_TYPE.CONTINUE_POINT : ResultGashaData.RESULT_DATA_TYPE.MELTANIA_POINT;
        resultData.backGroundName = "gasha/background/background_default.png";

        Syrobex.PageManager.NewOpen("GASHA_EFFECT", true, resultData);
    }

    void FailedRequestBuy(ServerAccess access, AppData appData)
    {
        // The error is left to the access object's default status handling.
        access.DoneStatusErrorDefault();
    }
    void OnCancelBuy()
    {

    }
}
