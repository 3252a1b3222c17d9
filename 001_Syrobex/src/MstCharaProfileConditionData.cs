/// <summary>
/// Holds one profile condition row. Both condition values are stored at construction in a
/// two-element array, and value1 and value2 read its slots 0 and 1.
/// </summary>
public class MstCharaProfileConditionData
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

	public int type
	{
		get;
		private set;
	}

	public int[] values
	{
		get;
		private set;
	}

	public int value1 => values[0];

	public int value2 => values[1];

	public MstCharaProfileConditionData(AppData appData)
	{
		id = (int)appData["id"];
		groupId = (int)appData["profile_condition_group_id"];
		type = (int)appData["condition_type"];
		values = new int[2];
		values[0] = (int)appData["condition_value1"];
		values[1] = (int)appData["condition_value2"];
	}
}
