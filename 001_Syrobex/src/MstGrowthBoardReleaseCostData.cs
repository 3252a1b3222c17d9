/// <summary>
/// 成長ボードで解放するために必要な成長アイテムのデータ
/// </summary>
public class MstGrowthBoardReleaseCostData
{
    //--------------------------
    // Function
    //--------------------------

    // コンストラクタ
    public MstGrowthBoardReleaseCostData( AppData appData )
    {
        // Row kept as-is; costGroupId, itemId and itemNum read from it on every access.
        this.appData = appData;
    }

    //--------------------------
    // Get : Set
    //--------------------------

    // データ
    public AppData appData
    {
        get;
        private set;
    }
    // コストグループID
    public int costGroupId
    {
        get
        {
            return (int)this.appData[ "cost_group_id" ];
        }
    }

    // アイテムID
    public int itemId
    {
        get
        {
            return (int)this.appData[ "item_id" ];
        }
    }

    // 消費する数
    public int itemNum
    {
        get
        {
            // num is how many of itemId one release consumes.
            return (int)this.appData[ "num" ];
        }
    }
}
