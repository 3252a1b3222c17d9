/// <summary>
/// サイドストーリーのADVパートのユーザー情報
/// </summary>
public class UserSideStoryADVData : BaseUserData 
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="appData"></param>
    public UserSideStoryADVData(AppData appData)
    {
        UpdateData( appData);
    }
    
    /// <summary>
    /// ユーザーID
    /// </summary>
    public int userID { get; private set; }
    /// <summary>
    /// アドベンチャーID
    /// </summary>
    public int advGroupId { get; private set; }
    /// <summary>
    /// アドベンチャー情報
    /// </summary>
    public int advNo { get; private set; }
    
    /// <summary>
    /// データの更新
    /// </summary>
    /// <param name="appData"></param>
    public override void UpdateData(AppData appData)
    {
        // All keys are required; a missing one throws.
        this.userID     = (int)appData["user_id"];
        this.advGroupId = (int)appData["adv_group_id"];
        this.advNo      = (int)appData["adv_no"];
    }
}
