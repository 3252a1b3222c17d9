/// <summary>
/// 称号マスタ(m_user_title)の一行。称号はアイテムでもあり、item_id で引く。
/// </summary>
public class MstDegreeData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int itemId		{ get { return (int)appData["item_id"]; } }			// アイテムID
	public int categoryId	{ get { return (int)appData["category_id"]; } }		// 分類(0は分類なし、999はその他、他はキャラID)
	public int orderNo		{ get { return (int)appData["order_no"]; } }		// 表示順
	// 称号画像(アイテムの画像名)
	public string degreePath
	{
		get
		{
			// Looks up the item master on every read; a missing item gives an empty path, not
			// null.
			MstItemData item = Cache.mst.GetItemData( itemId );
			return item != null ? item.imageName : string.Empty;
		}
	}

	public MstDegreeData( AppData appData )
	{
		this.appData = appData;
	}
}
