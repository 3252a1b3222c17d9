/// <summary>
/// 成長ボードのパネル解放コスト(m_growth_panel_cost)の一行。
/// </summary>
public class MstGrowthBoardCostData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	/// <summary>
	/// Only the group key is exposed; any other column of the row is reachable only through
	/// appData.
	/// </summary>
	public int costGroupId { get { return (int)appData["cost_group_id"]; } }	// コストグループID

	public MstGrowthBoardCostData( AppData appData )
	{
		this.appData = appData;
	}
}
