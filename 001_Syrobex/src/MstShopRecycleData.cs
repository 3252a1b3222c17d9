/// <summary>
/// ショップに並べるリサイクルアイテム情報
/// </summary>
public class MstShopRecycleData
{
	/// <summary>
	/// データのセット
	/// </summary>
    public MstShopRecycleData( AppData data )
    {
    	// Only the row is stored. Each getter below reads and casts its column whenever it is
    	// accessed, not during construction.
    	appData = data;
	}
    /// <summary>
	/// AppData形式保存用
	/// </summary>
    public AppData appData { get; private set;}

    public int shopRecycleId {
        get{ return (int)appData[ "shop_recycle_id" ];}
    }

    public int categoryId {
        get{ return (int)appData[ "category_id" ];}
    }

    public int recyclePoint {
        get{ return (int)appData[ "recycle_point" ];}
    }

    public int itemId {
        get{ return (int)appData[ "item_id" ];}
    }

    public int itemNum {
        get{ return (int)appData[ "num" ];}
    }

    public int orderNo {
        get{ return (int)appData[ "order_no" ];}
    }

    public int exchangeMax {
        get{ return (int)appData[ "exchange_count_max" ];}
    }

    public string resetTerm {
        get{ return (string)appData[ "reset_term" ];}
    }

    public System.DateTime from {
        get{ return (System.DateTime)appData[ "valid_from" ];}
    }

    public System.DateTime to {
        get{ return (System.DateTime)appData[ "valid_to" ];}
    }

    /// <summary>
    /// Looks up itemId in Cache.mst on every read.
    /// </summary>
    public MstItemData item{ get{return Cache.mst.GetItemData( itemId );}}
	
	/// <summary>
	/// An exact, case-sensitive match of reset_term against "daily".
	/// </summary>
	public bool isDaily{ get{ return resetTerm == "daily"; } }
	
	/// <summary>
	/// Compares only the year of valid_from. For example, a date in 2016 gives false and one in
	/// 2017 gives true.
	/// </summary>
	public bool isLimitedFrom{ get{ return from.Year >= 2017; } }
	
	/// <summary>
	/// Compares only the year of valid_to. For example, a date in 2037 gives true and one in 2038
	/// gives false.
	/// </summary>
	public bool isLimitedTo{ get{ return to.Year < 2038; } }
	
	/// <summary>
	/// Passes the from and to columns to AppDateTime.IsWithIn, reading both again on every access.
	/// </summary>
	public bool isSalesPeriod{ get{ return AppDateTime.IsWithIn( from, to ); } }
}
