/*
 * Fills one history row for another player: rank, name, item and count, time, optional
 * contribution, favorite card and avatar. InitHistoryListData keeps the history entry as the row's
 * friend data and stores two callbacks. The view button and the friend button later call these
 * with that entry. The friend button's label, enablement, ribbon and background follow the
 * player's friend state. ViewUpdate reapplies that part from the stored entry, so the row can be
 * refreshed after the state changes elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HistoryListDataViewContoroller : PrefabBehaviour
{
    /// <summary> カードイメージ </summary>
    [SerializeField, DisplayName("カードイメージ")]
    CardImageView cardImage;

    /// <summary> アバターイメージ親  </summary>
    [SerializeField, DisplayName("アバターイメージ親")]
    Transform tranAvatarImageParent;

    [SerializeField, DisplayName("フレンドリボン")]
    Image imgFriendRibbon;

    /// <summary> ツキノランク </summary>
    [SerializeField, DisplayName("ツキノランク")]
    Text txtRank;

    /// <summary> プレイヤー名テキスト</summary>
    [SerializeField, DisplayName("プレイヤー名")]
    Text txtPlayerName;

    /// <summary> 日時名テキスト</summary>
    [SerializeField, DisplayName("日時文面")]
    Text txtDateName;

    /// <summary> 日時テキスト</summary>
    [SerializeField, DisplayName("日時")]
    Text txtDateTime;

    /// <summary> アイテム名テキスト</summary>
    [SerializeField, DisplayName("アイテム名")]
    Text txtItemName;

    /// <summary> アイテム数テキスト</summary>
    [SerializeField, DisplayName("アイテム数")]
    Text txtItemNum;

    /// <summary> 貢献度グループ </summary>
    [SerializeField, DisplayName("貢献度グループ")]
    GameObject gmoContributionGroup;

    /// <summary> 貢献度テキスト</summary>
    [SerializeField, DisplayName("貢献度")]
    Text txtContribution;

    /// <summary> フレンドボタン </summary>
    [SerializeField, DisplayName("フレンドボタン")]
    ButtonComponent btnFriendButton;

    /// <summary> フレンドボタンテキスト</summary>
    [SerializeField, DisplayName("フレンドボタンテキスト")]
    Text txtFriendButton;

    /// <summary> ビューボタン </summary>
    [SerializeField, DisplayName("ビューボタン")]
    ButtonComponent btnView;

    /// <summary> ビュー背景 </summary>
    [SerializeField, DisplayName("ビュー背景")]
    Image imgViewBack;
    /// <summary> 通常背景 </summary>
    [SerializeField, DisplayName("通常背景")]
    Sprite sprNormalBack;
    /// <summary> フレンド背景 </summary>
    [SerializeField, DisplayName("フレンド背景")]
    Sprite sprFriendBack;

    /// <summary> ユーザーフレンドデータ </summary>
    FriendParamData userFriend;

    /// <summary>
    /// Called with the row's entry when the view button is tapped.
    /// </summary>
    System.Action<FriendParamData> OtherPlayerInfoCallBack;

    /// <summary>
    /// Called with the row's entry when the friend button is tapped.
    /// </summary>
    protected System.Action<FriendParamData> FriendActtionCallBack;

    /// <summary> 渡された情報で更新 </summary>
    /// <param name="historyData">貢献度や渡した情報を持ったユーザー情報</param>
    /// <param name="OtherPlayerInfoCallBack">プレイヤー情報を表示</param>
    /// <param name="FriendActtionCallBack">フレンドボタンを押した時の反応</param>
    public void InitHistoryListData(UserHistoryData historyData ,System.Action<FriendParamData> OtherPlayerInfoCallBack, System.Action<FriendParamData> FriendActtionCallBack)
    {
        // The history entry is stored as the friend data passed to both callbacks, so taps report
        // the same object the row was built from.
        userFriend = historyData;
        this.OtherPlayerInfoCallBack = OtherPlayerInfoCallBack;
        this.FriendActtionCallBack = FriendActtionCallBack;
        // Ribbon, background and button are reset to the non-friend look before the switch, so a
        // reused row drops any friend styling left from earlier data.
        imgFriendRibbon.gameObject.SetActive(false);
        imgViewBack.SetImage(sprNormalBack as Sprite);
        btnFriendButton.BtnInit(OnFriendButton);
        ButtonActiveChange(btnFriendButton, btnFriendButton.GetComponent<Image>(), true);
        // Only the friend state shows the ribbon and friend background, and the pending state
        // greys out and disables the friend button. An unknown state keeps the reset look and logs
        // an error.
        switch (historyData.userState)
        {
            case AppDefine.USER_PRAM_STATE.FRIEND_NOT:
                txtFriendButton.SetLabel("Friend".GetText(1002));
                break;
            case AppDefine.USER_PRAM_STATE.FRIEND:
                imgFriendRibbon.gameObject.SetActive(true);
                imgViewBack.SetImage(sprFriendBack as Sprite);
                txtFriendButton.SetLabel("Friend".GetText(1003));
                break;
            case AppDefine.USER_PRAM_STATE.FRIEND_PENDING:
                txtFriendButton.SetLabel("Friend".GetText(1004));
                ButtonActiveChange(btnFriendButton, btnFriendButton.GetComponent<Image>(), false);
                break;
            case AppDefine.USER_PRAM_STATE.FRIEND_APPLYING:
                txtFriendButton.SetLabel("Friend".GetText(1005));
                break;
            default:
                AppDebug.LogError("フレンドステータスに正式な値が入っていません", "Develop");
                break;
        }
        txtRank.SetLabel(historyData.rank);
        txtPlayerName.SetLabel(historyData.nickName);
        //貢献の取得時と渡した時の2種類
        if (historyData.isAcquired)
        {
            // Acquired entries show the acquired date wording and hide both the contribution group
            // and its text.
            txtDateName.SetLabel("Friend".GetText(1006));

            // A missing master item gives an empty item name, while the count is still shown.
            MstItemData itemData = Cache.mst.item[historyData.itemId];
            txtItemName.SetLabel(itemData != null ? itemData.itemName : string.Empty);
            txtItemNum.SetLabel(historyData.itemNum);
            gmoContributionGroup.SetActive(false);
            txtContribution.gameObject.SetActive(false);
        }
        else
        {
            // Given entries show the given date wording plus the contribution group and its value.
            txtDateName.SetLabel("Friend".GetText(1007));
            MstItemData itemData = Cache.mst.item[historyData.itemId];
            txtItemName.SetLabel(itemData != null ? itemData.itemName : string.Empty);
            txtItemNum.SetLabel(historyData.itemNum);
            gmoContributionGroup.SetActive(true);
            txtContribution.gameObject.SetActive(true);
            txtContribution.SetLabel(historyData.contribution);
        }
        // The time text is formatted from the entry's get time by the friend utility.
        txtDateTime.SetLabel(FriendUtility.GetTimeLagLastLoginFormat(historyData.getTime));

        // The view button and card image are optional and are set up only when assigned.
        if (null != btnView)
            btnView.BtnInit(OnViewButton);

        if (null != (cardImage))
        {
            cardImage.InitCardImage(Cache.mst.card[historyData.favoriteCardId], historyData.GetFavoriteAwakingCount());
        }

        // Loads an avatar prefab under the avatar parent and, once loaded, sets it up as a circle
        // at the friend avatar size.
        Load<AvatarImageDataView>("Prefabs/Other/Parts/AvatarImageDataView", tranAvatarImageParent, (avatarView) =>
        {
            avatarView.InitDataView(historyData.avatarData, AppDefine.AVATAR_DISP_PATTERN.CIRCLE);
            avatarView.ScallSetting(AppDefine.FRIEND_AVATAR_SIZE);
            avatarView.ViewWillApper();
        });
    }

    /// <summary> 外部アップデータ </summary>
    public override void ViewUpdate()
    {
        // Repeats the same reset and state switch as setup, reading the stored entry's current
        // state.
        ButtonActiveChange(btnFriendButton, btnFriendButton.GetComponent<Image>(), true);
        imgFriendRibbon.gameObject.SetActive(false);
        imgViewBack.SetImage(sprNormalBack as Sprite);

        switch (userFriend.userState)
        {
            case AppDefine.USER_PRAM_STATE.FRIEND_NOT:
                txtFriendButton.SetLabel("Friend".GetText(1002));
                break;
            case AppDefine.USER_PRAM_STATE.FRIEND:
                imgFriendRibbon.gameObject.SetActive(true);
                imgViewBack.SetImage(sprFriendBack as Sprite);
                txtFriendButton.SetLabel("Friend".GetText(1003));
                break;
            case AppDefine.USER_PRAM_STATE.FRIEND_PENDING:
                txtFriendButton.SetLabel("Friend".GetText(1004));
                ButtonActiveChange(btnFriendButton, btnFriendButton.GetComponent<Image>(), false);
                break;
            case AppDefine.USER_PRAM_STATE.FRIEND_APPLYING:
                txtFriendButton.SetLabel("Friend".GetText(1005));
                break;
            default:
                AppDebug.LogError("フレンドステータスに正式な値が入っていません", "Develop");
                break;
        }
        base.ViewUpdate();
    }

    /// <summary> フレンドボタンを押した時の反応 </summary>
    void OnFriendButton()
    {
        FriendActtionCallBack(userFriend);
    }

    void ItemDataSetting( UserHistoryData historyData )
    {
        if( historyData != null )
        {
            int ownerItemId = historyData.itemId;
            UserItemDataBase itemData = Cache.user.GetGrowthItem(ownerItemId);
            if(itemData!=null)
            {
                MstItemData mstItemData = itemData.itemData;
                txtItemName.SetLabel(
                    mstItemData != null ?
                    mstItemData.itemName : string.Empty);
                txtItemNum.SetLabel(itemData != null ?
                    itemData.itemCount : 0);
            }   
        }   
    }

    /// <summary> プレイヤー情報を表示させる</summary>
    void OnViewButton()
    {
        OtherPlayerInfoCallBack(userFriend);
    }

    /// <summary>
    /// Disabling the button component stops taps and tints its image to 70% grey; enabling it
    /// restores full white.
    /// </summary>
    void ButtonActiveChange( ButtonComponent btn ,Image img,  bool isActive)
    {
        btn.enabled = isActive;

        if(!isActive)
        {
            img.color = new Color(0.7f, 0.7f, 0.7f, 1f);
        }else{
            img.color = new Color(1f, 1f, 1f, 1f);
        }
    }
}
