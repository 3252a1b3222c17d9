/// <summary>
/// Holds a default friendship point between a character and a partner character, copied from
/// AppData once at construction.
/// </summary>
public class MstCharaFriendshipDefaultData
{
	public int charaId
	{
		get;
		private set;
	}

	public int partnerCharaId
	{
		get;
		private set;
	}

	public int friendshipPoint
	{
		get;
		private set;
	}

	public MstCharaFriendshipDefaultData(AppData appData)
	{
		charaId = (int)appData["chara_id"];
		partnerCharaId = (int)appData["partner_chara_id"];
		friendshipPoint = (int)appData["friendship_point"];
	}
}
