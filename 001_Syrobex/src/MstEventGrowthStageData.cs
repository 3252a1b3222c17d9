/// <summary>
/// One stage of a growth event; spotId and resource place and draw the stage on the map.
/// </summary>
public class MstEventGrowthStageData {
    /// <summary>
    /// 親から受け取ったDictionaryデータ.
    /// </summary>
    /// <value>The application data.</value>
    public AppData appData { get; private set;}

    /// <summary>
    /// eventId
    /// </summary>
    public int eventId { get { return (int)appData["event_id"]; } }

    /// <summary>
    /// ステージ番号
    /// </summary>
    public int stageNo { get { return (int)appData["stage_no"]; } }

    /// <summary>
    /// ステージ名
    /// </summary>
    public string name { get { return (string)appData["name"]; } }

    /// <summary>
    /// map上の座標ID
    /// </summary>
    public int spotId { get { return (int)appData["map_spot_id"]; } }

    /// <summary>
    /// map用resource_Name
    /// </summary>
    public string resource { get { return (string)appData["resource"]; } }

    /// <summary>
    /// マスタデータの初期化
    /// </summary>
    /// <param name="appData">App data.</param>
    public MstEventGrowthStageData(AppData appData) {
        // Fields are read from this data on each access.
        this.appData = appData;
    }
}
