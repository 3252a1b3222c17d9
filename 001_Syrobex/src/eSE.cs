/// <summary>
/// スクロールで鳴らす SE の ID（DEFINE_SE）
/// </summary>
public static class eSE
{
	public const int V_STATUS_SCROLL = DEFINE_SE.SLIDE;			// スクロール中
	public const int V_STATUS_SCROLL_END = DEFINE_SE.SLIDE_END;	// スクロールが止まった
}
