/// <summary>
/// ツキノデートのスペシャルの対象カード(m_park_specific_card_group)の一行。
/// 同じカードでも星付け(エクストラレアリティ)毎に行が分かれる。
/// </summary>
public class MstParkSpecificCardGroupData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int cardGroupId		{ get { return (int)appData["card_group_id"]; } }		// カードグループ
	public int cardItemId		{ get { return (int)appData["card_item_id"]; } }		// カードID
	/// <summary>
	/// isExtraRarity is true for any value above 0: 2 gives true and 0 gives false, and a negative
	/// value would also count as normal.
	/// </summary>
	public int cardExtraRarity	{ get { return (int)appData["card_extra_rarity"]; } }	// 星付け(0は通常)
	// 星付きのカードか
	public bool isExtraRarity { get { return 0 < cardExtraRarity; } }

	public MstParkSpecificCardGroupData( AppData appData )
	{
		this.appData = appData;
	}
}
