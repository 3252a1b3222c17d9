/// <summary>
/// すごろくのライブミッション(m_event_sugoroku_live_mission)の一行。
/// </summary>
public class MstEventSugorokuLiveMissionData
{
	/// <summary>
	/// Every property casts its appData value when read, so mission_type must hold an int and
	/// description a string.
	/// </summary>
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int liveId			{ get { return (int)appData["live_id"]; } }			// ライブID
	public int missionType		{ get { return (int)appData["mission_type"]; } }	// ミッションの種類
	public string description	{ get { return (string)appData["description"]; } }	// ミッションの説明

	public MstEventSugorokuLiveMissionData( AppData appData )
	{
		this.appData = appData;
	}
}
