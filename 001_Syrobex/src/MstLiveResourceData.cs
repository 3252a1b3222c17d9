/// <summary>
/// Holds one live resource row from AppData, supplying the SD and SE resource names that
/// MstLiveData looks up by live id.
/// </summary>
public class MstLiveResourceData
{
	// id:int
	public int liveId { get; private set; }

	// sd_resource:string
	public string sdResource { get; private set; }

	// se_resource:string 
	public string seResource { get; private set; }

	public MstLiveResourceData(AppData appData)
	{
		liveId = (int)appData["live_id"];
		sdResource = (string)appData["sd_resource"];
		seResource = (string)appData["se_resource"];
	}
}
