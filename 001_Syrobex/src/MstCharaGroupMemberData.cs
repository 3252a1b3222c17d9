/// <summary>
/// Links one character to one group with a display order, copying all four integer columns from
/// AppData at construction.
/// </summary>
public class MstCharaGroupMemberData
{
	public int id
	{
		get;
		private set;
	}

	public int groupId
	{
		get;
		private set;
	}

	public int charaId
	{
		get;
		private set;
	}

	public int orderNo
	{
		get;
		private set;
	}

	public MstCharaGroupMemberData(AppData appData)
	{
		id = (int)appData["id"];
		groupId = (int)appData["group_id"];
		charaId = (int)appData["chara_id"];
		orderNo = (int)appData["order_no"];
	}
}
