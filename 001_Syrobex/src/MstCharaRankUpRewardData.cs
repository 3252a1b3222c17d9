/// <summary>
/// キャラ限界突破報酬マスタ(m_chara_rankup_reward)の一行。アイテムかプロフィール解禁のどちらか。
/// </summary>
public class MstCharaRankUpRewardData : MstRewardBaseData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	protected override int _rewardType	{ get { return (int)appData["reward_type"]; } }
	/// <summary>
	/// target_id holds the item or the profile to unlock, depending on reward_type.
	/// </summary>
	public override int rewardId		{ get { return (int)appData["target_id"]; } }
	/// <summary>
	/// num is cast to int on each read, like the other fields.
	/// </summary>
	public override int rewardValue		{ get { return (int)appData["num"]; } }
	// プロフィール解禁の報酬か
	public bool isGetProfile { get { return rewardType == AppDefine.REWARD_TYPE.PROF_RELEACE; } }

	public MstCharaRankUpRewardData( AppData appData )
	{
		this.appData = appData;
	}
}
