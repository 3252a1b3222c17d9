/// <summary>
/// Holds one achievement row read from AppData and links it to its group, from which it takes the
/// record type that decides which page an achievement opens. groupData, recordType and pageName are
/// computed on each access by looking the group up in Cache.mst, so they reflect whatever the cache
/// holds at that moment. The parameterless constructor leaves all fields at defaults, so
/// achievementGroupId is 0 and the lookup is made with 0.
/// </summary>
public class MstAchievementData
{
	public MstAchievementData()
	{
	}
	public MstAchievementData(AppData data)
	{
        appData = data;
        achievementGroupId = (int)appData["achievement_group_id"];
        achievementId = (int)appData["achievement_id"];
        recordValue = (int)appData["record_value"];
        achievementRewardId = (int)appData["achievement_reward_id"];
        orderNo = (int)appData["order_no"];
        externalId = (string)appData["external_id"];
        title = (string)appData["title"];
        text = (string)appData["text"];
    }
    public AppData appData { get; protected set; }

	// 進捗グループID
	public int achievementGroupId
	{
		get;
		private set;
	}

	// 進捗ID
	public int achievementId
	{
		get;
		private set;
	}

	// 達成条件
	public int recordValue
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

	// 外部ID
	public string externalId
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

    // 進捗グループ情報
    public MstAchievementGroupData groupData
    {
        get
        {
            // Not stored: each read performs a fresh cache lookup.
            return Cache.mst.GetAchievementGroupData(achievementGroupId);
        }
    }

    // 進捗集計条件
    public int recordType
    {
        get
        {
            // -1 stands for a group that is not in the cache; no case in pageName matches it, so
            // such an achievement gets an empty page name.
            if (groupData != null)
            {
                return groupData.recordType;
            }
            return -1;
        }
    }

	// ページ遷移ページリソース名取得
	public string pageName
	{
		get
		{
			// Several record types share one page, and any type not listed falls through to an
			// empty string. Reading recordType calls groupData twice, so one pageName access
			// performs two group lookups.
			switch (recordType)
			{
                case 15011:
                case 15021:
				    return "DRAMA_TOP";
                case 90002:
                case 12022:
                case 16011:
                case 18011:
				    return "APARTMENT_TOP";
                case 90001:
                case 17011:
                    return "APARTMENT_OUTING";
                case 19011:
                case 19021:
				    return "COMMU_TOP";
                case 90003:
                case 11012:
                case 13012:
                case 20011:
                case 20021:
                case 20031:
                case 20041:
                case 20051:
                case 20061:
                case 20071:
                case 20081:
                case 20091:
                case 20101:
                case 20112:
                case 20131:
                case 20141:
				    return "LIVE_MUSIC_SELECT";
                case 12012:
                case 13021:
                case 14011:
                case 14021:
                    return "TALENT_TOP";
			}
			return string.Empty;
		}
	}
}
