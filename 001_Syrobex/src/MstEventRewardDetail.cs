/// <summary>
/// イベント報酬の詳細情報(アイテムなど)
/// </summary>
public class MstEventRewardDetail {
    public AppData appData { get; private set; }			// 親から受け取ったDictionaryデータ
	public int id				{ get { return (int)appData["id"]; } }					// ID
	public int rewardDetailId 	{ get { return (int)appData["reward_detail_id"]; } }	// 日本語表記にすると「報酬詳細ID」
	private int _rewardType 	{ get { return (int)appData["reward_type"]; } }			// 報酬アイテムがカードかアイテムかなど.
	/// <summary>
	/// The raw reward_type is cast to the enum without a range check, so an unknown number passes
	/// through as an unnamed enum value.
	/// </summary>
	public AppDefine.REWARD_TYPE rewardType { get { return (AppDefine.REWARD_TYPE)_rewardType; } }
	public int targetId 		{ get { return (int)appData["target_id"]; } }			// ターゲットID(アイテムID等)
	public int num 				= 0;   													// 報酬数
	public int orderNo 			{ get { return (int)appData["order_no"]; } }			// 配列用Index

	/// <summary>
	/// Leaves appData null; only num can be used on such an instance.
	/// </summary>
	public MstEventRewardDetail(){}

	public MstEventRewardDetail(AppData _appData)
	{
		this.appData = _appData;
		this.num = 0;
		// num is reset to 0 first and is set only inside this callback, so it stays 0 if the
		// callback does not run.
		appData.GetData("num",(val)=>{
			this.num = (int)val;
		});
	}


	/// <summary>
	/// 報酬Itemデータ取得
	/// </summary>
	public MstItemData GetItemData() {
		return Cache.mst.GetItemData(targetId);
	}

}
