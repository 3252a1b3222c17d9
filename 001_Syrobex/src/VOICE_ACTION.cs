/// <summary>
/// アパートの行動ボイスのファイルID（AppDefine.VOICE_FILE_TYPE の40番台）
/// </summary>
public static class VOICE_ACTION
{
	public const int COSTUME = 45;	// 着替え（GetUseFileId で 40 のファイルになる）
}
