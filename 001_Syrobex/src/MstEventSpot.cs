/// <summary>
/// イベントのスポットマスタ(m_event_spot)の一行。
/// </summary>
public class MstEventSpot
{
	/// <summary>
	/// Fields are cast from appData on each access, so a row without map_spot_id or
	/// stage_resource_id throws only when that field is read.
	/// </summary>
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int eventId			{ get { return (int)appData["event_id"]; } }			// eventId
	public int mapSpotId		{ get { return (int)appData["map_spot_id"]; } }			// マップのスポットID
	public int stageResourceId	{ get { return (int)appData["stage_resource_id"]; } }	// ライブステージのリソース番号

	public MstEventSpot( AppData appData )
	{
		this.appData = appData;
	}
}
