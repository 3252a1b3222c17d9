/*
 * One row of a history list showing another player's rank, name, avatar, favourite card, titles,
 * the item involved and how long ago. Its background and friend button label depend on that
 * player's friend state. InitHistoryListData fills everything and stores the record and two
 * callbacks. ViewUpdate later reapplies only the friend-state parts from the stored record. The
 * view and friend buttons pass that record to their callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HistoryListDataView : PrefabBehaviour 
{
    [SerializeField, DisplayName("カードイメージ")]
    private CardImageView cardImage;
    [SerializeField, DisplayName("アバターイメージ親")]
    private Transform tranAvatarImageParent;
    [SerializeField, DisplayName("ツキノランク")]
    private Text txtRank;
    [SerializeField, DisplayName("プレイヤー名")]
    private Text txtPlayerName;
    [SerializeField, DisplayName("日時文面")]
    private Text txtDateName;
    [SerializeField, DisplayName("日時")]
    private Text txtDateTime;
    [SerializeField, DisplayName("アイテム名")]
    private Text txtItemName;
    [SerializeField, DisplayName("アイテム数")]
    private Text txtItemNum;
    [SerializeField, DisplayName("貢献度グループ")]
    private GameObject gmoContributionGroup;
    [SerializeField, DisplayName("貢献度")]
    private Text txtContribution;
    [SerializeField, DisplayName("フレンドボタン")]
    private ButtonComponent btnFriendButton;
    [SerializeField, DisplayName("フレンドボタンテキスト")]
    private Text txtFriendButton;
    [SerializeField, DisplayName("ビューボタン")]
    private ButtonComponent btnView;
    [SerializeField, DisplayName("ビュー背景")]
    private Image imgViewBack;
    [SerializeField, DisplayName("通常背景")]
    private Sprite sprNormalBack;
    [SerializeField, DisplayName("フレンド背景")]
    private Sprite sprFriendBack;
    [SerializeField, DisplayName("称号ビュー")]
    private DegreeView degreeView;

    /// <summary>
    /// The history record itself, kept as its FriendParamData form for the callbacks and for
    /// ViewUpdate.
    /// </summary>
    private FriendParamData userFriend;
    private Action<FriendParamData> OtherPlayerInfoCallBack;
    protected Action<FriendParamData> FriendActtionCallBack;
    /// <summary>
    /// ヒストリーをセット.
    /// </summary>
    public void InitHistoryListData(UserHistoryData historyData, 
                                    Action<FriendParamData> OtherPlayerInfoCallBack,
                                    Action<FriendParamData> FriendActtionCallBack)
    {
        userFriend = historyData;
        this.OtherPlayerInfoCallBack = OtherPlayerInfoCallBack;
        this.FriendActtionCallBack = FriendActtionCallBack;

        // The normal background and an enabled white friend button are set first, so each state
        // below only overrides what differs.
        imgViewBack.SetImage(sprNormalBack);
        btnFriendButton.BtnInit(OnFriendButton);
        ButtonActiveChange(btnFriendButton, btnFriendButton.GetComponent<Image>(), true);
        //フレンドと未申請かそれ以外かによって変わる
        switch (historyData.userState)
        {
            case AppDefine.USER_PRAM_STATE.FRIEND_NOT:
                // Friend texts 1002 to 1005 label the button per state, with line breaks stripped
                // to give a single line.
                txtFriendButton.SetLabel(AppTextData.GetText(AppTextData.Type.Friend, 1002).Replace("\n", string.Empty));
                break;
            case AppDefine.USER_PRAM_STATE.FRIEND:
                imgViewBack.SetImage(sprFriendBack);
                txtFriendButton.SetLabel(AppTextData.GetText(AppTextData.Type.Friend, 1003).Replace("\n", string.Empty));
                break;
            case AppDefine.USER_PRAM_STATE.FRIEND_PENDING:
                txtFriendButton.SetLabel(AppTextData.GetText(AppTextData.Type.Friend, 1004).Replace("\n", string.Empty));
                // A pending request leaves the button disabled and greyed.
                ButtonActiveChange(btnFriendButton, btnFriendButton.GetComponent<Image>(), false);
                break;
            case AppDefine.USER_PRAM_STATE.FRIEND_APPLYING:
                txtFriendButton.SetLabel(AppTextData.GetText(AppTextData.Type.Friend, 1005).Replace("\n", string.Empty));
                break;
            default:
                // Any other state is logged, and the row keeps the normal background and enabled
                // button.
                AppDebug.LogError("フレンドステータスに正式な値が入っていません",AppDebug.Type.Develop);
                break;
        }
        //共通データ
        txtRank.SetLabel(historyData.rank);
        txtPlayerName.SetLabel(historyData.nickName);
        // Acquired entries use friend text 1006 and hide the contribution group; other entries use
        // 1007 and show the record's contribution.
        if(historyData.isAcquired)
        {
            txtDateName.SetLabel(AppTextData.GetText(AppTextData.Type.Friend, 1006));
            // On this branch a missing master item leaves the item name blank.
            MstItemData itemData = Cache.mst.item[historyData.itemId];
            txtItemName.SetLabel(itemData != null ? itemData.itemName : string.Empty);
            txtItemNum.SetLabel(historyData.itemNum);
            gmoContributionGroup.SetActive(false);
            txtContribution.gameObject.SetActive(false);
        } 
        else 
        {
            txtDateName.SetLabel(AppTextData.GetText(AppTextData.Type.Friend, 1007));
            txtItemName.SetLabel(Cache.mst.item[historyData.itemId].itemName);
            txtItemNum.SetLabel(historyData.itemNum);
            gmoContributionGroup.SetActive(true);
            txtContribution.gameObject.SetActive(true);
            txtContribution.SetLabel(historyData.contribution);
        }
        // getTime is shown as a time lag through FriendUtility's last-login formatter.
        txtDateTime.SetLabel(FriendUtility.GetTimeLagLastLoginFormat(historyData.getTime));
        // The view button, card image and title view are optional references and are skipped when
        // unassigned.
        if (btnView != null)
        {
            btnView.BtnInit(OnViewButton);
        } //end if
        if(null != cardImage)
        {
            cardImage.InitCardImage(
                Cache.mst.card[historyData.favoriteCardId],
                historyData.GetFavoriteAwakingCount());
        } //end if
        // The avatar prefab is requested under tranAvatarImageParent on every call. It is set up
        // as a circle at the friend avatar size only inside the load callback.
        Load<AvatarImageDataView>("Prefabs/Other/Parts/AvatarImageDataView", tranAvatarImageParent,
                                  (avatarView) =>
                                  {
                avatarView.InitDataView(historyData.avatarData, AppDefine.AVATAR_DISP_PATTERN.CIRCLE);
                avatarView.ScallSetting(AppDefine.FRIEND_AVATAR_SIZE);
                avatarView.ViewWillApper(null);
            },Cache.CACHE_TYPE.PANEL);

        // 称号表示データ
        if( degreeView != null )
        {
            degreeView.SetData(historyData);
        }
    }

    /// <summary>
    /// Needs InitHistoryListData to have run, because it reads the stored record's current friend
    /// state.
    /// </summary>
    public override void ViewUpdate()
    {
        // Repeats the state switch from InitHistoryListData after the friend state changes.
        imgViewBack.SetImage(sprNormalBack);
        ButtonActiveChange(btnFriendButton, btnFriendButton.GetComponent<Image>(), true);
        switch (userFriend.userState)
        {
            case AppDefine.USER_PRAM_STATE.FRIEND_NOT:
                txtFriendButton.SetLabel(AppTextData.GetText(AppTextData.Type.Friend, 1002).Replace("\n", string.Empty));
                break;
            case AppDefine.USER_PRAM_STATE.FRIEND:
                imgViewBack.SetImage(sprFriendBack);
                txtFriendButton.SetLabel(AppTextData.GetText(AppTextData.Type.Friend, 1003).Replace("\n", string.Empty));
                break;
            case AppDefine.USER_PRAM_STATE.FRIEND_PENDING:
                txtFriendButton.SetLabel(AppTextData.GetText(AppTextData.Type.Friend, 1004).Replace("\n", string.Empty));
                ButtonActiveChange(btnFriendButton, btnFriendButton.GetComponent<Image>(), false);
                break;
            case AppDefine.USER_PRAM_STATE.FRIEND_APPLYING:
                txtFriendButton.SetLabel(AppTextData.GetText(AppTextData.Type.Friend, 1005).Replace("\n", string.Empty));
                break;
            default:
                AppDebug.LogError("フレンドステータスに正式な値が入っていません",AppDebug.Type.Develop);
                break;
        }
        // Writes the four friend button texts to the Unity error log on each refresh.
        Debug.LogError("1002 : " + AppTextData.GetText(AppTextData.Type.Friend, 1002) + 
                       " , 1003 : " + AppTextData.GetText(AppTextData.Type.Friend, 1003) +
                       " , 1004 : " + AppTextData.GetText(AppTextData.Type.Friend, 1004) +
                       " , 1005 : " + AppTextData.GetText(AppTextData.Type.Friend, 1005) 
                      );
        // The base refresh runs after the labels are updated.
        base.ViewUpdate();
    }

    /// <summary>
    /// Invokes the friend action callback with the stored record; InitHistoryListData must have
    /// supplied that callback.
    /// </summary>
    private void OnFriendButton()
    {
        //フレンドの場合は削除と申しこみ以外のアクションは行わない
        FriendActtionCallBack(userFriend);
    }

    /// <summary>
    /// Shows the name and held count of the record's item, taken from the user's own growth items.
    /// A null record or an unowned item leaves both labels unchanged.
    /// </summary>
    private void ItemDataSetting(UserHistoryData historyData)
    {
        if(historyData != null)
        {
            int itemId = historyData.itemId;
            UserItemDataBase userItem = Cache.user.GetGrowthItem(itemId);
            if (userItem != null)
            {
                MstItemData itemData = userItem.itemData;
                txtItemName.SetLabel(itemData != null ? itemData.itemName : string.Empty);
                txtItemNum.SetLabel(userItem != null ? userItem.itemCount : 0);
            }
        }
    }
    
    /// <summary>
    /// Invokes the player info callback with the stored record.
    /// </summary>
    private void OnViewButton()
    {
        OtherPlayerInfoCallBack(userFriend);
    }

    /// <summary>
    /// Disabling the button component also tints its image to 70 percent grey; enabling restores
    /// white.
    /// </summary>
    private void ButtonActiveChange(ButtonComponent btn, Image img, bool isActive)
    {
        btn.enabled = isActive;
        if(!isActive)
        {
            img.color = new Color(0.7f, 0.7f, 0.7f, 1.0f);
        } 
        else 
        {
            img.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
    }
}
