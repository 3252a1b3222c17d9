/// <summary>
/// すごろくイベントマスタ(m_event_sugoroku)の一行。
/// </summary>
public class MstEventSugorokuData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	/// <summary>
	/// The item property resolves this ID through Cache.mst on each access, so it follows the
	/// master currently loaded.
	/// </summary>
	public int itemId	{ get { return (int)appData["item_id"]; } }		// イベントポイントのアイテムID
	public int spotId	{ get { return (int)appData["spot_id"]; } }		// ライブをするスポット
	// イベントポイントのアイテム
	public MstItemData item { get { return Cache.mst.GetItemData( itemId ); } }

	public MstEventSugorokuData( AppData appData )
	{
		this.appData = appData;
	}
}
