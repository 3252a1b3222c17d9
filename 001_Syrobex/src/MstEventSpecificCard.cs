/// <summary>
/// Links one card to a card group within an event. mGroupData fetches the group master by event id
/// and group id on every read, and a nonzero card_extra_rarity marks a rarity change.
/// </summary>
public class MstEventSpecificCard {
	public MstEventSpecificCard(AppData appData){
		this.appData = appData;
	}
	// 親から受け取ったDictionaryデータ
	public AppData appData { get; private set; }
	// id
	public int id { get { return (int)appData["id"]; } }
	// イベントID
	public int eventId { get { return (int)appData["event_id"]; } }
	// カードグループID
	public int cardGroupId { get { return (int)appData["card_group_id"]; } }	
	// 配列用
	public int orderNo { get { return (int)appData["order_no"]; } }
	// カードID
	public int cardId { get { return (int)appData["card_item_id"]; } }
	// カードレアリティ変動有無
	public int cardExtraRarity { get { return (int)appData["card_extra_rarity"]; } }
	/// <summary>
	/// Any nonzero value counts as set, not only 1.
	/// </summary>
	public bool isCardExtraRarity { get { return cardExtraRarity != 0; } }// カードレアリティ変動 付与

	public MstEventSpecificCardGroup mGroupData { get { return Cache.mst.GetEventSpecificCardGroup(eventId, cardGroupId); } }

}
