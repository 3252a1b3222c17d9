/// <summary>
/// Holds one reward row of an achievement reward group: achievementRewardId groups the rows, and
/// each row gives a reward type, a target ID, a count and a required level, all cast from AppData
/// in the constructor.
/// </summary>
public class MstAchievementRewardData
{
	public MstAchievementRewardData(AppData data)
	{
        appData = data;
        id = (int)appData["id"];
        achievementRewardId = (int)appData["achievement_reward_id"];
        rewardType = (int)appData["reward_type"];
        targetId = (int)appData["target_id"];
        num = (int)appData["num"];
        level = (int)appData["level"];
    }
    public AppData appData { get; protected set; }

	// ID
	public int id
	{
		get;
		private set;
	}

	// リワードグループID
	public int achievementRewardId
	{
		get;
		private set;
	}

	// 報酬タイプ
	public int rewardType
	{
		get;
		private set;
	}

	// 報酬ターゲットID
	public int targetId
	{
		get;
		private set;
	}

	//報酬個数
	public int num
	{
		get;
		private set;
	}

	//必要レベル
	public int level
	{
		get;
		private set;
	}
}
