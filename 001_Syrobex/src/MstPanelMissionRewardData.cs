/// <summary>
/// パネルミッションの報酬(m_panel_mission_reward)の一行。
/// </summary>
public class MstPanelMissionRewardData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	/// <summary>
	/// The item ID has no property; itemData reads item_id and resolves it through the master cache
	/// on each access.
	/// </summary>
	public int num { get { return (int)appData["num"]; } }		// 数
	// アイテム
	public MstItemData itemData { get { return Cache.mst.GetItemData( (int)appData["item_id"] ); } }

	public MstPanelMissionRewardData( AppData appData )
	{
		this.appData = appData;
	}
}
