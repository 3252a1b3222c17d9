/*
 * One user row in studio lists that shows the like count, a liked flag, a title and user
 * parameters, and toggles four groups of objects by the user's relation state. InitFriendList
 * stores the data and the optional callbacks. The call and friend-request buttons pass that data
 * back and do nothing when no callback was given. The like-history list builds these rows and
 * finds them again through GetUserId.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StudioFriendListView : UserParamView {

    // Editor側
    [SerializeField] ButtonComponent btnDecide;                          // スタジオに呼ぶボタン.
    [SerializeField] ButtonComponent btnFriendRequest;                   // フレンド申請ボタン.
    [SerializeField] GameObject[]   objFriends;    // フレンドになっていたら表示させるオブジェクト.
    [SerializeField] GameObject[]   objNotFriends; // フレンドじゃなかったら表示させるオブジェクト.
    [SerializeField] GameObject[]   objPendingFriends; // フレンド承認待ちだったら表示させるオブジェクト.
    [SerializeField] GameObject[] objPendingApplyings;  // 申請したがってて認証待ちだったら表示させるオブジェクト.
    [SerializeField] Text           txtFriendRequest;
    [SerializeField] Text           txtGoodCount;
    [SerializeField, DisplayName("いいね済みフラグ")] GameObject gmoGoodedIcon;
    [SerializeField, DisplayName("称号ビュー")] DegreeView degreeView;

    Action<FriendParamData> decideAction;               // 決定時の処理.
    Action<FriendParamData> friendRequestAction;        // フレンド申請時の処理.

    FriendParamData friendData = null;                  // パラメータ.

    /// <summary>
    /// Returns 0 until InitFriendList has stored data.
    /// </summary>
    public int GetUserId() {
        if (friendData != null) {
            return friendData.userId;
        }
        return 0;
    }

    #region override

    void Awake() {
        btnDecide.SetBtnInit(OnPushDecide);
        btnFriendRequest.SetBtnInit(OnPushFriendRequest);
    }

    #endregion

    /// <summary>
    /// スタジオ用フレンドリストの初期化処理.
    /// </summary>
    /// <param name="_friendData">パラメータのリスト.</param>
    /// <param name="decide">処理実行時に呼んでくれるアクション.</param>
    public void InitFriendList( FriendParamData _friendData, int goodCnt, Action<FriendParamData> decide = null, Action<FriendParamData> friendRequest = null ) {
        friendData = _friendData;
        decideAction = decide;
        friendRequestAction = friendRequest;
        txtGoodCount.SetLabel(goodCnt);
        // _friendData is dereferenced here and below, so it must not be null.
        gmoGoodedIcon.SafeActive(_friendData.isAlreadyGooded);

        // Each call activates its array only when userState matches, so at most one of the four
        // groups is visible, and a state that matches none hides all four.
        ActivateFriendStatusObject(AppDefine.USER_PRAM_STATE.FRIEND, friendData, objFriends);
        ActivateFriendStatusObject(AppDefine.USER_PRAM_STATE.FRIEND_NOT, friendData, objNotFriends);
        ActivateFriendStatusObject(AppDefine.USER_PRAM_STATE.FRIEND_APPLYING, friendData, objPendingApplyings);
        ActivateFriendStatusObject(AppDefine.USER_PRAM_STATE.FRIEND_PENDING, friendData, objPendingFriends);
        if (degreeView != null) {
            degreeView.SetData(friendData);
        }
        InitParam(friendData);
    }

    /// <summary>
    /// 指定したフレンド状態のUIのアクティブの切り替え
    /// </summary>
    /// <param name="targetState">check state.</param>
    /// <param name="friendData">FriendData</param>
    /// <param name="objectList">The ui array attach target state</param>
    void ActivateFriendStatusObject(AppDefine.USER_PRAM_STATE targetState, FriendParamData friendData, GameObject[] objectList) {
        // Every object in the array gets the same active flag; the arrays must be assigned,
        // because foreach over null throws.
        bool isTargetState = (friendData.userState == targetState);

        foreach (var ui in objectList) {
            ui.SafeActive(isTargetState);
        }
    }

    /// <summary>
    /// スタジオ召喚ボタンの処理.
    /// </summary>
    void OnPushDecide() {
        // Without a callback the press is ignored.
        if (decideAction != null)
        {
            decideAction.Invoke(friendData);
        }
    }

    /// <summary>
    /// フレンド申請ボタンの処理.
    /// </summary>
    void OnPushFriendRequest() {
        if (friendRequestAction != null) {
            friendRequestAction.Invoke(friendData);
        }
    }
}
