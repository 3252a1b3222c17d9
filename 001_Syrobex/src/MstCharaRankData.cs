/// <summary>
/// キャラ限界突破ランクマスタ(m_chara_rank)の一行。ランク毎の属性ボーナスと報酬を持つ。
/// </summary>
public class MstCharaRankData
{
	/// <summary>
	/// Each bonus is a direct int cast from appData, made every time the property is read.
	/// </summary>
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int charaId		{ get { return (int)appData["chara_id"]; } }		// キャラID
	public int charaRank	{ get { return (int)appData["chara_rank"]; } }		// ランク
	public int attrRed		{ get { return (int)appData["attr_red"]; } }		// 赤属性ボーナス
	public int attrYellow	{ get { return (int)appData["attr_yellow"]; } }		// 黄属性ボーナス
	public int attrBlue		{ get { return (int)appData["attr_blue"]; } }		// 青属性ボーナス
	/// <summary>
	/// Private; callers reach the reward through rankUpReward, which looks this group up in
	/// Cache.mst on every access.
	/// </summary>
	private int rankUpRewardGroupId	{ get { return (int)appData["rankup_reward_group_id"]; } }	// ランクアップ報酬ID

	// ランクアップ報酬(無ければnull)
	public MstCharaRankUpRewardData rankUpReward { get { return Cache.mst.GetCharaRankUpRewardData( rankUpRewardGroupId ); } }

	public MstCharaRankData( AppData appData )
	{
		this.appData = appData;
	}
}
