/*
 * Top menu panel that wires each menu button to a page or modal. Awake walks the MenuButton
 * indices and binds a handler to each assigned button. It also gives every button except Twitter
 * down and release handlers that flip its pressed State. The Twitter button starts hidden and is
 * shown only when the user has campaign data, and it is switched off once tweeted. Each prep
 * refreshes the friend-request count badge and the new-shop-item badge, and the all-download
 * button asks for confirmation before queuing title resources for download.
 */
using UnityEngine;
using Syrobex;
using System.Collections.Generic;

/// <summary>
/// コンテンツ選択画面
/// </summary>
public class OtherTopPanelController : PanelController
{
    /// <summary>
    /// Values are indices into menuButtonArray, so the inspector order must follow this enum. Max
    /// is the count and the loop bound, so the array needs at least Max entries.
    /// </summary>
    enum MenuButton
    {
        Shop, TsukiTunes, RecycleShop, Studio, Gasha, Onedari,
        Friend, Achievements, Drama, Apartment, Talent, CharaProfile, Live, Item, Gallery, UserProfile,
        Option, Regulations, Help, PassCode, Charamide, Twitter,
        Max,
    }

    #region inspector
    [SerializeField, DisplayName("メニューボタン")]
    ButtonComponent[] menuButtonArray;

    //全DL
    [SerializeField]
    ButtonComponent allDLButton;
    #endregion
    /// <summary>
    /// Not serialized: it is created under friendRequestBadgeTransform on the first prep and reused
    /// after that.
    /// </summary>
    BadgeView friendRequestBadge;

    [SerializeField, DisplayName("フレンド承認バッジ位置")]
    Transform friendRequestBadgeTransform;

    [SerializeField, DisplayName("ショップ新商品バッジ位置")]
    GameObject newItemBadge;

