/*
 * Tracks the user's current share of a growth item: the item, how many remain to receive, the
 * receive window and the contribution totals, all filled from a server payload. UpdateData sets
 * each value only when its key is delivered and derives today's starting contribution from the
 * total and daily amounts. It also clears itemId once the receive window has ended, and isScrounge
 * and GetGrowthItem then reflect that.
 */
using System;

/// <summary>
/// ユーザーのおすそわけ
/// </summary>
public class UserScroungeInformationData : BaseUserData
{
    /// <summary>
    /// 初期化
    /// </summary>
    public UserScroungeInformationData()
    {
        categoryId      = 0;
        itemId          = 0;
        reminingNum     = 0;
        // Both dates start at now, so a default instance counts as already ended if UpdateData
        // later runs without an end date.
        receiveStartData   = AppDateTime.Now ;
        receiveEndData   = AppDateTime.Now ;
        isExistSharing   = false;
        contributionTotal   = 0;
        contributionDaily   = 0;
        contributionTodayStart   = 0;
        contributionMaxCount   = 0;
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="appData">サーバからのデータ</param>
    public UserScroungeInformationData(AppData appData)
    {
        // This path skips the defaults above, so an end date that is never supplied stays at
        // DateTime.MinValue and UpdateData clears itemId.
        UpdateData(appData);
    }

    /// <summary>
    /// カテゴリID
    /// </summary>
    public int categoryId { get; private set; }

    /// <summary>
    /// アイテムID
    /// </summary>
    public int itemId { get; private set; }

    /// <summary>
    /// 残り受取数
    /// </summary>
    public int reminingNum { get; private set; }

    /// <summary>
    /// 受取開始日
    /// </summary>
    public DateTime receiveStartData { get; private set; }

    /// <summary>
    /// 受取終了日
    /// </summary>
    public DateTime receiveEndData { get; private set; }

    /// <summary>
    /// 共有中かどうか
    /// </summary>
    public bool isExistSharing { get; private set; }

    /// <summary>
    /// コントリビューションの合計
    /// </summary>
    public int contributionTotal { get; private set; }

    /// <summary>
    /// 当日のコントリビューションの合計値
    /// </summary>
    public int contributionDaily { get; set; }

    /// <summary>
    /// 当日のコントリビューションの開始値
    /// </summary>
    public int contributionTodayStart { get; private set; }

    /// <summary>
    /// コントリビューションが上限に達した回数
    /// </summary>
    public int contributionMaxCount { get; private set; }

    /// <summary>
    /// おすそわけ取得中かどうか
    /// </summary>
    public bool isScrounge
    {
        get { return itemId != 0; }
    }

    /// <summary>
    /// データの更新
    /// </summary>
    /// <param name="appData"></param>
    public override void UpdateData(AppData appData)
    {
        appData.GetData("item_id", (val) =>
        {
            this.itemId = (int)val;
        } );
        appData.GetData("remaining_num", (val) =>
        {
            this.reminingNum = (int)val;
        } );
        appData.GetData("category_id", (val) =>
        {
            this.categoryId = (int)val;
        } );

        string startDate = appData.ContainsKey("receive_start_date") ? (string)appData["receive_start_date"] : string.Empty;
        // Missing, empty or all-zero date strings are skipped, and the previous date is kept.
        if (!string.IsNullOrEmpty(startDate) && startDate != "0000-00-00 00:00:00")
        {
            appData.GetData("receive_start_date", (val) =>
            {
                this.receiveStartData = (DateTime)val;
            });
        }

        string endDate = appData.ContainsKey("receive_end_date") ? (string)appData["receive_end_date"] : string.Empty;
        if (!string.IsNullOrEmpty(endDate) && endDate != "0000-00-00 00:00:00")
        {
           appData.GetData("receive_end_date", (val) =>
            {
                this.receiveEndData = (DateTime)val;
            }
            );
        }

        appData.GetData("is_exist_sharing", (val) =>
        {
            this.isExistSharing = (bool)val;
        }
        );
        appData.GetData("contribution_total", (val) =>
        {
            this.contributionTotal = (int)val;
        }
        );
        appData.GetData("contribution_daily", (val) =>
        {
            this.contributionDaily = (int)val;
        }
        );
        appData.GetData("contribution_max_count", (val) =>
        {
            this.contributionMaxCount = (int)val;
        }
        );

        // Today's start is the total minus the daily amount, shifted by one step of 100 when it
        // falls outside 0 to 100. Example: total 30 and daily 50 give -20, reported as 80; total
        // 150 and daily 20 give 130, reported as 30.
        contributionTodayStart = contributionTotal - contributionDaily;

        if (contributionTodayStart < 0)
        {
            contributionTodayStart += 100;
        }
        else if (contributionTodayStart > 100)
        {
            contributionTodayStart -= 100;
        }

        //さいころの時間になってたら取得終了
        if (receiveEndData <= AppDateTime.Now)
        {
            // Clearing itemId here makes isScrounge false and points GetGrowthItem at id 0 once
            // the end date is reached.
            itemId = 0;
        }
    }

    /// <summary>
    /// 所持アイテムを取得する
    /// </summary>
    /// <returns></returns>
    public MstGrowthItemData GetGrowthItem()
    {
        // Resolves the current itemId against the master growth item table on each call.
        return Cache.mst.GetGrowthItemData(itemId);
    }
}
