using System;

/// <summary>
/// ユーザー 有効期限付きアイテムデータ クラス
/// </summary>
public class UserScheduleItemData : UserItemDataBase
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    // ReSharper disable once UnusedMember.Global
    public UserScheduleItemData()
    {
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="appData"></param>
    public UserScheduleItemData(AppData appData)
    {
        UpdateData(appData);
    }

    /// <summary>
    /// 所持アイテムの有効期限
    /// </summary>
    public DateTime validTo { get; private set; }

    /// <summary>
    /// ユーザー 有効期限付きアイテム 期限切れ ゲッター
    /// true: 有効期限切れ false: 有効期限内
    /// </summary>
    public bool isPast
    {
        get
        {
            // The indefinite-period sentinel never counts as expired.
            return !validTo.Equals(AppDefine.indefinitePeriodTo) && AppDateTime.IsPast(validTo);
        }
    }

    /// <summary>
    /// 所持状態かどうか
    /// </summary>
    public bool hasItem
    {
        get
        {
            return itemCount > 0;
        }
    }

    /// <summary>
    /// ユーザー 有効期限付きアイテムデータ 更新
    /// </summary>
    /// <param name="appData"></param>
    public override void UpdateData(AppData appData)
    {
        // valid_to is required and parsed from a string; it is set before the base update runs.
        validTo = DateTime.Parse((string)appData["valid_to"]);
        base.UpdateData(appData);
    }
}
