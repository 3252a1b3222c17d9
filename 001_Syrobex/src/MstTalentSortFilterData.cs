/// <summary>
/// 図鑑ソートフィルター(m_talent_sort_filter)の一行。フィルター毎にキャラグループを並べる。
/// </summary>
public class MstTalentSortFilterData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int filterId	{ get { return (int)appData["filter_id"]; } }	// フィルターID
	/// <summary>
	/// One row per filter and group pair, so a filter listing several groups appears as several
	/// rows with the same filterId.
	/// </summary>
	public int groupId	{ get { return (int)appData["group_id"]; } }	// キャラグループID

	public MstTalentSortFilterData( AppData appData )
	{
		this.appData = appData;
	}
}
