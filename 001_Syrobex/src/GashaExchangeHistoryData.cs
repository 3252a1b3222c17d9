
/// <summary>
/// Wraps one exchange-history entry. Each property reads and casts its key from the stored AppData
/// on every access, with no caching.
/// </summary>
public class GashaExchangeHistoryData
{
	public AppData appData { get; private set; }
	
	public GashaExchangeHistoryData (AppData appData)
	{
		this.appData = appData;
	}

	public int gashaExchangeId
	{
		get{return (int)appData["gacha_exchange_id"];}
	}

	public int gachaPointId
	{
		get{return (int)appData["gacha_point_id"];}
	}

	public int gachaPoint
	{
		get{return (int)appData["gacha_point"];}
	}

	public int itemId
	{
		get{return (int)appData["item_id"];}
	}

	public int num
	{
		get{return (int)appData["num"];}
	}

	public string datetime
	{
		get{return (string)appData["datetime"];}
	}
}
