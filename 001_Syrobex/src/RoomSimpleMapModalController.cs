/*
 * Shows a modal map of apartment rooms and drives bulk eviction and automatic room assignment from
 * it. Each RoomSimpleMapView is registered by room number as its linked prefab is created. The
 * SetData overloads switch the button layout through ChangeMode, push the matching room data into
 * every view, and reset or install the decide, cancel and retry callbacks. Bulk eviction runs
 * AllRemove, then room selection, then AllRemoveDecide, then a server update whose success handler
 * redraws the map. Auto-assignment goes from a team filter modal to a coroutine and then to Assign
 * mode, and a non-null autoAssignCoroutine blocks cancel and the map buttons until it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

public class RoomSimpleMapModalController : ModalController, IAwakeLinkPrefabListener
{
	/// <summary>
	/// The mode decides which button group, message window and table raycast state ChangeMode sets
	/// up; OnCancelButton reads it to resume game time only from Normal.
	/// </summary>
	public enum ModalMode
	{
		ViewOnly = 0,
		Normal,
		AllRemove,
		AllRemoveDecide,
		Assign,
	}

	[SerializeField, Header("1ボタン")]
	private GameObject oneButton;
	[SerializeField, DisplayName("閉じるボタン")]
	private ButtonComponent closeButton;

	[SerializeField, Header("複数ボタン")]
	private GameObject threeButton;
	[SerializeField, DisplayName("決定ボタンテキスト")]
	private Text txtDecideBtn;
	[SerializeField, DisplayName("リトライボタン")]
	private ButtonComponent retryButton;
	[SerializeField, DisplayName("おまかせボタン")]
	private ButtonComponent autoButton;
	[SerializeField, DisplayName("退去確認ボタン")]
	private ButtonComponent confilmRemoveButton;
	[SerializeField, DisplayName("一括退去ボタン")]
	private ButtonComponent allRemoveButton;

	[SerializeField, DisplayName("Window")]
	private GameObject gmoWindow;
	[SerializeField, DisplayName("Window Text")]
	private Text messageText;
	[SerializeField, DisplayName("window演出")]
	private Animator usagiAnimator;

	[SerializeField, DisplayName("table 画像")]
	private Image tableImage;

	/// <summary>
	/// base.Awake runs first, then each button gets its handler; the close button routes to
	/// OnCancelButton, so it obeys the same callback and coroutine rules.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		closeButton.SetBtnInit(new BtnOption(string.Empty, 2, OnCancelButton));
		retryButton.SetBtnInit(new BtnOption(string.Empty, 1, OnRetryButton));
		autoButton.SetBtnInit(new BtnOption(string.Empty, 1, OnAutoButton));
		allRemoveButton.SetBtnInit(new BtnOption(string.Empty, 1, OnAllRemoveBtn));
		confilmRemoveButton.SetBtnInit(new BtnOption(string.Empty, 1, OnConfilmRemoveButton));
	}

	private ModalMode currentMode = ModalMode.Normal;
	private int selectedTeamId;
	/// <summary>
	/// Keyed by LinkPrefab.Number, which the SetData overloads match against room numbers; a room
	/// with no registered view is never drawn, and a repeated Number makes Dictionary.Add throw.
	/// </summary>
	private Dictionary<int, RoomSimpleMapView> dicRoom = new Dictionary<int, RoomSimpleMapView>();
	/// <summary>
	/// A null decide or cancel callback means the default: hide the modal. A null retry callback
	/// makes retry do nothing.
	/// </summary>
	private System.Action decideAction;
	private System.Action cancelAction;
	private System.Action retryAction;

	/// <summary>
	/// Holds the rooms from the last auto-assign result, or the room list after an eviction; the
	/// map cancel and retry handlers remove these rooms, and the success handler clears their isNew
	/// flags.
	/// </summary>
	List<ApartmentRoomView> roomList;

	/// <summary>
	/// Non-null only while an auto-assign coroutine runs; its completion callback sets it back to
	/// null.
	/// </summary>
	IEnumerator autoAssignCoroutine;

	public void OnAwakeLinkPrefab(LinkPrefab linkPrefab)
	{
		// Hooks creation so every prefab instantiated by this LinkPrefab reaches
		// OnCreateLinkPrefab and is registered in dicRoom.
		linkPrefab.createCallback = OnCreateLinkPrefab;
	}

	void OnCreateLinkPrefab(LinkPrefab linkPrefab, GameObject gmo)
	{
		RoomSimpleMapView view = gmo.GetComponent<RoomSimpleMapView>();
		if(null != view)
		{
			dicRoom.Add(linkPrefab.Number, view);
		}
	}

	/// <summary>
	/// For each registered view the first entry with the same roomNo is applied; views with no
	/// match keep their previous contents, unlike the ApartmentRoomView overloads, which clear
	/// them. For example, with views 1 and 2 and a list holding only roomNo 2 with charaId 5, view
	/// 2 is redrawn, view 1 is untouched, and bulk removal is enabled.
	/// </summary>
	public void SetData(List<UserApartmentRoomData> list, ModalMode mode = ModalMode.Normal,System.Action decide = null)
	{
		ChangeMode(mode);
		int listCnt = list.Count;

		bool active = false;

		foreach (KeyValuePair<int, RoomSimpleMapView> kvp in dicRoom)
		{
			foreach (UserApartmentRoomData data in list)
			{
				if(kvp.Key == data.roomNo)
				{
					if(0 < data.charaId) active = true;

					kvp.Value.SetData(data, OnSelectedRoomView);
					break;
				}
			}
		}


		// The eviction confirm button stays off until OnSelectedRoomView finds at least one
		// selected room.
		confilmRemoveButton.State = false;
		allRemoveButton.State	  = active;

		decideAction = decide;
		cancelAction = null;
		retryAction = null;
	}



	/// <summary>
	/// Every view is redrawn, with null (shown as empty) when no entry matches its number; ViewOnly
	/// passes no tap callback so rooms can't be selected. Bulk removal is enabled only if some
	/// matched room is not empty, and clearing all callbacks restores the default decide and
	/// cancel.
	/// </summary>
	public void SetData(List<ApartmentRoomView> list, ModalMode mode = ModalMode.Normal)
	{

		ChangeMode(mode);
		int listCnt = list.Count;

		bool active = false;
		foreach (KeyValuePair<int, RoomSimpleMapView> kvp in dicRoom)
		{
			ApartmentRoomView data = null;
			for (int j = 0; j < listCnt; ++j)
			{
				if (kvp.Key == list[j].RoomNumber)
				{
					data = list[j];
					if(!list[j].isEmpty) active = true;
					break;
				}
			}

			if(mode != ModalMode.ViewOnly) kvp.Value.SetData(data, OnSelectedRoomView);
			else kvp.Value.SetData(data, null);
		}

		confilmRemoveButton.State = false;

		allRemoveButton.State = active;

		decideAction = null;
		cancelAction = null;
		retryAction = null;
	}

	/// <summary>
	/// Shows an auto-assign result: always Assign mode with its message, rooms selectable, and the
	/// three given callbacks installed for the decide, cancel and retry buttons.
	/// </summary>
	public void SetData(List<ApartmentRoomView> list, System.Action decide, System.Action cancel, System.Action retry)
	{
		ChangeMode(ModalMode.Assign);
		SetMessage(AppTextData.GetText("Apartment", 1014), 0f);

		int listCnt = list.Count;

		foreach (KeyValuePair<int, RoomSimpleMapView> kvp in dicRoom)
		{
			ApartmentRoomView data = null;
			for (int j = 0; j < listCnt; ++j)
			{
				if (kvp.Key == list[j].RoomNumber)
				{
					data = list[j];
					break;
				}
			}

			kvp.Value.SetData(data, OnSelectedRoomView);
		}

		confilmRemoveButton.State = false;

		decideAction = decide;
		cancelAction = cancel;
		retryAction = retry;
	}

	/// <summary>
	/// The tapped view toggles itself first (empty or outing rooms ignore this), then all views are
	/// scanned so the confirm button is on exactly when at least one room is selected.
	/// </summary>
	void OnSelectedRoomView(RoomSimpleMapView roomMapView)
	{
		if (roomMapView != null)
		{
			roomMapView.ChangeSelection();

			bool active = false;

			foreach(var mapView in dicRoom.Values)
			{
				if (mapView != null && mapView.selectFlg)
				{
					active = true;
					break;
				}
			}

			confilmRemoveButton.State = active;
		}
	}

	/// <summary>
	/// A null or empty message hides the window. A displayTime above zero hides it again after that
	/// many seconds through Wait; zero keeps it shown. Whether the animator is used is decided
	/// once, at call time, and the same choice applies when the window closes.
	/// </summary>
	void SetMessage(string message, float displayTime = 0f)
	{
		gmoWindow.SafeActive(!string.IsNullOrEmpty(message));
		messageText.SetLabel(message);

		bool useAnim = null != usagiAnimator && usagiAnimator.gameObject.activeInHierarchy;

		if (useAnim) usagiAnimator.SetBool("talk", true);

		if (displayTime > 0f)
		{
			StartCoroutine( Wait(displayTime, () => 
			{
				gmoWindow.SafeActive(false);
				if(useAnim) usagiAnimator.SetBool("talk", false);
			}));

		}
	}

	private void ChangeMode(ModalMode mode)
	{
		currentMode = mode;

		// The decide label is reset on every mode change, so only AllRemoveDecide ends up with its
		// own label.
		txtDecideBtn.SetLabel("決定");

		switch (mode)
		{
			case ModalMode.ViewOnly:
				oneButton.SafeActive(true);

				threeButton.SafeActive(false);
				autoButton		.SafeActive(false);
				allRemoveButton	.SafeActive(false);

				gmoWindow.SafeActive(false);
				tableImage.raycastTarget = false;
				break;
			case ModalMode.Normal:
				oneButton.SafeActive(true);

				threeButton.SafeActive(false);
				autoButton.State = true;

				allRemoveButton.SafeActive(true);

				gmoWindow.SafeActive(false);

				tableImage.raycastTarget = true;
				break;
			case ModalMode.AllRemove:
			{
				threeButton.SafeActive(true);
				oneButton.SafeActive(false);

				autoButton.State = false;
				allRemoveButton		.SafeActive(false);
				retryButton			.SafeActive(false);
				confilmRemoveButton	.SafeActive(true);
				decideButton		.SafeActive(false);

				tableImage.raycastTarget = false;
			}
			break;
			case ModalMode.AllRemoveDecide:
			{
				threeButton.SafeActive(true);
				oneButton.SafeActive(false);

				autoButton.State = false;
				allRemoveButton		.SafeActive(false);
				retryButton			.SafeActive(false);
				confilmRemoveButton	.SafeActive(false);
				decideButton		.SafeActive(true);

				txtDecideBtn.SetLabel("退去");

				tableImage.raycastTarget = true;
			}
			break;
			case ModalMode.Assign:
			{
				threeButton.SafeActive(true);
				oneButton.SafeActive(false);

				autoButton.State = false;
				allRemoveButton		.SafeActive(false);
				retryButton			.SafeActive(true);
				confilmRemoveButton	.SafeActive(false);
				decideButton		.SafeActive(true);

				tableImage.raycastTarget = true;
			}
			break;
		}
	}

	/// <summary>
	/// The base decide button runs the installed callback, or closes the modal when none is set.
	/// </summary>
	public override void OnDecideButton()
	{
		if (decideAction != null)
		{
			decideAction();
		}
		else
		{
			HideModal();
		}
	}

	public override void OnCancelButton()
	{
		// Ignored while auto-assignment runs. Otherwise the installed callback runs; without one,
		// Normal mode also resumes game time before closing.
		if (autoAssignCoroutine != null) return;

		if (cancelAction != null) 
		{
			cancelAction.Invoke ();
		}
		else
		{
			if (currentMode == ModalMode.Normal)
			{
				GameTimeManager.Play();
			}
			HideModal();
		}
	}

	void OnRetryButton()
	{
		if (retryAction != null) 
		{
			retryAction.Invoke();
		}
	}


	#region AllRemove

	/// <summary>
	/// Flags every selected room for eviction; with no selection the modal stays in AllRemove.
	/// Cancel unflags them and re-enters selection. Decide returns to Normal, removes each selected
	/// room, refreshes roomList and sends the update. The selection flags are still intact then,
	/// because ChangeMode does not redraw the views.
	/// </summary>
	void OnConfilmRemoveButton()
	{
		bool hasRemovedRoom = false;

		foreach (var kv in dicRoom)
		{
			if (kv.Value.selectFlg)
			{
				hasRemovedRoom = true;
				kv.Value.SetRemoveObjActive(true);
			}
		}

		if (!hasRemovedRoom) return;
		
		ChangeMode(ModalMode.AllRemoveDecide);
		SetMessage("★確認★\n選択されたアイドルが退去します！\nこの配置でいいですか？", 0f);

		cancelAction = delegate() 
		{
			foreach (var kv in dicRoom)
			{
				if (kv.Value.selectFlg)
				{
					kv.Value.SetRemoveObjActive(false);
				}
			}
			OnAllRemoveBtn();
		};

		decideAction = delegate() 
		{
			cancelAction = null;
			ChangeMode(ModalMode.Normal);

			foreach (var kv in dicRoom)
			{
				if (kv.Value.selectFlg)
				{
					ApartmentManager.Instance.RemoveRoom(kv.Key);
				}
			}

			if (hasRemovedRoom)
			{
				roomList = ApartmentManager.Instance.GetRoomViewList();
				ApartmentManager.Instance.RequestUpdateMultiRoomAssign(ResponseSuccessUpdateRoomAssign);
			}
		};
	}

	void OnAllRemoveBtn()
	{
		// Enters room selection; its cancel callback redraws the map in Normal mode from
		// ApartmentManager's current rooms.
		ChangeMode(ModalMode.AllRemove);
		SetMessage("退去させたいアイドルを選んでね\nお出かけ中のアイドルは退去できないよ", 0f);

		cancelAction = delegate() 
		{
			SetData(ApartmentManager.Instance.GetRoomViewList());
			cancelAction = null;
		};

	}

	#endregion

	#region Random

	/// <summary>
	/// When ApartmentManager reports no empty room, a warning shows for 2 seconds; otherwise the
	/// team filter modal opens and its decision comes back to OnFilterModalDecide.
	/// </summary>
	void OnAutoButton()
	{
		bool err = false;
		System.Text.StringBuilder wk = new System.Text.StringBuilder();
		// もしも空室が1つもない場合モーダルに警告を表示する
		if (!ApartmentManager.Instance.IeEmptyRoom())
		{
			err = true;
			wk.Append( AppTextData.GetText("Apartment", 1012) );
		}

		if (err)
		{
			SetMessage(wk.ToString(), 2f);
		}
		else
		{
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Apartment/RoomAssignFilterModal"), true, _ctrl=>
			{
				RoomAssignFilterModalController ctrl = (RoomAssignFilterModalController)_ctrl;
				ctrl.setData(OnFilterModalDecide, null);
			
			});
		}
	}

	void OnFilterModalDecide(int teamId)
	{
		// Stored so a retry reuses the same team.
		selectedTeamId = teamId;
		

		bool err = false;
		System.Text.StringBuilder wk = new System.Text.StringBuilder();
		// 指定したteamにキャラクターが居ない場合は警告
		var charaList = Cache.user.GetLivingUserCharaList(false, teamId);
		// A team with no living characters gets a 2-second warning instead of an assignment.
		if (charaList.Count == 0)
		{
			err = true;
			if (wk.Length > 0)
			{
				wk.AppendLine();
			}
			wk.Append( AppTextData.GetText("Apartment", 1013) );
		}
		
		if (err)
		{
			SetMessage(wk.ToString(), 2f);
		}
		else if(autoAssignCoroutine == null)
		{
			oneButton.SafeActive(false);
			wk.Append(AppTextData.GetText("Apartment", 1015));
			SetMessage(wk.ToString(), 0f);
			autoAssignCoroutine = ApartmentManager.Instance.AutoRoomAssign((result)=>
			{
				roomList = result;
				SetMessage(string.Empty, 0f);
				SetData(ApartmentManager.Instance.GetRoomViewList(), OnMapDecideButton, OnMapCancelButton, OnMapRetryButton);
				autoAssignCoroutine = null;

			} ,selectedTeamId, 0.5f);
			StartCoroutine(autoAssignCoroutine);
		}
	}



	/// <summary>
	/// Ignored during a network process or a running assignment; the update request is sent only
	/// when the last result holds at least one room.
	/// </summary>
	void OnMapDecideButton()
	{
		if (AccessMonoManager.Instance.isProcess)
		{
			return;
		}
		
		if(autoAssignCoroutine != null) return;

		int listLen = roomList.Count;

		if(0 < listLen) ApartmentManager.Instance.RequestUpdateMultiRoomAssign(ResponseSuccessUpdateRoomAssign);
	}

	/// <summary>
	/// Undoes the assignment by removing every room from the last result, then redraws in Normal
	/// mode, which also clears the Assign callbacks.
	/// </summary>
	void OnMapCancelButton()
	{
		if (AccessMonoManager.Instance.isProcess)
		{
			return;
		}

		if(autoAssignCoroutine != null) return;

		foreach(ApartmentRoomView view in roomList)
		{
			ApartmentManager.Instance.RemoveRoom(view.RoomNumber);
		}

		SetData(ApartmentManager.Instance.GetRoomViewList());
	}

	/// <summary>
	/// Removes the previous result's rooms, then reruns auto-assignment for the same team with the
	/// same completion flow as OnFilterModalDecide.
	/// </summary>
	void OnMapRetryButton()
	{
		if (AccessMonoManager.Instance.isProcess)
		{
			return;
		}

		if (autoAssignCoroutine == null)
		{
			foreach (ApartmentRoomView view in roomList)
			{
				ApartmentManager.Instance.RemoveRoom(view.RoomNumber);
			}

			SetMessage(AppTextData.GetText("Apartment", 1015), 0f);

			autoAssignCoroutine = ApartmentManager.Instance.AutoRoomAssign((result) =>
			{
				roomList = result;
				SetMessage(string.Empty, 0f);

				SetData(ApartmentManager.Instance.GetRoomViewList(), OnMapDecideButton, OnMapCancelButton, OnMapRetryButton);
				autoAssignCoroutine = null;

			}, selectedTeamId, 0.5f);

			StartCoroutine(autoAssignCoroutine);
		}
	}

	/// <summary>
	/// After the server accepts the update, rooms in roomList lose their new mark, and the map is
	/// redrawn in Normal mode.
	/// </summary>
	private void ResponseSuccessUpdateRoomAssign()
	{
		int listCnt = roomList.Count;
		for (int i = 0; i < listCnt; ++i)
		{
			roomList[i].isNew = false;
		}

		SetData(ApartmentManager.Instance.GetRoomViewList());
	}

	#endregion


	/// <summary>
	/// Sums the scaled Time.deltaTime once per frame and calls back on the first frame where the
	/// sum reaches time; at 60 fps a 2-second wait takes about 120 frames.
	/// </summary>
	IEnumerator Wait(float time , System.Action callback)
	{
		float t = 0f;
		while(t < time)
		{
			t += Time.deltaTime;
			yield return null;
		}

		if(callback != null){
			callback();
		}
	}
}
