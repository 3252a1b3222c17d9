/*
 * Confirms exchanging a payment item for a card reward. SetData shows the reward item, the card
 * and the player's held payment item, and builds the message. Confirming hides the modal and then
 * passes the stored jewel shop entry with a quantity of 1 to the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ContinuePointExchangeConfilmModalController : ModalController
{
	#region SerializeField
	/// <summary>
	/// アイテム.
	/// </summary>
	[SerializeField, DisplayName("アイテム")]
	private ItemDataView itemView = null ;
	/// <summary>
	/// 所持アイテム
	/// </summary>
	[SerializeField, DisplayName("所持アイテム")]
	private ItemDataView haveItemView = null;
	/// <summary>
	/// カード.
	/// </summary>
	[SerializeField, DisplayName("カード")]
	private CardBaseDataView cardView = null;

    #endregion

    #region field
    private Action<MstShopJewelData, int> itemAction = null;
    private MstShopJewelData jewelData = null;
/// <summary>
/// カード名のフォーマット
/// </summary>
private const string cardName = "{0} {1}";
#endregion

    public void SetData(UserContinuePointShopData rewardData, Action<MstShopJewelData, int> callback = null)
    {
        //// アイテム
        itemAction = callback;
        // Kept so the confirm callback can receive the shop entry.
        jewelData = rewardData.mstJewel;
        MstCardData rCard = Cache.mst.GetCardData(rewardData.mstItemData.itemId);
        // The player's stock of the payment item; it is shown in haveItemView and named in the
        // non-continuation message.
        UserItemDataBase haveItem = Cache.user.GetConsumableItem(rewardData.mstJewel.paymentItemId);
        if (null != itemView)
        {
            itemView.InitItemData(rewardData.mstItemData);
            string itemName = itemView.GetItemName();
            // 表示上では加算が行われるのですが、
            // その理由が「消費アイテムが上限…何度も引いた扱い＝加算にしてます」
            // と言われてるので表示上は足してます
            itemName = string.Format("{0}×{1}", itemName, 1);
            itemView.SetItemName(itemName);
            // The cost in this message is the shop entry's paymentItemNum, not a count of the
            // reward.
            message = AppTextData.GetText("Gasha", 1402, rewardData.mstJewel.paymentItemNum, itemName);
        }
        if (null != cardView)
        {
            cardView.InitBaseCardData(rCard);
            // For any shop type other than CONTINUATION, an assigned card view replaces the
            // message above with one naming the payment item, its cost and the card.
            if (rewardData.mstJewel.shopType != AppDefine.SHOP_TYPE.CONTINUATION)
            {
                message = AppTextData.GetText("Shop", 4001, haveItem.itemData.itemName, rewardData.mstJewel.paymentItemNum, rCard.cardName);
            }
        }
        //// 所持アイテム
        if (null != haveItemView && null != haveItem)
        {
            haveItemView.InitItemData(haveItem.itemData, haveItem != null ? haveItem.itemCount : 0);
        }
    }

    public override void OnDecideButton()
    {
        HideModal(() =>
        {
            if (itemAction != null)
            {
                // The quantity is fixed at 1 for this exchange.
                itemAction(jewelData, 1);
            }
        });
    }
}
