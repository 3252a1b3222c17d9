/*
 * Drives a music selection panel: a snap-to-center scrolling list of playable songs, the lives of
 * the centered song, and related buttons. On first display, or when playNewMusic is set,
 * ViewActionPrep hands off to the subclass's ApiStart. SuccessedApi then groups the user's lives
 * by music id and collects the playable songs. AddPreloadResource downloads assets for those songs
 * and ViewActionInstantiate puts them into the list. Each frame, Update watches the centered row
 * and, when the song changes, refreshes BGM and the live group display. While isPushedNext is
 * true, most handlers do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class LiveMusicSelectBasePanelController : PanelController
{
	//================================ プロパティ宣言 ================================
	[SerializeField] private DataViewListScrollComponent listComponent;
	[SerializeField] protected CenterOnChild centerOn;
	[SerializeField] protected LiveGroupDisplayController liveGroupDisplayer;
	[SerializeField] private MusicDataView detailMusicView;
	[SerializeField] protected Animator musicChangeAnimator;
	[SerializeField] private ButtonComponent eventTopButton;
	[SerializeField] private ButtonComponent selectChangeButton;
	[SerializeField] private GameObject selectChangeNormalText;
	[SerializeField] private GameObject selectChangeEventText;
	[SerializeField] private ButtonComponent missionButton;
	[SerializeField] protected ButtonComponent playButton;
	[SerializeField] private ButtonComponent musicInfoButton;
	[SerializeField] private ButtonComponent musicInfoBackButton;
	[SerializeField] private ButtonComponent rankingButton;
	/// <summary>
	/// Songs with at least one live not marked UNPLAYABLE, each listed once and ordered by orderNo;
	/// rebuilt by SuccessedApi.
	/// </summary>
	protected List<MstLiveMusicData> playableMusicList;
	/// <summary>
	/// Every user live from the last response, unplayable ones included, keyed by music id. Any
	/// song in playableMusicList has an entry here, because AddUserLive adds the entry first.
	/// </summary>
	private Dictionary<int, List<UserLiveData>> userLiveByMusicId;
	[SerializeField] private ObjectTransitioner openTransitioner;
	
	private LivePageController livePageCtrl;
	protected MstLiveData selectedLiveData;
	protected MstMapSpotData spotData;
	private AppDefine.LIVE_DIFFICULTY selectedDifficulty;
	
	protected bool playNewMusic;
	protected bool isPushedNext;
	
	/// <summary>
	/// Last centered object Update has reacted to; compared each frame to detect a new centered
	/// row.
	/// </summary>
	private GameObject preCenter;

	protected MusicDataView selectedMusicDataView;

	/// <summary>
	/// True until the first still Update after appearing, which centers the list on the preselected
	/// song.
	/// </summary>
	private bool isFirst = true;
	/// <summary>
	/// False while the music info view is shown; toggled by OnMusicInfoButton and checked by
	/// OnBack.
	/// </summary>
	private bool isMain = true;

	//================================ 処理定義 ================================
	private void Awake()
	{
		// Bound once here; selectChangeButton is bound later, by SelectChangeButtonDispChange.
		playButton.SetBtnInit(OnPushPlayMusic);
		this.missionButton.SetBtnInit(this.OnMissionButton);
		this.musicInfoButton.SetBtnInit(this.OnMusicInfoButton);
		this.musicInfoBackButton.SetBtnInit(this.OnMusicInfoButton);
		this.rankingButton.SetBtnInit(this.OnRankingButton);
		this.eventTopButton.SetBtnInit(this.OnEventButton);
	}
	
	protected override void ViewActionPrep()
	{
		this.isPushedNext = false;

		AppDebug.Log("ViewActionPrep", "Develop");
		
		// On first display or a forced refresh, the base step is deferred; SuccessedApi ends by
		// calling base.ViewActionPrep to continue the sequence.
		if (!displayed || playNewMusic)
		{
			ApiStart();
		}
		else
		{
			base.ViewActionPrep();
		}
	}

	public void SuccessedApi(ServerAccess access, AppData data)
	{
		AppData action = data["action"];

		// Both collections are replaced rather than cleared, so a response without "live" leaves
		// both empty.
		userLiveByMusicId = new Dictionary<int, List<UserLiveData>>();
		playableMusicList = new List<MstLiveMusicData>();
		
		if (action.ContainsKey("live"))
		{
			foreach (AppData liveAppData in action["live"].getArray)
			{
				AddUserLive(liveAppData);
			}
		}

		if (action.ContainsKey("event_user_data"))
		{
			Cache.user.eventData.UpdateData(action["event_user_data"]);
		}
		
		// Kept hidden until ViewActionWillApper turns it back on.
		centerOn.gameObject.SetActive(false);
		base.ViewActionPrep();
	}

	private void AddUserLive(AppData liveAppData)
	{
		// Entries without live_id are skipped and appear in neither collection.
		if (!liveAppData.ContainsKey("live_id")) return;
		
		UserLiveData userLive = new UserLiveData(liveAppData);
		int musicId = userLive.mstLive.musicId;
		if (!userLiveByMusicId.ContainsKey(musicId))
		{
			userLiveByMusicId.Add(musicId, new List<UserLiveData>());
		}
		AppDebug.Log("playable;" + musicId + ":" + userLive.liveId + ":" + userLive.mstLive.difficulty, "Develop");
		userLiveByMusicId[musicId].Add(userLive);

		// Unplayable lives stay in the dictionary for display, but they don't make their song
		// selectable.
		if (userLive.status != AppDefine.LIVE_PLAY_STATE.UNPLAYABLE)
		{
			MstLiveMusicData musicMst = Cache.mst.music[musicId];
			if (!playableMusicList.Contains(musicMst))
			{
				playableMusicList.Add(musicMst);
			}
		}

		// Re-sorted after every add by ascending orderNo; for example, songs added with orderNo 3
		// then 1 end up as 1, 3.
		playableMusicList.Sort((x, y) => {
			return x.orderNo - y.orderNo;
		});
	}

	protected override void AddPreloadResource(ref ResourceDownLoad preDownloader)
	{
		preDownloader.AddUseCardImage(false);
		
		foreach (MstLiveMusicData music in this.playableMusicList)
		{
			if (music == null) continue;
		
			preDownloader.AddImage(music.jacketImageResource, true, true);
			preDownloader.AddAudioClip(music.shortMp3FileName, false, DEFINE_FILE.RESOURCE_TYPE.AUDIO_CLIP);
		}
		
		if (this.spotData != null)
		{
			preDownloader.AddImage(this.spotData.MusicBGImageResource, false, true);
		}
	}
	
	protected override void ViewActionInstantiate()
	{
		// On first display the list is built; afterwards the existing rows are refreshed and the
		// centered song's info is redrawn.
		if (!displayed)
		{
			listComponent.InitData(playableMusicList, "Prefabs/Live/Parts/MusicDataView", InitMusicDataView);
		}
		else
		{
			listComponent.ReLoadActiveItems();
			AnimUpdateStageInfo();
		}
		
		base.ViewActionInstantiate();
	}

	private void InitMusicDataView(PrefabBehaviour insObj, object data)
	{
		MstLiveMusicData music = data as MstLiveMusicData;
		
		var musicDataView = insObj as MusicDataView;
		musicDataView.Init(music, OnSelectMusic);

		// Unchecked lookup; it relies on every playable song having a dictionary entry.
		var userLiveList = userLiveByMusicId[music.musicId];
		
		// A song is flagged new when any of its lives, playable or not, is new.
		if (userLiveList.Where(n => n.isNew).Count() > 0)
		{
			musicDataView.SetNew(true);
		}
		else
		{
			musicDataView.SetNew(false);
		}
		
		musicDataView.ViewWillApper();
		
		
	}
	
	protected override void ViewActionWillApper()
	{
		centerOn.gameObject.SetActive(true);
		
		livePageCtrl = Syrobex.PageManager.GetCurrentPage<LivePageController>();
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

		selectedLiveData = null;
		isFirst = true;
		bgmId = 99999;
		
		// A MstLiveData argument sets both the song and the difficulty. A music_id in a
		// MiniJsonData argument then overrides the song with the first live master for that id,
		// and the difficulty stays as it was.
		selectedLiveData = this.GetArgument<MstLiveData>();
		if (selectedLiveData != null)
		{
			selectedDifficulty = selectedLiveData.difficulty;
		}
		
		spotData = this.GetArgument<MstMapSpotData>();
		var jsonData = this.GetArgument<MiniJsonData>();
		if (jsonData != null)
		{
			if (jsonData.ContainsKey("music_id"))
			{
				int musicId = (int)jsonData["music_id"];
				if (Cache.mst.liveDataByMusicId.ContainsKey(musicId))
				{
					var liveList = Cache.mst.liveDataByMusicId[musicId];
					if (liveList.Count > 0)
					{
						var live = liveList[0];
						selectedLiveData = live;
					}
				}
			}
		}

		AppDebug.Log("Spot:" + spotData, "Develop");

		// Without a spot argument, the subclass supplies spotData through InitSpot.
		if (spotData == null)
		{
			InitSpot();
		}
		
		if (spotData != null && livePageCtrl != null)
		{
			livePageCtrl.SetSpotInfo(spotData);
		}

		// Both event buttons start hidden and are shown only while a live item event has started;
		// the subclass then sets up the change button.
		eventTopButton.SafeActive(false);
		selectChangeButton.SafeActive(false);
		if (Cache.mst.GetEventTypeStartCheck(AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT))
		{
			eventTopButton.SafeActive();
			selectChangeButton.SafeActive();

			SelectChangeButtonDispSetting();
		}
	}

	protected override void Update() 
	{
		// Acts only when the centering motion has stopped.
		if (!centerOn.isMoving)
		{
			bool adjustEnd = true;
			// On the first still frame, the list is centered on the preselected song and change
			// handling is skipped for that frame, so the old center is not reported. isFirst is
			// cleared even when no matching row is found.
			if (isFirst)
			{
				if (selectedLiveData != null)
				{
					var selectObject = listComponent.GetTargetObject(selectedLiveData.music);
					if (selectObject != null)
					{
						centerOn.CenterOn(selectObject, true);
						adjustEnd = false;
					}
				}
				isFirst = false;
			}

			// Reacts once per change of centered object; preCenter prevents repeats on later
			// frames.
			if (adjustEnd && preCenter != centerOn.centeredObject)
			{
				OnCenterChanged(centerOn.centeredObject);
				preCenter = centerOn.centeredObject;
			}
		}
	}
	
	
	private void OnCenterChanged(GameObject centerObj)
	{
		if (centerOn == null)
		{
			return;
		}

		if (isPushedNext)
		{
			return;
		}
		
		// The previous song's id, or 0 when there is none, so re-centering the same song does
		// nothing.
		int musicId = selectedMusicDataView != null ? selectedMusicDataView.mstMusicData.musicId : 0;
		
		selectedMusicDataView = UtilComponent.FindInChild<MusicDataView>(centerObj.transform);
		if (selectedMusicDataView == null)
		{
			return;
		}
		if (musicId == selectedMusicDataView.mstMusicData.musicId)
		{
			return;
		}
		
		// With an animator, only the animator trigger is set here; without one, the info is
		// refreshed at once.
		if (musicChangeAnimator != null)
		{
			musicChangeAnimator.SetTrigger("musicChanged");
		}
		else
		{
			AnimUpdateStageInfo();
		}
	}
	/// <summary>
	/// Refreshes BGM, plays a sound effect and rebuilds the live group display for the selected
	/// song, keeping the last chosen difficulty. A song with no recorded lives gets an empty list.
	/// </summary>
	public void AnimUpdateStageInfo ()
	{
		AppDebug.Log ("AnimUpdateStageInfo:" + selectedMusicDataView, "Develop");
		if (selectedMusicDataView == null) {
			return;
		}
		if (isPushedNext) {
			return;
		}

		MstLiveMusicData music = selectedMusicDataView.mstMusicData;

		List<UserLiveData> userLiveList;
		
		if (userLiveByMusicId.ContainsKey(music.musicId))
		{
			userLiveList = userLiveByMusicId[music.musicId];
		}
		else
		{
			userLiveList = new List<UserLiveData>();
		}

		if (livePageCtrl != null)
		{
			livePageCtrl.ChangeBgm(music);
		}

		ContentsBehaviour<AppAudioManager>.Instance.PlaySe(7, Cache.CACHE_TYPE.PANEL);
		liveGroupDisplayer.InitLiveGroupDataView(music, userLiveList, OnSelectLive, selectedDifficulty);
	}
	
	private void OnSelectLive(UserLiveData userLive)
	{
		if (livePageCtrl != null)
		{
			// Remembered so the next song's live group opens on the same difficulty; nothing is
			// recorded when there is no live page.
			selectedDifficulty = userLive.mstLive.difficulty;
			livePageCtrl.SetLiveInfo(userLive);
		}
	}
	
	private void OnSelectMusic(MusicDataView musicDataView)
	{
		AppDebug.Log("OnSelectMusic:" + musicDataView, "Develop");
		// Tapping a row only centers it; Update then notices the new center and runs the change
		// handling.
		centerOn.CenterOn(musicDataView.transform, true);
	}
	
	protected override void ViewActionWillDisappear()
	{
		if (openTransitioner != null)
		{
			// With a transitioner, ViewDidDisappear runs after the closing motion; otherwise it
			// runs at once.
			openTransitioner.SetMoveUnActive(ViewDidDisappear);
		}
		else
		{
			ViewDidDisappear();
		}
		if(musicChangeAnimator != null)
		{
			musicChangeAnimator.SetBool("isActive", false);
		}
	}
	
	//================================ アクションハンドル定義 ================================
	private void OnMusicInfoButton()
	{
		if (isPushedNext)
		{
			return;
		}

		AppScene currentScene = AppSceneManager.CurrentScene<AppScene>();
		// Leaving the main view plays the closing motion; returning to it plays the opening one.
		if (openTransitioner != null)
		{
			if (isMain)
			{
				openTransitioner.SetMoveUnActive();
			}
			else
			{
				openTransitioner.SetMoveActive();
			}
		}
		
		isMain = !isMain;

		if (selectedMusicDataView != null && detailMusicView)
		{
			MstLiveMusicData music = selectedMusicDataView.mstMusicData;
			detailMusicView.Init(music, null);
		}
		
		if (musicChangeAnimator != null)
		{
			musicChangeAnimator.SetBool("isMusicInfo", !isMain);
		}

		if (livePageCtrl != null)
		{
			if (isMain)
			{
				livePageCtrl.SetAnimState(LivePageController.ANIM_PARAM.MUSIC_SELECT);
			}
			else
			{
				livePageCtrl.SetAnimState(LivePageController.ANIM_PARAM.NONE);
			}
		}
	}

	private void OnRankingButton()
	{
		// Uses the live selected in the live group display and passes all of that song's lives to
		// the ranking modal.
		UserLiveData liveData = GetUserLiveData();
		List<UserLiveData> userLiveList;
		
		if (userLiveByMusicId.ContainsKey(liveData.mstLive.musicId))
		{
			userLiveList = userLiveByMusicId[liveData.mstLive.musicId];
		}
		else
		{
			userLiveList = new List<UserLiveData>();
		}

		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Live/RankingModal"), true, (ModalController modal) =>
		{
			var rankingModal = modal as LiveRankingModalController;
			if (null != rankingModal)
			{
				rankingModal.SetData(liveData.mstLive, userLiveList);
			}
		});
	}
	
	//イベント画面に遷移（どちらのときも表示する、イベントで分岐）
	private void OnEventButton()
	{
		if (isPushedNext)
		{
			return;
		}

		var eventMst = Cache.mst.GetActiveEvent();
		// Without an active event, a message is shown and its close button hides both event
		// buttons.
		if (eventMst != null)
		{
			Syrobex.PageManager.Open("EVENT_TOP", true, new object[] { Cache.mst.GetActiveEvent() });
		}
		else
		{
			ModalMonoManager.OpenMessageModal(String.Empty, AppTextData.GetText("Event", 1006), BTN_TYPE.CLOSE, null, new BtnOption("閉じる", BtnOption.BUTTON_TYPE.CLOSE, () => 
			{
				this.eventTopButton.SafeActive(false);
				this.selectChangeButton.SafeActive(false);
			}), TextAnchor.MiddleCenter);
		}
	}
	//通常楽曲選択画面に戻る
	private void OnMusicSelectChangeButton()
	{
		if (isPushedNext)
		{
			return;
		}

		Syrobex.PageManager.Open("LIVE_MUSIC_SELECT");
	}
	
	//イベント楽曲選択画面に戻る
	private void OnEventMusicSelectChangeButton()
	{
		if (isPushedNext)
		{
			return;
		}

		var eventMst = Cache.mst.GetStartEvent();
		if (eventMst != null)
		{
			Syrobex.PageManager.Open("EVENT_MUSIC_SELECT", true, new object[] { eventMst });
		}
		else
		{
			ModalMonoManager.OpenMessageModal(String.Empty, AppTextData.GetText("Event", 1006), BTN_TYPE.CLOSE, null, new BtnOption("閉じる", BtnOption.BUTTON_TYPE.CLOSE, () => 
			{
				this.eventTopButton.SafeActive(false);
				this.selectChangeButton.SafeActive(false);
			}), TextAnchor.MiddleCenter);
		}
	}

	private void OnMissionButton()
	{
		if (isPushedNext)
		{
			return;
		}

		var liveData = GetUserLiveData();

		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Live/MissionModal"), true, (ModalController modal) =>
		{
			var rankingModal = modal as MissionModalController;
			if (null != rankingModal)
			{
				rankingModal.SetData(liveData);
			}
		});
	}

	public override void OnBack()
	{
		// While the info view is open, back returns to the main view instead of leaving the panel.
		if (isMain)
		{
			base.OnBack();
		}
		else
		{
			OnMusicInfoButton();
		}
	}
	
	//その他
	//==================================================
	//ミュージックセレクト画面から別のミュージックセレクト画面（過去に作った機能です）
	//もしくは、ミュージックセレクト画面と同じ機能を
	//持っている、バトルミュージックセレクト画面など
	//イベントで使用される画面へ移動する際のボタン表示処理
	//==================================================
	public void SelectChangeButtonDispChange(bool isEventMusic = false)
	{
		// On the event screen, the button shows the normal-screen text and opens normal selection;
		// otherwise it shows the event text and opens event selection.
		selectChangeNormalText.SafeActive(isEventMusic);
		selectChangeEventText.SafeActive(!isEventMusic);

		if (isEventMusic)
		{
			selectChangeButton.SetBtnInit (this.OnMusicSelectChangeButton);
		}
		else
		{
			selectChangeButton.SetBtnInit(OnEventMusicSelectChangeButton);
		}
	}
	
	
	public UserLiveData GetUserLiveData()
	{
		return liveGroupDisplayer.selectLiveDataView.userLiveData;
	}
	
	/// <summary>
	/// ApiStart runs in place of base.ViewActionPrep on first display or refresh, and InitSpot runs
	/// only when no MstMapSpotData argument was given.
	/// </summary>
	protected abstract void ApiStart();
	protected abstract void InitSpot();

	protected abstract void SelectChangeButtonDispSetting();
	
	protected abstract void OnPushPlayMusic();
}
