/// <summary>
/// Holds the point totals and mission-clear flag of a result, read from an AppData by key. The
/// parameterless constructor keeps only TreeData.Map and leaves every value at false or 0. The
/// AppData constructor and UpdateData read the same eight keys, then keep that AppData, which the
/// appData property returns.
/// </summary>
public class SugorokuLiveResultApiData
{
    private AppData saveData = null;

    public SugorokuLiveResultApiData()
    {
        this.saveData = TreeData.Map;
    }

    public SugorokuLiveResultApiData(AppData appData)
    {
        // The keys and casts here match UpdateData line for line, so a new result field has to be
        // added in both places.
        appData.GetData("mission_clear", val => { this.isMissionClear = (bool)val; });
        appData.GetData("total_point", val => { this.totalPt = (int)val; });
        appData.GetData("clear_point", val => { this.clearPt = (int)val; });
        appData.GetData("clear_bonus", val => { this.clearBonus = (int)val; });
        appData.GetData("mission_point", val => { this.missionPt = (int)val; });
        appData.GetData("mission_bonus", val => { this.missionBonus = (int)val; });
        appData.GetData("result_point", val => { this.resultPt = (int)val; });
        appData.GetData("result_bonus", val => { this.resultBonus = (int)val; });
        this.saveData = appData;
    }

    /// <summary>
    /// ミッションクリアしたかどうか
    /// </summary>
    public bool isMissionClear { get; private set; }

    /// <summary>
    /// 合計獲得ポイント
    /// </summary>
    public int totalPt { get; private set; }

    /// <summary>
    /// 獲得クリアPt
    /// </summary>
    public int clearPt { get; private set; }

    /// <summary>
    /// クリアボーナス
    /// </summary>
    public int clearBonus { get; private set; }

    /// <summary>
    /// ミッションクリア獲得Pt
    /// </summary>
    public int missionPt { get; private set; }

    /// <summary>
    /// ミッションボーナス
    /// </summary>
    public int missionBonus { get; private set; }

    /// <summary>
    /// リザルトPt
    /// </summary>
    public int resultPt { get; private set; }

    /// <summary>
    /// リザルトボーナス
    /// </summary>
    public int resultBonus { get; private set; }

    /// <summary>
    /// APIから取得したデータで更新
    /// </summary>
    /// <param name="appData">App data.</param>
    public void UpdateData(AppData appData)
    {
        // saveData is replaced after the reads, so appData afterwards returns this newer AppData.
        appData.GetData("mission_clear", val => { this.isMissionClear = (bool)val; });
        appData.GetData("total_point", val => { this.totalPt = (int)val; });
        appData.GetData("clear_point", val => { this.clearPt = (int)val; });
        appData.GetData("clear_bonus", val => { this.clearBonus = (int)val; });
        appData.GetData("mission_point", val => { this.missionPt = (int)val; });
        appData.GetData("mission_bonus", val => { this.missionBonus = (int)val; });
        appData.GetData("result_point", val => { this.resultPt = (int)val; });
        appData.GetData("result_bonus", val => { this.resultBonus = (int)val; });
        this.saveData = appData;
    }

    /// <summary>
    /// Returns TreeData.Map when the parameterless constructor was used, or otherwise the most
    /// recent AppData passed in.
    /// </summary>
    public AppData appData
    {
        get { return saveData; }
    }
}
