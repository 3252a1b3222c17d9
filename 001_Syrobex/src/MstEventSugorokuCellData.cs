/// <summary>
/// すごろくのマス(m_event_sugoroku_cell)の一行。resource はマスの画像の種類。
/// </summary>
public class MstEventSugorokuCellData
{
	/// <summary>
	/// Every field is cast from appData on read; is_treasure and is_mission must already be
	/// booleans, or the cast throws.
	/// </summary>
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int eventId		{ get { return (int)appData["event_id"]; } }		// eventId
	public int group		{ get { return (int)appData["group"]; } }			// マスのグループ
	public int no			{ get { return (int)appData["no"]; } }				// マスの番号
	public string resource	{ get { return (string)appData["resource"]; } }		// マスの画像の種類
	public bool isTreasure	{ get { return (bool)appData["is_treasure"]; } }	// 宝箱マスか
	public bool isMission	{ get { return (bool)appData["is_mission"]; } }		// ミッションマスか

	public MstEventSugorokuCellData( AppData appData )
	{
		this.appData = appData;
	}
}
