using System.Collections.Generic;

/// <summary>
/// One mission row of a growth event, tied to a stage by stageNo; missionValue is the target for
/// the achievement kind in recordType.
/// </summary>
public class MstEventGrowthMissionData {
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
    /// ミッションId
    /// </summary>
    public int missionId { get { return (int)appData["mission_id"]; } }

    /// <summary>
    /// ステージ番号
    /// </summary>
    public int stageNo { get { return (int)appData["stage_no"]; } }

    /// <summary>
    /// 達成種別
    /// </summary>
    public int recordType { get { return (int)appData["record_type"]; } }

    /// <summary>
    /// 目標値
    /// </summary>
    public int missionValue { get { return (int)appData["value"]; } }

    /// <summary>
    /// 並び順
    /// </summary>
    public int orderNo { get { return (int)appData["order_no"]; } }

    /// <summary>
    /// 報酬id
    /// </summary>
    public int rewardId { get { return (int)appData["reward_id"]; } }

    /// <summary>
    /// ミッションタイトル
    /// </summary>
    public string text { get { return (string)appData["text"]; } }

    /// <summary>
    /// 報酬リスト
    /// </summary>
    public List<MstEventGrowthMissionRewardData> rewardList{ get { return Cache.mst.GetMstEventGrowthMissionRewardList(rewardId); } }

    /// <summary>
    /// RecordType Text
    /// </summary>
    public string recordTypeText{ get { return AppTextData.GetText("Event", recordType); } }

    /// <summary>
    /// マスタデータの初期化
    /// </summary>
    /// <param name="appData">App data.</param>
    public MstEventGrowthMissionData(AppData appData) {
        // Values are read lazily; a missing key surfaces only when its property is used.
        this.appData = appData;
    }

}
