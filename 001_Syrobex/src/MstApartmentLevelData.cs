/// <summary>
/// アパートレベルデータ.
/// </summary>
public class MstApartmentLevelData
{
	/// <summary>
	/// Only the row is stored. Every property reads its column again on each access.
	/// </summary>
	public MstApartmentLevelData(AppData appData)
	{
		this.appData = appData;
	}

	public AppData appData {get; private set;}

	/// <summary>
	/// ランク.
	/// </summary>
	public int rank
	{
		get
		{
			return (int)appData["dormitory_rank"];
		}
	}

    /// <summary>
    /// 必要EXP.
    /// </summary>
    public int exp
	{
		get
		{
			return (int)appData["dormitory_exp"];
		}
	}

	/// <summary>
	/// グループID.
	/// </summary>
	public int groupId
	{
		get
		{
			// The group id is the rank reward id, which links this rank to the rows of
			// MstApartmentLevelRewardData.
			return (int)appData["dormitory_rank_reward_id"];
		}
	}

	/// <summary>
	/// 報酬数
	/// </summary>
	public int rewardCount
	{
		get
		{
			// The reward list is fetched from the cache on every call, just to count it.
			return Cache.mst.GetApartmentLevelRewardList(groupId).Count;
		}
	}

}
