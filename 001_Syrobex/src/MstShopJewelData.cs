/*
 * Describes one jewel shop product and the items it grants. The AppData constructor maps the
 * numeric shop_type and the sale_type string onto enums and leaves the item list null. getItemList
 * then loads that list from Cache.mst by itemPackId on first read and keeps it. The int
 * constructor builds a local mock: sale windows relative to AppDateTime.Now, a random payment
 * count, and an item list filled at once, so for a mock getItemList never queries the cache.
 * MstShopJewelRewardData holds one granted item as a reward id and count under a pack id.
 */
using System.Collections.Generic;
using UnityEngine;
using static AppDefine;

/// <summary>
/// ジュエルショップのCSVの情報
/// </summary>
public class MstShopJewelData
{
    /// <summary>
    /// ショップのID
    /// </summary>
    public int shopItemId { get; private set; }

	/// <summary>
	/// ジュエルショップの種類
	/// </summary>
	public SHOP_TYPE shopType{ get; private set; }

	/// <summary>
	/// 商品名
	/// </summary>
	public string setName{ get; private set; }

	/// <summary>
	/// 商品情報ID
	/// </summary>
	public int itemPackId { get; private set; }

	/// <summary>
	/// 購入上限数
	/// </summary>
	public int buyLimitCnt{ get; private set; }

	/// <summary>
	/// 有効期限タイプ
	/// </summary>
    public SALE_TYPE salesType { get; private set; }

	/// <summary>
	/// 販売有効期限 From
	/// </summary>
    public System.DateTime validFrom { get; private set; }

	/// <summary>
	/// 販売有効期限 To
	/// </summary>
    public System.DateTime validTo { get; private set; }
    
	/// <summary>
	/// 表示期間内か判定
	/// </summary>
	public bool isValid{ get{ return AppDateTime.IsWithIn( validFrom, validTo ); }}

	/// <summary>
	/// 表示順
	/// </summary>
	public int orderNo { get; private set; }
    
    /// <summary>
    /// ショップで表示するPOPテキスト
    /// </summary>
    public string text{ get; private set; }
    
    /// <summary>
    /// ショップで新着表示するPOPテキスト
    /// </summary>
    public string strNewReleaseInfo{ get; private set; }
    
    /// <summary>
    /// True only when release_resource is non-empty. The mock constructor never sets that value, so
    /// mock products return false here.
    /// </summary>
    public bool isDispNewRelease{ get{ return !string.IsNullOrEmpty( newReleaseResource ); }}

    string resource;
    /// <summary>
	/// バナー画像のファイル名
	/// </summary>
    public string fileName {
        get {
            // Fills the jewel shop image format with resource; every mock product uses
            // packimage_0001.
            return string.Format( DEFINE_FILE.FORMAT_IMAGE_NAMES[ DEFINE_FILE.IMAGE_TYPE.JEWEL_SHOP_IMAGE ], resource );
        }
    }
    
    string newReleaseResource;
    /// <summary>
	/// 新着バナー画像のファイル名
	/// </summary>
    public string releaseFileName {
        get {
            // string.Format puts an empty string in place of a null argument, so this still
            // returns a name when isDispNewRelease is false.
            return string.Format( DEFINE_FILE.FORMAT_IMAGE_NAMES[ DEFINE_FILE.IMAGE_TYPE.JEWEL_SHOP_RELEASE ], newReleaseResource );
        }
    }

	/// <summary>
	/// 通貨アイテムID
	/// </summary>
	public int paymentItemId { get; private set; }

	/// <summary>
	/// 通貨アイテム数
	/// </summary>
	public int paymentItemNum { get; private set; }

	/// <summary>
	/// 商品パックに含まれるアイテム情報一覧
	/// </summary>
	List<MstShopJewelRewardData>	_getItemList;

    public List<MstShopJewelRewardData> getItemList{
    	get{
    		// Loads the list lazily and caches it. If the cache returns null, the lookup runs
    		// again on the next read.
    		if( _getItemList == null ){
				_getItemList = Cache.mst.GetShopJewelReward( itemPackId );	
			}
			
			return _getItemList;
			
		}
	}
 	
