/// <summary>
/// キャラチームマスタ(m_chara_team)の一行。
/// </summary>
public class MstCharaTeamData
{
	/// <summary>
	/// Both values are cast from appData whenever read, so a malformed row throws only at use.
	/// </summary>
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int teamId		{ get { return (int)appData["team_id"]; } }			// チームID
	public string teamName	{ get { return (string)appData["team_name"]; } }	// チーム名

	public MstCharaTeamData( AppData appData )
	{
		this.appData = appData;
	}
}
