/// <summary>
/// イベント報酬関連で使用.
/// </summary>
public class MstEventRewardData {
	/// <summary>
	/// Base for event reward rows; subclasses override id and value to read their own keys.
	/// </summary>
	public AppData appData { get; protected set; }				// 親から受け取ったDictionaryデータ
	public virtual int id { get; protected set; }				// ID
	public int eventId  { get { return (int)appData["event_id"]; } }			// eventId
	public int rewardDetailId { get { return (int)appData["reward_detail_id"]; } }	// 詳細報酬ID

	/// <summary>
	/// With no override these auto properties stay 0, since this constructor never sets them.
	/// </summary>
	public virtual int value { get; protected set; }			// 各々報酬用の汎用値



	/// <summary>
	///詳細報酬取得.
	/// </summary>
	/// <returns>The reward detail data.</returns>
	public MstEventRewardDetail GetRewardDetailData() {
		// Only the first detail row is used; extra rows with the same id are ignored.
		var itemList = Cache.mst.GetEventRewardDetail(rewardDetailId); // Listで帰ってくる
        if (itemList != null) {
            foreach (var item in itemList) {
                return item;
            }
        }
        // Reached when the list is null or empty; callers must handle the null return.
        AppDebug.LogError("イベントpt報酬参照に失敗しました。", "Develop");
        return null;
	}

	/// <summary>
	/// マスタデータの初期化
	/// </summary>
	/// <param name="appData">App data.</param>
	public MstEventRewardData(AppData appData) {
		this.appData = appData;
	}
}
