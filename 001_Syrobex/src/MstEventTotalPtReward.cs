/// <summary>
/// 累計ポイント報酬(m_event_total_point_reward)。全体の累計と自分のポイントの両方が
/// 届いたときに受け取れる。
/// </summary>
public class MstEventTotalPtReward : MstEventRewardData {
	public MstEventTotalPtReward(AppData data) : base(data){}

	public override int id		{ get { return (int)appData["total_point_reward_id"]; } }	// 報酬ID
	/// <summary>
	/// total_point is unboxed as long, so it must be stored as a long; a boxed int there throws
	/// InvalidCastException.
	/// </summary>
	public long totalPoint		{ get { return (long)appData["total_point"]; } }			// 必要な全体の累計ポイント
	public int personalPoint	{ get { return (int)appData["event_point"]; } }				// 必要な自分のポイント
}
