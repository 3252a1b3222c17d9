/*
 * Fills a help modal describing the bonus attached to a shop product. A non-empty "ShopBonus" text
 * entry keyed by salesBonusId is used as it stands. Otherwise the text is built from the master
 * bonus list: one sentence for a single bonus item, or a header followed by one line per item when
 * there are several. Furniture items get a prefix from GetItemHeader. When the image view is
 * assigned, it loads an image whose name is formatted from the bonus id.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// ショップの購入ボーナス説明モーダル
/// </summary>
public class ShopPurchaseBonusHelpModal : ModalController
{
	/// <summary>
	/// ボーナス内容
	/// </summary>
	[SerializeField]
	private Text txtBonusItems;
	
	/// <summary>
	/// 購入時に貰える
	/// </summary>
	[SerializeField]
	private GameImageView bonusImage;

	/// <summary>
	/// データ基本情報の設定
	/// </summary>
	/// <param name="productInfo"></param>
	/// <param name="endAction"></param>
	public void SetData(AppProductInfo productInfo, Action endAction = null)
	{
		var itemCount = productInfo.itemCount; // stone+ボーナスで貰える石の数
		var bonusId = productInfo.salesBonusId;
		// デザイン側にすでに定義されている場合はそちらを使用
		var bonusText = AppTextData.GetText("ShopBonus", bonusId);
		var stoneName = Cache.mst.GetItemData(1).itemName;
		// If the bonus list is null or empty, bonusText stays empty and the label is cleared.
		if (string.IsNullOrEmpty(bonusText))
		{
			bonusText = string.Empty;
			var bonusItems = Cache.mst.GetShopSalesBonusList(bonusId);
			if (bonusItems != null)
			{
				if (bonusItems.Count == 1)
				{
					// 購入時に {0}を {1}個 + {2}{3}個プレゼント
					var data = bonusItems[0];
					bonusText = AppTextData.GetText("Shop", 2070,
													stoneName,
													itemCount,
													GetItemHeader(data.mstItem),
													data.mstItem.itemName,
													data.itemNum
					);
				}
				else if (bonusItems.Count > 0)
				{
					// *期間限定*購入時に以下が貰えるよ!
					var fixeText = AppTextData.GetText("Shop", 2071,
													   stoneName,
													   itemCount
					);
					bonusText = fixeText;
					foreach (var bonus in bonusItems)
					{
						// \nスタジオアイテム 星型ペンギンビーンズ * 3
						bonusText += "\n" + AppTextData.GetText("Shop", 2072,
																GetItemHeader(bonus.mstItem),
																bonus.mstItem.itemName,
																bonus.itemNum
						);
					}
				}
			}
		}
		this.txtBonusItems.SetLabel(bonusText);
		// The image view is optional. Unity treats an unassigned or destroyed object as false
		// here, which skips the load.
		if (this.bonusImage)
		{
			this.bonusImage.LoadImageName(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.SHOP_BONUS_HELP], bonusId));
		}
	}

	private string GetItemHeader(MstItemData item)
	{
		// A null item and a non-furniture item both give an empty header, which leaves that format
		// slot blank.
		if (item == null) { return string.Empty; }
		if (item.itemType == AppDefine.ITEM_TYPE.FURNITURE)
		{
			return "スタジオアイテム";
		}
		return string.Empty;
	}
}
