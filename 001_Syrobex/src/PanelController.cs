using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Syrobex;

/// <summary>
/// パネルコントローラー.
/// </summary>
public abstract class PanelController : ControllerBase
{
	/// <summary>
	/// BGM ID.
	/// </summary>
	[SerializeField]
	[CallFunctionAttribute("DrawBGMList", false)]
	protected int bgmId = 1;

	/// <summary>
	/// ヘッダータイプ.
	/// </summary>
	[SerializeField]
	[DisplayName("ヘッダータイプ")]
	protected AppDefine.HEADER_TYPE headerType = AppDefine.HEADER_TYPE.LONG;

	/// <summary>
	/// BACKボタンの表示フラグ.
	/// </summary>
	[SerializeField]
	[DisplayName("BACKボタンの表示")]
	protected bool isBack = true;

	/// <summary>
	/// タイトル.
	/// </summary>
	[SerializeField]
	[DisplayName("タイトル")]
	protected string panelTitle = string.Empty;

	/// <summary>
	/// サブタイトル.
	/// </summary>
	[SerializeField]
	[DisplayName("サブタイトル")]
	protected string panelSubTitle = string.Empty;

	/// <summary>
	/// タッチ有効無効フラグ.
	/// </summary>
	[SerializeField]
	[DisplayName("マルチタップ有効")]
	protected bool isMultiTouchEnabled = true;

	/// <summary>
	/// チェックダウンロードフラグ.
	/// </summary>
	[SerializeField]
	[DisplayName("DLチェックの有無")]
	public bool isCheckDownload = true;

	/// <summary>
	/// パネルを画面幅いっぱいに拡大するかのフラグ
	/// </summary>
	public bool isForcePanelStretch = true;

	public bool isReserveDestory;

	/// <summary>
	/// 値渡し.
	/// </summary>
	protected Dictionary<string, object> dicArgument = new Dictionary<string, object>();

	/// <summary>
	/// Gets a value indicating whether戻る時の表示演出がフェードになるかの判定
	/// </summary>
	protected virtual bool backFadeTransition
	{
		get { return true; }
	}

	/// <summary>
	/// Gets the type of the cache.
	/// </summary>
	/// <value>The type of the cache.</value>
	protected override Cache.CACHE_TYPE cacheType
	{
		get { return Cache.CACHE_TYPE.PANEL; }
	}

	/// <summary>
	/// Gets the prefab override option.
	/// </summary>
	/// <value>The prefab override option.</value>
	public PanelDisplayOption panelDispOpt
	{
		get { return this.prefabDispOpt as PanelDisplayOption; }
	}

	/// <summary>
	/// このパネルの1つ前に表示していたパネル名（このフィールド設定側でnull指定してある）
	/// </summary>
	public string beforePanelName{ get; set; }

	/// <summary>
	/// Gets or sets the panel title.
	/// </summary>
	/// <value>The panel title.</value>
	protected string PanelTitle
	{
		get	{ return this.panelTitle; }

		set
		{
			this.panelTitle = value;
			var scene = AppSceneManager.CurrentScene<AppScene>();
			if (null != scene)
			{
				scene.headerCtrl.PanelName = this.panelTitle;
			}
		}
	}

	/// <summary>
	/// Update.
	/// </summary>
	protected virtual void Update()
	{
		if (TutorialManager.isTutorial == false)
		{
			this.OnAndroidBackButton();
		}
	}

	/// <summary>
	/// OnAndroidBackButton.
	/// </summary>
	protected virtual void OnAndroidBackButton()
	{
		if(ModalMonoManager.IsExist || 
		   AccessMonoManager.IsExist){
			return;
		}

		if(Input.GetKeyUp(KeyCode.Escape)) {
			if (AppManager.IsLockInput)
			{
				return;
			}
			AppDebug.Log("OnAndroidBackButton", AppDebug.LogTag.Develop);
			var scene = AppSceneManager.CurrentScene<AppScene>();
			if(null != scene && scene.headerCtrl.isShowMenu == true) {
				scene.headerCtrl.OnMenuButton();
			} else {
				this.OnBack();
			}
		}
	}

