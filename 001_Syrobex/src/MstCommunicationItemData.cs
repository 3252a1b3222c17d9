/// <summary>
/// コミュニケーションアイテムマスタ(m_communication_item)の一行。
/// category_id 1 は移動アイテムで、使用アイテム一覧からは外れる。
/// </summary>
public class MstCommunicationItemData
{
	/// <summary>
	/// 使用アイテム一覧の分類(category_id の値)。移動アイテムの 1 の次から並ぶ。
	/// </summary>
	public enum Category
	{
		Event = 2,	// イベント
		Summon,		// 呼び出し
		Motion,		// モーション
	}

	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int itemId		{ get { return (int)appData["item_id"]; } }			// アイテムID
	public int categoryId	{ get { return (int)appData["category_id"]; } }		// 分類
	public int recyclePoint	{ get { return (int)appData["recycle_point"]; } }	// リサイクル時のポイント
	public int spotId		{ get { return (int)appData["spot_id"]; } }			// 使える(移動先の)スポット

	public MstCommunicationItemData( AppData appData )
	{
		this.appData = appData;
	}
}
