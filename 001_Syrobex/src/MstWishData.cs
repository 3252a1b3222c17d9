/// <summary>
/// キャラのおねだり(m_wish)の一行。rate の重みで選ばれる。
/// </summary>
public class MstWishData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int wishId			{ get { return (int)appData["wish_id"]; } }				// おねだりID
	public int charaId			{ get { return (int)appData["chara_id"]; } }			// キャラID
	/// <summary>
	/// A weight, not a percentage: with two wishes at rates 3 and 1, the first would be picked
	/// three times in four; the pick itself is not made here.
	/// </summary>
	public int rate				{ get { return (int)appData["rate"]; } }				// 選ばれる重み
	public int itemId			{ get { return (int)appData["item_id"]; } }				// ほしいアイテム
	public int itemNum			{ get { return (int)appData["num"]; } }					// ほしい数
	/// <summary>
	/// Alternative to handing over itemNum of itemData; both amounts come from the same row.
	/// </summary>
	public int stone			{ get { return (int)appData["stone"]; } }				// 代わりに払う石の数
	public int startVoiceId		{ get { return (int)appData["start_voice_id"]; } }		// おねだりのボイス
	public int responseVoiceId	{ get { return (int)appData["response_voice_id"]; } }	// あげたときのボイス
	// ほしいアイテム
	public MstItemData itemData { get { return Cache.mst.GetItemData( itemId ); } }

	public MstWishData( AppData appData )
	{
		this.appData = appData;
	}
}
