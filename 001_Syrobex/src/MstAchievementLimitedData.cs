/// <summary>
/// Holds one limited-time achievement row and derives navigation from its group: pageName gives the
/// page to open and tranParam the argument to pass with it. Both look the group up in Cache.mst on
/// every access and branch on its record type, with 90004 and the 90003 and 90005 to 90007 types
/// resolving an event whose own top page is used. The two getters share the same event-resolution
/// rules, so a change to the cases of one needs the matching change in the other.
/// </summary>
public class MstAchievementLimitedData
{
	public MstAchievementLimitedData()
	{
	}
	public MstAchievementLimitedData(AppData data)
	{
        appData = data;
        achievementLimitedGroupId = (int)appData["achievement_limited_group_id"];
        achievementLimitedId = (int)appData["achievement_limited_id"];
        recordValue = (int)appData["record_value"];
        achievementRewardId = (int)appData["achievement_reward_id"];
        orderNo = (int)appData["order_no"];
        title = (string)appData["title"];
        text = (string)appData["text"];
    }
    public AppData appData { get; protected set; }

	// 期間限定進捗グループID
	public int achievementLimitedGroupId
	{
		get;
		private set;
	}

	// 期間限定進捗ID
	public int achievementLimitedId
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

    // 期間限定進捗グループ情報
    public MstAchievementLimitedGroupData groupData
    {
        get
        {
            return Cache.mst.GetAchievementLimitedGroupData(achievementLimitedGroupId);
        }
    }

    // 進捗集計条件
    public int recordType
    {
        get
        {
            // Returns -1 when the group is not cached; that value matches no case in pageName or
            // tranParam, giving an empty name and null.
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
            switch (recordType)
            {
                case 90001:
                    return "APARTMENT_OUTING";
                case 90002:
                    return "APARTMENT_TOP";
                case 90004:
                    // For 90004 the group's recordNo1 names an event; when that is not found, the
                    // active event with EVENT_TYPE.NONE is tried, and only when both are missing
                    // does it fall back to LIVE_MUSIC_SELECT.
                    MstEventData eventData = Cache.mst.GetEventData(groupData.recordNo1);
                    if (eventData == null)
                    {
                        eventData = Cache.mst.GetActiveEvent(AppDefine.EVENT_TYPE.NONE);
                    }
                    if (eventData != null)
                    {
                        return eventData.GetTopPageName();
                    }
                    return "LIVE_MUSIC_SELECT";
                case 90003:
                case 90005:
                case 90006:
                case 90007:
                    // These types take the event ID from transitionValue and have no active-event
                    // fallback.
                    MstEventData tran_eventData = Cache.mst.GetEventData(groupData.transitionValue);
                    if (tran_eventData != null)
                    {
                        return tran_eventData.GetTopPageName();
                    }
                    return "LIVE_MUSIC_SELECT";
                case 90008:
                    return "STUDIO_TOP";
                case 90009:
                    return "USER_PROFILE";
            }
            return string.Empty;
        }
    }

    // ページ遷移パラメータ取得
    public object tranParam
    {
        get
        {
            // Returns the same event that pageName used to choose its page, or null for every
            // other record type, including the fixed pages 90001, 90002, 90008 and 90009.
            switch (recordType)
            {
                case 90004:
                    MstEventData eventData = Cache.mst.GetEventData(groupData.recordNo1);
                    if (eventData == null)
                    {
                        eventData = Cache.mst.GetActiveEvent(AppDefine.EVENT_TYPE.NONE);
                    }
                    // Can still be null when neither lookup finds an event, in which case pageName
                    // returns LIVE_MUSIC_SELECT.
                    return eventData;
                case 90003:
                case 90005:
                case 90006:
                case 90007:
                    return Cache.mst.GetEventData(groupData.transitionValue);
            }
            return null;
        }
    }
}
