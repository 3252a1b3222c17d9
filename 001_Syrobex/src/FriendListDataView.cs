/*
 * Fills one friend-list row. InitFriendListData stores the friend record and up to three
 * callbacks, binds every button to a handler, lets the base InitParam fill the shared user fields,
 * then disables all action buttons and enables only those that match the record's userState. The
 * handlers do no work of their own: each passes the stored record to profileAction, buttonAction1
 * or buttonAction2, so the caller's callbacks decide what a press does. InitFriendListData must
 * run before any press, because the handlers read friendData and the callbacks set there.
 */
using Syrobex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// フレンドリスト一覧のビューコントローラ
/// </summary>
public class FriendListDataView : UserParamView
{
    /// <summary>
    /// フレンド申請ボタン
    /// </summary>
    [SerializeField, DisplayName("フレンド申請ボタン")]
    private ButtonComponent  btnFriendRequest = null;

    /// <summary>
    /// フレンド破棄ボタン
    /// </summary>
    [SerializeField, DisplayName("フレンド破棄ボタン")]
    private ButtonComponent btnFriendDelete = null;

    /// <summary>
    /// 承認待ち承認ボタン
    /// </summary>
    [SerializeField, DisplayName("承認待ち承認ボタン")]
    private ButtonComponent btnApprovalPendingApproval = null;

    /// <summary>
    /// 承認待ち拒否ボタン
    /// </summary>
    [SerializeField, DisplayName("承認待ち破棄ボタン")]
    private ButtonComponent btnApprovalPendingDestruction = null;

    /// <summary>
    /// 申請中破棄ボタン
    /// </summary>
    [SerializeField, DisplayName("申請中破棄ボタン")]
    private ButtonComponent btnApplyingDestruction = null;

    /// <summary>
    /// ビューボタン
    /// </summary>
    [SerializeField, DisplayName("ビューボタン")]
    private ButtonComponent btnView = null;

    /// <summary>
    /// 履歴フレンドボタンテキスト
    /// </summary>
    [SerializeField, DisplayName("履歴フレンドボタンテキスト")]
    private Text txtHistoryFriend = null;

    /// <summary>
    /// View背景オブジェクト
    /// </summary>
    [SerializeField, DisplayName("View背景")]
    private Image imgBackImage = null;

    /// <summary>
    /// View背景スプライト
    /// </summary>
    [SerializeField, DisplayName("承認待ち&申請Viewスプライト")]
    private Sprite sprChangeBack = null;

    /// <summary>
    /// 称号ビュー
    /// </summary>
    [SerializeField, DisplayName("称号ビュー")]
    private DegreeView degreeView = null;

    /// <summary>
    /// セットされている自分のデータ
    /// </summary>
    FriendParamData friendData = null;

    /// <summary>
    /// プロフィール画面アクション
    /// </summary>
    System.Action<FriendParamData> profileAction;

    /// <summary>
    /// ボタン押下アクション1
    /// </summary>
    System.Action<FriendParamData> buttonAction1;

    /// <summary>
    /// ボタン押下アクション2
    /// </summary>
    System.Action<FriendParamData> buttonAction2;

    /// <summary>
    /// フレンドリスト親データを初期化する
    /// </summary>
    public void InitFriendListData( FriendParamData data, System.Action<FriendParamData> profile = null, 
        System.Action<FriendParamData> callback1 = null, System.Action<FriendParamData> callback2 = null )
    {
        // Stored first because InitParam, ListDispStateChecker, degreeView and every later button
        // handler read it; a null record throws inside InitParam.
        friendData = data;

        //プロフィール情報アクション
        profileAction = profile;

        //ボタン押下アクション1
        buttonAction1 = callback1;

        //ボタン押下アクション2
        buttonAction2 = callback2;

        //各ボタンの初期化
        btnFriendRequest.SetBtnInit(OnFriendRequestButton);
        btnFriendDelete.SetBtnInit(OnFriendDestructionButton);
        btnApprovalPendingApproval.SetBtnInit(OnApprovalPendingApprovalButton);
        btnApprovalPendingDestruction.SetBtnInit(OnApprovalPendingDestructionButton);
        btnApplyingDestruction.SetBtnInit(OnApplyingDestructionButton);
        // The view button always stays usable: AllObjNotActiveSetting never disables it, and its
        // handler calls profileAction whatever the row state.
        btnView.SetBtnInit(OnViewButton);

        //各データ設定
        InitParam(friendData);

        //全てのオブジェクトを非表示
        AllObjNotActiveSetting();

        //リストの状態によって表示オブジェクト決定
        ListDispStateChecker(friendData.userState);

        //二つ名を設定
        degreeView.SetData(friendData);
    }

