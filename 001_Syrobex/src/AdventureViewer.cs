/*
 * Plays adventure scenes: each Play overload reduces to a list of scene ids, stores the caller's
 * callbacks and hands resource loading to advFileMgr; on success an AdvInfoManeger is built and
 * either a title prefab is shown or playback starts at once. Progress runs through one shared
 * value, advInfoMgr.sequenceState. Taps and Update start the NextSequence coroutine, which runs
 * the current row's command, waits for the actor and UI, updates the message, plays voice and lets
 * EndSequence pick the next state. Update polls that state every frame, applies the auto, skip and
 * end flags from advMenuButton, fires the end or result callback once, and closes the actor's
 * mouth when speech stops. Init must run before playback, and Play calls it if it has not;
 * EndAdventureView restores sleep and BGM settings and destroys this object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Syrobex;
using UnityEngine.UI;



/// <summary>
/// アドベンチャー用のViewer
/// </summary>
public class AdventureViewer : PrefabBehaviour
{
	#region variables

	/// <summary>
	/// Within this class it is only handed to AdvCmdWhole.ChengeBackground by the "background"
	/// command.
	/// </summary>
	public Animator advAnimator;
	public GameObject gmoMainViewer;
	public GameObject logViewr;
	public ButtonComponent tapButtonComponent;

	[Header ("Manager")]
	public AdvFileManager advFileMgr;

	[SerializeField] private Syrobex.SpriteEffectManager effectManager;

	#region Component

	[Header ("Component")]

	[DisplayName("タイトル画面root")]
	public RectTransform advTitleRoot;

	/// <summary>
	/// メニューボタンのコンポーネント
	/// </summary>
	public AdvMenuButtonComponent advMenuButton;

	/// <summary>
	/// UI子Viewer
	/// </summary>
	public AdvUiManager adventureUi;
	/// <summary>
	/// Mirror of advInfoMgr.sequenceState, copied at each Update; isProcess reads this copy, so it
	/// can lag the manager's value by up to a frame.
	/// </summary>
	public DEFINE_ADVENTURE.STATE sequenceState;


	/// <summary>
	/// アドベンチャー情報管理
	/// </summary>
	public AdvInfoManeger advInfoMgr;
	#endregion

	#region protected member
	/// <summary>
	/// アドベンチャースキップのタイマー利用
	/// </summary>
	protected bool isTimer    = false;
	/// <summary>
	/// Set when a PARALLEL row starts EffectWaitParallel and cleared when that loop meets a
	/// non-parallel row, so only one parallel loop runs at a time.
	/// </summary>
	protected bool isParallel = false;

	/// <summary>
	/// 現在再生中のシーケンスがなんだったか保持するINFO
	/// </summary>
	protected MstAdvSequenceData tmpCurrentSceneData = null;

	/// <summary>
	/// ダウンロード完了後のコールキなります
	/// </summary>
	protected Action downloadCallback = null;

	/// <summary>
	/// 全部(てんめつ)して基本的に終わるときに実行します
	/// Managerには　見なかったものにして扱うとかの制御するところに利用
	/// </summary>
	protected Action<AdventureViewer> callback = null;

	/// <summary>
	/// エラーコールバック
	/// </summary>
	protected Action<AdventureViewer> errorCallback = null;

	/// <summary>
	/// キャンセルコールバック
	/// </summary>
	protected Action canceledCallback = null;

	/// <summary>
	/// バトルだったらバトル場放てき結果が戻るのを待つ 後処理したあとに実行するやつ
	/// </summary>
	protected Action<AdventureViewer> resultCallbac = null;

	/// <summary>
	/// Set when Update handles PRE_END; the next NextSequence that finds every sequence ended then
	/// moves to END instead of PRE_END again.
	/// </summary>
	public bool isFinish = false;

	/// <summary>
	/// Guards the END branch of Update so the end callback or EndAdventureView runs only once.
	/// </summary>
	public bool isEnd = false;

	/// <summary>
	/// Same one-shot guard for the RESULT_END branch and resultCallbac.
	/// </summary>
	protected bool isResultEnd = false;
	/// <summary>
	/// タイトル飛ばす あくまで　ビューワー内で保持するやつ
	/// </summary>
	private bool skipTitle = false;

	/// <summary>
	/// 今の表示キャラ
	/// </summary>
	AdvCharaDataView activeCharaView;

	/// <summary>
	/// 今の再生関連
	/// </summary>
	AppAudioSourceBase playAudioSource = null;

	/// <summary>
	/// 背景のPrefab名
	/// バトル画面の場合種族名
	/// </summary>
	private string defaultBgPrefabName = "";

	/// <summary>
	/// タイトル
	/// </summary>
	public string titleImagePath
	{
		get;
		private set;
	}

	/// <summary>
	/// タイトル
	/// </summary>
	private AppDefine.TITLE_TYPE titleType;
	#endregion

	#region private member
	/// <summary>
	/// 処理時間計測
	/// </summary>
	protected TimeMeasurement timeMeasurement = new TimeMeasurement();

	/// <summary>
	/// BGM id playing before the adventure, captured in Init; EndAdventureView restarts it if the
	/// adventure changed the BGM. Stays -1 until Init runs.
	/// </summary>
	private int lastPlayedBgmId = -1;

	#endregion
	#endregion
	/// <summary>
	/// 初期化処理
	/// </summary>
	private bool isInited = false;

	/// <summary>
	/// 開始済みか否か
	/// </summary>
	private bool isStarted = false;

	/// <summary>
	/// シーケンス
	/// </summary>
	private IEnumerator nowSequence = null;
	#region property
	/// <summary>
	/// True while the base class is busy, a command is still running, the UI is setting up, or the
	/// mirrored state is PROCESSING. Non-parallel NextSequence calls and Auto do nothing while it
	/// is true.
	/// </summary>
	public override bool isProcess
	{
		get
		{
			if (base.isProcess) return true;
			if (this.runCommand != null && this.runCommand.isDoing) return true;
			if (this.adventureUi.isUiSetting) return true;
			return (this.sequenceState == DEFINE_ADVENTURE.STATE.PROCESSING);
		}
	}

	/// <summary>
	/// Holds the bool returned by the "background" command.
	/// </summary>
	public bool isAllHide { get; set; }

	/// <summary>
	/// タイトル飛ばす
	/// </summary>
	public bool SkipTitle
	{
		set
		{
			this.skipTitle = value;
		}
	}

	/// <summary>
	/// Command built for the current row by RunCommand, or null when the row has no command name or
	/// an unknown one. It is kept after it finishes, so isProcess and Update keep reading its
	/// isDoing and isChangeBg flags until the next row replaces it or StopCommand clears them.
	/// </summary>
	AdvCommand runCommand;

	/// <summary>
	/// Only EVENT changes the title prefab ViewTitle loads, so this must be called before loading
	/// finishes to take effect; the image path is exposed through titleImagePath.
	/// </summary>
	public void SetTitleType( AppDefine.TITLE_TYPE _titleType, string imagePath = "" )
	{
		this.titleType = _titleType;
		this.titleImagePath = imagePath;
	}
	#endregion

	/// <summary>
	/// 画面遷移用表示
	/// </summary>
	protected override void ViewActionWillApper()
	{
		base.ViewActionWillApper();
	}

	/// <summary>
	/// コンポーネントきりかええ前実行
	/// メニュー表示させない
	/// </summary>
	public void Init(string endMessage = "")
	{
		// Remembers the BGM from before the adventure and keeps the screen awake; EndAdventureView
		// undoes both.
		lastPlayedBgmId = ContentsBehaviour<AppAudioManager>.Instance.playedBgmId;
		Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;

		// The main viewer, log and menu stay hidden or disabled until ViewTitle starts playback.
		this.gmoMainViewer.SafeActive(false);
		UtilComponent.SetActive(logViewr, false);
		this.advMenuButton.SetData(endMessage);
		this.advMenuButton.Disable();

		(this.transform as RectTransform).Stretched();
		if (tapButtonComponent != null)
		{
			// The parameterless TapScreen is bound, so button taps are ignored while isStarted is
			// false.
			tapButtonComponent.BtnInit(TapScreen);
		}
		tapButtonComponent.SafeActive(false);

		// isStarted is reset here, so taps stay blocked until ViewTitle or the title view's close
		// callback sets it again.
		isInited = true;
		isStarted = false;
	}

	public void Play(
		int sceneId,
		int charaId, CharaImageView charaView,
		Action endDlCb,
		Action<AdventureViewer> endAdvCb,
		Action<AdventureViewer> errorCb,
		Action cancelCb,
		string defaultBgPrefabName = "")
	{
		// Registers the preload character with the UI before the scene resources are requested.
		SetPreLoadChara(charaId, charaView);
		Play(sceneId, endDlCb, endAdvCb, errorCb, cancelCb, defaultBgPrefabName);
	}

	public void Play(
		List<int> sceneIds,
		int charaId, CharaImageView charaView,
		Action endDlCb,
		Action<AdventureViewer> endAdvCb,
		Action<AdventureViewer> errorCb,
		Action cancelCb,
		string defaultBgPrefabName = "")
	{
		SetPreLoadChara(charaId, charaView);
		Play(sceneIds, endDlCb, endAdvCb, errorCb, cancelCb, defaultBgPrefabName);
	}
	public void Play(int sceneId,
		Action endDlCb,
		Action<AdventureViewer> endAdvCb,
		Action<AdventureViewer> errorCb = null,
		Action cancelCb = null,
		string defaultBgPrefabName = "")
	{
		// Wraps the single id so every overload ends in the list version.
		var list = new List<int>();
		list.Add(sceneId);
		Play(list, endDlCb, endAdvCb, errorCb, cancelCb, defaultBgPrefabName);
	}

	public void Play(List<int> sceneIds,
		Action endDlCb,
		Action<AdventureViewer> endAdvCb,
		Action<AdventureViewer> errorCb,
		Action cancelCb,
		string defaultBgPrefabName = "")
	{

		AppDebug.Log("Play", AppDebug.DebugType.Develop);

		// Init with no end message, for callers that did not call Init themselves.
		if (!isInited)
			Init();

		this.defaultBgPrefabName = defaultBgPrefabName;

		this.downloadCallback = endDlCb;
		this.callback         = endAdvCb;
		this.errorCallback    = errorCb;
		this.canceledCallback = cancelCb;
		// Success and error come back through this class, while the cancel callback goes straight
		// to the file manager; the background prefab name is passed as the only element of a
		// string array.
		advFileMgr.Init(sceneIds, SuccessedFileManager, ErroredFileManager, canceledCallback , new string[]{ this.defaultBgPrefabName});
	}

	/// <summary>
	/// リソースのダウンロード成功してビューワー進行
	/// </summary>
	/// <param name="sequenceData">Sequence data.</param>
	private void SuccessedFileManager(IDictionary<int, IDictionary<int, MstAdvSequenceData>> sequenceData)
	{
		// The download callback runs before the info manager exists, then the UI is given the new
		// manager, the menu button and the background name before the title step.
		if (this.downloadCallback != null) this.downloadCallback();

		this.advInfoMgr = new AdvInfoManeger(sequenceData, this.adventureUi);
		adventureUi.UpdateInfomanager(this.advInfoMgr, this.advMenuButton, this.defaultBgPrefabName);

		this.ViewTitle();
	}

	/// <summary>
	/// When the caller supplies an error callback it decides what to do with this viewer; otherwise
	/// the viewer tears itself down.
	/// </summary>
	private void ErroredFileManager()
	{
		if (this.errorCallback != null)
		{
			this.errorCallback(this);
		}
		else
		{
			//viewerの破棄処理します
			EndAdventureView();
		}
	}

	private void SetPreLoadChara(int charaId, CharaImageView imageView)
	{
		if (null != this.adventureUi)
		{
			this.adventureUi.SetPreservedCharaInfo(charaId, imageView);
		}
	}

	/// <summary>
	/// タイトル画面表示
	/// </summary>
	private void ViewTitle()
	{
		// Runs the base appear handling before either the title or the main viewer is shown.
		base.ViewWillApper();


		//init後　タイトル画面経由またはメッセージ画面処理

		//スキップ系けっかごにさせる スキップ設定状況はみてください

		if (this.skipTitle || !Cache.mst.MainStoryData.ContainsKey(this.advInfoMgr.sceneId))
		{
			// Title skipped (by flag, or because the scene id is not a MainStoryData key):
			// playback is marked started and the first tap is simulated, so the first sequence
			// begins without player input.
			this.isStarted = true;

			this.gmoMainViewer.SafeActive(true);

			//時間差で
			this.advMenuButton.Enable();
			//メインシーンぽちぽちときの処理
			this.advMenuButton.InitMenuButton();
			tapButtonComponent.SafeActive(true);
			TapScreen();
		}
		else
		{
			// EVENT titles use a different prefab; any other type uses the standard title view.
			var path = DEFINE_PREFAB_ADV.PARTS.ADV_TITLE_VIEW;
			if (titleType == AppDefine.TITLE_TYPE.EVENT)
				path = DEFINE_PREFAB_ADV.PARTS.ADV_TITLE_EVENT_VIEW;
			PrefabBehaviour.Load<AdvTitleViewComponent>(
				path,
				advTitleRoot,
				(_view) =>
				{
					// Once the title view reports it is done, the main viewer and tap button are
					// shown and the title's texture and object are destroyed. Unlike the skip
					// path, no tap is simulated here, so the first sequence starts on the player's
					// first tap.
					_view.ViewPrepStoryTitle(
						this.advInfoMgr.sceneId,
						this,
						(_titleView) =>
						{
							this.isStarted = true;

							this.gmoMainViewer.SafeActive(true);
							this.advMenuButton.SafeActive(true);
							tapButtonComponent.SafeActive(true);

							//メインシーンぽちぽちときの処理
							_titleView.DestoryTexture();
							UnityEngine.Object.Destroy(_titleView.gameObject);
							_titleView = null;

							if (null != AppManager.Instance)
							{
								AppManager.Instance.MemoryUnloadUnusedAssets(false);
							}
						});
				},
				Cache.CACHE_TYPE.PANEL,
				name : null);
		}

		// Runs on both paths right away, so the default background is in place even while the
		// title is still showing.
		this.adventureUi.SetDefaultBackGround();
	}

	/// <summary>
	/// バトル結果で利用始めに来たら画面にテキスト表示させて暗転する最後の処理がコールバックで戻ります
	/// </summary>
	/// <param name="text">Message.</param>
	/// <param name="endResultCb">End result cb.</param>
	public void DisplayResult(string text, Action<AdventureViewer> endResultCb = null)
	{
		// Update idles in DISP_RESULT; the next NextSequence call (for example from a tap) turns
		// it into RESULT_END, and Update then runs endResultCb once, or EndAdventureView if it is
		// null.
		this.advInfoMgr.sequenceState = DEFINE_ADVENTURE.STATE.DISP_RESULT;
		this.resultCallbac = endResultCb;
		this.adventureUi.SetMessage(text);
	}

	/// <summary>
	/// ビューワ終了処理
	/// </summary>
	public void EndAdventureView(Action callback = null)
	{
		// Teardown order: UI cleared, sleep setting restored, voice stopped, BGM restored,
		// adventure sound binding removed, caller's callback run, then this object destroyed.
		adventureUi.RemoveAll();
		Screen.sleepTimeout = UnityEngine.SleepTimeout.SystemSetting;
		var audioManager = ContentsBehaviour<AppAudioManager>.Instance;
		if (null != audioManager)
		{
			audioManager.StopVoice();

			// The earlier BGM is restarted with a one-second fade in only when the current BGM id
			// differs from the one recorded in Init.
			if (this.lastPlayedBgmId != ContentsBehaviour<AppAudioManager>.Instance.playedBgmId)
			{
				audioManager.StopBgm();
				audioManager.PlayBgm(this.lastPlayedBgmId, null, Cache.CACHE_TYPE.SCENE);
				audioManager.FadeInBgm(1, null);
			}
		}
		ContentsBehaviour<AppCriAtom>.Instance.RemoveAcbFile(AppCriAtom.BIND_TYPE.ADVENTURE);
		if (callback != null) callback();

		// The callback above runs before destruction, so it can still read this viewer.
		ExecDestroy();
	}

	/// <summary>
	/// Clears the UI's preserved character info, destroys this GameObject and asks Unity to unload
	/// unused assets.
	/// </summary>
	private void ExecDestroy()
	{
		//carInfo保持しているやつクリア
		adventureUi.ReSetPreservedCharaInfo();
		UtilComponent.DestroyObj(this.gameObject);
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// 画面押下時
	/// </summary>
	private void TapScreen()
	{
		TapScreen(false);
	}
	/// <summary>
	/// あらゆる画面押下
	/// </summary>
	public void TapScreen(bool forceNext)
	{
		// forceNext lets outside callers advance before playback has been marked started.
		if (!forceNext)
		{
			//スタートしていないので画面タップOFF
			if (!this.isStarted) return;
		}

		// While full, auto or skip mode is on, a tap goes to that mode's handler instead of
		// advancing; they are checked in that order and only the first one found is handled.
		if (this.advMenuButton.menuFncFlg[DEFINE_ADVENTURE.OPTION_STATE.FULL])
		{
			advMenuButton.OnFull();
			return;
		}

		if (this.advMenuButton.menuFncFlg[DEFINE_ADVENTURE.OPTION_STATE.AUTO])
		{
			advMenuButton.OnAuto();
			return;
		}

		if (this.advMenuButton.menuFncFlg[DEFINE_ADVENTURE.OPTION_STATE.SKIP])
		{
			this.advMenuButton.OnSkip();
			return;
		}

		// A tap during the typewriter effect only completes the text.
		if (this.adventureUi.isMessageMoving)
		{
			this.adventureUi.SkipMessage();
			return;
		}


		//swタップ時にシーケンス開始
		if (null == this.nowSequence)
		{
			// A new sequence starts only when none is running; NextSequence clears nowSequence on
			// each exit path.
			this.nowSequence = this.NextSequence();
			StartCoroutine(this.nowSequence);
		}
	}
	#region system
	/// <summary>
	/// 更新処理
	/// </summary>
	public void Update()
	{
		//初期化されていなかったらupdate終了
		if (this.advInfoMgr == null) return;


		// Escape triggers the menu's back action, but only when no modal is open.
		if (null != this.advMenuButton && Input.GetKeyUp(KeyCode.Escape) && !ModalMonoManager.IsExist)
			advMenuButton.OnBack();

		//シーケンスのステイト取得
		this.sequenceState = this.advInfoMgr.sequenceState;

		//処理が終わっていたら
		//デバッグ用にdefaultを利用してる
		switch (this.advInfoMgr.sequenceState)
		{
		// WAIT is the idle state between rows; it exits only when the menu reports the end.
		case DEFINE_ADVENTURE.STATE.WAIT:
			if (this.advMenuButton.isEnd) this.Exit();
			break;
		// NEXT is set by EffectWait and OptionExecute. NextSequence sets PROCESSING before its
		// first yield, so it starts once; if isProcess is true it returns without changing the
		// state, and the start is retried next frame.
		case DEFINE_ADVENTURE.STATE.NEXT:
			nowSequence = NextSequence();
			StartCoroutine(this.nowSequence);
			break;
		case DEFINE_ADVENTURE.STATE.PROCESSING:
		case DEFINE_ADVENTURE.STATE.PROCES_AFTER:
			// While a command is changing the background, auto, skip and end handling are paused.
			if (runCommand != null && runCommand.isChangeBg)
			{
				return;
			}
			// Auto and Skip run timers that set NEXT when they expire; the END flag fast-forwards
			// through Exit.
			if (this.advMenuButton.menuFncFlg[DEFINE_ADVENTURE.OPTION_STATE.AUTO]) Auto();
			if (this.advMenuButton.menuFncFlg[DEFINE_ADVENTURE.OPTION_STATE.SKIP]) Skip();
			if (this.advMenuButton.menuFncFlg[DEFINE_ADVENTURE.OPTION_STATE.END]) this.Exit();
			break;
		// Turns auto and skip off at the end of the sequences, resets the menu state and returns
		// to WAIT with isFinish set, so the next pass in NextSequence moves to END.
		case DEFINE_ADVENTURE.STATE.PRE_END:
			//シーケンスの終了
			if (
				this.advMenuButton.menuFncFlg[DEFINE_ADVENTURE.OPTION_STATE.AUTO] ||
				this.advMenuButton.menuFncFlg[DEFINE_ADVENTURE.OPTION_STATE.SKIP]
			)
			{
				AppDebug.Log("Auto or Skip", AppDebug.DebugType.Develop);
				this.advMenuButton.StopSkip();
				this.advMenuButton.StopAuto();
			}
			this.advMenuButton.ResetFncState();
			//シーケンス終了を通知
			advInfoMgr.sequenceState = DEFINE_ADVENTURE.STATE.WAIT;
			this.isFinish = true;
			break;
		// The end callback may leave this viewer alive; with no callback the viewer destroys
		// itself.
		case DEFINE_ADVENTURE.STATE.END:
			if (this.isEnd) return;
			this.isEnd = true;
			//コールバックで画面遷移.
			if (this.callback != null)
			{
				this.callback(this);
			}
			else
			{
				//viewerの破棄処理します
				EndAdventureView();
			}
			break;

		//バトルの場合結果が戻ってくるまで wait
		case DEFINE_ADVENTURE.STATE.DISP_RESULT:
			// Waits for a tap to move NextSequence from DISP_RESULT to RESULT_END.
			break;
		case DEFINE_ADVENTURE.STATE.RESULT_END:
			if (this.isResultEnd) return;
			this.isResultEnd = true;
			//コールバックで画面遷移.
			if (this.resultCallbac != null)
			{
				this.resultCallbac(this);
			}
			else
			{
				//viewerの破棄処理します
				EndAdventureView();
			}
			break;
		// Logs any state not handled above; nothing else changes.
		default:
			AppDebug.LogError("存在しないシーケンスです " + advInfoMgr.sequenceState, AppDebug.DebugType.Develop);
			break;
		}


		//口パクや音制御
		//ログモードや/オートで表示してるとき口パクさせなかったり

		if (this.advMenuButton.isLogMode || this.advMenuButton.isFullMode)
		{
			// In log or full mode the mouth is closed whenever no voice is playing, and Update
			// returns early, skipping the check below.
			if (null == playAudioSource || (null != playAudioSource && !playAudioSource.isPlaying))
			{

				if (activeCharaView != null)
				{
					activeCharaView.PlayMouthAnimation(false);
				}
				return;
			}
		}

		// Otherwise the mouth closes once the typewriter has finished and no voice is playing;
		// while either is active it keeps moving.
		if (null != activeCharaView && !this.adventureUi.isTypeWrite)
		{
			if (null == playAudioSource || (null != playAudioSource && !playAudioSource.isPlaying))
			{
				activeCharaView.PlayMouthAnimation(false);
			}
		}
	}

	/// <summary>
	/// メッセージ→ボイス再生→シーケンス登録の流れ
	/// </summary>
	public IEnumerator NextSequence(bool isParallel = false)
	{
		AppDebug.Log("NextSequence " + isParallel, AppDebug.DebugType.Develop);

		// A non-parallel call while busy gives up and clears nowSequence so a later tap can retry;
		// parallel calls from EffectWaitParallel bypass this check.
		if (!isParallel && this.isProcess)
		{
			this.nowSequence = null;
			yield break;
		}

		//シーケンス終了後処理
		if (this.advInfoMgr.sequenceState == DEFINE_ADVENTURE.STATE.DISP_RESULT)
		{
			// After DisplayResult, this pass only changes the state to RESULT_END, which Update
			// turns into the result callback.
			this.nowSequence = null;
			//新しい処理が必要なのでする
			this.advInfoMgr.sequenceState = DEFINE_ADVENTURE.STATE.RESULT_END;
			yield break;
		}

		//処理開始
		this.advInfoMgr.sequenceState = DEFINE_ADVENTURE.STATE.PROCESSING;

		//現行処理の制御

		//ハウスシーンのシーケンスは３回とか連続がある このフラグでみる
		if (this.advInfoMgr.isAllEndSequence)
		{
			//アニメーション終了
			this.nowSequence = null;
			//閲覧状況保存
			if (this.isFinish)
				this.advInfoMgr.sequenceState = DEFINE_ADVENTURE.STATE.END;
			else
				this.advInfoMgr.sequenceState = DEFINE_ADVENTURE.STATE.PRE_END;

			// The first pass after every sequence has ended sets PRE_END; Update then sets
			// isFinish and WAIT, so a later pass sees isFinish and sets END.
			yield break;
		}

		// If the typewriter is still running, this pass only completes the text and stops in
		// PROCES_AFTER, so the current row is not advanced.
		if (MessageChecker())
		{
			this.nowSequence = null;
			this.advInfoMgr.sequenceState = DEFINE_ADVENTURE.STATE.PROCES_AFTER;
			yield break;

		}

		// Stops the previous voice and closes and hides the previous actor before the next row is
		// set up.
		ContentsBehaviour<AppAudioManager>.Instance.StopVoice();

		//次の再生が始まるので口は一回とじます
		if (null != activeCharaView)
		{
			activeCharaView.PlayMouthAnimation(false);
			activeCharaView.DisplaySetting(false);
			activeCharaView = null;
		}

		//今回のキャラ
		var charaView = advInfoMgr.GetActorChara(advInfoMgr.currentMstSequence, true);
		// Polls every frame until the actor is loaded; on a load error it opens a modal whose
		// button reboots the app and abandons this pass.
		while (null != charaView && !charaView.isLoaded)
		{
			if (charaView.isError)
			{
				ModalMonoManager.OpenMessageModal(
					"エラー",
					"データの読み込みに失敗しました",
					BTN_TYPE.CLOSE,
					null,
					new BtnOption(
						"タイトルへ",
						1,
						() =>
						{
							AppManager.Reboot();
			}
					),
					TextAnchor.MiddleCenter);
				nowSequence = null;
				yield break;
			}
			yield return null;
		}
		activeCharaView = charaView;


		// The command runs before the message is set, and the sequence does not move on while the
		// command reports isDoing.
		runCommand = RunCommand(); //コマンドが実行されているあいだ各アドベンチャーの進行はしない
		while (runCommand != null && runCommand.isDoing) yield return null;

		// Waits one extra frame after the command so the image fetch that the command triggered
		// has run.
		yield return null; //絵の取得がイベントを進行させてるので確実に呼び出すように1フレームスルーする

		// If the row had no actor before the command, it is looked up again with the same wait and
		// error handling. The result goes into activeCharaView only, so the mouth and display step
		// below still uses the earlier charaView.
		if (activeCharaView == null)
		{
			activeCharaView = advInfoMgr.GetActorChara(advInfoMgr.currentMstSequence, true);
			while (null != activeCharaView && !activeCharaView.isLoaded)
			{
				if (activeCharaView.isError)
				{
					ModalMonoManager.OpenMessageModal(
						"エラー",
						"データの読み込みに失敗しました",
						BTN_TYPE.CLOSE,
						null,
						new BtnOption(
							"タイトルへ",
							1,
							() =>
							{
								AppManager.Reboot();
				}
						),
						TextAnchor.MiddleCenter);
					nowSequence = null;
					yield break;
				}
				yield return null;
			}
		}


		//メッセージ更新
		var isMessageUpdate = adventureUi.SetMessage(advInfoMgr.currentMstSequence);

		//キャラクター表示
		if (isMessageUpdate && null != charaView && !this.advMenuButton.isLogMode)
		{
			// The actor starts talking and is shown only when the message changed, the actor was
			// known before the command, and log mode is off.
			charaView.PlayMouthAnimation(true);
			charaView.DisplaySetting(true);
		}

		tmpCurrentSceneData = advInfoMgr.currentMstSequence;

		//uiのセッティング状態を取る　ごにねくだされ

		//アプートとかの進行が始まる時点がここなので　defaultのメソッド切り離して
		//isUiSettingタグ上げたら取って上げないとずんずんシーケンス進みます。
		int uiSettingErrorCount = 0;
		// Waits for UI setup, but only for a limited time. The counter grows each frame, and when
		// it passes 60 the actor and message setting flags are cleared so the sequence can move
		// on, meaning about 60 frames at most.
		while (this.adventureUi.isUiSetting)
		{
			//もしかしたら進まないかもしれないのでデバッグしやすく　キャンセルを入れます。
			uiSettingErrorCount++;
			if (uiSettingErrorCount > 60)
			{
				adventureUi.isActorSetting = false;
				adventureUi.isMessageSetting = false;
				break;
			}

			yield return null;
		}
		// Voice starts after the UI is ready, then EndSequence picks the next state from the row's
		// input wait type.
		PlayVoice();
		EndSequence(advInfoMgr.currentMstSequence);

		nowSequence = null;
	}

	/// <summary>
	/// ずんずん文字スクロールの動作中は動作させない
	/// </summary>
	/// <returns><c>true</c>, if checker was messaged, <c>false</c> otherwise.</returns>
	private bool MessageChecker()
	{
		// Returns true only when a message is showing and still typing; in that case it also
		// forces the text to finish.
		if (!adventureUi.isMessage) return false;
		if (!this.adventureUi.isTypeWrite) return false;
		adventureUi.messageView.SkipTypeWrite();
		return true;
	}
	/// <summary>
	/// データへキャラの音を再生登録します
	/// </summary>
	private void PlayVoice()
	{
		// No voice plays during skip, when the voice option is off, or when there is no current
		// row.
		if (this.advMenuButton.isSkip)
		{
			return;
		}

		if (!Cache.kvsOption.isAdventurePlayVoice)
		{
			return;
		}

		var data = advInfoMgr.currentMstSequence;

		if (data == null)
		{
			return;
		}

		int voiceId;
		// voiceName must parse as an integer id: "1203" plays voice 1203, while an empty or
		// non-numeric name plays nothing.
		if (!String.IsNullOrEmpty(data.voiceName)
		    && Int32.TryParse(data.voiceName, out voiceId))
		{
			AppDebug.Log("playVoice:" + data.voiceName + "->" + voiceId, AppDebug.DebugType.Develop);
			AppAudioManager.PlayVoice(
				data.charaActor,
				voiceId,
				() =>
				{
					// The end callback checks the actor's face again and clears playAudioSource;
					// the start callback stores the source, which Update, Auto and EffectWait poll
					// to see whether speech is still playing.
					adventureUi.ActorFaceAinmCheck(data);
					if (null != playAudioSource) playAudioSource = null;
				},
				(source) =>
				{
					playAudioSource = source;
				}
			);

			//四くしんぱくは音が始まっても止まらない
			adventureUi.ActorFaceAinmCheck(data);
		}
	}


	/// <summary>
	/// シーケンスを進める
	/// </summary>
	private void EndSequence(MstAdvSequenceData mSequence)
	{
		if (mSequence == null)
		{
			AppDebug.LogError("current sequence is null", AppDebug.DebugType.Develop);
			return;
		}

		// EFFECT rows advance on their own through EffectWait unless auto or skip is on, in which
		// case they behave like DEFAULT rows.
		switch (mSequence.inputWaitState)
		{
		//エフェクトが終わるまで処理をすすめない
		case DEFINE_ADVENTURE.INPUT_WAIT_STATE.EFFECT:
			//auto設定かスキップしてたら止まらずに処理を進める

			if (!this.advMenuButton.menuFncFlg[DEFINE_ADVENTURE.OPTION_STATE.AUTO] &&
			    !this.advMenuButton.menuFncFlg[DEFINE_ADVENTURE.OPTION_STATE.SKIP])
			{
				//終了処理いりまそ
				StartCoroutine(EffectWait());
			}
			else
			{
				this.advInfoMgr.UpdateSceneInfo();
				this.advInfoMgr.sequenceState = DEFINE_ADVENTURE.STATE.PROCES_AFTER;
			}
			break;
		//並列
		case DEFINE_ADVENTURE.INPUT_WAIT_STATE.PARALLEL:
			// Only one parallel loop may run; a second PARALLEL row reached while one is active
			// leaves the state to that loop.
			if (this.isParallel) return;
			this.isParallel = true;
			if (mSequence.inputWaitState != DEFINE_ADVENTURE.INPUT_WAIT_STATE.PARALLEL) return;
			StartCoroutine(EffectWaitParallel());
			break;
		//入力待ちが来たら、見えるとこまで（走らない）
		//デフォルト
		case DEFINE_ADVENTURE.INPUT_WAIT_STATE.DEFAULT:
		default:
			// DEFAULT and unknown types expand the next row and wait in PROCES_AFTER for a tap or
			// for auto or skip to set NEXT.
			this.advInfoMgr.UpdateSceneInfo();
			this.advInfoMgr.sequenceState = DEFINE_ADVENTURE.STATE.PROCES_AFTER;
			break;
		}

	}

	/// <summary>
	/// エフェクト待ち処理
	/// </summary>
	/// <returns>The wait.</returns>
	private IEnumerator EffectWait()
	{
		// Checks once per frame; it advances only when the typewriter has finished and no voice is
		// playing.
		while (true)
		{
			yield return null;

			var isUpdate = (!this.adventureUi.isTypeWrite) &&
			               (null == playAudioSource || (null != playAudioSource && !playAudioSource.isPlaying));

			//また一定文字数とか溜まったらリセットで
			if (!isUpdate) continue;

			//0.5秒くらい少なくとも模様貸すようにしよう
			var isWaitTime = timeMeasurement.CheckTime("effectTime") > 0.5f;

			// The "effectTime" measurement must exceed 0.5, and it is reset only when this loop
			// chains to NEXT below.
			if (!isWaitTime) continue;

			//全シーケンス終わっていたら　処理をとめて休止させる
			if (!this.advInfoMgr.nowSequenceDataDic.ContainsKey(this.advInfoMgr.nextSequenceNo))
			{
				this.advInfoMgr.UpdateSceneInfo();
				this.advInfoMgr.sequenceState = DEFINE_ADVENTURE.STATE.WAIT;
				yield break;
			}


			//一応 マージ忘れあったら次のシーケンス読まないように
			if (this.advInfoMgr.currentMstSequence.inputWaitState != DEFINE_ADVENTURE.INPUT_WAIT_STATE.EFFECT)
			{
				//シーケンスを展開して
				this.advInfoMgr.UpdateSceneInfo();
				this.advInfoMgr.sequenceState = DEFINE_ADVENTURE.STATE.PROCES_AFTER;
				//シーケンスインクリメント
				yield break;
			}

			// Restarts the 0.5 timing and sets NEXT, so Update starts the following row without a
			// tap.
			timeMeasurement.Reset("effectTime", true);

			//シーケンスを展開して
			this.advInfoMgr.UpdateSceneInfo();
			//シーケンスインクリメント
			this.advInfoMgr.sequenceState = DEFINE_ADVENTURE.STATE.NEXT;
			yield break;
		}
	}
	#endregion

	/// <summary>
	/// 並列時処理
	/// </summary>
	/// <returns>The parallel.</returns>
	private IEnumerator EffectWaitParallel()
	{
		// Each frame it expands the next row and parks the state in WAIT, then runs
		// NextSequence(true), which skips the isProcess check, for each consecutive PARALLEL row.
		while (true)
		{
			yield return null;

			//シーケンスを展開して
			this.advInfoMgr.UpdateSceneInfo();
			this.advInfoMgr.sequenceState = DEFINE_ADVENTURE.STATE.WAIT;

			//全シーケンス終わっていたら　処理をとめて休止させる
			if (!this.advInfoMgr.nowSequenceDataDic.ContainsKey(this.advInfoMgr.nextSequenceNo))
			{
				yield break;
			}

			//一応 マージ忘れあったら次のシーケンス読まないように
			if (this.advInfoMgr.currentMstSequence.inputWaitState != DEFINE_ADVENTURE.INPUT_WAIT_STATE.PARALLEL)
			{
				// The first non-parallel row is still run once, then the loop ends with isParallel
				// cleared.
				this.advInfoMgr.sequenceState = DEFINE_ADVENTURE.STATE.PROCES_AFTER;
				//シーケンスインクリメント
				this.isParallel = false;
				this.nowSequence = NextSequence(true);
				yield return StartCoroutine(this.nowSequence);
				yield break;
			}

			this.nowSequence = NextSequence(true);
			yield return StartCoroutine(this.nowSequence);
		}
	}

	/// <summary>
	/// オート設定時処理
	/// </summary>
	private void Auto()
	{
		//ボイスがとまんなかったのでこのゲームではオートはずんずんさせない
		if(this.adventureUi.isTypeWrite) return;
		//サウンドがまだ再生している場合はオートを動かさない
		if (null != this.playAudioSource && this.playAudioSource.isPlaying) return;

		//実行中とか
		if (this.isProcess) return;

		OptionExecute(DEFINE_ADVENTURE.TIMER_KEY_AUTO, 1);
	}

	/// <summary>
	/// スキップ設定時処理
	/// </summary>
	private void Skip()
	{
		// Skip completes the typewriter and advances on a 0.05 timer, so rows pass almost every
		// frame.
		if (null != this.adventureUi.messageView)
		{
			this.adventureUi.messageView.SkipTypeWrite();
		}
		OptionExecute(DEFINE_ADVENTURE.TIMER_KEY_SKIP, 0.05F);
	}

	/// <summary>
	/// 終了を処理子作る
	/// </summary>
	private void Exit()
	{
		// Runs in a single frame with no yield; UpdateSceneInfo must eventually set END, or this
		// loop never returns.
		while(this.advInfoMgr.sequenceState != DEFINE_ADVENTURE.STATE.END)
			this.advInfoMgr.UpdateSceneInfo();
	}

	/// <summary>
	/// スキップ系の処理（キーを変更する）
	/// キーとしてArrayリストに登録することで
	/// ビューワー外処理のリクエストも登録する
	/// </summary>
	private void OptionExecute(string timerKeyName, float waitTime)
	{
		// Two-phase timer: the first call resets the key's time and arms isTimer; later calls set
		// NEXT and disarm once more than waitTime has passed. With auto's wait of 1, NEXT comes on
		// the first Update more than one second after arming.
		if (!this.isTimer)
		{
			//画像が切り替わる最初のタップが無視されるので修正したら、バグあったので修正
			timeMeasurement.Reset(timerKeyName, true); //CheckTimeが入っているので0指定のとき必ず初期化処理が動いてしまう
			this.isTimer = true;
		}
		else
		{
			if (timeMeasurement.CheckTime(timerKeyName) > waitTime)
			{
				this.advInfoMgr.sequenceState = DEFINE_ADVENTURE.STATE.NEXT;
				this.isTimer = false;
			}
		}
	}

	/// <summary>
	/// Called from an animation event to mark the menu as open; the close event below clears it.
	/// </summary>
	public void AnimEventOpenMenu()
	{
		this.advMenuButton.isMenuOpen = true;
	}

	//メニュー開放アニメ終了時にアニメから呼び出すようにする
	public void AnimEventCloceMenu()
	{
		this.advMenuButton.isMenuOpen = false;
	}

	/// <summary>
	/// Stretches this object's RectTransform to fill its parent.
	/// </summary>
	public void Stretched()
	{
		this.gameObject.GetComponent<RectTransform>().Stretched();
	}

	private AdvCommand RunCommand()
	{
		// Builds a command only for the current row; a null row, an empty command name or an
		// unknown name gives null, so NextSequence does not wait.
		var nextData = advInfoMgr.currentMstSequence;

		if (nextData == null || string.IsNullOrEmpty(nextData.commandName))
		{
			return null;
		}

		AppDebug.Log("Run Command " + nextData.sequenceNo + ":" + nextData.commandName, AppDebug.DebugType.Develop);

		// Every command gets the shared info manager, UI, menu button and sprite effect manager.
		var command = new AdvCommand(this.advInfoMgr, this.adventureUi, this.advMenuButton);
		command.effectManager = effectManager;
		switch (nextData.commandName)
		{
		case "full":
			AdvCmdWhole.DisplayModeFull(command);
			break;
		case "background":
			isAllHide = AdvCmdWhole.ChengeBackground(command, this.advAnimator);
			break;
		case "layer_color_on":
			AdvCmdWhole.LayerColorOn(command);
			break;
		case "layer_color_off":
			AdvCmdWhole.LayerColorOff(command);
			break;
		case "select_choise":
			AdvCmdWhole.CallSelectChoiceModal(command);
			break;
		case "multple_display":
			AdvCmdChara.MultpleDisplayChara(command);
			break;
		case "move":
			AdvCmdChara.MoveCharaPos(command);
			break;
		case "hide":
			AdvCmdChara.HideChara(command);
			break;
		case "shadow":
			AdvCmdChara.SetShadow(command);
			break;
		case "color_filter":
			AdvCmdChara.SetColorFilter(command);
			break;
		case "layer":
			AdvCmdChara.SetLayer(command);
			break;
		case "face_stop":
			AdvCmdChara.StopCharaFaceAnimation(command);
			break;
		case "face_resume":
			AdvCmdChara.ResumeFaceAnimation(command);
			break;
		case "sprite":
			AdvCmdSpecialEffect.DrawSpriteEffect(command);
			break;
		case "shake_on":
			AdvCmdChara.Shake(command, true);
			break;
		case "shake_off":
			AdvCmdChara.Shake(command, false);
			break;
		case "shake_screen_on":
			AdvCmdWhole.ShakeScreen(command, true);
			break;
		case "shake_screen_off":
			AdvCmdWhole.ShakeScreen(command, false);
			break;
		case "shake_window_on":
			AdvCmdWhole.ShakeWindow(command, true);
			break;
		case "shake_window_off":
			AdvCmdWhole.ShakeWindow(command, false);
			break;
		case "bgm":
			AdvCmdSound.ChangeBGM(command);
			break;
		case "se":
			// During skip, sound effects and voice commands are not played, but the command object
			// is still returned.
			if (this.advMenuButton.isSkip)
				break;
			AdvCmdSound.PlaySE(command);
			break;
		case "voice":
			if (this.advMenuButton.isSkip)
				break;
			// Voice commands share playAudioSource with PlayVoice, so Update, Auto and EffectWait
			// also wait for this voice.
			AdvCmdSound.PlayVoice(
				command,
				() =>
				{
					if (null != playAudioSource) playAudioSource = null;
				},
				(source) =>
				{
					playAudioSource = source;
				});
			break;

		case "emoticon":
			AdvCmdChara.Emoticon(command, this.activeCharaView);
			break;
		case "bg_default":
			// Uses the UI directly with the current row instead of the command object.
			adventureUi.SetBackground(this.advInfoMgr.currentMstSequence);
			break;
		case "preload_chara":
			AdvCmdChara.PreLoadChara(command);
			break;

		case "multple_chara":
			AdvCmdChara.MultpleChara(command);
			break;
		case "reset_memory":
			AdvCmdChara.RemovePooledCharaMemory(command);
			break;

		default:
			ErrorCommandRun(nextData.commandName);
			return null;
		}
		return command;
	}

	/// <summary>
	/// Clearing both flags releases NextSequence's wait on the command and Update's pause during
	/// background changes.
	/// </summary>
	public void StopCommand()
	{
		if (runCommand != null)
		{
			runCommand.isDoing    = false;
			runCommand.isChangeBg = false;
		}
	}

	private void ErrorCommandRun(string cmdName)
	{
	}
}
