/// <summary>
/// Maps a card item at a given final rarity to the costume item it uses, copying three columns from
/// an AppData row that is not kept.
/// </summary>
public class MstCardExtraRarityCostumeData
{
	public MstCardExtraRarityCostumeData(AppData appData)
	{
		itemId = (int)appData["item_id"];
		extraRarity = (int)appData["extra_rarity"];
		costumeItemId = (int)appData["costume_item_id"];
	}

	// アイテムID
	public int itemId
	{
		get;
		private set;
	}

	// 最終レアリティ
	public int extraRarity
	{
		get;
		private set;
	}

	// 衣装ID
	public int costumeItemId
	{
		get;
		private set;
	}
}
