/// <summary>
/// 課金パックのおまけ(m_purchase_product_bonus)の一行。bonus_id 毎にまとまる。
/// </summary>
public class MStShopSalesBonusData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	/// <summary>
	/// Every property casts from appData when it is read, so a missing key or a value of another
	/// type throws at that point.
	/// </summary>
	public int bonusId	{ get { return (int)appData["bonus_id"]; } }	// おまけのID
	public int itemNum	{ get { return (int)appData["num"]; } }			// 数
	// アイテム
	public MstItemData mstItem { get { return Cache.mst.GetItemData( (int)appData["item_id"] ); } }

	public MStShopSalesBonusData( AppData appData )
	{
		this.appData = appData;
	}
}
