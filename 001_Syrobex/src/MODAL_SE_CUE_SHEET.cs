/// <summary>
/// モーダルのボタンで鳴らす SE の ID（DEFINE_SE）
/// </summary>
public static class MODAL_SE_CUE_SHEET
{
	public const int DECIDE_1 = DEFINE_SE.DONE;		// 決定
	public const int DECIDE_2 = DEFINE_SE.SELECT;	// 決定（選択音）
}
