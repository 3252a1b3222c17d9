/*
 * One row of a scrounge list. It shows another player's request for an item: their avatar, rank,
 * name, favourite card and titles, the elapsed time, the item, how many they have received against
 * the master cap, and how many the user holds. InitCommuListData fills the row and can be called
 * again on the same instance, reusing the avatar view it loaded before. The view button passes the
 * player to OtherPlayerInfoCallBack. The send button is usable only when the user holds the item
 * and passes the request to HandoutCallBack.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ScroungeListDataView : PrefabBehaviour
{
    [SerializeField, DisplayName("アバターイメージ親")]
    private Transform tranAvatarImageParent;
    [SerializeField, DisplayName("吹き出し")]
    private Image imgBalloon;
    [SerializeField, DisplayName("吹き出しアイテムアイコン")]
    private GameImageView imgBalloonItem;
    [SerializeField, DisplayName("ツキノランク")]
    private Text txtRank;
    [SerializeField, DisplayName("プレイヤー名")]
    private Text txtPlayerName;
    [SerializeField, DisplayName("おねだり時間")]
    private Text txtScroungeTime;
    [SerializeField, DisplayName("アイテム名")]
    private Text txtItemName;
    [SerializeField, DisplayName("アイテム数")]
    private Text txtItemNum;
    [SerializeField, DisplayName("アイテム所持数")]
    private Text txtHaveItemNum;
    [SerializeField, DisplayName("ゲージ")]
    private Slider sliItemGauge;
    [SerializeField, DisplayName("貰った数")]
    private Text txtGetItem;
    [SerializeField, DisplayName("貰える数上限")]
    private Text txtLimitItem;
    [SerializeField, DisplayName("送るボタン")]
    private ButtonComponent btnSend;
    [SerializeField, DisplayName("送るボタンテキスト")]
    private Text txtSend;
    [SerializeField, DisplayName("送るボタンイメージ")]
    private Image imgSend;
    [SerializeField, DisplayName("ビューボタン")]
    private ButtonComponent btnView;
    [SerializeField, DisplayName("ビュー背景")]
    private Image imgViewBack;
    [SerializeField, DisplayName("通常背景")]
    private Sprite sprNormalBack;
    [SerializeField, DisplayName("フレンド背景")]
    private Sprite sprFriendBack;
    [SerializeField, DisplayName("カードイメージ")]
    private CardImageView cardImage;
    [SerializeField, DisplayName("称号ビュー")]
    private DegreeView degreeView;

    private UserScroungePlayerData userScroungeData;
    private FriendParamData userFriend;
    private Action<FriendParamData> OtherPlayerInfoCallBack;
    private Action<UserScroungePlayerData> HandoutCallBack;

    private AvatarImageDataView avatarDataView;

    public void InitCommuListData(UserScroungePlayerData userScroungePlayerData, 
                                  Action<FriendParamData> OtherPlayerInfoCallBack,
                                  Action<UserScroungePlayerData> HandoutCallBack)
    {
        userScroungeData = userScroungePlayerData;
        // The same record, kept as FriendParamData for the view callback.
        userFriend = userScroungeData;
        // item may be null; its name and image fall back to empty below.
        MstItemData item = Cache.mst.item[userScroungePlayerData.itemId];
        this.OtherPlayerInfoCallBack = OtherPlayerInfoCallBack;
        this.HandoutCallBack = HandoutCallBack;
        int haveItemNum = 0;
        // haveItemNum stays 0 when the user has no entry for the item or the entry is null.
        if(Cache.user.growthItem.ContainsKey(userScroungePlayerData.itemId))
        {
            UserItemDataBase userItem = Cache.user.growthItem[userScroungePlayerData.itemId];
            haveItemNum = userItem != null ? userItem.itemCount : 0;
        }
        if(userScroungeData.userState == AppDefine.USER_PRAM_STATE.FRIEND)
        {
            imgViewBack.SetImage(sprFriendBack);
        }
        else 
        {
            imgViewBack.SetImage(sprNormalBack);
        }
        //アイテムイメージのロード
        if(imgBalloonItem != null)
        {
            string itemImageName = item != null ? item.imageName : string.Empty;
            if(!string.IsNullOrEmpty(itemImageName))
            {
                imgBalloonItem.LoadImageName(itemImageName);
            }
        }
        txtRank.SetLabel(userScroungePlayerData.rank);
        txtPlayerName.SetLabel(userScroungePlayerData.nickName);
        string tempTime = FriendUtility.GetTimeLagLastLoginFormat(userScroungeData.receiveStartDate);
        txtScroungeTime.SetLabel(tempTime);
        txtItemName.SetLabel((item != null ? item.itemName : string.Empty));
        // The master receive cap for the item, used as both the item count label and the limit
        // label.
        int checkReceiveMax = Cache.mst.growthItem[userScroungeData.itemId].GetReceiveMax();
        txtItemNum.SetLabel(string.Format("×{0}", checkReceiveMax));
        txtHaveItemNum.SetLabel(haveItemNum);
        txtGetItem.SetLabel(userScroungeData.receiveNum);
        txtLimitItem.SetLabel(checkReceiveMax);//値は上限値込み
        txtSend.SetLabel(userScroungeData.getContribution);//各値は上限値込み
        //あげる側の進捗はこちら
        sliItemGauge.value = (float)userScroungeData.receiveNum / (float)Cache.mst.growthItem[userScroungeData.itemId].GetReceiveMax();
        if(btnView)
        {
            btnView.BtnInit(OnViewButton);
        }
        if(btnSend != null)
        {
            btnSend.BtnInit(OnSendButton);
        }
        // The send button is disabled and greyed when the user holds none of the item.
        ButtonActiveChange(btnSend, imgSend, haveItemNum > 0);
        if(null != cardImage)
        {
            cardImage.InitCardImage(
                Cache.mst.card[userScroungeData.favoriteCardId],
                userScroungeData.GetFavoriteAwakingCount());
        } //end if
        // The avatar view is stored only inside the load callback. Later calls then re-initialise
        // it without loading another prefab, while a call made before the callback runs requests a
        // new load.
        if(avatarDataView == null)
        {
            Load<AvatarImageDataView>("Prefabs/Other/Parts/AvatarImageDataView", tranAvatarImageParent,
                                      (avatarView) =>
                                      {
                avatarView.InitDataView(userScroungeData.avatarData, AppDefine.AVATAR_DISP_PATTERN.CIRCLE);
                avatarView.ScallSetting(AppDefine.SCROUNGE_AVATAR_SIZE);
                avatarView.ViewWillApper(null);
                avatarDataView = avatarView;
            },Cache.CACHE_TYPE.PANEL);
        }
        else 
        {
            // Only the avatar data is reapplied here; the size setting and ViewWillApper call come
            // from the first load.
            avatarDataView.InitDataView(userScroungeData.avatarData, AppDefine.AVATAR_DISP_PATTERN.CIRCLE);
        } //end if

        // 称号表示データ
        if(degreeView != null )
        {
            degreeView.SetData(userScroungeData);
        } //end if
    }

    private void OnViewButton()
    {
        OtherPlayerInfoCallBack(userFriend);
    }

    /// <summary>
    /// Forwards the whole request record to the handout callback.
    /// </summary>
    private void OnSendButton()
    {
        HandoutCallBack(userScroungeData);
    }

    /// <summary>
    /// Disabling the button also greys its image to 0.7; enabling restores white.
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
