/*
 * Modal for spending a payment item, either jewels or a consumable, to get a shop reward item,
 * with a slider that chooses the count. SetData looks up the shop entry, the payment item and the
 * reward item, and fills the labels. It limits the slider by remaining buys, affordable buys and
 * the room under parkPlayTicketDistributeMaxNum, and it sets isPurchase when even one payment
 * can't be covered. UpdateConsumptionItemView redraws the before-and-after counts and the message
 * for a chosen count, and it reruns on every slider change. The decide button either hands the
 * count to decideAction or opens the purchase flow.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StoneMultipleConsumptionModalController : ModalController {
	/// <summary>
	/// タイトルの下に表示されるtopの挿絵
	/// </summary>
	[SerializeField] [DisplayName("top表示アイテムicon")] private ItemDataView topItemDataView;
    /// <summary>
    /// 購入回数上限値
    /// </summary>
    [SerializeField] [DisplayName("購入回数上限")] private Text txtBuyMaxNum;
    /// <summary>
    /// 残りの購入回数
    /// </summary>
    [SerializeField] [DisplayName("現在の残り購入回数")] private Text txtBoughtNum;
	/// <summary>
	/// 消費アイテム
	/// </summary>
	[SerializeField] [DisplayName("所持消費アイテム")] private ItemDataView paymentItemDataView;
    /// <summary>
    /// 消費後所持アイテム
    /// </summary>
    [SerializeField] [DisplayName("消費後所持消費アイテム数")] private Text txtAfterpaymentItemNum;
    /// <summary>
    /// ツキノジュエル内訳
    /// </summary>
    [SerializeField] [DisplayName("ツキノジュエル内訳")] private GameObject gmoMeltaniaJewel;
	/// <summary>
	/// 消費前有償ツキノジュエル
	/// </summary>
	[SerializeField] [DisplayName("有償ツキノジュエル所持数")] private Text txtBeforeMeltaniaJewel;
	/// <summary>
	/// 消費後有償ツキノジュエル
	/// </summary>
	[SerializeField] [DisplayName("有償ツキノジュエル消費後所持数")] private Text txtAfterMeltaniaJewel;
    /// <summary>
    /// 消費前無償ツキノジュエル
    /// </summary>
    [SerializeField] [DisplayName("無償ツキノジュエル所持数")] private Text txtBeforeFreeMeltaniaJewel;
    /// <summary>
    /// 消費後無償ツキノジュエル
    /// </summary>
    [SerializeField] [DisplayName("無償ツキノジュエル消費後所持数")] private Text txtAfterFreeMeltaniaJewel;
	/// <summary>
	/// 消費先アイテム
	/// </summary>
	[SerializeField] [DisplayName("購入アイテム")] private ItemDataView itemDataView;
	/// <summary>
	/// 持ちアイテム
	/// </summary>
	[SerializeField] [DisplayName("購入後アイテム数")] private Text txtAfterItemNum;
	/// <summary>
	/// 数調整スライダー
	/// </summary>
	[SerializeField] [DisplayName("購入アイテム数選択スライダー")] private CommonSlider slider;
	/// <summary>
	/// 注意文言1
	/// </summary>
	[SerializeField] [DisplayName("注意文言1")] private Text txtMessage1;
	/// <summary>
	/// 注意文言2
	/// </summary>
	[SerializeField] [DisplayName("注意文言2")] private Text txtMessage2;

    // データ
    private MstShopJewelData shopItemData;
	private MstItemData itemData;
	private Action<int> decideAction;
	private bool isPurchase;
    private int itemNum;

    public void SetData(int shopItemId, Action<int> decideAction = null)
    {
		this.decideAction = decideAction;
		var user = Cache.user.param;
		shopItemData = Cache.mst.GetShopJewelData(shopItemId);
        var item = Cache.mst.GetItemData (shopItemData.paymentItemId);
        // Only the first reward entry is used, both here and when the after count is computed.
        itemData = Cache.mst.GetItemData (shopItemData.getItemList[0].rewardId);
		// Num is the payment balance: the user's stone total for GAME_MONEY, otherwise the held
		// count of that item.
		var Num = (item.itemType == AppDefine.ITEM_TYPE.GAME_MONEY) ? user.stone : Cache.user.GetConsumableItem(item.itemId).itemCount;
		// This local hides the itemNum field. The field is set later from maxItemNum.
		var itemNum = Cache.user.GetConsumableItem (itemData.itemId).itemCount;
		//購入回数
		var buyNum = shopItemData.buyLimitCnt - user.meltaniaTicketBoughtCount;

		txtBoughtNum.SetLabel(user.meltaniaTicketBoughtCount);
		txtBuyMaxNum.SetLabel(shopItemData.buyLimitCnt);
		topItemDataView.InitItemData (itemData);
		paymentItemDataView.InitItemData(item, Num);
		itemDataView.InitItemData (itemData, itemNum);
		txtTitle.SetLabel (AppTextData.GetText("Meltanialand", 3001));
		txtMessage1.SetLabel (AppTextData.GetText("Meltanialand", 3002));
		txtMessage2.SetLabel (AppTextData.GetText("Meltanialand", 3003, Cache.mst.parkPlayTicketDistributeMaxNum));

        if (item.itemType == AppDefine.ITEM_TYPE.GAME_MONEY) 
        {
			gmoMeltaniaJewel.SafeActive (true);
			txtBeforeMeltaniaJewel.SetLabel(user.chargedStone); 
			txtBeforeFreeMeltaniaJewel.SetLabel(user.freeStone);
        }

		var maxItemNum = 1;
		// The slider limit starts at the room left under the cap, then drops to the smaller of
		// remaining buys and affordable buys. For example, cap 10 and 3 held give 7. With buyNum
		// 4, Num 50 and a cost of 10, maxBuyItemNum is 5. Since 4 < 5 and 4 < 7, the limit becomes
		// 4.
		var sliderItemNum = Cache.mst.parkPlayTicketDistributeMaxNum - itemNum;
		//購入可能回数
		var maxBuyItemNum = Num / shopItemData.paymentItemNum;
		if (buyNum < maxBuyItemNum) 
		{
			if(buyNum < sliderItemNum) 
			{
				sliderItemNum = buyNum;
			}
		}
		else 
		{
			//アイテム所持による購入限界
			if(maxBuyItemNum < sliderItemNum) 
			{
				sliderItemNum = maxBuyItemNum;
			}
		}

		// isPurchase is true when the balance can't cover one payment. The button then names a
		// purchase of the payment item, and maxItemNum, which is passed twice to the slider and
		// used as the starting count, becomes 0.
		isPurchase = (Num - shopItemData.paymentItemNum) < 0;
		var btnName = isPurchase ? item.itemName + "購入" : "決定";
		decideButton.txtName.SetLabel(btnName);
		maxItemNum = isPurchase ? 0 : maxItemNum; 
        this.itemNum = maxItemNum;
		slider.SetData (sliderItemNum, maxItemNum, maxItemNum, OnSliderValueChange);
		UpdateConsumptionItemView (maxItemNum, shopItemData, this.itemData);  
	}

    /// <summary>
    /// 消費アイテム、持ちアイテムの更新
    /// </summary>
    /// <param name="num"></param>
    private void UpdateConsumptionItemView(int num, MstShopJewelData _shopItemData, MstItemData mItemData)
	{
		// Total cost for num purchases; for example, 3 at 10 each is 30.
		var paymentItemNum = num * _shopItemData.paymentItemNum;
		var user = Cache.user.param;
		var item = Cache.mst.GetItemData (_shopItemData.paymentItemId);
        var Num = (item.itemType == AppDefine.ITEM_TYPE.GAME_MONEY) ? user.stone : Cache.user.GetConsumableItem(item.itemId).itemCount;
        // While isPurchase is set, the remaining balance shows 0 and the reward count stays
        // unchanged.
        var afterpaymentItemNum = isPurchase ? 0 : (Num - paymentItemNum);
		txtAfterpaymentItemNum.SetLabel(afterpaymentItemNum);

		var itemNum = Cache.user.GetConsumableItem(mItemData.itemId).itemCount;
		var afterItemNum = isPurchase ? itemNum : itemNum + (num * _shopItemData.getItemList[0].rewardValue);
        txtAfterItemNum.SetLabel(afterItemNum);

		//ツキノジュエルのみの処理
        if (item.itemType == AppDefine.ITEM_TYPE.GAME_MONEY) 
        {
			// Free stones are spent first and the rest comes from charged stones. For example, 20
			// free, 50 charged and a cost of 30 leave 0 free and 40 charged.
			if(user.freeStone < paymentItemNum)
           		{
				txtAfterFreeMeltaniaJewel.SetLabel(0);
				 txtAfterMeltaniaJewel.SetLabel(isPurchase ? 0 : user.chargedStone - (paymentItemNum - user.freeStone));
			}
			else {
				txtAfterFreeMeltaniaJewel.SetLabel(user.freeStone - paymentItemNum);
				txtAfterMeltaniaJewel.SetLabel(user.chargedStone);
			}
        }

		var message = isPurchase ? "<color=red>消費アイテムが不足しています</color>" : string.Format ("{0}を<color=red>{1}</color>個消費して{2}を<color=red>{3}</color>回復しますか？", item.itemName, paymentItemNum, mItemData.itemName, num);
		txtMessage.SetLabel(message);
	}

    /// <summary>
    /// sliderの数値変更時に呼ばれる
    /// </summary>
    /// <param name="value"></param>
    private void OnSliderValueChange(int value) 
    {
        this.itemNum = value;
        UpdateConsumptionItemView (value, shopItemData, itemData);
	}

    /// <summary>
    /// 決定ボタン事前のフック（引数の型はパネルに合わせて）
    /// </summary>
    public override void OnDecideButton()
    {
		// When the balance is short, the modal cancels and starts the purchase flow. It
		// initializes purchase info, then checks item consumption, then shows the purchase menu,
		// with each step chained by callback.
		if (isPurchase) {
			//購入相当文言の場合は、購入処理を挟む
			OnCancelButton ();
			PurchaseManager.instance.InitPurchaseInfo (EndPurchaseInit);
		} else {
			//通常の決定処理
			this.HideModal ();
			// itemNum holds the last slider value, or maxItemNum from SetData if the slider never
			// moved.
			if (decideAction != null) {
				decideAction (itemNum);
			}
		}
	}

	private void EndPurchaseInit(){
		PurchaseManager.instance.CheckItemConsume (ShowPurchaseMenu, false);
	}

	private void ShowPurchaseMenu(){
		PurchaseManager.instance.ShowPurchaseMenu (null);
	}
}
