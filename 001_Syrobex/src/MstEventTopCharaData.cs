/// <summary>
/// イベントトップに出すキャラのマスタ(m_event_top_chara)の一行。
/// </summary>
public class MstEventTopCharaData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int eventId		{ get { return (int)appData["event_id"]; } }		// eventId
	public int orderNo		{ get { return (int)appData["order_no"]; } }		// 表示順
	/// <summary>
	/// resource is returned as stored, with no path or format applied.
	/// </summary>
	public string resource	{ get { return (string)appData["resource"]; } }		// 画像名

	public MstEventTopCharaData( AppData appData )
	{
		this.appData = appData;
	}
}
