/// <summary>
/// ボイスデータの種類（MstVoiceData.voiceType）
/// </summary>
public static class DEFINE_VOICE_DATA_TYPE
{
	/// <summary>
	/// ADV の主人公ボイス。100 未満なので通常のADVと同じファイル（VOICE_FILE_TYPE.ADV）に入る
	/// </summary>
	public const int ADVHERO = 1;
}
