/// <summary>
/// お出掛けDB情報
/// </summary>
public class MstMapSpotOutingRewardData
{
	/// <summary>
	/// 初期化
	/// </summary>
    public  MstMapSpotOutingRewardData( AppData appData )
    {
    	// The indexer is cast straight to int, so a missing or non-integer column throws instead
    	// of defaulting.
    	rewardId = (int)appData[ "reward_id" ];
		rewardValue = (int)appData[ "num" ];
		itemId = (int)appData[ "item_id" ];
		rate = (int)appData[ "rate" ];
    }
    
    /// <summary>
	/// リストID
	/// </summary>
    public int rewardId { get; private set; }
	/// <summary>
	/// 値
	/// </summary>
    public int rewardValue { get; private set; }
	/// <summary>
	/// アイテムID
	/// </summary>
    public int itemId { get; private set; }
	/// <summary>
	/// アイテム情報の取得
	/// </summary>
	public MstItemData itemData{
		// Looked up again on every access, so a change to the item cache shows through here.
		get{ return Cache.mst.GetItemData(itemId);}
	}
	/// <summary>
	/// 当選率
	/// </summary>
    public int rate { get; private set; }
}
