/// <summary>
/// アパートレベル報酬データ.
/// </summary>
public class MstApartmentLevelRewardData : MstRewardBaseData
{
	/// <summary>
	/// Apartment rank reward. The base reward fields are mapped to dormitory reward columns and
	/// read on each access.
	/// </summary>
	public MstApartmentLevelRewardData(AppData appData)
	{
		this.appData = appData;
	}

	public AppData appData {get; private set;}

	/// <summary>
	/// グループID.
	/// </summary>
	public int groupId
	{
		get
		{
			// This is the same column as MstApartmentLevelData.groupId, and it is the key that
			// joins rewards to a rank.
			return (int)appData["dormitory_rank_reward_id"];
		}
	}

    /// <summary>
    /// 種類.
    /// </summary>
    protected override int _rewardType
	{
		get
		{
			return (int)appData["reward_type"];
		}
	}

    /// <summary>
    /// 報酬ID.
    /// </summary>
    public override int rewardId
	{
		get
		{
			return (int)appData["target_id"];
		}
	}

    /// <summary>
    /// 値.
    /// </summary>
    public override int rewardValue
	{
		get
		{
			return (int)appData["num"];
		}
	}

	/// <summary>
	/// 並び順.
	/// </summary>
	public int orderNo
	{
		get
		{
			return (int)appData["order_no"];
		}
	}
}
