/// <summary>
/// SDキャラの定義
/// </summary>
public static class SDDefine
{
	/// <summary>
	/// SDキャラで鳴らす SE の ID（DEFINE_SE）
	/// </summary>
	public enum SE_INDEX
	{
		TOUCH = DEFINE_SE.CHARA_CHTCHED,	// SDキャラに触れた
		CARD_TRAINING = DEFINE_SE.GAUGE_UP,	// トレーニング（経験値が入る）
	}
}
