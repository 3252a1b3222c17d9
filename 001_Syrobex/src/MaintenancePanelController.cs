/*
 * Shows a maintenance screen. The title and message come from the panel's Data argument, and the
 * user code and app version go to labels. When both maintenance versions stored on
 * AppKvsManager.user are positive, preloading queues a resource and master download and
 * ViewActionWillApper loads a voiced character for maintenanceCharaId. Otherwise a fixed character
 * prefab is shown. The voice view arrives through an asynchronous load callback, so
 * ViewActionDidApper plays a voice only if that load has already finished.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MaintenancePanelController : PanelController
{
	/// <summary>
	/// Argument payload read by ViewActionPrep through GetArgument&lt;Data&gt;; its two strings are
	/// copied as they are into the title and message labels.
	/// </summary>
	[Serializable]
	public class Data
	{
		public string title;

		public string message;

		public Data(string _title, string _message)
		{
			title = _title;
			message = _message;
		}
	}

	[SerializeField]
	[DisplayNameAttribute("ボタンお問い合わせ")]
	private ButtonComponent btnContact;

	[SerializeField]
	[DisplayNameAttribute("ボタン再接続")]
	private ButtonComponent btnReConnect;

	[SerializeField]
	[DisplayNameAttribute("公式Tiwtter")]
	private ButtonComponent btnTwitter;

	[SerializeField]
	[DisplayNameAttribute("キャラroot")]
	private Transform charaRoot;

	[SerializeField]
	[DisplayNameAttribute("メンテタイトル")]
	private Text txtMaintenTitle;

	[SerializeField]
	[DisplayNameAttribute("メンテ内容")]
	private Text txtMaintenMessage;

	[SerializeField]
	[DisplayNameAttribute("キャラタップ")]
	private ButtonComponent charaTap;

	[SerializeField]
	[DisplayNameAttribute("UserID")]
	private Text userIdText;

	[SerializeField]
	[DisplayNameAttribute("AppVer")]
	private Text appVersionText;

	[SerializeField]
	private UniScrollRect scroll;

	private CharaRandomVoiceView charaVoiceView;

	/// <summary>
	/// The button handlers are bound once here; scroll is optional in the prefab, so it is
	/// configured only when assigned.
	/// </summary>
	private void Awake()
	{
		btnContact.SetBtnInit(OnBtnContact);
		btnReConnect.SetBtnInit(OnBtnReconnect);
		btnTwitter.SetBtnInit(OnBtnTwitter);
		if (null != scroll)
		{
			scroll.isAutoFixed = true;
		}
	}

	/// <summary>
	/// Empty and without a base call, so whatever per-frame work the base Update does is not run
	/// for this panel.
	/// </summary>
	protected override void Update()
	{
	}

	protected override void AddPreloadResource(ref ResourceDownLoad downloader)
	{
		// Both versions must be positive; for example, resource version 5 with master version 0
		// queues nothing.
		if (0 < AppKvsManager.user.maintenanceResourceVersion && 0 < AppKvsManager.user.maintenanceMasterVersion)
		{
			downloader.AddResourceMaster(true, true);
		}
	}

	protected override void ViewActionPrep()
	{
		ContentsBehaviour<AccessMonoManager>.Instance.CancelAll();
		Data argument = GetArgument<Data>();
		if (argument != null)
		{
			txtMaintenTitle.SetLabel(argument.title);
			txtMaintenMessage.SetLabel(argument.message);
		}
		if (string.IsNullOrEmpty(LoginManager.instance.userCode))
		{
			userIdText.SetLabel("ID:-");
		}
		else
		{
			userIdText.SetLabel(string.Format("ID:{0}", LoginManager.instance.userCode));
		}
		appVersionText.SetLabel("ver." + Syrobex.ApplicationSetting.Version);
		// Unlike the preload and character checks, each version is applied on its own here, so a
		// single positive version is still set even though no download was queued for it.
		if (0 < AppKvsManager.user.maintenanceResourceVersion)
		{
			ResourceDataPack.instance.SetMasterResourceVersion("c_resource.json", AppKvsManager.user.maintenanceResourceVersion);
		}
		if (0 < AppKvsManager.user.maintenanceMasterVersion)
		{
			ResourceDataPack.instance.SetMasterResourceVersion("c_master.json", AppKvsManager.user.maintenanceMasterVersion);
		}
		base.ViewActionPrep();
	}

	protected override void ViewActionWillApper()
	{
		int maintenanceCharaId = AppKvsManager.user.maintenanceCharaId;
		MstCharaData charaData = Cache.mst.GetCharaData(maintenanceCharaId);
		// Falls back to the fixed prefab when the character id has no master entry or when either
		// maintenance version is not positive.
		if (charaData != null && 0 < AppKvsManager.user.maintenanceResourceVersion && 0 < AppKvsManager.user.maintenanceMasterVersion)
		{
			CharaRandomVoiceView.Load("Prefabs/Common/Parts/CharaRandomVoiceView", charaRoot.transform, delegate(CharaRandomVoiceView _view)
			{
				if (null != _view)
				{
					// A view from an earlier appearance is destroyed first, so repeated
					// appearances leave only one voice view under charaRoot.
					if (null != charaVoiceView)
					{
						UnityEngine.Object.Destroy(charaVoiceView.gameObject);
						charaVoiceView = null;
					}
					charaVoiceView = _view;
					charaVoiceView.InitCharaWithVoiceType(charaData, 1102, false);
					charaVoiceView.ViewWillApper();
				}
			});
		}
		else
		{
			CharaImageView.Load(string.Format("Prefabs/Characters/Actor/chara_{0}_{1:D4}", "mgr_tsukishiro", "0001"), charaRoot.transform, delegate(CharaImageView _view)
			{
				if (null != _view)
				{
					_view.SetBlocksRaycast(false);
					_view.ViewWillApper();
				}
			});
		}
		base.ViewActionWillApper();
	}

	protected override void ViewActionDidApper()
	{
		if (null != charaVoiceView)
		{
			// The voice starts 0.3 seconds after this call.
			CallbackWaitForSeconds(delegate
			{
				charaVoiceView.PlayRandomVoice();
			}, 0.3f);
		}
		base.ViewActionDidApper();
	}

	protected override void ViewActionWillDisappear()
	{
		ContentsBehaviour<AppAudioManager>.Instance.StopVoice();
		base.ViewActionWillDisappear();
	}

	private void OnBtnContact()
	{
		// Without a user code the in-app CONTACT page is skipped; instead a confirmation modal
		// opens, and its decide button opens a browser page chosen by platform.
		if (string.IsNullOrEmpty(LoginManager.instance.userCode))
		{
			ModalMonoManager.OpenMessageModal(string.Empty, "お問い合わせページをブラウザで開きます。", BTN_TYPE.BOTH, new BtnOption("決定", 1, OnDecideButtonContactDialog), new BtnOption("キャンセル", 2, null));
		}
		else
		{
			Syrobex.PageManager.AddOpen("CONTACT", true);
		}
	}

	private void OnBtnReconnect()
	{
		AppManager.Reboot(string.Empty, null);
	}

	private void OnBtnTwitter()
	{
		Application.OpenURL("https://twitter.com/official_game_account");
	}

	private void OnDecideButtonContactDialog()
	{
		string url = "http://game-site.example/";
		// Android and iPhone each get their own inquiry page; every other platform keeps the
		// default URL.
		if (Application.platform == RuntimePlatform.Android)
		{
			url = "http://help.example/inquiry/1821";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			url = "http://help.example/inquiry/1820";
		}
		Application.OpenURL(url);
	}
}
