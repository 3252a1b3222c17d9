/*
 * Runs the live song-selection screen. It requests the player's lives from "live/list/top" and
 * groups them by song and difficulty, separately for normal and carnival mode. It then fills a
 * looping, center-snapping scroll with the filtered and sorted songs, plus a random entry at the
 * end outside events. Update polls the centered item and refreshes the difficulty buttons, BGM and
 * details when it changes. Pressing play checks tickets, AP or event items with boosts, then opens
 * spot selection for normal songs, or saves the event spot and adds the final confirmation page.
 * isPushedNext and switchingCarnivalMode gate most handlers so only one transition can start;
 * tutorial entry points wrap the normal view lifecycle and add a guided sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary> ライブ楽曲選択ページ </summary>
public class LiveMusicSelectPanelController : PanelController, ITutorial
{
	//---------------------------------------------------------------
	#region // SerializeField

	[SerializeField]
	private InfiniteLoopList loopComponent;

	/// <summary>
	/// Disabled while a modal is open, once play is pressed, and while the music-info view is
	/// shown; SetScrollRectActive and OnMusicInfoButton toggle it.
	/// </summary>
	[SerializeField]
	protected ScrollRect scrollRect;

	/// <summary>
	/// Its centeredObject defines the current song; Update polls it every frame and treats isMoving
	/// as "not settled yet", so no selection logic runs mid-snap.
	/// </summary>
	[SerializeField]
	protected CenterOnChild centerOn;

	/// <summary> ページ内 グループ毎の表示コントローラ </summary>
	[SerializeField]
	private LiveGroupDisplayController liveGroupDisplayer;

	[SerializeField]
	protected MusicDataView detailMusicView;

	/// <summary>
	/// Shown next to the song details whenever isCarnivalMode is true; every path that
	/// re-initialises detailMusicView also refreshes this object.
	/// </summary>
	[SerializeField]
	protected GameObject gmoCarnivalWithMusic;

	/// <summary>
	/// Optional animator for the song-change, filter-update, music-info and random-decision states;
	/// when it is null, OnCenterChanged refreshes the stage info directly instead of only firing a
	/// trigger.
	/// </summary>
	[SerializeField]
	protected UnityEngine.Animator musicChangeAnimator;

	/// <summary>
	/// Parent for the current event's top button; ViewActionWillApper hides it during the tutorial.
	/// </summary>
	[SerializeField]
	protected Transform eventButtonParent;

	/// <summary>
	/// Parent for the mode-switch buttons built in InitEventObjects and for top buttons of other
	/// running events on the normal list.
	/// </summary>
	[SerializeField]
	protected Transform eventChangeButtonParent;

	/// <summary> ノーマルモード時に表示するオブジェクト </summary>
	[SerializeField]
	protected GameObject[] gmoNormalModeList;

	/// <summary> カーニバルモード時に表示するオブジェクト </summary>
	[SerializeField]
	protected GameObject[] gmoCarnivalModeList;

	#region menu buttons
	[HeaderAttribute("メニュー")]

	/// <summary> ミッションボタン </summary>
	[SerializeField]
	[DisplayName("ミッションボタン")]
	private ButtonComponent missionButton;

	/// <summary> 楽曲情報ボタン </summary>
	[SerializeField]
	[DisplayName("楽曲情報ボタン")]
	private ButtonComponent musicInfoButton;

	/// <summary> ランキングボタン </summary>
	[SerializeField]
	[DisplayName("ランキングボタン")]
	private ButtonComponent rankingButton;

	/// <summary> ツキチューンズボタン </summary>
	[SerializeField]
	[DisplayName("楽曲ショップボタン")]
	protected ButtonComponent tsukiTunesButton;

	/// <summary> カーニバルモード切り替えボタン </summary>
	[SerializeField]
	[DisplayName("カーニバル切り替えボタン")]
	private ButtonComponent switchCarnivalButton;
	#endregion // menu buttons

	#region // next
	/// <summary> 楽曲確定ボタン </summary>
	[SerializeField]
	[DisplayName("楽曲確定ボタン")]
	protected ButtonComponent playButton;

	/// <summary> ブースト表示 </summary>
	[SerializeField]
	[DisplayName("ブースト表示")]
	private LiveBoostView boostView;

	/// <summary> イベント切り替えボタン </summary>
	[SerializeField]
	[DisplayName("イベント切り替えボタン")]
	protected EventChangeButton eventChangeButton;
	#endregion // next

	#region // transition
	/// <summary>
	/// Moves the song list in and out; its completion callbacks finish the disappear step and the
	/// carnival-mode rebuild.
	/// </summary>
	[SerializeField]
	ObjectTransitioner openTransitioner;
	#endregion // transition

	#region // filter
	/// <summary> ソート&フィルターボタン </summary>
	[SerializeField]
	[DisplayName("ソート&フィルターボタン")]
	private ButtonComponent btnSortFilterButton;

	/// <summary> 昇順降順ボタン </summary>
	[SerializeField]
	[DisplayName("昇順降順ボタン")]
	private ButtonComponent btnOrderChangeButton;

	/// <summary> ソート表記 </summary>
	[SerializeField]
	[DisplayName("ソート表記")]
	private Text txtSort;

	/// <summary> 昇降順矢印 </summary>
	[SerializeField]
	[DisplayName("昇降順矢印")]
	private GameObject objAscDescArrow;
	#endregion // filter

	/// <summary>
	/// Enabled only for growth events, showing the item count for the event's id.
	/// </summary>
	[SerializeField]
	[DisplayName("イベント所持アイテム")]
	private EventGrowthItemView eventHaveItemView;

	#endregion // SerializeField
	//---------------------------------------------------------------

	/// <summary> ページ内で参照する再生可能な楽曲一覧。プレイヤーの所持しているカードではなく恒常楽曲も含んでいるので注意. </summary>
	protected List<MstLiveMusicData> playableMusicList = new List<MstLiveMusicData>();

	/// <summary>
	/// Songs of always-shown master lives for which the player has no playable live in normal mode;
	/// listed only outside events and only when dispUnOpend is set.
	/// </summary>
	protected List<MstLiveMusicData> unPlayableMusicList = new List<MstLiveMusicData>();
	/// <summary>
	/// Carnival-mode counterparts of the two lists above, filled by InitSetting in the same way.
	/// </summary>
	protected List<MstLiveMusicData> playableCarnivalMusicList = new List<MstLiveMusicData>();
	protected List<MstLiveMusicData> unPlayableCarnivalMusicList = new List<MstLiveMusicData>();

	/// <summary> サーバーから持ってきたライブデータのキャッシュ </summary>
	private List<UserLiveData> userLiveList = new List<UserLiveData>();

	/// <summary> 楽曲IDで紐づけたサーバーから持ってきたライブデータのキャッシュ ノーマルモード </summary>
	private Dictionary<int, List<UserLiveData>> uLiveListByMusicId = new Dictionary<int, List<UserLiveData>>();

	/// <summary> 楽曲IDで紐づけたサーバーから持ってきたライブデータのキャッシュ カーニバルモード </summary>
	private Dictionary<int, List<UserLiveData>> carnivalULiveListByMusicId = new Dictionary<int, List<UserLiveData>>();

	/// <summary> 楽曲IDで紐づけたサーバーから持ってきたライブデータのキャッシュ ランダム選出用. 各難易度でフィルター済み. ノーマルモード </summary>
	private Dictionary<int, Dictionary<AppDefine.LIVE_DIFFICULTY, UserLiveData>> uLiveDataByMusicId = new Dictionary<int, Dictionary<AppDefine.LIVE_DIFFICULTY, UserLiveData>>();

	/// <summary> 楽曲IDで紐づけたサーバーから持ってきたライブデータのキャッシュ ランダム選出用. 各難易度でフィルター済み. カーニバルモード </summary>
	private Dictionary<int, Dictionary<AppDefine.LIVE_DIFFICULTY, UserLiveData>> carnivalULiveDataByMusicId = new Dictionary<int, Dictionary<AppDefine.LIVE_DIFFICULTY, UserLiveData>>();

	/// <summary> 難易度キー別のライブリスト. フィルターが適用されたもの. </summary>
	private Dictionary<AppDefine.LIVE_DIFFICULTY, List<UserLiveData>> filteredUserLiveByDiffuclty = new Dictionary<AppDefine.LIVE_DIFFICULTY, List<UserLiveData>>();

	/// <summary> 楽曲選択状態か?（ミュージックインフォ表示時などfalse） </summary>
	private bool isMusicSelect = true;

	/// <summary>
	/// Starts at int.MinValue so the first settled frame in Update cannot match currentMusicId,
	/// which is 0 or a real id, and OnCenterChanged runs once.
	/// </summary>
	protected int preMusicId = int.MinValue;

	/// <summary>
	/// Current sort and filter settings: loaded from AppKvsManager.user outside events, reset to
	/// defaults for events, and replaced as a whole by FilterUpdate.
	/// </summary>
	private AppDefine.SortFilter.Music sortFilterStruct = new AppDefine.SortFilter.Music();

	/// <summary>
	/// Clears the saved song filter and the last played spot before the normal prep, so the
	/// tutorial list is unfiltered and InitSpot falls back to the argument or default spot.
	/// </summary>
	public void TutorialViewActionPrep()
	{
		AppKvsManager.user.ResetLiveMusicFilter();
		Cache.kvsLocal.lastPlayedSpot = null;
		ViewActionPrep();
	}
	public void TutorialViewActionInstantiate()
	{
		ViewActionInstantiate();
	}
	public void TutorialViewActionWillApper()
	{
		ViewActionWillApper();
		// The tutorial's designated song is preferred; if master data has none, the loop below
		// picks a playable song sharing a main group with one of the player's cards.
		this.firstDispMusic = Cache.mst.GetLiveMusicData(ContentsBehaviour<TutorialManager>.Instance.GetTutorialMusicId());
		if (this.firstDispMusic == null)
		{
			// The break leaves only the inner loop, so each card with a matching song overwrites
			// the pick and the last such card in the dictionary's iteration order decides.
			foreach (KeyValuePair<int, UserCardData> pair in Cache.user.card)
			{
				UserCardData card = pair.Value;
				MstCharaData charaData = Cache.mst.GetCharaData(card.mstCard.charactorId);
				if (charaData != null)
				{
					int mainGroupId = (int)charaData.mainGroupId;
					for (int musicIndex=0; musicIndex<playableMusicList.Count; musicIndex++)
					{
						MstLiveMusicData musicData = playableMusicList[musicIndex];
						if (musicData.charactorGroupId == mainGroupId)
						{
							this.firstDispMusic = musicData;
							break;
						}
					}
				}
			}
		}
		PlayTutorialStep();
	}
	public void TutorialViewActionDidApper()
	{
		ViewActionDidApper();
	}
	public void TutorialViewActionWillDisappear()
	{
		ViewActionWillDisappear();
	}
	private void PlayTutorialStep()
	{
		AppDebug.Log("NowTutorialStep="+TutorialManager.tutorialStep, "Develop");
		StartCoroutine(IPlayTutorialLiveMusicSelectText());
	}
	/// <summary>
	/// Guided sequence: white shadow, a half-second pause, a navigation message, an arrow on the
	/// centered song, a wait, removal of the cover, a second message, and finally an arrow on the
	/// play button.
	/// </summary>
	private IEnumerator IPlayTutorialLiveMusicSelectText()
	{
		ContentsBehaviour<TutorialManager>.Instance.ShowShadow(TutorialManager.SHADOW_TYPE.WHITE, null);
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 5001), new Vector2(0.35f, 0.50f)));
		ContentsBehaviour<TutorialManager>.Instance.ShowMarker(centerOn.centeredObject, TutorialManager.MARKER_TYPE.LEFT_ARROW, 130f, false, null, TutorialManager.SHADOW_TYPE.WHITE);
		float waitTime = 2.0f;
		// Counts down two seconds of frame time; a mouse press, checked after each yielded frame,
		// ends the wait early.
		while (0.0f < waitTime)
		{
			waitTime -= Time.deltaTime;
			yield return null;
			if (Input.GetMouseButtonDown(0))
			{
				break;
			}
		}
		ContentsBehaviour<TutorialManager>.Instance.HideCover(true);

		string modalMessage = AppTextData.GetText("Tutorial", 5011);
		yield return StartCoroutine(PlayTutorialNaviMessage(modalMessage, new Vector2(0.8f,0.4f)));

		GameObject copy;
		// ShowMarker returns an object whose child ButtonComponent is rebound to the tutorial
		// handler, so the tutorial step can be recorded before the regular play logic runs.
		copy = ContentsBehaviour<TutorialManager>.Instance.ShowMarker(playButton, TutorialManager.MARKER_TYPE.DOWNER_ARROW, 80f, true, null, TutorialManager.SHADOW_TYPE.WHITE);
		TutorialCreatePlayMusicButton(copy);
	}
	private void TutorialCreatePlayMusicButton(GameObject copy)
	{
		ButtonComponent playBtn = copy.transform.GetComponentInChildren<ButtonComponent>();
		playBtn.SetBtnInit(OnTutorialPlayMusicButton);
	}
	private void OnTutorialPlayMusicButton()
	{
		// At step 51 the step is reported done to TutorialManager with OnPushPlayMusic as its
		// completion callback; at any other step play proceeds immediately.
		if (TutorialManager.tutorialStep == 51) // step:51
		{
			ContentsBehaviour<TutorialManager>.Instance.RequestStepDone(51, OnPushPlayMusic);
		}
		else
		{
			OnPushPlayMusic();
		}
	}

	/// <summary>
	/// Returns every live of the song in the active mode, locked ones included, or null when the
	/// song has none in that mode, as for unopened always-shown songs and the random entry.
	/// </summary>
	protected List<UserLiveData> GetUserLiveList(int musicId)
	{
		if (isCarnivalMode)
		{
			return carnivalULiveListByMusicId.ContainsKey(musicId) ? carnivalULiveListByMusicId[musicId] : null;
		}
		return uLiveListByMusicId.ContainsKey(musicId) ? uLiveListByMusicId[musicId] : null;
	} 

	/// <summary> 現在表示している楽曲 </summary>
	protected int currentMusicId { get { return (selectedMusicDataView != null && selectedMusicDataView.mstMusicData != null) ? selectedMusicDataView.mstMusicData.musicId : 0; } }

	/// <summary> ランダムプレイ可能か </summary>
	protected bool playableRandomLive { get { return filteredUserLiveByDiffuclty.Count > 0; } }

	/// <summary> 昇順降順 </summary>
	private bool _isAscOrder;
	/// <summary>
	/// Setting it also rotates the order arrow 180 degrees when true. CreateDisplayMusicList sorts
	/// by increasing orderNo while this is false.
	/// </summary>
	private bool isAscOrder
	{
		get
		{
			return _isAscOrder;
		}
		set
		{
			if (objAscDescArrow != null)
			{
                objAscDescArrow.transform.rotation = (value) ? Quaternion.Euler(0f, 0f, 180f) : Quaternion.Euler(0f, 0f, 0f);
			}
			_isAscOrder = value;
		}
	}

	/// <summary> カーニバル切り替え途中か? </summary>
	private bool switchingCarnivalMode = false;

	/// <summary> カーニバルモードで表示するか? </summary>
	private bool isCarnivalMode = false;

	/// <summary> 最初に表示する楽曲 </summary>
	protected MstLiveMusicData firstDispMusic = null;

	/// <summary> このフレームでモーダルが開いているか </summary>
	private bool wasModalActive = false;

	/// <summary> 拡張した楽曲情報で表示しているライブのデータ </summary>
	private List<UserLiveData> selectUserLiveList;

	/// <summary> 選択している楽曲のUserLiveData </summary>
	protected UserLiveData liveData = null;

	/// <summary> 選択しているマップスポット </summary>
	protected MstMapSpotData spotData = null;

	/// <summary> 選択している難易度 </summary>
	protected AppDefine.LIVE_DIFFICULTY selectedDifficulty = AppDefine.LIVE_DIFFICULTY.EASY;

	/// <summary> 選択してる楽曲の DataView </summary>
	protected MusicDataView selectedMusicDataView;

	/// <summary> ランダムが選択されているか </summary>
	private bool isSelectedRandom = false;

	/// <summary>
	/// Last centered object seen by Update; compared together with preMusicId, so a change is
	/// detected even when the same object now shows a different song.
	/// </summary>
	protected GameObject preCenter = null;

	/// <summary>
	/// Derived from eventType, which ViewActionPrep sets from eventData on every prep; true on the
	/// normal song list.
	/// </summary>
	protected bool isNotEvent
	{
		get
		{
			return(eventType == AppDefine.EVENT_TYPE.NONE);
		}
	}

	/// <summary>
	/// Looked up on every access rather than cached; most callers check it for null before use.
	/// </summary>
	protected LivePageController livePageCtrl
	{
		get
		{
			return Syrobex.PageManager.GetCurrentPage<LivePageController>();
		}
	}

	private bool _ispushnext = false;
	/// <summary>
	/// Setting it also toggles whether the difficulty group display accepts selection, so
	/// difficulty buttons freeze once a transition starts; Update stops reacting to modal changes
	/// while it is set.
	/// </summary>
	protected bool isPushedNext
	{
		get
		{
			return _ispushnext;
		}
		set
		{
			_ispushnext = value;
			if (liveGroupDisplayer != null)
			{
				liveGroupDisplayer.isSelectable = (!_ispushnext);
			}
		}
	}

	/// <summary>
	/// Compares the selected live's song with the song view under the centered object, so play,
	/// ranking and mission reject a difficulty selection left from another song; with no song view
	/// found it counts as a match.
	/// </summary>
	private bool isMatchMusic
	{
		get
		{
			var selectedLive = GetSelectingUserLiveData();
			var view = this.centerOn.centeredObject.transform.FindInChild<MusicDataView>();
			if (view != null && view.mstMusicData.musicId != selectedLive.mstLive.musicId)
			{
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Switch button back to the normal list, built only on item-consuming event lists;
	/// InitEventObjects destroys and recreates it each time.
	/// </summary>
	protected EventChangeButton normalMusicChangeButton;

	/// <summary>
	/// Event id to reward info from the last live/list/top response; only rewarded entries are
	/// stored, so a missing key means the top button gets no reward flag.
	/// </summary>
	Dictionary<int, EventInfoData> eventRewardInfo;

	//------------------- event関連変数 --------------
	protected AppDefine.EVENT_TYPE eventType = AppDefine.EVENT_TYPE.NONE;
	protected MstEventData eventData = null;
	/// <summary>
	/// On the normal list, the last started item-consuming event found by InitEventObjects; play
	/// and boost handling pass it to the AP and boost checks.
	/// </summary>
	MstEventData activeLiveItemEventData = null;

	protected int eventStageNo = 0;
	/// <summary>
	/// Set from the chosen live's isNew when play is pressed; makes ViewActionPrep reload filters
	/// and server data on return instead of reusing the cached lists.
	/// </summary>
	protected bool playedNewMusic = false;

	protected Dictionary<int, EventTopButton> eventTopButtonDict = new Dictionary<int, EventTopButton>();

	protected Dictionary<int, EventChangeButton> eventTopChangeButtonDict = new Dictionary<int, EventChangeButton>();
	//-----------------------------------------------

	protected List<MstEventData> activeEventList = new List<MstEventData>();

	/// <summary>
	/// Binds each menu button once; the handlers read the mode and event state at press time, so
	/// nothing is rebound when these change.
	/// </summary>
	protected void Awake()
	{
		playButton.SetBtnInit(OnPushPlayMusic);
		missionButton.SetBtnInit(OnMissionButton);
		musicInfoButton.SetBtnInit(OnMusicInfoButton);
		rankingButton.SetBtnInit(OnRankingButton);
		switchCarnivalButton.SetBtnInit(OnSwitchCarnivalButton);
		if (null != boostView)
		{
			boostView.SetAction(OnPushBoostButton);
		}
		tsukiTunesButton.SetBtnInit(OnPushTsukiTunesButton);
		btnSortFilterButton.SetBtnInit(OnSortFilterButton);
		btnOrderChangeButton.SetBtnInit(OnAscOrderButton);
	}

	protected override void Update()
	{
		base.Update();
		// モーダル表示時にスクロールを無効にする
		if (scrollRect != null && !isPushedNext)
		{
			// Scrolling is toggled only on the frame the modal state flips, so other code that
			// disables scrolling is not overridden every frame.
			var nowActive = ModalMonoManager.IsExist;
			if (nowActive != wasModalActive)
			{
				SetScrollRectActive(!nowActive);
				wasModalActive = nowActive;
			}
		}
		// A pending firstDispMusic is consumed once: the list is asked to center on it, and the
		// resulting center change is handled on a later settled frame through the else branch.
		if (!centerOn.isMoving)
		{
			if (firstDispMusic != null)
			{
				CenterOnLoopComponent(firstDispMusic);
				firstDispMusic = null;
			}
			else if (this.preCenter != this.centerOn.centeredObject || this.preMusicId != this.currentMusicId)
			{
				OnCenterChanged(centerOn.centeredObject);
				this.preCenter = this.centerOn.centeredObject;
				this.preMusicId = this.currentMusicId;
			}
		}
	}

	protected override void ViewActionPrep()
	{
		isPushedNext = false;

		isMusicSelect = true;
		switchingCarnivalMode = false;

		// Event data is read from page arguments only on first display; a return visit keeps the
		// chosen event. Without an argument the MusicInterface's event is used unless it is a
		// SUGOROKU_EVENT, and the interface is reset afterwards.
		if (this.eventData == null || !displayed)
		{
			this.eventData = this.GetArgument<MstEventData>();
			if (this.eventData == null && MusicInterface.Instance != null)
			{
				this.eventData = MusicInterface.Instance.eventData;
				if (this.eventData != null && this.eventData.eventType == AppDefine.EVENT_TYPE.SUGOROKU_EVENT)
				{
					this.eventData = null;
				}
				MusicInterface.ResetMusicInterface();
			}
		}
		this.eventType = AppDefine.EVENT_TYPE.NONE;
		if (this.eventData != null)
		{
			this.eventType = this.eventData.eventType;
		}
		
		// The spot is resolved before any request because InitSpot reads eventData and
		// AddPreloadResource uses the spot's background image.
		InitSpot();

		// First display, or a return after playing a new live, reloads filters and server data
		// with centering disabled; otherwise cached lists are reused and the view goes straight to
		// ViewPreped.
		if (!displayed || playedNewMusic)
		{
			LoadKvsFilterData();
			centerOn.Disable();
			InitRequest();
		}
		else
		{
			ViewPreped();
		}
	}

	protected override void AddPreloadResource(ref ResourceDownLoad preDownloader)
	{
		preDownloader.AddUseCardImage(false);

		if(spotData != null)
		{
			preDownloader.AddImage(spotData.MusicBGImageResource, false, true , Cache.CACHE_TYPE.PANEL);
		}

		// Outside the tutorial, short BGM for every playable normal song, the random entry's bank
		// and all normal music data are queued; in the tutorial only the tutorial song's short BGM
		// is.
		if (!TutorialManager.isTutorial)
		{
			foreach(MstLiveMusicData mst in this.playableMusicList)
			{
				if (mst != null)
				{
					preDownloader.AddAcb(string.Format("bgm/{0}.acb", mst.shortMp3FileName), AppCriAtom.BIND_TYPE.TEMP, false);
				}
			}
			preDownloader.AddAcb(string.Format("bgm/{0}.acb", "short_music_random"), AppCriAtom.BIND_TYPE.TEMP, false);
			preDownloader.AddAllNormalMusicData(true);
		}
		else
		{
			var tutorialMus = Cache.mst.GetLiveMusicData(ContentsBehaviour<TutorialManager>.Instance.GetTutorialMusicId());
			if (tutorialMus != null)
			{
				preDownloader.AddAcb(string.Format("bgm/{0}.acb", tutorialMus.shortMp3FileName), AppCriAtom.BIND_TYPE.TEMP, false);
			}
		}

		// SE追加
		for (int i = 0; i < Cache.mst.liveSeCount; i++)
		{
			string acbPath = string.Format(DEFINE_FILE.FORMAT.CRI_LIVE_SE_ACB_PATH, DEFINE_FILE.MUSIC.GetLiveSeFileName(i));
			preDownloader.AddAcb(acbPath, AppCriAtom.BIND_TYPE.NONE, false);
		}
	}

	/// <summary>
	/// On first display the scroll is built; on a return the existing scroll is kept and only the
	/// stage info is refreshed. Event objects are rebuilt in both cases.
	/// </summary>
	protected override void ViewActionInstantiate()
	{
		// 戻り時は更新しない
		if (!displayed)
		{
			// スクロール欄作成
			MakeScrollMusicView();
		}
		else
		{
			AnimUpdateStageInfo();
		}

		InitEventObjects();

		base.ViewActionInstantiate();
	}

	protected override void ViewActionWillApper()
	{
		if (livePageCtrl != null)
		{
			livePageCtrl.SetSpotInfo(spotData);
		}

		centerOn.gameObject.SetActive(true);

		if (livePageCtrl != null)
		{
			livePageCtrl.InitBGM();
			livePageCtrl.SetAnimState(LivePageController.ANIM_PARAM.MUSIC_SELECT);
			livePageCtrl.DispChangeLiveInfo();
		}

		if (openTransitioner != null)
		{
			openTransitioner.SetMoveActive();
		}

		base.ViewActionWillApper();

		bgmId = 99999;

		if (eventButtonParent != null)
		{
			eventButtonParent.gameObject.SetActive(!TutorialManager.isTutorial);
		}

		// Re-enables scrolling and re-centers on the current item after the disable done when play
		// was last pressed.
		SetScrollRectActive(true);
	}

	protected override void ViewActionWillDisappear()
	{
		// With a transitioner, ViewDidDisappear runs only when its closing motion ends; without
		// one it runs at once.
		if(openTransitioner != null)
		{
			// 終了も待つ
			openTransitioner.SetMoveUnActive(ViewDidDisappear);
		}
		else
		{
			// コールバック無しの場合はここで終了する
			ViewDidDisappear();
		}

		if (musicChangeAnimator != null)
		{
			musicChangeAnimator.SetBool("isActive", false);
		}
	}

	/// <summary> 初回通信 </summary>
	protected void InitRequest()
	{
		if (isNotEvent)
		{
			RequestApiAccess("live/list/top", null, SuccessLiveTop);
		}
		else
		{
			// イベント楽曲選択時はイベント情報取得用の event_id を送る
			Dictionary<object, object> param = new Dictionary<object, object>();
			// Event lists send event_id so the response covers that event; growth events also send
			// the selected stage number when the user has growth data for the event.
			param.Add("event_id", eventData.eventId);
			if (eventType == AppDefine.EVENT_TYPE.GROWTH_EVENT)
			{
				UserEventGrowthData egUserData = Cache.user.GetEventGrowthData(eventData.eventId);
				if (egUserData != null)
				{
					param.Add("stage_no", egUserData.selectStageNo);
				}
			}
			RequestApiAccess("live/list/top", param, SuccessLiveTop);
		}
	}

	/// <summary> スポット初期化 </summary>
	protected void InitSpot()
	{
		// 引数にあるスポット
		spotData = this.GetArgument<MstMapSpotData>();

		// 外部から直リンクで来たらランダムにはしない
		MstMapSpotData selectedLastSpot = Cache.kvsLocal.lastPlayedSpot;
		// A saved last-played spot overrides the page argument unless it is the random spot.
		if (selectedLastSpot != null && selectedLastSpot.isRandom == false)
		{
			spotData = selectedLastSpot;
		}

		//ランダムスタジアム又は表示不能なスポットが選択されていたらスポットを切り替え
		if (spotData != null && spotData.isDisplayableArea == false)
		{
			// Non-displayable spots are dropped here and replaced by the default live spot below.
			spotData = null;
		}

		if (spotData == null)
		{
			spotData = AppUtility.GetDefaultLiveSpotData();
		}

		//イベントの場合はステージからスポットを取得
		if(eventData != null)
		{
			//グランドラリーはステージから直接スポットを取得
			if (eventData.eventType == AppDefine.EVENT_TYPE.GROWTH_EVENT)
			{
				// Growth events take the spot of the user's selected stage; without growth data
				// the earlier choice stays.
				UserEventGrowthData egUserData = Cache.user.GetEventGrowthData(eventData.eventId);
				if (egUserData != null)
				{
					spotData = Cache.mst.GetSpot(egUserData.selectStageData.spotId);
				}
			}
			else
			{
				// Other events use their registered event spot when master data contains it,
				// otherwise the first spot in the spot dictionary's iteration order.
				MstEventSpot eventSpot = Cache.mst.GetEventSpotOne(eventData.eventId);
				if (eventSpot != null && Cache.mst.spotData.ContainsKey(eventSpot.mapSpotId))
				{
					spotData = Cache.mst.GetSpot(eventSpot.mapSpotId);
				}
				else
				{
					//取得に失敗したらとりあえず最初のスポット
					foreach (MstMapSpotData spot in Cache.mst.spotData.Values)
					{
						spotData = spot;
						break;
					}
				}
			}
		}
	}

	protected void InitEventObjects()
	{
		//ブースト表示への初期値設定
		if (null != boostView)
		{
			// Boost, switch and item views all start reset and hidden, and old switch buttons are
			// destroyed, so a return visit does not duplicate them; the branches below re-enable
			// what the current context needs.
			boostView.InitSetting(1);
			boostView.Disable();
		}

		if (null != eventChangeButton)
		{
			eventChangeButton.Disable();
		}

		if(null != eventHaveItemView)
		{
			eventHaveItemView.Disable();
		}

		if (eventTopChangeButtonDict.Count > 0)
		{
			foreach(EventChangeButton btnObj in eventTopChangeButtonDict.Values)
			{
				if(btnObj != null)
				{
					UnityEngine.Object.Destroy(btnObj.gameObject);
				}
			}
			eventTopChangeButtonDict.Clear();
		}

		if(normalMusicChangeButton != null)
		{
			UnityEngine.Object.Destroy(normalMusicChangeButton.gameObject);
			normalMusicChangeButton = null;
		}

		// The tutorial gets no event buttons or boosts.
		if (TutorialManager.isTutorial)
		{
			return;
		}

		//----------------------- イベントボタン・演出ボタン ------------------
		//開催中のイベントボタンを表示させる
		this.activeEventList = Cache.mst.GetActiveEventList(AppDefine.EVENT_TYPE.NONE);
		if (isNotEvent)
		{
			//状態がSTARTしているものを一番上に持ってくる
			this.activeEventList.Sort((a, b) => 
			{
				// Orders by state value first and breaks ties by increasing orderNo; only START
				// events get buttons below.
				return a.state != b.state ? (int)a.state - (int)b.state : a.orderNo - b.orderNo;
			});
			foreach (MstEventData data in activeEventList)
			{
				//START中のみ生成
				if (AppDefine.EVENT_STATUS.START == data.state)
				{
					//演出付きイベント
					if (data.isLiveConsumeEventItem)
					{
						AppDebug.Log(data.eventId+":"+data.isEventLiveActive, "Develop");
						//演出付きイベント　演出ボタンの生成
						PrefabBehaviour.Load<EventChangeButton>("Prefabs/Event/Parts/EventChangeButton", eventChangeButtonParent, (btnObj) =>
						{
							// The prefab loads asynchronously, so the button enters
							// eventTopChangeButtonDict, keyed by eventId, only inside this
							// callback.
							btnObj.InitData(OnEventMusicSelectChangeButton, data);
							this.eventTopChangeButtonDict.Add(data.eventId, btnObj);
							btnObj.ViewWillApper();
						});

						//演出付きイベント　演出ボタン生成時にブースト表示初期化
						if (null != boostView)
						{
							//enableになったときにブースト表示の再設定をしているので初期状態に戻るはず
							boostView.InitSetting(Cache.kvsLocal.LiveApBoost);
							boostView.Enable();
						}

						// Remembered for OnPushPlayMusic and OnPushBoostButton; with several such
						// events the last one in sorted order is kept.
						activeLiveItemEventData = data;
					}
					else
					{
						//楽曲選択>スポット選択へ渡されるEventは表示は演出付きイベント．ノーマル楽曲がEventDataになっており
						//それを参照して演出付きイベントはEventDataになっているので見せないイベント（スポット選択）には
						//選べない状態になって演出付きイベントの表示は出ない．新たに参照できるようにするならば
						//ここの処理での楽曲選択の演出付きイベントを生成させる処理が必要と思われる
						InitEventButton(data, eventChangeButtonParent);
					}
				}
			}
		}
		
		
		if (eventData != null)
		{
			// On an event list the event's own top button goes under eventButtonParent, and an
			// item-consuming event also gets a switch button back to the normal list.
			InitEventButton(eventData, eventButtonParent);

			//演出
			if (eventData.isLiveConsumeEventItem)
			{
				//演出付きイベント
				PrefabBehaviour.Load<EventChangeButton>("Prefabs/Event/Parts/EventChangeButton", eventChangeButtonParent, (btnObj)=>
				{
					btnObj.InitData(OnMusicSelectChangeButton);
					this.normalMusicChangeButton = btnObj;
					btnObj.ViewWillApper();
				});

				//演出付きイベント　演出ボタン生成時にブースト表示初期化
				if (null != boostView)
				{
					boostView.InitSetting(Cache.kvsLocal.LiveEventItemBoost, eventData);
					boostView.Enable();
				}
				// Pushes the current item boost into the page's needed-item display as well as the
				// boost view.
				SetEventBoostData(Cache.kvsLocal.LiveEventItemBoost);
			}
			else if(eventData.isUseApBoost)
			{
				//演出なし通常イベント
				if (null != boostView)
				{
					boostView.InitSetting(Cache.kvsLocal.LiveApBoost);
					boostView.Enable();
				}
			}

			//ステージガチャ用イベントアイテム所持数
			if (eventType == AppDefine.EVENT_TYPE.GROWTH_EVENT)
			{
				if(eventHaveItemView != null)
				{
					eventHaveItemView.Enable();
					eventHaveItemView.SetData(eventData.eventId);
				}

				if(livePageCtrl != null)
				{
					// Growth events refresh the page's item display for the current selection and
					// spot.
					livePageCtrl.UpdateItem(GetSelectingUserLiveData(), spotData);
				}
			}
		}
	}
	
	/// <summary>
	/// Creates a top button only for events with no entry in eventTopButtonDict yet; the reward
	/// flag comes from eventRewardInfo and defaults to false.
	/// </summary>
	private void InitEventButton(MstEventData data, Transform parentTransfom)
	{
		//表示されていない or new付きで上書き
		if (!eventTopButtonDict.ContainsKey(data.eventId))
		{
			bool isEventReward = false;
			if(eventRewardInfo != null && eventRewardInfo.ContainsKey(data.eventId))
			{
				isEventReward = eventRewardInfo[data.eventId].isReward;
			}

			PrefabBehaviour.Load<EventTopButton>("Prefabs/Event/Parts/EventTopButton", parentTransfom, (btnObj) =>
			{
				btnObj.InitData(data, isEventReward, EventTopOpen);
				this.eventTopButtonDict.Add(data.eventId, btnObj);
				btnObj.ViewWillApper();
			});
		}
	}

	//-----------------------------------------------

	/// <summary>
	/// フィルターに一致するかを返す.
	/// </summary>
	protected bool CheckMusicFilter(MstLiveMusicData mMusic, Dictionary<AppDefine.LIVE_DIFFICULTY, UserLiveData> userLiveData)
	{
		// This overload also weighs the song's per-difficulty live data and the mode, for songs
		// the player has; the single-argument overload checks only master data and serves unopened
		// songs.
		return SortFilterActionData.CheckMusicFilter(mMusic, userLiveData, isCarnivalMode, this.sortFilterStruct);
	}

	protected bool CheckMusicFilter(MstLiveMusicData mMusic)
	{
		return SortFilterActionData.CheckMusicFilter(mMusic, this.sortFilterStruct);
	}

	/// <summary>
	/// 表示させる楽曲リストを作る. 保持しているユーザーライブ情報のリストを渡してそれに対応するものをリストに入れて返す. ランダム選出用の項目も入れて返す
	/// </summary>
	protected List<MstLiveMusicData> CreateDisplayMusicList(List<UserLiveData> userliveList)
	{
		List<MstLiveMusicData> outputList = new List<MstLiveMusicData>();
		
		if (null != userliveList)
		{
			// Keeps lives of the active mode that are not UNPLAYABLE, de-duplicated by song, so a
			// song with three playable difficulties appears once.
			foreach(UserLiveData userLive in userliveList)
			{
				//枠が一致し、ロックされていないもの
				if(userLive.mstLive.isCarnivalMode == isCarnivalMode && userLive.status != AppDefine.LIVE_PLAY_STATE.UNPLAYABLE)
				{
					MstLiveMusicData mst = userLive.mstLive.music;
					if (mst != null && outputList.Contains(mst) == false)
					{
						outputList.Add(mst);
					}
				}
			}
			//楽曲のオーダー順でソート
			outputList.Sort((MstLiveMusicData x, MstLiveMusicData y) => {
				// With isAscOrder false, orderNo 3,1,2 becomes 1,2,3; with it true the result is
				// 3,2,1.
				if (this.isAscOrder == false)
				{
					return x.orderNo - y.orderNo;
				}
				else
				{
					return -x.orderNo + y.orderNo;
				}
			});
		}


		// Unopened songs come after all playable ones, each part sorted on its own, and only those
		// passing the master-data filter; the shared unplayable list is sorted in place.
		if (sortFilterStruct.dispUnOpend)
		{
			List<MstLiveMusicData> unPlayMusicList = isCarnivalMode ? unPlayableCarnivalMusicList : unPlayableMusicList;

			unPlayMusicList.Sort((MstLiveMusicData x, MstLiveMusicData y) => {
				if (this.isAscOrder == false)
				{
					return x.orderNo - y.orderNo;
				}
				else
				{
					return -x.orderNo + y.orderNo;
				}
			});

			foreach (MstLiveMusicData unPlayData in unPlayMusicList)
			{
				if (CheckMusicFilter(unPlayData))
				{
					outputList.Add(unPlayData);
				}
			}
		}
		
		// The random entry is appended last and only outside events; MakeScrollMusicView treats a
		// list holding only this entry as empty.
		if (isNotEvent)
		{
			outputList.Add(MstLiveMusicData.GetRandomMusicData());
		}
		return outputList;
	}

	/// <summary>
	/// 表示するモノがない場合
	/// </summary>
	protected void DisplayNoMusicData()
	{
		if (playButton != null)
		{
			playButton.State = false;
		}
		SetMenuButton(false);

		// Only the normal list offers a reset: closing the message clears saved filters, reloads
		// them and rebuilds the scroll. On event lists the disabled buttons are the only response.
		if (isNotEvent)
		{
			string mes = AppTextData.GetText("Live", 1521);
			// Falls back to a built-in message when the text table has no entry.
			if (string.IsNullOrEmpty(mes))
			{
				mes = "表示可能な楽曲がありません。フィルタを解除します。";
			}

			ModalMonoManager.OpenMessageModal(string.Empty, mes, BTN_TYPE.DONE, new BtnOption("閉じる", 1, () =>
			{
				AppKvsManager.user.ResetLiveMusicFilter();
				LoadKvsFilterData();
				MakeScrollMusicView();
			}));

		}

	}

	/// <summary>
	/// ライブ情報を選択した際の情報表示
	/// </summary>
	protected void OnSelectLive(UserLiveData userLive)
	{
		// Called by the difficulty group display. A live enables play and the menu buttons and
		// records its difficulty (only when the live page exists); null disables them.
		if (userLive != null)
		{
			if (playButton != null)
			{
				playButton.State = true;
			}

			if (livePageCtrl != null)
			{
				this.selectedDifficulty = userLive.mstLive.difficulty;
				livePageCtrl.SetLiveInfo(userLive, this.eventData);
			}

			SetMenuButton(true);
			// 出番都合、ここで呼ぶ
			livePageCtrl.UpdateItem(userLive, spotData);
		}
		else
		{
			if (playButton != null)
			{
				playButton.State = false;
			}

			SetMenuButton(false);
		}
	}

	/// <summary>
	/// ライブ情報を選択した際の情報表示
	/// </summary>
	protected void OnRandomSelectLive(AppDefine.LIVE_DIFFICULTY difficulty)
	{
		if (livePageCtrl != null)
		{
			this.selectedDifficulty = difficulty;
			livePageCtrl.SetRandomLiveInfo(difficulty, this.eventData, isCarnivalMode);
		}

		if (playButton != null)
		{
			// Play is allowed only when the filter left at least one live in some difficulty; the
			// menu stays off because no single live is selected.
			playButton.State = playableRandomLive;
		}

		SetMenuButton(false);
	}

	/// <summary>
	/// 選択中のライブ情報を取得する
	/// </summary>
	/// <returns>現在選択されているUserLiveData。なければnull。</returns>
	public UserLiveData GetSelectingUserLiveData()
	{
		// 見つけられない場合は null を返す
		if (liveGroupDisplayer == null || liveGroupDisplayer.selectLiveDataView == null)
		{
			return null;
		}

		return liveGroupDisplayer.selectLiveDataView.userLiveData;
	}

	/// <summary>
	/// ランダム選曲モードで抽出された難易度別のリストから難易度別に設定されたライブ情報を取り出す
	/// </summary>
	/// <param name="difficulty">カテゴリ</param>
	/// <returns>取り出したライブ情報</returns>
	protected UserLiveData GetRandomUserLive(AppDefine.LIVE_DIFFICULTY difficulty)
	{
		// Draws from the filtered lives of that difficulty, so the random pick honours the current
		// filter and mode; null when the filter left none.
		if (filteredUserLiveByDiffuclty.ContainsKey(difficulty))
		{
			return SystemUtility.GetRandomValueFromArray(filteredUserLiveByDiffuclty[difficulty]);
		}

		return null;
	}

	protected void InitSetting(AppData data)
	{
		// Rebuilds every cache from the live/list/top response; isCarnivalMode is not reset here,
		// so an earlier carnival choice survives unless the data below forces it.
		AppData actionData = data["action"];

		//一旦クリア
		userLiveList.Clear();
		playableMusicList.Clear();
		playableCarnivalMusicList.Clear();
		uLiveListByMusicId.Clear();
		carnivalULiveListByMusicId.Clear();
		uLiveDataByMusicId.Clear();
		carnivalULiveDataByMusicId.Clear();

		// Starts true and is ANDed with each live's mode; it also stays true for a response with
		// no lives, which turns carnival mode on.
		bool allCarnival = true;

		List<MstLiveData> liveDataList = new List<MstLiveData>();

		// 受け取ったember内容からユーザライブデータをキャッシュする
		if (actionData.ContainsKey("live"))
		{
			foreach (AppData liveDataAppData in actionData["live"].getArray)
			{
				UserLiveData userliveData = new UserLiveData(liveDataAppData);
				// Entries without master live data are skipped entirely and appear in no list.
				if (userliveData.mstLive != null)
				{
					liveDataList.Add(userliveData.mstLive);

					userLiveList.Add(userliveData);

					// プレイヤーの所持しているライブデータ（=カードまたは恒常楽曲）から生成した再生可能な楽曲リストを作る
					if(userliveData.status != AppDefine.LIVE_PLAY_STATE.UNPLAYABLE)
					{
						// A playable song enters its mode's list once, while the per-song lists
						// below keep every live, locked ones included.
						if (userliveData.mstLive.isCarnivalMode)
						{
							if (playableCarnivalMusicList.Contains(userliveData.mstLive.music) == false)
							{
								playableCarnivalMusicList.Add(userliveData.mstLive.music);
							}
						}
						else
						{
							if (playableMusicList.Contains(userliveData.mstLive.music) == false)
							{
								playableMusicList.Add(userliveData.mstLive.music);
							}
						}
					}


					int musicId = userliveData.mstLive.musicId;

					if(userliveData.mstLive.isCarnivalMode)
					{
						// 楽曲ごとにまとめておく
						if(!carnivalULiveListByMusicId.ContainsKey(musicId))
						{
							carnivalULiveListByMusicId.Add(musicId, new List<UserLiveData>());
						}
						carnivalULiveListByMusicId[musicId].Add(userliveData);

						// ランダムで選んでいく時用、ここでもまとめておく
						if(!carnivalULiveDataByMusicId.ContainsKey(musicId))
						{
							carnivalULiveDataByMusicId.Add(musicId, new Dictionary<AppDefine.LIVE_DIFFICULTY, UserLiveData>());
						}

						// The per-difficulty map holds one live per difficulty; a later live with
						// the same difficulty replaces the earlier one.
						if(carnivalULiveDataByMusicId[musicId].ContainsKey(userliveData.mstLive.difficulty))
						{
							carnivalULiveDataByMusicId[musicId][userliveData.mstLive.difficulty] = userliveData;
						}
						else
						{
							carnivalULiveDataByMusicId[musicId].Add(userliveData.mstLive.difficulty, userliveData);
						}
					}
					else
					{
						// 楽曲ごとにまとめておく
						if(!uLiveListByMusicId.ContainsKey(musicId))
						{
							uLiveListByMusicId.Add(musicId, new List<UserLiveData>());
						}
						uLiveListByMusicId[musicId].Add(userliveData);

						// ランダムで選んでいく時用、ここでもまとめておく
						if(!uLiveDataByMusicId.ContainsKey(musicId))
						{
							uLiveDataByMusicId.Add(musicId, new Dictionary<AppDefine.LIVE_DIFFICULTY, UserLiveData>());
						}

						if(uLiveDataByMusicId[musicId].ContainsKey(userliveData.mstLive.difficulty))
						{
							uLiveDataByMusicId[musicId][userliveData.mstLive.difficulty] = userliveData;
						}
						else
						{
							uLiveDataByMusicId[musicId].Add(userliveData.mstLive.difficulty, userliveData);
						}
					}

					allCarnival &= userliveData.mstLive.isCarnivalMode;
				}
			}
		}
		if (allCarnival)
		{
			this.isCarnivalMode = true;
		}


		unPlayableMusicList.Clear();
		unPlayableCarnivalMusicList.Clear();
		// Outside events, songs of always-shown master lives become unplayable entries when the
		// player has no playable live of that song in that mode.
		if (isNotEvent)
		{
			// プレイヤーの所持していないが出しておく楽曲（恒常楽曲など）
			foreach (MstLiveData mst in Cache.mst.live.Values)
			{
				// 出して置く楽曲じゃない場合は飛ばす
				if (!mst.isShowAlways)
				{
					continue;
				}

				MstLiveMusicData music = mst.music;
				if (mst.isCarnivalMode)
				{
					if (music != null && playableCarnivalMusicList.Contains(music) == false && unPlayableCarnivalMusicList.Contains(music) == false)
					{
						unPlayableCarnivalMusicList.Add(music);
					}
				}
				else
				{
					if (music != null && playableMusicList.Contains(music) == false && unPlayableMusicList.Contains(music) == false)
					{
						unPlayableMusicList.Add(music);
					}
				}
			}
		}

		// && binds tighter than ||, so the switch hides when there are no playable normal songs,
		// or no carnival songs of either kind; 5 normal and 0 carnival songs hide it.
		if (this.playableMusicList.Count == 0 || this.playableCarnivalMusicList.Count == 0 && this.unPlayableCarnivalMusicList.Count == 0)
		{
			//モードが片方しかありえないならボタンを消す
			this.switchCarnivalButton.SafeActive(false);
		}
		else
		{
			this.switchCarnivalButton.SafeActive(true);
		}

		// The payload may be one object or an array; either way only rewarded entries are kept.
		this.eventRewardInfo = new Dictionary<int, EventInfoData>();
		if (actionData.ContainsKey("event_info"))
		{
			AppData evInfoData = actionData["event_info"];
			EventInfoData evData = null;
			if (evInfoData.isArray)
			{
				foreach (AppData childData in evInfoData.getArray)
				{
					evData = new EventInfoData(childData);
					if(evData.isReward)
					{
						eventRewardInfo.Add(evData.id, evData);
					}
				}
			}
			else
			{
				evData = new EventInfoData(evInfoData);
				if (evData.isReward)
				{
					eventRewardInfo.Add(evData.id, evData);
				}
			}
		}


		Cache.user.UpdateUserEventData(actionData);


		if (actionData.ContainsKey("event_item"))
		{
			Cache.user.UpdateEventItem(actionData["event_item"]);
		}

		// Event lists disable the song shop and sort/filter buttons; ranking and mission follow
		// the event's display flags.
		if(eventData != null)
		{
			//ツキチューンズボタン，複数ブースト表示なし
			tsukiTunesButton.Disable();
			//ソート&フィルター 一つ目のイベントしか機能させない
			btnSortFilterButton.Disable();

			if (eventData.isDisplayLiveRanking == false)
			{
				//ランキングボタン
				rankingButton.Disable();
			}
			if (eventData.isDisplayLiveMission == false)
			{
				//ミッションボタン
				missionButton.Disable();
			}

			// Raising a play count of 0 to 1 keeps missions from being blocked by lives that have
			// never been played. This applies to lives in the cached list, including locked ones.
			if (eventType == AppDefine.EVENT_TYPE.GROWTH_EVENT || eventData.isDisplayLiveMission == false)
			{
				//グランドラリーは条件無視 ミッションが表示されていない場合彩画？などでのクリアしていない条件のミッションがあり
				//その分の結果が見えずミッションが達成できなくてステージが進めないとなることを防ぐ
				foreach (UserLiveData user in userLiveList)
				{
					//プレイ回数は必要なので解放されていない分も含めて0の場合は1にする
					if (user.playCount == 0)
					{
						user.playCount = 1;
					}
				}
			}

		}

		UpdateUserInfo();

		// First-shown song, each source overriding the one before: a live argument (which also
		// sets the difficulty), a song argument, a banner's music_id, then the last selected song
		// and difficulty.
		firstDispMusic = null;
		// 楽曲と難易度
		MstLiveData mstLiveData = this.GetArgument<MstLiveData>();
		if (mstLiveData != null)
		{
			firstDispMusic = mstLiveData.music;
			this.selectedDifficulty = mstLiveData.difficulty;
		}

		//楽曲
		MstLiveMusicData musicData = this.GetArgument<MstLiveMusicData>();
		if (musicData != null)
		{
			firstDispMusic = musicData;
		}

		// 引数のバナー情報から楽曲情報を持ってくる
		BannerData bannerData = this.GetArgument<BannerData>();
		if (bannerData != null && bannerData.transition_param.ContainsKey("music_id"))
		{
			int musicId = (int)bannerData.transition_param["music_id"];
			firstDispMusic = Cache.mst.GetLiveMusicData(musicId);
		}

		if (firstDispMusic == null)
		{
			// 前回選択した楽曲にしておく
			firstDispMusic = Cache.user.lastSelectedMusic;
			this.selectedDifficulty = Cache.user.lastSelectedDifficulty;
		}

		// A carnival difficulty (C_HARD or C_EXPERT) switches to carnival mode when carnival songs
		// are playable.
		if(firstDispMusic != null)
		{
			//途中で戻ってきた場合はモード継続，直接アクセスの場合はカーニバルモード優先で表示
			if(this.selectedDifficulty == AppDefine.LIVE_DIFFICULTY.C_HARD || this.selectedDifficulty == AppDefine.LIVE_DIFFICULTY.C_EXPERT)
			{
				if(this.playableCarnivalMusicList.Count > 0)
				{
					this.isCarnivalMode = true;
				}
			}
		}

		//カーニバルモードに関してのオブジェクトを表示
		DisplayCarnivalObject(this.isCarnivalMode);
	}

	/// <summary>
	/// フィルターを通して一致するモノのみを返す
	/// </summary>
	protected virtual List<UserLiveData> GetFilteredUserLiveList()
	{
		// Clears and refills filteredUserLiveByDiffuclty as a side effect, so even a trial call
		// changes what random play uses. The per-song maps are indexed directly; InitSetting
		// registers every cached live's song in them.
		this.filteredUserLiveByDiffuclty.Clear();

		List<UserLiveData> output = new List<UserLiveData>();
		foreach (UserLiveData liveData in userLiveList)
		{
			if(liveData.mstLive.isCarnivalMode == this.isCarnivalMode)
			{
				MstLiveMusicData mstMusic = liveData.mstLive.music;
				Dictionary<AppDefine.LIVE_DIFFICULTY, UserLiveData> targetUserLiveData = null;
				if(isCarnivalMode)
				{
					targetUserLiveData = carnivalULiveDataByMusicId[mstMusic.musicId];
				}
				else
				{
					targetUserLiveData = uLiveDataByMusicId[mstMusic.musicId];
				}

				//フィルター後チェック
				if(CheckMusicFilter(mstMusic, targetUserLiveData))
				{
					// Each passing live is added, so a song whose EASY and HARD lives pass
					// contributes to two difficulty buckets.
					output.Add(liveData);
					if (!filteredUserLiveByDiffuclty.ContainsKey(liveData.mstLive.difficulty))
					{
						this.filteredUserLiveByDiffuclty.Add(liveData.mstLive.difficulty, new List<UserLiveData>());
					}
					this.filteredUserLiveByDiffuclty[liveData.mstLive.difficulty].Add(liveData);
				}
			}
		}
		return output;
	}

	/// <summary>
	/// スクロール欄作成
	/// </summary>
	protected void MakeScrollMusicView()
	{
		this.MakeScrollMusicView(GetFilteredUserLiveList());
	}

	/// <summary>
	/// //定形楽曲表示作成
	/// </summary>
	protected void MakeScrollMusicView(List<UserLiveData> taretUserLives)
	{
		AppDebug.Log("MakeScrollMusicView:"+ this.isCarnivalMode, "Develop");
		List <MstLiveMusicData> musicList = CreateDisplayMusicList(taretUserLives);
		// Nothing left, or only the random entry, hides the list and runs the no-music handling
		// instead.
		if (musicList.Count == 0 || (musicList.Count == 1 && musicList[0].isRandomData))
		{
			loopComponent.gameObject.SetActive(false);
			DisplayNoMusicData();
		}
		else
		{
			loopComponent.gameObject.SetActive(true);
			loopComponent.InitLoopData<MstLiveMusicData>(musicList, InitMusicDataView);
		}

	}

	/// <summary>
	/// Callback the looping list runs for each item it sets up, with the song as data; lock, new
	/// and complete marks come from the active mode's lives.
	/// </summary>
	protected void InitMusicDataView(PrefabBehaviour insObj, System.Object data)
	{
		MstLiveMusicData music = data as MstLiveMusicData;
		MusicDataView musicView = insObj as MusicDataView;

		// データ
		musicView.Init(music, OnSelectMusic);

		//--------------------------- ここはマスタ参照 ----------------------------
		List<UserLiveData> liveDataArray = GetUserLiveList(music.musicId);

		// No lives in the active mode shows the lock, except on the random entry.
		if (liveDataArray == null || liveDataArray.Count == 0)
		{
			musicView.DisplayLockedIcon(true && !music.isRandomData);
			musicView.SetNew(false);
			musicView.SetComplete(false);
		}
		else
		{
			musicView.DisplayLockedIcon(false);

			// 楽曲アイコン - New表示
			if (liveDataArray.Where(n => n.isNew == true).Count() > 0)
			{
				musicView.SetNew(true);
			}
			else
			{
				musicView.SetNew(false);
			}

			// Complete only when every live of the song in this mode has its missions complete;
			// the first incomplete one ends the scan.
			bool isAllClear = true;
			foreach (UserLiveData userLive in liveDataArray)
			{
				if (!userLive.isCompleteMission)
				{
					isAllClear = false;
					break;
				}
			}
			musicView.SetComplete(isAllClear);

		}

		//--------------------------------------------------------------------------------

		musicView.ViewWillApper();
	}

	/// <summary>
	/// スクロールを可能にする
	/// </summary>
	/// <param name="isActive"></param>
	protected void SetScrollRectActive(bool isActive)
	{
		if (scrollRect != null)
		{
			scrollRect.enabled = isActive;
		}
		if (centerOn != null)
		{
			centerOn.enabled = isActive;
			// On enable the current center is centered again so the view settles on an item.
			if (isActive && centerOn.centeredObject != null)
			{
				centerOn.CenterOn(centerOn.centeredObject.transform);
			}
		}
	}

	/// <summary>
	/// ループコンポーネントを指定した要素中央に調整する
	/// </summary>
	protected void CenterOnLoopComponent(MstLiveMusicData music)
	{
		// Clears the previous center and stops any running snap before asking the looping list to
		// bring the song to the middle; Update handles the new center once it settles.
		centerOn.centeredObject = null;
		centerOn.StopSpring();
		loopComponent.CenterOn(music);
	}

	/// <summary>
	/// 中央の楽曲が切り替わった際の処理
	/// </summary>
	protected void OnCenterChanged(GameObject centerObj)
	{
		if (this.centerOn == null || centerObj == null)
		{
			return;
		}

		// 画面切り替え時は何もしない
		if (this.isPushedNext)
		{
			return;
		}

		this.selectedMusicDataView = centerObj.transform.FindInChild<MusicDataView>();
		if (this.selectedMusicDataView == null)
		{
			return;
		}

		// 曲が変わった時に中央の楽曲情報・楽曲名の切り替えをする
		if (musicChangeAnimator != null)
		{
			// With an animator only the trigger fires here and AnimUpdateStageInfo is not called
			// on this path; without one the info refreshes at once.
			musicChangeAnimator.SetTrigger("musicChanged");
		}
		else
		{
			this.AnimUpdateStageInfo();
		}
	}

	/// <summary>
	/// フィルターデータの読み込みと初期化
	/// </summary>
	private void LoadKvsFilterData()
	{
		// Outside events the saved settings are restored and the order arrow follows the saved
		// order; event lists start from defaults and isAscOrder keeps its current value.
		if (isNotEvent)
		{
			sortFilterStruct.sortId = AppKvsManager.user.MusicListSortType;
			sortFilterStruct.groupIds = AppKvsManager.user.MusicGroupFilter;
			sortFilterStruct.groupComposition = AppKvsManager.user.MusicListFilterBit;
			sortFilterStruct.isOrder = AppKvsManager.user.MusicListSortOrder;
			sortFilterStruct.dispUnOpend = AppKvsManager.user.dispUnOpend;
			sortFilterStruct.onlyComboMissionUnclear = AppKvsManager.user.onlyComboMissionUnclear;
			sortFilterStruct.onlyScoreMissionUnclear = AppKvsManager.user.onlyScoreMissionUnclear;
			isAscOrder = sortFilterStruct.isOrder;
		}
		else
		{
			sortFilterStruct.SetDedaultData();
		}
	}

	/// <summary>
	/// フィルター and ソート機能，値の保存
	/// </summary>
	/// <param name="sortFilter"></param>
	private void SaveKvsFilterData(AppDefine.SortFilter.Music sortFilter)
	{
		// Persists everything except the order, which OnAscOrderButton saves on its own.
		AppKvsManager.user.MusicListSortType          = sortFilter.sortId;
		AppKvsManager.user.MusicGroupFilter           = sortFilter.groupIds;
		AppKvsManager.user.MusicListFilterBit         = sortFilter.groupComposition;
		AppKvsManager.user.dispUnOpend                = sortFilter.dispUnOpend;
		AppKvsManager.user.onlyComboMissionUnclear    = sortFilter.onlyComboMissionUnclear;
		AppKvsManager.user.onlyScoreMissionUnclear    = sortFilter.onlyScoreMissionUnclear;
		AppKvsManager.user.SaveKvs();
	}

	private void SuccessLiveTop(ServerAccess access, AppData data)
	{
		// InitSetting must finish before ViewPreped so the lists exist when the view is built.
		InitSetting(data);
		ViewPreped();
	}

	private void MoveSpotSelect()
	{
		// Guarded so the page cannot be opened twice by repeated callbacks after modals.
		if (isPushedNext)
		{
			return;
		}

		isPushedNext = true;
		SetScrollRectActive(false);

		// ランダムで選んでいない
		if (!isSelectedRandom)
		{
			ExecMoveSpot();
		}
		// ランダム選出している場合は演出を通す
		else
		{
			// For a random pick only the decideRandom trigger fires here; AnimDecideRandomMusic is
			// what opens the spot page.
			musicChangeAnimator.SetTrigger("decideRandom");
		}
	}

	/// <summary>
	/// 実際の遷移
	/// </summary>
	private void ExecMoveSpot()
	{
		// Passes the chosen live and the last played spot to the spot page.
		Syrobex.PageManager.Open("LIVE_SPOT", false, liveData, Cache.kvsLocal.lastPlayedSpot);
	}

	/// <summary>
	/// Spot選択をスキップして直接Liveを目指す
	/// </summary>
	private void ExecMoveNext()
	{
		// Event path: adds the final confirmation page on top with the live, spot, event and this
		// panel's name, skipping spot selection.
		Syrobex.PageManager.AddOpen("LIVE_FINAL_CONFIRMATION", false, liveData.mstLive, liveData, spotData, eventData, this.panelDispOpt.panelName);
	}

	/// <summary>
	/// ブースト表示
	/// </summary>
	/// <param name="boostSelect"></param>
	private void DisplayBoostCount(int boostSelect)
	{
		if (null != boostView)
		{
			boostView.Boost = boostSelect;
		}
	}

	/// <summary>
	/// ボタン等を切り替える(ミッション、ランキング、楽曲情報)
	/// </summary>
	/// <param name="isActive"></param>
	protected void SetMenuButton(bool isActive)
	{
		if (missionButton != null)
		{
            //GR はミッションを常に表示する
            if(eventType == AppDefine.EVENT_TYPE.GROWTH_EVENT)
            {
                missionButton.State = true;
            }
            else
            {
                missionButton.State = isActive;
            }
		}

		if (rankingButton != null)
		{
			rankingButton.State = isActive;
		}

		if (musicInfoButton != null)
		{
			musicInfoButton.State = isActive;
		}
	}

	public void AnimUpdateStageInfo()
	{
		AppDebug.Log("AnimUpdateStageInfo:" + this.selectedMusicDataView, "Develop");
		if (this.selectedMusicDataView == null)
		{
			return;
		}

		// 画面切り替え時は何もしない
		if (this.isPushedNext)
		{
			return;
		}

		// 選択楽曲情報
		MstLiveMusicData selectMusicData = this.selectedMusicDataView.mstMusicData;

		// BGM切り替え
		if (livePageCtrl != null)
		{
			livePageCtrl.ChangeBgm(selectMusicData);
		}

		// 楽曲情報切り替え
		if (this.detailMusicView != null)
		{
			this.detailMusicView.Init(selectMusicData);
		}
		
		this.gmoCarnivalWithMusic.SafeActive(this.isCarnivalMode);

		// 切り替えSE
		ContentsBehaviour<AppAudioManager>.Instance.PlaySe(AppAudioManager.SE_ID.SNS_NOTICE, Cache.CACHE_TYPE.PANEL, true);

		// The random entry gets difficulty buttons only for difficulties the filter left, with the
		// last selected difficulty passed as the preselection.
		if (selectMusicData.isRandomData)
		{
			//ランダム選曲時にはフィルター済みの難易度一覧を難易度ボタンに渡す
			liveGroupDisplayer.InitRandomLiveGroupView(this.filteredUserLiveByDiffuclty.Keys, OnRandomSelectLive, this.selectedDifficulty);
		}
		else
		{
			selectUserLiveList = GetUserLiveList(selectMusicData.musicId);

			if (selectUserLiveList != null && selectUserLiveList.Count > 0)
			{
				liveGroupDisplayer.InitLiveGroupDataView(selectMusicData, selectUserLiveList, OnSelectLive, this.selectedDifficulty);
			}
			else
			{
				// A song without lives in this mode shows unreleased info only if it is an
				// always-shown song; either way the selection is cleared.
				bool isUnOpened = false;

				if (this.isCarnivalMode)
				{
					isUnOpened = this.unPlayableCarnivalMusicList.Contains(selectMusicData);
				}
				else
				{
					isUnOpened = this.unPlayableMusicList.Contains(selectMusicData);
				}
				
				if (isUnOpened)
				{
					liveGroupDisplayer.InitLiveGroupDataView(selectMusicData, null);
					if (livePageCtrl != null)
					{
						livePageCtrl.SetUnReleasedMusicInfo(selectMusicData, isCarnivalMode);
					}
				}
				OnSelectLive(null);
			}
		}

		// 出番都合、ここで呼ぶ
		livePageCtrl.UpdateItem(GetSelectingUserLiveData(), spotData);
	}

	public void AnimConfilmRandomMusic()
	{
		// Replaces the random entry's details with the song drawn into liveData, so
		// OnPushPlayMusic must have set liveData first.
		if (livePageCtrl != null)
		{
			livePageCtrl.ChangeBgm(this.liveData.mstLive.music);
		}

		this.detailMusicView.Init(this.liveData.mstLive.music);

		this.gmoCarnivalWithMusic.SafeActive(this.isCarnivalMode);
		
		this.OnSelectLive(this.liveData);
	}

	// random選曲演出
	public void AnimDecideRandomMusic()
	{
		this.ExecMoveSpot();
	}

	public override void OnBack()
	{
		// While the music-info view is open, back closes it; on event lists back reopens the
		// event's top page.
		if (isMusicSelect)
		{
			// event
			if (eventData != null)
			{
				Syrobex.PageManager.NewOpen(eventData.GetTopPageName(), true, eventData);
			}
			else
			{
				base.OnBack();
			}
		}
		else
		{
			OnMusicInfoButton();
		}
	}

	#region 通信

	private void ValidateScheduleItem(Action callback, int consumeCount)
	{
		// Confirms only when the player holds at least one ticket but fewer than consumeCount:
		// consumeAp 10 at boost 3 gives 30 against 20 tickets, showing 30, 20 and 10. With 40
		// tickets or none, callback runs at once.
		UserScheduleItemData ticket = Cache.user.currentLiveTicket;

		// チケットがある場合
		if (ticket != null &&
		    ticket.itemCount > 0 &&
		    consumeCount > ticket.itemCount)
		{
			ShowConsumeApModal(callback, ticket, consumeCount);
			return;
		}

		callback();
	}

	private void ShowConsumeApModal(Action onDecied, UserScheduleItemData ticket, int consumeCount)
	{
		// Only the "yes" option continues; consume count, ticket count and their difference fill
		// the text.
		BtnOption btnO = new BtnOption("はい", 1, onDecied);
		// 「現在ライブチケットを@枚所持しています。
		// @枚消費し、@AP消費しますがよろしいですか？」
		ModalMonoManager.OpenMessageModal(
			"確認",
			AppTextData.GetText(
				"Live",
				1033,
				consumeCount,
				ticket.itemCount,
				consumeCount - ticket.itemCount
			),
			BTN_TYPE.BOTH,
			btnO);
	}

	/// <summary>
	/// 楽曲確定ボタン（楽曲のみ通信　スポット通信はライブスポット選択画面で行う）
	/// </summary>
	protected void OnPushPlayMusic()
	{
		// Ignored while the mode switch runs or after a transition has begun.
		if (switchingCarnivalMode)
		{
			return;
		}

		if (isPushedNext)
		{
			return;
		}

		// ランダムで選択したときは別処理になる
		liveData = GetSelectingUserLiveData();

		// A selected difficulty means a concrete live, remembered with its song as the last
		// selection for the next visit.
		if (liveData != null)
		{
			// ユーザデータがあるのにgroupが外れているならreturn
			if (!this.isMatchMusic)
			{
				return;
			}

			Cache.user.lastSelectedDifficulty = liveData.mstLive.difficulty;
			Cache.user.lastSelectedMusic = liveData.mstLive.music;

			this.isSelectedRandom = false;
		}
		// 通常楽曲が選ばれていないならランダム選曲されているか確認する
		else
		{
			// Without a concrete live, play continues only when the centered item is the random
			// entry.
			if (!this.centerOn.centeredObject.transform.FindInChild<MusicDataView>().mstMusicData.isRandomData)
			{
				// ここに来たらおかしい
				return;
			}

			// ランダムで選ばれた難易度から曲を抽出
			liveData = GetRandomUserLive(this.selectedDifficulty);
			if (liveData == null)
			{
				return;
			}

			if (this.selectedMusicDataView != null)
			{
				// The random entry itself is stored as the last song, with the drawn live's
				// difficulty, so the next visit centers on the random entry again.
				Cache.user.lastSelectedMusic = this.selectedMusicDataView.mstMusicData;
				Cache.user.lastSelectedDifficulty = this.liveData.mstLive.difficulty;
			}

			this.isSelectedRandom = true;
		}

		this.playedNewMusic = liveData.isNew;

		//ライブに流すセットリストをセットする
		if (livePageCtrl != null)
		{
			// Gives the live page every live of the chosen song in the active mode.
			livePageCtrl.userLiveDataList = GetUserLiveList(liveData.mstLive.music.musicId);
		}

		if (isNotEvent)
		{
			// Outside events the AP boost applies only when an item-consuming event is running;
			// otherwise the multiplier is 1.
			int boostValue = (activeLiveItemEventData != null) ? Cache.kvsLocal.LiveApBoost : 1;
			// With a fixed boost, tickets and AP are checked at once; otherwise the boost modal
			// opens first and LiveApBoost is read inside its callback.
			if (LiveBoostManager.LiveApBoostNotRedisp(activeLiveItemEventData))
			{
				//ブースト倍率が決まっている
				ValidateScheduleItem(
					() =>
					{
						LiveBoostManager.CheckLiveApShortage(MoveSpotSelect,
							this.liveData.mstLive.consumeAp,
							boostValue,
							activeLiveItemEventData);
					},
					this.liveData.mstLive.consumeAp * boostValue);
			}
			else
			{
				LiveBoostManager.OpenApBoostSelectModal(
					() =>
					{
						boostValue = Cache.kvsLocal.LiveApBoost;
						ValidateScheduleItem(
							() =>
							{
								LiveBoostManager.CheckLiveApShortage(MoveSpotSelect,
									this.liveData.mstLive.consumeAp,
									boostValue,
									activeLiveItemEventData);
							},
							this.liveData.mstLive.consumeAp * boostValue);
					},
					activeLiveItemEventData);
			}
		}
		// イベント楽曲
		else
		{
			// An event whose live period has ended shows a notice whose close button runs OnBack.
			if (eventData.isEventLiveActive == false)
			{
				// なくなったら通常楽曲の選曲画面へ遷移
				ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText("Event", 1006),
					BTN_TYPE.CLOSE,
					null,
					new BtnOption("閉じる", 2, OnBack));

				return;
			}

			// Item-consuming events check event tokens instead of AP: the per-play token need and
			// the item boost against the user's tokens.
			if (eventData.isLiveConsumeEventItem)
			{
				//次へ進むをを押してからブーストポップアップを開くまでの時点ではEventを拾ってきていないので
				//isLiveConsumeEventItemでスポット選択へ行けない．ここで拾って対応
				MstEventLive mstEventLive = Cache.mst.GetEventLiveData(eventData.eventId, liveData.liveId);
				if(mstEventLive == null)
				{
					return;
				}
				UserEventData uEventData = Cache.user.GetUserEventData(eventData.eventId);
				if (uEventData == null)
				{
					return;
				}
				if (LiveBoostManager.LiveEventItemBoostNotRedisp(eventData))
				{
					if (LiveBoostManager.CheckShortage(mstEventLive.tokenItemNum, uEventData.tokenItemNum, Cache.kvsLocal.LiveEventItemBoost))
					{
						LiveSpotSelectApiAccess();
					}
					else
					{
						//ブーストをかけるには足りないので確認モーダルを表示
						EventItemLuckModal();
					}
				}
				else
				{
					LiveBoostManager.OpenEventItemBoostSelectModal(
						mstEventLive.tokenItemNum, 
						uEventData,
						() => 
						{
							//必要な数が変わっているかもしれないので必要数の再計算
							SetEventBoostData(Cache.kvsLocal.LiveEventItemBoost);
							if (LiveBoostManager.CheckShortage(mstEventLive.tokenItemNum, uEventData.tokenItemNum, Cache.kvsLocal.LiveEventItemBoost))
							{
								LiveSpotSelectApiAccess();
							}
							else
							{
								//ブーストをかけるには足りないので確認モーダルを表示
								EventItemLuckModal();
							}
						}
					);
				
				}
			}
			//ノーマル楽曲では演出付きイベントではなく，ブーストのみのイベント時の処理
			else if (eventData.isUseApBoost)
			{
				if (LiveBoostManager.LiveApBoostNotRedisp(eventData))
				{
					//イベント上のブースト倍率が決まっている
					ValidateScheduleItem(
					() =>
					{
						LiveBoostManager.CheckLiveApShortage(
							LiveSpotSelectApiAccess,
							this.liveData.mstLive.consumeAp,
							Cache.kvsLocal.LiveApBoost,
							eventData);
					},
					this.liveData.mstLive.consumeAp * Cache.kvsLocal.LiveApBoost);
				}
				else
				{
					LiveBoostManager.OpenApBoostSelectModal(
					()=>
					{
						ValidateScheduleItem(
							() =>
							{
								LiveBoostManager.CheckLiveApShortage(LiveSpotSelectApiAccess,
									this.liveData.mstLive.consumeAp,
									Cache.kvsLocal.LiveApBoost,
									eventData);
							},
							this.liveData.mstLive.consumeAp * Cache.kvsLocal.LiveApBoost);
					},
					eventData);
				}
			}
			else
			{
				// Events without boosts still pass through the ticket and AP check, with fixed
				// values of 1.
				ValidateScheduleItem(
					() =>
					{
						LiveBoostManager.CheckLiveApShortage(LiveSpotSelectApiAccess,
							1,
							1,
							eventData);
					},
					1);
			}
		}
	}

	/// <summary>
	/// 倍ブーストボタン
	/// </summary>
	protected void OnPushBoostButton()
	{
		if (isPushedNext)
		{
			return;
		}

		if (isNotEvent)
		{
			LiveBoostManager.OpenApBoostSelectModal(() =>
			{
				// okしたらブーストカウント数の切り替え反映
				DisplayBoostCount(Cache.kvsLocal.LiveApBoost);
			},
			this.activeLiveItemEventData);
		}
		else
		{
			// Inside events the per-play token need comes from the selected live, or from the
			// selected difficulty while the random entry's buttons are shown.
			UserLiveData liveData = GetSelectingUserLiveData();
			UserEventData uEventData = Cache.user.GetUserEventData(eventData.eventId);
			int neededPerPlay = 0;

			//難易度ボタンの選択状態の場合，ユーザーのライブデータが取得できないので難易度から必要数を求める
			if (liveData == null)
			{
				//必要イベントアイテム数の再計算のための選択中の楽曲の難易度の取得
				neededPerPlay = Cache.mst.GetNeedEventItemNumByDifficulty(eventData.eventId, this.selectedDifficulty);
			}
			else
			{
				MstEventLive mstEventLive = Cache.mst.GetEventLiveData(eventData.eventId, liveData.liveId);
				if (mstEventLive == null)
				{
					return;
				}
				if (uEventData == null)
				{
					return;
				}
				neededPerPlay = mstEventLive.tokenItemNum;
			}

			if (eventData.isLiveConsumeEventItem)
			{
				//演出付きイベントではイベントアイテムようブーストのモーダルを表示．決定ボタンが押されたのでブースト表示の値を再設定
				LiveBoostManager.OpenEventItemBoostSelectModal(
					neededPerPlay,
					uEventData,
					() => 
					{
						SetEventBoostData(Cache.kvsLocal.LiveEventItemBoost);
				});
			}
			else if (eventData.isUseApBoost)
			{
				//ブーストのみのイベント
				LiveBoostManager.OpenApBoostSelectModal(() =>
				{
					DisplayBoostCount(Cache.kvsLocal.LiveApBoost);
				},
				this.eventData);
			}
		}
	}

	/// <summary>
	/// ツキチューンズ
	/// </summary>
	private void OnPushTsukiTunesButton()
	{
		if (isPushedNext)
		{
			return;
		}

		// Opens the song shop as a new page, passing this page's name.
		Syrobex.PageManager.NewOpen("TSUKI_TUNES", true, "LIVE_MUSIC_SELECT");
	}

	/// <summary>
	/// 楽曲ビューを選択された際の処理
	/// </summary>
	/// <param name="musicDataView">選択されたMusicDataView</param>
	private void OnSelectMusic(MusicDataView musicDataView)
	{
		AppDebug.Log("OnSelectMusic:" + musicDataView, "Develop");
		// Tapping a song only scrolls it to the center; the selection then follows from Update.
		if (this.centerOn != null && this.centerOn.enabled)
		{
			centerOn.CenterOn(musicDataView.transform, true);
		}
	}

	/// <summary>
	/// 昇条件順ボタンを押した際のイベント(降順をデフォルトと仮定)
	/// </summary>
	public void OnAscOrderButton()
	{
		// The order is saved at once and the list rebuilt; target is taken before the rebuild and
		// centered again afterwards.
		isAscOrder = !isAscOrder;
		AppKvsManager.user.MusicListSortOrder = isAscOrder;
		this.sortFilterStruct.isOrder = isAscOrder;

		// スクロールエリアを更新する
        MstLiveMusicData target = (this.selectedMusicDataView != null)? this.selectedMusicDataView.mstMusicData : null;
		MakeScrollMusicView();
		if (musicChangeAnimator != null)
		{
			musicChangeAnimator.SetTrigger("filterUpdate");
		}

		CenterOnLoopComponent(target);
	}

	/// <summary>
	/// ソート&フィルターボタンを押した際のイベント
	/// </summary>
	private void OnSortFilterButton()
	{
		if (switchingCarnivalMode)
		{
			return;
		}

		if (isPushedNext)
		{
			return;
		}

		// The modal gets the current settings and reports edits through FilterUpdate.
		CreateSortFilterModal(sortFilterStruct);
	}

	/// <summary>
	/// 通常ボタンを押した際のイベント
	/// </summary>
	private void OnMusicSelectChangeButton()
	{
		// 切り替えを無効化
		if (isPushedNext)
		{
			return;
		}

		// Opens a fresh normal song list with no event argument.
		Syrobex.PageManager.NewOpen("LIVE_MUSIC_SELECT", true);
	}

	/// <summary>
	/// 演出付ボタンを押した際のイベント
	/// </summary>
	private void OnEventMusicSelectChangeButton(MstEventData mstEvent)
	{
		// 切り替えを無効化
		if (isPushedNext)
		{
			return;
		}

		// Opens the event list only while its live period is active; otherwise closing the notice
		// hides eventButtonParent and destroys that event's switch button.
		if (mstEvent != null && mstEvent.isEventLiveActive)
		{
			Syrobex.PageManager.NewOpen("LIVE_MUSIC_SELECT", true, mstEvent);
		}
		else
		{
			// なくなったら通常楽曲の選曲画面へ遷移
			ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText("Event", 1006),
			BTN_TYPE.CLOSE,
			null,
			new BtnOption("閉じる", 2, () =>
			{
				eventButtonParent.gameObject.SafeActive(false);
				EventChangeButton targetBtn = eventTopChangeButtonDict[mstEvent.eventId];
				eventTopChangeButtonDict.Remove(mstEvent.eventId);
				UnityEngine.Object.Destroy(targetBtn.gameObject);
			}));
		}
	}

	/// <summary>
	/// 楽曲情報ボタンを押した際のイベント
	/// </summary>
	private void OnMusicInfoButton()
	{
		if (switchingCarnivalMode)
		{
			return;
		}


		if (isPushedNext)
		{
			return;
		}

		// 情報ダイアログを表示するとき
		MstLiveMusicData mstMusicData = null;
		// Entering the info view needs a concrete, non-random song; leaving it always works.
		if (isMusicSelect)
		{
			if (selectedMusicDataView != null)
			{
				mstMusicData = selectedMusicDataView.mstMusicData;
			}
			if (mstMusicData == null || mstMusicData.isRandomData)
			{
				return;
			}

			if (this.detailMusicView != null)
			{
				this.detailMusicView.Init(mstMusicData);
			}

			this.gmoCarnivalWithMusic.SafeActive(this.isCarnivalMode);

			openTransitioner.SetMoveUnActive();
		}
		// 楽曲選択に戻る
		else
		{
			openTransitioner.SetMoveActive();
		}

		// OnBack and OnSwitchCarnivalButton read this flag to know which view is open.
		isMusicSelect = !isMusicSelect;

		if (scrollRect != null)
		{
			scrollRect.enabled = isMusicSelect;
			if (selectedMusicDataView != null)
			{
				centerOn.CenterOn(selectedMusicDataView.transform);
			}
		}
		if (musicChangeAnimator != null)
		{
			musicChangeAnimator.SetBool("isMusicInfo", !isMusicSelect);
		}
		if (livePageCtrl != null)
		{
			if (isMusicSelect)
			{
				livePageCtrl.SetAnimState(LivePageController.ANIM_PARAM.MUSIC_SELECT);
			}
			else
			{
				livePageCtrl.SetAnimState(LivePageController.ANIM_PARAM.NONE);
			}
		}
	}

	/// <summary>
	/// ランキングボタンを押した際のイベント
	/// </summary>
	private void OnRankingButton()
	{
		if (switchingCarnivalMode)
		{
			return;
		}

		if (isPushedNext)
		{
			return;
		}

		// ユーザデータがあるか
		UserLiveData liveData = this.GetSelectingUserLiveData();
		if (liveData == null)
		{
			return;
		}

		// ユーザデータがあるのにgroupが外れているならreturn
		if (!this.isMatchMusic)
		{
			return;
		}

		MstLiveData mstLive = liveData.mstLive;

		// The ranking modal receives the selected live and every live of its song in the active
		// mode.
		int musicId = (mstLive != null) ? mstLive.musicId : 0;
		List<UserLiveData> userLives = GetUserLiveList(musicId);

		// ランキングモーダルの表示
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Live/RankingModal"), true, (modal) =>
		{
			LiveRankingModalController rankingModalController = modal as LiveRankingModalController;
			if (null != rankingModalController)
			{
				rankingModalController.SetData(liveData.mstLive, userLives);
			}
		});
	}

	/// <summary>
	/// ミッションボタンを押した際のイベント
	/// </summary>
	private void OnMissionButton()
	{
		if (switchingCarnivalMode)
		{
			return;
		}


		if (isPushedNext)
		{
			return;
		}

		// Growth events show the stage mission modal for the selected stage, whatever the live
		// selection.
		if (eventType == AppDefine.EVENT_TYPE.GROWTH_EVENT)
		{
			ModalMonoManager.Open(new DisplayOption(EventStageMissionModalController.PREFAB_PATH), true, (modal) =>
			{
				EventStageMissionModalController eventStageMissionModal = modal as EventStageMissionModalController;
				if (null != eventStageMissionModal)
				{
					UserEventGrowthData uEventGrowthData = Cache.user.GetEventGrowthData(eventData.eventId);
					eventStageMissionModal.SetData(uEventGrowthData.selectStageNo, uEventGrowthData);
				}
			});
		}
		else
		{
			// ユーザデータがあるか
			if (selectUserLiveList == null)
			{
				return;
			}

			// ユーザデータがあるか
			UserLiveData liveData = this.GetSelectingUserLiveData();
			if (liveData == null)
			{
				return;
			}

			// ユーザデータがあるのにgroupが外れているならreturn
			if (!this.isMatchMusic)
			{
				return;
			}

			// ミッションモーダルの表示
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Live/MissionModal"), true, (modal) =>
			{
				MissionModalController missionModalController = modal as MissionModalController;
				if (null != missionModalController)
				{
					// selectUserLiveList is the list AnimUpdateStageInfo prepared for the centered
					// song.
					missionModalController.SetData(selectUserLiveList, this.selectedDifficulty);
				}
			});

		}
	}

	/// <summary>
	/// イベントのTopのボタンから飛ぶ
	/// </summary>
	/// <param name="mstEvent"></param>
	protected void EventTopOpen(MstEventData mstEvent)
	{
		// In session, the current event's own button acts as back; any other event opens its top
		// page. After the session, closing the notice removes and destroys that button.
		if (mstEvent.inSession)
		{
			//通常楽曲
			if (isNotEvent)
			{
				Syrobex.PageManager.Open(mstEvent.GetTopPageName(), true, mstEvent);
			}
			else
			{
				if (this.eventData != null && mstEvent.eventId == this.eventData.eventId)
				{
					this.OnBack();
				}
				else
				{
					Syrobex.PageManager.Open(mstEvent.GetTopPageName(), true, mstEvent);
				}
			}

		}
		else
		{
			// すでにイベントの集計時間になっている
			ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText("Event", 1006),
			BTN_TYPE.CLOSE,
			null,
			new BtnOption("閉じる", 2, () =>
			{
				EventTopButton targetBtn = eventTopButtonDict[mstEvent.eventId];
				eventTopButtonDict.Remove(mstEvent.eventId);
				UnityEngine.Object.Destroy(targetBtn.gameObject);
			}));
		}
	}

    /// <summary>
    /// カーニバルモード切り替えボタン
    /// </summary>
    void OnSwitchCarnivalButton()
	{
		if (isPushedNext)
		{
			return;
		}

		if (switchingCarnivalMode)
		{
			return;
		}

		if (!isMusicSelect)
		{
			return;
		}

		// The mode flips at once, but the list is rebuilt only after the transitioner closes;
		// switchingCarnivalMode blocks play, filter, info, ranking and mission until then.
		this.isCarnivalMode = !this.isCarnivalMode;
		this.switchingCarnivalMode = true;

		if (this.musicChangeAnimator != null)
		{
			this.musicChangeAnimator.SetTrigger("musicChanged");
		}
		this.openTransitioner.SetMoveUnActive(() => 
		{
			//前回と同じ曲が選択されていた場合はスクロールの最初に表示する曲に採用する
			firstDispMusic = null;
			// The song centered before the switch is requested again as the first song in the new
			// mode.
			if (this.selectedMusicDataView != null)
			{
				firstDispMusic = this.selectedMusicDataView.mstMusicData;
			}

			DisplayCarnivalObject(this.isCarnivalMode);
			MakeScrollMusicView();
			this.openTransitioner.SetMoveActive();
			this.switchingCarnivalMode = false;
		});
	}

	/// <summary>
	/// カーニバルモードに関連するオブジェクトを表示/非表示切替する
	/// </summary>
	/// <param name="isCarnival">trueでカーニバルモードに関連付けた表示</param>
	void DisplayCarnivalObject(bool isCarnival)
	{
		// The two object lists are always set to opposite visibility.
		foreach(var gObj in this.gmoCarnivalModeList)
		{
			gObj.SafeActive(isCarnival);
		}

		foreach (var gObj in this.gmoNormalModeList)
		{
			gObj.SafeActive(!isCarnival);
		}
	}

	//-------------------------------[ソート&フィルターボタン]-------------------------------

	/// <summary>
	/// ソート&フィルターモーダル作成
	/// </summary>
	/// <param name="filterdata"></param>
	private void CreateSortFilterModal(AppDefine.SortFilter.Music filterdata)
	{
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/MusicSortFilterModal"), true, (ctrl) =>
		{
			MusicSortFilterModalController modalCtrl = ctrl as MusicSortFilterModalController;
			if (null != modalCtrl)
			{
				// FilterUpdate is passed as the callback that receives the edited settings.
				modalCtrl.SetData(filterdata, FilterUpdate, this.isCarnivalMode);
			}
		});
	}

	/// <summary>
	/// ソート&フィルターの取得
	/// </summary>
	/// <param name="workSortFilterStruct"></param>
	private void FilterUpdate(AppDefine.SortFilter.Music workSortFilterStruct)
	{
		AppDebug.Log(workSortFilterStruct.ToString(), "Develop");

		// 値の変更がなければ何もしない
		if (sortFilterStruct.EqualParam(workSortFilterStruct))
		{
			return;
		}

		// The new settings are applied before testing, so GetFilteredUserLiveList and
		// CheckMusicFilter use them.
		sortFilterStruct = workSortFilterStruct;

		// フィルター反映後にライブデータが1つもないならキャンセル

		List<UserLiveData> filteredLiveList = this.GetFilteredUserLiveList();

		bool hasUnPlayList = false;
		List<MstLiveMusicData> targetUnPlayList = isCarnivalMode ? unPlayableCarnivalMusicList : unPlayableMusicList;
		foreach (MstLiveMusicData unPlayData in targetUnPlayList )
		{
			if (this.CheckMusicFilter(unPlayData))
			{
				hasUnPlayList = true;
				break;
			}
		}


		// With no live and no unopened song passing, saved settings are restored and the random
		// buckets recomputed, then the modal reopens with the rejected settings for adjustment.
		if (filteredLiveList.Count == 0 && !hasUnPlayList)
		{
			// リセット
			LoadKvsFilterData();
			this.GetFilteredUserLiveList();

			string mes = AppTextData.GetText("Live", 1522);
			if (string.IsNullOrEmpty(mes))
			{
				mes = "表示可能な楽曲がありません。";
			}
			ModalMonoManager.OpenMessageModal(string.Empty, mes, BTN_TYPE.DONE, new BtnOption("閉じる", 1, () =>
			{
				// 再オープン
				CreateSortFilterModal(workSortFilterStruct);
			}));
		}
		else
		{
			// Accepted settings are saved and the list rebuilt; OnCenterChanged is called directly
			// to refresh the details.
			SaveKvsFilterData(sortFilterStruct);
			MakeScrollMusicView();
			if (musicChangeAnimator != null)
			{
				musicChangeAnimator.SetTrigger("filterUpdate");
			}

			OnCenterChanged(centerOn.centeredObject);
		}
	}
	//---------------------------------------------------------------------------------------


	#endregion // 通信

	private void SetEventBoostData(int boost)
	{
		// Needed items shown are boost times the per-play need: boost 2 and a live needing 5
		// tokens shows 10. With no concrete live, the need comes from the selected difficulty.
		if (null != boostView)
		{
			boostView.Boost = boost;
		}

		if (livePageCtrl == null)
		{
			return;
		}

		UserLiveData liveData = GetSelectingUserLiveData();
		if (liveData == null)
		{
			//難易度ボタン表示中はユーザのライブデータがないので，選択中の難易度から必要数を求める
			int needed = Cache.mst.GetNeedEventItemNumByDifficulty(eventData.eventId, this.selectedDifficulty);
			livePageCtrl.SetEventItemNeed(boost * needed);
		}
		else
		{
			//ライブデータの必要数に対して倍率ブーストを適応する
			MstEventLive mstEventLive = Cache.mst.GetEventLiveData(eventData.eventId, liveData.liveId);
			livePageCtrl.SetEventItemNeed(boost * mstEventLive.tokenItemNum);
		}
	}

	/// <summary>
	/// 足りないので確認モーダル(ここでは自主開催の必要はない)
	/// </summary>
	private void EventItemLuckModal()
	{
		// Offers the normal song list or closing.
		ModalMonoManager.OpenMessageModal(string.Empty,
			AppTextData.GetText("Live", 1011),
			BTN_TYPE.BOTH,
			new BtnOption(AppTextData.GetText("Event", 1007), 1, () =>
			{
				Syrobex.PageManager.NewOpen("LIVE_MUSIC_SELECT", true);
			}),
			new BtnOption("閉じる", 1, null));
	}

	/// <summary>
	/// 次に進むのAPI通信
	/// </summary>
	private void LiveSpotSelectApiAccess()
	{
		// Marks the transition as started before any request; growth events take the spot from the
		// selected stage, where stage 1 maps to index 0 of the stage list.
		this.isPushedNext = true;
        if (eventType == AppDefine.EVENT_TYPE.GROWTH_EVENT)
        {
            UserEventGrowthData uEventGrowthData = Cache.user.GetEventGrowthData(eventData.eventId);
            List <MstEventGrowthStageData> stageDataList = Cache.mst.GetEventGrowthStageList(eventData.eventId);
            //スポットはsave時にデータから取得できないので，先に持たせておく必要がある
            EventSpotSave(stageDataList[uEventGrowthData.selectStageNo - 1].spotId);
        }
        else
        {
            Dictionary<object, object> dicEvent = new Dictionary<object, object>();
            dicEvent.Add("event_id", eventData.eventId);
            RequestApiAccess("live/spot/getSpot", dicEvent, (_access, _data)=>
            {
                //スポットIDは0から始まらないのでキャンセル用としても0を使う
                int spotId = 0;
                AppData actionData = _data["action"];
                //スポットIDをサーバーが返さない可能性は少ないがいるかは不明なのでif
                if (actionData.ContainsKey("spot"))
                {
                    foreach(AppData spotData in actionData["spot"].getArray)
                    {
                        //必要なのはスポットID
                        spotId = (int)spotData["map_spot_id"];
                        //最初のスポットデータのスポットIDをとれればいいので取得後は抜ける
                        break;
                    }
                }
                EventSpotSave(spotId);
            });
        }
    }

    /// <summary>
    /// 次に進むをターゲットに行うイベントスポット情報の設定APIアクセス
    /// </summary>
    /// <param name="spotId">getSpotから返ってきたスポットID</param>
    private void EventSpotSave(int spotId)
	{
		// Saves the spot for the event, then plays the random decision animation or adds the final
		// confirmation page; a failed save goes to ErroredRequestSpotSave.
		if (liveData == null)
		{
			return;
		}
		Dictionary<object, object> dicEvent = new Dictionary<object, object>();
		dicEvent.Add("spot_id", spotId);
		dicEvent.Add("event_id", eventData.eventId);
		RequestApiAccess("live/spot/saveSpot", dicEvent,
		   (_access, _data) =>
		   {
			   SetScrollRectActive(false);

               if (isSelectedRandom)
               {
                   musicChangeAnimator.SetTrigger("decideRandom");
               }
               else
               {
                   ExecMoveNext();
               }
           }, null, ErroredRequestSpotSave);
	}

	/// <summary>
	/// saveSpotでエラーを返されたときの処理
	/// </summary>
	/// <param name="_access"></param>
	/// <param name="_data"></param>
	private void ErroredRequestSpotSave(ServerAccess _access, AppData _data)
	{
		// Cancel-type error modal whose callback opens the home top page.
		Access.ErrorModalTypeCancel(_access, () =>
		{
			// ホームに戻る
			Syrobex.PageManager.NewOpen("HOME_TOP", true);
		});
	}

	#region // header
	/// <summary>
	/// 情報の更新
	/// </summary>
	private void UpdateUserInfo()
	{
		//Header
		AppHeaderController headerCtrl = AppSceneManager.CurrentScene<AppScene>().headerCtrl as AppHeaderController;
		// Header event info follows any active live-item event in master data, not the event this
		// list shows; this local eventData hides the field.
		MstEventData eventData = Cache.mst.GetActiveEvent(AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT);
		if (eventData != null && eventData.isEventLiveActive)
		{
			headerCtrl.ShowEventInfo(true, eventData.eventId);
		}
		else
		{
			headerCtrl.ShowEventInfo(false, 0);
		}
	}

	#endregion // header

}
