/*
 * Shows one character's profile panel with four content tabs: profile, secret (enum SPECIALTY),
 * friendship and voice. ViewActionPrep reads the passed argument and, for the apartment case,
 * pauses the apartment camera and game time. It then looks up master data, sets which menu buttons
 * show, and asks the server for new profile and voice ids. Every response handler calls
 * ViewPreped, after which images are preloaded and loaded and the profile tab is shown with "new"
 * badges. Tab buttons only record the chosen tab and fire the animator, and AnimationSwitchDetail
 * swaps the view. On leaving, read-state and voice play logs are sent to the server before the
 * base disappear step runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CmnCharaProfilePanelController : PanelController
{
    /// <summary>
    /// Chosen tab, kept in DataNow. AnimationSwitchDetail maps each value to a content view, with
    /// SPECIALTY mapping to secretView.
    /// </summary>
    private enum DisplayView
    {
        PROFILE,
        SPECIALTY,
        FRIENDSHIP,
        VOICE,
    }

    /// <summary>
    /// The member order matches the lockButtonList indices read in ChangeActiveMenuButton: 0 voice,
    /// 1 friendship, 2 specialty.
    /// </summary>
    private enum LockButton
    {
        VOICE,
        FRIENDSHIP,
        SPECIALTY
    }

    /// <summary>
    /// PLC本体受け渡しデータ構造体
    /// </summary>
    public class ReciveData
    {
        /// <summary>キャラID</summary>
        public int charaId;
        /// <summary>寮アパートかどうか</summary>
        public bool isApartment;
        public ReciveData(int id, bool flag)
        {
            this.charaId = id;
            this.isApartment = flag;
        }
    }

    [SerializeField, DisplayName("アニメーター")]
    private Animator animator;
    [SerializeField, DisplayName("キャラ画像")]
    private GameImageView charaOrgImage = null;
    [SerializeField, DisplayName("キャラ画像（影）")]
    private GameImageView charaOrgImageShadow = null;
    [SerializeField, DisplayName("影（色）")]
    private Image charaOrgImageShadowImage = null;
    [SerializeField, DisplayName("キャラ名")]
    private GameImageView nameView = null;
    [SerializeField, DisplayName("ロゴ")]
    private GameImageView logoView = null;

    [SerializeField, DisplayName("キャッチコピー")]
    private GameImageView catchCopyView = null;

    [SerializeField, DisplayName("プロフィール")]
    private CharaProfileDataView profileView;

    [SerializeField, DisplayName("ボイス")]
    private CharaProfileVoiceView voiceView;

    [SerializeField, DisplayName("相性")]
    private CharaProfileFriendshipView friendshipView;

    [SerializeField, DisplayName("秘密")]
    private CharaProfileSecretView secretView;

    [Header("メニューボタン")]
    [SerializeField, DisplayName("ボイスボタン")]
    private ButtonComponent voiceButton;
    [SerializeField, DisplayName("相性ボタン")]
    private ButtonComponent friendshipButton;
    [SerializeField, DisplayName("秘密ボタン")]
    private ButtonComponent secretButton;
    [SerializeField, DisplayName("プロフィールボタン")]
    private ButtonComponent profileButton;
    /// <summary>
    /// Lock overlays placed over the menu buttons. When the list is non-empty, indices 0 to 2 are
    /// read directly, so it then needs at least three entries.
    /// </summary>
    [SerializeField]
    private List<ButtonComponent> lockButtonList = new List<ButtonComponent>();

    [SerializeField, DisplayName("秘密newバッジ")]
    private GameObject gmoSecretNew;
    [SerializeField, DisplayName("ボイスnewバッジ")]
    private GameObject gmoVoiceNew;
    /// <summary>
    /// Recolored by SetThemeColor with the character's signature color.
    /// </summary>
    [SerializeField]
    protected Graphic[] bgGroupA;
    /// <summary>
    /// Recolored by SetThemeColor with the B color of the character's color define, only when a
    /// define exists.
    /// </summary>
    [SerializeField]
    protected Graphic[] bgGroupB;
    [Header("背景色用")]
    [SerializeField]
    protected Color colorA = new Color(1f, 1f, 1f, 1f);
    [SerializeField]
    protected Color colorB = new Color(1f, 1f, 1f, 1f);

    /// <summary>
    /// Used when no ReciveData argument is passed, so the panel then shows character 1 or the id
    /// from the previous open.
    /// </summary>
    private int charaId = 1;

    private MstCharaData charaData = null;
    private DisplayView DataNow;
    /// <summary>
    /// Ids the server reported as new for this visit. A tap moves an id from a new list to its read
    /// list and sets the matching flag, and the flags decide which read requests are sent on
    /// leaving.
    /// </summary>
    private List<int> newProfileIds = new List<int>();
    private List<int> readProfileIds = new List<int>();
    private bool isNewProfile = false;
    private List<int> newVoiceIds = new List<int>();
    private List<int> readVoiceIds = new List<int>();
    private bool isNewVoice = false;
    private CharaImageView charaImage = null;
    private PrefabBehaviour currentView = null;
    /// <summary>
    /// The four tab buttons, filled in Awake, so that ChangeButtonState can highlight exactly one.
    /// </summary>
    private List<ButtonComponent> buttonList = new List<ButtonComponent>();
    private CharaProfileColorContainer colorContainer;
    private CharaProfileColorContainer.ColorDefine colorDefine;

    /// <summary>
    /// Set false in Awake and passed to each content view's SetData.
    /// </summary>
    public bool isDebug { get; private set; }

    private bool isApartment = false;

    /// <summary>
    /// Set only when OnBack leaves the page. ViewActionWillDisappear needs it to restore the
    /// apartment camera and game time.
    /// </summary>
    private bool isOnBack = false;
    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake()
    {
        isDebug = false;

        // Each tab button gets its handler and joins buttonList. The handlers only change DataNow
        // and the highlight.
        voiceButton.SetBtnInit(OnVoiceButton);
        buttonList.Add(voiceButton);
        friendshipButton.SetBtnInit(OnFriendshipButton);
        buttonList.Add(friendshipButton);
        secretButton.SetBtnInit(OnSecretButton);
        buttonList.Add(secretButton);
        profileButton.SetBtnInit(OnProfileButton);
        buttonList.Add(profileButton);

        if (lockButtonList.Count > 0 && lockButtonList != null)
        {
            // Every lock overlay shares OnLockButton, which shows the card-required message
            // instead of opening the tab.
            foreach(var lb in lockButtonList)
            {
                lb.BtnInit(OnLockButton);
            }
        }

        // Read from the same GameObject; ViewActionPrep uses it to fetch the per-character color
        // define.
        colorContainer = this.gameObject.GetComponent<CharaProfileColorContainer>();
    }
    /// <summary>
    /// 表示準備
    /// </summary>
    protected override void ViewActionPrep()
    {
        // Without an argument, charaId and isApartment keep their current values.
        var receiveData = GetArgument<ReciveData>();
        if(receiveData != null)
        {
            this.charaId = receiveData.charaId;
            this.isApartment = receiveData.isApartment;
        }
        
        /* 寮の場合 → カメラ停止 → ゲーム時間停止・非表示 → デフォルト背景に設定 */
        if (isApartment == true)
        {
            if (null != ContentsBehaviour<ApartmentManager>.Instance)
            {
                ContentsBehaviour<ApartmentManager>.Instance.DisableCamera();
            }
            // Game time is stopped only if it is running, then hidden. ViewActionWillDisappear
            // reverses both when the page is left by OnBack.
            if (!GameTimeManager.isStop)
            {
                GameTimeManager.Stop();
            }
            GameTimeManager.ShowGameTime(false);
            Syrobex.PageManager.Instance.DisplayDefaultBackground(); // デフォルト背景に設定
        }

        // If the character has no master data, isError is set and the method returns before the
        // profile request, so none of its handlers run ViewPreped.
        charaData = Cache.mst.GetCharaData(this.charaId);

        if (charaData == null)
        {
            isError = true;
            return;
        }
        // The define may be null; SetThemeColor then colors only group A.
        colorDefine = colorContainer.GetColorDefine(charaId);

        if (null != charaImage)
        {
            charaImage.ViewWillDestroy(null);
            charaImage = null;
        }

        if (null != profileView)
        {
            profileView.isApartment = isApartment;
        }
        ChangeActiveMenuButton();

        // Preparation finishes in the response handlers, which all call ViewPreped.
        RequestGetCharaProfile(this.charaId);
    }

    /// <summary>
    /// Sets which menu buttons and lock overlays are active. A tab is locked when the user owns no
    /// card of this character.
    /// </summary>
    private void ChangeActiveMenuButton()
    {
        // lockFlg never changes, so the later test unlockFlg == lockFlg is true exactly when no
        // card is owned.
        var lockFlg = true;
        /* 該当キャラのカードが未入手の場合、ロック状態視覚化、OnClickにてモーダル表示処理を設定 */
        var unlockFlg = true;
        // Scans every owned card; finding one for this character clears unlockFlg, which here
        // means the tabs are not locked.
        foreach (var userCard in Cache.user.card.Values)
        {
            if (this.charaId == userCard.mstCard.charactorId)
            {
                unlockFlg = false;
                break;
            }
        }
        if (lockButtonList.Count > 0 && lockButtonList != null)
        {
            // The friendship overlay shows whenever no card is owned. The friendship button itself
            // is left as it is.
            lockButtonList[1].gameObject.SafeActive(unlockFlg);
        }

        // The voice button shows only if master data lists profile voices for the character. Its
        // overlay also needs no owned card, e.g. voices present and no card → button and overlay
        // both active.
        var hasCharaProfileVoiceData = Cache.mst.GetVoiceByCharaProfileVoice(this.charaId).Count > 0;
        voiceButton.gameObject.SafeActive(hasCharaProfileVoiceData);
        if (lockButtonList.Count > 0 && lockButtonList != null)
        {
            lockButtonList[ 0].gameObject.SafeActive(hasCharaProfileVoiceData && unlockFlg == lockFlg);
        }

        var isSecretCount = false;
        // The secret tab shows only if some master profile entry for this character has type 1.
        foreach (var item in Cache.mst.charaProfile)
        {
            if (item.Value.charaId == this.charaId && item.Value.type == 1)
            {
                isSecretCount = true;
                break;
            }
        }
        secretButton.gameObject.SafeActive(isSecretCount);
        if (lockButtonList.Count > 0 && lockButtonList != null)
        {
            lockButtonList[2].gameObject.SafeActive(isSecretCount && unlockFlg == lockFlg);
        }
    }

    /// <summary>
    /// Queues panel-cached images from charaData, which ViewActionPrep loaded: the full character
    /// image, the name image and the group logo, plus the catchphrase image only when the character
    /// has one.
    /// </summary>
    protected override void AddPreloadResource(ref ResourceDownLoad downloader)
    {
        string charaFileName = string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CHARA_ORG_FULL], charaData.resourcePrefix);
        downloader.AddImage(charaFileName, false, false, Cache.CACHE_TYPE.PANEL);

        string fileName2 = string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CHARA_NAME], charaData.resourcePrefix);
        downloader.AddImage(fileName2, false, false, Cache.CACHE_TYPE.PANEL);

        // The group id is zero-padded to six digits, e.g. group 123 →
        // chara_group/logo/logo_000123.png. The logo is queued even for group 5001, which
        // ViewActionInstantiate hides.
        string fileName3 = string.Format("chara_group/logo/logo_{0:D6}.png", charaData.mainGroupId);
        downloader.AddImage(fileName3, false, false, Cache.CACHE_TYPE.PANEL);

        if (charaData.isCatchphrase == true)
        {
            string fileName4 = string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CHARA_CATCHCOPY], charaData.resourcePrefix);
            downloader.AddImage(fileName4, false, false, Cache.CACHE_TYPE.PANEL);
        }
    }
    /// <summary>
    /// View インスタンス化
    /// </summary>
    protected override void ViewActionInstantiate()
    {
        // Uses the user's costume when the user has a record for this character, otherwise the
        // master default. The costume only decides whether the image loads; the file name comes
        // from resourcePrefix.
        var userChara = Cache.user.GetUserChara(charaId);
        int costumeId = userChara != null ? userChara.costumeId : charaData.defaultCostumeId;
        var costumeData = Cache.mst.GetCostumeData(costumeId);
        if (costumeData != null)
        {
            var charaFileName = string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CHARA_ORG_FULL], charaData.resourcePrefix);
            // The loader runs as a coroutine started on AppSceneManager's instance, not on this
            // component.
            AppSceneManager.Instance.StartCoroutine(LoadChara(charaFileName));
        }

        
        var data = Cache.mst.chara[charaId];

        if (null != nameView)
        {
            nameView.LoadImage(DEFINE_FILE.IMAGE_TYPE.CHARA_NAME, data.resourcePrefix);
            // isError is read right after the load call, and the name view is hidden on error.
            if (nameView.isError == true)
            {
                UtilComponent.SetActive(nameView.gameObject, false);
            }
        }
        if (null != logoView)
        {
            // Group 5001 hides the logo without loading it; any other group loads its padded logo
            // file and hides it on a load error.
            if (data.mainGroupId != 5001)
            {
                var fileName2 = string.Format("chara_group/logo/logo_{0:D6}.png", data.mainGroupId);
                logoView.LoadImageName(fileName2);
                if (logoView.isError == true)
                {
                    UtilComponent.SetActive(logoView.gameObject, false);
                }
            }
            else
            {
                logoView.gameObject.SafeActive(false);
            }

        }
        if (catchCopyView != null)
        {
            if (data.isCatchphrase == true)
            {
                catchCopyView.Enable();
                catchCopyView.LoadImage(DEFINE_FILE.IMAGE_TYPE.CHARA_CATCHCOPY, data.resourcePrefix);
            }
            else
            {
                catchCopyView.Disable();
            }
        }
        // Reports the view ready without waiting for LoadChara to finish.
        ViewInstantiated();
    }
    /// <summary>
    /// リソース読み込み
    /// </summary>
    /// <param name="fileName">ファイル名</param>
    private IEnumerator LoadChara(string fileName)
    {
        // Polls isAccess each frame until loading ends. The shadow then reuses the same texture,
        // tinted with the signature color.
        charaOrgImage.LoadImageName(fileName);
        while (charaOrgImage.isAccess == true)
        {
            yield return null;
        }

        charaOrgImageShadow.Init();
        charaOrgImageShadow.SetTexture((Texture2D)charaOrgImage.GetTexture());
        charaOrgImageShadowImage.color = charaData.signatureColor;
    }
    /// <summary>
    /// 表示直前
    /// </summary>
    protected override void ViewActionWillApper()
    {
        // Each appearance resets the panel to the profile tab. ChangeView tells the view left
        // current from an earlier visit to disappear first.
        ChangeView(profileView);
        DataNow = DisplayView.PROFILE;
        ChangeButtonState(profileButton);
        currentView = profileView;

        SetThemeColor(colorDefine);

        // Badges reflect the new-id lists filled by ResponseSuccessGetCharaProfile.
        if (null != gmoVoiceNew)
        {
            gmoVoiceNew.SafeActive(newVoiceIds.Count > 0);
        }

        if (null != gmoSecretNew)
        {
            gmoSecretNew.SafeActive(newProfileIds.Count > 0);
        }

        voiceView.callback = voiceTapped;
        secretView.callback = secretTapped;
        // Read flags and read lists are cleared so that only taps from this visit are marked as
        // read on leaving.
        isNewVoice = false;
        isNewProfile = false;
        readVoiceIds.Clear();
        readProfileIds.Clear();
        base.ViewActionWillApper();
    }

    /// <summary>
    /// 消え終わり
    /// </summary>
    public override void ViewDidDisappear()
    {
        // Sends locally stored voice play records to the server before finishing. With none
        // stored, the base method runs at once.
        var upDatas = AppKvsManager.local.GetCharaVoicePlayData();
        if (upDatas.Count == 0)
        {
            base.ViewDidDisappear();
            return;
        }
        var reqData = new Dictionary<object, object>();
        var arData = new List<IDictionary<object, object>>();
        foreach (var upData in upDatas)
        {
            // Each record becomes one log entry with type 1, its character id, voice id and play
            // time, all sent together under "values".
            var ar = new Dictionary<object, object>();
            ar.Add("type", 1);
            ar.Add("value1", upData.charaID);
            ar.Add("value2", upData.voiceID);
            ar.Add("log_datetime", upData.dateTime);           
            arData.Add(ar);
        }
        reqData.Add("values", arData);
        RequestApiAccess("log/front/registration",reqData, ResponseSuccessLogFrontRegistration);
    }

    private void ResponseSuccessLogFrontRegistration(ServerAccess access = null, AppData data = null)
    {
        // The stored records are removed only after the server accepts them, and the base
        // disappear step runs only then.
        AppKvsManager.local.RemoveCharaVoicePlayData();
        base.ViewDidDisappear();
    }

    /// <summary>
    /// 消える直前
    /// </summary>
    protected override void ViewActionWillDisappear()
    { 
        // Only an apartment visit left through OnBack restores the camera and game time that
        // ViewActionPrep paused.
        if(isApartment == true && isOnBack == true) 
        {
            if (null != ContentsBehaviour<ApartmentManager>.Instance)
            {
                ContentsBehaviour<ApartmentManager>.Instance.EnableCamera();
            }
            GameTimeManager.ShowGameTime(true);
            GameTimeManager.Play();  
        }
        
        // The profile read goes first, and its response sends the voice read when isNewVoice is
        // set. The voice read is sent directly only without profile reads. E.g. both flags true →
        // readprofile → readvoice → base.ViewDidDisappear.
        if (isNewProfile == true)
        {
            RequestReadCharaProfile(this.charaId);
        }

        if(isNewVoice == true && isNewProfile == false)
        {
            RequestReadCharaVoice(charaId);
        }
        // The base step runs here only when nothing was read; otherwise the read-response chain
        // ends in base.ViewDidDisappear.
        if(isNewProfile == false && isNewVoice == false)
        {
            base.ViewActionWillDisappear();
        }
    }
    /// <summary>
    /// ビューの変更
    /// </summary>
    /// <param name="view">変更したいビュー</param>
    private void ChangeView(CharaProfileContentView view)
    {
        // A null view is ignored, and currentView stays unchanged.
        if (null == view)
        {
            return;
        }
        if (null != currentView)
        {
            currentView.ViewWillDisappear();
        }

        // The new view gets its data only after the old one has been told to disappear.
        view.SetData(this.charaData, this.isDebug);
        view.ViewWillApper();

        currentView = view;
    }

    public virtual void SetThemeColor(CharaProfileColorContainer.ColorDefine data)
    {

        // Group A always takes the signature color. Group B changes only when a color define
        // exists, and colorA and colorB record the applied colors.
        ChangeGroupColor(bgGroupA, charaData.signatureColor);
        colorA = charaData.signatureColor;
        if (data == null)
        {
            return;
        }
        ChangeGroupColor(bgGroupB, data.B);
        colorB = data.B;
    }

    protected void ChangeGroupColor(Graphic[] array, Color col)//同じグラフィック配列の色を変更
    {
        foreach (var gr in array)
        {
            // Null entries in the array are skipped.
            if (null != gr)
            {
                gr.color = col;
            }
        }
    }

    private void ChangeButtonState(ButtonComponent onButton)
    {
        foreach (var btn in buttonList)
        {
            // Only the passed button gets State true; every other tab button is set to false.
            btn.State = (btn == onButton);
        }
    }


    /// <summary>
    /// < ボタン押下時
    /// </summary>
    public override void OnBack()
    {
        // Back is ignored while a process runs or a modal is open.
        if (isProcess) return;

        if (ModalMonoManager.IsExist)
        {
            //モーダルウインドウが出ていたら戻れなくしておく
            return;
        }
        // With the secret detail open, back closes the detail and stays on the panel.
        if (secretView.showingDetail == true)
        {
            secretView.showDetailView(false);
        }
        else
        {
            // isOnBack must be set before Back, because the disappear step reads it.
            isOnBack = true;
            Syrobex.PageManager.Back(true);
        }
    }
    /// <summary>
    /// プロフィールボタン押下時
    /// </summary>
    private void OnProfileButton()
    {
        // The tab handlers share one pattern: reselecting the current tab does nothing. Otherwise
        // DataNow and the highlight change at once, and the view swap waits for the "switch"
        // animation to call AnimationSwitchDetail.
        if (DataNow == DisplayView.PROFILE)
        {
            return;
        }
        DataNow = DisplayView.PROFILE;
        ChangeButtonState(profileButton);
        animator.SetTrigger("switch");
    }
    /// <summary>
    /// ロックボタン押下時
    /// </summary>
    private void OnLockButton()
    {
        // Every lock overlay opens this single-button message modal.
        ModalMonoManager.OpenMessageModal("カード入手で解放！", "このアイドルのカードをまだ入手していません。\n※カードはLIVEやガシャで入手することが出来ます",BTN_TYPE.CLOSE,null, new BtnOption("閉じる", 1));
    }
    /// <summary>
    /// 相性ボタン押下時
    /// </summary>
    private void OnFriendshipButton()
    {
        if (DataNow == DisplayView.FRIENDSHIP)
        {
            return;
        }
        DataNow = DisplayView.FRIENDSHIP;
        ChangeButtonState(friendshipButton);
        animator.SetTrigger("switch");
    }
    /// <summary>
    /// ボイスボタン押下時
    /// </summary>
    private void OnVoiceButton()
    {
        if (DataNow == DisplayView.VOICE)
        {
            return;
        }
        DataNow = DisplayView.VOICE;
        ChangeButtonState(voiceButton);
        animator.SetTrigger("switch");
    }
    /// <summary>
    /// 秘密ボタン押下時
    /// </summary>
    public void OnSecretButton()
    {
        if (DataNow == DisplayView.SPECIALTY)
        {
            return;
        }
        DataNow = DisplayView.SPECIALTY;
        ChangeButtonState(secretButton);
        animator.SetTrigger("switch");
    }

    /// <summary>
    /// Callback from voiceView. The first tap on a new voice moves its id to readVoiceIds and sets
    /// isNewVoice; later taps change nothing, and the badge refreshes each time.
    /// </summary>
    private void voiceTapped(int voiceId)
    {
        if (newVoiceIds.Contains(voiceId))
        {
            newVoiceIds.Remove(voiceId);
            readVoiceIds.Add(voiceId);
            isNewVoice = true;
        }
        if (null != gmoVoiceNew)
        {
            gmoVoiceNew.SafeActive(newVoiceIds.Count > 0);
        }
    }


    /// <summary>
    /// Callback from secretView, following the same rule with profile ids: first tap marks read,
    /// and the badge turns off when no new ids remain.
    /// </summary>
    private void secretTapped(MstCharaProfileData data)
    {
        var id = data.profileId;
        if (newProfileIds.Contains(id))
        {
            newProfileIds.Remove(id);
            readProfileIds.Add(id);
            isNewProfile = true;
        }
        if (null != gmoSecretNew)
        {
            gmoSecretNew.SafeActive(newProfileIds.Count > 0);
        }
    }

    /// <summary>
    /// Shows the content view that matches DataNow. The tab handlers only set DataNow and trigger
    /// the animator, so the visible view changes when this runs.
    /// </summary>
    public void AnimationSwitchDetail()
    {
        switch (DataNow)
        {
            case DisplayView.PROFILE:
                ChangeView(this.profileView);
                break;
            case DisplayView.FRIENDSHIP:
                ChangeView(this.friendshipView);
                break;
            case DisplayView.VOICE:
                ChangeView(this.voiceView);
                break;
            case DisplayView.SPECIALTY:
                ChangeView(this.secretView);
                break;

        }
    }

    //新規プロフィール確認API
    private void RequestGetCharaProfile(int charaId)
    {
        // All three outcomes call ViewPreped, so the panel opens even if the request fails. The
        // new-id lists are cleared only on success.
        IDictionary<object, object> reqData = new Dictionary<object, object>() { { "chara_id", charaId } };
        RequestApiAccess("chara/profile", reqData, ResponseSuccessGetCharaProfile, ResponseGiveupGetCharaProfile, ResponseErrorGetCharaProfile);
    }
    /// <summary>
    /// プロフィール確認成功時
    /// </summary>
    private void ResponseSuccessGetCharaProfile(ServerAccess access = null, AppData data = null)
    {
        // Lists are rebuilt from this response alone.
        newProfileIds.Clear();
        newVoiceIds.Clear();
        if (data != null && data.ContainsKey("action"))
        {
            var actionData = data["action"];
            if (actionData.ContainsKey("profile_info"))
            {
                // The profile cache is updated first, so the lookups below can find newly released
                // profiles.
                Cache.user.UpdateCharaProfile(actionData["profile_info"]);
            }
            if (actionData.ContainsKey("new_profile_ids"))
            {
                // A new profile id counts only if the cache has its record; the record is flagged
                // new and the id is added to newProfileIds.
                foreach (AppData pId in actionData["new_profile_ids"])
                {
                    var id = (int)pId;
                    var prof = Cache.user.GetUserProfileData(id);
                    if (prof != null)
                    {
                        prof.isNew = true;
                        Cache.user.UpdateCharaProfileOne(prof);
                        newProfileIds.Add(id);
                    }
                }
            }
            UserCharaVoice v = null;
            if (actionData.ContainsKey("release_voice_ids"))
            {
                // Updates the voice cache with released voices before new voice ids are looked up.
                Cache.user.UpdateCharaVoice(actionData["release_voice_ids"]);
            }
            if (actionData.ContainsKey("new_voice_ids"))
            {
                // Every new voice id is added to the list, but only cached ones are flagged. E.g.
                // ids [10, 11] with only 10 cached → both ids count for the badge, and only 10
                // gets isNew.
                foreach (AppData pId in actionData["new_voice_ids"])
                {
                    var id = (int)pId;
                    v = Cache.user.GetUserCharaVoiceData(id);
                    if (v != null)
                    {
                        v.isNew = true;
                        Cache.user.UpdateCharaVoiceOne(v);
                    }
                    newVoiceIds.Add(id);
                }
            }
        }
        ViewPreped();
    }
    /// <summary>
    /// プロフィール確認失敗時
    /// </summary>
    private void ResponseGiveupGetCharaProfile(Access access)
    {
        ViewPreped();
    }

    /// <summary>
    /// プロフィール確認エラー時
    /// </summary>
    private void ResponseErrorGetCharaProfile(ServerAccess access, AppData data)
    {
        ViewPreped();
    }

    /// <summary>
    /// 新規プロフィール既読確認API
    /// </summary>
    private void RequestReadCharaProfile(int charaId)
    {
        IDictionary<object, object> reqData = new Dictionary<object, object>() { { "chara_id", charaId } };
        RequestApiAccess("chara/profile/readprofile", reqData, ResponseSuccessReadCharaProfile);
    }
    /// <summary>
    /// 新規プロフィール既読確認成功時
    /// </summary>
    private void ResponseSuccessReadCharaProfile(ServerAccess access = null, AppData data = null)
    {
        // Clears the isNew flag in the cache for each profile tapped this visit, then continues
        // the read chain.
        foreach (var id in readProfileIds)
        {
            var d = Cache.user.GetUserProfileData(id);
            d.isNew = false;
            Cache.user.UpdateCharaProfileOne(d);
        }
        if(isNewVoice == true)
        {
            RequestReadCharaVoice(charaId);
        }
        else
        {
            base.ViewDidDisappear();
        }
    }
    /// <summary>
    /// 新規ボイス既読確認API
    /// </summary>
    private void RequestReadCharaVoice(int charaId)
    {
        // Only chara_id is sent; the specific voice ids read are applied to the local cache alone.
        IDictionary<object, object> reqData = new Dictionary<object, object>() { { "chara_id", charaId } };
        RequestApiAccess("chara/profile/readvoice", reqData, ResponseSuccessReadCharaVoice);
    }
    /// <summary>
    /// 新規ボイス既読確認成功時
    /// </summary>
    private void ResponseSuccessReadCharaVoice(ServerAccess access = null, AppData data = null)
    {
        // Voice ids without a cache record are skipped, and the base disappear step ends the
        // chain.
        foreach (var id in readVoiceIds)
        {
            var v = Cache.user.GetUserCharaVoiceData(id);
            if (v != null)
            {
                v.isNew = false;
                Cache.user.UpdateCharaVoiceOne(v);
            }
        }
        base.ViewDidDisappear();
    }
}
