/// <summary>
/// BOXガシャのラインナップ(m_gacha_box_lineup)の一行。
/// </summary>
public class MstGashaBoxLineUpData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int lineupId	{ get { return (int)appData["lineup_id"]; } }		// ラインナップID
	/// <summary>
	/// Number within its lineup; lineupId plus lineupNo pick out the row, and box reset rows refer
	/// back to an entry by this number.
	/// </summary>
	public int lineupNo	{ get { return (int)appData["lineup_no"]; } }		// ラインナップ内の番号
	public int itemId	{ get { return (int)appData["item_id"]; } }			// アイテムID
	public int itemNum	{ get { return (int)appData["num"]; } }				// アイテム数
	public int lotCount	{ get { return (int)appData["lot_count"]; } }		// 箱に入っている数
	// アイテム
	public MstItemData mstItemData { get { return Cache.mst.GetItemData( itemId ); } }

	public MstGashaBoxLineUpData( AppData appData )
	{
		this.appData = appData;
	}
}
