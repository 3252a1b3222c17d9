/// <summary>
/// ガシャを回す回数毎のデータ(m_gacha_roll)の一行。
/// </summary>
public class MstGashaRollData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	/// <summary>
	/// Referenced by MstGashaData.gachaRollId and MstGashaStepUpStep.gachaRollId; paymentGroupId
	/// then leads to the payment options and gashaBonusId to the bonus rows.
	/// </summary>
	public int gashaRollId		{ get { return (int)appData["gacha_roll_id"]; } }		// ロールID
	public int rollCount		{ get { return (int)appData["roll_count"]; } }			// 回す回数
	public int paymentGroupId	{ get { return (int)appData["payment_group_id"]; } }	// 課金情報グループ
	public int gashaBonusId		{ get { return (int)appData["gacha_bonus_id"]; } }		// おまけのID

	public MstGashaRollData( AppData appData )
	{
		this.appData = appData;
	}
}
