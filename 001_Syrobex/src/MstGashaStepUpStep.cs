/// <summary>
/// ステップアップガシャの各ステップ(m_gacha_stepup_step)の一行。
/// </summary>
public class MstGashaStepUpStep
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int gashaId		{ get { return (int)appData["gacha_id"]; } }		// ガシャID
	public int stepNo		{ get { return (int)appData["step_no"]; } }			// ステップ番号
	/// <summary>
	/// Each step carries its own roll ID, so roll count, payment group and bonus can change from
	/// one step to the next.
	/// </summary>
	public int gachaRollId	{ get { return (int)appData["gacha_roll_id"]; } }	// このステップのロールID

	public MstGashaStepUpStep( AppData appData )
	{
		this.appData = appData;
	}
}
