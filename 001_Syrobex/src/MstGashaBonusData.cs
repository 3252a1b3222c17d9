/// <summary>
/// ガシャのおまけ(m_gacha_bonus)の一行。
/// </summary>
public class MstGashaBonusData
{
	/// <summary>
	/// Row values are not copied; each property indexes this data and casts on every read, so
	/// changes to the shared row show through.
	/// </summary>
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int gashaBonusId	{ get { return (int)appData["gacha_bonus_id"]; } }	// おまけのID
	public int itemId		{ get { return (int)appData["item_id"]; } }			// アイテムID
	public int num			{ get { return (int)appData["num"]; } }				// 数

	public MstGashaBonusData( AppData appData )
	{
		this.appData = appData;
	}
}
