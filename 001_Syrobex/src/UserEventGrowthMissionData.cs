/// <summary>
/// Holds one mission's progress in a growth event; it is built by UserEventGrowthData, which passes
/// in the event id. UpdateData reads the mission id, value and cleared flag, then copies them into
/// the Before fields. Because of that copy, a missing value_before or is_cleared_before means the
/// earlier state is the same as the current one. missionData looks up master data by event and
/// mission id, and appData returns an empty map.
/// </summary>
public class UserEventGrowthMissionData : BaseUserData
{
    public int eventId;
    public int missionId;
    public int missionValue;
    public bool isCleared;
    public int missionValueBefore;
    public bool isClearedBefore;

    public UserEventGrowthMissionData(int _eventId, AppData appData)
    {
        this.eventId = _eventId;
        UpdateData(appData);
    }


    public MstEventGrowthMissionData missionData { get { return Cache.mst.GetEventGrowthMissionData(this.eventId, this.missionId); } }

    public override void UpdateData(AppData appData)
    {
        appData.GetData("mission_id", (val) => this.missionId = (int)val);
        appData.GetData("value", (val) => this.missionValue = (int)val);
        appData.GetData("is_cleared", (val) => this.isCleared = (bool)val);
        missionValueBefore = missionValue;
        isClearedBefore = isCleared;

        appData.GetData("value_before", (val) => this.missionValueBefore = (int)val);
        appData.GetData("is_cleared_before", (val) => this.isClearedBefore = (bool)val);
    }

    /// <summary>
    /// データ登録用AppData
    /// </summary>
    /// <value>The app data.</value>
    public override AppData appData
    {
        get
        {
            var result = TreeData.Map;
            return result;
        }
    }

}
