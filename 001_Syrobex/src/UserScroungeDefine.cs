/// <summary>
/// おすそわけ機能の定義
/// </summary>
public class UserScroungeDefine
{
    /// <summary>
    /// 初期化
    /// </summary>
    public UserScroungeDefine()
    {
        receiveEffectMinute = 0;		//有効期限（分）
        contributionMax = 0;		//コントリビューションの合計値
        contributionMaxDaily = 0;		//コントリビューションの1日あたりの上限
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="appData">サーバからのデータ</param>
    public UserScroungeDefine(AppData appData)
    {
        UpdateData(appData);
    }

    /// <summary>
    /// 有効期限（分）
    /// </summary>
    public int receiveEffectMinute { get; private set; }

    /// <summary>
    /// コントリビューションの合計値
    /// </summary>
    public int contributionMax { get; private set; }

    /// <summary>
    /// コントリビューションの1日あたりの上限
    /// </summary>
    public int contributionMaxDaily { get; private set; }

    /// <summary>
    /// データの更新
    /// </summary>
    /// <param name="appData"></param>
    public void UpdateData(AppData appData)
    {
        // All three keys are required; any missing key throws.
        receiveEffectMinute      = (int)appData["receive_effective_minute"];
        contributionMax         = (int)appData["contribution_max"];
        contributionMaxDaily    = (int)appData["contribution_max_daily"];
    }
}
