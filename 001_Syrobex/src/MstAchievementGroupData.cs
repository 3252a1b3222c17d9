/// <summary>
/// Builds an achievement-group row through AppData.GetData callbacks, each assigning one property,
/// and turns the textual term_type column into an ACHIEVEMENT_CATEGORY_TYPE value. The term type
/// starts as CONSTANT and is replaced only when the string equals an entry of
/// AppDefine.ACHIEVEMENT_TERM_NAME, whose index is converted to the enum.
/// </summary>
public class MstAchievementGroupData
{
	public MstAchievementGroupData(AppData data)
	{
        appData = data;
        appData.GetData("achievement_group_id", val => { achievementGroupId = (int)val; });
        appData.GetData("record_type", val => { recordType = (int)val; });
        appData.GetData("record_no", val => { recordNo = (int)val; });
        appData.GetData("is_limited", val => { isLimited = (bool)val; });
        appData.GetData("schedule_id", val => { scheduleId = (int)val; });
        appData.GetData("order_no", val => { orderNo = (int)val; });

        // This default stays when term_type is empty, null or matches no known name.
        termType = AppDefine.ACHIEVEMENT_CATEGORY_TYPE.CONSTANT;
        string termTypeString = string.Empty;
        appData.GetData("term_type", val => { termTypeString = (string)val; });
        if (!string.IsNullOrEmpty(termTypeString))
        {
            // The array index is passed as the enum's value, so entry i must line up with enum
            // value i; the loop does not stop at a match, so with a repeated name the last index
            // wins.
            for (var i = 0; i < AppDefine.ACHIEVEMENT_TERM_NAME.Length; i++)
            {
                if (termTypeString == AppDefine.ACHIEVEMENT_TERM_NAME[i])
                {
                    termType = SystemUtility.ConvertEnumVaule<AppDefine.ACHIEVEMENT_CATEGORY_TYPE>(i);
                }
            }
        }
    }
    public AppData appData { get; protected set; }

	// 進捗グループID
	public int achievementGroupId
	{
		get;
		private set;
	}

	// 記録タイプ
	public int recordType
	{
		get;
		private set;
	}

	// 記録番号
	public int recordNo
	{
		get;
		private set;
	}

    // 進捗期間条件
    public AppDefine.ACHIEVEMENT_CATEGORY_TYPE termType
    {
        get;
        private set;
    }

	// 期間限定進捗フラグ
	public bool isLimited
	{
		get;
		private set;
	}

	// スケジュールID
	public int scheduleId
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
}
