/// <summary>
/// キャラプロフィール経歴マスタ(m_chara_profile_history)の一行。
/// </summary>
public class MstCharaProfileHistoryData
{
	/// <summary>
	/// Properties cast appData values on each read, so a row missing chara_id, year or
	/// profile_content fails only when that property is used.
	/// </summary>
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int charaId				{ get { return (int)appData["chara_id"]; } }			// キャラID
	public int year					{ get { return (int)appData["year"]; } }				// 年(0は年なし)
	public string profileContent	{ get { return (string)appData["profile_content"]; } }	// 経歴の内容

	public MstCharaProfileHistoryData( AppData appData )
	{
		this.appData = appData;
	}
}