	/// <summary>
	/// Mocデータより初期化
	/// </summary>
	public MstShopJewelData( int _id )
    {
    	shopItemId = _id;
    	itemPackId = _id;
    	orderNo = _id;
    	// Each window starts an hour before construction, so isValid is true right after a mock is
    	// created. Id 3 expires after two hours, id 4 after one minute, and the others after three
    	// days.
    	if( _id == 2 ){
    		salesType = SALE_TYPE.DAYLY;
		    validFrom = AppDateTime.Now.AddHours( -1 );
		    validTo = AppDateTime.Now.AddDays( 3 );
		    buyLimitCnt = 1;
		}else if( _id == 3 ){
    		salesType = SALE_TYPE.LIMITED;
		    validFrom = AppDateTime.Now.AddHours( -1 );
		    validTo = AppDateTime.Now.AddHours( 2 );
		    buyLimitCnt = 5;
		}else{
    		salesType = SALE_TYPE.NORMAL;
		    validFrom = AppDateTime.Now.AddHours( -1 );
		    if( _id == 4 ){
		    	validTo = AppDateTime.Now.AddMinutes( 1 );
		    }else{
		    	validTo = AppDateTime.Now.AddDays( 3 );
		    }
		    // Every mock id other than 2 and 3 gets a buyLimitCnt of 0.
		    buyLimitCnt = 0;
		}
		
		setName = "アイテムセット" + shopItemId;
		
		resource = "packimage_0001";
		
		paymentItemId = 1;
		// The int overload of UnityEngine.Random.Range excludes its upper bound, so this gives 1
		// to 9. It also sets how many mock items the loop below creates.
		paymentItemNum = Random.Range( 1, 10 );
		
		_getItemList = new List<MstShopJewelRewardData>();
		
		// Item ids run on from 401. For example, paymentItemNum 3 gives 401, 402 and 403, each
		// with a random count from 1 to 49.
		var itemId = 401;
		for( var n = 0; n < paymentItemNum; n++ ){
			var item = new MstShopJewelRewardData( itemPackId, itemId + n, Random.Range( 1, 50 ) );
			_getItemList.Add( item );
		}
    }

	/// <summary>
	/// サーバーから取得したAppDataより初期化
	/// </summary>
	public MstShopJewelData( AppData data )
    {
    	shopItemId = (int)data[ "shop_item_id" ];
    	// A shop_type outside 1 to 5 matches no case and leaves shopType at its default enum
    	// value.
    	switch( (int)data[ "shop_type" ] ){ 
    		case 1:	// APA用
    			shopType = SHOP_TYPE.AP;
				break;
			case 2:	// ガチャ用
    			shopType = SHOP_TYPE.BOX;
				break;
			case 3:	// ジュエル用
    			shopType = SHOP_TYPE.ITEMPACK;
				break;
			case 4:	// LIVEコンティニュー用
    			shopType = SHOP_TYPE.CONTINUATION;
				break;
			case 5:
    			shopType = SHOP_TYPE.LAND_POINT;
				break;
		}
    	
    	setName= (string)data[ "name" ];
		
		itemPackId = (int)data[ "shop_item_pack_id" ];
		
		buyLimitCnt = (int)data[ "buy_count_max" ];
		
		orderNo = (int)data[ "order_no" ];
		validFrom = (System.DateTime)data[ "valid_from" ];
		validTo = (System.DateTime)data[ "valid_to" ];
		paymentItemId = (int)data[ "payment_item_id" ];
		paymentItemNum = (int)data[ "payment_item_num" ];
		text = (string)data[ "text" ];
		resource = (string)data[ "resource" ];
		// The match is case-sensitive, and an unknown sale_type string leaves salesType at its
		// default value.
		switch( (string)data[ "sale_type" ] ){
			case "normal":	// 新着表示なし
				salesType = SALE_TYPE.NORMAL;
				break;
			case "daily":	// 日付更新で表示切り替え
				salesType = SALE_TYPE.DAYLY;
				break;
			case "weekly":	// 週表示
				salesType = SALE_TYPE.WEEKLY;
				break;
			case "monthly":	// 月表示
				salesType = SALE_TYPE.MONTHLY;
				break;
			case "limited":	// 期間限定
				salesType = SALE_TYPE.LIMITED;
				break;
		}
		
		strNewReleaseInfo = (string)data["release_text"];
		newReleaseResource = (string)data["release_resource"];
		
		// Null here makes getItemList fetch this pack's items from Cache.mst on first access.
		_getItemList = null;
    }
}


/// <summary>
/// ジュエルショップで購入すると貰えるアイテム情報
/// </summary>
public class MstShopJewelRewardData : MstRewardBaseData
{
	int _rewardId;
    /// <summary>
    /// Returns the item id that one of the two constructors stored; nothing else changes it
    /// afterwards.
    /// </summary>
    public override int rewardId {
        get {
        	return _rewardId;
		}
    }
    
    public int shpItemPackId { get; private set; }
    
	int _rewardValue;
    /// <summary>
    /// Returns the item count that one of the two constructors stored.
    /// </summary>
    public override int rewardValue {
        get {
        	return _rewardValue;
		}
    }

	/// <summary>
	/// 初期化
	/// </summary>
	public MstShopJewelRewardData( AppData data )
	{
		// item_id becomes the reward id and num becomes the reward value, under the row's pack id.
		shpItemPackId = (int)data[ "shop_item_pack_id" ];
		_rewardId = (int)data[ "item_id" ];
		_rewardValue = (int)data[ "num" ];
	}
	
	/// <summary>
	/// Used by the mock product constructor to build items without AppData.
	/// </summary>
	public MstShopJewelRewardData( int packId, int id, int val )
	{
		shpItemPackId = packId;
		_rewardId = id;
		_rewardValue = val;
	}
	
	/// 報酬タイプ
	protected override int _rewardType{ get{ return (int)AppDefine.REWARD_TYPE.GET_ITEM; } }
}
