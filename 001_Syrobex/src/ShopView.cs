/*
 * Sets up the top shop screen: the sale ribbon shows while any shop sale schedule exists, and the
 * AP, stone and history buttons are bound at once. The purchase button is bound last, after
 * PurchaseManager first initialises purchase info and then checks item consumption, each step
 * starting the next through its callback.
 */
using UnityEngine;

/// <summary>
/// ショップ画面
/// </summary>
public class ShopView : ContentsBehaviour
{
    [SerializeField, DisplayName("セールリボン")] GameObject gmoSaleRibbon = null;                           // セールリボン
    [SerializeField, DisplayName("ツキノジュエル購入ボタン")] ButtonComponent purchaseButton = null;          // ツキノジュエル購入ボタン
    [SerializeField, DisplayName("AP回復ボタン")] ButtonComponent lifeCureButton = null;                     // AP回復ボタン
    [SerializeField, DisplayName("所持ツキノジュエルボタン")] ButtonComponent checkStoneButton = null;        // 所持ツキノジュエルボタン
    [SerializeField, DisplayName("入手履歴ボタン")] ButtonComponent getHistoryButton = null;                 // 入手履歴ボタン
    [SerializeField, DisplayName("利用履歴ボタン")] ButtonComponent useHistoryButton = null;                 // 利用履歴ボタン

    public void Init()
    {
        this.gmoSaleRibbon.SafeActive(0 < Cache.mst.GetShopSaleScheduleList().Count);

        // ボタン初期化
        this.lifeCureButton.SetBtnInit(this.OnPushLifeCureButton);          // AP回復
        this.checkStoneButton.SetBtnInit(this.OnPushCheckStoneButton);      // 所持ツキノジュエル
        this.getHistoryButton.SetBtnInit(this.OnPushGetHistoryButton);      // 入手履歴
        this.useHistoryButton.SetBtnInit(this.OnPushUseHistoryButton);      // 利用履歴

        // 購入情報の初期化
        PurchaseManager.instance.InitPurchaseInfo(() => this.CheckConsume());
    }

    /// <summary>
    /// Second step of the chain; it runs after InitPurchaseInfo calls back.
    /// </summary>
    private void CheckConsume()
    {
        // 消費アイテムのチェック
        PurchaseManager.instance.CheckItemConsume(() => this.InitShopMenu());
    }

    /// <summary>
    /// Binds the purchase button only at the end of the chain, so this class sets no purchase
    /// handler before both PurchaseManager steps have finished.
    /// </summary>
    private void InitShopMenu()
    {
        // 購入情報が回復している場合のみ購入可能
        this.purchaseButton.SetBtnInit(this.OnPushPurchaseButton);
    }

    /// <summary> ツキノジュエル購入ボタンを押したとき </summary>
    public void OnPushPurchaseButton()
    {
        PurchaseManager.instance.ShowPurchaseMenu();
    }

    /// <summary> AP回復ボタンを押したとき </summary>
    private void OnPushLifeCureButton()
    {
        LifeRecoverManager.instance.ShowLifeRecoverMenu();
    }

    /// <summary> 所持ツキノジュエルボタンを押したとき </summary>
    private void OnPushCheckStoneButton()
    {
        DisplayOption option = new DisplayOption("Prefabs/Modal/Shop/ShopHavingStoneModal");
        ModalMonoManager.Open(option);
    }

    /// <summary> 入手履歴ボタンを押したとき </summary>
    private void OnPushGetHistoryButton()
    {
        // Both history buttons open the same modal; the first SetData argument is false here and
        // true for use history, and the other two arguments are the title and the message shown
        // for an empty history.
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Shop/ShopStoneHistoryModal"), true,
            modal =>
            {
                var target = modal as ShopStoneHistoryModal;
                if (null != target)
                {
                    target.SetData(false, "入手履歴", "入手履歴はまだありません。");
                }
            });
    }

    /// <summary> 利用履歴ボタンを押したとき </summary>
    private void OnPushUseHistoryButton()
    {
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Shop/ShopStoneHistoryModal"), true,
            modal =>
            {
                var target = modal as ShopStoneHistoryModal;
                if (null != target)
                {
                    target.SetData(true, "利用履歴", "利用履歴はまだありません。");
                }
            });
    }
}
