using static AppDefine;
/// <summary>
/// ショップ楽曲詳細情報データ
/// </summary>
public class MstShopMusicData
{
	/// <summary>
	/// 初期化
	/// </summary>
    public  MstShopMusicData(AppData data)
    {
    	// music_id is read a second time below with the same result. The cost item is resolved
    	// now, so the item master must be loaded first.
    	shopMusicId = (int)data[ "shop_music_id" ];
    	
    	musicId = (int)data[ "music_id" ];
    	
    	costItemNum = (int)data[ "cost_item_num" ];
    	
    	int itemId = (int)data[ "cost_item_id" ];
    	costItem = Cache.mst.GetItemData( itemId );
    	
    	musicId = (int)data[ "music_id" ];
    	
    	orderNo = (int)data[ "order_no" ];
    	
    	validFrom = (System.DateTime)data[ "valid_from" ];
    	
    	valiTo = (System.DateTime)data[ "valid_to" ];
    }

    /// ショップ楽曲ID
    public int shopMusicId { get; private set; }

    /// 楽曲ID
    public int musicId { get; private set; }
    

	/// <summary>
	/// 通貨アイテム
	/// </summary>
	public MstItemData costItem{ get; private set; }

	/// <summary>
	/// 通貨アイテム数
	/// </summary>
	public int costItemNum { get; private set; }
	
    /// <summary>
	/// 表示順
	/// </summary>
	public int orderNo { get; private set; }

	/// <summary>
	/// 販売有効期限 From
	/// </summary>
    public System.DateTime validFrom { get; private set; }

	/// <summary>
	/// 販売有効期限 To
	/// </summary>
    public System.DateTime valiTo { get; private set; }
    
    /// <summary>
    /// Looked up on every access using musicId.
    /// </summary>
    public MstLiveMusicData releaseMusicDat{ get{ return Cache.mst.GetLiveMusicData( musicId ); } }
}
