/// <summary>
/// Holds one limited-time banner row, its ID and its resource string, both read by key and cast
/// from AppData in the constructor.
/// </summary>
public class MstAchievementLimitedBannerData
{
	public MstAchievementLimitedBannerData(AppData data)
	{
        appData = data;
        achievementLimitedBannerId = (int)appData["achievement_limited_banner_id"];
        resource = (string)appData["resource"];
    }
    public AppData appData { get; protected set; }

	// 期間限定バナーID
	public int achievementLimitedBannerId
	{
		get;
		private set;
	}

	// リソース
	public string resource
	{
		get;
		private set;
	}


}
