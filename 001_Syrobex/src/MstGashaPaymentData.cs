/// <summary>
/// ガシャ課金情報(m_gacha_payment)の一行。1回分に使うアイテムと数。
/// </summary>
public class MstGashaPaymentData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int itemId	{ get { return (int)appData["item_id"]; } }		// 使うアイテムID
	/// <summary>
	/// Amount of itemData consumed by the roll this payment row serves; itemData is looked up anew
	/// on every access.
	/// </summary>
	public int num		{ get { return (int)appData["num"]; } }			// 使う数
	// 使うアイテム
	public MstItemData itemData { get { return Cache.mst.GetItemData( itemId ); } }

	public MstGashaPaymentData( AppData appData )
	{
		this.appData = appData;
	}
}
