/// <summary>
/// キャラプロフィール項目名マスタ(m_chara_profile_title)の一行。
/// </summary>
public class MstCharaProfileTitleData
{
	/// <summary>
	/// プロフィールの種類。MstCharaProfileData.type と比べる値で、None は種類を問わない検索に使う。
	/// Type 1 is taken by the secret profiles (CharaProfileContentType.Secret).
	/// </summary>
	public enum ProfileType
	{
		None = 0,
		CV = 2,		// CV名
		Artist,		// ARTIST名
		BirthDay,	// 誕生日
		BloodType,	// 血液型
	}

	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ

	public MstCharaProfileTitleData( AppData appData )
	{
		this.appData = appData;
	}
}
