/*
 * Fills one exchange entry: the points to spend, the resulting count, the item name and the item
 * image. SetData draws all of it. UpdateData refreshes only the two numbers, so it can be called
 * again later without reloading the item. Card items get the character's name in front of a
 * formatted card label, and other items show their plain name.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 
/// ガールズストーリー交換用アイテムデータViewクラス
/// SetDataを行なったオブジェクトの表示をOnにすると表示されます。
/// 
/// </summary>
public class ItemExchangeVeiw : ContentsBehaviour
{
	
	//交換するポイント
	[SerializeField]
	[DisplayName ("交換するポイント")]
	private Text txtMaterialPoint;
	//交換されたアイテム画像
	[SerializeField]
	[DisplayName ("交換されたアイテム画像")]
	private ItemDataView itemDataView;
	//交換されたアイテム名
	[SerializeField]
	[DisplayName ("交換されたアイテム名")]
	private Text txtExchangeItemName;
	//交換されたアイテム数
	[SerializeField]
	[DisplayName ("交換されたアイテム数")]
	private Text txtExchangePoint;

	#region SetData
	/// <summary>
	/// ポイントから、交換できる情報を表示します。
	/// </summary>
	/// <param name="materialPoint">交換ポイント</param>
	/// <param name="exchangePoint">何ptで交換ができるか</param>
	/// <param name="itemData">アイテムデータ</param>
	public void SetData (int materialPoint, int exchangePoint, MstItemData itemData)
	{
		UpdateData (materialPoint, exchangePoint);

		SetExchangeItemName (itemData);
		SetItemImage (itemData);
	}

	/// <summary>
	/// カードかそれ以外かで テキスト表示分け
	/// </summary>
	private void SetExchangeItemName (MstItemData itemData) {

		//カード特有のテキスト
		if (itemData.itemType == AppDefine.ITEM_TYPE.CARD) {
			// A card needs two master lookups, card and then character, to get the character's
			// name. The name is prefixed to text formatted from a common text entry with the item
			// name.
			MstCardData mstCardData = Cache.mst.GetCardData (itemData.itemId);
			MstCharaData mstCharaData = Cache.mst.GetCharaData (mstCardData.charactorId);
			string resultCardTxt = mstCharaData.charaName + " " + string.Format (AppTextData.GetText ("Common", 1004, itemData.itemName));

			txtExchangeItemName.SetLabel (resultCardTxt);
		} else {
			txtExchangeItemName.SetLabel (itemData.itemName);
		}
	}

	private void SetItemImage (MstItemData itemData) {
		//交換されたアイテム画像
		if (itemDataView != null) {
			itemDataView.InitItemData (itemData);
		}
	}
	#endregion

	/// <summary>
	/// 情報更新
	/// </summary>
	/// <param name="materialPoint">交換ポイント</param>
	/// <param name="exchangePoint">交換されたポイント数</param>
	public void UpdateData (int materialPoint, int exchangePoint)
	{
		txtMaterialPoint.SetLabel (materialPoint);
		txtExchangePoint.SetLabel (exchangePoint);
	}
}
