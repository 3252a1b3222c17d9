/*
 * Drives the panel shown while the apartment camera is zoomed in on one room. It enables the
 * room's action buttons according to whether the room is shared, empty or occupied. It turns
 * scroll drags into camera moves that can hop to a neighbouring room, and it plays the wish,
 * intimacy and peek side-story sequences tied to the current resident. Prep picks the room and
 * hooks the scroll, Instantiate starts a voice download whose completion refreshes the buttons
 * through InitCore, and WillApper focuses the camera and plays any queued wish intro before the
 * panel reports that it has appeared. Coroutines hand progress to each other through shared flags
 * such as isFinishAnimation, beginWish, cancelWishCoroutine and isEndWishEffect. The tutorial
 * entry points wrap the same lifecycle calls and add marker-guided steps chosen by the current
 * tutorial step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Syrobex;
using UnityEngine.EventSystems;
using System;

public class ApartmentFocusRoomPanelController : PanelController, ITutorial, IAnimatorMessage
{
	///<summary>対象キャラ（針生 彰）ID<summary>
	private const int TUTORIAL_CHARA_ID_SHUN = 11;

	///<summary>対象キャラ（槙 一）ID<summary>
	private const int TUTORIAL_CHARA_ID_HAJIME = 1;

	/************************************************************/
	/* Doc                                                      */
	/************************************************************/

	[SerializeField]
	protected GameObject gmoRoot;
	/// <summary>
	/// 部屋決め
	/// </summary>
	[SerializeField]
    [DisplayName("部屋決めボタン")]
	private ButtonComponent assignButton;
	/// <summary>
	/// 模様替え
	/// </summary>
	[SerializeField]
    [DisplayName("模様替えボタン")]
	private ButtonComponent makeoverButton;
	/// <summary>
	/// 退去
	/// </summary>
	[SerializeField]
	[DisplayName("退去ボタン")]
	private ButtonComponent removeButton;

	/// <summary>
	/// 覗き見。
	/// </summary>
	[SerializeField]
	[DisplayName("覗き見めがねボタン")]
	private ButtonComponent shorcutButton;
	/// <summary>
	/// 本のアイコン。
	/// </summary>
	[SerializeField]
	[DisplayName("覗き見めがね")]
	private ItemDataView itemIcon;
	/// <summary>
	/// 衣装
	/// </summary>
	[SerializeField]
	[DisplayName("着替えボタン")]
	private ButtonComponent costumeButton;
	/// <summary>
	/// プロフィール
	/// </summary>
	[SerializeField]
	[DisplayName("プロフィールボタン")]
	private ButtonComponent profileButton;
	/// <summary>
	/// アイテム使用
	/// </summary>
	[SerializeField]
	[DisplayName("アイテムボタン")]
	private ButtonComponent itemButton;
	/// <summary>
	/// アルバム
	/// </summary>
	[SerializeField]
	[DisplayName("ストーリーボタン")]
	private ButtonComponent storyButton;

	/// <summary>
	/// 親密度。
	/// </summary>
	[SerializeField]
	[DisplayName("親密度")]
	private CharaProfileIntimacyView intimacyView;
	/// <summary>
	/// おねがい。
	/// </summary>
	[SerializeField]
	[DisplayName("おねがい")]
	private ButtonComponent requestButton;
	/// <summary>
	/// おねがいアイテムアイコン
	/// </summary>
	[SerializeField]
	[DisplayName("おねがいアイコン")]
	private ItemDataView requestItem;

	/// <summary>
	/// おねがい演出スキップボタン
	/// </summary>
	[SerializeField]
	[DisplayName("おねがいスキップ")]
	private ButtonComponent wishSkipButton;

	/// <summary>
	/// おねがい。
	/// </summary>
	[SerializeField]
	[DisplayName("おねがい")]
	private WishButtonView wishButtonView;

	[SerializeField]
    [DisplayName("衣装newバッジ")]
	private GameObject gmoCosNew;

	[SerializeField]
    [DisplayName("コミュバッジ")]
	private GameObject objCommuBadge;

	protected ApartmentRoomView roomView;

	private Animator myAnimator;

	/// <summary>
	/// Set by OnBack and by the tutorial back step once PageManager.Back succeeds, so
	/// ViewActionWillDisappear takes the zoom-out path instead of the hand-off path; cleared again
	/// there and in ViewActionPrep.
	/// </summary>
	protected bool isUnFocus = false;

	/// <summary>
	/// Pointer position minus the screen centre, captured in OnBeginDrag and subtracted in OnDrag
	/// so the camera target starts at the centre instead of jumping to the finger.
	/// </summary>
	private Vector2 offset = new Vector2 (0, 0);

	protected UniScrollRect scroll;

	/// <summary>
	/// True once the panel's appear or disappear animation has ended; drags are ignored until then,
	/// and WaitAnimation spins on it.
	/// </summary>
	private bool isFinishAnimation = false;

	/// <summary>
	/// Taps needed before an intimacy request; 100 holds only until Awake replaces it with the
	/// master-data count.
	/// </summary>
	private int INTIMACY_UP_TAP_COUNT = 100;

	/// <summary>
	/// Counts taps on the current resident; reset after a request, on back, on room removal, when
	/// the resident changes and when a drag lands on a different room.
	/// </summary>
	private int tapCount = 0;

	/// <summary>
	/// Resident seen by the previous InitCore, compared by chara id so that a new occupant starts
	/// from zero taps.
	/// </summary>
	private Resident preResident = null;

	/// <summary>
	/// Scroll content position saved by InitScroll and written back by ResetScroll; EndMoveCamera
	/// zeroes it after a drag moves the camera to another room.
	/// </summary>
	private Vector3 preContentsLocalPos = Vector3.zero;

	/// <summary>
	/// Set true only at the very end of SuccessWishCore; the tutorial's
	/// ITutorialWaitWishGrantEffect polls it to know when the grant sequence is over.
	/// </summary>
	private bool isEndWishEffect = false;

	/// <summary>
	/// Prefab spawned by FlyingHeart for each heart that flies to the intimacy view.
	/// </summary>
	public GameObject effectPrefab;

	/// <summary>
	/// Pending wish-intro coroutine built by CheckWish; PlayWishEffect runs it and BeginWishCore
	/// clears it at its end, so a queued intro plays once.
	/// </summary>
	private IEnumerator beginWish = null;

	/************************************************************/
	/* Local                                                    */
	/************************************************************/

	private ApartmentPageController page;

	/** 覗き見ボタンのCanvasGroup */
	private Syrobex.AppendCanvasGroup shorcutButtonGroup;

	/** 覗き見ボタンのText */
	private Text[] shorcutButtonLabels;

	/// <summary>
	/// Running CancelWish coroutine owned by the ApartmentManager instance; non-null while the
	/// disappointed motion plays, and SuccessWishCore waits for it to clear.
	/// </summary>
	private IEnumerator cancelWishCoroutine = null;
	/// <summary>
	/// Set between an accepted OnBeginDrag and OnEndDrag; OnDrag and OnEndDrag act only while it is
	/// set, and isButtonEnable refuses taps meanwhile.
	/// </summary>
	private bool isBeginDrag;
	/// <summary>
	/// True while BeginWishCore runs; OnBack is ignored and the skip button may speed up time
	/// during it.
	/// </summary>
	private bool isPlayingWish;

	/// <summary>
	/// Closeness rewards parsed from the last intimacy or wish-grant response; ShowClosenessUpModal
	/// opens them and then drops them.
	/// </summary>
	private ClosenessRewardModalManager closenessManager;

	/** チュートリアルフロー */

	/// <summary>
	/// チュートリアルの再生。
	/// </summary>
	public void TutorialViewActionPrep()
	{
		// Clears the drag hooks that Prep installed and then turns both axes off, so isScroll is
		// false and ordinary drags are ignored during the tutorial.
		ViewActionPrep();

		ResetScroll(true);
		DisableScroll();
	}

	public void TutorialViewActionInstantiate()
	{
		ViewActionInstantiate();
	}

	public void TutorialViewActionWillApper()
	{
		ViewActionWillApper();

		// Runs after the normal WillApper, so the focus coroutine has already started when the
		// step-specific guidance begins.
		PlayTutorialStep();
	}

	/// <summary>
	/// 表示完了。
	/// </summary>
	public void TutorialViewActionDidApper()
	{
		ViewActionDidApper();
	}

	public void TutorialViewActionWillDisappear()
	{
		ViewActionWillDisappear();
	}

	/// <summary>
	/// チュートリアルの各ステップを再生。
	/// </summary>
	private void PlayTutorialStep()
	{
		// Every tutorial step forces game time to stop; the check avoids a second ForceStop when
		// one is already in effect.
		if (!GameTimeManager.isForceStop)
		{
			GameTimeManager.ForceStop();
		}

		switch (TutorialManager.tutorialStep)
		{
		case 62:               // 部屋決めボタンの案内。
			StartCoroutine(IPlayTutorialDecideRoom());
			break;

		case 63:          // ADVイベント発生の案内。
		case 64:          // ADVイベント発生後の案内。
			StartCoroutine(IPlayTutorialAdvEvent());
			break;

		// Any other step leaves the panel through the normal back path.
		default:    // デフォルトの処理。
			OnBack();
			break;
		}
	}

	//ApartmentManager.scalingEvent()から流用
	private IEnumerator ITutorialBackToRoom()
	{
		// Calls BackRoom with 0, then waits on WaitSkit: the first callback shows the wait screen
		// and doubles elapsed speed, the second restores both.
		ContentsBehaviour<ApartmentManager>.Instance.BackRoom(0);

		bool isEndRun = true;
		StartCoroutine(ContentsBehaviour<ApartmentManager>.Instance.WaitSkit(() =>
			{
				isEndRun = false;
				page.ActiveWaitScreen(true);
				GameTimeManager.SetElapsedSpeed(2.0f);
			},
			() =>
			{
				isEndRun = true;
				GameTimeManager.ResetElapsedSpeed();
				page.ActiveWaitScreen(false);
			}));
		// Loops only while the start callback has run and the end callback has not; isEndRun
		// starts true, so the loop waits only after WaitSkit reports its start.
		while (!isEndRun)
		{
			yield return null;
		}
	}

	/// <summary>
	/// 部屋決めチュートリアルの演出。
	/// </summary>
	private IEnumerator IPlayTutorialDecideRoom()
	{
		// Only the room-assign button stays usable, and the peek button is switched off so the
		// marker is the one thing to press.
		assignButton.enabled = true;
		assignButton.State = true;

		shorcutButton.enabled = false;
		shorcutButton.State = false;

		yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 9021), new Vector2(0.6f, 0.5f)));
		// Waits until the panel's animator has left its Start and Appear states before placing the
		// marker on the button.
		if (null != myAnimator)
		{
			while (true)
			{
				AnimatorStateInfo state = myAnimator.GetCurrentAnimatorStateInfo(0);
				if (state.IsName("Start") || state.IsName("Appear"))
				{
					yield return null;
				}
				else
				{
					break;
				}
			}
		}
		// ShowMarker returns a copy of the button, and the copy is wired to the same room-assign
		// handler as the real button.
		GameObject copy = ContentsBehaviour<TutorialManager>.Instance.ShowMarker(assignButton, TutorialManager.MARKER_TYPE.LEFT_ARROW, 100, true);
		ButtonComponent button = copy.GetComponent<ButtonComponent>();
		button.SetBtnInit(OnRoomAssignButton);
	}

	/// <summary>
	/// 効果Adv後、Wishチュートリアルの演出。
	/// </summary>
	private IEnumerator IPlayTutorialAdvWish()
	{
		assignButton.enabled = false;
		assignButton.State = false;

		shorcutButton.enabled = false;
		shorcutButton.enabled = false;

		// Returns residents to their rooms first, then starts the event sequence without waiting
		// for it.
		yield return StartCoroutine(ITutorialBackToRoom());
		StartCoroutine(IPlayTutorialAdvEvent());
	}

	//おねがいボタンが表示されるまで待機させる
	private void OnTutorialWishButton()
	{
		// Clears the tutorial overlays first; the wish modal opens only when the resident's user
		// data carries wish data.
		ContentsBehaviour<TutorialManager>.Instance.HideAll();

		Resident resident = roomView.CurrentResident;
		if (resident != null)
		{
			UserCharaData uCharaData = Cache.user.GetUserChara((resident != null) ? resident.charaId : 0);
			MstWishData data = uCharaData.wishData;
			if (data != null)
			{
				ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Apartment/WishModal"), true, TutorialReceiveWishDialog);
			}
		}
	}

	/// <summary>
	/// Matches ReceiveWishDialog except that accepting goes to the tutorial decide handler; cancel
	/// and payment use the normal handlers.
	/// </summary>
	private void TutorialReceiveWishDialog(ModalController modal)
	{
		WishModalController ctrl = modal as WishModalController;
		if (null != ctrl)
		{
			Resident resident = roomView.CurrentResident;
			UserCharaData uCharaData = Cache.user.GetUserChara(resident != null ? resident.charaId : 0);
			ctrl.SetData(uCharaData.charaId, uCharaData.wishId, OnTutorialWishDialogDecideButton, OnWishDialogCancelButton, OnWishDialogPaymentButton);
		}
	}

	/// <summary>
	/// Unlike OnWishDialogDecideButton this does not require isWish, so the tutorial grant is sent
	/// whenever the resident has user data.
	/// </summary>
	private void OnTutorialWishDialogDecideButton()
	{
		Resident resident = roomView.CurrentResident;
		if (resident != null && resident.myData != null)
		{
			GameTimeManager.Stop();
			TutorialRequestWishGrant(resident.myData.wishId, false);
		}
	}

	/// <summary>
	/// Posts the wish to the tutorial step endpoint with step 63 instead of wish/grant; the normal
	/// grant parser handles the response, and the tutorial wait follows.
	/// </summary>
	public void TutorialRequestWishGrant(int wish_id, bool vmoney)
	{
		IDictionary<object, object> jsonDictionary = new Dictionary<object, object>
		{
			{ "wish_id", wish_id },
			{ "vmoney", vmoney },
			{ "step_no", 63},
		};
		RequestApiAccess("tutorial/step/done", jsonDictionary, TutorialResponseSuccessWishGrant);
	}

	private void TutorialResponseSuccessWishGrant(ServerAccess access, AppData appData)
	{
		ResponseSuccessWishGrant(access, appData);

		// When SuccessWish reaches SuccessWishCore, that coroutine has set isEndWishEffect to
		// false before this wait starts, so the wait covers the whole grant sequence.
		StartCoroutine(ITutorialWaitWishGrantEffect());
	}

	private IEnumerator ITutorialWaitWishGrantEffect()
	{
		// Tracks whether the clear shadow is shown, so it is hidden while any modal, such as a
		// reward modal, is open and restored when the modals close.
		bool showShadow = true;
		ContentsBehaviour<TutorialManager>.Instance.ShowShadow(TutorialManager.SHADOW_TYPE.CLEAR);

		while (!isEndWishEffect)
		{
			if (showShadow)
			{
				//Modalがある場合はシャドウを消す。
				if (ModalMonoManager.IsExist)
				{
					ContentsBehaviour<TutorialManager>.Instance.HideAll();
					showShadow = false;
				}
			}
			else
			{
				//Modalがない場合はシャドウを再表示
				if (!ModalMonoManager.IsExist)
				{
					ContentsBehaviour<TutorialManager>.Instance.ShowShadow(TutorialManager.SHADOW_TYPE.CLEAR);
					showShadow = true;
				}
			}

			yield return null;
		}

		// After the grant sequence, shows the follow-up message and re-enters PlayTutorialStep,
		// which picks the next action from the current step number.
		yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 9122), new Vector2(0.6f, 0.5f)));

		ContentsBehaviour<TutorialManager>.Instance.HideAll();
		PlayTutorialStep();
	}

	/// <summary>
	/// アドベンチャー演出選択肢2. その他の選択肢が登場。
	/// </summary>
	private IEnumerator IPlayTutorialAdvEvent()
	{
		//暫定パネルの機能。
		assignButton.enabled = false;
		assignButton.State = false;

		// Assign, item, costume, peek, makeover and profile all get both enabled and State cleared
		// for the event steps.
		itemButton.enabled = false;
		itemButton.State = false;

		costumeButton.State = false;
		costumeButton.enabled = false;

		shorcutButton.enabled = false;
		shorcutButton.State = false;

		makeoverButton.enabled = false;
		makeoverButton.State = false;

		profileButton.enabled = false;
		profileButton.State = false;

		// Needs a resident in the focused room. The KVS call below passes 0 and false, the same
		// call CheckWish uses to store a wish id and flag.
		UserCharaData uCharaData = roomView.CurrentResident.myData;

		// タップカウンターをリセット。
		AppKvsManager.user.SetCharaRequest(uCharaData.charaId, 0, false);

		// 小春の部屋に戻す。
		yield return StartCoroutine(ITutorialBackToRoom());

		// The partner visit and the item step run one after the other, each awaited in turn.
		yield return StartCoroutine(ITutorialCallPartner());

		yield return StartCoroutine(ITutorialUseAdvItem());
	}

	/// <summary>
	/// 針生呼び出し
	/// </summary>
	/// <returns></returns>
	private IEnumerator ITutorialCallPartner()
	{
		/// 針生を呼び出す
		Resident partner = null;

		MstCharaData myChara = Cache.mst.GetCharaData(roomView.CurrentResident.myData.charaId);

		// Prefers the tutorial manager's partner id and falls back to the master data's
		// combination chara; if neither is in the resident list returned for the current chara,
		// the step ends here.
		partner = GetPartnerResident(myChara.charaId, ContentsBehaviour<TutorialManager>.Instance.GetTutorialPartnerCharaId());
		if(partner == null)
		{
			partner = GetPartnerResident(myChara.charaId, myChara.combiCharaId);
		}

		if (partner == null)
		{
			yield break;
		}

		SkitManager skit = new SkitManager();

		// A visitor already in the focused room is sent back first, then an out-of-room partner is
		// returned to its stay room, and only then does the partner visit; all of it is queued in
		// one skit.
		if (roomView.isVisitor)
		{
			skit.AddCommand(new SkitBackRoomCommand(roomView));
		}

		// 自室にいない場合は帰宅させる別室にいる可能性があるので念のため部屋余りに戻す
		if (!partner.isInRoom)
		{
			skit.AddCommand(new SkitBackRoomCommand(ApartmentManager.GetRoom(partner.stayRoomNo)));
		}

		skit.AddCommand(new SkitVisitRoomCommand(partner, roomView));

		bool isEndRun = false;
		// The skit runs alongside the first navigation message; the loop below then waits for the
		// skit if it is still running after the message.
		StartCoroutine(skit.Run(() => { isEndRun = true; }));

		yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 9201), new Vector2(0.6f, 0.5f)));

		while (!isEndRun)
		{
			yield return null;
		}

		yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 9202, partner.charaName), new Vector2(0.6f, 0.5f)));

		// 針生にモーションを再生させる。
		MstSideStoryDormitoryData domitory = Cache.mst.GetSideStoryDormitory(ContentsBehaviour<TutorialManager>.Instance.GetTutorialSubScenarioId());
		// Both residents play the motion listed on the tutorial sub-scenario's dormitory side
		// story; no motion plays if that entry is missing.
		if (domitory != null)
		{
			roomView.CurrentResident.ChangeState(domitory.motion_id);
			partner.ChangeState(domitory.motion_id);
		}
	}

	/// <summary>
	/// 相部屋にいる小春と指定IDのキャラを返す
	/// </summary>
	/// <param name="myCharaId">小春</param>
	/// <param name="partnerId">おなりんキャラ</param>
	/// <returns></returns>
	private Resident GetPartnerResident(int myCharaId, int partnerId)
	{
		// Linear scan of ApartmentManager's resident list for the given chara id; returns the
		// first match or null.
		List<Resident> aiLists = ContentsBehaviour<ApartmentManager>.Instance.GetResidentList(myCharaId, true);
		foreach (Resident r in aiLists)
		{
			if (r.charaId == partnerId)
			{
				return r;
			}
		}

		return null;
	}

	/// <summary>
	/// ADVイベントを使用させ、最初のADVを再生させる。
	/// </summary>
	/// <returns></returns>
	private IEnumerator ITutorialUseAdvItem()
	{
		shorcutButton.enabled = true;
		shorcutButton.State = true;

		//覗き見グラサンのCanvasGroup
		Syrobex.AppendCanvasGroup group = shorcutButton.GetComponent<Syrobex.AppendCanvasGroup>();
		// Forces the peek button to full colour and clickable, overriding the gray state that
		// SetShortcutButton may have applied.
		group.SetColor(Color.white);
		group.SetLaycastTarget(true);

		//ウサギが覗き見グラサンに寄る位置
		var USAGI_POSITION = new Vector2(0.8f, 0.5f);

		//覗き見ボタンを押すように促す。
		yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 9204), USAGI_POSITION));

		//マーカー表示
		GameObject copy = ContentsBehaviour<TutorialManager>.Instance.ShowMarker(shorcutButton, TutorialManager.MARKER_TYPE.LEFT_ARROW, 100, true);

		// The marker copy is explicitly enabled and wired to the tutorial handler rather than to
		// OnShortcutItemButton.
		ButtonComponent button = copy.GetComponent<ButtonComponent>();
		button.enabled = true;
		button.State = true;

		button.SetBtnInit(OnTutorialShortcutItemButton);
	}

	private void OnTutorialShortcutItemButton()
	{
		// Guards match OnShortcutItemButton apart from the page and skit checks: a resident must
		// exist and not be outing, and at least one peek item must be owned.
		Resident resident = (roomView != null && roomView.CurrentResident != null) ? roomView.CurrentResident : null;
		if (resident == null)
		{
			return;
		}
		if (Cache.user.IsOuting(resident.charaId))
		{
			return;
		}

		/// シャートカットボタンのサイドストーリー取得。
		UserItemDataBase userItem = Cache.user.GetUserCommunicationItem(AppDefine.VIEW_SIDE_STORY_ITEM_ID);
		int itemCount = (userItem != null) ? userItem.itemCount : 0;

		AppDebug.Log("OnTutorialShortcutItemButton:" + itemCount);

		if (itemCount > 0)
		{
			// When the lottery returns nothing, a fixed side story is chosen by chara id; any id
			// other than the two tutorial constants gets the same entry as the first case.
			MstSideStoryDormitoryData adv = ContentsBehaviour<ApartmentManager>.Instance.LotterySideStory(roomView, AppDefine.VIEW_SIDE_STORY_ITEM_ID);
			if (adv == null)
			{
				//1回も見たことがないADVだとLotteryで返却されない為事前に設定。
				switch (roomView.CurrentResident.charaId)
				{
				case TUTORIAL_CHARA_ID_SHUN:
					adv = Cache.mst.GetSideStoryDormitory(110009);
					break;
				case TUTORIAL_CHARA_ID_HAJIME:
					adv = Cache.mst.GetSideStoryDormitory(10008);
					break;
				default:
					adv = Cache.mst.GetSideStoryDormitory(110009);
					break;
				}
			}

			// A story that is still missing is only logged; IPlayTutorialAdventure then skips the
			// ADV and the reward message and goes straight to the back prompt.
			if (adv == null)
			{
				AppDebug.LogError("not lotteryed!!");
			}

			StartCoroutine(IPlayTutorialAdventure(adv));
		}
	}

	/// <summary>
	/// 小春ADV.再生させる。
	/// </summary>
	/// <returns></returns>
	private IEnumerator IPlayTutorialAdventure(MstSideStoryDormitoryData story)
	{
		//覗き見を再生
		if (story != null)
		{
			// Queues the tutorial ADV command on the shared skit runner and starts it; one frame
			// passes before the overlays are hidden and isRun is polled.
			ApartmentManager.AddSkitCommand(new TutorialSkitADVPlayCommand(story, AppDefine.VIEW_SIDE_STORY_ITEM_ID, roomView, null));
			ApartmentManager.RunSkit();
			yield return null;

			ContentsBehaviour<TutorialManager>.Instance.HideAll();

			while (ContentsBehaviour<ApartmentManager>.Instance.skit.isRun)
			{
				yield return null;
			}

			//報酬を受け取るよう促す。
			yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 9211), new Vector2(0.6f, 0.6f)));
		}

		//一つ前に戻るよう促す。
		yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 9212), new Vector2(0.6f, 0.6f)));

		// Leaves the panel the way OnBack does, but without its wait-screen, wish and modal
		// guards.
		ContentsBehaviour<TutorialManager>.Instance.HideAll();
		//パネルを戻る。
		if (PageManager.Back())
		{
			// UI削除前動作の実行
			isUnFocus = true;
			tapCount = 0;
		}
	}

	/// <summary>
	/// 通常動作。
	/// </summary>
	#region ビュー更新
	/// <summary>
	/// Awake。
	/// </summary>
	private void Awake()
	{
		// Each button handler is wired once here; the tutorial marker copies get their own
		// handlers separately.
		assignButton.SetBtnInit(OnRoomAssignButton);
		makeoverButton.SetBtnInit(OnMakeoverButton);
		removeButton.SetBtnInit(OnRemoveButton);
		costumeButton.SetBtnInit(OnCostumeButton);
		profileButton.SetBtnInit(OnProfileButton);
		itemButton.SetBtnInit(OnItemButton);
		storyButton.SetBtnInit(OnStoryButton);
		shorcutButton.SetBtnInit(OnShortcutItemButton);
		// Group and labels are cached because SetShortcutButton recolours and relabels them on
		// every refresh; inactive Text children are included.
		shorcutButtonGroup = shorcutButton.GetComponent<Syrobex.AppendCanvasGroup>();
		shorcutButtonLabels = shorcutButton.GetComponentsInChildren<Text>(true);
		requestButton.SetBtnInit(OnWishButton);
		wishSkipButton.SetBtnInit(OnWishSkipButton);

		// コミュバッジの表示非表示はアニメーションで制御
		myAnimator = gameObject.GetComponent<Animator>();
		objCommuBadge.SafeActive(false);

		// 親密度のタップ回数の値をmstから取得
		INTIMACY_UP_TAP_COUNT = Cache.mst.IntimacyUpTapCount;
	}

	/// <summary>
	/// While any apartment skit runs, the base panel update is skipped entirely.
	/// </summary>
	protected override void Update()
	{
		// スキット再生中は処理しないようにします
		if (ApartmentManager.isRunSkit)
		{
			return;
		}

		base.Update();
	}

	/// <summary>
	/// Prepare。
	/// </summary>
	protected override void ViewActionPrep()
	{
		// Drops any scaling callback left from an earlier focus; FocusRoom installs OnBack again
		// once the camera has arrived.
		ContentsBehaviour<ApartmentManager>.Instance.scalingEvent = null;
		page = PageManager.GetCurrentPage<ApartmentPageController>();

		// The argument is read only on first display, tried as ApartmentRoomView and then as the
		// shared-room type. Later Prep calls keep roomView, which a drag may have switched to a
		// neighbouring room.
		if (!this.displayed)
		{
			this.roomView = this.GetArgument<ApartmentRoomView>();
			if (null == this.roomView)
			{
				this.roomView = this.GetArgument<ApartmentShareRoomView>();
			}
		}

		// Without a room the panel flags an error and returns before touching the background, the
		// scroll or the base Prep.
		if (null == this.roomView)
		{
			AppDebug.LogError("指定した部屋がありません");
			this.isError = true;
			return;
		}

		ContentsBehaviour<ApartmentManager>.Instance.SwitchBackground(false);
		// Hooks the scroll drags onto this panel and saves the content position that ResetScroll
		// restores.
		InitScroll();

		this.isUnFocus = false;

		cacheTransform.SetAsFirstSibling();

		page.ActiveWaitScreen(false);
		base.ViewActionPrep();
	}

	/// <summary>
	/// インスタンス化。
	/// </summary>
	protected override void ViewActionInstantiate()
	{
		// Init starts an asynchronous voice download; InitCore applies the button states only when
		// it completes.
		this.Init();

		if (null != itemIcon)
		{
			itemIcon.InitItemData(Cache.mst.GetItemData(AppDefine.VIEW_SIDE_STORY_ITEM_ID));
		}

		base.ViewActionInstantiate();
	}

	/// <summary>
	/// 表示開示前。
	/// </summary>
	protected override void ViewActionWillApper()
	{
		// Each game-time notification rebuilds the panel through Init. The matching removal in
		// ViewActionWillDisappear works because delegates made from the same instance method
		// compare equal.
		if (null != GameTimeManager.Instance)
		{
			GameTimeManager.Instance.notification += new Action<int>(this.ReciveChageGameTime);
		}

		// Cleared before FocusRoom starts, so drags stay blocked until the appear animation ends.
		this.isFinishAnimation = false;

		StartCoroutine(FocusRoom());
	}

	/// <summary>
	/// 表示完了前。
	/// </summary>
	protected override void ViewActionWillDisappear()
	{
		this.isFinishAnimation = false;

		if (null != myAnimator)
		{
			myAnimator.SetBool("appear", false);
			myAnimator.SetBool("disappear", true);
		}

		if (null != intimacyView)
		{
			intimacyView.ViewWillDisappear();
		}

		if (null != wishButtonView)
		{
			wishButtonView.ViewWillDisappear();
		}

		// パーツ表示をやめる。
		if (isUnFocus)
		{
			// Back path: LockInput(false) is called now and LockInput(true) after UnFocusRoom has
			// zoomed out and the disappear animation has ended; that path resets the scroll with
			// vertical left on.
			AppManager.LockInput(false);

			StartCoroutine(UnFocusRoom());
		}
		else
		{
			// Hand-off path, where another panel opens over this room: the scale button is hidden
			// and, after the disappear animation, the scroll is reset with vertical off, without
			// UnFocusRoom.
			if (null != this.page)
			{
				this.page.ActiveScaleButton(false);
			}
			StartCoroutine(WaitAnimation(() =>
				{
					ResetScroll(false);
					ViewDidDisappear();
				}));
		}

		this.isUnFocus = false;

		if (null != GameTimeManager.Instance)
		{
			GameTimeManager.Instance.notification -= new Action<int>(this.ReciveChageGameTime);
		}

		// Forgets the cancel coroutine so that a later SuccessWishCore does not wait on it; the
		// coroutine itself is not stopped here.
		this.cancelWishCoroutine = null;
	}

	/// <summary>
	/// モーション完了時制御。
	/// </summary>
	/// <param name="stateInfo">stateInfo</param>
	public void OnRecieveStateExit(AnimatorStateInfo stateInfo)
	{
		// Called by the animator when a state exits; leaving either Appear or Disappear marks the
		// animation as finished.
		if (stateInfo.IsName("Appear"))
		{
			this.isFinishAnimation = true;
		}

		if (stateInfo.IsName("Disappear"))
		{
			this.isFinishAnimation = true;
		}
	}

	/// <summary>
	/// Polls until OnRecieveStateExit sets the flag, or until the animator rests in Start or End
	/// where no exit will be reported, then runs the callback; myAnimator must be set.
	/// </summary>
	private IEnumerator WaitAnimation(Action callback)
	{
		while (!this.isFinishAnimation)
		{
			AnimatorStateInfo state = this.myAnimator.GetCurrentAnimatorStateInfo(0);
			if (state.IsName("Start") || state.IsName("End"))
			{
				this.isFinishAnimation = true;
			}
			else
			{
				yield return null;
			}
		}

		if (null != callback)
		{
			callback();
		}
	}

	private void ReciveChageGameTime(int hour)
	{
		this.Init();
	}

	/// <summary>
	/// ビュー初期化。
	/// </summary>
	public void Init()
	{
		// The download callback is the only route into InitCore, so button states stay as they
		// were until the resident's first move-in voices have been fetched.
		ResourceDownLoad dl = new ResourceDownLoad((_keeper) =>
			{
				InitCore();
			});
		dl.isCantCancel = true;  /// この時点ではダウンロード完了前にキャンセル出来ると困るので
		Resident resident = roomView.CurrentResident;
		if (resident != null)
		{
			/// ボイスリソースを収集。
			foreach (MstVoiceData voice in Cache.mst.GetVoiceListByTypeAll(resident.charaId, AppDefine.VOICE_TYPE.APART_FIRST_MOVE_IN))
			{
				dl.AddVoiceResource(resident.charaId, voice.fileSetId);
			}
		}

		ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(dl, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
	}

	/// <summary>
	/// キャラのリソースダウンロード完了時
	/// </summary>
	private void InitCore()
	{
		// Ends true only for an occupied private room, and decides below whether the intimacy view
		// is shown or hidden.
		bool shareFlag = true;

		/// イベント。
		Action<ApartmentRoomView> onTapped = this.OnRoomButton;
		Action<ApartmentRoomView, bool> onDownUp = this.OnRoomButtonDownUp;

		/// ラベル。
		Resident resident = this.roomView.CurrentResident;
		// A resident counts as in the room only when present and not outing; an absent resident
		// still allows profile, makeover and story.
		bool inRoom = resident != null ? resident.isInRoom && !resident.isOuting : false;
		// Shared rooms allow item and story only, and empty rooms allow assign and makeover.
		// Occupied rooms enable every button when the resident is present, and profile, makeover
		// and story when away.
		if (this.roomView is ApartmentShareRoomView)
		{
			/// 共同スペースのとき
			this.PanelTitle = AppTextData.GetText("Apartment", 1100);

			this.assignButton.State = false;
			this.removeButton.State = false;
			this.costumeButton.State = false;
			this.profileButton.State = false;
			this.itemButton.State = true;
			this.makeoverButton.State = false;
			this.storyButton.State = true;

			shareFlag = false;

		}
		else if (resident == null)
		{
			/// 空き部屋。
			this.PanelTitle =  AppTextData.GetText("Apartment", 1101);

			this.assignButton.State = true;
			this.removeButton.State = false;
			this.costumeButton.State = false;
			this.profileButton.State = false;
			this.itemButton.State = false;
			this.makeoverButton.State = true;

			shareFlag = false;

			storyButton.State = false;
		}
		else
		{
			/// 住人がいるとき。
			MstCharaData chara = Cache.mst.chara.ContainsKey(resident.charaId) ? Cache.mst.GetCharaData(resident.charaId) : null;
			this.PanelTitle = AppTextData.GetText("Apartment", 1102, chara != null ? chara.charaName : string.Empty);

			if (inRoom)
			{
				this.assignButton.State = true;
				this.removeButton.State = true;
				this.costumeButton.State = true;
				this.profileButton.State = true;
				this.itemButton.State = true;
				this.makeoverButton.State = true;
				this.storyButton.State = true;

				// Plays the first move-in greeting if this room's introduction has not been
				// recorded yet.
				FirstIntroduce(resident);
			}
			else
			{
				this.assignButton.State = false;
				this.removeButton.State = false;
				this.costumeButton.State = false;
				this.profileButton.State = true;
				this.itemButton.State = false;
				this.makeoverButton.State = true;

				storyButton.State = true;
			}

			// タップ対象のキャラが別キャラに変わったらリセットします
			if (null != preResident &&
				preResident.charaId != resident.charaId)
			{
				this.tapCount = 0;
			}

			preResident = resident;
		}

		// リアクションの有無を反映します
		SetShortcutButton();

		/// 情報更新
		roomView.tapAction = onTapped;

		roomView.buttonAction = onDownUp;

		/// 親密度反映。
		UserCharaData uCharaData = Cache.user.GetUserChara(resident != null ? resident.charaId : 0);
		// An empty room is looked up as chara 0; when no user data comes back the view is given
		// zeros.
		if (null != intimacyView)
		{
			if (uCharaData == null)
			{
				this.intimacyView.SetData(0,0);
			}
			else
			{
				this.intimacyView.SetData(uCharaData);
			}

			if (shareFlag)
			{
				this.intimacyView.ViewWillApper();
			}
			else
			{
				this.intimacyView.ViewWillDisappear();
			}
		}

		int charaId = (resident != null) ? resident.charaId : 0;
		// The costume NEW badge uses the same chara id, which is 0 for an empty or shared room.
		if (null != gmoCosNew)
		{
			gmoCosNew.SafeActive(Cache.user.CharaHasNewCos(charaId));
		}

		/// 輝き更新
		if (roomView.isGlitter)
		{
			UserGlitterData item = Cache.user.GetGlitterData(roomView.RoomNumber, 0);
			ContentsBehaviour<ApartmentManager>.Instance.RequestUpdateGlitter(roomView.RoomNumber, item.glitterNo, roomView);
		}

		// Runs last, after the other buttons are set, so a newly raised wish is queued in
		// beginWish or its button is shown.
		CheckWish();
	}

	// リアクションの有無によって覗き見ボタンの見た目を変更します
	private void SetShortcutButton()
	{
		if (null == this.shorcutButton)
		{
			return;
		}

		Resident resident = roomView.CurrentResident;

		// Presence here ignores outing, unlike InitCore and CheckWish.
		bool inRoom = (resident != null) ? resident.isInRoom : false;

		/// アイテムを所持している場合のみindexatをセット
		UserItemDataBase useritem = Cache.user.GetUserCommunicationItem(AppDefine.VIEW_SIDE_STORY_ITEM_ID);

		// 覗き見ADVのセット
		HashSet<int> stories = ContentsBehaviour<ApartmentManager>.Instance.GetCharaCostumeSideStory(roomView, resident);

		// 共有スペースは常時再生可能
		if (roomView.isVisitor && !stories.Contains(AppDefine.VIEW_SIDE_STORY_ITEM_ID))
		{
			stories.Add(AppDefine.VIEW_SIDE_STORY_ITEM_ID);
		}

		// canvas_groupのAlphaを "リアクション有り:1.0"、"リアクション無し：0.8"で切り替えます
		Syrobex.AppendCanvasGroup group = this.shorcutButtonGroup;
		Color color = Color.white;
		bool raycast = true;

		// Gray and not clickable when no peek item record exists, the count is zero or less, the
		// resident is absent, or the story set lacks the peek item id. Example: owning 3 items
		// while the resident is away gives gray with the label × 3.
		if (useritem == null || (useritem != null && 0 >= useritem.itemCount) || (!inRoom || !stories.Contains(AppDefine.VIEW_SIDE_STORY_ITEM_ID)))
		{
			color = Color.gray;
			raycast = false;
		}

		group.SetColor(color);
		group.SetLaycastTarget(raycast);

		foreach (var text in this.shorcutButtonLabels)
		{
			// Each cached label shows the owned count, or 0 when there is no item record.
			text.SetLabel(string.Format("× {0}", useritem != null ? useritem.itemCount : 0));
		}
	}

	/// <summary>
	/// スクロール関連入力情報の初期化。
	/// </summary>
	protected void InitScroll()
	{
		// isOverrule and the drag hooks route drag input to this panel, which moves the camera;
		// both axes are turned on, so isScroll becomes true.
		this.scroll = ContentsBehaviour<ApartmentManager>.Instance.GetScroll() as UniScrollRect;

		if (null != this.scroll)
		{
			this.scroll.isOverrule = true;

			this.scroll.horizontal = true;
			this.scroll.vertical = true;

			this.scroll.onBeginDrag = OnBeginDrag;
			this.scroll.onDrag = OnDrag;
			this.scroll.onEndDrag = OnEndDrag;
			this.preContentsLocalPos = scroll.content.localPosition;
		}
	}

	/// <summary>
	/// スクロール関連入力情報の復元。
	/// </summary>
	protected void ResetScroll(bool flag)
	{
		// Horizontal is always turned off here, so isScroll stays false and, outside the tutorial,
		// isButtonEnable refuses taps until InitScroll or EnableScroll runs; flag only sets
		// vertical.
		if (null != this.scroll)
		{
			this.scroll.isOverrule = false;

			this.scroll.horizontal = false;
			this.scroll.vertical = flag;

			this.scroll.onBeginDrag = null;
			this.scroll.onDrag = null;
			this.scroll.onEndDrag = null;
			this.scroll.content.localPosition = preContentsLocalPos;
		}
	}

	private void EnableScroll()
	{
		this.scroll.horizontal = true;
		this.scroll.vertical = true;
	}

	private void DisableScroll()
	{
		this.scroll.horizontal = false;
		this.scroll.vertical = false;
	}

	/// <summary>
	/// ドラッグ操作できない状態のチェック。
	/// </summary>
	/// <returns>ドラッグ操作不可。</returns>
	private bool isScroll
	{
		get
		{
			// True only when both axes are on, which InitScroll and EnableScroll set and
			// DisableScroll and ResetScroll clear.
			return this.scroll.horizontal && scroll.vertical;
		}
	}
	#endregion
	/************************************************************/
	/* ボタン                                                   */
	/************************************************************/
	/// <summary>
	/// 有効なボタンかどうか
	/// </summary>
	private bool isButtonEnable
	{
		get
		{
			// チュートリアルマネージャが制御しているやり方のほうが自然なので
			// 見た感じマルチタップで片方のフリック時にもう1方タップも受け付けているようで
			// やる必要ないと思いますが一応実装しました
			if (TutorialManager.isTutorial)
			{
				// チュートリアルの場合は、isProcess等関係なく強制的に動作を許可する。
				return true;
			}
			else
			{
				// Outside the tutorial a tap is refused with more than one touch, during a page
				// transition or skit, mid-drag, or while scrolling is off for a skit, a room move
				// or a wish intro.
				if (Input.touchCount > 1) { return false; }
				return !PageManager.IsProcess()
					&& !ApartmentManager.isRunSkit
					&& !isBeginDrag && isScroll;
			}
		}
	}

	/// <summary>
	/// 戻るボタンクリック通知。
	/// </summary>

	public override void OnBack()
	{
		/// キャッシュ先行参照。
		if ( null != page && page.isActiveWaitScreen )
		{
			return;
		}
		if(isPlayingWish) { return; }

		// Back is ignored while the wait screen is up or the wish intro plays. The zoom-out path
		// is chosen only when no modal is open and the page stack actually went back.
		if (!ModalMonoManager.IsExist && PageManager.Back())
		{
			/// UI削除前動作の実行
			this.isUnFocus = true;
			tapCount = 0;
		}
	}

	/// <summary>
	/// 部屋ボタン押下。
	/// </summary>
	/// <param name="room">部屋。</param>
	public virtual void OnRoomButton(ApartmentRoomView room)
	{
		if (!this.isButtonEnable)
		{
			return;
		}

		Resident resident = room.CurrentResident;

		// Only a present resident reacts and counts. Example with a count of 100: taps 1 to 99
		// just mutter, and tap 100 sends the request and resets the count to 0.
		if (resident != null && resident.isInRoom)
		{
			resident.Mutter();

			tapCount++;

			AppDebug.Log("Tap Count " + tapCount);

			// 親密度UPの規定回数触ったら親密度用処理を実行
			if (tapCount >= INTIMACY_UP_TAP_COUNT)
			{
				UserCharaData uCharaData = Cache.user.GetUserChara(resident.charaId);
				AppDebug.Log("親密度UP " + uCharaData.physicalContactCount + "回目");

				RequestCharaPhysicalContact(resident.charaId);

				tapCount = 0;
            }
		}
	}

	/// <summary>
	/// 部屋ボタン押下。
	/// </summary>
	/// <param name="flag">フラグ。</param>
	public void OnRoomButtonDownUp(ApartmentRoomView room, bool flag)
	{
		// Press and release go to the resident for private rooms only, and not during a page
		// transition or skit; unlike taps, they are not blocked by drags or multi-touch.
		if (PageManager.IsProcess() || ApartmentManager.isRunSkit)
		{
			return;
		}

		if (!(room is ApartmentShareRoomView))
		{
			Resident resident = room.CurrentResident;
			if (resident != null)
			{
				resident.TapAction(flag);
			}
		}
	}

	private IEnumerator FlyingHeart(Resident resident, Action callback)
	{
		// Flares the intimacy view and spawns the effect at the resident's head. The effect flies
		// to the view, flashes, waits for its particles and is destroyed; then the callback runs
		// and the intimacy numbers are refreshed.
		intimacyView.PlayFlare();

		GameObject gmo = ((GameObject)Syrobex.ObjectManager.Instantiate(effectPrefab, this.transform));

		Vector3 screen_pos = ContentsBehaviour<ApartmentManager>.Instance.WorldToScreenPoint(resident.sdChara.topPosition);
		// A z of 1 gives ScreenToWorldPoint a depth of one unit in front of the main camera.
		screen_pos.z = 1;

		gmo.transform.position = Camera.main.ScreenToWorldPoint(screen_pos);

		Vector3 stPos = gmo.transform.position;
		float t = 0f;
		while (t < 1f)
		{
			// t grows by the scaled deltaTime each frame, so the flight to the intimacy view lasts
			// about one second of game time.
			gmo.transform.position = Vector3.Lerp(stPos, this.intimacyView.transform.position, t);
			t += Time.deltaTime;

			yield return null;
		}

		intimacyView.PlayFlash();

		Image img = gmo.GetComponentInChildren<Image>();
		img.enabled = false;

		ParticleSystem[] particleSystems = gmo.GetComponentsInChildren<ParticleSystem>();
		// With no particle systems the inner foreach finds nothing alive, so the wait ends on its
		// first pass.
		if (0 <= particleSystems.Length)	{
			while (true)
			{
				bool closeEnable = true;

				foreach (ParticleSystem ps in particleSystems)
				{
					if (ps.IsAlive())
					{
						closeEnable = false;
						break;
					}
				}
				
				if (closeEnable)	{ break; }

				yield return 0;
			}
		}

		UnityEngine.GameObject.Destroy(gmo);

		if (null != callback)
		{
			callback();
		}

		// 親密度を数値汚す
		UserCharaData charaData = Cache.user.GetUserChara(roomView.CurrentResident.charaId);
		// The numbers are refreshed after the callback, so a closeness modal passed as the
		// callback opens before the view updates.
		this.intimacyView.SetData(charaData);

	}
	private void ShowClosenessUpModal()
	{
		// Opens the pending closeness modal at most once; the manager is dropped afterwards either
		// way.
		if (closenessManager != null)
		{
			closenessManager.OpenModal();
		}
		closenessManager = null;
	}

	/// <summary>
	/// 部屋の割り当てボタン
	/// </summary>
	public void OnRoomAssignButton()
	{
		if (!this.isButtonEnable)
		{
			return;
		}

		if (!this.gameObject.activeInHierarchy)
		{
			return;
		}
		// Stops game time and calls BackRoom with 0; the assign page opens only after the skit
		// ends, with the wait screen and double speed covering the wait.
		GameTimeManager.Stop();
		ContentsBehaviour<ApartmentManager>.Instance.BackRoom(0);

		StartCoroutine(ContentsBehaviour<ApartmentManager>.Instance.WaitSkit(
			() =>
			{
				page.ActiveWaitScreen(true);
				GameTimeManager.SetElapsedSpeed(2.0f);
			},
			() =>
			{
				GameTimeManager.ResetElapsedSpeed();
				page.ActiveWaitScreen(false);
				PageManager.Open("APARTMENT_ROOM_ASSIGN", false, this.roomView);
			}));
	}

	/// <summary>
	/// 模様替えボタン
	/// </summary>
	public void OnMakeoverButton()
	{
		if (!this.isButtonEnable)
		{
			return;
		}

		PageManager.Open("APARTMENT_MAKEOVER", false, this.roomView);
	}

	/// <summary>
	/// 退去ボタン
	/// </summary>
	public void OnRemoveButton()
	{
		if (!this.isButtonEnable)
		{
			return;
		}

		if (!this.gameObject.activeInHierarchy)
		{
			return;
		}

		// Remove is also refused while a modal is open; it passes the resident's chara id to
		// BackRoom, so the room must be occupied.
		if (ModalMonoManager.IsExist)
		{
			return;
		}

		GameTimeManager.Stop();
		ContentsBehaviour<ApartmentManager>.Instance.BackRoom(roomView.CurrentResident.charaId);

		StartCoroutine(ContentsBehaviour<ApartmentManager>.Instance.WaitSkit(
			() =>
			{
				page.ActiveWaitScreen(true);
				GameTimeManager.SetElapsedSpeed(2.0f);
			},
			() =>
			{
				GameTimeManager.ResetElapsedSpeed();
				page.ActiveWaitScreen(false);
				// The resident is read again after the skit, and OpenRemoveDialog does nothing if
				// it has gone.
				OpenRemoveDialog(roomView.CurrentResident);

			}));
	}

	/// <summary>
	/// 衣装ボタン
	/// </summary>
	public void OnCostumeButton()
	{
		if (!this.isButtonEnable)
		{
			return;
		}

		if (!this.gameObject.activeInHierarchy)
		{
			return;
		}
		GameTimeManager.Stop();
		// Follows the room-assign wait pattern, but BackRoom gets the current chara id, so the
		// room must be occupied.
		ContentsBehaviour<ApartmentManager>.Instance.BackRoom(roomView.CurrentResident.charaId);

		StartCoroutine(ContentsBehaviour<ApartmentManager>.Instance.WaitSkit(
			() =>
			{
				page.ActiveWaitScreen(true);
				GameTimeManager.SetElapsedSpeed(2.0f);
			},
			() =>
			{
				GameTimeManager.ResetElapsedSpeed();
				page.ActiveWaitScreen(false);
				PageManager.Open("APARTMENT_COSTUME", false, this.roomView);
			}));
	}

	/// <summary>
	/// プロフィールボタン
	/// </summary>
	public void OnProfileButton()
	{
		if (!this.isButtonEnable)
		{
			return;
		}

		if (null != roomView && null != roomView.CurrentResident)
		{
			PageManager.Open("APARTMENT_PROFILE", true, new CmnCharaProfilePanelController.ReciveData(roomView.CurrentResident.charaId, true));
		}
		else
		{
			AppDebug.LogError("住人がいません");
		}
	}

	/// <summary>
	/// アイテムボタン
	/// </summary>
	public void OnItemButton()
	{
		if (!this.isButtonEnable)
		{
			return;
		}
		// Game time is stopped before the item page opens; this handler does not resume it.
		GameTimeManager.Stop();
		PageManager.Open("APARTMENT_USE_ITEM", false, this.roomView);
	}

	/// <summary>
	/// ストーリーボタン
	/// </summary>
	public void OnStoryButton()
	{
		if (!this.isButtonEnable)
		{
			return;
		}

		// Shared rooms open the story top with 0 as the chara id; an empty private room opens
		// nothing.
		if (roomView as ApartmentShareRoomView)
		{
			// 共同スペースのとき
			PageManager.AddOpen("SIDE_STORY_TOP", true, 0, true);
		}
		else
		{
			Resident resident = roomView.CurrentResident;
			if (resident != null)
			{
				PageManager.AddOpen("SIDE_STORY_TOP", true, resident.charaId, true);
			}
		}
	}

	/// <summary>
	/// 覗き見
	/// </summary>
	private void OnShortcutItemButton()
	{
		// This handler does not go through isButtonEnable, so it checks page processing and skits
		// itself and ignores the drag and scroll state.
		if (PageManager.IsProcess())
		{
			// 何かパネルが開いているので何もしない
			return;
		}

		Resident resident = (roomView != null && roomView.CurrentResident != null) ? roomView.CurrentResident : null;
		if (resident == null)
		{
			return;
		}
		if (Cache.user.IsOuting(resident.charaId))
		{
			return;
		}

		if (ApartmentManager.isRunSkit)
		{
			// 他にスキットが再生中だったら何もしない
			return;
		}

		bool isPlay = false;

		/// アイテムを所持している場合のみindexatをセット
		UserItemDataBase useritem = Cache.user.GetUserCommunicationItem(AppDefine.VIEW_SIDE_STORY_ITEM_ID);
		int itemCount = (useritem != null) ? useritem.itemCount : 0;

		/// 覗き見ADVのセット
		if (itemCount > 0)
		{
			// A lottery hit plays that ADV. A visitor room with no hit falls back to the general
			// visitor stories, which play only when that list is not empty.
			MstSideStoryDormitoryData adv = ContentsBehaviour<ApartmentManager>.Instance.LotterySideStory(roomView, AppDefine.VIEW_SIDE_STORY_ITEM_ID);
			if (adv != null)
			{
				ApartmentManager.AddSkitCommand(new SkitADVPlayCommand(adv, AppDefine.VIEW_SIDE_STORY_ITEM_ID, roomView, FinishSkitCommand));
				ApartmentManager.RunSkit();
				isPlay = true;
			}
			else if (roomView.isVisitor)
			{
				AppDebug.Log("TODO:START 汎用ADV");
				// 汎用ADVを再生する。
				List<MstSideStoryDormitoryData> storyList = ContentsBehaviour<ApartmentManager>.Instance.LotteryGeneralVisitoSideStory(roomView, AppDefine.VIEW_SIDE_STORY_ITEM_ID);

				//Lottery出来る可能性があるのでチェック。
				if (0 < storyList.Count)
				{
					AppDebug.Log("storyList.Count" + storyList.Count);
					ApartmentManager.AddSkitCommand(new SkitADVGeneralVisitorCommand(storyList, AppDefine.VIEW_SIDE_STORY_ITEM_ID, roomView, FinishSkitCommand));
					ApartmentManager.RunSkit();
					isPlay = true;
				}
			}
		}

		// Time is stopped and the scroll locked only when something was queued; FinishSkitCommand
		// undoes both when the skit completes.
		if (isPlay)
		{
			if (!GameTimeManager.isStop)
			{
				GameTimeManager.Stop();
			}
			DisableScroll();
		}

	}

	private void FinishSkitCommand()
	{
		// リアクションの有無を反映します
		SetShortcutButton();

		// Game time is resumed here whether or not the peek stopped it.
		GameTimeManager.Play();
		EnableScroll();
	}


	/// <summary>
	/// おねがいい
	/// </summary>
	private void OnWishButton()
	{
		// Guarded like the room presses rather than by isButtonEnable; the modal opens only when
		// the resident's user data has wish data.
		if (PageManager.IsProcess() || ApartmentManager.isRunSkit)
		{
			return;
		}

		Resident resident = roomView.CurrentResident;
		if (resident != null)
		{
			UserCharaData uCharaData = Cache.user.GetUserChara((resident != null) ? resident.charaId : 0);
			MstWishData data = uCharaData.wishData;
			if(data != null)
			{
				ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Apartment/WishModal"), true, ReceiveWishDialog);
			}
		}
	}

	private void ReceiveWishDialog( ModalController modal )
	{
		WishModalController ctrl = modal as WishModalController;
		if( null != ctrl )
		{
			Resident resident = roomView.CurrentResident;
			UserCharaData uCharaData = Cache.user.GetUserChara((resident != null) ? resident.charaId : 0);
			// Binds the decide, cancel and payment callbacks; which one fires is up to the modal.
			ctrl.SetData(uCharaData.charaId, uCharaData.wishId, OnWishDialogDecideButton, OnWishDialogCancelButton, OnWishDialogPaymentButton);
		}
	}
	private void OnWishDialogDecideButton()
	{
		Resident resident = roomView.CurrentResident;
		// A free grant needs isWish still set, while the paid path in
		// OnWishDialogPaymentDecideButton skips that check.
		if (resident != null && resident.myData != null && resident.myData.isWish)
		{
			GameTimeManager.Stop();
			RequestWishGrant(resident.myData.wishId, false);
		}
	}

	private void OnWishDialogPaymentDecideButton()
	{
		Resident resident = roomView.CurrentResident;
		if (resident != null && resident.myData != null)
		{
			GameTimeManager.Stop();
			RequestWishGrant(resident.myData.wishId, true);
		}
	}
	private void OnWishDialogCancelButton()
	{
		// キャンセル演出中だったら停止させます
		if (cancelWishCoroutine != null)
		{
			// A cancel effect that is already playing is stopped through ApartmentManager, which
			// owns it, before a new one starts.
			ContentsBehaviour<ApartmentManager>.Instance.StopCoroutine(cancelWishCoroutine);
			cancelWishCoroutine = null;
		}

		// When this panel is inactive the cancel effect is skipped and the field stays null.
		if (!this.gameObject.activeInHierarchy)
		{
			return;
		}
		// おねがいキャンセルのフレーバーテキスト
		cancelWishCoroutine = CancelWish();
		// The coroutine runs on ApartmentManager, so deactivating this panel's object does not
		// stop it.
		ContentsBehaviour<ApartmentManager>.Instance.StartCoroutine( cancelWishCoroutine );
	}

	private void OnWishDialogPaymentCancelButton()
	{
		OnWishDialogCancelButton();
	}

	private void OnWishDialogPaymentButton()
	{
		Resident resident = roomView.CurrentResident;
		UserCharaData uCharaData = Cache.user.GetUserChara((resident != null) ? resident.charaId : 0);
		MstWishData data = uCharaData.wishData;
		// The modal text uses the name of master item 1, the wish's stone count and the wished
		// item's name; yes grants with vmoney true, and no plays the cancel effect.
		MstItemData useItem = Cache.mst.GetItemData(1);
		MstItemData wishItem = uCharaData.wishItemData;
		MstCharaData charaData = Cache.mst.GetCharaData(uCharaData.charaId);

		AppData PayParam = TreeData.Map;
		PayParam["title"] = (TreeData)string.Format("{0}からのおねがい", charaData.charaNameFirst);
		PayParam["message"] = (TreeData)string.Format("{0}を<color=#ff0000>{1}</color>個消費して\n<color=#ff5097ff>{2}</color>をあげますか？",useItem.itemName,data.stone, wishItem.itemName);

		StoneConsumptionModalController.OpenModal(AppDefine.STONE_MODAL_PATTERN.WISH, data.stone, new BtnOption("はい", (int)BtnOption.BTNTAG.POSITIVE, OnWishDialogPaymentDecideButton), new BtnOption("いいえ", (int)BtnOption.BTNTAG.NEGATIVE, OnWishDialogPaymentCancelButton), PayParam);
	}

	/// <summary>
	/// おねがい演出スキップ
	/// </summary>
	void OnWishSkipButton()
	{
		// Triples Time.timeScale only while the wish intro plays; BeginWishCore restores the scale
		// it saw when it started.
		if( isPlayingWish )
		{
			Time.timeScale = 3f;
		}
	}
	IEnumerator PlayWishEffect( Action endAction = null )
	{
		// With no queued intro only endAction runs; otherwise game time and scrolling are
		// suspended for exactly the intro's length.
		if(beginWish != null)
		{
			GameTimeManager.Stop();
			
			DisableScroll();
			yield return StartCoroutine(beginWish);
			EnableScroll();
			
			GameTimeManager.Play();
		}

		if (endAction != null)
		{
			endAction();
		}
	}

	/// <summary>
	/// 部屋にフォーカスを合わせる
	/// </summary>
	IEnumerator FocusRoom()
	{
		// The camera reaches the room and any queued wish intro plays first; only then are OnBack
		// scaling, the UI views and the appear animation started and the panel reported as
		// appeared.
		if (page != null)
		{
			page.ActiveScaleButton(false);
		}
		yield return StartCoroutine( ContentsBehaviour<ApartmentManager>.Instance.FocusRoom(roomView) );

		yield return StartCoroutine(PlayWishEffect());
		
		ContentsBehaviour<ApartmentManager>.Instance.scalingEvent = this.OnBack;

		if (null != page)
		{
			this.page.ActiveScaleButton(true);
		}
		// The intimacy view is re-shown only when its own isShow is set.
		if (null != intimacyView && intimacyView.isShow)
		{
			this.intimacyView.ViewWillApper();
		}
		if (null != wishButtonView)
		{
			this.wishButtonView.ViewWillApper();
		}
		if (null != myAnimator)
		{
			myAnimator.SetBool("appear", true);
			myAnimator.SetBool("disappear", false);
		}

		ViewDidApper();
	}


	IEnumerator UnFocusRoom()
	{
		// Zooms the camera out first, then waits for the disappear animation before locking input
		// with true, resetting the scroll and reporting the panel gone.
		yield return StartCoroutine( ContentsBehaviour<ApartmentManager>.Instance.UnFocusRoom() );
		yield return StartCoroutine(WaitAnimation(() =>
			{
				AppManager.LockInput(true);
				ResetScroll(true);
				ViewDidDisappear();
			}));
	}

	/// <summary>
	/// ドラッグ開始。
	/// </summary>
	/// <param name="eventData">eventData。</param>
	public void OnBeginDrag(PointerEventData eventData)
	{
		// A drag starts only when scrolling is on, the panel is shown and its animation has
		// finished.
		if (!isScroll)
		{
			return;
		}

		if (!this.isShow)
		{
			return;
		}

		if (!this.isFinishAnimation)
		{
			return;
		}

		this.isBeginDrag = true;

		// The camera is reset to the focused room before it follows the finger, and the panel UI,
		// header, intimacy view and wish view are hidden for the drag.
		ContentsBehaviour<ApartmentManager>.Instance.ResetScrollPosition();
		ContentsBehaviour<ApartmentManager>.Instance.UpdateCamera(this.roomView.cacheTransform.position);
		ContentsBehaviour<ApartmentManager>.Instance.BeginUpdateCamera();

		if (null != this.myAnimator)
		{
			this.myAnimator.SetBool("appear", false);
			this.myAnimator.SetBool("disappear", true);
		}

		MainScene scene = AppSceneManager.CurrentScene<MainScene>();
		if (null != scene)
		{
			scene.headerCtrl.ActivateHeader(false);
		}

		if (null != this.intimacyView)
		{
			this.intimacyView.ViewWillDisappear();
		}

		if (null != wishButtonView)
		{
			wishButtonView.ViewWillDisappear();
		}

		// Example on a 1080×1920 screen: a press at (700, 900) gives an offset of (160, -60), so
		// OnDrag's first target is the screen centre (540, 960).
		this.offset.x = eventData.position.x - Screen.width / 2f;
		this.offset.y = eventData.position.y - Screen.height / 2f;
	}

	/// <summary>
	/// ドロップ中。
	/// </summary>
	/// <param name="eventData">EventData。</param>
	public void OnDrag(PointerEventData eventData)
	{
		if (!isScroll)
		{
			return;
		}

		if (!this.isShow)
		{
			return;
		}

		if (!this.isFinishAnimation)
		{
			return;
		}

		if (!this.isBeginDrag)
		{
			return;
		}

		// Finger position minus the offset is the camera target; with reversal it is mirrored
		// around the screen centre. Example: width 1080 and pos.x 640 give tmpX 100 and a mirrored
		// x of 440.
		Vector2 pos = eventData.position - offset;
		float tmpX = pos.x - Screen.width / 2.0f;
		float tmpY = pos.y - Screen.height / 2.0f;

		// カメラ移動方向の反転
		if (ContentsBehaviour<ApartmentManager>.Instance.reversal)
		{
			pos.x = Screen.width / 2f - tmpX;
			pos.y = Screen.height / 2f - tmpY;
		}

		ContentsBehaviour<ApartmentManager>.Instance.UpdateCamera(pos);
	}

	/// <summary>
	/// ドラッグ終了。
	/// </summary>
	/// <param name="eventData">EventData。</param>
	public void OnEndDrag(PointerEventData eventData)
	{
		if (!isScroll)
		{
			return;
		}

		if (!this.isShow)
		{
			return;
		}

		if (!this.isFinishAnimation)
		{
			return;
		}

		if (!this.isBeginDrag)
		{
			return;
		}

		this.isBeginDrag = false;

		// The camera's displacement since the drag began picks the target room; the horizontal and
		// vertical axes are judged separately, and a small move keeps the same room.
		Vector3 diffPos = ContentsBehaviour<ApartmentManager>.Instance.DiffCameraPosition();
		int roomNumber = this.roomView.RoomNumber;

		// Rooms numbered 500 and up form a row of 501 to 503, starting from 502 whichever of them
		// is focused: x above 0.3 picks 501, x below -0.3 picks 503, and anything else picks 502.
		if (500 <= roomNumber)
		{
			int index = 2;
			if (0.3f < diffPos.x)
			{
				--index;
			}
			else if (diffPos.x < -0.3f)
			{
				++index;
			}
			roomNumber = 500 + index;
		}
		else
		{
			// Below 500 a horizontal displacement beyond ±0.5 moves one room: 302 becomes 301 for
			// x above 0.5 and 303 for x below -0.5.
			if (0.5f < diffPos.x)
			{
				roomNumber -= 1;
			}
			else if (diffPos.x < -0.5f)
			{
				roomNumber += 1;
			}
		}
		// A vertical displacement beyond ±0.5 changes the number by 100: 302 becomes 202 for y
		// above 0.5 and 402 for y below -0.5.
		if (0.5f < diffPos.y)
		{
			roomNumber -= 100;
		}
		else if (diffPos.y < -0.5f)
		{
			roomNumber += 100;
		}

		// A result in the 500 range that comes from a floor change (such as 402 plus 100), or one
		// above the 500 row, collapses to 501. A slot picked above within the 500 row is kept.
		if (500 <= roomNumber && (this.roomView.RoomNumber < 500 || 600 <= roomNumber))
		{
			roomNumber = 501;
		}

		Vector3 pos = Vector3.zero;
		// If no room has the computed number, the camera goes back to the current room and
		// roomView is kept; otherwise the old room's callbacks are detached and roomView switches
		// to the target.
		ApartmentRoomView target = ApartmentManager.GetRoom(roomNumber);
		if (null == target)
		{
			pos = this.roomView.cacheTransform.position;
		}
		else
		{
			pos = target.cacheTransform.position;
			if (this.roomView.RoomNumber != target.RoomNumber)
			{
				tapCount = 0;
			}
			this.roomView.tapAction = null;
			this.roomView.buttonAction = null;
			this.roomView = target;
		}

		// Scrolling stays off while the camera zooms and glides; the wish-effect callback in
		// EndMoveCamera turns it back on.
		DisableScroll();

		ContentsBehaviour<ApartmentManager>.Instance.ZoomCamera(AppDefine.ZoomLevel.Level2, ApartmentManager.ForcusOrthographicSize(this.roomView), 2.0f, null);
		StartCoroutine(ContentsBehaviour<ApartmentManager>.Instance.SmoothMoveCamera(pos, 2.0f, EndMoveCamera));
	}

	/// <summary>
	/// スクロールエンド.
	/// </summary>
	private void EndMoveCamera()
	{
		ContentsBehaviour<ApartmentManager>.Instance.SetBlackScreenSize(this.roomView);
		// Zeroing the saved position means a later ResetScroll puts the scroll content at the
		// origin instead of where the first room was focused.
		preContentsLocalPos = Vector3.zero;
		MainScene scene = AppSceneManager.CurrentScene<MainScene>();

		if (null != scene)
		{
			scene.headerCtrl.ActivateHeader(true);
		}

		// CheckWish runs for the new room first, so a newly raised wish intro plays through
		// PlayWishEffect, and Init rebuilds the buttons only after it.
		CheckWish();

		if (null != page)
		{
			page.ActiveScaleButton(false);
		}

		if (null != scene)
		{
			scene.headerCtrl.ActivateHeaderButtons(false);
		}

		StartCoroutine(PlayWishEffect( () => {
			EnableScroll();
			this.Init();
			if (null != page)
			{
				this.page.ActiveScaleButton(true);
			}
			if (null != scene)
			{
				scene.headerCtrl.ActivateHeaderButtons(true);
			}
			if (null != myAnimator)
			{
				this.myAnimator.SetBool("appear", true);
				this.myAnimator.SetBool("disappear", false);
			}
		}));
	}

	private void FirstIntroduce( Resident resident )
	{
		// Only rooms whose record exists and whose introduction flag is unset play the greeting,
		// and only if a voice matches the resident's costume.
		UserApartmentRoomData data = Cache.user.GetRoom(resident.charaId);
		if ( data != null && !data.isIntroduction )
		{
			List<MstVoiceData> voiceList = Cache.mst.GetVoiceListByType(resident.charaId, AppDefine.VOICE_TYPE.APART_FIRST_MOVE_IN, resident.costumeId);
			if (0 < voiceList.Count)
			{
				float voiceWaitTime = 3f;

				// Random.Range with ints excludes the upper bound, so any index from 0 to Count -
				// 1 can be picked; the same entry supplies both the mutter text and the voice.
				int voiceIndex = UnityEngine.Random.Range(0, voiceList.Count);
				resident.skit.AddCommand(SkitCommandFactory.CreateCommand(typeof(SkitCharaMutterCommand), resident, voiceList[voiceIndex].text, voiceWaitTime));

				AppAudioManager.PlayVoice(voiceList[voiceIndex].chara, voiceList[voiceIndex].resourceId);

				resident.SkitRun();

				// 再生させるとskit.isRunがtrueになってScalingできなくなるから、一時的にストップさせる。
				GameTimeManager.Stop();

				// Game time stays stopped until RequestUpdateIntroduce calls back with
				// GameTimeManager.Play.
				ContentsBehaviour<ApartmentManager>.Instance.RequestUpdateIntroduce(this.roomView.RoomNumber, GameTimeManager.Play);
			}
		}
	}

	/// <summary>
	/// おねがいが入っているか調べる
	/// </summary>
	private void CheckWish()
	{
		/// Partの下の おねがいボタンを有効にする
		Resident resident = roomView.CurrentResident;
		// The wish button is hidden first and shown again only for a resident who is present, not
		// outing, and whose user data has isWish.
		bool inRoom = (resident != null) ? (resident.isInRoom && !resident.isOuting) : false;
		UserCharaData uCharaData = Cache.user.GetUserChara((resident != null) ? resident.charaId : 0);

		if(null != requestButton)
		{
			requestButton.State = false;
			if (null != wishButtonView)
			{
				wishButtonView.ViewWillDisappear();
			}
			if (inRoom && uCharaData != null && uCharaData.isWish)
			{
				// おねがい発生
				if (!uCharaData.wish)
				{
					if (uCharaData == null)
					{
						return;
					}
					// おねがいを表示しておく キャッシュ保管しておく

					uCharaData.wish = true;
					// A wish not seen yet is marked, saved, and its intro queued in beginWish for
					// PlayWishEffect; the button appears when that intro ends. A wish already
					// marked shows the button at once.
					AppKvsManager.user.SetCharaRequest(uCharaData.charaId, uCharaData.wishId, uCharaData.wish);

					beginWish = BeginWishCore(uCharaData);
				}
				else
				{
					// おねがいが有効になっていたらCharaWishButonを表示させる
					requestButton.State = true;
					requestItem.InitItemData(uCharaData.wishItemData);
					if (null != wishButtonView)
					{
						wishButtonView.ViewWillApper();
					}
				}
			}
		}
	}
	private IEnumerator BeginWishCore(UserCharaData uCharaData)
	{
		// Saves the time scale before the skip button can raise it; it is restored when the intro
		// finishes.
		float preTimeScale = Time.timeScale;
		if(wishSkipButton != null)
		{
			wishSkipButton.State = true;
		}

		isPlayingWish = true;
		Resident resident = roomView.CurrentResident;
		if (resident == null)
		{
			yield break;
		}

		/// ロード
		bool isAccessing = true;
		// Waits for the wished item's icon to download before the item view and the balloon use
		// its sprite.
		ResourceDownLoad dl = new ResourceDownLoad((_keeper) =>
			{
				isAccessing = false;
			});
		dl.AddItemIcon(uCharaData.wishItemData);
		AppMgrs.access.AccessKeeperSet(dl, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
		while (isAccessing)
		{
			yield return null;
		}

		requestItem.InitItemData(uCharaData.wishItemData);

		//停止
		string preMotionName = resident.ChangeMotion("WantPresent");
		// ChangeMotion returns the previous motion name so the resident can be put back after the
		// balloon flight.
		while (resident.isChangeMotion)
		{
			yield return null;
		}

		/// 漫符表示まち。
		BalloonItemView view = resident.BalloonItem(requestItem.GetItemSprite(), 0.0f);

		/// NULLだったらおかしい
		if (null == view)
		{
			yield break;
		}

		/// 漫符
		yield return new WaitForSeconds(2.0f);

		// The balloon icon moves under this panel at scale one and is placed at the matching world
		// point at depth 1, so it can fly over the UI to the wish button's item icon.
		GameObject iconObject = view.GetIconObject();
		if (iconObject != null)
		{
			Transform temp = iconObject.transform.parent;
			iconObject.transform.SetParent(this.transform);
			iconObject.transform.localScale = Vector3.one;

			Vector3 screen_pos = ContentsBehaviour<ApartmentManager>.Instance.WorldToScreenPoint(iconObject.transform.position);
			screen_pos.z = 1;
			iconObject.transform.position = Camera.main.ScreenToWorldPoint(screen_pos);

			Vector3 stPos = iconObject.transform.position;
			float t = 0f;

			while (t < 1f)
			{
				// t is advanced by the scaled deltaTime, so the curve takes about one second of
				// game time, or about a third of a second of real time after the skip sets the
				// scale to 3.
				iconObject.transform.position = CurveUtility.Bezier(stPos, new Vector3(0.5f, 0.5f, 0), requestItem.transform.position, new Vector3(0.1f, 0.1f, 0), t);
				t += Time.deltaTime;

				yield return null;
			}
			// The icon is returned to its original parent and hidden, then the balloon itself is
			// destroyed.
			iconObject.transform.SetParent(temp);
			iconObject.SafeActive(false);
		}

		// リクエストアイコンも削除
		view.ViewWillDestroy();

		requestButton.State = true;
		if (null != wishButtonView)
		{
			wishButtonView.ViewWillApper();
		}
		// Clearing beginWish means PlayWishEffect will not replay this intro.
		beginWish = null;

		resident.ChangeMotion(preMotionName);
		isPlayingWish = false;

		Time.timeScale = preTimeScale;
		if(wishSkipButton != null)
		{
			wishSkipButton.State = false;
		}
	}

	// おねがいが成功した時の処理
	private void SuccessWish(GetItemListApiData getItemData, System.Collections.Generic.List<GetItemListApiData> rewardList)
	{
		Resident resident = roomView.CurrentResident;
		if (resident == null)
		{
			return;
		}

		// The wish master data is read before FinishWish runs; the panel UI is then hidden and
		// scrolling locked before the reward sequence starts.
		UserCharaData uCharaData = resident.myData;
		MstWishData data = uCharaData.wishData;
		resident.FinishWish();
		isFinishAnimation = false;
		if (null != myAnimator)
		{
			myAnimator.SetBool("appear", false);
			myAnimator.SetBool("disappear", true);
		}
		DisableScroll();

		MainScene scene = AppSceneManager.CurrentScene<MainScene>();
		if (null != scene)
		{
			scene.headerCtrl.ActivateHeader(false);
		}

		if (null != page)
		{
			this.page.ActiveScaleButton(false);
		}

		requestButton.State = false;
		if (null != wishButtonView)
		{
			wishButtonView.ViewWillDisappear();
		}

		StartCoroutine( SuccessWishCore(getItemData, rewardList, data) );

	}

	private IEnumerator SuccessWishCore(GetItemListApiData getItemData, System.Collections.Generic.List<GetItemListApiData> rewardList, MstWishData wishData)
	{
		isEndWishEffect = false;
		// The response voice is preloaded only when item data came back; it is set as speech data
		// in the item branch below.
		MstVoiceData responceVoice = Cache.mst.GetVoiceData(wishData.responseVoiceId);
		if (getItemData != null && responceVoice != null)
		{
			/// 応答ボイスだけ事前にローカル展開しとく
			bool isLoading = true;
			ResourceDownLoad dl = new ResourceDownLoad((_keeper) =>
				{
					isLoading = false;
				});
			dl.AddVoiceResource(wishData.charaId, responceVoice.fileSetId, true, AppCriAtom.BIND_TYPE.TEMP);
			ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(dl, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
			while (isLoading)
			{
				yield return null;
			}
		}

		// キャンセル演出中はリセットしない
		while (cancelWishCoroutine != null)
		{
			yield return null;
		}

		// Waits for the disappear animation that SuccessWish started before the resident reacts.
		yield return StartCoroutine( WaitAnimation(null) );

		Resident resident = roomView.CurrentResident;

		/// にっこり待ち
		resident.SetSpriteForPropItem("GetPresent", "ccn", requestItem.GetItemSprite(), true);

		/// 以下2行は部屋入場時のMutterを上書きする用。
		resident.SetSpeakData(Cache.mst.GetVoiceData(wishData.startVoiceId));

		string preMotionName = resident.ChangeMotion("GetPresent");
		while (resident.isChangeMotion)
		{
			yield return null;
		}
		// Each motion change is followed by a wait on its Loop state, passing 1.0.
		yield return resident.WaitMotion("Loop", 1.0f);

		yield return StartCoroutine(FlyingHeart(resident, null));

		bool isOpen = false;
		// Modals open in order: items, then rank-up rewards, then closeness rewards. isOpen is
		// reused, and each wait loop holds until that modal's close callback clears it.
		if (getItemData != null && getItemData.items.Count > 0)
		{
			/// 以下2行は部屋入場時のMutterを上書きする用。
			resident.SetSpeakData(responceVoice);

			/// おねがい終了モーション
			resident.ChangeMotion("ReturnPresent");
			while (resident.isChangeMotion)
			{
				yield return null;
			}
			yield return resident.WaitMotion("Loop", 1.0f);

			isOpen = true;
			/// おねがいモーダル開く
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Apartment/WishRewardModal"), true, (modal1) =>
				{
					WishRewardModalController ctrl = modal1 as WishRewardModalController;
					if (null != ctrl)
					{
						ctrl.SetData(resident.charaId, getItemData, () =>
							{
								isOpen = false;
							});
					}
				});
		}
		while (isOpen)
		{
			yield return null;
		}

		// Only the first rank-up entry's items are shown, under a fixed title.
		if (rewardList.Count > 0)
		{// 住人レベルアップの場合
			isOpen = true;
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/GetItemListModal"), true, (modal) =>
				{
					GetItemListModalController ctrl = modal as GetItemListModalController;
					if (null != ctrl)
					{
						ctrl.title = "寮Lvアップ報酬";
						ctrl.SetData(rewardList[0].items, () =>
							{
								isOpen = false;
                            }, false);
					}
				});
		}
		while (isOpen)
		{
			yield return null;
		}
		// Pending closeness rewards, whether from this grant or an earlier intimacy response, open
		// here with a close hook.
		if (closenessManager != null)
		{
			isOpen = true;
			closenessManager.closed = () =>
			{
				isOpen = false;
			};
			ShowClosenessUpModal();
		}
		while (isOpen)
		{
			yield return null;
		}

		/// 元に戻す。
		resident.ChangeMotion(preMotionName);

		if (null != myAnimator)
		{
			myAnimator.SetBool("appear", true);
			myAnimator.SetBool("disappear", false);
		}

		GameTimeManager.Play();

		EnableScroll();

		MainScene scene = AppSceneManager.CurrentScene<MainScene>();
		if (null != scene)
		{
			scene.headerCtrl.ActivateHeader(true);
		}

		if (null != page)
		{
			this.page.ActiveScaleButton(true);
		}

		// Last step: tells the tutorial wait that the whole grant sequence is finished.
		isEndWishEffect = true;
	}

	private IEnumerator CancelWish()
	{
		Resident resident = roomView.CurrentResident;

		if (resident != null)
		{
			// Plays the disappointed motion, holds it for two seconds, restores the previous
			// motion and then clears cancelWishCoroutine, which SuccessWishCore waits on.
			string preMotionName = resident.ChangeMotion("FeelDown");
			while (resident.isChangeMotion)
			{
				yield return null;
			}

			yield return new WaitForSeconds(2f);

			resident.ChangeMotion(preMotionName);

			while (resident.isChangeMotion)
			{
				yield return null;
			}
		}

		cancelWishCoroutine = null;
	}

	private void OpenRemoveDialog(Resident resident)
	{
		if (resident == null)
		{
			return;
		}
		// Falls back to a generic text when the chara is not in the master data.
		MstCharaData chara = Cache.mst.chara.ContainsKey(resident.charaId) ? Cache.mst.chara[resident.charaId] : null;

		//確認のダイアログを出す
		ModalMonoManager.OpenMessageModal(AppTextData.GetText("Apartment", 1200), AppTextData.GetText("Apartment", 1201, chara != null ? chara.charaName : AppTextData.GetText("Apartment", 1202)), BTN_TYPE.BOTH, new BtnOption("はい", (int)BtnOption.BTNTAG.POSITIVE, OnRemoveDialogDecideButton), new BtnOption("いいえ", (int)BtnOption.BTNTAG.NEGATIVE, OnRemoveDialogCancelButton));
	}

	private void OnRemoveDialogDecideButton()
	{
		// 部屋の割り当てを解除を要求する
		ContentsBehaviour<ApartmentManager>.Instance.RequestUpdateRoomAssign(this.roomView.RoomNumber, 0, ResponseSuccessUpdateRoomAssign);
		// Assigning chara 0 to the room empties it; tap state is cleared at once rather than on
		// the response.
		preResident = null;
		tapCount = 0;
	}

	private void OnRemoveDialogCancelButton()
	{
	}

	/// <summary>
	/// On success the room is emptied locally and gmoRoot is activated.
	/// </summary>
	void ResponseSuccessUpdateRoomAssign()
	{
		//部屋の割り当てを解除を成功したら
		ContentsBehaviour<ApartmentManager>.Instance.RemoveRoom(this.roomView.RoomNumber);

		gmoRoot.SafeActive(true);
	}

	/// <summary>
	/// 親密度を上げる
	/// </summary>
	public void RequestCharaPhysicalContact(int charaId)
	{
		IDictionary<object, object> jsonDictionary = new Dictionary<object, object>
		{
			{"chara_id", charaId}
		};
		// Sent once the tap count is reached; the response may carry closeness rewards and a
		// result flag.
		RequestApiAccess("chara/physicalcontact", jsonDictionary, ResponseSuccessCharaPhysicalContact);
	}

	void ResponseSuccessCharaPhysicalContact(ServerAccess access = null, AppData data = null)
	{
		if (data.ContainsKey("action"))
		{
			if(data["action"].ContainsKey("closeness_rewards"))
			{
				// Rewards are stored even when no heart plays; they then stay pending until a
				// later heart or SuccessWishCore opens them.
				closenessManager = new ClosenessRewardModalManager(data["action"]["closeness_rewards"],false);
			}
			if (data["action"].ContainsKey("result"))
			{
				bool result = (bool)data["action"]["result"];
				// The heart plays only for a true result while the panel is shown and active; its
				// callback opens the closeness modal.
				if (result && isShow && this.gameObject.activeInHierarchy)
				{
					StartCoroutine(FlyingHeart(roomView.CurrentResident, ShowClosenessUpModal));
				}
			}
		}
	}

	public void RequestWishGrant(int wish_id, bool vmoney)
	{
		IDictionary<object, object> jsonDictionary = new Dictionary<object, object>
		{
			{ "wish_id", wish_id },
			{ "vmoney", vmoney },
		};
		RequestApiAccess("wish/grant", jsonDictionary, ResponseSuccessWishGrant);
	}
	private void ResponseSuccessWishGrant(ServerAccess access = null, AppData data = null)
	{
		// Missing keys leave getItemData null and rewardList empty, so SuccessWishCore opens
		// neither the item modal nor the rank-up modal.
		GetItemListApiData getItemData = null;
		List<GetItemListApiData> rewardList = new List<GetItemListApiData>();
		if (data != null && data.ContainsKey("action"))
		{
			var actionData = data["action"];
			if (actionData.ContainsKey("get_items"))
			{
				getItemData = new GetItemListApiData(actionData["get_items"], null);
			}
			if (actionData.ContainsKey("closeness_rewards"))
			{
				closenessManager = new ClosenessRewardModalManager(actionData["closeness_rewards"], false);
			}
			if (actionData.ContainsKey("reward"))
			{
				AppData rewardData = actionData["reward"];
				if (rewardData.ContainsKey("dormitory_rank_up"))
				{
					AppData rewardList2 = rewardData["dormitory_rank_up"];
					// Each rank-up entry becomes one GetItemListApiData appended to rewardList.
					foreach (AppData rewards in rewardList2.getArray)
					{
						rewardList.Add(new GetItemListApiData(rewards, rewardList));
					}
				}
			}
		}

		SuccessWish(getItemData, rewardList);
	}

	/// <summary>
	/// The badge is shown when the user data lists closeness for the current resident, and the
	/// animator trigger fires only in that case.
	/// </summary>
	public void AnimationEventShowBadge() {
		bool showCommuBadge = false;

		// 現在の住人情報を元に判定
		if(roomView != null && null != roomView.CurrentResident) {
			// UserDataを参照して親密度報酬の受け取り状況を確認
			showCommuBadge = Cache.user.ContainsClosenessChara(roomView.CurrentResident.charaId);
		}

		objCommuBadge.SafeActive(showCommuBadge);

		// コミュイベバッジをアニメーションで表示
		if(showCommuBadge && null != myAnimator) {
			myAnimator.SetTrigger("ShowNewIcon");
		}
	}
}
