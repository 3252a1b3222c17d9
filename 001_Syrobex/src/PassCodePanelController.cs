/*
 * Handles account transfer while a character view plays a random voice. To take over another
 * account, the input modal returns a code and password, a confirmation posts
 * "transfer/registration", and on success the user info is saved and closing the result modal
 * clears local account state and reboots the app. To hand this account over, a confirmation calls
 * "transfer/get" and shows the returned code in a modal. passCode and password carry the input
 * from the input modal to the send step.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using System;
using System.Collections.Generic;


/// <summary>
/// 引き継ぎID入力パネル.
/// </summary>
public class PassCodePanelController : PanelController, ITutorial
{
    #region SERIALIZE
    /// <summary>
    /// 引き継ぎIDを入力ボタン.
    /// </summary>
    [SerializeField, DisplayName("引き継ぎID入力")]
    private ButtonComponent btnInputPassCode;

    /// <summary>
    /// 引き継ぎIDを入力発行.
    /// </summary>
    [SerializeField, DisplayName("引き継ぎID発行")]
    private ButtonComponent btnGeneratePassCode;
    
    /// <summary>
    /// キャラ配置root.
    /// </summary>
    [SerializeField, DisplayName("キャラroot")]
    private Transform charaRoot;
    #endregion // SERIALIZE

    #region MEMBER_VARIABLE
    /// <summary>
    /// キャラのコントローラーID.
    /// </summary>
    private int managerId = 102;

    /// <summary>
    /// キャラView.
    /// </summary>
    private CharaRandomVoiceView charaVoiceView;

    /// <summary>
    /// 引き継ぎコード.
    /// </summary>
    string passCode = String.Empty;

    /// <summary>
    /// パスワード.
    /// </summary>
    string password = String.Empty;
    #endregion // MEMBER_VARIABLE

    #region ITutorial
    public void TutorialViewActionPrep()
    {
        this.ViewActionPrep();
    }

    public void TutorialViewActionInstantiate()
    {
        this.ViewActionInstantiate();
    }

    public void TutorialViewActionWillApper()
    {
        this.ViewActionWillApper();

        // Besides the normal will-appear step, the tutorial path re-enables the header buttons
        // when CurrentScene returns a scene.
        var scene = AppSceneManager.CurrentScene<AppScene>();
        if (scene != null)
        {
            scene.headerCtrl.ActivateHeaderButtons(true);
        }
    }

    public void TutorialViewActionDidApper()
    {
        this.ViewActionDidApper();
    }

    public void TutorialViewActionWillDisappear()
    {
        this.ViewActionWillDisappear();
    }
    #endregion

    #region METHODS

    /// <summary>
    /// 起動時処理.
    /// </summary>
    private void Awake()
    {
        // Handlers are bound once per instance in Awake.
        btnInputPassCode.SetBtnInit(this.OnBtnInputPassCode);

        btnGeneratePassCode.SetBtnInit(this.OnBtnGeneratePassCode);
    }

    /// <summary>
    /// 毎フレームの処理.
    /// </summary>
    protected override void Update()
    {
        this.OnAndroidBackButton();
    }

    #region IMPLEMENTS (PanelController)
    /// <summary>
    /// ロード処理.
    /// </summary>
    /// <param name="downloader">Downloader.</param>
    override protected void AddPreloadResource(ref ResourceDownLoad downloader)
    {
        // Preload uses the master entry for managerId without a null check, while
        // ViewActionInstantiate checks for null.
        MstCharaData charaMst = Cache.mst.GetCharaData(this.managerId);
        // キャラプレハブをダウンロード
        downloader.AddUnityAsset(charaMst.defaultCharaPrefabPath, true, Cache.CACHE_TYPE.PANEL);

        // Voice type 1305 is queued here and is the same type the voice view uses in
        // ViewActionInstantiate.
        downloader.AddVoiceListByVoiceType(charaMst.charaId, 1305, isFromServer:true);
    }

    /// <summary>
    /// ViewActionInstantiANtiateセット.
    /// </summary>
    override protected void ViewActionInstantiate()
    {
        MstCharaData chara = Cache.mst.GetCharaData(this.managerId);
        if (chara != null)
        {
            // 前回表示のキャラが残ってたら削除する
			PrefabBehaviour.Load<CharaRandomVoiceView>("Prefabs/Common/Parts/CharaRandomVoiceView", charaRoot.transform, (CharaRandomVoiceView _view) =>
			{
					// A newly loaded view replaces any earlier one: the old view is destroyed and
					// cleared before the field is reassigned, so charaVoiceView holds one view at
					// a time.
					if (null != _view)
					{
						if (null != this.charaVoiceView)
						{
							GameObject.Destroy(this.charaVoiceView.gameObject);
							this.charaVoiceView = null;
						}

						// キャラボイス.
						this.charaVoiceView = _view;
						this.charaVoiceView.InitCharaWithVoiceType(chara, 1305, true);
						this.charaVoiceView.ViewWillApper();
					}
			}, Cache.CACHE_TYPE.PANEL);
        }

        base.ViewActionInstantiate();
    }

    /// <summary>
    /// ViewActionDidApperセット.
    /// </summary>
    override protected void ViewActionDidApper()
    {
        // The random voice starts 0.3 seconds after appearing; it is skipped if the view has not
        // loaded by then.
        this.CallbackWaitForSeconds(() => { if (null != charaVoiceView) { charaVoiceView.PlayRandomVoice(); } }, 0.3f);
        base.ViewActionDidApper();
    }
    #endregion // IMPLEMENTS (PanelController)

    /// <summary>
    /// View非表示になる時の処理.
    /// </summary>
    override protected void ViewActionWillDisappear()
    {
        // Stops voice playback when the panel leaves, including a voice started by the delayed
        // call in ViewActionDidApper.
        AppAudioManager.Instance.StopVoice();
        base.ViewActionWillDisappear();
    }

    /// <summary>
    /// 引き継ぎコードを入力ボタンを押下.
    /// </summary>
    private void OnBtnInputPassCode()
    {
        // The input modal gets OnModalInputCodeBtn as its callback; if the opened modal is not a
        // PassCodeInputModalController, no callback is set.
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Other/PassCodeInputModal"), true, (ModalController modal) =>
        {
            var ctrl = modal as PassCodeInputModalController;
            if (null != ctrl)
            {
                ctrl.SetData(this.OnModalInputCodeBtn);
            }
        });
    }

    private void OnModalInputCodeBtn(PassCodeInputModalController ctrl)
    {
        // The values are copied into fields because the send happens later, from the
        // confirmation's OK callback, which takes no arguments.
        this.passCode = ctrl.passCode;
        this.password = ctrl.password;

        // 確認モーダル
        string title = AppTextData.GetText("OtherPage", 1301);
        string text = AppTextData.GetText("OtherPage", 1304);
        ModalMonoManager.OpenMessageModal(
            title,
            text,
            BTN_TYPE.BOTH,
            new BtnOption("OK", 1, this.OnModalSendCode),
            new BtnOption("キャンセル", 2),
            TextAnchor.MiddleCenter);
    }

    /// <summary>
    /// 送信ボタン
    /// </summary>
    private void OnModalSendCode()
    {
        // ユーザーIDと入力した引き継ぎコードを送って復帰してもらう
        IDictionary<object, object> body = new Dictionary<object, object>()
        {
			{ "transfer_code", this.passCode },
			{ "user_id", Cache.user.param.userId },
            { "transfer_password", this.password },
		};

        // ResponseErroredInputCode is passed as the fifth argument, so registration errors are
        // handled by this panel.
        this.RequestApiAccess("transfer/registration"
			, body
			, this.ResponseSuccessInputCode
			, null
			, this.ResponseErroredInputCode);

    }

    /// <summary>
    /// 引き継ぎコードの登録が成功した時の処理.
    /// </summary>
    /// <param name="access">Access.</param>
    /// <param name="data">Data.</param>
    void ResponseSuccessInputCode(ServerAccess access = null, AppData data = null)
    {
        // If the response has no "user_info", nothing is saved and no result modal opens.
        AppData actionData = data["action"];
        if (actionData.ContainsKey("user_info"))
        {
            // ユーザー情報保存
            LoginManager.instance.SaveUserInfo(actionData["user_info"]);

            string title = AppTextData.GetText("OtherPage", 1301);
            string text = AppTextData.GetText("OtherPage", 1302);
            ModalMonoManager.OpenMessageModal(
                title,
                text,
                BTN_TYPE.CLOSE,
                null,
                new BtnOption("閉じる", 1, this.OnModalPasscodeSuccess),
                TextAnchor.MiddleCenter);
        }
    }

    /// <summary>
    /// エラーだった時の処理.
    /// </summary>
    /// <param name="access">Access.</param>
    /// <param name="data">Data.</param>
    void ResponseErroredInputCode(ServerAccess access = null, AppData data = null)
    {
        // The access is cancelled before the panel shows its own error modal; despite the default
        // parameter, access is used here without a null check.
        access.AccessCancel(false);

        // エラー処理
        string title = AppTextData.GetText("OtherPage", 1301);
        string text = AppTextData.GetText("OtherPage", 1303);
        ModalMonoManager.OpenMessageModal(
            title,
            text,
            BTN_TYPE.CLOSE,
            null,
            new BtnOption("OK"),
            TextAnchor.MiddleCenter);
    }

    private void OnModalPasscodeSuccess()
    {
        // 新アカウントで起動させる
        LoginManager.Reset();
        // Login, user data, stored user info and local notifications are all cleared before the
        // reboot, so the app starts again with the newly registered account's saved info.
        UserDataPack.Reset();
        AppKvsManager.user.ResetUserInfo();
        ContentsBehaviour<LocalNotificationManager>.Instance.ResetLocalNotification();
        AppManager.Reboot();
    }

    /// <summary>
    /// 引き継ぎコードを発行を押下.
    /// </summary>
    private void OnBtnGeneratePassCode()
    {
        string title = AppTextData.GetText("OtherPage", 1306);
        string text = AppTextData.GetText("OtherPage", 1311);
        ModalMonoManager.OpenMessageModal(
            title,
            text,
            BTN_TYPE.BOTH,
            new BtnOption("OK", 1, this.OnModalGenerateCodeBtn),
            new BtnOption("キャンセル", 2),
            TextAnchor.MiddleCenter);
    }

    private void OnModalGenerateCodeBtn()
    {
        IDictionary<object, object> body = new Dictionary<object, object>()
        {
			{ "user_id", Cache.user.param.userId },
		};

        // Unlike the registration call, this one builds an ApiAccess and passes no error handler.
        var access = new ApiAccess("transfer/get", body);

        this.RequestApiAccess(access, ResponseSuccessGenerate, null, null);
    }

    void ResponseSuccessGenerate(ServerAccess access = null, AppData data = null)
    {
        AppData actionData = data["action"];
        if (actionData.ContainsKey("transfer_code"))
        {
            // The code is cast straight to string and given to the generate modal through SetData.
            string code = (string)actionData["transfer_code"];
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Other/PassCodeGenerateModal"), true, (ModalController modal) =>
            {
                var ctrl = modal as PassCodeGenerateModalController;
                if (null != ctrl)
                {
                    ctrl.SetData(code);
                }
            });
        }
    }
    #endregion // METHODS
}
