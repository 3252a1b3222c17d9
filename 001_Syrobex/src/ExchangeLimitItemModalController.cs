/*
 * Fills a modal that shows an item before and after conversion, with a message built from master
 * data: SetData looks both items up, formats the text, and then passes them to Init for the two
 * item views.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテムが上限までもう少しビュー
/// </summary>
public class ExchangeLimitItemModalController : ModalController {

	/// <summary>
	/// 前カード
	/// </summary>
	[SerializeField, DisplayName("変換前のアイテム")]
	private ItemDataView beforeItemView;

	/// <summary>
	/// 変換後カード
	/// </summary>
	[SerializeField, DisplayName("変換後のアイテム")]
	private ItemDataView afterItemView;

	/// <summary>
	/// 変換アイテム
	/// </summary>
	[SerializeField]
	private Text text;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="beforeItem"></param>
	/// <param name="afterItem"></param>
	private void Init(MstItemData beforeItem, MstItemData afterItem) {
		// Either view is left untouched when its master lookup returned null.
		if(beforeItem != null) {
			this.beforeItemView.InitItemData(beforeItem);
		}
		if (afterItem != null) {
			this.afterItemView.InitItemData(afterItem);
		}
	}

	/// <summary>
	/// データセット
	/// </summary>
	/// <param name="getItem"></param>
	/// <param name="exchangeItemNum"></param>
	public void SetData(GetItemData getItem, int exchangeItemNum) {
		// The before item comes from originalItemId and the after item from itemId; the total in
		// the message is getCount times exchangeItemNum, e.g. 3 × 2 = 6.
		MstItemData beforeItem = Cache.mst.GetItemData(getItem.originalItemId);
		MstItemData afterItem = Cache.mst.GetItemData(getItem.itemId);

		//カードの場合は縁アップ値を取得する
		if(beforeItem.itemType == AppDefine.ITEM_TYPE.CARD) {
			var card = Cache.mst.GetCardData(getItem.originalItemId);
			// For cards the text uses the card's luckMax and name instead of the item name.
			this.text.SetLabel(string.Format(AppTextData.GetText("Common", 30001, card.luckMax, card.cardName, exchangeItemNum, afterItem.itemName, getItem.getCount * exchangeItemNum)));
		} else {
			this.text.SetLabel(string.Format(AppTextData.GetText("Common", 30002, beforeItem.itemName, exchangeItemNum, afterItem.itemName, getItem.getCount * exchangeItemNum)));
		}

		this.Init(beforeItem, afterItem);
	}

}
