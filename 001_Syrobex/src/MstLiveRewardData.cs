/// <summary>
/// Exposes a live reward drop row to the MstItemGroupData base, reading fields from AppData on each
/// access. itemType is looked up in Cache.mst.item and then cached; it stays 0 and is retried while
/// the item is missing.
/// </summary>
public class MstLiveRewardData : MstItemGroupData
{

	public MstLiveRewardData(AppData appData)
	{
		this.appData = appData;
	}

	public AppData appData { get; protected set; }

	// dropRate:int
	public int rate
	{
		get { return (int)appData["rate"]; }
	}

	// item_type:ITEM_TYPE アイテム種類
	private AppDefine.ITEM_TYPE _itemType;
	public override AppDefine.ITEM_TYPE itemType
	{
		get 
		{
			if (_itemType == 0 && Cache.mst.item.ContainsKey(itemId))
			{
			    _itemType = Cache.mst.item[itemId].itemType;
			}
			return _itemType;
		}
	}

	// item_id:int アイテムID
	public override int itemId
	{ 
		get { return (int)appData["item_id"]; }
	}
	// item_num:int
	public int itemNum
	{
		get { return (int)appData["num"]; }
	}
	// live_id:int ライブID
	public int liveId
	{
		get { return (int)appData["live_id"]; }
	}
}
