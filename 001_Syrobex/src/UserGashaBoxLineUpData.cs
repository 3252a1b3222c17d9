/// <summary>
/// Holds one prize line in a gacha box: the item, its amount, its total lots and how many have been
/// drawn. UserGashaBoxData builds it from master data with zero draws and later sets only drawCount
/// through UpdateData(int). It can also be filled fully from server data. remnant is lots minus
/// draws, so 5 lots with 2 drawn leaves 3. mstItemData looks up the item in Cache.mst on each
/// access, and appData returns an empty map.
/// </summary>
public class UserGashaBoxLineUpData : BaseUserData
{
    public int itemId;
    public int itemNum;
    public int lotCount;
    public int lineupNo;
    public int drawCount;

    public UserGashaBoxLineUpData(AppData appData)
    {
        UpdateData(appData);
    }

	public UserGashaBoxLineUpData(MstGashaBoxLineUpData _mstData)
	{
		this.lineupNo = _mstData.lineupNo;
		this.lotCount = _mstData.lotCount;
		this.drawCount = 0;
		this.itemId = _mstData.itemId;
		this.itemNum = _mstData.itemNum;
	}

    /// <summary>
    /// アイテムマスター
    /// </summary>
    public MstItemData mstItemData
    {
        get
        {
            return Cache.mst.GetItemData(this.itemId);
        }
    }

    /// <summary>
    /// ガチャ残数
    /// </summary>
    public int remnant 
    {
        get
        {
            return this.lotCount - this.drawCount;
        }
    }

    public override void UpdateData(AppData appData)
    {
        appData.GetData("item_id", (val) => this.itemId = (int)val);
        appData.GetData("num", (val) => this.itemNum = (int)val);
        appData.GetData("lot_count", (val) => this.lotCount = (int)val);
        appData.GetData("lineup_no", (val) => this.lineupNo = (int)val);
        appData.GetData("draw_count", (val) => this.drawCount = (int)val);
    }

	public void UpdateData(int count)
	{
		this.drawCount = count;
	}

    /// <summary>
    /// データ登録用AppData
    /// </summary>
    /// <value>The app data.</value>
    public override AppData appData
    {
        get
        {
            var result = TreeData.Map;
            return result;
        }
    }
}