    void Awake()
    {
        for (int i = 0; i < (int)MenuButton.Max; i++)
        {
            // Unassigned slots get no handlers and no press feedback.
            if (menuButtonArray[i] == null) continue;

            switch (i)
            {
                case (int)MenuButton.Shop:
                    // Only the shop button is set up through a BtnOption carrying a label and a
                    // positive tag; the other buttons pass just the handler.
                    menuButtonArray[i].SetBtnInit(new BtnOption("決定", BtnOption.BTNTAG.POSITIVE, OnShopButton));
                    break;
                case (int)MenuButton.TsukiTunes:
                    menuButtonArray[i].SetBtnInit(OnTsukiTunesButton);
                    break;
                case (int)MenuButton.RecycleShop:
                    menuButtonArray[i].SetBtnInit(OnRecycleShopButton);
                    break;
                case (int)MenuButton.Studio:
                    menuButtonArray[i].SetBtnInit(OnStudioButton);
                    break;
                case (int)MenuButton.Gasha:
                    menuButtonArray[i].SetBtnInit(OnGashaButton);
                    break;
                case (int)MenuButton.Onedari:
                    menuButtonArray[i].SetBtnInit(OnOnedariButton);
                    break;
                case (int)MenuButton.Friend:
                    menuButtonArray[i].SetBtnInit(OnFriendListButton);
                    break;
                case (int)MenuButton.Achievements:
                    menuButtonArray[i].SetBtnInit(OnAchievementsButton);
                    break;
                case (int)MenuButton.Drama:
                    menuButtonArray[i].SetBtnInit(OnDramaButton);
                    break;
                case (int)MenuButton.Apartment:
                    menuButtonArray[i].SetBtnInit(OnApartmentButton);
                    break;
                case (int)MenuButton.Talent:
                    menuButtonArray[i].SetBtnInit(OnTalentButton);
                    break;
                case (int)MenuButton.CharaProfile:
                    menuButtonArray[i].SetBtnInit(OnCharaProfileButton);
                    break;
                case (int)MenuButton.Live:
                    menuButtonArray[i].SetBtnInit(OnLiveButton);
                    break;
                case (int)MenuButton.Item:
                    menuButtonArray[i].SetBtnInit(OnItemButton);
                    break;
                case (int)MenuButton.Gallery:
                    menuButtonArray[i].SetBtnInit(OnGalleryButton);
                    break;
                case (int)MenuButton.UserProfile:
                    menuButtonArray[i].SetBtnInit(OnUserProfileButton);
                    break;
                case (int)MenuButton.Option:
                    menuButtonArray[i].SetBtnInit(OnOptionButton);
                    break;
                case (int)MenuButton.Regulations:
                    menuButtonArray[i].SetBtnInit(OnRegulationsButton);
                    break;
                case (int)MenuButton.Help:
                    menuButtonArray[i].SetBtnInit(OnHelpButton);
                    break;
                case (int)MenuButton.PassCode:
                    menuButtonArray[i].SetBtnInit(OnPassCodeButton);
                    break;
                case (int)MenuButton.Charamide:
                    menuButtonArray[i].SetBtnInit(OnCharamideButton);
                    break;
                case (int)MenuButton.Twitter:
                    menuButtonArray[i].SetBtnInit(OnTwitterButton);
                    // 非表示でスタート(データ取得後に表示する)
                    menuButtonArray[i].gameObject.SafeActive(false);
                    break;
            }

            // ナビゲートボタン以外
            if ((i != (int)MenuButton.Twitter))
            {
                // The button itself is the data passed to the down and release handlers, which
                // cast it back to set State; State starts false.
                menuButtonArray[i].BtnInit(menuButtonArray[i], OnOtherButtonDown, 0, ButtonComponent.Trigger.OnButtonDown);
                menuButtonArray[i].BtnInit(menuButtonArray[i], OnOtherButtonRelease, 0, ButtonComponent.Trigger.OnRelease);
                menuButtonArray[i].State = false;
            }
        }
        //Twitter配下のボタンはデータ取得後にinit設定する
        if (Cache.user.param.twitterCampaignData != null)
        {
            // When campaign data exists, the button is shown, and its State, enabled flag and
            // click effect are all off once isTweet is true.
            var twitterBtn = menuButtonArray[(int)MenuButton.Twitter];
            twitterBtn.gameObject.SafeActive(true);
            twitterBtn.State = !Cache.user.param.twitterCampaignData.isTweet;
            twitterBtn.enabled = !Cache.user.param.twitterCampaignData.isTweet;
            twitterBtn.ChangeButtonClickEffect(!Cache.user.param.twitterCampaignData.isTweet);
        }

        var btnSerial = menuButtonArray[(int)MenuButton.Charamide];
        // The Charamide slot is shown or hidden by the master's serial-code flag.
        btnSerial.gameObject.SetActive(Cache.mst.GetIsDisplaySerialCode());

        allDLButton.SetBtnInit(OnPushAllDownload);
    }

    protected override void ViewActionPrep()
    {
        if (null == friendRequestBadge)
        {
            friendRequestBadge = BadgeView.Create(friendRequestBadgeTransform);
        }
        // This second check keeps the count update from running if Create returned null.
        if (null != friendRequestBadge)
        {
            // The count is refreshed on every prep, so it follows Cache.user.friendRequestCount.
            friendRequestBadge.Num = Cache.user.friendRequestCount;
        }

        //買い物に新商品通知
        newItemBadge.SafeActive(AppKvsManager.user.CheckUnCheckedJewelShopItem());
        base.ViewActionPrep();
    }

