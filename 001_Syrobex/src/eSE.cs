/// <summary>
/// 名前で鳴らす効果音のキュー名（AppAudioManager.PlaySE(string)）.
/// </summary>
public static class eSE
{
	/// <summary>ステータスのスクロール</summary>
	public const string V_STATUS_SCROLL = "V_STATUS_SCROLL";
	/// <summary>ステータスのスクロールの止まり</summary>
	public const string V_STATUS_SCROLL_END = "V_STATUS_SCROLL_END";
}
