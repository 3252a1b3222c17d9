/// <summary>
/// ガシャスケジュール(m_gacha_schedule)の一行。期間は文字列のまま持つ(AppUtility で変換する)。
/// </summary>
public class MstGashaScheduleData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int gashaId		{ get { return (int)appData["gacha_id"]; } }		// ガシャID
	public int gashaGroupId	{ get { return (int)appData["gacha_group_id"]; } }	// ガシャグループID
	/// <summary>
	/// ID of the gacha point this schedule awards, matching MstGashaPointData.gashaPointId.
	/// </summary>
	public int gashaPointId	{ get { return (int)appData["gacha_point_id"]; } }	// 貯まるガシャポイント
	/// <summary>
	/// Kept as raw strings; MstGashaData.inSchedule converts both with AppUtility.GetDateTime
	/// before testing the current time against them.
	/// </summary>
	public string validFrom	{ get { return (string)appData["valid_from"]; } }	// 開催期間の開始
	public string validTo	{ get { return (string)appData["valid_to"]; } }		// 開催期間の終了

	public MstGashaScheduleData( AppData appData )
	{
		this.appData = appData;
	}
}
