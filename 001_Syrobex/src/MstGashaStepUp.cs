/// <summary>
/// ステップアップガシャ(m_gacha_stepup)の一行。
/// </summary>
public class MstGashaStepUp
{
	/// <summary>
	/// Both image names are built on each read by inserting a raw resource column into the format
	/// string for its image type; neither resource column has a property of its own.
	/// </summary>
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int roundCountMax	{ get { return (int)appData["round_count_max"]; } }	// 周回数の上限(0は無制限)
	// ステップ詳細の画像
	public string appealImageFile	{ get { return string.Format( DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.GASHA_STEP_DETAIL], (string)appData["appeal_resource"] ); } }
	// ステップの説明文の画像
	public string stepTextResources	{ get { return string.Format( DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.GASHA_STEP_APPEAL], (string)appData["step_text_resource"] ); } }

	public MstGashaStepUp( AppData appData )
	{
		this.appData = appData;
	}
}
