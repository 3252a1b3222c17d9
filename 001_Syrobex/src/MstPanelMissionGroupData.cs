/*
 * Wraps one panel mission group row and reads its columns by key on each access. rewardDatas turns
 * panelMissionCompleteRewardId into the reward list through the master cache each time it is read,
 * and rewardReceiveType says how the player takes those rewards.
 */
using System.Collections.Generic;

/// <summary>
/// パネルミッションのグループ(m_panel_mission_group)の一行。グループのレベルで引く。
/// </summary>
public class MstPanelMissionGroupData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	// 全部達成したときの報酬ID
	public int panelMissionCompleteRewardId	{ get { return (int)appData["panel_mission_complete_reward_id"]; } }
	// 報酬の受け取り方(1:そのまま受け取る 2:交換一覧から選ぶ)
	public int rewardReceiveType { get { return (int)appData["reward_receive_type"]; } }
	// 全部達成したときの報酬(無ければnull)
	public List<MstPanelMissionCompleteRewardData> rewardDatas { get { return Cache.mst.GetPanelMissionCompleteRewardData( panelMissionCompleteRewardId ); } }

	public MstPanelMissionGroupData( AppData appData )
	{
		this.appData = appData;
	}
}
