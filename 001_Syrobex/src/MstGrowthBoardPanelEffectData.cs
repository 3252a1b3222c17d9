/// <summary>
/// ボードパネルにおける１つの効果データ
/// </summary>
public class MstGrowthBoardPanelEffectData : MstRewardBaseData
{
	//--------------------------
	// Function
	//--------------------------

	// コンストラクタ
	public MstGrowthBoardPanelEffectData( AppData appData )
	{
		// Keeps the raw row. Every property below reads its column from it on each access, not at
		// construction.
		this.appData = appData;
	}

	//--------------------------
	// Get : Set
	//--------------------------
	
	// サーバからの生データ
	public AppData appData
	{ get; private set; }

	// パネル報酬グループID
	public int effectGroupId
	{
		get
		{
			return (int)this.appData[ "panel_reward_group_id" ];
		}
	}

	// パネル報酬グループ表記
	public int effectDesctription
	{
		get
		{
			// effectDesctription is read as an int from panel_reward_description, not as text.
			return (int)this.appData[ "panel_reward_description" ];
		}
	}

	// 表示順
	public int orderNo
	{
		get
		{
			return (int)this.appData[ "order_no" ];
		}
	}
	//--------------------------
	// virtual Function
	//--------------------------
	// 計算タイプ
	public int calcType
	{
		get
		{
			return (int)this.appData[ "calc_type" ];
		}
	}

	// 計算方式 ( REWARD_TYPE )
	protected override int _rewardType
	{
		get
		{			
			// Supplies the base class's raw reward type from the reward_type column.
			return (int)this.appData[ "reward_type" ];
		}
	}

	// 報酬ID
	public override int rewardId
	{
		get
		{
			// target_id is what this effect reports as its reward id.
			return (int)this.appData[ "target_id" ];
		}
	}

	// 報酬の量
	public override int rewardValue
	{
		get
		{
			// target_value is the reward amount.
			return (int)this.appData[ "target_value" ];
		}
	}
}
