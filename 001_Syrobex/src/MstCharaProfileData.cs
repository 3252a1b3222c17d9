/// <summary>
/// キャラプロフィールマスタ(ms_chara_profile)の一行。type はプロフィールの種類
/// (MstCharaProfileTitleData.ProfileType、1 はシークレット)。
/// </summary>
public class MstCharaProfileData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	/// <summary>
	/// Each field is read from appData at access time with a direct cast, so a missing or
	/// differently typed entry throws on read, not in the constructor.
	/// </summary>
	public int profileId	{ get { return (int)appData["profile_id"]; } }		// プロフィールID
	public int charaId		{ get { return (int)appData["chara_id"]; } }		// キャラID
	public int type			{ get { return (int)appData["type"]; } }			// プロフィールの種類
	public string title		{ get { return (string)appData["title"]; } }		// 見出し
	public string content	{ get { return (string)appData["content"]; } }		// 内容
	public int voiceId		{ get { return (int)appData["voice_id"]; } }		// 紐づくボイスID
	// 最初から解放されているか
	public bool isDefaultReleased { get { return (bool)appData["is_default_released"]; } }

	public MstCharaProfileData( AppData appData )
	{
		this.appData = appData;
	}
}
