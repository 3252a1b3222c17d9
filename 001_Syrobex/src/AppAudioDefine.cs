/// <summary>
/// 画面で鳴らす音の定義
/// </summary>
public static class AppAudioDefine
{
	/// <summary>
	/// SE の ID（DEFINE_SE）
	/// </summary>
	public static class SE
	{
		public const int SE_OK_BUTTON = DEFINE_SE.DONE;	// OKボタン
	}
}
