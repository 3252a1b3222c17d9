using System.Collections.Generic;
/// <summary>
/// おでかけ報酬DB情報
/// </summary>
public class MstOutingSpotRewardData
{
	/// <summary>
	/// リワーIDのAppDataから初期化
	/// </summary>
    public  MstOutingSpotRewardData( AppData appData )
    {
    	// Each column is cast directly, so a missing or non-integer column throws.
    	spotId = (int)appData[ "map_spot_id" ];
    	
		drawingItemId = (int)appData[ "drawing_item_id" ];
		
		countId = (int)appData[ "drawing_count_id" ];
		
		// Resolved once in the constructor, so the drawing item master must already be loaded when
		// this row is built. Later cache changes are not seen.
		drawingItemList = Cache.mst.GetDrawingItemList( drawingItemId );
    }
    
    /// <summary>
	/// おでかけ先ID
	/// </summary>
    public int spotId { get; private set; }
    /// <summary>
	/// 報酬ID
	/// </summary>
    public int drawingItemId { get; private set; }
    /// <summary>
	/// 回数ID
	/// </summary>
    public int countId { get; private set; }
    /// <summary>
	/// 報酬情報
	/// </summary>
    public List<MstDrawingItemData> drawingItemList{ get; private set; }
}