    #region ボタン
    /// <summary>
    /// パスコード入力ボタンを押したとき
    /// </summary>
    public void OnPassCodeButton()
    {
        AppDebug.Log("OnPassCodeButton", "Develop");
        PageManager.Open("PASS_CODE");
    }
    /// <summary>
    /// オプションボタンを押したとき
    /// </summary>
    public void OnOptionButton()
    {
        AppDebug.Log("OnOptionButton", "Develop");
        PageManager.Open("OPTION");
    }
    public void OnRegulationsButton()
    {
        AppDebug.Log("OnRegulationsButton", "Develop");
        // A master flag chooses between showing the terms in a web-view modal and opening the
        // REGULATION page.
        if(Cache.mst.isWebViewReguration){
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/WebViewModal"), true, _modal => {
                var modal = _modal as WebViewModalController;
                if(modal != null)
                {
                    modal.SetData("利用規約", "https://legal.example/terms", BTN_TYPE.CLOSE, null, new BtnOption("閉じる", BtnOption.BTNTAG.NEGATIVE, null));
                }
            });
        } else {
            PageManager.AddOpen("REGULATION", true);
        }
    }

    /// <summary>
    /// ヘルプボタンを押したとき
    /// </summary>
    public void OnHelpButton()
    {
        AppDebug.Log("OnHelpButton", "Develop");
        PageManager.Open("HELP");
    }

    /// <summary>
    /// ショップ選択画面ボタンを押したとき
    /// </summary>
    public void OnShopButton()
    {
        AppDebug.Log("OnShopButton", "Develop");
        PageManager.Open("SHOP_TOP");
    }
    /// <summary>
    /// 月の音画面ボタンを押したとき
    /// </summary>
    public void OnTsukiTunesButton()
    {
        AppDebug.Log("OnTsukiTunesButton", "Develop");
        PageManager.Open("TSUKI_TUNES");
    }

    /// <summary>
    /// ユーザープロフィールボタンを押したとき
    /// </summary>
    public void OnUserProfileButton()
    {
        AppDebug.Log("OnUserProfileButton", "Develop");
        var param = new UserProfilePanelController.Data();
        param.userParam = Cache.user.param;
        // The profile page receives the current user's param.
        PageManager.Open("USER_PROFILE", true, param);
    }

    /// <summary>
    /// 所持品ボタンを押したとき
    /// </summary>
    public void OnItemButton()
    {
        AppDebug.Log("OnItemButton", "Develop");
        PageManager.Open("ITEM");
    }

    /// <summary>
    /// PLAYライフボタンを押したとき
    /// </summary>
    public void OnAchievementsButton()
    {
        AppDebug.Log("OnAchievementsButton", "Develop");
        PageManager.Open("ACHIEVEMENTS");
    }

    /// <summary>キャラクタープロフィールボタンを押したとき</summary>
    public void OnCharaProfileButton()
    {
        AppDebug.Log("OnCharaProfileButton", "Develop");
        PageManager.Open("CHARA_PROFILE");
    }

    /// <summary>ギャラリーボタンを押したとき</summary>
    public void OnGalleryButton()
    {
        AppDebug.Log("OnGalleryButton", "Develop");
        PageManager.Open("GALLERY");
    }

    /// <summary>
    /// おねだり画面ボタンを押したとき
    /// </summary>
    public void OnOnedariButton()
    {
        AppDebug.Log("OnOnedariButton", "Develop");
        PageManager.Open("COMMU_TOP");
    }
    /// <summary>
    /// フレンド一覧ボタンを押したとき
    /// </summary>
    void OnFriendListButton()
    {
        PageManager.Open("FRIEND_TOP", true);
    }

    /// <summary>ツイッター連動ボタンを押したとき</summary>
    void OnTwitterButton()
    {
        // ヘッダーのカットインのボタンで表示
        AppHeaderController appHeaderCtrl = AppSceneManager.CurrentScene<AppScene>().headerCtrl as AppHeaderController;
        // Nothing happens when the current scene's header is not an AppHeaderController.
        if (null != appHeaderCtrl)
        {
            // The header handles the tweet flow; when it calls this callback, the menu button is
            // turned off the same way Awake does for a user with isTweet set.
            appHeaderCtrl.OnTwitterButton(() =>
            {
                var btnTwitter = menuButtonArray[(int)MenuButton.Twitter];
                btnTwitter.State = false;
                btnTwitter.enabled = false;
                btnTwitter.ChangeButtonClickEffect(false);
            });
        }
    }

    /// <summary>
    /// リサイクルショップボタンを押したとき
    /// </summary>
    public void OnRecycleShopButton()
    {
        PageManager.Open("RECYCLE_SHOP");
    }

    /// <summary>
    /// キャラミド画面ボタンを押したとき
    /// </summary>
    void OnCharamideButton()
    {
        PageManager.Open("CHARAMIDE");
    }

    /// <summary>
    /// スタジオ画面ボタンを押したとき
    /// </summary>
    void OnStudioButton()
    {
        PageManager.Open("STUDIO_TOP");
    }

    /// <summary>
    /// ガシャ画面ボタンを押したとき
    /// </summary>
    void OnGashaButton()
    {
        PageManager.Open("GASHA_TOP");
    }

    /// <summary>
    /// ドラマトップ画面ボタンを押したとき
    /// </summary>
    void OnDramaButton()
    {
        PageManager.Open("DRAMA_TOP");
    }

    /// <summary>
    /// アパートメント画面ボタンを押したとき
    /// </summary>
    void OnApartmentButton()
    {
        PageManager.Open("APARTMENT_TOP");
    }

    /// <summary>
    /// 才能咲かせ画面ボタンを押したとき
    /// </summary>
    void OnTalentButton()
    {
        PageManager.Open("TALENT_TOP");
    }

    /// <summary>
    /// ライブ画面ボタンを押したとき
    /// </summary>
    void OnLiveButton()
    {
        PageManager.Open("LIVE_MUSIC_SELECT");
    }

    /// <summary>
    /// Press feedback for every menu button except Twitter: the down handler sets State true and
    /// the release handler sets it false.
    /// </summary>
    void OnOtherButtonDown(object data)
    {
        var btn = data as ButtonComponent;
        if (null != btn)
        {
            btn.State = true;
        }
    }

    void OnOtherButtonRelease(object data)
    {
        var btn = data as ButtonComponent;
        if (null != btn)
        {
            btn.State = false;
        }
    }

    void OnPushAllDownload()
    {
        // Falls back to the built-in text when the text table returns null or empty.
        string content = AppTextData.GetText("Download", 2);
        if (string.IsNullOrEmpty(content))
        {
            content = "必要なリソースを一括でDLして\n後からかかる通信を減らすことができます。\n実行しますか？";
        }

        ModalMonoManager.OpenMessageModal("データ一括DL確認", content, BTN_TYPE.BOTH, new BtnOption("実行する", BtnOption.BTNTAG.POSITIVE, () =>
        {
            // The download starts only from the positive button; the cancel button has no action.
            StartCoroutine(AllDownloadCoroutine());
        }), new BtnOption("キャンセル", BtnOption.BTNTAG.NEGATIVE, null), TextAnchor.MiddleCenter);
    }

    System.Collections.IEnumerator AllDownloadCoroutine()
    {
        ResourceDownLoad dl = new ResourceDownLoad(_keeper =>
        {
            // The completion callback shows a message only when every resource is already local.
            if (_keeper.isAllLocalResource)
                ModalMonoManager.OpenMessageModal("", "全てのデータをDL済みです", BTN_TYPE.DONE, null, null, TextAnchor.MiddleCenter);
        });

        // The cancel callback does nothing.
        dl.SetCancelCallback(() => { return; });
        dl.immidiateLocalFile = false;
        // Waits for the title resources to be added to the download before handing it to the
        // access manager.
        yield return dl.AddTitleResource(true);

        // The access manager runs the download with the download and download-progress loader
        // types.
        ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(dl, Access.LOADER_TYPE.Download, Access.LOADER_TYPE.DownloadProgress);
    }
    #endregion
}
