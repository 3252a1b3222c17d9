/// <summary>
/// Exposes one live mission reward row to the MstRewardBaseData base by overriding its type, target
/// id and amount getters, each read from AppData on every access.
/// </summary>
public class MstLiveMissionRewardData : MstRewardBaseData
{
	public MstLiveMissionRewardData(AppData appData)
	{
		this.appData = appData;
	}

	public AppData appData { get; private set; }


	public int id
	{
		get { return (int)appData["id"]; }
	}
	public int rewardGroupId
	{
		get { return (int)appData["live_mission_reward_group_id"]; }
	}

	// rewarType:M_LIVE_REWARD_TYPE
	protected override int _rewardType
	{
		get { return (int)appData["reward_type"]; }
	}
	// rewardId:int
	public override int rewardId
	{
		get { return (int)appData["target_id"]; }
	}

	// rewardValue:int
	public override int rewardValue
	{
		get { return (int)appData["num"]; }
	}

}
