//----------------------------------------------------------------------------
// マスターデータ　サイドストーリー報酬情報
//----------------------------------------------------------------------------
public class MstSideStoryRewardData
{
	/// <summary>
	/// Initializes a new instance of the <see cref="MstSideStoryRewardData"/> class.
	/// </summary>
	/// <param name="appData">App data.</param>
	public MstSideStoryRewardData( AppData appData )
	{
		// One reward line; several rows can share the same side_story_reward_id.
		this.appData = appData ;
	}


	/// <summary>
	/// The app data.
	/// </summary>
	/// <value>The app data.</value>
	public AppData appData { get; protected set ; }


	/// <summary>
	/// ID
	/// </summary>
	/// <value>The identifier.</value>
	public int id
	{
		get
		{
			return (int)appData[ "id" ] ;
		}
	}


	/// <summary>
	/// 報酬ID
	/// </summary>
	/// <value>The reward identifier.</value>
	public int rewardId
	{
		get
		{
			return (int)appData[ "side_story_reward_id" ] ;
		}
	}


	/// <summary>
	/// 報酬種別
	/// </summary>
	/// <value>The type of the reward.</value>
	public int rewardType
	{
		get
		{
			return (int)appData[ "reward_type" ] ;
		}
	}


	/// <summary>
	/// アイテムID
	/// </summary>
	/// <value>The item identifier.</value>
	public int itemId
	{
		get
		{
			// The target_id key holds either an item or another target, depending on rewardType.
			return (int)appData[ "target_id" ] ;
		}
	}


	/// <summary>
	/// 個数
	/// </summary>
	/// <value>The num.</value>
	public int num
	{
		get
		{
			return (int)appData[ "num" ] ;
		}
	}


	/// <summary>
	/// レベル
	/// </summary>
	/// <value>The level.</value>
	public int level
	{
		get
		{
			// Read without any check; rows that do not use it still need the key present, or the
			// getter throws.
			return (int)appData[ "level" ] ;
		}
	}
}
