/// <summary>
/// Reads main_story_id and still_read_flg from an API payload and keeps the payload. haveStill
/// reports whether master still data has an entry for that story id.
/// </summary>
public class StillApiData
{
	public int mainStoryId;

	public bool stillReadFlg;

	public AppData appData { get; private set; }

	public bool haveStill => Cache.mst.stillData.ContainsKey(mainStoryId);

	public StillApiData(AppData appData)
	{
		this.appData = appData;
		appData.GetData("main_story_id", delegate(AppData val)
		{
			mainStoryId = (int)val;
		});
		appData.GetData("still_read_flg", delegate(AppData val)
		{
			stillReadFlg = (bool)val;
		});
	}
}
