/// <summary>
/// 成長ボードの完成報酬(m_growth_board_complete_reward)の一行。
/// </summary>
public class MstGrowthBoardCompleteRewardData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	/// <summary>
	/// Matches MstGrowthBoardData.completeRewardGroupId; a board finds its completion rewards
	/// through this shared group ID.
	/// </summary>
	public int completeRewardGroupId	{ get { return (int)appData["complete_reward_group_id"]; } }	// 完成報酬のグループ
	/// <summary>
	/// Its meaning depends on rewardType, which converts the raw reward_type integer to
	/// AppDefine.REWARD_TYPE through SystemUtility.ConvertEnumVaule.
	/// </summary>
	public int targetId	{ get { return (int)appData["target_id"]; } }	// 報酬のID(アイテムID等)
	public int num		{ get { return (int)appData["num"]; } }			// 報酬の数
	// 報酬の種類
	public AppDefine.REWARD_TYPE rewardType { get { return SystemUtility.ConvertEnumVaule<AppDefine.REWARD_TYPE>( (int)appData["reward_type"] ); } }

	public MstGrowthBoardCompleteRewardData( AppData appData )
	{
		this.appData = appData;
	}
}
