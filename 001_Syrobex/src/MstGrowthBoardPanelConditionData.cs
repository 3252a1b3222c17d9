/// <summary>
/// 成長ボードのパネル解放条件(m_growth_board_panel_condition)の一行。
/// </summary>
public class MstGrowthBoardPanelConditionData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int conditionGroupId	{ get { return (int)appData["condition_group_id"]; } }	// 条件グループID
	public int conditionValue	{ get { return (int)appData["condition_value"]; } }		// 必要な値
	// 条件の種類
	public DEFINE_GROWTH_BOARD.PANEL_CONDITION_TYPE conditionType
	{
		// The raw condition_type integer is converted on every read; this class only stores
		// conditionValue, and how it is compared depends on the type returned here.
		get { return SystemUtility.ConvertEnumVaule<DEFINE_GROWTH_BOARD.PANEL_CONDITION_TYPE>( (int)appData["condition_type"] ); }
	}

	public MstGrowthBoardPanelConditionData( AppData appData )
	{
		this.appData = appData;
	}
}
