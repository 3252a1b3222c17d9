/// <summary>
/// Holds a user's sugoroku event state: points, lap, cell, status, the current music and live, and
/// the mission type. The default constructor starts on lap 1 at cell 0 and not initialized.
/// UpdateData sets each field only when its key is present and passes sugoroku_status through
/// ConvertStatus. ConvertStatus resets status to 0, then maps the known strings to
/// AppDefine.SUGOROKU_STATUS values, so any other string leaves 0. isDice and isMusic compare
/// status with 0 and 1, isMission checks for a nonzero missionType, and appData returns an empty
/// map.
/// </summary>
public class UserSugorokuData : BaseUserData
{
    public int eventId;
    public int point;
    public int lap;
    public int mass;
    public int status;
    public int musicId;
    public int liveId;
    public int missionType;
    public bool isInitialized;

    public UserSugorokuData()
    {
        lap = 1;
        mass = 0;
        isInitialized = false;
    }

    public UserSugorokuData(AppData appData)
    {
        UpdateData(appData);
    }

    public override void UpdateData(AppData appData)
    {
        appData.GetData("event_id", (val) => this.eventId = (int)val);
        appData.GetData("exchange_point", (val) => this.point = (int)val);
        appData.GetData("lap_num", (val) => this.lap = (int)val);
        appData.GetData("cell_no", (val) => this.mass = (int)val);
        appData.GetData("sugoroku_status", ConvertStatus);

        appData.GetData("music_id", (val) => this.musicId = (int)val);
        appData.GetData("live_id", (val) => this.liveId = (int)val);
        appData.GetData("mission_type", (val) => this.missionType = (int)val);
    }

    void ConvertStatus(AppData val)
    {
        string status = (string)val;
        this.status = 0;

        switch (status)
        {
            case "dice":
                this.status = (int)AppDefine.SUGOROKU_STATUS.DICE;
                break;
            case "difficulty_select":
                this.status = (int)AppDefine.SUGOROKU_STATUS.DIFFICULTY_SELECT;
                break;
            case "live":
                this.status = (int)AppDefine.SUGOROKU_STATUS.DICE;
                break;
        }
    }

    public override AppData appData
    {
        get
        {
            var result = TreeData.Map;
            return result;
        }
    }

    public bool isDice
    {
        get { return 0 == this.status; }
    }

    public bool isMusic
    {
        get { return 1 == this.status; }
    }

    public bool isMission
    {
        get { return 0 != this.missionType; }
    }
}
