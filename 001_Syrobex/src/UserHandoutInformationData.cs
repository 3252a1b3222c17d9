/// <summary>
/// ユーザーのお渡し会情報
/// </summary>
public class UserHandoutInformationData : BaseUserData
{
    /// <summary>
    /// 保存データのキー
    /// </summary>
    public static class KEY {
        /// <summary>
        /// These constants cover only three of the six fields that appData and UpdateData exchange.
        /// </summary>
        public const string ID = "id";
        public const string CONTRIBUTION_POINT = "contribution_point";
        public const string CONTRIBUTION_COUNT = "contribution_count";
    }

    //=========================================================================
    // constructor
    //=========================================================================
    public UserHandoutInformationData()
    {
        // All six values start at 0 for an empty record.
        this.id = 0;
        this.contributionCount = 0;
        this.contributionPt = 0;
        this.contributionMax = 0;
        this.contributionDayLimit = 0;
        this.contributionStartingPt = 0;
    }

    public UserHandoutInformationData(AppData appData)
    {
        // Fills every property from the response.
        UpdateData(appData);

    }

    //=========================================================================
    //override
    //=========================================================================
    public override AppData appData
    {
        get
        {
            // Writes all six fields under the same keys that UpdateData reads, so a record keeps
            // its values through a round trip via AppData.
            TreeData appData = TreeData.Map;
            appData["id"] = this.id;
            appData["contribution_count"] = this.contributionCount;
            appData["contribution_point"] = this.contributionPt;
            appData["contribution_max"] = this.contributionMax;
            appData["contribution_day_limit"] = this.contributionDayLimit;
            appData["contribution_starting_point"] = this.contributionStartingPt;

            return appData;
        }
    }

    public override void UpdateData(AppData appData)
    {
        // Unlike the GetData callbacks used elsewhere, every field is overwritten on each call
        // from a direct cast of the indexed value.
        this.id = (int)appData["id"];
        this.contributionCount = (int)appData["contribution_count"];
        this.contributionPt = (int)appData["contribution_point"];
        this.contributionMax = (int)appData["contribution_max"];
        this.contributionDayLimit = (int)appData["contribution_day_limit"];
        this.contributionStartingPt = (int)appData["contribution_starting_point"];
    }

    //=========================================================================
    // property
    //=========================================================================
    /// <summary>
    /// ID
    /// </summary>
    public int id
    {
        get;
        private set;
    }

    /// <summary>
    /// 今月の貢献回数
    /// </summary>
    public int contributionCount
    {
        get;
        private set;
    }

    /// <summary>
    /// 貢献ポイント
    /// </summary>
    public int contributionPt
    {
        get;
        private set;
    }

    /// <summary>
    /// 最大貢献ポイント
    /// </summary>
    public int contributionMax
    {
        // Stored as received; nothing in this class limits contributionPt by it.
        get;
        private set;
    }

    /// <summary>
    /// 貢献ポイントの1日あたりの上限
    /// </summary>
    public int contributionDayLimit
    {
        // Stored as received; no daily check against contributionPt happens in this class.
        get;
        private set;
    }

    /// <summary>
    /// ランキングポイント開始値
    /// </summary>
    public int contributionStartingPt
    {
        get;
        private set;
    }

}
