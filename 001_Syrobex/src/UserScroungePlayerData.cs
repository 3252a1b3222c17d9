/*
 * Extends a friend's parameter data with that player's share of a growth-item distribution: the
 * receive window, the item, the remaining and obtained counts and the contribution earned.
 * UpdateData reads these keys and the avatar, then hands the same payload to the base update.
 */
using UnityEngine;

/// <summary>
/// おすそわけに参加してるプレイヤー情報
/// </summary>
public class UserScroungePlayerData : FriendParamData
{
    /// <summary>
    /// 初期化
    /// </summary>
    public UserScroungePlayerData()
    {
        itemId              = 0;
        receiveNum          = 0;
        scroungeNum         = 0;
        getContribution     = 0;
        costumeItemId       = 0;
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="appData">サーバからのデータ</param>
    public UserScroungePlayerData(AppData appData)
    {
        this.UpdateData(appData);
    }

    /// <summary>
    /// 取得開始日
    /// </summary>
    public System.DateTime receiveStartDate { get; private set; }

    /// <summary>
    /// 取得終了日
    /// </summary>
    public System.DateTime receiveEndDate { get; private set; }

    /// <summary>
    /// 取得したおすそわけのアイテムID
    /// </summary>
    public int itemId { get; private set; }

    /// <summary>
    /// さんけ者が取得できる成長アイテムの残り数
    /// </summary>
    public int receiveNum { get; private set; }

    /// <summary>
    /// さんか者が取得できた成長アイテムの個数
    /// </summary>
    public int scroungeNum { get; private set; }

    /// <summary>
    /// さんか者が獲得したコントリビューション
    /// </summary>
    public int getContribution { get; private set; }


    /// <summary>
    /// アプリデータ
    /// </summary>
    public override AppData appData
    {
        get
        {
            // Adds nothing to the base serialization, so the share fields here are not written
            // out.
            AppData retValue = base.appData;
            return retValue;
        }
    }

    /// <summary>
    /// データの更新
    /// </summary>
    /// <param name="appData"></param>
    public override void UpdateData(AppData appData)
    {
        // Every key is cast without a presence check. These fields are set before base.UpdateData
        // runs, so anything the base assigns from the same payload is applied last.
        this.avatarData = new UserAvatarData(appData["avatar_data"]);
        this.receiveStartDate = (System.DateTime)appData["receive_start_date"];
        this.receiveEndDate = (System.DateTime)appData["receive_end_date"];
        this.itemId = (int)appData["item_id"];
        this.receiveNum = (int)appData["receive_num"];
        this.scroungeNum = (int)appData["scrounge_num"];
        this.getContribution = (int)appData["get_contribution"];
        this.costumeItemId = (int)appData["costume_item_id"];

        base.UpdateData(appData);
    }
}
