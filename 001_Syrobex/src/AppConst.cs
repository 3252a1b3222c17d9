/// <summary>
/// アプリの定数.
/// </summary>
public static class AppConst
{
	/// <summary>
	/// タイトル画面を差し替える期間の ID（マスタ m_title_term の title_term_id）.
	/// </summary>
	public enum TITLE_CHANGE_TITLE_ID
	{
		APRIL_FOOL = 1,
	}
}
