/// <summary>
/// 番号で呼ぶ SE の ID（SE_番号 = ID）
/// </summary>
public static class ConstantSE
{
	public const int SE_1036 = DEFINE_SE.SD_LANDING;	// SDキャラの着地
	public const int SE_2006 = DEFINE_SE.SD_WALK;		// SDキャラの移動（ジャンプ）
}
