/// <summary>
/// サイドストーリー内のアルバムのユーザーデータ
/// </summary>
public class UserSideStoryAlbumData : BaseUserData
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="appData"></param>
    public UserSideStoryAlbumData(AppData appData)
    {
        UpdateData( appData);
    }

    /// <summary>
    /// サイドストーリーのID
    /// </summary>
    public int sideStoryId { get; private set; }
    /// <summary>
    /// サイドストーリーのADVパート番号
    /// </summary>
    public int advNo {get; private set; }
    /// <summary>
    /// 読み済み状態かどうか
    /// </summary>
    public bool reading {get; private set; }
    /// <summary>
    /// 報酬受け取り済みかどうか
    /// </summary>
    public bool received {get; private set; }

    /// <summary>
    /// サイドストーリー画面のアルバムで表示された回数
    /// </summary>
    public int showCount { get; set; }

    /// <summary>
    /// データの更新
    /// </summary>
    /// <param name="appData"></param>
    public override void UpdateData(AppData appData)
    {
        // All four keys are required; reading and received must be booleans.
        this.sideStoryId    = (int)appData["side_story_id"];
        this.advNo          = (int)appData["adv_no"];
        this.reading        = (bool)appData["reading"];
        this.received       = (bool)appData["received"];
    }
}
