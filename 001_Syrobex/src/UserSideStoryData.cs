/// <summary>
/// ユーザーのサイドストーリー解放状態
/// </summary>
public class UserSideStoryData : BaseUserData {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="appData"></param>
    public UserSideStoryData(AppData appData)
    {
        UpdateData( appData);
    }

    /// <summary>
    /// サイドストーリーのID
    /// </summary>
    public int sideStoryId { get; private set; }

    /// <summary>
    /// 一覧で表示された回数
    /// </summary>
    public int showCount { get; set; }

    /// <summary>
    /// データの更新
    /// </summary>
    /// <param name="appData"></param>
    public override void UpdateData(AppData appData)
    {
        // showCount is overwritten from the server here, even though callers can also set it.
        this.sideStoryId = (int)appData["side_story_id"];
        this.showCount   = (int)appData["show_count"];
    }
}
