/// <summary>
/// すごろくの周回報酬(m_event_sugoroku_lap_reward)。value 周目に達すると受け取れる。
/// </summary>
public class MstEventSugorokuLapRewardData : MstEventRewardData
{
	/// <summary>
	/// appData comes from MstEventRewardData; this class overrides id and value with its own keys
	/// and adds lap.
	/// </summary>
	public MstEventSugorokuLapRewardData( AppData data ) : base( data ){}

	public override int id		{ get { return (int)appData["id"]; } }		// 報酬ID
	public override int value	{ get { return (int)appData["value"]; } }	// 受け取りに必要な周回
	public int lap				{ get { return (int)appData["lap"]; } }		// 周回の区分
}
