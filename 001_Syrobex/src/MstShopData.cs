/// <summary>
/// ショップ(m_shop)の一行。アイテム購入にかかる有償の数。
/// </summary>
public class MstShopData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int shopId			{ get { return (int)appData["shop_id"]; } }				// ショップID
	/// <summary>
	/// Price of the shop entry as read from the row; the class does no balance check against it.
	/// </summary>
	public int virtualMoneyNum	{ get { return (int)appData["virtual_money_num"]; } }	// かかる数

	public MstShopData( AppData appData )
	{
		this.appData = appData;
	}
}
