/*
 * Drives the apartment top screen: it binds the field buttons to page navigation, and it runs an
 * idle timer in Update that zooms the apartment camera out to a panorama once no press has come
 * for CHANGEOVER_TIME seconds. A screen tap or the panorama toggle zooms the camera back in. The
 * panorama flag and elapsedTime are shared by Update, ChangePanorama, OnScreenButton and the
 * EndZoomIn/EndZoomOut callbacks. On first display, ViewActionPrep requests "dormitory/top", and
 * ResponseSuccessTop updates the user cache before calling ViewPreped. The tutorial entry points
 * disable the navigation buttons and choose a coroutine by tutorial step; each coroutine ends by
 * marking a room or opening the talent page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// apartment top panel controller.
/// </summary>
public class ApartmentTopPanelController : PanelController, ITutorial {

	[SerializeField][DisplayName("へやわりボタン")]
	private ButtonComponent mapButton;
	
	[SerializeField][DisplayName("おでかけボタン")]
	private ButtonComponent outingButton;

	[SerializeField][DisplayName("サイドストーリーボタン")]
	private ButtonComponent sidestoryButton;
	
	[SerializeField][DisplayName("スタジオボタン")]
	private ButtonComponent studioButton;

	[SerializeField][DisplayName("寮Lvウィンドウ")]
	private ApartmentLevelWindowView levelWindow;

	[SerializeField][DisplayName("新着親密度ストーリーバッジ")]
	private GameObject objNewClosnessBadge;
	
	/// <summary>
	/// Seconds of idle, unzoomed time before Update switches to panorama. With 30 at 60 fps, that
	/// is about 1800 frames without a mouse press.
	/// </summary>
	[SerializeField][DisplayName("切り替え時間(秒)")]
	private float CHANGEOVER_TIME = 30.0f;

	[SerializeField][DisplayName("画面ボタン")]
	private ButtonComponent screenButton;

	/// <summary>
	/// Used as the zoom speed for every ZoomCamera call in this class, and copied into the level
	/// window's fading speed in Awake.
	/// </summary>
	[SerializeField][DisplayName("切り替えスピード")]
	private float changeoverSpeed = 3;

	[SerializeField][DisplayName("アニメーター")]
	private Animator animator;

	/// <summary>
	/// Grows only while not in panorama and while the camera is not zoomed. It is reset by a mouse
	/// press, by the switch to panorama and by ChangePanorama.
	/// </summary>
	private float elapsedTime = 0.0f;
	/// <summary>
	/// Set when the zoom-out starts and cleared only in EndZoomIn, so it stays true for the whole
	/// zoom-in animation. While it is true, OnRoomButton ignores rooms.
	/// </summary>
	private bool panorama = false;

	/// <summary>
	/// The map dialog.
	/// </summary>
	private RoomSimpleMapModalController mapDialog;

	/// <summary>
	/// The panorama button.
	/// </summary>
	private ButtonComponent panoramaButton;


	public void TutorialViewActionPrep() { this.ViewActionPrep(); }
	public void TutorialViewActionInstantiate() { this.ViewActionInstantiate(); }
	/// <summary>
	/// Runs the normal will-appear work first, so rooms and buttons are set up before the tutorial
	/// disables buttons and starts its coroutine.
	/// </summary>
	public void TutorialViewActionWillApper() {
		this.ViewActionWillApper();
		PlayTutorialStep();
	}
	public void TutorialViewActionDidApper() { this.ViewActionDidApper(); }
	public void TutorialViewActionWillDisappear() { this.ViewActionWillDisappear(); }


	/// <summary>
	/// Forces game time to stop unless it is already stopped, and disables every navigation button
	/// so that only the tutorial marker can be used. The method is also the callback given to
	/// RequestStepDone, so it runs again after a step is done and dispatches on the new step.
	/// FINISH_DECIDE_ROOM and ADV_EVENT share one coroutine, and any other step falls through to
	/// the talent board.
	/// </summary>
	private void PlayTutorialStep() {
		if (!GameTimeManager.isForceStop) {
			GameTimeManager.ForceStop();
		}
		if (mapButton != null) {
			mapButton.enabled = false;
		}
		if (outingButton != null) {
			outingButton.enabled = false;
		}
		if (sidestoryButton != null) {
			sidestoryButton.enabled = false;
		}
		if (studioButton != null) {
			studioButton.enabled = false;
		}
		if (panoramaButton != null) {
			panoramaButton.enabled = false;
		}

		switch (TutorialManager.tutorialStep) {
		case TutorialManager.STEP.APARTMENT_TOP:
			StartCoroutine(IPlayTutorialApartmentTop());
			break;
		case TutorialManager.STEP.DECIDE_ROOM:
			StartCoroutine(IPlayTutorialDecideRoom());
			break;
		case TutorialManager.STEP.FINISH_DECIDE_ROOM:
			StartCoroutine(IPlayTutorialAdvEvent());
			break;
		case TutorialManager.STEP.ADV_EVENT:
			StartCoroutine(IPlayTutorialAdvEvent());
			break;
		default:
			StartCoroutine(IPlayTutorialMeltaniaBoard());
			break;
		}
	}

	/// <summary>
	/// Acts only at zoom Level0; at other levels it ends at once. It triggers the scale button and
	/// then polls the camera's orthographic size to wait for the zoom to settle.
	/// </summary>
	private IEnumerator ITutorialMarkerToScaleButton() {
		var apartMgr = ContentsBehaviour<ApartmentManager>.Instance;
		var zoomLevel = apartMgr.zoomLevel;
		if (zoomLevel == AppDefine.ZoomLevel.Level0) {
			bool isPushedButton = true;
			ApartmentManager.OnScaleButton();
			while (isPushedButton == false) {
				yield return null;
			}
			bool isMoved = false;
			float preSize = apartMgr.GetApartmentCamera().orthographicSize;
			// Waits for the size to change, then for a frame where it stays the same. Sizes 10,
			// 10, 9, 8, 8 set isMoved at 9 and break at the second 8.
			while (true) {
				yield return null;
				float size = apartMgr.GetApartmentCamera().orthographicSize;
				if (isMoved == false) {
					isMoved = preSize != size;
				}
				else {
					if (size == preSize) {
						break;
					}
				}
				preSize = size;
			}
		}
		
	}

	/// <summary>
	/// Rebinds the tutorial overlay to the apartment camera and canvas, so the downward arrow is
	/// placed over the room in apartment space. The arrow's button is looked up on the marker
	/// itself, then in its children.
	/// </summary>
	private void TutorialMoveToTargetRoom(ApartmentRoomView target) {
		var apartMgr = ContentsBehaviour<ApartmentManager>.Instance;
		var cam = apartMgr.GetApartmentCamera();

		ContentsBehaviour<TutorialManager>.Instance.HideAll();
		ContentsBehaviour<TutorialManager>.Instance.Init(apartMgr.GetApartmentCamera(), apartMgr.GetApartmentCanvas());
		var marker = ContentsBehaviour<TutorialManager>.Instance.ShowMarker(target, TutorialManager.MARKER_TYPE.DOWNER_ARROW, 100f, true, cam, TutorialManager.SHADOW_TYPE.WHITE);
		var btn = marker.GetComponent<ButtonComponent>();
		if (btn == null) {
			btn = marker.transform.GetComponentInChildren<ButtonComponent>();
		}
		
		// A click opens the room through target.OnButton and hides the overlay. It then points the
		// tutorial manager back at the scene's modal camera and canvas for the next screen.
		btn.SetBtnInit(() => {
			target.OnButton();
			ContentsBehaviour<TutorialManager>.Instance.HideAll();

			var scene = AppSceneManager.CurrentScene<AppScene>();
			if (null != scene) {
				ContentsBehaviour<TutorialManager>.Instance.Init(scene.modalCamera, scene.modalCanvas);
			}
		}, 0, ButtonComponent.Trigger.OnClick, true);
	}

	private IEnumerator IPlayTutorialApartmentTop() {
		// The step is reported done only after the navi message coroutine finishes.
		// PlayTutorialStep is passed as the callback so the next step starts from here.
		yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 9001), new Vector2(0.4f, 0.5f)));
		ContentsBehaviour<TutorialManager>.Instance.RequestStepDone(TutorialManager.STEP.APARTMENT_TOP, PlayTutorialStep);
	}

	private IEnumerator IPlayTutorialDecideRoom() {
		yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 9002), new Vector2(0.4f, 0.5f)));
		yield return StartCoroutine(ITutorialMarkerToScaleButton());
		yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 9011), new Vector2(0.4f, 0.5f)));

		ApartmentRoomView target = null;
		var roomList = ContentsBehaviour<ApartmentManager>.Instance.GetRoomViewList();
		// Keeps the last empty room in list order. For rooms 1 to 4 with rooms 2 and 4 empty, room
		// 4 is picked.
		foreach (var room in roomList) {
			if (room.isEmpty) {
				target = room;
			}
		}
		yield return StartCoroutine(ContentsBehaviour<ApartmentManager>.Instance.SmoothMoveCamera(target.cacheTransform.position, 2f));

		TutorialMoveToTargetRoom(target);
	}

	private IEnumerator IPlayTutorialAdvEvent() {
		// The white shadow covers the screen while the zoom and the room choice run.
		ContentsBehaviour<TutorialManager>.Instance.ShowShadow(TutorialManager.SHADOW_TYPE.WHITE, null);
		yield return StartCoroutine(ITutorialMarkerToScaleButton());

		// Builds each character's highest card rarity from all owned cards. Cards for character 5
		// with rarities 2 and 4 give 5 → 4.
		var charaCardRareData = new Dictionary<int, int>(); // chara_id, rare
		foreach (UserCardData card in Cache.user.card.Values) {
			int charaId = card.mstCard.charactorId;
			int rareNo = card.mstCard.rarityId;
			
			if (!charaCardRareData.ContainsKey(charaId)) {
				charaCardRareData.Add(charaId, rareNo);
			}
			else {
				if (charaCardRareData[charaId] < rareNo) {
					charaCardRareData[charaId] = rareNo;
				}
			}
		}

		var apartMgr = ContentsBehaviour<ApartmentManager>.Instance;
		// Starting at int.MinValue lets the first occupied room win. The strict > keeps the
		// earlier room when two residents tie on rarity.
		int maxRare = int.MinValue;
		ApartmentRoomView target = null;
		var roomList = apartMgr.GetRoomViewList();
		foreach (var room in roomList) {
			if (room.CurrentResident != null) {
				var charaInfo = room.CurrentResident.myData;
				// The dictionary indexer throws KeyNotFoundException for a resident whose charaId
				// has no owned card.
				var rare = charaCardRareData[charaInfo.charaId];
				if (rare > maxRare) {
					target = room;
					maxRare = rare;
				}
			}
		}

		yield return StartCoroutine(ContentsBehaviour<ApartmentManager>.Instance.SmoothMoveCamera(target.cacheTransform.position, 2f));

		// 表情変更
		SDCharaView charaView = target.cacheTransform.GetComponentInChildren<SDCharaView>();
		// Switches the resident's SD image to the EVENT type on the UI sorting layer before the
		// marker is shown.
		if (charaView != null) {
			string layerName = UtilUnitySettingReader.GetSortingLayerName(UtilUnitySettingReader.SortingLayers.UI);
			charaView.InitSDChara((int)SDCharaView.SD_IMAGE_TYPE_NO.EVENT, layerName, -1);
		}

		TutorialMoveToTargetRoom(target);
	}

	private IEnumerator IPlayTutorialMeltaniaBoard() {
		string message = AppTextData.GetText("Tutorial", 9220);
		// Uses the built-in message when the text table returns null or empty.
		if (string.IsNullOrEmpty(message)) {
			message = "では最後に、タレントの育成をしてみましょう！";
		}
		yield return StartCoroutine(PlayTutorialNaviMessage(message, new Vector2(0.6f, 0.6f)));

		AppScene scene = AppSceneManager.CurrentScene<AppScene>();
		// Inside an AppScene, the tutorial is rebound to the modal camera and header button 2 is
		// pushed. Without a scene, the TALENT_TOP page is opened directly.
		if (null != scene) {
			ContentsBehaviour<TutorialManager>.Instance.Init(scene.modalCamera, scene.modalCanvas);

			int toPageId = 2; //育成
			scene.headerCtrl.ForceTargetButtonPush(toPageId);
		}
		else {
			Syrobex.PageManager.Open("TALENT_TOP");
		}
	}
	
	/// <summary>
	/// Sets the panorama button.
	/// </summary>
	/// <param name="button">Button.</param>
	public void SetPanoramaButton(ButtonComponent button) {
		panoramaButton = button;
	}

	/// <summary>
	/// The page.
	/// </summary>
	private ApartmentPageController _page;
	/// <summary>
	/// Fetched from PageManager and cached on first use. While the lookup returns null, each access
	/// tries again.
	/// </summary>
	private ApartmentPageController page {
		get {
			if (null == _page) {
				_page = Syrobex.PageManager.GetCurrentPage<ApartmentPageController>();
			}
			return _page;
		}
	}


	/// <summary>
	/// Passed to the outing monitor modal. It becomes true the first time the button is pressed
	/// while the outing is complete, and is never cleared in this class.
	/// </summary>
	private bool isShowCompleteOuting = false;

	/// <summary>
	/// The five serialized buttons are bound without null checks, so each one must be assigned or
	/// Awake throws NullReferenceException.
	/// </summary>
	void Awake() {
		// フィールド上のボタンイベント追加
		mapButton.SetBtnInit(this.OnMapButton);
		outingButton.SetBtnInit(this.OnOutingButton);
		screenButton.SetBtnInit(this.OnScreenButton);
		sidestoryButton.SetBtnInit(this.OnSideStoryButton);
		studioButton.SetBtnInit(this.OnStudioButton);

		if (null != levelWindow) {
			levelWindow.fadingSpeed = this.changeoverSpeed;
		}
	}

	protected override void Update() {
		base.Update();
		// The idle timer runs only after the panel has fully appeared, while the apartment manager
		// exists and no tutorial is active.
		if (baseStatus != BASE_STATUS.DID_APPER) {
			return;
		}

		if (null == ContentsBehaviour<ApartmentManager>.Instance) {
			return;
		}

		if (TutorialManager.isTutorial) {
			return;
		}

		if (this.panorama == false) {
			if (ContentsBehaviour<ApartmentManager>.Instance.IsZoomCamera == false) {
				this.elapsedTime += Time.deltaTime;
			}

			// Crossing the threshold starts the same zoom-out as ChangePanorama, but it locks
			// scrolling and always uses changeoverSpeed.
			if (this.CHANGEOVER_TIME < this.elapsedTime) {
				this.panorama = true;
				this.elapsedTime = 0;
				this.panoramaButton.State = this.panorama;
				ContentsBehaviour<ApartmentManager>.Instance.LockScroll(true);
				ContentsBehaviour<ApartmentManager>.Instance.ZoomCamera(AppDefine.ZoomLevel.Level0, ApartmentManager.PanoramaOrthographicSize, this.changeoverSpeed, this.EndZoomOut);

				if (null != levelWindow) {
					levelWindow.ViewWillApper();
				}
			}

			// Checked after the threshold test, every frame. Holding the button keeps the timer at
			// zero, so the panorama never starts while the user is pressing.
			if (Input.GetMouseButton(0)) {
				this.elapsedTime = 0;
			}
		}
	}

	public override void InitializeOnlyOpen() {
		// Clearing displayed makes the next prep request the server again, preload icons again and
		// re-initialise the rooms.
		displayed = false;
		if (null != ContentsBehaviour<ApartmentManager>.Instance) {
			ContentsBehaviour<ApartmentManager>.Instance.ResetScrollPosition();
		}
	}

	/// <summary>
	/// View action prep.
	/// </summary>
	protected override void ViewActionPrep() {
		// Makes the panel the first sibling, so it is drawn beneath its sibling UI.
		this.transform.SetAsFirstSibling();

		// The manager's scale button is routed to OnPanoramaButton.
		ContentsBehaviour<ApartmentManager>.Instance.scalingEvent = this.OnPanoramaButton;

		// Once the panel has displayed, the server request is skipped and prep completes at once.
		// Otherwise ResponseSuccessTop calls ViewPreped after the response.
		if (displayed) {
			this.ViewPreped();
		}
		else {
			this.RequestTop();
		}

		ContentsBehaviour<ApartmentManager>.Instance.EnableCamera();

		GameTimeManager.ShowGameTime(true);
		GameTimeManager.Play();
	}

	protected override void AddPreloadResource(ref ResourceDownLoad downloader) {
		// Communication item icons are queued only on the first display, together with the server
		// request.
		if (!displayed) {
			foreach (var item in Cache.user.itemCommunication.Values) {
				downloader.AddItemIcon(item.itemData);
			}
		}
	}

	protected override void ClearPreloadResource(ref ResourceDownLoad downloader) {
		downloader.accessList.Clear();
	}

	/// <summary>
	/// View action will apper.
	/// </summary>
	protected override void ViewActionWillApper() {
		//ホームとタブが隠れないように出し分ける
		if (null != ContentsBehaviour<ApartmentManager>.Instance) {
			ContentsBehaviour<ApartmentManager>.Instance.SwitchBackground(false);
			// The second argument is true only on the first display.
			ContentsBehaviour<ApartmentManager>.Instance.InitRoom(this.OnRoomButton, !displayed);
			ContentsBehaviour<ApartmentManager>.Instance.LockScroll(false);
		}
		if (!displayed) {
			// On first display this calls ChangePanorama with speed 0. If panorama is false, that
			// starts a zoom-out at speed 0; if it is already true, it zooms in at changeoverSpeed.
			this.ChangePanorama(0);
		}
		
		if (null != levelWindow) {
			levelWindow.UpdateData();
		}

		//ゲーム時間を制御
		GameTimeManager.Play();

		if (null != page) {
			page.ActiveScaleButton(true);
		}

		// 親密度新着が存在しているか？
		objNewClosnessBadge.SafeActive(Cache.user.isNewClosenessStory);
		// activeInHierarchy also depends on the parents, so the trigger fires only when the badge
		// can actually be seen.
		if (objNewClosnessBadge.activeInHierarchy) {
			animator.SetTrigger("ShowCommuBadge");
		}

		// The base call comes last, after rooms, level data and the badge are set.
		base.ViewActionWillApper();
	}

	/// <summary>
	/// View action will disappear.
	/// </summary>
	protected override void ViewActionWillDisappear() {
		if (ContentsBehaviour<ApartmentManager>.Instance != null) {
			// Reverses the SwitchBackground(false) call made in ViewActionWillApper.
			ContentsBehaviour<ApartmentManager>.Instance.SwitchBackground(true);
		}

		objNewClosnessBadge.SafeActive(false);

		base.ViewActionWillDisappear();
	}

	/// <summary>
	/// Raises the room button event.
	/// </summary>
	/// <param name="room">Room.</param>
	public void OnRoomButton(ApartmentRoomView room) {

		// 複数タッチで発火しない対応
		if (!TutorialManager.isTutorial && 1 < Input.touchCount) {
			return;
		}

		// 一回発火した後はなにもしない
		if (!gameObject.activeInHierarchy) {
			return;
		}

		// パノラマ画面では動作しない
		if (panorama) {
			return;
		}

		// 通信中は無効化
		if (null != ContentsBehaviour<AccessMonoManager>.Instance && ContentsBehaviour<AccessMonoManager>.Instance.isProcess) {
			return;
		}

		if (null != room) {
			AppDebug.Log("OnRoomButton " + room.RoomNumber);
			// A glitter room sends an update request with its stored glitter number. Any other
			// room opens the focus page with the room as its argument.
			if (room.isGlitter) {
				var glitterData = Cache.user.GetGlitterData(room.RoomNumber);
				if (null != glitterData && null != ContentsBehaviour<ApartmentManager>.Instance) {
					ContentsBehaviour<ApartmentManager>.Instance.RequestUpdateGlitter(room.RoomNumber, glitterData.glitterNo, room);
				}
			}
			else {
				Syrobex.PageManager.Open("APARTMENT_FOCUS_ROOM", false, room);
			}
		}
	}

	/// <summary>
	/// Raises the outing button event.
	/// </summary>
	public void OnOutingButton() {
		if (Cache.user.IsOuting()) {
			// OnOutingButton is also given to the modal as a callback, so the modal can reopen it.
			// When no outing is running, the outing top page opens instead.
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Apartment/OutingMonitorModal"), true, (ctrl) => {
				var outingModal = ctrl as OutingMonitorModalController;
				if (null != outingModal) {
					outingModal.SetData(OnOutingDialogShortcutDecide ,OnOutingDialogCompleteDecide, OnOutingButton, isShowCompleteOuting);
				}
			});

			var outingData = Cache.user.GetUserOutingData();
			if (outingData.IsComplete && !isShowCompleteOuting) {
				isShowCompleteOuting = true;
			}
		}
		else {
			Syrobex.PageManager.Open("OUTING_TOP", true);
		}
	}

	/// <summary>
	/// Raises the room assign button event.
	/// </summary>
	public void OnRoomAssignButton() {
		AppDebug.Log("OnRoomAssignButton");
		Syrobex.PageManager.Open("APARTMENT_ROOM_ASSIGN", false);
	}

	/// <summary>
	/// Raises the side story button event.
	/// </summary>
	public void OnSideStoryButton() {
		// Opens the side story page with AddOpen rather than Open, passing -1 and two true flags.
		Syrobex.PageManager.AddOpen("SIDE_STORY_TOP", true, -1, true);
	}

	/// <summary>
	/// Raises the event
	/// </summary>
	public void OnStudioButton() {
		Syrobex.PageManager.NewOpen("STUDIO_TOP", true, "APARTMENT_TOP");
	}

	/// <summary>
	/// Raises the screen button event.
	/// </summary>
	public void OnScreenButton() {
		// Acts only in panorama. EndZoomIn clears the flag when the zoom-in ends, so repeated taps
		// during the zoom call ZoomCamera again.
		if (panorama) {
			panoramaButton.State = false;
			ContentsBehaviour<ApartmentManager>.Instance.ZoomCamera(AppDefine.ZoomLevel.Level1, ApartmentManager.DefaultOrthographicSize, this.changeoverSpeed, this.EndZoomIn);
		}
	}

	public void OnPanoramaButton()
	{
		// The manager's scale event is ignored while the panel is not shown.
		if (isShow) {
			this.ChangePanorama(this.changeoverSpeed);
		}
	}

	/// <summary>
	/// Toggles the view. Zooming out uses the given speed, but zooming in always uses
	/// changeoverSpeed.
	/// </summary>
	public void ChangePanorama(float speed) {
		if (panorama) {
			panoramaButton.State = false;
			ContentsBehaviour<ApartmentManager>.Instance.ZoomCamera(AppDefine.ZoomLevel.Level1, ApartmentManager.DefaultOrthographicSize, this.changeoverSpeed, this.EndZoomIn);
		}
		else {
			this.panorama = true;
			this.elapsedTime = 0;
			this.panoramaButton.State = this.panorama;
			ContentsBehaviour<ApartmentManager>.Instance.ZoomCamera(AppDefine.ZoomLevel.Level0, ApartmentManager.PanoramaOrthographicSize, speed, this.EndZoomOut);

			if (null != levelWindow) {
				levelWindow.ViewWillApper();
			}
		}
	}

	/// <summary>
	/// Ends the zoom in.
	/// </summary>
	private void EndZoomIn() {
		// Clears panorama, unlocks scrolling and disables the screen button until EndZoomOut
		// enables it on the next zoom-out.
		panorama = false;

		if (null != panoramaButton) {
			panoramaButton.State = panorama;
		}

		ContentsBehaviour<ApartmentManager>.Instance.LockScroll(false);

		if (null != screenButton) {
			screenButton.Disable();
		}
	}

	/// <summary>
	/// Ends the zoom out.
	/// </summary>
	private void EndZoomOut() {
		if (null != screenButton) {
			screenButton.Enable();
		}
	}

	/// <summary>
	/// Raises the map button event.
	/// </summary>
	private void OnMapButton() {
		// The process counter blocks repeated presses until the skit-end callback decrements it.
		if (isProcess) {
			return;
		}

		ProcessIncrement();

		var scene = AppSceneManager.CurrentScene<MainScene>();
		scene.headerCtrl.ActivateHeader(false);

		GameTimeManager.Stop();
		ContentsBehaviour<ApartmentManager>.Instance.BackRoom();
		// WaitSkit takes two callbacks. The first shows the wait screen and doubles game speed;
		// the second restores the speed, hides the wait screen and opens the room settings page.
		StartCoroutine(ContentsBehaviour<ApartmentManager>.Instance.WaitSkit(()=>{
			this.page.ActiveWaitScreen(true);
			GameTimeManager.SetElapsedSpeed(2f);
		}, ()=>{
			ProcessDecrement();
			var mscene = AppSceneManager.CurrentScene<MainScene>();
			mscene.headerCtrl.ActivateHeader(false);
			GameTimeManager.ResetElapsedSpeed();

			this.page.ActiveWaitScreen(false);
			Syrobex.PageManager.Open("APARTMENT_SETTING_ROOM", true);

		}));
	}

	/// <summary>
	/// Raises the load map modal event.
	/// </summary>
	/// <param name="modal">Modal.</param>
	private void ReceiveLoadMapModal(ModalController modal) {
		// A modal of any other type leaves mapDialog null and gets no data. A matching modal
		// receives every user apartment room in Normal mode.
		this.mapDialog = modal as RoomSimpleMapModalController;

		if (null != this.mapDialog) {
			this.mapDialog.SetData(UtilSystem.CastCollectionToList<UserApartmentRoomData>(Cache.user.apartmentRoom.Values), RoomSimpleMapModalController.ModalMode.Normal);
		}
	}

	/// <summary>
	/// Raises the outing dialog shortcut decide event.
	/// </summary>
	///  <param name="useAp">Use AP.</param>
	private void OnOutingDialogShortcutDecide(int useAp) {
		// Spends the given AP on a shortened outing and reopens the outing flow through
		// OnOutingButton when done.
		ContentsBehaviour<ApartmentManager>.Instance.RequestShortTimeOuting(useAp, this.OnOutingButton);
	}
	
	/// <summary>
	/// Raises the outing dialog complete decide event.
	/// </summary>
	private void OnOutingDialogCompleteDecide() {
		ContentsBehaviour<ApartmentManager>.Instance.RequestCompleteOuting(null);
	}

	/// <summary>
	/// Requests the home top.
	/// </summary>
	private void RequestTop() {
		// Only the success handler is passed; the other handler arguments are null.
		this.RequestApiAccess("dormitory/top", null, this.ResponseSuccessTop, null, null, Access.LOADER_TYPE.Normal);
	}
	
	/// <summary>
	/// Responses the success home top.
	/// </summary>
	/// <param name="access">Access.</param>
	/// <param name="data">Data.</param>
	private void ResponseSuccessTop(ServerAccess access = null, AppData data = null) {
		AppDebug.Log("↓--- ResponseSuccessHomeTop");
		AppDataDump.DumpData(data);
		AppDebug.Log("↑--- ResponseSuccessHomeTop");

		// Each key under "action" is optional. "rooms" is read only inside "dormitory_info", and
		// ViewPreped runs whichever keys are present.
		var action = data["action"];

		if (action.ContainsKey("dormitory_info")) {
			var dormitoryData = action["dormitory_info"];
			Cache.user.UpdateApartment(dormitoryData);
			
			if (dormitoryData.ContainsKey("rooms")) {
				Cache.user.UpdateRoom(dormitoryData["rooms"]);
			}
		}
		if (action.ContainsKey("released_side_story_ids")) {
			ContentsBehaviour<ApartmentManager>.Instance.AddOpenSideStory(action["released_side_story_ids"]);
		}
		if (action.ContainsKey("new_costume_chara_ids")) {
			Cache.user.UpdateNewCosCharaIds(action["new_costume_chara_ids"]);
		}
		if (action.ContainsKey("new_sidestory_closeness_chara_ids")) {
			Cache.user.UpdateClosenessCharaIds(action["new_sidestory_closeness_chara_ids"]);
		}


		this.ViewPreped();
	}
}
