/// <summary>
/// すごろくの周回マスタ(m_event_sugoroku_lap)の一行。周回毎にマップのマスとオブジェクトが変わる。
/// </summary>
public class MstEventSugorokuLapData
{
	/// <summary>
	/// Each getter casts its appData entry at access time; id, lap, group_id and mass_group must be
	/// ints, or that read throws.
	/// </summary>
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int id			{ get { return (int)appData["id"]; } }				// ID
	public int eventId		{ get { return (int)appData["event_id"]; } }		// eventId
	public int lap			{ get { return (int)appData["lap"]; } }				// 周回数
	public int groupId		{ get { return (int)appData["group_id"]; } }		// マップオブジェクトのグループ
	public int massGroup	{ get { return (int)appData["mass_group"]; } }		// マスのグループ

	public MstEventSugorokuLapData( AppData appData )
	{
		this.appData = appData;
	}
}
