/// <summary>
/// ガシャ課金情報グループ(m_gacha_payment_group)の一行。グループに属する課金情報を結ぶ。
/// </summary>
public class MstGashaPaymentGroupData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	/// <summary>
	/// A group links to its payment rows through pairs of this ID and paymentId, so one group ID
	/// can appear on several rows.
	/// </summary>
	public int paymentGroupId	{ get { return (int)appData["payment_group_id"]; } }	// グループID
	public int paymentId		{ get { return (int)appData["payment_id"]; } }			// 課金情報ID

	public MstGashaPaymentGroupData( AppData appData )
	{
		this.appData = appData;
	}
}
