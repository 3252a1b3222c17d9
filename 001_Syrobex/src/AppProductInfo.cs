/*
 * Builds one purchasable product from an AppData record, filling each field from its key when
 * present and from a default otherwise. It also answers whether the product can still be bought
 * and whether a time falls within its sale period. Only product_id is read without a ContainsKey
 * check.
 */
using System;

/// <summary>
/// 課金商品一つ（stoneShop/list の products の一件）.
/// 販売期間は valid_from〜valid_to、購入回数の上限 purchase_count_max（0 は無制限）と購入済み purchase_count.
/// </summary>
public class AppProductInfo
{
	public string productId { get; private set; }
	/// <summary>販売スケジュールID.</summary>
	public int salesId { get; private set; }
	public string itemName { get; private set; }
	/// <summary>表示用の価格.</summary>
	public string price { get; private set; }
	/// <summary>購入で得る石の数.</summary>
	public int itemCount { get; private set; }
	public int salesBonusId { get; private set; }
	/// <summary>セール品か（sale_type が normal 以外）.</summary>
	public bool isSalesItem { get; private set; }
	public string strSalesTalk { get; private set; }
	public string strSpecialHeader { get; private set; }
	public DateTime startTime { get; private set; }
	public DateTime endTime { get; private set; }
	public int maxCount { get; private set; }
	public int restCount { get; private set; }

	/// <summary>回数の上限が無いか、まだ残っているか.</summary>
	public bool canPurchase
	{
		// Example: maxCount 3 with 3 purchased gives restCount 0, so this is false; maxCount 0
		// gives true whatever the count.
		get { return maxCount <= 0 || restCount > 0; }
	}

	public AppProductInfo(AppData data)
	{
		productId = (string)data["product_id"];
		salesId = data.ContainsKey("sales_schedule_id") ? (int)data["sales_schedule_id"] : 0;
		itemName = data.ContainsKey("name") ? (string)data["name"] : productId;
		price = data.ContainsKey("price") ? (string)data["price"] : string.Empty;
		itemCount = data.ContainsKey("item_count") ? (int)data["item_count"] : 0;
		salesBonusId = data.ContainsKey("sales_bonus_id") ? (int)data["sales_bonus_id"] : 0;
		// Only a present sale_type other than "normal" marks a sale item; a missing key counts as
		// not on sale.
		isSalesItem = data.ContainsKey("sale_type") && (string)data["sale_type"] != "normal";
		strSalesTalk = data.ContainsKey("sales_talk") ? (string)data["sales_talk"] : string.Empty;
		strSpecialHeader = data.ContainsKey("special_header") ? (string)data["special_header"] : string.Empty;
		startTime = data.ContainsKey("valid_from") ? (DateTime)data["valid_from"] : DateTime.MinValue;
		// A missing valid_from opens the period at DateTime.MinValue, and a missing valid_to falls
		// back to AppDefine.indefinitePeriodTo.
		endTime = data.ContainsKey("valid_to") ? (DateTime)data["valid_to"] : AppDefine.indefinitePeriodTo;
		maxCount = data.ContainsKey("purchase_count_max") ? (int)data["purchase_count_max"] : 0;
		int count = data.ContainsKey("purchase_count") ? (int)data["purchase_count"] : 0;
		// Clamped at zero, so having bought more than the maximum, for example 5 of 3, still gives
		// 0 rather than -2.
		restCount = Math.Max(0, maxCount - count);
	}

	/// <summary>now が販売期間内か.</summary>
	public bool IsInScedule(DateTime now)
	{
		// Both ends are inclusive, so the exact start and end instants count as on sale.
		return startTime <= now && now <= endTime;
	}
}
