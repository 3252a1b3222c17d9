/// <summary>
/// ガシャポイント交換リストの商品(m_gacha_exchange_item)の一行。
/// </summary>
public class MstGashaExchangeItemData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int exchangeListId	{ get { return (int)appData["exchange_list_id"]; } }	// 交換リストID
	/// <summary>
	/// Position inside the list; display order comes from orderNo instead, so the two can differ.
	/// </summary>
	public int listNo			{ get { return (int)appData["list_no"]; } }				// リスト内の番号
	public int itemId			{ get { return (int)appData["item_id"]; } }				// アイテムID
	public int itemNum			{ get { return (int)appData["num"]; } }					// アイテム数
	/// <summary>
	/// Cost in gacha points, the point type being the one the owning MstGashaExchangeData names
	/// through gashaPointId.
	/// </summary>
	public int gashaPoint		{ get { return (int)appData["gacha_point"]; } }			// 必要なポイント
	public int orderNo			{ get { return (int)appData["order_no"]; } }			// 表示順
	/// <summary>
	/// Read straight from the row; this class does no count or point check of its own.
	/// </summary>
	public bool isExchange		{ get { return (bool)appData["is_exchange"]; } }		// 交換できるか
	// アイテム
	public MstItemData mstItemData { get { return Cache.mst.GetItemData( itemId ); } }

	public MstGashaExchangeItemData( AppData appData )
	{
		this.appData = appData;
	}
}
