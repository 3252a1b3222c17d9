/// <summary>
/// Holds a reward given when a character reaches a closeness value: the character, the item and its
/// count. charaData and itemData are resolved from Cache.mst once in the constructor and stored, so
/// later cache changes are not seen.
/// </summary>
public class MstCharaClosenessRewardData
{
	public MstCharaClosenessRewardData(AppData appData)
	{
        charaId = (int)appData["chara_id"];
        closeness = (int)appData["closeness"];
        itemId = (int)appData["item_id"];
        itemCount = (int)appData["num"];
        // Cache.mst must already hold the character and the item when this row is built.
        charaData = Cache.mst.GetCharaData(charaId);
        itemData = Cache.mst.GetItemData(itemId);
	}

	// キャラID
	public int charaId 
	{
		get;
        private set;
	}

    // 親愛度
    public int closeness
    {
        get;
        private set;
    }

    // アイテムID
    public int itemId
    {
        get;
        private set;
    }

    // アイテム数
    public int itemCount
    {
        get;
        private set;
    }

    // キャラ情報
    public MstCharaData charaData
    {
        get;
        private set;
    }

    // アイテム情報
    public MstItemData itemData
    {
        get;
        private set;
    }
}
