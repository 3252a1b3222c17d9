/// <summary>
/// ガシャポイント(m_gacha_point)の一行。期間限定のポイントは期間中だけ交換に使える。
/// 期間は文字列のまま持つ(AppUtility で変換する)。
/// </summary>
public class MstGashaPointData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int gashaPointId	{ get { return (int)appData["gacha_point_id"]; } }	// ガシャポイントID
	/// <summary>
	/// Points are held as an item; mstItemData resolves this ID through the master cache.
	/// </summary>
	public int itemId		{ get { return (int)appData["item_id"]; } }			// ポイントのアイテムID
	/// <summary>
	/// inSession does not consult this flag, so callers decide whether the period applies.
	/// </summary>
	public bool isLimit		{ get { return (bool)appData["is_limit"]; } }		// 期間限定か
	public int orderNo		{ get { return (int)appData["order_no"]; } }		// 表示順
	/// <summary>
	/// Both period bounds are strings; inSession converts each with AppUtility.GetDateTime on every
	/// read, then checks the current time against the range.
	/// </summary>
	private string validFrom	{ get { return (string)appData["valid_from"]; } }	// 期間の開始
	public string validTo	{ get { return (string)appData["valid_to"]; } }		// 期間の終了
	// ポイントのアイテム
	public MstItemData mstItemData { get { return Cache.mst.GetItemData( itemId ); } }
	// 期間中か
	public bool inSession { get { return AppDateTime.IsWithIn( AppUtility.GetDateTime( validFrom ), AppUtility.GetDateTime( validTo ) ); } }

	public MstGashaPointData( AppData appData )
	{
		this.appData = appData;
	}
}
