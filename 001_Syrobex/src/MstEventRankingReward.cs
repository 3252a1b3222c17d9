/*
 * Wraps one ranking reward record, tied to the rank it starts from, and gets its rewards as the
 * list of detail rows that share its reward_detail_id.
 */
using System.Collections.Generic;

public class MstEventRankingReward {
    public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int eventId 			{ get { return (int)appData["event_id"]; } }			// eventId
	public int rankingRewardId	{ get { return (int)appData["ranking_reward_id"]; } }	// ランキング報酬ID
	public int rankFrom			{ get { return (int)appData["rank_from"]; } }			// ランク
	public int rankingDetailId	{ get { return (int)appData["reward_detail_id"]; } }	// 詳細報酬ID

	/// <summary>
	/// 報酬詳細を取得.
	/// </summary>
	/// <returns>The reward detail list.</returns>
	public List<MstEventRewardDetail> GetRewardDetailList() {
		return Cache.mst.GetEventRewardDetail(rankingDetailId); // Listで帰ってくる
	}

	/// <summary>
	/// Leaves appData null, and the setter is private, so none of the properties can be read on
	/// such an instance.
	/// </summary>
	public MstEventRankingReward() {}

	public MstEventRankingReward(AppData appData) {
		this.appData = appData;
	}
}