	/// <summary>
	/// Initialize.
	/// </summary>
	public override void Initialize()
	{
		Input.multiTouchEnabled = this.isMultiTouchEnabled;

		if (this.isForcePanelStretch)
		{
			this.rectTransform.Stretched();
		}
	}

	public virtual void InitializeOnlyOpen(){}

	/// <summary>
	/// パネルへ値の受け渡し.
	/// </summary>
	/// <param name="args">Arguments.</param>
	public void SetArgument(params object[] args)
	{
		this.dicArgument.Clear();
		if(null != args)
		{
			foreach(var arg in args)
			{
				if(null != arg)
				{
					this.dicArgument.Add(arg.GetType().Name, arg);
					AppDebug.Log( "[Argument]" + arg.GetType().Name, AppDebug.LogTag.Develop );
				}
			}
		}
	}

	/// <summary>
	/// パネルからパネル値受け渡し.
	/// </summary>
	/// <returns>The argument.</returns>
	public T GetArgument<T>() where T : class
	{
		System.Type type = typeof(T);
		string key = type.Name;
		
		AppDebug.Log("[Argument]" + key + ":" + this.dicArgument.ContainsKey(key), AppDebug.LogTag.Develop);
		return this.dicArgument.ContainsKey(key) ? this.dicArgument[key] as T : (T)null;
	}

	public object GetArgument(string key)
	{
		return this.dicArgument.ContainsKey(key) ? this.dicArgument[key] : null;
	}

	/// <summary>
	/// BACKボタン押下時の処理.
	/// </summary>
	public virtual void OnBack()
	{
		if(isProcess ||
		   (ContentsBehaviour<TutorialManager>.Instance != null && ContentsBehaviour<TutorialManager>.Instance.isPlayingNavi))
		{
			return;
		}
		
		if(ContentsBehaviour<ModalMonoManager>.Instance.currentModalCtrl.Count <= 0)
		{
			PageManager.Back(this.backFadeTransition);
		}
	}

	/// <summary>
	/// SEとBGM登録.
	/// </summary>
	public void BindCri()
	{
	}

	/// <summary>
	/// Views the error apper.
	/// </summary>
	public override void ViewErrorApper()
	{
		this.isError = true;
	}

	public void ApiErrorViewApper(Access access)
	{
		this.baseStatus = BASE_STATUS.ERROR;

		this.ViewErrorApper();
	}

	/// <summary>
	/// Views the action will apper.
	/// </summary>
	protected override void ViewActionWillApper()
	{
		var scene = AppSceneManager.CurrentScene<AppScene>();
		scene.headerCtrl.UpdateViewActionWillApper();

		base.ViewActionWillApper();
	}

	/// <summary>
	/// Views the action did apper.
	/// </summary>
	protected override void ViewActionDidApper()
	{
		base.ViewActionDidApper();
		this.CallSubTutorial();
	}

	public void AppearSetting()
	{
		var scene = AppSceneManager.CurrentScene<AppScene>();
		scene.headerCtrl.BackAction = this.OnBack;
		scene.headerCtrl.UpdateHeader(this.panelTitle,this.headerType, this.isBack);
		scene.headerCtrl.ActivateHeaderButtons(TutorialManager.isTutorial == false);

		if (ContentsBehaviour<AppAudioManager>.Instance != null)
		{
			ContentsBehaviour<AppAudioManager>.Instance.StopVoice();

			if (TutorialManager.isTutorial == false)
			{
				// ロビー画面ウェルカムボイス事前DL追加
				if (Cache.user.param != null && Cache.user.param.welcomeLeftChara != null)
				{
					this.preDownLoad.AddVoiceResource(Cache.user.param.welcomeLeftChara.charaId, AppDefine.VOICE_FILE_TYPE.GetUseFileId(13), true, AppCriAtom.BIND_TYPE.TEMP);
				}
				if (Cache.user.param != null && Cache.user.param.welcomeRightChara != null)
				{
					this.preDownLoad.AddVoiceResource(Cache.user.param.welcomeRightChara.charaId, AppDefine.VOICE_FILE_TYPE.GetUseFileId(13), true, AppCriAtom.BIND_TYPE.TEMP);
				}
			}

			this.PlayBGM();
		}
	}

