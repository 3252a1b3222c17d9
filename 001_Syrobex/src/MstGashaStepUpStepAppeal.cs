/// <summary>
/// ステップアップガシャのステップ毎の追加情報(m_gacha_stepup_step_appeal)の一行。
/// resource_type が表示する部品の種類(GashaStepInfoItemView.AddInfoPartType)。
/// </summary>
public class MstGashaStepUpStepAppeal
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int gashaId			{ get { return (int)appData["gacha_id"]; } }		// ガシャID
	public int stepNo			{ get { return (int)appData["step_no"]; } }			// ステップ番号
	/// <summary>
	/// Kept as a raw int with no enum conversion here; gashaId with stepNo tie the row to the
	/// MstGashaStepUpStep it belongs to.
	/// </summary>
	public int resource_type	{ get { return (int)appData["resource_type"]; } }	// 部品の種類
	public string text			{ get { return (string)appData["text"]; } }			// 部品に出す文

	public MstGashaStepUpStepAppeal( AppData appData )
	{
		this.appData = appData;
	}
}
