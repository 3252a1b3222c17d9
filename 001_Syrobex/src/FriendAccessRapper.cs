/*
 * Wraps friend actions behind confirmation modals and API calls. Each public ...CallBack method
 * stores the caller's callback and opens the shared friend action modal with its own title,
 * message and Request...Api method. That method sends the request, and the response handler stores
 * the access and data and shows a completion message. Only when that message is closed does
 * ModalAfterCallBack pass the stored response to the callback. FriendRequestByStatus picks the
 * flow from the friend's state and moves the state forward on success. The callback, response and
 * friend count are single fields, so a flow started before the previous one completes replaces
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendAccessRapper {

    /// <summary>
    /// The request and approval checks refuse a friendNum of 100 or more: 99 passes because 99 + 1
    /// is not over 100, while 100 gives 101 and shows the error.
    /// </summary>
    const int FRIEND_MAX = 100;

    /// <summary>
    /// Set by the request and approval modal methods; FriendRequestByStatus leaves it at the
    /// default 0, and a count of 0 or less skips the limit check.
    /// </summary>
    int friendNum;

    /// <summary>
    /// api呼び出しラップ
    /// </summary>
    private ApiAccessRapper apiAccessRapper;

    /// <summary>
    /// A single slot for the caller's callback; each modal method overwrites it.
    /// </summary>
    private Action<ServerAccess, AppData> apiEndAction;

    /// <summary>
    /// Holds the response from the API handler until the completion message is closed.
    /// </summary>
    private ServerAccess access;
    private AppData data;

    public FriendAccessRapper() {
        apiAccessRapper = new ApiAccessRapper();
    }

    /// <summary>
    /// 友達ﾘｸｴｽﾄ制御
    /// </summary>
    public void FriendRequestByStatus(FriendParamData friend, Action<FriendParamData> retAction, Action cancelAction = null) {

        // A null friend runs only cancelAction, if given, and returns.
        if (friend == null) {
            if (cancelAction != null) {
                cancelAction();
            }
            return;
        }

        // State mapping: FRIEND_NOT sends a request and becomes FRIEND_PENDING; FRIEND deletes and
        // becomes FRIEND_NOT; FRIEND_PENDING cancels the own request and becomes FRIEND_NOT;
        // FRIEND_APPLYING approves and becomes FRIEND. Any other state does nothing.
        switch (friend.userState) {
            // フレンド「まだ」
            case AppDefine.USER_PRAM_STATE.FRIEND_NOT:
                FriendRequestModalCallBack(friend, (access, data) => {
                    RequestSuccessedByStatus(friend, AppDefine.USER_PRAM_STATE.FRIEND_PENDING, retAction);
                }, cancelAction);
                break;
            // フレンド
            case AppDefine.USER_PRAM_STATE.FRIEND:
                FriendDeleteModalCallBack(friend, (access, data) => {
                    RequestSuccessedByStatus(friend, AppDefine.USER_PRAM_STATE.FRIEND_NOT, retAction);
                }, cancelAction);
                break;
            // フレンド申請中
            case AppDefine.USER_PRAM_STATE.FRIEND_PENDING:
                ApplyingDeleteCallBack(friend, (access, data) => {
                    RequestSuccessedByStatus(friend, AppDefine.USER_PRAM_STATE.FRIEND_NOT, retAction);
                }, cancelAction);
                break;
            // フレンド申請されている
            case AppDefine.USER_PRAM_STATE.FRIEND_APPLYING:
                FriendApprovalModalCallBack(friend, (access, data) => {
                    RequestSuccessedByStatus(friend, AppDefine.USER_PRAM_STATE.FRIEND, retAction);
                }, cancelAction);
                break;
        }
    }

    /// <summary>
    /// 通信成功後の状態変更と後続処理の実行
    /// </summary>
    private void RequestSuccessedByStatus(
        FriendParamData friend,
        AppDefine.USER_PRAM_STATE nextStatus,
        Action<FriendParamData> retAction
    ){
        // Changes the passed friend object in place, so the caller sees the new state on the same
        // instance.
        friend.userState = nextStatus;
        if (retAction != null) {
            retAction(friend);
        }
    }

    // 友達申請（申請相手は未申請状態）
    public void FriendRequestModalCallBack(
            FriendParamData userFriend,
            Action<ServerAccess, AppData> callback,
            Action cancelAction = null,
            int friendNum = 0
    ) {
        // 終了時対応アクションのセット
        this.apiEndAction = callback;

        // フレンド申請の人数を出したいので
        this.friendNum = friendNum;

        // モーダル生成
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Friend/FriendActionModal"), true,
            (modal) => {
                FriendActionModalController friendModal = modal as FriendActionModalController;
                if (null != friendModal) {
                    // SetData gives the modal the friend, the API method to call with it, and
                    // cancelAction.
                    friendModal.SetData(userFriend, RequestFriendRequestApi, cancelAction);
                    friendModal.title = AppTextData.GetText("Friend", 1021);
                    friendModal.message = AppTextData.GetText("Friend", 1031);
                }
            }
        );
    }

    // フレンド解除
    public void
        FriendDeleteModalCallBack(
            FriendParamData userFriend,
            Action<ServerAccess, AppData> callback,
            Action cancelAction = null
        ) {
        // 終了時対応アクションのセット
        this.apiEndAction = callback;

        // モーダル生成
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Friend/FriendActionModal"), true,
            (modal) => {
                FriendActionModalController friendModal = modal as FriendActionModalController;
                if (null != friendModal) {
                    friendModal.SetData(userFriend, RequestFriendDeleteApi, cancelAction);
                    friendModal.title = AppTextData.GetText("Friend", 1022);
                    friendModal.message = AppTextData.GetText("Friend", 1032);
                }
            }
        );
    }

    // フレンド申請承認
    public void
        FriendApprovalModalCallBack(
            FriendParamData userFriendPending,
            Action<ServerAccess, AppData> callback,
            Action cancelAction = null,
            int friendNum = 0
        ) {
        // 終了時対応アクションのセット
        this.apiEndAction = callback;

        // フレンド申請の人数を出したいので
        this.friendNum = friendNum;

        // モーダル生成
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Friend/FriendActionModal"), true,
            (modal) => {
                FriendActionModalController friendModal = modal as FriendActionModalController;
                if (null != friendModal) {
                    friendModal.SetData(userFriendPending, RequestFriendApprovalApi, cancelAction);
                    friendModal.title = AppTextData.GetText("Friend", 1026);
                    friendModal.message = AppTextData.GetText("Friend", 1035);
                }
            }
        );
    }

    // フレンド申請中（申請者の欄にある申請取消）
    public void
        ApprovalPendingDeleteModalCallBack(
            FriendParamData userFriendPending,
            Action<ServerAccess, AppData> callback,
            Action cancelAction = null
        ) {
        // 終了時対応アクションのセット
        this.apiEndAction = callback;

        // モーダル生成
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Friend/FriendActionModal"), true,
            (modal) => {
                FriendActionModalController friendModal = modal as FriendActionModalController;
                if (null != friendModal) {
                    // This flow sends friend/request/reject for a received request;
                    // FriendRequestByStatus does not use it.
                    friendModal.SetData(userFriendPending, RequestFriendPendingDeleteApi, cancelAction);
                    friendModal.title = AppTextData.GetText("Friend", 1024);
                    friendModal.message = AppTextData.GetText("Friend", 1034);
                }
            }
        );
    }

    // フレンド申請中(検索結果から)
    public void
        ApplyingDeleteCallBack(
            FriendParamData userFriendApplying,
            Action<ServerAccess, AppData> callback,
            Action cancelAction = null
        ) {
        // 終了時対応アクションのセット
        this.apiEndAction = callback;

        // モーダル生成
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Friend/FriendActionModal"), true,
            (modal) => {
                FriendActionModalController friendModal = modal as FriendActionModalController;
                if (null != friendModal) {
                    // This flow sends friend/request/cancel, withdrawing the user's own pending
                    // request.
                    friendModal.SetData(userFriendApplying, RequesrFriendApplyingDeleteApi, cancelAction);
                    friendModal.title = AppTextData.GetText("Friend", 1023);
                    friendModal.message = AppTextData.GetText("Friend", 1033);
                }
            }
        );
    }


    // 友達リクエスト
    public void RequestFriendRequestApi(FriendParamData userFriend) {

        // Friend limit check; on refusal, no request is sent and the stored callback is not run.
        if (0 < friendNum && FRIEND_MAX < friendNum + 1) {
            ModalMonoManager.OpenMessageModal("エラー", AppTextData.GetText("Error", 121006), BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1), TextAnchor.MiddleCenter);
            return;
        }

        var param = new Dictionary<object, object>();
        param.Add("friend_id", userFriend.userId);

        // FriendRequestAfterCallBack handles the response.
        this.apiAccessRapper.RequestApiAccess("friend/request/send", param, FriendRequestAfterCallBack);
    }

    private void FriendRequestAfterCallBack(ServerAccess access, AppData data) {
        this.access = access;
        this.data = data;

        // ModalAfterCallBack is bound to the close button, so the caller's callback runs only
        // after the user dismisses this message.
        ModalMonoManager.OpenMessageModal(AppTextData.GetText("Friend", 1021), AppTextData.GetText("Friend", 1041), BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1, ModalAfterCallBack), TextAnchor.MiddleCenter);
    }
    // 友達削除
    public void RequestFriendDeleteApi(FriendParamData userFriend) {

        var param = new Dictionary<object, object>();
        param.Add("friend_id", userFriend.userId);


        this.apiAccessRapper.RequestApiAccess("friend/delete", param, FriendDeleteAfterCallBack);
    }

    private void FriendDeleteAfterCallBack(ServerAccess access, AppData data) {
        this.access = access;
        this.data = data;

        ModalMonoManager.OpenMessageModal(AppTextData.GetText("Friend", 1022), AppTextData.GetText("Friend", 1042), BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1, ModalAfterCallBack), TextAnchor.MiddleCenter);
    }

    // 友達承認
    private void RequestFriendApprovalApi(FriendParamData userFriendPending) {

        // Same limit check as for sending a request.
        if (0 < friendNum && FRIEND_MAX < friendNum + 1) {
            ModalMonoManager.OpenMessageModal("エラー", AppTextData.GetText("Error", 121006), BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1), TextAnchor.MiddleCenter);
            return;
        }

        var param = new Dictionary<object, object>();
        param.Add("friend_id", userFriendPending.userId);


        this.apiAccessRapper.RequestApiAccess("friend/request/approve", param, FriendApprovalAfterCallBack);
    }

    private void FriendApprovalAfterCallBack(ServerAccess access, AppData data) {
        this.access = access;
        this.data = data;

        // Stays 0 when the response lacks friend_list.request.
        int friendApplyingCnt = 0;


        var action = data["action"];

        // 次回フレンド承認待ち通知のお知らせ件数用に更新
        if (action.ContainsKey("friend_list")
            && action["friend_list"].ContainsKey("request")) {
            // The number of received requests left after approval becomes
            // Cache.user.friendRequestCount.
            int cnt = action["friend_list"]["request"].Count.Value;
            friendApplyingCnt = cnt;
        }
        Cache.user.friendRequestCount = friendApplyingCnt;


        ModalMonoManager.OpenMessageModal(AppTextData.GetText("Friend", 1026), AppTextData.GetText("Friend", 1043), BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1, ModalAfterCallBack), TextAnchor.MiddleCenter);
    }

    // 申請中の友達削除
    private void RequestFriendPendingDeleteApi(FriendParamData userFriendPending) {

        var param = new Dictionary<object, object>();
        param.Add("friend_id", userFriendPending.userId);


        this.apiAccessRapper.RequestApiAccess("friend/request/reject", param, FriendPendingDeleteAfterCallBack);
    }

    private void FriendPendingDeleteAfterCallBack(ServerAccess access, AppData data) {
        this.access = access;
        this.data = data;

        int friendApplyingCnt = 0;


        var action = data["action"];
        // 次回フレンド承認待ち通知のお知らせ件数用に更新
        if (action.ContainsKey("friend_list")
            && action["friend_list"].ContainsKey("request")) {
            // Same update after a rejection, since the rejected request leaves the list.
            int cnt = action["friend_list"]["request"].Count.Value;
            friendApplyingCnt = cnt;
        }
        Cache.user.friendRequestCount = friendApplyingCnt;



        ModalMonoManager.OpenMessageModal(AppTextData.GetText("Friend", 1024), AppTextData.GetText("Friend", 1044), BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1, ModalAfterCallBack), TextAnchor.MiddleCenter);
    }

    private void RequesrFriendApplyingDeleteApi(FriendParamData userFriendApplying) {

        var param = new Dictionary<object, object>();
        param.Add("friend_id", userFriendApplying.userId);


        // FriendApplyingDeleteAfterCallBack handles the response.
        this.apiAccessRapper.RequestApiAccess("friend/request/cancel", param, FriendApplyingDeleteAfterCallBack);
    }

    private void FriendApplyingDeleteAfterCallBack(ServerAccess access, AppData data) {
        this.access = access;
        this.data = data;

        ModalMonoManager.OpenMessageModal(AppTextData.GetText("Friend", 1023), AppTextData.GetText("Friend", 1045), BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1, ModalAfterCallBack), TextAnchor.MiddleCenter);
    }

    /// <summary>
    /// Calls the stored callback with the last stored access and data; with no callback set, it
    /// does nothing.
    /// </summary>
    private void ModalAfterCallBack() {
        if (this.apiEndAction != null) {
            this.apiEndAction(this.access, this.data);
        }

    }


}
