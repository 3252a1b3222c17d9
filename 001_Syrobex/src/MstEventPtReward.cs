/// <summary>
/// Point reward entry: it overrides the base id and value to read the point reward id and the
/// required event points, and resolves its reward through the base class's first detail row.
/// </summary>
public class MstEventPtReward : MstEventRewardData {
    // 各PT報酬の状態(クライアント側のみで使用)
    public AppDefine.EVENT_REWARD_STATUS state = AppDefine.EVENT_REWARD_STATUS.NOT_RELEACE;

	public MstEventPtReward(AppData data) : base(data){}

	public override int 	id		{ get { return (int)appData["point_reward_id"]; } }	// 報酬ID
	public override int     value	{ get { return (int)appData["event_point"]; } }		// 報酬を得るために必要なポイント
	public int 				eventPt	{ get { return value; } }								// 報酬を得るために必要なポイント
	public int 				ptRewardId	{ get { return id; } }								// pt報酬ID

	/// <summary>
	/// 報酬データ取得: 先頭の詳細報酬の targetId を T のマスタ（MstMainStoryData ならストーリー、ほかはアイテム）から引く
	/// </summary>
	public T GetRewardData<T>() where T : class {
		var detail = GetRewardDetailData();
		// Null here means the detail lookup failed, and the base method has already logged it.
		if (detail == null) return null;
		// Any other T is looked up as an item; a T that does not match gives null through the as
		// cast.
		if (typeof(T) == typeof(MstMainStoryData)) return Cache.mst.GetMainStoryData(detail.targetId) as T;
		return Cache.mst.GetItemData(detail.targetId) as T;
	}
}
