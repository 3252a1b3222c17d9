/// <summary>
/// Exposes one main story reward row to MstRewardBaseData by reading each value from the stored
/// AppData on every access, so nothing is copied at construction. rewardId and targetId both read
/// target_id, and rewardValue and num both read num.
/// </summary>
public class MstMainStoryRewardData : MstRewardBaseData
{
	public AppData appData{ get; private set; }

	public int id {
		get {
			return ( int )appData[ "id" ];
		}
	}

	public int mainStoryRewardId {
		get {
			return ( int )appData[ "main_story_reward_id" ];
		}
	}
	
	protected override int _rewardType {
		get {
			return ( int )appData[ "reward_type" ];
		}
	}
	
	public override int rewardId {
		get {
			return ( int )appData[ "target_id" ];
		}
	}
	
	public int targetId {
		get {
			return ( int )appData[ "target_id" ];
		}
	}
	
	public override int rewardValue {
		get {
			return ( int )appData[ "num" ];
		}
	}
	
	public int num {
		get {
			return ( int )appData[ "num" ];
		}
	}
	
	public int level {
		get {
			return ( int )appData[ "level" ];
		}
	}

	public MstMainStoryRewardData( AppData appData )
	{
		this.appData = appData;
	}
}
