/*
 * Confirms using an item to recover action points. SetData shows the item with its held count and
 * its count after use, and fills the confirmation and description texts. It also shows the action
 * points before and after recovery, with any amount above the maximum shown as "(+n)". For item id
 * 1 with too few held, the modal switches to purchase mode: the decide button is relabelled and,
 * when pressed, closes the modal and starts the purchase flow. SetDecideButton routes the caller's
 * decide action through OnDecideButton so that this check always runs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 体力回復商品購入モーダル
/// </summary>
public class ShopLifeRecoverConfilmModal : ModalController
{
    /// <summary>
    /// 説明
    /// </summary>
    [SerializeField, DisplayName("")]
    private Text confilmText;

    /// <summary>
    /// アイテム説明
    /// </summary>
    [SerializeField, DisplayName("説明")]
    private Text descriptionText;

    /// <summary>
    /// アイテムデータ
    /// </summary>
    [SerializeField]
    private GetItemDataView useItemInfo;

    /// <summary>
    /// 回復前ラベル
    /// </summary>
    [SerializeField, DisplayName("回復前 AP")]
    private Text txtBeforeLife;
    /// <summary>
    /// 回復後
    /// </summary>
    [SerializeField, DisplayName("回復後 AP")]
    private Text txtAfterLife;

    /// <summary>
    /// 購入用アイテムか
    /// </summary>
    private bool isPurchase;

    /// <summary>
    /// アイテムマスターデータ
    /// </summary>
    private MstItemData itemData;

    /// <summary>
    /// 決定ボタンのアクション
    /// </summary>
    private System.Action decideAction;


    public void SetData(int useItemID, int havingItemCount, int consumeCount, int recoverPt)
    {
        //UI
        if (useItemInfo != null)
        {
            // The after-use count is passed unclamped, so it can be negative when consumeCount is
            // more than the user holds.
            useItemInfo.InitRewardData(useItemID, havingItemCount, havingItemCount - consumeCount);
        }

        itemData = Cache.mst.GetItemData(useItemID);
        if (itemData != null)
        {
            confilmText.SetLabel(AppTextData.GetText("Shop", 2041, itemData.itemName, consumeCount, recoverPt));
            descriptionText.SetLabel(AppTextData.GetText("Shop", 2042, itemData.itemName));

            // Purchase mode is set only when the master item is found, the item id is 1 and the
            // held count falls short of consumeCount.
            if (useItemID == 1 && 0 > havingItemCount - consumeCount)
            {
                isPurchase = true;
            }
        }
        
        //回復前
        if(Cache.user.param.nowActionPt > Cache.user.param.actionPtMax)
        {
            // Points above the maximum show as overflow. For example, a maximum of 100 with 120
            // current shows "100(+20)".
            txtBeforeLife.SetLabel(Cache.user.param.actionPtMax + "(+" + (Cache.user.param.nowActionPt - Cache.user.param.actionPtMax) + ")");
        }
        else
        {
            txtBeforeLife.SetLabel(Cache.user.param.nowActionPt);
        }

        //回復後
        int recovered = Cache.user.param.nowActionPt + recoverPt;
        // For example, with a maximum of 100, 80 current plus 50 recovered gives 130, which shows
        // as "100(+30)". With 30 current the total is 80, which shows as "80".
        string recoverScore = string.Format("{0}", recovered > Cache.user.param.actionPtMax ? Cache.user.param.actionPtMax : recovered);
        bool isOver = recovered > Cache.user.param.actionPtMax;
        if (isOver)
        {
            recoverScore += string.Format("(+{0})", recovered - Cache.user.param.actionPtMax);
        }
        txtAfterLife.SetLabel(recoverScore);
    }

    /// <summary>
    /// 初期設定
    /// </summary>
    protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper();

        if (isPurchase)
        {
            // itemData is non-null here, because isPurchase is set only inside the null check in
            // SetData.
            decideButton.txtName.SetLabel(itemData.itemName + "購入");
        }
    }

    /// <summary>
    /// 決定ボタン
    /// </summary>
    /// <param name="option"></param>
    public override void SetDecideButton(BtnOption option)
    {
        if (option != null)
        {
            // The caller's action is kept, and the option is pointed at OnDecideButton before the
            // base wires the button. A press therefore checks purchase mode first.
            this.decideAction = option.action;
            option.action = OnDecideButton;
        }

        base.SetDecideButton(option);
    }

    /// <summary>
    /// 決定ボタン押下
    /// </summary>
    public override void OnDecideButton()
    {
        //購入へ
        if (isPurchase)
        {
            // The modal closes before the purchase flow starts. The flow then runs
            // InitPurchaseInfo, then CheckItemConsume, then ShowPurchaseMenu, each starting the
            // next through its callback.
            OnCancelButton();
            PurchaseManager.instance.InitPurchaseInfo(EndPurchaseInit);
        }
        //決定ボタンのアクションを呼ぶ
        else if (decideAction != null) decideAction();
    }

    //課金回復の場合の処理
    private void EndPurchaseInit()
    {
        // The second argument is false. When the check completes, the purchase menu is opened
        // through ShowPurchaseMenu.
        PurchaseManager.instance.CheckItemConsume(ShowPurchaseMenu, false);
    }

    //課金画面へ
    private void ShowPurchaseMenu()
    {
        PurchaseManager.instance.ShowPurchaseMenu(null);
    }
}
