/// <summary>
/// Holds one fan club row, copying its id, name and resource from AppData once, at construction,
/// into read-only properties.
/// </summary>
public class MstCharaFanClubData
{
	public int fanClubId
	{
		get;
		private set;
	}

	public string fanClubName
	{
		get;
		private set;
	}

	public string resource
	{
		get;
		private set;
	}

	public MstCharaFanClubData(AppData appData)
	{
		fanClubId = (int)appData["fan_club_id"];
		fanClubName = (string)appData["name"];
		resource = (string)appData["resource"];
	}
}
