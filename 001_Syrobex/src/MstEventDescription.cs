/// <summary>
/// Wraps one event description row and reads it from AppData on every access. The nested
/// DISPLAY_TYPE lists TOP and GASHA, while displayType returns the raw int.
/// </summary>
public class MstEventDescription
{
	public enum DISPLAY_TYPE
	{
		TOP,
		GASHA
	}

	public AppData appData
	{
		get;
		private set;
	}

	public int eventId => (int)appData["event_id"];

	public int displayType => (int)appData["display_type"];

	public int orderNo => (int)appData["order_no"];

	public string resource => (string)appData["resource"];

	public string text => (string)appData["text"];

	public MstEventDescription(AppData appData)
	{
		this.appData = appData;
	}
}
