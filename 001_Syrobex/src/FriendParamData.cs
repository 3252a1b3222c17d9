/*
 * Keeps a friend's user parameters as read from server data, adding a friend status, an "already
 * liked" flag and a flag for whether the user sits in the friend cache. UpdateData reads the
 * status and the like flag, then runs the base update, then scans Cache.user.friend for an entry
 * with a matching userId. The appData getter writes the status back as an int under "status".
 */
using UnityEngine;

/// <summary>
/// フレンドのパラメーター情報
/// </summary>
public class FriendParamData : UserParamData {
    /// <summary>
    /// Starts true, but every UpdateData call sets it again from the friend cache.
    /// </summary>
    public bool isFriend = true;

    public bool isAlreadyGooded { get; private set; } //「いいね」したかどうかフラグ

    public FriendParamData() : base()
    {
        this.isFriend = true;
    }

    /// <summary>
    /// The passed state holds only when the data has no "status" key, because UpdateData then
    /// overwrites it.
    /// </summary>
    public FriendParamData(AppData appData, AppDefine.USER_PRAM_STATE _friendState) : base()
    {
        this.userState = _friendState;
        this.UpdateData(appData);
    }

    public FriendParamData(AppData appData) : base()
    {
        this.UpdateData(appData);
    }

    /// <summary>
    /// データ登録用AppData
    /// </summary>
    /// <value>The app data.</value>
    public override AppData appData
    {
        get
        {
            var result = base.appData;
            result["status"] = (TreeData)(int)this.userState;
            return result;
        }
    }

    public override void UpdateData(AppData appData) {
        if (appData.ContainsKey("status")) {
            // The server sends the status as a string, which FriendStateChecker turns into the
            // enum value.
            this.userState = AppDefine.FriendStateChecker[(string)appData["status"]];
        }
        if (appData.ContainsKey("is_already_send_like")) {
            this.isAlreadyGooded = (bool)appData["is_already_send_like"];
        }
        base.UpdateData(appData);

        // isFriend is true only when the user is found in the friend cache.
        this.isFriend = false;
        // Runs after base.UpdateData, so the comparison uses whatever userId that call leaves.
        foreach (var id in Cache.user.friend)
        {
            if (id.Value.userId == this.userId)
            {
                this.isFriend = true;
                break;
            }
        }
    }
}
