/// <summary>
/// Holds the schedule and aggregation settings of one limited-time achievement group and decides
/// whether it is running and whether it should be announced. Its window comes from valid_from and
/// valid_to and is compared with AppDateTime.Now. IsNotificationLimitedAchievement builds on
/// IsAcitveLimitedAchievement and adds checks against the previous login and the time left.
/// achievement_birthday_id is optional and defaults to 0, which isBirthDayMission reads as not a
/// birthday group.
/// </summary>
public class MstAchievementLimitedGroupData
{
    public MstAchievementLimitedGroupData(AppData data)
    {
        appData = data;
        achievementLimitedGroupId = (int)appData["achievement_limited_group_id"];
        bannerId = (int)appData["achievement_limited_banner_id"];
        birthdayId = appData.ContainsKey("achievement_birthday_id") ? (int)appData["achievement_birthday_id"] : 0;
        recordType = (int)appData["record_type"];
        recordNo1 = (int)appData["record_no_1"];
        recordNo2 = (int)appData["record_no_2"];
        recordNo3 = (int)appData["record_no_3"];
        recordNo4 = (int)appData["record_no_4"];
        recordNo5 = (int)appData["record_no_5"];
        recordNo6 = (int)appData["record_no_6"];
        recordNo7 = (int)appData["record_no_7"];
        transitionValue = (int)appData["transition_value"];
        start = (System.DateTime)appData["valid_from"];
        end = (System.DateTime)appData["valid_to"];
        orderNo = (int)appData["order_no"];
    }
    public AppData appData { get; protected set; }

    // 期間限定進捗グループID
    public int achievementLimitedGroupId
    {
        get;
        private set;
    }

    // 期間限定進捗バナーID
    public int bannerId
    {
        get;
        private set;
    }

    // 期間限定進捗誕生日ID
    public int birthdayId
    {
        get;
        private set;
    }

    // レコード集計条件
    public int recordType
    {
        get;
        private set;
    }

    // 集計条件番号1
    public int recordNo1
    {
        get;
        private set;
    }

    // 集計条件番号2
    public int recordNo2
    {
        get;
        private set;
    }

    // 集計条件番号3
    public int recordNo3
    {
        get;
        private set;
    }

    // 集計条件番号4
    public int recordNo4
    {
        get;
        private set;
    }

    // 集計条件番号5
    public int recordNo5
    {
        get;
        private set;
    }

    // 集計条件番号6
    public int recordNo6
    {
        get;
        private set;
    }

    // 集計条件番号7
    public int recordNo7
    {
        get;
        private set;
    }

    // 遷移先指定ID
    public int transitionValue
    {
        get;
        private set;
    }

    // 開始日
    public System.DateTime start
    {
        get;
        private set;
    }

    // 終了日
    public System.DateTime end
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

    //進行中判定
    public bool IsAcitveLimitedAchievement()
    {
        // Both bounds are inclusive, and a group with bannerId 0 is never active, even inside its
        // window.
        if ((start <= AppDateTime.Now) &&
            (AppDateTime.Now <= end) &&
            bannerId != 0)
        {
            return true;
        }

        return false;
    }

    //発生(表示)するイベント進捗数判定
    public bool IsNotificationLimitedAchievement(System.DateTime prevLogin)
    {
        // Announces only groups that started at or after the previous login, so a group already
        // running at the last login is not reported again.
        if (IsAcitveLimitedAchievement() && prevLogin <= start)
        {
            // Minutes left are truncated toward zero, so 90.9 minutes becomes 90; that number must
            // exceed LIMITED_ACHIEVEMENT_UNACTIVE_TIME, which keeps a group close to its end from
            // being announced.
            var timeSpan = end - AppDateTime.Now;
            var ml = (int)timeSpan.TotalMinutes;

            if (ml > AppDefine.LIMITED_ACHIEVEMENT_UNACTIVE_TIME)
            {
                return true;
            }
        }

        return false;
    }

    // 誕生日進捗フラグ
    public bool isBirthDayMission
    {
        get
        {
            return birthdayId != 0 ? true : false;
        }
    }
    // バナー情報
    public MstAchievementLimitedBannerData achievementBannerData
    {
        get
        {
            // Looked up on each access; the result depends on the cache holding an entry for
            // bannerId.
            return Cache.mst.GetAchievementLimitedBannerData(bannerId);
        }
    }
}
