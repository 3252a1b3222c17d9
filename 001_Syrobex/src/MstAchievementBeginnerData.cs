/// <summary>
/// Holds one beginner-achievement row, copying each column out of an AppData row by key in the
/// constructor, and maps its condition type to the name of the page to open. The parameterless
/// constructor leaves every field at its default: zero for the ints and null for the strings.
/// </summary>
public class MstAchievementBeginnerData
{
	public MstAchievementBeginnerData()
	{
	}
    public MstAchievementBeginnerData(AppData data)
	{
        // Each cast unboxes the stored value, so a column boxed as another type throws
        // InvalidCastException here rather than later.
        appData = data;
        achievementBeginnerId = (int)appData["achievement_beginner_id"];
        conditionType = (int)appData["condition_type"];
        conditionValue = (int)appData["condition_Value"];
        achievementRewardId = (int)appData["achievement_reward_id"];
        orderNo = (int)appData["order_no"];
        title = (string)appData["title"];
        text = (string)appData["text"];
    }
    public AppData appData { get; protected set; }

	// 進捗表ID
	public int achievementBeginnerId
	{
		get;
		private set;
	}

	// 表示条件
	public int conditionType
	{
		get;
		private set;
	}

	// 達成目標数
	public int conditionValue
	{
		get;
		private set;
	}

	// リワードグループID
	public int achievementRewardId
	{
		get;
		private set;
	}

	// 並び順
	public int orderNo
	{
		get;
		private set;
	}

	// 表示名
	public string title
	{
		get;
		private set;
	}

	// 説明テキスト
	public string text
	{
		get;
		private set;
	}

	// ページ遷移ページリソース名取得
	public string pageName
	{
		get
        {
            // Only condition types 1, 4, 5, 6 and 7 have a target page; any other value, for
            // example 2 or 3, yields an empty string.
            switch (conditionType)
			{
			    case 1:
				    return "USER_PROFILE";
                case 4:
                    return "APARTMENT_OUTING";
                case 5:
                    return "APARTMENT_TOP";
                 case 6:
                    return "DRAMA_TOP";
                 case 7:
                    return "COMMU_TOP";
			}
			return string.Empty;
		}
    }

}
