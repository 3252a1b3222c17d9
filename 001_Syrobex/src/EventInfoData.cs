/// <summary>
/// Two small records filled from optional response keys: EventInfoData holds an event id and reward
/// flags, and GashaRollData holds a roll count and a payment id. Each also exposes getData, which
/// returns TreeData.Map.
/// </summary>
public class EventInfoData
{
	public int id;
	public bool isInitialized;
	public bool isPointReward;
	public bool isExchangeRewardExists;
	private bool _isRankingReward;

	public EventInfoData()
	{
	}

	public EventInfoData( AppData appData )
	{
		// Set before parsing, so a payload without initialized counts as initialized. The
		// parameterless constructor leaves it false.
		this.isInitialized = true;

		appData.GetData("event_id", val => { this.id = (int)val; });
		appData.GetData("initialized", val => { this.isInitialized = (bool)val; });
		appData.GetData("point_reward_exists", val => { this.isPointReward = (bool)val; });
		appData.GetData("ranking_reward_exists", val => { this._isRankingReward = (bool)val;});
		appData.GetData("exchange_reward_exists", val => { this.isExchangeRewardExists = (bool)val;});
	}

	/// <summary>
	/// Requires both the server flag and a ranking reward set in master for this event id.
	/// </summary>
	public bool isRankingReward {
		get {
			return this._isRankingReward && Cache.mst.IsSetEventRankingReward( this.id );
		}
	}

	public AppData getData {
		get {
			return TreeData.Map;
		}
	}

	public bool isReward {
		get{ return this.isPointReward || this.isRankingReward; }
	}

}

public class GashaRollData
{
	public int rollCount;
	public int paymentId;

	public GashaRollData()
	{
	}

	public GashaRollData( AppData appData )
	{
		appData.GetData( "roll_count", val => { this.rollCount = (int)val; });
		appData.GetData( "payment_id", val => { this.paymentId = (int)val; });
	}

	public AppData getData {
		get {
			return TreeData.Map;
		}
	}
}
