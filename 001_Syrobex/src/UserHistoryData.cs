/*
 * Holds one entry of a user's top-contributor history: the contributor's avatar, the item and
 * amount involved, when it happened, the contribution value and whether it was acquired.
 * UpdateData refreshes the avatar from the avatar_data node, or creates it, and copies the keys
 * that are present. It then passes the same map on to FriendParamData for its shared fields.
 */
using UnityEngine;
using System;

/// <summary>
/// ユーザーの上位貢献者のデータ
/// </summary>
public class UserHistoryData : FriendParamData
{
    public UserHistoryData( AppData appData )
    {
        UpdateData(appData);
    }

    public int itemId
    {
        get;
        private set;
    }

    public int itemNum
    {
        get;
        private set;
    }

    public DateTime getTime
    {
        get;
        private set;
    }

    public bool isAcquired
    {
        get;
        private set;
    }

    public int contribution
    {
        get;
        private set;
    }

    public override void UpdateData(AppData appData)
    {
        if(this.avatarData != null)
        {
            this.avatarData.UpdateData(appData["avatar_data"]);
        }
        else
        {
            this.avatarData = new UserAvatarData(appData["avatar_data"]);
        }

        appData.GetData("item_id", val => {itemId = (int)val;});
        appData.GetData("num", val => {itemNum = (int)val;});
        appData.GetData("date_time", val => {getTime = (DateTime)val;});
        appData.GetData("contribution", val => {contribution = (int)val;});
        appData.GetData("acquired", val => {isAcquired = (bool)val;});

        base.UpdateData(appData);
    }
}
