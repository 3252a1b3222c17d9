/// <summary>
/// pt報酬受け取り情報
/// </summary>
public class MstEventPtRewardReceive {
    /// <summary>
    /// Wraps one received point reward record; its point_reward_id key is the same key
    /// MstEventPtReward reads for its id.
    /// </summary>
    public AppData appData { get; private set; }	// 親から受け取ったDictionaryデータ
	public int eventId			{ get { return (int)appData["event_id"]; } }		// eventId
	public int userId			{ get { return (int)appData["user_id"]; } }			// userId
	public int ptRewardId		{ get { return (int)appData["point_reward_id"]; } }	// pt報酬ID

	public MstEventPtRewardReceive(AppData appData) {
		this.appData = appData;
	}
}