	protected virtual void PlayBGM()
	{
		ContentsBehaviour<AppAudioManager>.Instance.PlayBgm(this.bgmId, cacheType:Cache.CACHE_TYPE.SCENE);
#if !SYROBEX_EDITOR_DEBUG
		if (Cache.isDbDownloadEnd)
		{
			ContentsBehaviour<AppAudioManager>.Instance.FadeInBgm(0.5f);
		}
#else
		ContentsBehaviour<AppAudioManager>.Instance.FadeInBgm(0.5f);
#endif
	}

	protected void DrawBGMList(Rect position)
	{
	}

	protected IEnumerator PlayTutorialNaviMessage(string text, Vector2 anchorPos)
	{
		bool naviTalking = true;
		ContentsBehaviour<TutorialManager>.Instance.ShowNavigation(text, anchorPos, () =>
		{
			naviTalking = false;
		}, true);
		while(naviTalking)
		{
			yield return null;
		}
	}

	protected IEnumerator PlaySubTutorialImage(string targetName, bool addSubtutorialImage = false, bool forceLast = true)
	{
		var opt = SubTutorialSetting.GetOptionData(targetName);
		if (opt != null)
		{
			var imageNameList = opt.imageList;
			
				bool isModalClosed = false;
				ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Tutorial/SubTutorialModal"), true,
				                      (modal) =>
				{
					var subModal = modal as SubTutorialModalController;
					if (subModal != null)
					{
						subModal.SetTutorialData(imageNameList, forceLast);
					}
					
					modal.SetCancelButton(new BtnOption("閉じる",1,()=>
					                                   {
						isModalClosed = true;
					}));
				});

				while (!isModalClosed)
				{
					yield return null;
				}

				AppKvsManager.user.SetPanelLooked(targetName);

				yield return null;
				Resources.UnloadUnusedAssets();
		}
	}

	private void CallSubTutorial()
	{
		if(panelDispOpt != null && !TutorialManager.isTutorial)
		{
			var panelName = panelDispOpt.panelName;
			if(AppKvsManager.user.IsLookedPanel(panelName))
			{
				var lastLookedVersion = AppKvsManager.user.GetLookedPanelVersion(panelName);
				this.OpenVersionSubTutorialInfo(panelName,lastLookedVersion, true,this.EndSubtutorialDisplay);
				AppKvsManager.user.SetPanelLookedVersion(panelName);
			}
			else
			{
				this.OpenSubTutorialDialog(this.EndSubtutorialDisplay, true);
				AppKvsManager.user.SetPanelLooked(panelName);
			}
		}
		else
		{
			this.EndSubtutorialDisplay();
		}
	}

	protected void OpenSubTutorialDialog(System.Action endAction = null, bool forceDispLastImage = false)
	{
		var panelName = this.panelDispOpt.panelName;
		OpenSubTutorialImageView(panelName,forceDispLastImage, endAction);
	}

	protected void OpenSubTutorialImageView(string targetName, bool forceDispLastImage = false, System.Action endAction = null)
	{
		if (Syrobex.SyrobexScriptableObject<Syrobex.SubTutorialSetting>.Instance == null
			|| Syrobex.SyrobexScriptableObject<Syrobex.SubTutorialSetting>.Instance.dicOption == null)
		{
			if (endAction != null) endAction();
			return;
		}

		var dic = Syrobex.SyrobexScriptableObject<Syrobex.SubTutorialSetting>.Instance.dicOption;
		if (!dic.ContainsKey(targetName))
		{
			if (endAction != null) endAction();
			return;
		}
		
		var opt = dic[targetName];
		var imageNameList = new List<string>();
		imageNameList.AddRange(opt.imageList);
		foreach(var versionedData in opt.versionSubTutorialList)
		{
			imageNameList.AddRange(versionedData.imageList);
		}

		if(opt.imageList.Count > 0)
		{
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Tutorial/SubTutorialModal"), true,
			                      (modal) =>
			                      {
				var subModal = modal as SubTutorialModalController;
				if (subModal != null)
				{
					subModal.SetTutorialData(imageNameList,forceDispLastImage);
					subModal.SetCancelButton(new BtnOption("閉じる", 2, endAction));
				}
			});
		}
		else
		{
			this.OpenVersionSubTutorialInfo(targetName,null,false,endAction);
		}
	}

	protected void OpenVersionSubTutorialInfo(string targetName,AppDefine.VersionInfo lastLookedVersion, bool dispNaviusa, System.Action endAction)
	{
		if (Syrobex.SyrobexScriptableObject<Syrobex.SubTutorialSetting>.Instance == null
			|| !Syrobex.SyrobexScriptableObject<Syrobex.SubTutorialSetting>.Instance.dicOption.ContainsKey(targetName))
		{
			if (endAction != null) 
			{
				endAction();
			}
			return;
		}

		if(lastLookedVersion == null)
		{
			lastLookedVersion = new AppDefine.VersionInfo();
		}

		var opt = Syrobex.SyrobexScriptableObject<Syrobex.SubTutorialSetting>.Instance.dicOption[targetName];
		if(opt.versionSubTutorialList.Count > 0)
		{
			this.StartCoroutine(this.OpenVersionSubTutorialCoroutine(opt,lastLookedVersion,dispNaviusa, endAction));
		}
		else
		{
			if (endAction != null)
			{
				endAction();
			}
		}
	}

	private IEnumerator OpenVersionSubTutorialCoroutine(SubTutorialSetting.Option opt, AppDefine.VersionInfo lastLookedVersion, bool dispNaviusa, System.Action endAction)
	{
		bool isFirst = true;
		foreach(var subtutorialData in opt.versionSubTutorialList)
		{
			if(subtutorialData.targetVersion.IsNewer(lastLookedVersion))
			{
				if(dispNaviusa)
				{
					yield return PlayNaviMessageCoroutine(subtutorialData.naviInfo,isFirst);
				}

				var isPlaying = true;
				ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Tutorial/SubTutorialModal"), true,modal =>
                {
					var subModal = modal as SubTutorialModalController;
					if (subModal != null)
					{
						subModal.SetTutorialData(subtutorialData.imageList, true);
						subModal.SetCancelButton(new BtnOption("閉じる", 2, () =>
						                                       {
							isPlaying = false;
						}));
					}
				});

				while (isPlaying) yield return null;
			}

			isFirst = false;
		}

		if (endAction != null)
		{
			endAction();
		}
	}

	private IEnumerator PlayNaviMessageCoroutine(SubTutorialSetting.Navi[] naviList, bool isFirst)
	{
		bool naviTalking = true;
		
		foreach(var navi in naviList)
		{
			if(navi.dispOnlyFirst && !isFirst)
			{
				continue;
			}

			naviTalking = true;
			ContentsBehaviour<TutorialManager>.Instance.ShowNavigation(navi.text,navi.anchorPos, () => 
			                                                     {
				naviTalking = false;
			}, true);
			while(naviTalking) yield return null;
		}
		
		ContentsBehaviour<TutorialManager>.Instance.HideAll();
	}
	
	protected virtual void EndSubtutorialDisplay()
	{
		
	}
}
