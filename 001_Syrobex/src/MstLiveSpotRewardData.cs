public class MstLiveSpotRewardData : MstItemGroupData
{
	public MstLiveSpotRewardData(AppData appData)
	{
		this.appData = appData;
	}

	public AppData appData
	{
		get;
		protected set;
	}

	// item_type:ITEM_TYPE アイテム種類
	private AppDefine.ITEM_TYPE _itemType;
	public override AppDefine.ITEM_TYPE itemType
	{
		get 
		{
			// Zero means "not cached", so unknown items are looked up again on every read.
			if (_itemType == 0)
			{
				if(Cache.mst.item.ContainsKey(itemId)) {
					_itemType = Cache.mst.item[itemId].itemType;
				}
			}
			return _itemType;
		}
	}

	/// <summary>
	/// Gets the map spot identifier.
	/// </summary>
	/// <value>The map spot identifier.</value>
	public int spotId
	{ 
		get { return (int)appData["map_spot_id"]; }
	}

	/// <summary>
	/// Gets the item identifier.
	/// </summary>
	/// <value>The item identifier.</value>
	public override int itemId
	{ 
		get { return (int)appData["item_id"]; }
	}
	// item_num:int
	public int itemNum
	{
		get { return (int)appData["num"]; }
	}

	// dropRate:int
	public int rate
	{
		get { return (int)appData["rate"]; }
	}

	public int orderNo
	{
		get
		{
			int no = 0;
			// order_no is optional; when it is absent this returns 0.
			appData.GetData("order_no", delegate(AppData val) { no = (int)val; });
			return no;
		}
	}
}
