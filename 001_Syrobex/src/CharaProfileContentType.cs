/// <summary>
/// キャラプロフィールの内容の種類（MstCharaProfileData.type の値. 2 からは MstCharaProfileTitleData.ProfileType）.
/// </summary>
public enum CharaProfileContentType
{
	/// <summary>シークレット</summary>
	Secret = 1,
}
