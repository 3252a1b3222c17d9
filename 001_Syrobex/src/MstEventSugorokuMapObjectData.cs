/// <summary>
/// すごろくマップのオブジェクト(m_event_sugoroku_map_object)の一行。name がマップ上のオブジェクト名。
/// </summary>
public class MstEventSugorokuMapObjectData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int groupId	{ get { return (int)appData["group_id"]; } }	// グループ
	/// <summary>
	/// name is cast to string on each read, so a null entry gives null; group_id is a direct int
	/// cast.
	/// </summary>
	public string name	{ get { return (string)appData["name"]; } }		// オブジェクト名

	public MstEventSugorokuMapObjectData( AppData appData )
	{
		this.appData = appData;
	}
}
