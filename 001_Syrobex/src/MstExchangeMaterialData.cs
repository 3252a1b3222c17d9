/// <summary>
/// イベント交換所の素材(m_event_exchange_material)の一行。ヘッダに所持数を出すアイテム。
/// </summary>
public class MstExchangeMaterialData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int eventId	{ get { return (int)appData["event_id"]; } }	// eventId
	/// <summary>
	/// Kept private, so callers use item, which fetches the item master entry by this ID on every
	/// access rather than caching it.
	/// </summary>
	private int itemId	{ get { return (int)appData["item_id"]; } }		// 素材のアイテムID
	// 素材のアイテム
	public MstItemData item { get { return Cache.mst.GetItemData( itemId ); } }

	public MstExchangeMaterialData( AppData appData )
	{
		this.appData = appData;
	}
}