    /// <summary>
    /// リストの状態設定処理
    /// </summary>
    /// <param name="state">ユーザー状態</param>
    private void ListDispStateChecker(AppDefine.USER_PRAM_STATE state)
    {
        // Runs after AllObjNotActiveSetting has disabled every action button, so a view
        // initialized again keeps nothing from an earlier state. A state without a case leaves
        // every action button disabled and the background unchanged. For example, FRIEND enables
        // only the delete button and keeps the prefab's own background.
        switch(state)
        {
            //他プレイヤー
            case AppDefine.USER_PRAM_STATE.FRIEND_NOT:
                //その他
                if( btnFriendRequest != null)
                {
                    btnFriendRequest.Enable();
                }

                // imgBackImage is used without a null check here and in the two other settings, so
                // it must be assigned for every state except FRIEND.
                imgBackImage.SetImage(sprChangeBack);
                break;

            //フレンド
            case AppDefine.USER_PRAM_STATE.FRIEND:
                FriendActiveSetting();
                break;

            //申請待ち
            case AppDefine.USER_PRAM_STATE.FRIEND_PENDING:
                ApprovalPendingActiveSetting();
                break;

            //申請中
            case AppDefine.USER_PRAM_STATE.FRIEND_APPLYING:
                ApplyingActiveSetting();
                break;
        }
    }

    /// <summary>
    /// 全てのオブジェクト非表示状態にセットする
    /// </summary>
    private void AllObjNotActiveSetting()
    {
        //フレンド申請
        if (btnFriendRequest != null) { btnFriendRequest.Disable(); }

        //フレンド削除
        if(btnFriendDelete != null) { btnFriendDelete.Disable(); }

        //承認待ち承認
        if(btnApprovalPendingApproval != null) { btnApprovalPendingApproval.Disable(); }

        //承認待ち拒否
        if(btnApprovalPendingDestruction != null) { btnApprovalPendingDestruction.Disable(); }

        //申請中拒否
        if( btnApplyingDestruction) { btnApplyingDestruction.Disable(); }
    }

    /// <summary>
    /// フレンドリスト用のビューの設定
    /// </summary>
    private void FriendActiveSetting()
    {
        //フレンド削除
        if( btnFriendDelete ) { btnFriendDelete.Enable(); }
    }

    /// <summary>
    /// 承認待リスト用のビューの設定
    /// </summary>
    private void ApprovalPendingActiveSetting()
    {
        //承認待拒否
        if( btnApplyingDestruction) { btnApplyingDestruction.Enable(); }
        // For FRIEND_PENDING the only enabled action is the applying-destruction button, whose
        // handler forwards to buttonAction1.
        imgBackImage.SetImage(sprChangeBack);
    }

    /// <summary>
    /// 申請中リスト用のビューの設定
    /// </summary>
    private void ApplyingActiveSetting()
    {
        //承認待承認
        if (btnApprovalPendingApproval) { btnApprovalPendingApproval.Enable(); }

        //承認待拒否
        if (btnApprovalPendingDestruction) { btnApprovalPendingDestruction.Enable(); }
        // For FRIEND_APPLYING two actions are offered: approval forwards to buttonAction1 and
        // pending-destruction forwards to buttonAction2.
        imgBackImage.SetImage(sprChangeBack);
    }

    /// <summary>
    /// フレンド申請する
    /// </summary>
    private void OnFriendRequestButton()
    {
        // The null-conditional call means a press does nothing when no callback was passed. Four
        // of the five action handlers share buttonAction1, so the slot's meaning depends on which
        // buttons the state enables.
        buttonAction1?.Invoke(friendData);
    }

    /// <summary>
    /// フレンド削除する
    /// </summary>
    private void OnFriendDestructionButton()
    {
        buttonAction1?.Invoke(friendData);
    }

    /// <summary>
    /// 承認待ちを承認する
    /// </summary>
    private void OnApprovalPendingApprovalButton()
    {
        buttonAction1?.Invoke(friendData);
    }

    /// <summary>
    /// 承認待ちを拒否する
    /// </summary>
    private void OnApprovalPendingDestructionButton()
    {
        // This is the only handler that uses buttonAction2, so the second callback matters only
        // for rows where this button is enabled, which is state FRIEND_APPLYING.
        buttonAction2?.Invoke(friendData);
    }

    /// <summary>
    /// 申請中を拒否する
    /// </summary>
    private void OnApplyingDestructionButton()
    {
        buttonAction1?.Invoke(friendData);
    }

    /// <summary>
    /// ユーザープロフィールへ
    /// </summary>
    private void OnViewButton()
    {
        // Passes the stored record to the profile callback; nothing happens if none was given.
        profileAction?.Invoke(friendData);
    }
}
