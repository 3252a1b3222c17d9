// 成長ボードにおいて入手可能なアイテムのデータ
public class MstGrowthItemData : MstItemGroupData
{
    //--------------------------
    // Function
    //--------------------------

    // コンストラクタ
    public MstGrowthItemData( AppData appData ) : base( )
    {
        // Stores the row that itemId, categoryId and size read on each access.
        this.appData = appData;
    }

    //--------------------------
    // Get : Set
    //--------------------------

    // 生データ
    public AppData appData
    {
        get;
        protected set;
    }

    // １度にもらえる量
    public int GetReceiveMax()
    {
        // Looks up the user's scrounge information and picks a scrounge table row from
        // contributionMaxCount. It then returns that row's limit for this item's size. Every
        // failure path logs and returns 0.
        UserScroungeInformationData dataUserSci = Cache.user.scroungeInformation;
        if( dataUserSci == null )
        {
            AppDebug.LogError( "Cache.user.scroungeInformation is null", "Develop" );
            return 0;
        }
        
        int receiveMax = 0;
        // The table index wraps by count, so indexes run from 0 to count - 1; with 3
        // entries and contributionMaxCount 9, 9 % 3 gives index 0.
        int scroungeCount = Cache.mst.GetCountScroungeData();
        // With an empty table the index falls back to 0, avoiding a modulo by zero.
        int listIdx = scroungeCount > 0 ? dataUserSci.contributionMaxCount % scroungeCount : 0;
        MstScrounge mScrounge = Cache.mst.GetScroungeData(listIdx);
        if( mScrounge != null )
        {
            // Matching is exact and case-sensitive: size "M" returns scrounge_m.
            switch( this.size )
            {
                case "SS":
                    receiveMax = mScrounge.scrounge_ss;
                break;
                case "S":
                    receiveMax = mScrounge.scrounge_s;
                break;
                case "M":
                    receiveMax = mScrounge.scrounge_m;			
                break;
                case "L":
                    receiveMax = mScrounge.scrounge_l;			
                break;
                default:
                    // Any other size, including null, leaves receiveMax at 0.
                    AppDebug.LogError( "サイズ指定の無いアイテムです " + this.itemId + " " + this.size, "Develop" );			
                break;
            }
        }
        else
        {
            AppDebug.LogError( "mScrounge is null " + listIdx, "Develop" );
        }
        return receiveMax;
    }

    //--------------------------
    // Get : Set
    //--------------------------
    public override AppDefine.ITEM_TYPE itemType
    {
        // Fixed as GROW_ITEM whatever the row holds, unlike MstItemData, which converts item_type.
        get { return AppDefine.ITEM_TYPE.GROW_ITEM; } 
    }

    public override int itemId
    {
        // Supplies the abstract itemId of MstItemGroupData. The base class's itemName and
        // description therefore come from Cache.mst.GetItemData with this id.
        get { return (int)this.appData[ "item_id" ]; }
    }

    public int categoryId
    {
        get { return (int)this.appData[ "category_id" ]; }
    }

    // サイズ
    public string size
    {
        get { return (string)this.appData[ "size" ]; }
    }
}
