/// <summary>
/// 報酬行の基底。派生クラスが自分の列から種類・ID・量を返す。
/// </summary>
public abstract class MstRewardBaseData
{
	// 報酬種類の生の値 ( REWARD_TYPE )
	protected abstract int _rewardType { get; }
	// 報酬種類
	public AppDefine.REWARD_TYPE rewardType { get { return SystemUtility.ConvertEnumVaule<AppDefine.REWARD_TYPE>( _rewardType ); } }
	// 報酬ID(アイテムならアイテムID)
	public abstract int rewardId { get; }
	// 報酬の量
	public abstract int rewardValue { get; }
	// アイテム獲得の報酬か
	public bool isItemData { get { return rewardType == AppDefine.REWARD_TYPE.GET_ITEM; } }
}
