/// <summary>
/// Maps a card item and an awakening count to the costume item used at that count, copying three
/// columns from an AppData row that is not kept.
/// </summary>
public class MstCardAwakingCostumeData
{
	public MstCardAwakingCostumeData (AppData appData)
	{
		this.itemId = (int)appData["item_id"];
		this.awakeningCount = (int)appData["awakening_count"];
		this.costumeId = (int)appData["costume_item_id"];
	}

	// カードID
	public int itemId {
		get;
		private set;
	}

	// 衣装ID
	public int costumeId {
		get;
		private set;
	}

	// 覚醒回数
	public int awakeningCount {
		get;
		private set;
	}

}
