/// <summary>
/// One reward row for a growth mission; rows with the same rewardId form one reward set, ordered by
/// orderNo.
/// </summary>
public class MstEventGrowthMissionRewardData {
    /// <summary>
    /// 親から受け取ったDictionaryデータ.
    /// </summary>
    /// <value>The application data.</value>
    public AppData appData { get; private set;}


    /// <summary>
    /// id
    /// </summary>
    public int id { get { return (int)appData["id"]; } }

    /// <summary>
    /// 報酬id
    /// </summary>
    public int rewardId { get { return (int)appData["reward_id"]; } }

    /// <summary>
    /// 報酬対象
    /// </summary>
    public int rewardType { get { return (int)appData["reward_type"]; } }

    /// <summary>
    /// 報酬目標id
    /// </summary>
    public int targetId { get { return (int)appData["target_id"]; } }

    /// <summary>
    /// 報酬数量
    /// </summary>
    public int num { get { return (int)appData["num"]; } }

    /// <summary>
    /// 並び順
    /// </summary>
    public int orderNo { get { return (int)appData["order_no"]; } }


/// <summary>
/// 報酬Itemデータ取得
/// </summary>
public MstItemData GetRewardData() {
    // targetId is treated as an item id here regardless of rewardType.
    return Cache.mst.GetItemData(targetId);
}

/// <summary>
/// マスタデータの初期化
/// </summary>
/// <param name="appData">App data.</param>
public MstEventGrowthMissionRewardData(AppData appData) {
    this.appData = appData;
}

}
