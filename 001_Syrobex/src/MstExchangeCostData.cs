/// <summary>
/// イベント交換所の素材コスト(m_event_exchange_cost)の一行。
/// </summary>
public class MstExchangeCostData
{
	/// <summary>
	/// Each getter reads and casts its column from this row on every access, so a missing key or a
	/// value of another type fails at the read, not at construction.
	/// </summary>
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int costId	{ get { return (int)appData["cost_id"]; } }		// コストID
	private int itemId	{ get { return (int)appData["item_id"]; } }		// 素材のアイテムID
	public int itemNum	{ get { return (int)appData["num"]; } }			// 必要な数
	// 素材のアイテム
	public MstItemData item { get { return Cache.mst.GetItemData( itemId ); } }

	public MstExchangeCostData( AppData appData )
	{
		this.appData = appData;
	}
}
