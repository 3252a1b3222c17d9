/*
 * Lets the user choose between recovering action points with jewels or with an item. Preparation
 * requests "shop/ap/top", stores the response as UseShopItemApiData and only then finishes the
 * base preparation. Both failure paths set isError and hide the modal. Each button calls its
 * stored callback, if there is one, and then hides the modal.
 */
using UnityEngine;

/// <summary>
/// 体力回復用モーダル
/// </summary>
public class ShopLifeRecoverModal : ModalController
{
    /// <summary>
    /// ジュエルを利用するボタン
    /// </summary>
    [SerializeField]
    private ButtonComponent useMoneyButton;

    /// <summary>
    /// アイテムを利用するボタン
    /// </summary>
    [SerializeField]
    private ButtonComponent useItemButton;

    /// <summary>
    /// アイテムジュエル
    /// </summary>
    private UseShopItemApiData useShopItemData;

    /// <summary>
    /// ジュエルで回復action
    /// </summary>
    public System.Action<MstShopData> selStoneAction;

    /// <summary>
    /// アイテムで回復action
    /// </summary>
    public System.Action selItemAction;

    /// <summary>
    /// データセット
    /// </summary>
    public void SetData(System.Action<MstShopData> _selStoneAction, System.Action _selItemAction)
    {
        this.selStoneAction = _selStoneAction;
        this.selItemAction = _selItemAction;
    }

    /// <summary>
    /// 事前準備
    /// </summary>
    protected override void ViewActionPrep()
    {
        ApiAccessRapper apiCom = new ApiAccessRapper();
        // The request gets three callbacks: one for success, one for giving up on the connection
        // and one for a server error. Only the success path continues preparation.
        apiCom.RequestApiAccess("shop/ap/top", null, SuccessedGetTop, true, GiveUpGetTop, ErrorGetTop, Access.LOADER_TYPE.Normal);
    }

    //成功
    private void SuccessedGetTop(ServerAccess access, AppData appData)
    {
        // The response's action node is parsed before base.ViewActionPrep, so useShopItemData is
        // set before the modal moves on.
        this.useShopItemData = new UseShopItemApiData(appData["action"]);
        base.ViewActionPrep();
    }

    //通信失敗
    private void GiveUpGetTop(Access access)
    {
        // A connection failure is marked as an error and closes the modal without finishing
        // preparation.
        isError = true;
        HideModal();
    }

    //エラー
    private void ErrorGetTop(ServerAccess access, AppData appData)
    {
        isError = true;
        HideModal();
    }


    /// <summary>
    /// 初期設定
    /// </summary>
    protected override void ViewActionWillApper()
    {
        // The buttons are wired before the base appear step runs.
        this.useMoneyButton.SetBtnInit(this.OnPushMoneyButton);
        this.useItemButton.SetBtnInit(this.OnPushItemButton);
        base.ViewActionWillApper();
    }

    /// <summary>
    /// ジュエルボタンが押されたときの処理
    /// </summary>
    private void OnPushMoneyButton()
    {
        if (this.selStoneAction != null)
        {
            // The shop data from the response goes to the jewel callback. The caller receives it
            // and performs the purchase.
            this.selStoneAction(this.useShopItemData.shopData);
        }
        HideModal();
    }

    /// <summary>
    /// アイテムボタンが押されたときの処理
    /// </summary>
    private void OnPushItemButton()
    {
        if (this.selItemAction != null)
        {
            this.selItemAction();
        }
        // The item button passes nothing back. The caller chooses the item, for example through
        // the item selection modal.
        HideModal();
    }
}
