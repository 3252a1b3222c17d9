/*
 * Lets the player pick two resident rooms in the apartment view to send on an outing, then opens
 * the spot selection page with their ids. Room taps come through OnRoomButton, which
 * ApartmentManager.InitRoom registers. Taps add or remove rooms in selRoomList, holding at most
 * two, and refresh the friendship view. Deciding starts the usagi effect under the process counter
 * and opens "APARTMENT_SPOT_SELECT" when the effect ends. Warnings replace the help text for two
 * seconds. On each appearance, the panel waits for any running skit and then sends residents back
 * to their rooms.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ApartmentOutingPanelController : PanelController
{
	/// <summary>
	/// A null argument or isResetCamera true resets the camera and always zooms to Level1.
	/// </summary>
	public class Data
	{
		public bool isResetCamera;
	}

	[DisplayName("決定ボタン")]
	[SerializeField]
	private ButtonComponent decideButton;

	[DisplayName("キャンセルボタン")]
	[SerializeField]
	private ButtonComponent cancelButton;

	[DisplayName("ヘルプ")]
	[SerializeField]
	private GameObject gmoHelp;

	private Text helpText;

	public GameObject usagi;

	[SerializeField]
	[DisplayName("友好度表示位置")]
	private Transform rootFriendship;

	private FriendshipView friendshipView;

	/// <summary>
	/// Rooms in tap order. Index 0 and 1 become charaId1 and charaId2 of the outing.
	/// </summary>
	private List<ApartmentRoomView> selRoomList = new List<ApartmentRoomView>();

	private const int MAX_SELECT = 2;

	private IEnumerator timerCoroutine;

	private ApartmentPageController _page;

	/// <summary>
	/// Looks up the current page lazily and caches it. The lookup is retried while it is null.
	/// </summary>
	private ApartmentPageController page
	{
		get
		{
			if (null == _page)
			{
				_page = Syrobex.PageManager.GetCurrentPage<ApartmentPageController>();
			}
			return _page;
		}
	}

	private void Awake()
	{
		decideButton.SetBtnInit(OnDecideButton);
		cancelButton.SetBtnInit(OnCancelButton);
		helpText = gmoHelp.SafeGetComponentInChildren<Text>();
	}

	/// <summary>
	/// Deselects every stored room and empties the list.
	/// </summary>
	public override void InitializeOnlyOpen()
	{
		int count = selRoomList.Count;
		for (int i = 0; i < count; i++)
		{
			if (null != selRoomList[i])
			{
				selRoomList[i].Selected(false);
			}
		}
		selRoomList.Clear();
	}

	protected override void ViewActionPrep()
	{
		// Restores the wave motion and highlight for rooms kept in the list. ViewDidDisappear
		// clears the visuals but not the list.
		for (int i = 0; i < selRoomList.Count; i++)
		{
			if (null != selRoomList[i])
			{
				selRoomList[i].CurrentResident.ChangeMotion("WaveHands");
				selRoomList[i].Selected(true);
			}
		}
		helpText.SetLabel(AppTextData.GetText("Apartment", 3001));
		if (null == friendshipView)
		{
			PrefabBehaviour.Load<FriendshipView>("Prefabs/Common/Parts/FriendshipView", rootFriendship, delegate(FriendshipView _view)
			{
				// Shifts the newly loaded view down by 6 units. It starts with empty friendship
				// data.
				_view.cacheTransform.AddLocalPositionY(-6f);
				friendshipView = _view;
				if (null != friendshipView)
				{
					friendshipView.SetData((UserCharaFriendship)null, null);
					friendshipView.ViewWillApper();
				}
			});
		}
		if (null != friendshipView)
		{
			friendshipView.SetData((UserCharaFriendship)null, null);
			friendshipView.ViewWillApper();
		}
		usagi.SetActive(false);
		ViewPreped();
	}

	protected override void ViewActionWillApper()
	{
		Data argument = GetArgument<Data>();
		if (ContentsBehaviour<ApartmentManager>.Instance != null)
		{
			ContentsBehaviour<ApartmentManager>.Instance.SwitchBackground(false);
			bool flag = argument == null || argument.isResetCamera;
			ContentsBehaviour<ApartmentManager>.Instance.InitRoom(OnRoomButton, flag);
			// When zooming is needed, the name plates appear only after the 2-second zoom
			// finishes. Otherwise they appear at once.
			if (ContentsBehaviour<ApartmentManager>.Instance.zoomLevel != AppDefine.ZoomLevel.Level1 || flag)
			{
				ContentsBehaviour<ApartmentManager>.Instance.ZoomCamera(AppDefine.ZoomLevel.Level1, ApartmentManager.DefaultOrthographicSize, 2f, delegate
				{
					SwitchNamePlate(true);
				});
			}
			else
			{
				SwitchNamePlate(true);
			}
			ContentsBehaviour<ApartmentManager>.Instance.LockScroll(false);
		}
		if (null != page)
		{
			page.ActiveWaitScreen(false);
		}
		if (!base.displayed)
		{
			AppAudioManager.PlayRandomVoiceByType(Cache.user.param.welcomeChara, AppDefine.VOICE_TYPE.OUTING_SELECT);
		}
		StartCoroutine(WaitRunBackRoomCoroutine());
		base.ViewActionWillApper();
	}

	protected override void ViewActionWillDisappear()
	{
		ContentsBehaviour<ApartmentManager>.Instance.SwitchBackground(true);
		base.ViewActionWillDisappear();
	}

	public override void ViewDidDisappear()
	{
		for (int i = 0; i < selRoomList.Count; i++)
		{
			// Undoes the motion and highlight but keeps the rooms in the list, so ViewActionPrep
			// can restore them.
			if (null != selRoomList[i])
			{
				selRoomList[i].CurrentResident.BackPrevMotion();
				selRoomList[i].Selected(false);
			}
		}
		SwitchNamePlate(false);
		// Stops a pending help-text timer so it cannot rewrite the label after leaving.
		if (timerCoroutine != null)
		{
			StopCoroutine(timerCoroutine);
			timerCoroutine = null;
		}
		base.ViewDidDisappear();
	}

	private void SwitchNamePlate(bool flag)
	{
		if (null == ContentsBehaviour<ApartmentManager>.Instance)
		{
			return;
		}
		List<ApartmentRoomView> roomViewList = ContentsBehaviour<ApartmentManager>.Instance.GetRoomViewList();
		int num = ((roomViewList != null) ? roomViewList.Count : 0);
		for (int i = 0; i < num; i++)
		{
			if (flag)
			{
				roomViewList[i].DisplayNamePlate();
			}
			else
			{
				roomViewList[i].HideNamePlate();
			}
		}
	}

	public override void OnBack()
	{
		if (isProcess)
		{
			return;
		}
		if (!ModalMonoManager.IsExist)
		{
			GameTimeManager.Play();
			// Tutorial checking on back is skipped when the previous panel is the apartment top.
			bool checkTutorial = !(ContentsBehaviour<Syrobex.PageManager>.Instance.GetBeforePanel is ApartmentTopPanelController);
			Syrobex.PageManager.Back(checkTutorial);
		}
	}

	public void OnDecideButton()
	{
		if (isProcess)
		{
			return;
		}
		if (2 <= selRoomList.Count)
		{
			// The ids are captured before the coroutine, so the page opens with the rooms selected
			// at the time of the tap.
			int one = selRoomList[0].CurrentResident.charaId;
			int two = selRoomList[1].CurrentResident.charaId;
			// Pairs with ProcessDecrement in WaitAnimation. The isProcess checks in the handlers
			// ignore input until then.
			ProcessIncrement();
			StartCoroutine(WaitAnimation(delegate
			{
				Syrobex.PageManager.Open("APARTMENT_SPOT_SELECT", true, new ApartmentOutingMapPanelController.CharaData(one, two));
			}));
		}
		else
		{
			ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText("Apartment", 3010), BTN_TYPE.DONE, new BtnOption("閉じる", 1));
		}
	}

	public void OnCancelButton()
	{
		if (!isProcess)
		{
			OnBack();
		}
	}

	public void OnRoomButton(ApartmentRoomView room)
	{
		if (isProcess || !(null != room))
		{
			return;
		}
		if (room.isInRoom)
		{
			// The count taken before the change shows whether the selection changed. For example,
			// a third tap with two rooms selected only shows help and does not refresh the
			// friendship view. An empty slot passes id 0.
			int count = selRoomList.Count;
			if (room.isSelect)
			{
				room.Selected(false);
				room.CurrentResident.BackPrevMotion();
				selRoomList.Remove(room);
			}
			else if (2 > selRoomList.Count)
			{
				room.Selected(true);
				room.CurrentResident.ChangeMotion("WaveHands");
				selRoomList.Add(room);
			}
			else
			{
				ChageHelpText(AppTextData.GetText("Apartment", 3002));
			}
			if (null != friendshipView && count != selRoomList.Count)
			{
				int charaId = ((0 < selRoomList.Count) ? selRoomList[0].CurrentResident.charaId : 0);
				int charaId2 = ((1 < selRoomList.Count) ? selRoomList[1].CurrentResident.charaId : 0);
				friendshipView.SetData(charaId, charaId2);
			}
		}
		else
		{
			ChageHelpText(AppTextData.GetText("Apartment", 3003));
		}
	}

	private IEnumerator WaitAnimation(System.Action cb)
	{
		usagi.SetActive(true);
		// Waits while the effect is alive. Without a SpriteEffect, it goes straight on to the
		// decrement and callback.
		SpriteEffect sf = usagi.GetComponent<SpriteEffect>();
		if (null != sf)
		{
			while (sf.IsAlive())
			{
				yield return null;
			}
		}
		ProcessDecrement();
		cb?.Invoke();
	}

	private void ChageHelpText(string message)
	{
		helpText.SetLabel(message);
		// Restarts the timer, so only the latest message's 2-second countdown restores the default
		// text.
		if (timerCoroutine != null)
		{
			StopCoroutine(timerCoroutine);
			timerCoroutine = null;
		}
		timerCoroutine = ChangeTimer(2f);
		StartCoroutine(timerCoroutine);
	}

	private IEnumerator ChangeTimer(float wait)
	{
		float t = 0f;
		// Adds frame time until the wait is reached. At 60 fps, a 2-second wait takes about 120
		// frames.
		while (wait > t)
		{
			t += Time.deltaTime;
			yield return null;
		}
		helpText.SetLabel(AppTextData.GetText("Apartment", 3001));
		timerCoroutine = null;
	}

	private IEnumerator WaitRunBackRoomCoroutine()
	{
		if (null != page)
		{
			// The wait screen stays on until the skit sequence ends. BackRoom runs only after any
			// running skit finishes. WaitSkit is given two callbacks: one doubles game time speed,
			// and the other resets it, hides the wait screen and stops the clock if it is running.
			page.ActiveWaitScreen(true);
		}
		while (ContentsBehaviour<ApartmentManager>.Instance.isSkitRun)
		{
			yield return null;
		}
		ContentsBehaviour<ApartmentManager>.Instance.BackRoom();
		StartCoroutine(ContentsBehaviour<ApartmentManager>.Instance.WaitSkit(delegate
		{
			GameTimeManager.SetElapsedSpeed(2f);
		}, delegate
		{
			GameTimeManager.ResetElapsedSpeed();
			if (null != page)
			{
				page.ActiveWaitScreen(false);
			}
			if (!GameTimeManager.isStop)
			{
				GameTimeManager.Stop();
			}
		}));
	}
}
