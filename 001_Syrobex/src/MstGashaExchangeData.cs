/// <summary>
/// ガシャポイント交換所(m_gacha_exchange)の一行。ポイント毎の交換リストを結ぶ。
/// </summary>
public class MstGashaExchangeData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int gashaExchangeId	{ get { return (int)appData["gacha_exchange_id"]; } }	// 交換所ID
	/// <summary>
	/// Resolved to its point row through mstGashaPointData, which does a fresh cache lookup on each
	/// read.
	/// </summary>
	public int gashaPointId		{ get { return (int)appData["gacha_point_id"]; } }		// 使うガシャポイント
	/// <summary>
	/// Shares its key with MstGashaExchangeItemData.exchangeListId, which is how an exchange
	/// reaches its list of goods.
	/// </summary>
	public int exchangeListId	{ get { return (int)appData["exchange_list_id"]; } }	// 交換リストID
	// 使うガシャポイント
	public MstGashaPointData mstGashaPointData { get { return Cache.mst.GetGashaPointData( gashaPointId ); } }

	public MstGashaExchangeData( AppData appData )
	{
		this.appData = appData;
	}
}
