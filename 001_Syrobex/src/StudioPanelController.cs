/*
 * Runs a studio screen with four modes: the top view, room editing, photo posing and visiting
 * another user's room. ChangeStudioState is the single switch between modes. It swaps the active
 * ObjectTransitioner and StudioEditMode, sets the header and title, and starts a one-time or
 * version tutorial. ViewActionPrep requests studio/top, and SuccessedStudioTop caches the layout,
 * character set and like counters before InitStudioManager rebuilds the StudioManager scene behind
 * a fade. Object touch events are forwarded to whichever edit mode is active. Leaving room edit or
 * photo mode posts any changed layout or character data, and returns to the top view only after
 * the save succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using Studio;
using System;
using System.Collections;
using System.Collections.Generic;
using Syrobex;

/// <summary>
/// Panel controller for the studio screen; every object callback, modal callback and API callback
/// in the panel funnels back into the shared studioState, activeStudioEdit and activeTransitioner
/// fields below.
/// </summary>
public class StudioPanelController : PanelController
{
	#region Member
	[HeaderAttribute("==== Photoモード ====")]
	[SerializeField, DisplayName("キャラ配置")]
	private ButtonComponent btnCharaSelect;
	[SerializeField, DisplayName("一括モーション")]
	private ButtonComponent btnMotionChangeAll;
	[SerializeField, DisplayName("タイミング設定")]
	private ButtonComponent btnTimingSet;
	[SerializeField, DisplayName("キャラセット呼び出し")]
	private ButtonComponent btnLoadCharaSetting;
	[SerializeField, DisplayName("モーション一覧")]
	private ButtonComponent btnLoadMotionList;
	[SerializeField, DisplayName("撮影モードヘルプ")]
	private ButtonComponent btnPhotoHelp;
	[SerializeField]
	private ButtonComponent btnPhoto;

	[HeaderAttribute("==== RoomEditモード ====")]
	[SerializeField, DisplayName("背景用StudioObj")]
	private StudioObject backGroundStudioObj;
	[SerializeField, DisplayName("倉庫ボタン")]
	private ButtonComponent btnFurnitureStorage;
	[SerializeField, DisplayName("ショップボタン(模様替えから)")]
	private ButtonComponent btnShopInRoomEdit;
	[SerializeField, DisplayName("全撤去ボタン")]
	private ButtonComponent btnRemoveAll;
	[SerializeField, DisplayName("スタジオセットボタン")]
	private ButtonComponent btnStudioSet;
	[SerializeField, DisplayName("模様替えヘルプ")]
	private ButtonComponent btnRoomEditHelp;

	/// <summary>
	/// Set by the storage modal's continuity callback; while true, deciding a placed item
	/// immediately starts placing another copy of establishedItem as long as unplaced stock
	/// remains.
	/// </summary>
	private bool isContinuityEstablesh = false;
	/// <summary>
	/// Last furniture chosen from storage; OnEstablishDecideByStorage reads it to repeat placement
	/// in continuity mode.
	/// </summary>
	private MstStudioFurnitureData establishedItem = null;
	/// <summary>
	/// True when a shop trial placement began from the top view; after the purchase, the room edit
	/// is confirmed instead of reloading the shop modal.
	/// </summary>
	private bool trialFromTopPage = false;
	/// <summary>
	/// Shop entry currently being tried on; CheckPurchase prices it and DecidePurchaseFromEstablish
	/// buys one of it.
	/// </summary>
	private MstShopRecycleData traialRecycleData = null;
	/// <summary>
	/// Kept between the set-load request and its success callback so the result message can name
	/// the loaded set.
	/// </summary>
	private string currentFurnituteSetName = string.Empty;
	private string currentCharaSetName = string.Empty;

	[HeaderAttribute("==== ヘルプモード ====")]
	[SerializeField]
	private StudioSubTutorialView subTutorialView = null;

	[HeaderAttribute("==== 他ユーザ表示中 ====")]
	[SerializeField]
	private StudioFriendListView visitUserView = null;
	[SerializeField, DisplayName("いいねボタン")]
	private ButtonComponent btnLike = null;
	[SerializeField, DisplayName("いいね履歴ボタン")]
	private ButtonComponent btnHistoryVisit = null;
	[SerializeField, DisplayName("新規いいねバッジ")]
	private GameObject gmoGoodCntBadgeVisit = null;
	[SerializeField, DisplayName("新規いいね数")]
	private Text txtNewGoodCntVisit = null;
	[SerializeField, DisplayName("ランダム訪問ボタン")]
	private ButtonComponent btnRandomVisit = null;
	[SerializeField, DisplayName("フレンド訪問ボタン")]
	private ButtonComponent btnFriendVisit = null;
	[SerializeField, DisplayName("ID検索ボタン")]
	private ButtonComponent btnIdSearchVisit = null;
	[SerializeField, DisplayName("フレンド詳細ボタン")]
	private ButtonComponent btnFriendDetail = null;
	[SerializeField]
	private Text txtFriendRequest = null;
	[SerializeField, DisplayName("戻るボタン")]
	private ButtonComponent btnBackMyRoom = null;

	/// <summary>
	/// Non-null only once a visit has loaded; the like, friend detail and friend request handlers
	/// return early while it is null.
	/// </summary>
	private VisitUserData visitUserData = null;
	
	/// <summary>
	/// Each sub-tutorial key is stored as looked once its tutorial starts, so each mode's
	/// sub-tutorial plays only on the first entry to that mode.
	/// </summary>
	private string topSubTutorialKey = "STUDIO_TOP_SUB";
	
	private string roomEditSubTutorialKey = "STUDIO_ROOM_EDIT_SUB";
	
	private string photoSubTutorialKey = "STUDIO_PHOTO_MODE_SUB";

	private FriendAccessRapper friendAccessRapper = new FriendAccessRapper();

	/// <summary>
	/// Taken from the string argument on first display; OnBack in the top view reopens that panel
	/// instead of using the base back behaviour.
	/// </summary>
	private string prevPanelName = string.Empty;

	#region Field
	[HeaderAttribute("===== Top =====")]
	[SerializeField]
	public Transform trnStudioRoot;
	[SerializeField] GameImageView backGround;
	[SerializeField] Transform trnFloorRoot;
	[SerializeField] Transform trnWallRoot;
	[SerializeField] Transform trnCellingRoot;
	[SerializeField] CanvasGroup uiCanvasGroup;
	[SerializeField] GraphicRaycaster uiRaycaster;

	[HeaderAttribute("メニュー系ボタン")]
	[SerializeField] ButtonComponent btnRoomChange;
	[SerializeField] ButtonComponent btnPhotoMode;
	[SerializeField] ButtonComponent btnChara;
	[SerializeField] ButtonComponent btnShop;
	[SerializeField] ButtonComponent btnUIRemove;
	[SerializeField] ButtonComponent btnHelp;
	[SerializeField] ButtonComponent btnLikeHistory;
	[SerializeField] GameObject gmoGoodCntBadge;
	[SerializeField] Text txtNewGoodCnt;

	[SerializeField] ButtonComponent btnTopRandomVisit;
	[SerializeField] ButtonComponent btnTopFriendList;
	[SerializeField] ButtonComponent btnVisitIdSearch;

	[HeaderAttribute("UI系transitioner")]
	[SerializeField] ObjectTransitioner transionNormalUI;
	[SerializeField] ObjectTransitioner transionRoomEdit;
	[SerializeField] ObjectTransitioner transionPhoto;
	[SerializeField] ObjectTransitioner transionCharaEdit;
	[SerializeField] ObjectTransitioner transionVisitOther;
	[SerializeField] ObjectTransitioner transionOwnUI;

	[HeaderAttribute("EDIT系")]
	[SerializeField] StudioEditMode studioEditRoom;
	[SerializeField] StudioEditMode studioEditChara;

	/// <summary>
	/// Like counters filled from like_manage_data in SuccessedStudioTop; goodCountToday is also
	/// incremented locally after each successful like so the history modal shows it without a
	/// refetch.
	/// </summary>
	private int goodedCountTotal = 0;
	private int goodedCountToday = 0;
	private int goodedCountYesterday = 0;
	private int goodCountToday = 0;

	public enum STUDIO_STATE
	{
		NONE,
		NORMAL,
		ROOM_EDIT,
		PHOTO,
		VISIT_ROOM,
	}

	/// <summary>
	/// Both are reassigned by ChangeStudioState; activeStudioEdit is studioEditRoom only in
	/// ROOM_EDIT and studioEditChara in every other handled state.
	/// </summary>
	private ObjectTransitioner activeTransitioner;
	private StudioEditMode activeStudioEdit;

	/// <summary>
	/// Starts at NONE so the first ChangeStudioState(NORMAL) in Start is not swallowed by its
	/// same-state guard.
	/// </summary>
	[SerializeField] private STUDIO_STATE studioState = STUDIO_STATE.NONE;

	/// <summary>
	/// Upper limit on characters passed to the character selection modal.
	/// </summary>
	public int charaMaxCnt = 6;
	private AppDefine.VersionInfo lastLookedVer = null;

	/// <summary>
	/// Static, so it survives panel re-creation for the whole process; the capture API is called
	/// after each photo only until one call succeeds.
	/// </summary>
	private static bool EXECED_PHOTO = false;

	/// <summary>
	/// Daily like rewards waiting to be shown; SuccessedStudioTop appends to it and OpenLikedReward
	/// consumes one entry per modal.
	/// </summary>
	private List<GetItemData> getGoodedItemList = null;
	#endregion

	#region Photo
	/// <summary>
	/// Called once from Start to bind the photo-mode buttons, then ends any character action still
	/// in progress so posing starts from a still character.
	/// </summary>
	private void StartPhotoMode()
	{
		ButtonComponentExtension.SetBtnInit(btnCharaSelect, OnPushCharaButton);

		ButtonComponentExtension.SetBtnInit(btnTimingSet, OnPushTimingAdjust);

		ButtonComponentExtension.SetBtnInit(btnMotionChangeAll, OnPushMotionAllChange);

		ButtonComponentExtension.SetBtnInit(btnLoadMotionList, OnPushMotinList);

		ButtonComponentExtension.SetBtnInit(btnPhoto, OnPushPhotoExec);

		ButtonComponentExtension.SetBtnInit(btnLoadCharaSetting, OnbtnLoadCharaSetting);

		ButtonComponentExtension.SetBtnInit(btnPhotoHelp, OnPushPhotoHelp);

		foreach (StudioChara studioChara in StudioManager.instance.GetStudioCharaList())
		{
			if (studioChara.isMoving)
			{
				studioChara.EndAction();
			}
		}
	}

	/// <summary>
	/// Turns auto-turn off so characters keep the facing set while posing, then notifies the server
	/// with studio/chara/top; the response is not used.
	/// </summary>
	private void InitPhotoMode()
	{
		foreach (StudioChara studioChara in StudioManager.instance.GetStudioCharaList())
		{
			studioChara.SetAutoTurn(false);
		}

		RequestApiAccess(
			"studio/chara/top",
			null,
			(_access, _data) =>
			{
				return;
			}
		);
	}

	/// <summary>
	/// Passed to studioEditChara as its exit callback when photo mode starts. Auto-turn is restored
	/// first. If StudioManager reports changed character status, the state change to NORMAL waits
	/// for RequestCharaEditApi to succeed; otherwise it happens at once.
	/// </summary>
	private void ExitPhotoMode()
	{
		foreach (StudioChara studioChara in StudioManager.instance.GetStudioCharaList())
		{
			studioChara.SetAutoTurn(true);
		}

		if (StudioManager.instance.IsChangedStudioCharaStatus())
		{
			RequestCharaEditApi(
				() => ChangeStudioState(STUDIO_STATE.NORMAL));
		}
		else
		{
			ChangeStudioState(STUDIO_STATE.NORMAL);
		}
	}

	/// <summary>
	/// Cancels any pending item edit before the modal opens, and passes the characters currently on
	/// stage as the preselection.
	/// </summary>
	void OnPushCharaButton()
	{
		if (activeStudioEdit != null)
		{
			activeStudioEdit.OnPushItemCancelOne();
		}
		List<MstCharaData> nowSelectCharas = new List<MstCharaData>();
		foreach (StudioChara studioChara in StudioManager.instance.GetStudioCharaList())
		{
			nowSelectCharas.Add(studioChara.mCostume.charaData);
		}

		ContentsBehaviour<ModalMonoManager>.Instance.ShowModal(new DisplayOption("Prefabs/Modal/Studio/StudioCharaSelectModal"), true,
			modal =>
			{
				StudioCharaSelectModalController ctrl = modal as StudioCharaSelectModalController;
				if (ctrl != null)
				{
					ctrl.InitStudioCharaSelectModal(charaMaxCnt, nowSelectCharas, (charaList) => DecideDisplayChara(charaList));
				}
			}
		);
	}

	/// <summary>
	/// Diffs the modal result against the stage. Example: stage has A, B, C and the selection is B,
	/// D; A and C are removed, B is kept and dropped from charaList, and D is created. Removal of
	/// any character or creation of any new one triggers a save. charaList is the modal's list and
	/// is modified in place.
	/// </summary>
	void DecideDisplayChara(List<MstCharaData> charaList)
	{
		if (activeStudioEdit != null)
		{
			activeStudioEdit.OnPushItemDecideOne();
		}
		bool needAPICharaParam = false;
		List<StudioChara> studioCharaList = StudioManager.instance.GetStudioCharaList();
		// The manager's list is copied to an array first because RemoveStudioChara changes that
		// list while the loop is still walking it.
		StudioChara[] studioCharaArray = new StudioChara[studioCharaList.Count];
		studioCharaList.CopyTo(studioCharaArray, 0);
		if (studioCharaArray != null)
		{
			foreach (StudioChara sc in studioCharaArray)
			{
				MstCharaData targetCharaData = sc.mCostume.charaData;
				if (charaList.Contains(targetCharaData))
				{
					charaList.Remove(targetCharaData);
				}
				else
				{
					needAPICharaParam = true;
					// 一致しなかったら消す
					StudioManager.instance.RemoveStudioChara(sc);
				}
			}
		}

		for (var i = 0; i < charaList.Count; i++)
		{
			needAPICharaParam = true;
			// Random.Range with int arguments excludes the maximum, so new characters land at grid
			// x 0 to 9 and y 0 to 3.
			int createRandX = UnityEngine.Random.Range(0, 10);
			int createRandY = UnityEngine.Random.Range(0, 4);
			// Auto-turn is only enabled for characters created while in the top view; in photo
			// mode they keep their pose direction.
			bool autoTurn = studioState == STUDIO_STATE.NORMAL;
			int charaId = charaList[i].charaId;
			// The costume is the one the user has set for that character, else the master default
			// costume, else 0 when the character is in neither cache.
			int costumeId = 0;
			if (Cache.user.chara.ContainsKey(charaId))
			{
				costumeId = Cache.user.chara[charaId].costumeId;
			}
			else if (Cache.mst.chara.ContainsKey(charaId))
			{
				costumeId = Cache.mst.chara[charaId].defaultCostumeId;
			}
			StudioManager.instance.CreateStudioChara(
					charaList[i].charaId,
					costumeId,
					createRandX, createRandY,
					i,
					(_chara) =>
					{
						// New characters get the same four touch handlers as all other studio
						// objects, so input reaches the active edit mode.
						_chara.InitAction(
							OnTouchedObject,
							OnClickedObject,
							OnDraggedObject,
							OnReleasedObject
						);
					},
					autoTurn
				);
		}

		// A single save after all removals and creations sends the final member list rather than
		// one request per change.
		if (needAPICharaParam)
		{
			RequestCharaEditApi();
			needAPICharaParam = false;
		}
	}

	/// <summary>
	/// Restarts every character's motion, which brings their animation timing back in line with
	/// each other.
	/// </summary>
	void OnPushTimingAdjust()
	{
		List<StudioChara> studioCharaList = StudioManager.instance.GetStudioCharaList();
		foreach (StudioChara studioChara in studioCharaList)
		{
			studioChara.ReSetMotion();
		}
	}

	/// <summary>
	/// Opens the motion picker for all characters; isGoRoomEdit is true when the stage has no
	/// characters, so the modal knows there is nothing to apply the motion to.
	/// </summary>
	void OnPushMotionAllChange()
	{
		AppData param = TreeData.Map;
		param["title"] = (AppData)(TreeData)"一括行動カード選択";

		ModalMonoManager.Open(
			new DisplayOption("Prefabs/Modal/Studio/StudioMotionSelectModal", param), true,
			modal =>
			{
				StudioMotionSelectModalController ctrl = modal as StudioMotionSelectModalController;
				if (ctrl != null)
				{
					bool isGoRoomEdit = StudioManager.instance.GetStudioCharaList().Count == 0;
					ctrl.InitMotionSelect(null, 0, SelectMotion, isGoRoomEdit);

				}
			}
		);
	}

	/// <summary>
	/// Applies the chosen motion to every character on stage while keeping each one's current
	/// costume.
	/// </summary>
	void SelectMotion(MstMotionData motion)
	{
		List<StudioChara> studioCharaList = StudioManager.instance.GetStudioCharaList();
		foreach (StudioChara studioChara in studioCharaList)
		{
			StudioManager.instance.ChangeCharaStatus(studioChara.mCostume.charaId, studioChara.mCostume, motion);
		}
	}

	void OnPushMotinList()
	{
		ModalMonoManager.Open(
			"Prefabs/Modal/Studio/StudioMotionListModal", true,
			modal =>
			{
				StudioMotionListModalController ctrl = modal as StudioMotionListModalController;
				if (ctrl != null)
				{
					ctrl.SetData(OnChangeCostume);
				}
			}
		);
	}

	/// <summary>
	/// Looks up the costume named by the motion entry, asks StudioManager to change it on the
	/// server, and only in that success callback updates the local character and shows the change
	/// message.
	/// </summary>
	private void OnChangeCostume(MstStudioMotionData targetMotion)
	{
		MstCostumeData targetCostume = Cache.mst.GetCostumeData(targetMotion.costumeId);
		StudioManager.instance.RequestChangeCharaStatus(
			targetCostume,
			targetMotion.motionData,
			() =>
			{
				StudioManager.instance.ChangeCharaStatus(
					targetCostume.charaId,
					targetCostume,
					targetMotion.motionData
				);
				// An empty title is passed, so the message modal shows the coloured character and
				// costume names without a heading.
				string sheetName = string.Empty;
				string message = string.Format(
								 "<color=#ff127e>{0}</color>の衣装を<color=#ff127e>{1}</color>へ\n変更しました。",
								 targetCostume.charaData.charaName,
								 targetCostume.costumeName
							   );
				ModalMonoManager.OpenMessageModal(
					sheetName,
					message,
					BTN_TYPE.CLOSE,
					null, null
				);
			}
		);
	}

	/// <summary>
	/// Turns auto-turn off so characters face the camera as posed, commits any pending item with
	/// decide and then calls cancel, and only then starts the capture sequence.
	/// </summary>
	void OnPushPhotoExec()
	{
		foreach (StudioChara studioChara in StudioManager.instance.GetStudioCharaList())
		{
			studioChara.SetAutoTurn(false);
		}

		activeStudioEdit.OnPushItemDecideOne();
		activeStudioEdit.OnPushItemCancelOne();

		StartCoroutine(IEPhotoExec());
	}

	/// <summary>
	/// Fades to white, plays the shutter effect, opens the share confirmation modal under the white
	/// screen, waits 0.5 s, fades back in and then reports the capture once per process. When
	/// CreateFade returns null, none of these steps run.
	/// </summary>
	IEnumerator IEPhotoExec()
	{
		FadeBase fader = PageManager.Instance.CreateFade(1);
		if (fader != null)
		{
			fader.SetParamator(1.0f, Color.white);
			fader.FadeOut();
			while (fader.IsFading)
			{
				yield return null;
			}

			AppAudioManager.PlaySE(1026, Cache.CACHE_TYPE.PANEL);

			ModalMonoManager.Open(
					new DisplayOption("Prefabs/Modal/Other/TwitterConfilmStudioModal"), true,
					modal =>
					{
						TwitterConfirmModalController ctrl = modal as TwitterConfirmModalController;
						if (null != ctrl)
						{
							ctrl.SetData(
								"撮影完了",
								string.Empty,
								AppTextData.GetText("Studio", 1),
								OnSuccessedTweet);
						}
					}
				);

			// The half-second pause keeps the screen white while the modal appears behind it.
			yield return new WaitForSeconds(0.5f);

			fader.FadeIn();
			while (fader.IsFading)
			{
				yield return null;
			}

			// EXECED_PHOTO is set only in the success callback, so a failed report is retried on
			// the next photo.
			if (!EXECED_PHOTO)
			{
				RequestApiAccess(
					"studio/capture/index",
					null,
					(_access, _data) =>
					{
						EXECED_PHOTO = true;
						return;
					}
				);
			}
		}
	}

	/// <summary>
	/// Completion callback given to the share confirmation modal; shows the posted message.
	/// </summary>
	void OnSuccessedTweet()
	{
		ModalMonoManager.OpenMessageModal(
			"投稿完了",
			AppTextData.GetText("Studio", 3),
			BTN_TYPE.DONE,
			null, null
		);
	}

	/// <summary>
	/// Saves the on-stage character line-up to set 0. Example: two characters, the first with
	/// motion 5 and the second with no photo motion, give charas [{chara_id, costume_item_id,
	/// motion_id 5}, {chara_id, costume_item_id}]. On success the cached character set and released
	/// motions are refreshed, and endAction runs only then.
	/// </summary>
	void RequestCharaEditApi(Action endAction = null)
	{
		//送信データ
		IDictionary<object, object> postParam = new Dictionary<object, object>();
		postParam.Add("set_no", 0);

		List<IDictionary<object, object>> charaDataDic = new List<IDictionary<object, object>>();
		int slotNo = 1;
		foreach (StudioChara studioChara in StudioManager.instance.GetStudioCharaList())
		{
			IDictionary<object, object> setData = new Dictionary<object, object>();
			setData.Add("chara_id", studioChara.mCostume.charaId);
			setData.Add("costume_item_id", studioChara.mCostume.costumeId);

			//Motion ID
			if (studioChara.photoMotion != null)
			{
				setData.Add("motion_id", studioChara.photoMotion.motionId);
			}

			charaDataDic.Add(setData);
			slotNo++;
		}

		//Save Data登録
		postParam.Add("charas", charaDataDic);

		// キャラID, コスチュームID, モーションタイプidの格納
		RequestApiAccess(
			"studio/chara/edit/member",
			postParam,
			(_access, _data) =>
			{
				//レスポンス受け取り
				var action = _data["action"];

				//編成しなおした場合にはデータ上書き
				if (action.ContainsKey("chara_assign"))
				{
					Cache.user.UpdateStudioCharaSet(action["chara_assign"]);
				}

				Cache.user.UpdateReleasedCharaMotion(action);

				if (endAction != null)
				{
					endAction();
				}
			}
		);
	}

	void OnPushPhotoHelp()
	{
		PlayHelpPhotoMode(true, null);
	}

	#region CharaSet
	/// <summary>
	/// Cancels any pending item edit before the saved character set list opens.
	/// </summary>
	void OnbtnLoadCharaSetting()
	{
		if (activeStudioEdit != null)
		{
			activeStudioEdit.OnPushItemCancelOne();
		}
		OpenCharaSetModal();
	}

	/// <summary>
	/// isKeepScroll is true when the list is reopened after a set is removed, so the user stays at
	/// the same scroll position.
	/// </summary>
	void OpenCharaSetModal(bool isKeepScroll = false)
	{
		ModalMonoManager.Open(
			"Prefabs/Modal/Studio/StudioCharaSetModal", true,
			modal =>
			{
				StudioCharaSetModalController ctrl = modal as StudioCharaSetModalController;
				if (ctrl != null)
				{
					ctrl.SetData(OnSelectLoadCharaSet, isKeepScroll);
				}
			}
		);
	}

	/// <summary>
	/// Stores the set name for the result message, then requests that set by its number.
	/// </summary>
	void OnSelectLoadCharaSet(StudioCharaSetView.Data setData)
	{
		currentCharaSetName = setData.setName;
		RequestApiAccess(
			"studio/chara/set/load",
			new Dictionary<object, object>()
			{
				{ "set_no", setData.setNo }
			},
			SuccessedLoadCharaSet
		);
	}

	/// <summary>
	/// Updates the cached character set before the fade, then rebuilds the characters from it while
	/// the screen is covered. The fade-in is scheduled 0.5 s later, and the result message opens,
	/// only when a fader exists.
	/// </summary>
	void SuccessedLoadCharaSet(ServerAccess access, AppData data)
	{
		var action = data["action"];

		if (action.ContainsKey("chara_assign"))
		{
			Cache.user.UpdateStudioCharaSet(action["chara_assign"]);
		}

		PageManager.FadeOut(1, 0,
				_fader =>
				{
					Cache.user.UpdateReleasedCharaMotion(action);
					StudioManager.instance.CreateStudioCharaFromUserSet(
						Cache.user.studioCharaSet,
						OnTouchedObject,
						OnClickedObject,
						OnDraggedObject,
						OnReleasedObject
					);

					if (_fader != null)
					{
						CallbackWaitForSeconds(
							() => _fader.FadeIn(),
							0.5f
						);

						ModalMonoManager.OpenMessageModal(
							string.Empty,
							string.Format("「{0}」の\n配置を反映しました！", currentCharaSetName),
							BTN_TYPE.CLOSE,
							null,
							new BtnOption("閉じる", 1, null)
						);
					}

				}
			);
	}

	/// <summary>
	/// Reopens the set list at its previous scroll position after a set is removed.
	/// </summary>
	void SucseccedRemoveCharaSet(ServerAccess access, AppData data)
	{
		OpenCharaSetModal(true);
	}

	#endregion CharaSet
	#endregion Photo

	#region RoomEdit
	/// <summary>
	/// Called once from Start to bind the room-edit buttons; the shop button here shares
	/// OpenShopModal with the top-view shop.
	/// </summary>
	void StartRoomEdit()
	{
		ButtonComponentExtension.SetBtnInit(btnFurnitureStorage, OnPushFurnitureStorage);

		ButtonComponentExtension.SetBtnInit(btnRemoveAll, OnPushRemoveAll);

		ButtonComponentExtension.SetBtnInit(btnShopInRoomEdit, OpenShopModal);

		ButtonComponentExtension.SetBtnInit(btnStudioSet, OnbtnStudioSet);

		ButtonComponentExtension.SetBtnInit(btnRoomEditHelp, OnPushRoomEditHelp);

	}

	/// <summary>
	/// True when the furniture item list must be fetched again; cleared by a successful fetch and
	/// set again by every purchase.
	/// </summary>
	bool needRoomData = true;

	void InitRoomedit()
	{
	}

	/// <summary>
	/// Passed to studioEditRoom as its exit callback. With changes, the objects are sorted and
	/// numbered 1 to n, then serialised to set 0 with the background id, and the switch to NORMAL
	/// waits for the save. Without changes it switches at once.
	/// </summary>
	void ExitRoomEdit()
	{
		if (StudioManager.instance.IsChangedStudioObjectStatus())
		{
			IDictionary<object, object> postParam = new Dictionary<object, object>();
			postParam.Add("set_no", 0);

			List<IDictionary<object, object>> layoutDataDic = new List<IDictionary<object, object>>();
			StudioManager.instance.SortStudioObjectIndex();
			List<StudioObject> saveFurnitureList = StudioManager.instance.GetStudioObjectList();
			// Numbering runs as its own pass before the payload is built, because a child reads
			// its parent's serverIndex and may come before the parent in the list.
			for (int i = 0; i < saveFurnitureList.Count; i++)
			{
				StudioObject studioObj = saveFurnitureList[i];
				studioObj.serverIndex = i + 1;
			}

			foreach (StudioObject studioObj in saveFurnitureList)
			{
				IDictionary<object, object> layoutData = new Dictionary<object, object>();
				layoutData.Add("layout_no", studioObj.serverIndex);
				layoutData.Add("item_id", studioObj.itemId);
				// An object on another object stores the parent's number as base_layout_no, its
				// grid x shifted to 1-based, and a fixed y of 1. Example: a vase at grid x 0 on a
				// shelf numbered 2 sends base_layout_no 2, pos_x 1, pos_y 1. Objects on no parent
				// send base_layout_no 0 and a server position converted from the studio grid.
				if (studioObj.parentObject != null)
				{
					layoutData.Add("base_layout_no", studioObj.parentObject.serverIndex);
					layoutData.Add("pos_x", studioObj.nowGridPos.x + 1);
					layoutData.Add("pos_y", 1);
				}
				else
				{
					layoutData.Add("base_layout_no", 0);
					Studio.GridPosition pos = StudioManager.GetServerPosFromStudio(studioObj);
					layoutData.Add("pos_x", pos.x);
					layoutData.Add("pos_y", pos.y);
				}
				layoutDataDic.Add(layoutData);
			}

			//Save Data登録
			postParam.Add("furnitures", layoutDataDic);
			postParam.Add("bg_item_id", StudioManager.instance.GetBackGroundData().itemId);

			RequestApiAccess(
				"studio/layout/set/save",
				postParam,
				(_access, _data) =>
				{
					ChangeStudioState(STUDIO_STATE.NORMAL);
				}
			);
		}
		else
		{
			ChangeStudioState(STUDIO_STATE.NORMAL);
		}
	}

	/// <summary>
	/// Fetches the furniture item list only when needRoomData is set; otherwise endAction runs
	/// straight away. The flag is cleared only on success, so a failed fetch is retried next time.
	/// </summary>
	void GetFurnitureData(Action endAction = null)
	{
		if (needRoomData)
		{
			RequestApiAccess(
				"studio/layout/top",
				null,
				(_access, _data) =>
				{
					var action = _data["action"];
					if (action.ContainsKey("furniture_list"))
					{
						Cache.user.UpdateFurnitureItem(action["furniture_list"]);
					}
					needRoomData = false;
					if (endAction != null)
					{
						endAction();
					}
				}
			);
		}
		else
		{
			if (endAction != null)
			{
				endAction();
			}
		}
	}

	/// <summary>
	/// Asks for confirmation. OK cancels any pending item first and then removes every placed
	/// object; Cancel does nothing.
	/// </summary>
	void OnPushRemoveAll()
	{
		ModalMonoManager.OpenMessageModal(
				 string.Empty,
				 AppTextData.GetText("Studio", 17),
				 BTN_TYPE.BOTH,
				 new BtnOption("OK", 1,
				 () =>
				 {
					 activeStudioEdit.OnPushItemCancelOne();
					 StudioManager.instance.RemoveStudioObjectAll();
				 }),
				 new BtnOption("キャンセル", 2, null),
				 TextAnchor.MiddleCenter
			 );
	}

	/// <summary>
	/// Commits any pending item, makes sure the furniture list is current, then opens storage with
	/// the single and repeat placement callbacks.
	/// </summary>
	void OnPushFurnitureStorage()
	{
		activeStudioEdit.OnPushItemDecideOne();
		GetFurnitureData(() =>
		{
			ModalMonoManager.Open(
					new DisplayOption("Prefabs/Modal/Studio/StudioFurnitureStorageModal"), true,
					modal =>
					{
						StudioFurnitureStorageModalController ctrl = modal as StudioFurnitureStorageModalController;
						if (ctrl != null)
						{
							ctrl.InitFurnitureModal(OnEstablishSingle, OnEstablishContinuity);
						}
					}
				);
		});
	}

	private void OnEstablishSingle(MstStudioFurnitureData furniture)
	{
		isContinuityEstablesh = false;
		OnEstablishItem(furniture);
	}
	private void OnEstablishContinuity(MstStudioFurnitureData furniture)
	{
		isContinuityEstablesh = true;
		OnEstablishItem(furniture);
	}

	/// <summary>
	/// Non-background furniture is refused once 55 or more objects are placed; backgrounds are
	/// always accepted. A background replaces the current one and registers backGroundStudioObj for
	/// decide or cancel. Other furniture is created at the grid centre and registered with the
	/// storage callbacks.
	/// </summary>
	private void OnEstablishItem(MstStudioFurnitureData furniture)
	{
		if (furniture.furnityreType != AppDefine.FURNITURE_TYPE.BACKGROUND)
		{
			if (StudioManager.instance.GetStudioObjectList().Count >= 55)
			{
				ModalMonoManager.OpenMessageModal(
					"エラー",
					"これ以上配置できません",
					BTN_TYPE.CLOSE,
					null, new BtnOption("閉じる", 2, null),
					TextAnchor.MiddleCenter
				);
				return;
			}
		}

		establishedItem = furniture;
		if (furniture.furnityreType == AppDefine.FURNITURE_TYPE.BACKGROUND)
		{
			StudioManager.instance.ChangeBackGround(furniture);
			backGroundStudioObj.itemId = furniture.itemId;
			activeStudioEdit.AddStudioObject(
				backGroundStudioObj,
				OnEstablishDecideByStorage,
				OnEstablishRemoveByStorage,
				OnEstablishCancelByStorage
			);
		}
		else
		{
			Studio.GridPosition gridLength = StudioManager.GetGridLength(furniture.layoutType);
			// The centre is truncated to an int: a 10 by 4 grid gives x 5, y 2, and a 7 by 3 grid
			// gives x 3, y 1.
			int x = (int)(gridLength.x * 0.5f);
			int y = (int)(gridLength.y * 0.5f);
			// The hide-UI button is hidden while a placement is pending and shown again by
			// whichever decide, remove or cancel callback ends it.
			btnUIRemove.SafeActive(false);
			StudioManager.instance.CreateStudioObject(
					furniture,
					x, y,
					StudioManager.instance.GetStudioObjectList().Count,
					(_obj) =>
					{
						_obj.isConfilmed = false;
						_obj.InitAction(
							OnTouchedObject,
							OnClickedObject,
							OnDraggedObject,
							OnReleasedObject
						);
						activeStudioEdit.AddStudioObject(
							_obj, OnEstablishDecideByStorage,
							OnEstablishRemoveByStorage,
							OnEstablishCancelByStorage);
					}
				);
		}
	}

	/// <summary>
	/// In repeat mode, compares owned stock with the copies already placed. Example: 3 owned and 2
	/// placed leaves 1, so another copy is started; 2 owned and 2 placed stops. The next placement
	/// is deferred one frame through CallbackWaitForFrame instead of starting inside this callback.
	/// </summary>
	private void OnEstablishDecideByStorage()
	{
		btnUIRemove.SafeActive(true);
		if (isContinuityEstablesh && establishedItem != null)
		{
			int itemId = establishedItem.itemId;
			UserItemDataBase itemData = Cache.user.GetFurnitureItem(itemId);
			if (itemData != null)
			{
				int settingCount = 0;
				Dictionary<int, int> objCntDic = StudioManager.instance.GetSettingObjectCountData();
				if (objCntDic.ContainsKey(itemId))
				{
					settingCount = objCntDic[itemId];
				}
				if (itemData.itemCount - settingCount > 0)
				{
					CallbackWaitForFrame(
						() =>
						{
							OnEstablishItem(establishedItem);
						},
						1
					);
				}
			}
		}
	}
	/// <summary>
	/// Removing a just-placed storage item ends repeat mode and reopens storage so another item can
	/// be chosen.
	/// </summary>
	private void OnEstablishRemoveByStorage()
	{
		isContinuityEstablesh = false;
		btnUIRemove.SafeActive(true);
		OnPushFurnitureStorage();
	}
	private void OnEstablishCancelByStorage()
	{
		btnUIRemove.SafeActive(true);
	}

	/// <summary>
	/// Opening the shop fresh resets its scroll position; ReloadShopModal below keeps it.
	/// </summary>
	private void OpenShopModal()
	{
		DisplayShopModal();
	}

	private void ReloadShopModal()
	{
		DisplayShopModal(false);
	}

	/// <summary>
	/// Both shop entry points pass through GetFurnitureData, so a purchase (which sets
	/// needRoomData) makes the next open refetch the item list.
	/// </summary>
	private void DisplayShopModal(bool isResetScroll = true)
	{
		GetFurnitureData(
			() => ModalMonoManager.Open(
					new DisplayOption("Prefabs/Modal/Studio/StudioFurnitureShopModal"), true,
					modal =>
					{
						StudioFurnitureShopModalController ctrl = modal as StudioFurnitureShopModalController;
						if (ctrl != null)
						{
							ctrl.Init(
								isResetScroll,
								PurchaseFurniture,
								TryPutFurniture,
								ReloadShopModal);
						}
					}
				)
			);
	}

	/// <summary>
	/// Purchase made from the shop list; the shop reloads with its scroll kept once the reward
	/// modal hands back control.
	/// </summary>
	private void PurchaseFurniture(MstShopRecycleData recycleData, int num)
	{
		PurchaseFurnitureItem(recycleData, num, false, ReloadShopModal);
	}

	/// <summary>
	/// Marks room data stale, posts the exchange, then counts the returned items whose id matches
	/// the bought entry. Example: three returned items, two matching, show the first item with
	/// count 2. justAdded picks the modal prefab. endAction is handed to that modal, so it runs
	/// only when a reward modal was opened.
	/// </summary>
	private void PurchaseFurnitureItem(MstShopRecycleData recycleData, int num, bool justAdded, Action endAction)
	{
		needRoomData = true;
		IDictionary<object, object> postParam = new Dictionary<object, object>();
		postParam.Add("shop_recycle_id", recycleData.shopRecycleId);
		postParam.Add("num", num);
		postParam.Add("is_direct", true);

		RequestApiAccess(
			"shop/furniture/exchange",
			postParam,
			(_access, _data) =>
			{
				//レスポンスパース
				var resSon = _data["action"];

				//報酬取得
				if (resSon.ContainsKey("get_items"))
				{
					GetItemListApiData itemList = new GetItemListApiData(resSon["get_items"]);
					// With no get_items key or an empty list, no modal opens and endAction never
					// runs.
					if (0 < itemList.items.Count)
					{
						var item = itemList.items[0].item;
						int getNum = 0;
						foreach (var getItem in itemList.items)
						{
							if (recycleData.itemId == getItem.itemId)
							{
								getNum++;
							}
						}
						if (item != null)
						{
							//アイテム報酬モーダル表示
							string path = justAdded ? "Prefabs/Modal/Home/PresentReciveModal" : "Prefabs/Modal/Studio/StudioGetInteriorModal";
							ModalMonoManager.Open(
								new DisplayOption(path), true,
								modal =>
								{
									PresentReciveModalController ctrl = modal as PresentReciveModalController;
									if (null != ctrl)
									{
										ctrl.title = "アイテムを交換しました！";
										ctrl.SetData(item, getNum, endAction);
									}
								}
							);
						}
					}
				}
			}
		);
	}

	/// <summary>
	/// Lets the user place a shop item before buying it. Any pending item is committed first; from
	/// the top view the panel switches to room edit. Backgrounds swap immediately; other furniture
	/// is created at the grid centre. Both are registered with the shop callbacks, a true flag and,
	/// for furniture, CheckPurchase.
	/// </summary>
	private void TryPutFurniture(MstShopRecycleData recycleData)
	{
		activeStudioEdit.OnPushItemDecideOne();
		trialFromTopPage = studioState == STUDIO_STATE.NORMAL;
		if (trialFromTopPage)
		{
			ChangeStudioState(STUDIO_STATE.ROOM_EDIT);
		}
		traialRecycleData = recycleData;
		MstStudioFurnitureData furniture = Cache.mst.GetFurnitureData(recycleData.itemId);

		if (furniture.furnityreType == AppDefine.FURNITURE_TYPE.BACKGROUND)
		{
			StudioManager.instance.ChangeBackGround(furniture);
			backGroundStudioObj.itemId = furniture.itemId;
			activeStudioEdit.AddStudioObject(
				backGroundStudioObj,
				OnEstablishDecideByShop,
				OnEstablishRemoveByShop,
				OnEstablishCancelByShop,
				true
			);
		}
		else
		{
			Studio.GridPosition gridLength = StudioManager.GetGridLength(furniture.layoutType);
			int x = (int)(gridLength.x * 0.5f);
			int y = (int)(gridLength.y * 0.5f);
			btnUIRemove.SafeActive(false);
			StudioManager.instance.CreateStudioObject(
					furniture,
					x, y,
					StudioManager.instance.GetStudioObjectList().Count,
					_obj =>
					{
						_obj.isConfilmed = false;
						_obj.InitAction(
							OnTouchedObject,
							OnClickedObject,
							OnDraggedObject,
							OnReleasedObject
						);
						activeStudioEdit.AddStudioObject(
							_obj,
							OnEstablishDecideByShop,
							OnEstablishRemoveByShop,
							OnEstablishCancelByShop,
							true,
							CheckPurchase
						);
					}
				);
		}
	}

	/// <summary>
	/// Returns whether the owned count of consumable item 601 covers the tried entry's
	/// recyclePoint; false when no entry is being tried. Example: recyclePoint 300 with 250 held
	/// returns false.
	/// </summary>
	private bool CheckPurchase()
	{
		if (traialRecycleData != null)
		{
			UserItemDataBase itemData = Cache.user.GetConsumableItem(601);
			int coinNum = itemData != null ? itemData.itemCount : 0;
			return traialRecycleData.recyclePoint <= coinNum;
		}
		return false;
	}

	/// <summary>
	/// Confirming the trial buys one unit with the plain reward modal.
	/// </summary>
	private void OnEstablishDecideByShop()
	{
		btnUIRemove.SafeActive(true);
		DecidePurchaseFromEstablish(true);
	}
	/// <summary>
	/// This path also buys one unit, but with the studio reward modal, and reloads the shop
	/// afterwards unless the trial began from the top view.
	/// </summary>
	private void OnEstablishRemoveByShop()
	{
		btnUIRemove.SafeActive(true);
		DecidePurchaseFromEstablish(false, ReloadShopModal);
	}
	/// <summary>
	/// Buys one unit of the tried entry. When the reward modal finishes, a trial started from the
	/// top view confirms the room edit through StudioEditModeRoom; otherwise endAction runs if
	/// given.
	/// </summary>
	private void DecidePurchaseFromEstablish(bool justAdded, Action endAction = null)
	{
		PurchaseFurnitureItem(traialRecycleData, 1, justAdded, () =>
		{
			if (trialFromTopPage)
			{
				StudioEditModeRoom ctrl = activeStudioEdit as StudioEditModeRoom;
				if (ctrl != null)
				{
					ctrl.OnPushEditConfilm();
				}
			}
			else
			{
				if (endAction != null) endAction();
			}
		});
	}
	private void OnEstablishCancelByShop()
	{
		btnUIRemove.SafeActive(true);
	}

	void OnPushRoomEditHelp()
	{
		PlayHelpRoomEdit();
	}

	/// <summary>
	/// Cancels any pending item before the saved furniture set list opens.
	/// </summary>
	void OnbtnStudioSet()
	{
		activeStudioEdit.OnPushItemCancelOne();
		ModalMonoManager.Open(
			new DisplayOption("Prefabs/Modal/Studio/StudioFurnitureSetModal"), true,
			modal =>
			{
				StudioFurnitureSetModalController ctrl = modal as StudioFurnitureSetModalController;
				if (ctrl != null)
				{
					ctrl.SetData(OnSelectLoadFurnitureSet, true);
				}
			}
		);
	}
	/// <summary>
	/// Stores the set name for the result message, then requests that layout set.
	/// </summary>
	void OnSelectLoadFurnitureSet(UserStudioFurniture setData)
	{
		currentFurnituteSetName = setData.setName;
		RequestApiAccess(
			"studio/layout/set/get",
			new Dictionary<object, object>()
			{
				{ "set_no", setData.furnitureSetId }
			},
			SuccessedLoadFurnitureSet
		);
	}
	/// <summary>
	/// Updates the cached layout, then rebuilds the furniture from it while the screen is faded
	/// out. The final argument is false here, whereas InitStudioManager passes true. The message,
	/// the back-panel header and the fade-in happen only when a fader exists.
	/// </summary>
	void SuccessedLoadFurnitureSet(ServerAccess access, AppData data)
	{
		var action = data["action"];

		if (action.ContainsKey("furniture_layout"))
		{
			Cache.user.UpdateFurnitureLayout(action["furniture_layout"]);
		}

		PageManager.FadeOut(1, 0,
			_fader =>
			{
				StudioManager.instance.CreateStudioObjectFromUserSet(
					Cache.user.furnitureLayout,
					OnTouchedObject,
					OnClickedObject,
					OnDraggedObject,
					OnReleasedObject,
					false
				);
				if (_fader != null)
				{
					ModalMonoManager.OpenMessageModal(
						string.Empty,
						string.Format("「{0}」の\n配置を反映しました。", currentFurnituteSetName),
						BTN_TYPE.CLOSE,
						null,
						new BtnOption("閉じる", 1, null)
					);
					ChageHeaderType(AppDefine.HEADER_TYPE.BACK_PANEL);
					_fader.FadeIn();
				}
			}
		);
	}

	#endregion RoomEdit

	#region Tutorial
	/// <summary>
	/// Resets the sub-tutorial view on each preparation of the panel; every tutorial method skips
	/// its view calls when the view is not assigned.
	/// </summary>
	private void PrepTutorial()
	{
		if (subTutorialView != null)
		{
			subTutorialView.Init();
		}
	}
	
	/// <summary>
	/// Plays navigation texts 1000 to 1009, stopping at the first empty one, then runs the top help
	/// without skipping while the header is hidden, and waits for it to finish. It then plays texts
	/// 1010 to 1019 the same way. Navigation is hidden before endAction runs.
	/// </summary>
	private IEnumerator IEPlayTopSubTutorial(Action endAction = null)
	{
		AppDebug.Log("IEPlayTopSubTutorial", "Develop");
		for (int id = 1000; id < 1010; id++)
		{
			string text = AppTextData.GetText("Studio", id);
			if (string.IsNullOrEmpty(text))
			{
				break;
			}
			yield return PlayTutorialNaviMessage(text, new Vector2(0.35f, 0.5f));
		}
		ContentsBehaviour<TutorialManager>.Instance.HideNavigation(false);
		AppScene scene = AppSceneManager.CurrentScene<AppScene>();
		scene.headerCtrl.ActivateHeader(false);
		bool isPlaying = true;
		PlayHelpTop(false, () =>
		{
			isPlaying = false;
			scene.headerCtrl.ActivateHeader(true);
		});
		// The help callback clears isPlaying, so this loop holds the coroutine until the help
		// sequence reports completion.
		while (isPlaying)
		{
			yield return null;
		}
		for (int id = 1010; id < 1020; id++)
		{
			string text = AppTextData.GetText("Studio", id);
			if (string.IsNullOrEmpty(text))
			{
				break;
			}
			yield return PlayTutorialNaviMessage(text, new Vector2(0.35f, 0.5f));
		}
		ContentsBehaviour<TutorialManager>.Instance.HideNavigation(true);
		AppDebug.Log("End.IEPlayTopSubTutorial", "Develop");

		if (endAction != null)
		{
			endAction();
		}
	}
	
	/// <summary>
	/// Delegates to the sub-tutorial view for the given mode and version; when the view is missing
	/// nothing runs, including endAction.
	/// </summary>
	private void PlayVersionTutorial(STUDIO_STATE state, AppDefine.VersionInfo checkTargetVer, Action endAction = null)
	{
		if (subTutorialView != null)
		{
			subTutorialView.PlayVersionSubTutorial(state, checkTargetVer, false, false, endAction);
		}
	}

	/// <summary>
	/// Runs the room-edit help without skipping and keeps the header hidden until the help reports
	/// completion.
	/// </summary>
	private IEnumerator IEPlayRoomEditSubTutorial()
	{
		AppDebug.Log("IEPlayRoomEditSubTutorial", "Develop");
		AppScene scene = AppSceneManager.CurrentScene<AppScene>();
		scene.headerCtrl.ActivateHeader(false);
		bool isPlaying = true;
		PlayHelpRoomEdit(false, () =>
		{
			scene.headerCtrl.ActivateHeader(true);
			isPlaying = false;
		});
		while (isPlaying)
		{
			yield return null;
		}
		AppDebug.Log("End.IEPlayRoomEditSubTutorial", "Develop");
	}

	/// <summary>
	/// Runs the photo-mode help without skipping and keeps the header hidden until the help reports
	/// completion.
	/// </summary>
	private IEnumerator IEPlayPhotoSubTutorial()
	{
		AppDebug.Log("IEPlayPhotoSubTutorial", "Develop");
		AppScene scene = AppSceneManager.CurrentScene<AppScene>();
		scene.headerCtrl.ActivateHeader(false);
		bool isPlaying = true;
		PlayHelpPhotoMode(false, () =>
		{
			scene.headerCtrl.ActivateHeader(true);
			isPlaying = false;
		});
		while (isPlaying)
		{
			yield return null;
		}
		AppDebug.Log("End.IEPlayPhotoSubTutorial", "Develop");
	}

	/// <summary>
	/// Header buttons are disabled while the help plays and re-enabled in its completion callback,
	/// before endAction runs. Without a view, endAction runs immediately.
	/// </summary>
	private void PlayHelpTop(bool isSkpping = true, Action endAction = null)
	{
		AppScene scene = AppSceneManager.CurrentScene<AppScene>();
		scene.headerCtrl.ActivateHeaderButtons(false);
		if (subTutorialView != null)
		{
			subTutorialView.PlaySubTutorial(STUDIO_STATE.NORMAL, isSkpping, () =>
			{
				scene.headerCtrl.ActivateHeaderButtons(true);
				if (endAction != null)
				{
					endAction();
				}
			});
		}
		else
		{
			if (endAction != null)
			{
				endAction();
			}
		}
	}

	private void PlayHelpRoomEdit(bool isSkpping = true, Action endAction = null)
	{
		AppScene scene = AppSceneManager.CurrentScene<AppScene>();
		scene.headerCtrl.ActivateHeaderButtons(false);
		if (subTutorialView != null)
		{
			subTutorialView.PlaySubTutorial(STUDIO_STATE.ROOM_EDIT, isSkpping, () =>
			{
				scene.headerCtrl.ActivateHeaderButtons(true);
				if (endAction != null)
				{
					endAction();
				}
			});
		}
		else
		{
			if (endAction != null)
			{
				endAction();
			}
		}
	}

	private void PlayHelpPhotoMode(bool isSkpping = true, Action endAction = null)
	{
		AppScene scene = AppSceneManager.CurrentScene<AppScene>();
		scene.headerCtrl.ActivateHeaderButtons(false);
		if (subTutorialView != null)
		{
			subTutorialView.PlaySubTutorial(STUDIO_STATE.PHOTO, isSkpping, () =>
			{
				scene.headerCtrl.ActivateHeaderButtons(true);
				if (endAction != null)
				{
					endAction();
				}
			});
		}
		else
		{
			if (endAction != null)
			{
				endAction();
			}
		}
	}

	#endregion Tutorial

	#region Visit Mode
	/// <summary>
	/// Alpha change per second for the UI canvas fade; at 5 a full fade from 0 to 1 takes about 0.2
	/// s.
	/// </summary>
	[SerializeField] float canvasFadeSpeed = 5.0f;

	/// <summary>
	/// True while the UI is shown; Update fades the canvas toward this state each frame.
	/// </summary>
	private bool dispUIMode = true;

	/// <summary>
	/// Called once from Start to bind the visit-mode buttons; the back button uses the same OnBack
	/// as the hardware back.
	/// </summary>
	void StartVisitMode()
	{
		ButtonComponentExtension.SetBtnInit(btnHistoryVisit, OnPushLikeHistory);
		ButtonComponentExtension.SetBtnInit(btnRandomVisit, OnPushRandomVisitButton);
		ButtonComponentExtension.SetBtnInit(btnFriendVisit, OnPushFriendVisitButton);
		ButtonComponentExtension.SetBtnInit(btnIdSearchVisit, OnPushVisitIDSearch);
		ButtonComponentExtension.SetBtnInit(btnFriendDetail, OnPushFriendDetail);
		ButtonComponentExtension.SetBtnInit(btnLike, OnPushLikeButton);
		ButtonComponentExtension.SetBtnInit(btnBackMyRoom, OnBack);
	}

	/// <summary>
	/// Refreshes the visit header from visitUserData. userParam is cast to FriendParamData, which
	/// is what VisitUserData stores whenever owner_data is present. The like button is enabled only
	/// while no like has been sent.
	/// </summary>
	void UpdateOtherUserParam()
	{
		if (visitUserData == null)
		{
			return;
		}

		if (visitUserView != null)
		{
			visitUserView.InitFriendList((FriendParamData)visitUserData.userParam, visitUserData.receiveCntTotal, null, ExecFriendRequest);
		}
		if (btnLike != null)
		{
			btnLike.State = !visitUserData.isAlreadySend;
		}
	}

	/// <summary>
	/// Queues the visited user's costumes, background image and furniture images for download. Only
	/// when the download completes is visitUserData replaced and the studio rebuilt with isUser
	/// false, which switches to VISIT_ROOM and then refreshes the header. Until then the previous
	/// visitUserData remains in use.
	/// </summary>
	void VisitUser(VisitUserData visitData)
	{
		ResourceDownLoad downloader = new ResourceDownLoad(_dl =>
			{
				visitUserData = visitData;
				InitStudioManager(visitUserData.userParam, visitData.motionList, visitData.furnitureLayout, visitData.studioCharaSet, false, UpdateOtherUserParam);
			}
		);
		downloader.SetCancelCallback(() =>
		{
		});

		// Entries without a costume are skipped rather than queued.
		foreach (UserStudioCharaSet.CharaSet charaSet in visitData.studioCharaSet.assingCharaList)
		{
			MstCostumeData costumeData = charaSet.costume;
			if (costumeData != null)
			{
				downloader.AddCostumeResource(costumeData, false, Cache.CACHE_TYPE.PANEL);
			}
		}

		MstStudioFurnitureData backGround = Cache.mst.GetFurnitureData(visitData.furnitureLayout.backGroundItemId);
		if (backGround != null)
		{
			downloader.AddImage(backGround.fileName, false, false, Cache.CACHE_TYPE.PANEL);
		}
		foreach (UserStudioFurniture.LayoutData layout in visitData.furnitureLayout.layoutData)
		{
			MstStudioFurnitureData furnitureData = Cache.mst.GetFurnitureData(layout.itemId);
			if (furnitureData != null)
			{
				downloader.AddImage(furnitureData.fileName, false, false, Cache.CACHE_TYPE.PANEL);
			}
		}

		(ContentsBehaviour<AccessMonoManager>.Instance as AccessMonoManager).AccessKeeperSet(downloader, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
	}

	void OnPushRandomVisitButton()
	{
		RequestApiAccess(
			"studio/top/random",
			null,
			SuccessedGetRandomUser
		);
	}

	/// <summary>
	/// A user_id of 0 means no user was found and shows a retry message; a response without user_id
	/// does nothing.
	/// </summary>
	void SuccessedGetRandomUser(ServerAccess access, AppData data)
	{
		var action = data["action"];
		if (action.ContainsKey("user_id"))
		{
			if ((int)action["user_id"] == 0)
			{
				ModalMonoManager.OpenSystemMessageModal(
						string.Empty,
						"ユーザーが見つかりませんでした。\n時間をおいてもう一度お試しください。",
						BTN_TYPE.CLOSE,
						null,
						new BtnOption("閉じる", 1, null)
					);
				return;
			}

			VisitUser(new VisitUserData(action));
		}
	}

	void OnPushFriendVisitButton()
	{
		RequestApiAccess(
			"friend/top",
			null,
			SuccessedGetFriendList
		);
	}

	/// <summary>
	/// Only the entries under friend become rows in the modal.
	/// </summary>
	void SuccessedGetFriendList(ServerAccess access, AppData data)
	{
		var action = data["action"];
		var friendAry = action["friend_list"];
		int friendCnt = friendAry["friend"].Count.Value;
		friendCnt += friendAry["wait"].Count.Value;
		List<FriendParamData> friendList = new List<FriendParamData>();
		foreach (AppData friend in friendAry["friend"].getArray)
		{
			friendList.Add(new FriendParamData(friend, AppDefine.USER_PRAM_STATE.FRIEND));
		}

		ModalMonoManager.Open(
			"Prefabs/Modal/Studio/StudioFriendListModal", true,
			modal =>
			{
				StudioFriendListModalController ctrl = modal as StudioFriendListModalController;
				if (ctrl != null)
				{
					ctrl.SetData(friendList, OnSelectVisitFriend);
				}
			}
		);
	}

	/// <summary>
	/// Loads the chosen user's studio. The friend record is passed in first, but UpdateData
	/// replaces it with owner_data when the response contains that key.
	/// </summary>
	void OnSelectVisitFriend(FriendParamData friend)
	{
		RequestApiAccess(
			"studio/top",
			new Dictionary<object, object>() { { "user_id", friend.userId } },
			(access, data) =>
			{
				var action = data["action"];
				VisitUser(new VisitUserData(action, friend));
			}
		);
	}

	/// <summary>
	/// Opens the ID input with the nine-character limit that OnInputedVisitId checks, and shows the
	/// user's own code as a hint.
	/// </summary>
	void OnPushVisitIDSearch()
	{
		ModalMonoManager.Open(
			new DisplayOption("Prefabs/Modal/Studio/StudioInputIDModal"), true,
			modal =>
			{
				TextInputModalController ctrl = modal as TextInputModalController;
				if (null != ctrl)
				{
					ctrl.SetData(
						OnInputedVisitId, 
						9,
						"フレンドID入力",
						string.Empty,
						"フレンドIDを入力してください",
						string.Format("※あなたのID:{0}<size=7>      </size>", LoginManager.instance.userCode),
						null);
				}
			}
		);
	}

	/// <summary>
	/// Checks run in order: empty, not exactly 9 characters, equal to the user's own code, then
	/// numeric. Example: "12345678a" passes the length check and fails TryParse; "123456789" is
	/// sent to friend/search as the original string, not the parsed number.
	/// </summary>
	void OnInputedVisitId(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			ModalMonoManager.OpenMessageModal(
						  "エラー",
						  "IDを入力してください。",
						  BTN_TYPE.DONE,
						  null, null
					  );
		}
		else if (text.Length != 9)
		{
			ModalMonoManager.OpenMessageModal(
						  "エラー",
						  "IDは9桁で入力してください。",
						  BTN_TYPE.DONE,
						  null, null
					  );
		}
		else if (text == LoginManager.instance.userCode)
		{
			ModalMonoManager.OpenMessageModal(
				string.Empty,
				AppTextData.GetText("Friend", 1051),
				BTN_TYPE.CLOSE,
				null, BtnOption.GetClose()
			);
		}
		else
		{
			int id;
			if (int.TryParse(text, out id))
			{
				RequestApiAccess(
					"friend/search",
					new Dictionary<object, object>() { { "user_code", text } },
					SuccessedGetInputedUserInfo
				);
			}
			else
			{
				ModalMonoManager.OpenMessageModal(
							  "エラー",
							  "IDは数字で入力してください。",
							  BTN_TYPE.DONE,
							  null, null
						  );
			}
		}
	}

	/// <summary>
	/// A found user gets a confirmation naming them, and choosing Done visits their studio;
	/// otherwise a not-found message is shown.
	/// </summary>
	void SuccessedGetInputedUserInfo(ServerAccess access, AppData appData)
	{
		var action = appData["action"];
		if (action.ContainsKey("user"))
		{
			var user = action["user"];
			FriendParamData friendParam = new FriendParamData(user);
			ModalMonoManager.OpenMessageModal(
				string.Empty,
				AppTextData.GetText("Studio", 2001, friendParam.nickName),
				BTN_TYPE.BOTH,
				BtnOption.GetDone(() => OnSelectVisitFriend(friendParam)),
				null
			);
		}
		else
		{
			ModalMonoManager.OpenMessageModal(
				string.Empty,
				AppTextData.GetText("Friend", 1053),
				BTN_TYPE.DONE,
				null, null
			);
		}
	}

	/// <summary>
	/// Does nothing outside a visit. A second like in the same visit shows a message instead of
	/// calling the server.
	/// </summary>
	void OnPushLikeButton()
	{
		if (visitUserData == null)
		{
			return;
		}

		if (visitUserData.isAlreadySend)
		{
			ModalMonoManager.OpenMessageModal(
				string.Empty,
				AppTextData.GetText("Studio", 2002),
				BTN_TYPE.CLOSE,
				null, BtnOption.GetClose()
			);
			return;
		}
		RequestApiAccess(
			"like/send",
			new Dictionary<object, object>() { { "play_user_id", visitUserData.userParam.userId } },
			SuccessedLikeSend
		);
		
	}

	/// <summary>
	/// Mirrors the like locally, then collects the returned items and totals the immediate AP
	/// repair counts. If send_reward lists less than that total, a different caution text is
	/// chosen. Example: 3 AP received and send_reward summing to 2 selects text 2005. Only the
	/// first item is shown; with no items, a plain thank-you modal opens instead.
	/// </summary>
	void SuccessedLikeSend(ServerAccess access, AppData data)
	{
		goodCountToday++;
		visitUserData.LikeSend();
		UpdateOtherUserParam();

		AppData like = data["action"]["like"];
		List<GetItemData> getItems = new List<GetItemData>();
		bool isRepairApFailed = false;
		int getApTotal = 0;
		if (data["action"].ContainsKey("get_items"))
		{
			AppData get_items = data["action"]["get_items"];
			foreach (AppData get_item in get_items["item"])
			{
				GetItemData getItem = new GetItemData(get_item);
				if (getItem.itemType == AppDefine.ITEM_TYPE.AP_REPAIR_IMMEDIATE)
				{
					getApTotal += getItem.getCount;
				}
				getItems.Add(getItem);
			}
		}
		if (getApTotal >= 1)
		{
			int allocateTotal = 0;
			if (like.ContainsKey("send_reward"))
			{
				foreach (AppData send_reward in like["send_reward"])
				{
					GetItemData allocateReward = new GetItemData(send_reward);
					allocateTotal += allocateReward.getCount;
				}
				if (allocateTotal < getApTotal)
				{
					isRepairApFailed = true;
				}
			}
		}
		

		if (getItems.Count >= 1)
		{
			ModalMonoManager.Open(
				"Prefabs/Modal/Common/GetItemModal", true,
				modal =>
				{
					GetItemModalController ctrl = modal as GetItemModalController;
					if (null != ctrl)
					{
						string cautionText = isRepairApFailed ? 
							AppTextData.GetText("Studio", 2005) : 
							AppTextData.GetText("Studio", 2004);

						ctrl.title = "プレゼントを受け取りました！";
						ctrl.message = 
							AppTextData.GetText(
								"Studio", 2003, 
								visitUserData.userParam.nickName);
						ctrl.SetCautionText(cautionText);
						ctrl.SetData(getItems[0]);
					}
				}
			);
		}
		else
		{
			AppData param = TreeData.Map;
			param["message"] =
				(AppData)(TreeData)
					AppTextData.GetText(
						"Studio", 2006,
						visitUserData.userParam.nickName
					);
			param["button_type"] = (AppData)(TreeData)(int)BTN_TYPE.CLOSE;
			param["alignment"] = (AppData)(TreeData)(int)TextAnchor.MiddleCenter;
			ModalMonoManager.Open(
				new DisplayOption("Prefabs/Modal/Common/ButtonStandardModal"), true,
				modal =>
				{
					ButtonStandardModalController ctrl = modal as ButtonStandardModalController;
					if (null != ctrl)
					{
						BtnOption closeBtn = new BtnOption("閉じる", 2, null);
						ctrl.DisplaySetting(param);
						ctrl.SetCancelButton(closeBtn);
					}
				}
			);
		}
	}

	/// <summary>
	/// Clears the badge and stores the current total as the read count, so the next studio/top
	/// computes the new likes as total minus this value.
	/// </summary>
	void OnPushLikeHistory()
	{
		DisplayNewGoodCount(0);
		AppKvsManager.user.lastCheckedGoodedCount = goodedCountTotal;
		ModalMonoManager.Open(
			"Prefabs/Modal/Studio/StudioGoodHistoryListModal", true,
			modal =>
			{
				StudioGoodHitoryModalController ctrl = modal as StudioGoodHitoryModalController;
				if (ctrl != null)
				{
					ctrl.SetData(goodedCountToday, goodCountToday, goodedCountTotal, OnSelectVisitFriend);
				}
			}
		);
	}

	/// <summary>
	/// Opens the visited user's profile panel on top of the studio; does nothing outside a visit.
	/// </summary>
	void OnPushFriendDetail()
	{
		if (visitUserData == null)
		{
			return;
		}

		UserProfilePanelController.Data panelData = new UserProfilePanelController.Data();
		panelData.userParam = visitUserData.userParam;
		PageManager.AddOpen("FRIEND_PLAYER_INFO", true, panelData);
	}

	void OnPushFriendRequest()
	{
		if (visitUserData == null)
		{
			return;
		}

		ExecFriendRequest((FriendParamData)visitUserData.userParam);

	}

	/// <summary>
	/// Sends whatever friend request the current status calls for; on a status change, the visited
	/// user's data is replaced and the header refreshed.
	/// </summary>
	private void ExecFriendRequest(FriendParamData friend)
	{
		friendAccessRapper.FriendRequestByStatus(
			friend,
			(_friend) =>
			{
				visitUserData.userParam = _friend;
				UpdateOtherUserParam();
			}
		);
	}

	/// <summary>
	/// Both badges show only for a positive count, and the label is capped at 99. Example: 150
	/// shows 99; 0 or a negative count hides both badges.
	/// </summary>
	void DisplayNewGoodCount(int count)
	{
		gmoGoodCntBadge.SafeActive(count > 0);
		gmoGoodCntBadgeVisit.SafeActive(count > 0);
		int badgeCount = count;
		if (badgeCount > 99)
		{
			badgeCount = 99;
		}
		txtNewGoodCntVisit.SetLabel(badgeCount);
		txtNewGoodCnt.SetLabel(badgeCount);
	}
	#endregion Visit Mode

	#region Normal Method
	/// <summary>
	/// isCharaEdit is true in PHOTO, which is the mode in which characters are edited.
	/// </summary>
	bool isRoomEdit { get { return studioState == STUDIO_STATE.ROOM_EDIT; } }
	bool isCharaEdit { get { return studioState == STUDIO_STATE.PHOTO; } }

	void ActivateHeader(bool isActive)
	{
		AppScene scene = AppSceneManager.CurrentScene<AppScene>();
		if (scene.headerCtrl != null)
		{
			scene.headerCtrl.ActivateHeader(isActive);
		}
	}

	/// <summary>
	/// Keeps the current header panel name and changes only its type.
	/// </summary>
	void ChageHeaderType(AppDefine.HEADER_TYPE headerType)
	{
		AppScene scene = AppSceneManager.CurrentScene<AppScene>();
		if (scene.headerCtrl != null)
		{
			scene.headerCtrl.UpdateHeader(scene.headerCtrl.PanelName, headerType, true);
		}
	}
	#endregion
	/// <summary>
	/// Binds the top-view buttons, shows only the normal and own-UI transitioners, binds the
	/// per-mode buttons, and prepares both edit modes on the three room roots. Room edit's start
	/// event switches the header to the back-panel type. The final ChangeStudioState works because
	/// studioState is still NONE.
	/// </summary>
	void Start()
	{
		ButtonComponentExtension.SetBtnInit(btnRoomChange, OnPushRoomButton);

		ButtonComponentExtension.SetBtnInit(btnPhotoMode, OnPushPhotoButton);

		ButtonComponentExtension.SetBtnInit(btnShop, OnPushStoreButton);

		ButtonComponentExtension.SetBtnInit(btnChara, OnPushCharaButton);

		ButtonComponentExtension.SetBtnInit(btnUIRemove, OnPushRemoveUIButton);

		ButtonComponentExtension.SetBtnInit(btnHelp, OnPushHelpButton);

		ButtonComponentExtension.SetBtnInit(btnLikeHistory, OnPushLikeHistory);

		ButtonComponentExtension.SetBtnInit(btnTopRandomVisit, OnPushRandomVisitButton);

		ButtonComponentExtension.SetBtnInit(btnTopFriendList, OnPushFriendVisitButton);

		ButtonComponentExtension.SetBtnInit(btnVisitIdSearch, OnPushVisitIDSearch);

		transionNormalUI.SafeActive(true);
		transionRoomEdit.SafeActive(false);
		transionPhoto.SafeActive(false);
		transionCharaEdit.SafeActive(false);
		transionVisitOther.SafeActive(false);
		transionOwnUI.SafeActive(true);

		StartPhotoMode();
		StartRoomEdit();

		StartVisitMode();
		if (studioEditChara != null)
		{
			studioEditChara.InitEditMode(trnFloorRoot, trnWallRoot, trnCellingRoot);
		}

		if (studioEditRoom != null)
		{
			studioEditRoom.InitEditMode(trnFloorRoot, trnWallRoot, trnCellingRoot);
			studioEditRoom.EventStartEditMode += this.OnStartEditMode;
		}

		ChangeStudioState(STUDIO_STATE.NORMAL);
	}

	/// <summary>
	/// Records the last looked version, replaces the apartment manager with the studio, and
	/// prepares tutorials. The first display requests the user's own studio; redisplay during a
	/// visit refetches that user's data. Any other redisplay is ready at once.
	/// </summary>
	protected override void ViewActionPrep()
	{
		lastLookedVer = AppKvsManager.user.GetLookedPanelVersion("STUDIO_TOP");
		ApartmentManager.DestroyManager();
		StudioManager.instance.InitStudioPanel(trnFloorRoot, trnWallRoot, trnCellingRoot, backGround);
		PrepTutorial();
		if (!displayed)
		{
			StudioManager.instance.RegistCharaAssetBundle();
			object prevPanel = GetArgument(typeof(string).Name);
			if (prevPanel != null)
			{
				prevPanelName = (string)prevPanel;
			}
			RequestApiAccess(
				"studio/top",
				null,
				(_access, _data) =>
				{
					SuccessedStudioTop(_access, _data);
					ViewPreped();
				}
			);
		}
		else if (studioState == STUDIO_STATE.VISIT_ROOM && visitUserData != null)
		{
			RequestApiAccess(
				"studio/top",
				new Dictionary<object, object>() { { "user_id", visitUserData.userParam.userId } },
				(_access, _data) =>
				{
					// In the visit branch ViewPreped runs before visitUserData is rebuilt and the
					// header refreshed.
					ViewPreped();
					visitUserData = new VisitUserData(_data["action"]);
					UpdateOtherUserParam();
				}
			);
		}
		else
		{
			ViewPreped();
		}
	}

	/// <summary>
	/// Caches the layout and character set, reads the like counters, and appends any daily like
	/// rewards before rebuilding the studio with the user's own data. Example: receive_count_total
	/// 120 with 100 recorded as read gives a badge of 20.
	/// </summary>
	private void SuccessedStudioTop(ServerAccess access, AppData data)
	{
		var action = data["action"];
		if (action.ContainsKey("furniture_layout"))
		{
			Cache.user.UpdateFurnitureLayout(action["furniture_layout"]);
		}
		if (action.ContainsKey("chara_assign"))
		{
			Cache.user.UpdateStudioCharaSet(action["chara_assign"]);
		}

		if (action.ContainsKey("like_manage_data"))
		{
			int readCount = AppKvsManager.user.lastCheckedGoodedCount;
			goodCountToday = (int)action["like_manage_data"]["send_count_day"];
			goodedCountTotal = (int)action["like_manage_data"]["receive_count_total"];
			goodedCountToday = (int)action["like_manage_data"]["receive_count_day"];
			goodedCountYesterday = (int)action["like_manage_data"]["receive_count_yesterday"];
			DisplayNewGoodCount(goodedCountTotal - readCount);
		}
		
		Cache.user.UpdateReleasedCharaMotion(action);
		// The reward list is appended to rather than cleared, so rewards from several responses
		// wait together until OpenLikedReward consumes them.
		if (getGoodedItemList == null)
		{
			getGoodedItemList = new List<GetItemData>();
		}
		if (action.ContainsKey("daily_like_reward"))
		{
			foreach (AppData item in action["daily_like_reward"])
			{
				getGoodedItemList.Add(new GetItemData(item));
			}
		}

		InitStudioManager(Cache.user.param, Cache.user.studioMotioinList, Cache.user.furnitureLayout, Cache.user.studioCharaSet);
	}

	/// <summary>
	/// Clears the stage, sets the motion list, then builds furniture before characters. If the
	/// panel is active the rebuild runs behind a fade and ends in NORMAL or VISIT_ROOM according to
	/// isUser. actEndFadeIn runs after the rebuild, and the fade-in starts 0.1 s later. An inactive
	/// panel is rebuilt at once with no state change.
	/// </summary>
	private void InitStudioManager(UserParamData targetUser, UserStudioMotionList motionList, UserStudioFurniture funitureLayout, UserStudioCharaSet charaSet, bool isUser = true, Action actEndFadeIn = null)
	{
		Action action = () =>
		{
			StudioManager.instance.RemoveAll();
			StudioManager.instance.SetStudioMotionList(motionList);
			StudioManager.instance.CreateStudioObjectFromUserSet(
				funitureLayout,
				OnTouchedObject,
				OnClickedObject,
				OnDraggedObject,
				OnReleasedObject,
				true
			);
			StudioManager.instance.CreateStudioCharaFromUserSet(
				charaSet,
				OnTouchedObject,
				OnClickedObject,
				OnDraggedObject,
				OnReleasedObject
			);

			if (gameObject.activeInHierarchy)
			{
				if (isUser)
				{
					ChangeStudioState(STUDIO_STATE.NORMAL);
				}
				else
				{
					ChangeStudioState(STUDIO_STATE.VISIT_ROOM);
				}
			}
		};

		if (gameObject.activeInHierarchy)
		{
			PageManager.FadeOut(1, 0,
				_fader =>
				{
					action();
					if (actEndFadeIn != null)
					{
						actEndFadeIn();
					}
					if (_fader != null)
					{
						CallbackWaitForSeconds(
							() => _fader.FadeIn(),
							0.1f
						);
					}
				}
			);
		}
		else
		{
			action();
			if (actEndFadeIn != null)
			{
				actEndFadeIn();
			}
		}
	}

	/// <summary>
	/// Adds an asset bundle for each studio motion whose effect uses one, built from its keyword in
	/// lower case, so effects are ready before the panel shows.
	/// </summary>
	protected override void AddPreloadResource(ref ResourceDownLoad downloader)
	{
		foreach (StudioMotionSetting.Data setting in StudioMotionSetting.Instance.dataArray)
		{
			MotionSetting.Data motion = setting.motion;
			if (motion.useAssetBundleEffect)
			{
				string url = string.Format(DEFINE_FILE.ASSET_BUNDLE.MOTION_EFFECT_PATH, motion.keyword.ToLower());
				downloader.AddAssetBundle(url, Cache.ASSETBUNDLE_CACHE_TYPE.OTHER, true, Cache.CACHE_TYPE.PANEL);
			}
		}
	}

	protected override void ViewActionWillApper()
	{
		base.ViewActionWillApper();
	}

	/// <summary>
	/// Shows the first waiting reward and removes it from the list straight away. Closing the modal
	/// calls this method again, so rewards appear one after another until the list is empty.
	/// </summary>
	void OpenLikedReward()
	{
		//もらったいいね報酬モーダル表示
		//現状報酬測は途中で加算を止めて伝えないのですべて受け取ってもらう
		if (getGoodedItemList != null && getGoodedItemList.Count > 0)
		{
			GetItemData likedItem = getGoodedItemList[0];
			ModalMonoManager.Open(
				"Prefabs/Modal/Common/GetItemModal", true,
				modal =>
				{
					GetItemModalController ctrl = modal as GetItemModalController;
					if (null != ctrl)
					{
						ctrl.title = AppTextData.GetText("Studio", 2007);
						ctrl.message = AppTextData.GetText("Studio", 2008, goodedCountYesterday);
						string cautionText = AppTextData.GetText("Studio", 2009);
						ctrl.SetCautionText(cautionText);
						// ctrl's callback runs after RemoveAt below, so it reads the first item
						// from a copy captured before the removal.
						ctrl.SetData(likedItem);
						ctrl.SetCancelButton(BtnOption.GetClose(() => {
							ctrl.HideModal();
							OpenLikedReward();
						}));
					}
				});
			getGoodedItemList.RemoveAt(0);
		}
	}

	#region StudioObjectEvent
	/// <summary>
	/// Forwards the touch to the active edit mode. In photo mode a touched character also turns on
	/// auto-turn, and OnReleasedObject turns it off again, so it follows the finger only while
	/// held.
	/// </summary>
	public void OnTouchedObject(StudioObject obj, Vector2 screenPos)
	{
		if (activeStudioEdit != null)
		{
			activeStudioEdit.OnTouchedObject(obj, screenPos);
		}
		if (studioState == STUDIO_STATE.PHOTO)
		{
			if (obj.objectType == OBJECT_TYPE.CHARA)
			{
				(obj as StudioChara).SetAutoTurn(true);
			}
		}
	}

	/// <summary>
	/// Forwards taps on studio objects to the active edit mode, if any.
	/// </summary>
	private void OnClickedObject(StudioObject obj)
	{
		if (activeStudioEdit != null)
		{
			activeStudioEdit.OnClickedObject(obj);
		}
	}

	/// <summary>
	/// Forwards drags to the active edit mode, if any.
	/// </summary>
	private void OnDraggedObject(StudioObject obj, Vector2 screenPos)
	{
		if (activeStudioEdit != null)
		{
			activeStudioEdit.OnDraggedObject(obj, screenPos);
		}
	}

	private void OnStartEditMode()
	{
		AppDebug.Log("!!!!! OnStartEditMode", "Develop");
		ChageHeaderType(AppDefine.HEADER_TYPE.BACK_PANEL);
	}

	/// <summary>
	/// Forwards the release to the active edit mode, then in photo mode freezes a released
	/// character's facing again.
	/// </summary>
	private void OnReleasedObject(StudioObject obj, Vector2 screenPos)
	{
		if (activeStudioEdit != null)
		{
			activeStudioEdit.OnReleasedObject(obj, screenPos);
		}
		if (studioState == STUDIO_STATE.PHOTO)
		{
			if (obj.objectType == OBJECT_TYPE.CHARA)
			{
				(obj as StudioChara).SetAutoTurn(false);
			}
		}
	}
	#endregion StudioObjectEvent

	/// <summary>
	/// Deletes the StudioManager singleton with the panel so a new panel starts from a fresh
	/// manager.
	/// </summary>
	protected override void OnDestroy()
	{
		StudioManager.DeleteInstance();

		base.OnDestroy();
	}

	/// <summary>
	/// Ignored while a request is in progress or tutorial navigation is showing. The top view goes
	/// back, or reopens prevPanelName when one was given. Edit modes hand the back press to their
	/// edit mode. A visit reloads the user's own studio, which rebuilds it and returns to NORMAL.
	/// </summary>
	public override void OnBack()
	{
		if (isProcess)
		{
			return;
		}

		if (ContentsBehaviour<TutorialManager>.Instance != null && ContentsBehaviour<TutorialManager>.Instance.isPlayingNavi)
		{
			return;
		}

		switch (studioState)
		{
			case STUDIO_STATE.NORMAL:
				if (string.IsNullOrEmpty(prevPanelName))
				{
					base.OnBack();
				}
				else
				{
					PageManager.NewOpen(prevPanelName);
				}
				break;
			case STUDIO_STATE.ROOM_EDIT:
			case STUDIO_STATE.PHOTO:
				OnPushEditCancel();
				break;
			case STUDIO_STATE.VISIT_ROOM:
				RequestApiAccess(
					"studio/top",
					null,
					(_access, _data) =>
					{
						SuccessedStudioTop(_access, _data);
					}
				);
				break;
			default:
				ChangeStudioState(STUDIO_STATE.NORMAL);
				break;
		}
	}

	/// <summary>
	/// Delegates the back press to the active edit mode; that mode holds the ExitRoomEdit or
	/// ExitPhotoMode callback given by ChangeStudioState.
	/// </summary>
	void OnPushEditCancel()
	{
		if (activeStudioEdit != null)
		{
			activeStudioEdit.OnBack();
		}
	}

	/// <summary>
	/// When leaving during photo mode with changed characters, the base disappear step is deferred
	/// until the character save succeeds.
	/// </summary>
	protected override void ViewActionWillDisappear()
	{
		if (studioState == STUDIO_STATE.PHOTO)
		{
			if (StudioManager.instance.IsChangedStudioCharaStatus())
			{
				RequestCharaEditApi(base.ViewActionWillDisappear);
			}
			else
			{
				base.ViewActionWillDisappear();
			}
		}
		else
		{
			base.ViewActionWillDisappear();
		}
	}

	/// <summary>
	/// Same-state calls are ignored. Leaving ROOM_EDIT shows the characters again; entering it
	/// hides them. The old transitioner animates out and is deactivated when done, then the new
	/// mode's edit object, title and transitioner are set up. Per-object buttons are enabled only
	/// in ROOM_EDIT. The first visit to each mode plays its sub-tutorial; later visits, and any
	/// visit to VISIT_ROOM, go through the version tutorial.
	/// </summary>
	private void ChangeStudioState(STUDIO_STATE state)
	{
		if (studioState == state)
		{
			return;
		}

		// Checked before studioState is overwritten, since this is the only point where the
		// previous mode is still known.
		if (studioState == STUDIO_STATE.ROOM_EDIT)
		{
			StudioCharaListActivate(true);
		}

		studioState = state;

		//前状態の終了処理
		if (activeTransitioner != null)
		{
			GameObject gmoRoot = activeTransitioner.gameObject;
			activeTransitioner.SetMoveUnActive(
				() => gmoRoot.SafeActive(false), false
			);
			activeTransitioner = null;
		}

		activeStudioEdit = null;
		//アクティブにする状態のInit
		switch (state)
		{
			case STUDIO_STATE.NORMAL:
				activeStudioEdit = studioEditChara;
				// The top view and visit mode get no exit callback and run with no confirmation
				// step, unlike room edit and photo mode.
				activeStudioEdit.InitEditMode(trnFloorRoot, trnWallRoot, trnCellingRoot);
				activeStudioEdit.isNoConfilmMode = true;
				ChageHeaderType(AppDefine.HEADER_TYPE.LONG);
				PanelTitle = "撮影スタジオ";
				activeTransitioner = transionNormalUI;
				break;
			case STUDIO_STATE.ROOM_EDIT:
				StudioCharaListActivate(false);
				activeStudioEdit = studioEditRoom;
				activeStudioEdit.InitEditMode(trnFloorRoot, trnWallRoot, trnCellingRoot, ExitRoomEdit);
				activeStudioEdit.isNoConfilmMode = false;
				activeTransitioner = transionRoomEdit;
				PanelTitle = "模様替え";
				InitRoomedit();
				break;
			case STUDIO_STATE.PHOTO:
				activeStudioEdit = studioEditChara;
				activeStudioEdit.InitEditMode(trnFloorRoot, trnWallRoot, trnCellingRoot, ExitPhotoMode);
				activeStudioEdit.isNoConfilmMode = false;
				activeTransitioner = transionPhoto;
				PanelTitle = "撮影モード";
				InitPhotoMode();
				break;
			case STUDIO_STATE.VISIT_ROOM:
				PanelTitle = string.Empty;
				activeStudioEdit = studioEditChara;
				activeStudioEdit.InitEditMode(trnFloorRoot, trnWallRoot, trnCellingRoot);
				activeStudioEdit.isNoConfilmMode = true;
				activeTransitioner = transionVisitOther;
				break;
		}

		bool isEditLayout = state == STUDIO_STATE.ROOM_EDIT;
		foreach (StudioObject studioObj in StudioManager.instance.GetStudioObjectList())
		{
			studioObj.SetButtonActive(isEditLayout);
		}

		if (activeTransitioner != null)
		{
			activeTransitioner.SafeActive(true);
			activeTransitioner.SetMoveActive(null, false);
		}

		if (transionOwnUI != null)
		{
			if (state == STUDIO_STATE.VISIT_ROOM)
			{
				ChageHeaderType(AppDefine.HEADER_TYPE.BACK_PANEL);
				transionOwnUI.SetMoveUnActive(null, false);
			}
			else
			{
				// Other modes restore the panel's own headerType and slide the own-user UI back
				// in.
				ChageHeaderType(headerType);
				transionOwnUI.SetMoveActive(null, false);
			}
		}
		
		string subTutorialKey = string.Empty;
		IEnumerator ieSubTutorial = null;
		if (studioState == STUDIO_STATE.NORMAL)
		{
			subTutorialKey = topSubTutorialKey;
			ieSubTutorial = IEPlayTopSubTutorial(OpenLikedReward);
		}
		else if (studioState == STUDIO_STATE.ROOM_EDIT)
		{
			subTutorialKey = roomEditSubTutorialKey;
			ieSubTutorial = IEPlayRoomEditSubTutorial();
		}
		else if (studioState == STUDIO_STATE.PHOTO)
		{
			subTutorialKey = photoSubTutorialKey;
			ieSubTutorial = IEPlayPhotoSubTutorial();
		}

		// The key is marked looked right after the coroutine starts, so an interrupted tutorial is
		// not replayed. OpenLikedReward is passed only in the top view's own sub-tutorial but is
		// given to every version tutorial.
		if (ieSubTutorial != null && !string.IsNullOrEmpty(subTutorialKey) && !AppKvsManager.user.IsLookedPanel(subTutorialKey))
		{
			StartCoroutine(ieSubTutorial);
			AppKvsManager.user.SetPanelLooked(subTutorialKey);
		}
		else {
			PlayVersionTutorial(studioState, lastLookedVer, OpenLikedReward);
		}
	}

	/// <summary>
	/// Shows or hides every on-stage character; a null list is skipped.
	/// </summary>
	private void StudioCharaListActivate(bool isActive)
	{
		List<StudioChara> studioCharaList = StudioManager.instance.GetStudioCharaList();
		if (studioCharaList != null)
		{
			foreach (StudioChara studioChara in studioCharaList)
			{
				if (isActive)
				{
					studioChara.AppearChara();
				}
				else
				{
					studioChara.HideChara();
				}
			}
		}
	}

	/// <summary>
	/// Characters are updated with true in the top view and visit mode, and with false while
	/// editing, where the edit mode is updated first. The UI canvas alpha then moves toward
	/// dispUIMode at canvasFadeSpeed per second.
	/// </summary>
	protected override void Update()
	{
		switch (studioState)
		{
			case STUDIO_STATE.NORMAL:
			case STUDIO_STATE.VISIT_ROOM:
				StudioManager.instance.UpdateCharactors(true);
				break;
			case STUDIO_STATE.ROOM_EDIT:
				UpdateEditMode();
				StudioManager.instance.UpdateCharactors(false);
				break;
			case STUDIO_STATE.PHOTO:
				UpdateEditMode();
				StudioManager.instance.UpdateCharactors(false);
				break;
			default:
				break;
		}

		if (uiCanvasGroup != null)
		{
			if (dispUIMode)
			{
				if (uiCanvasGroup.alpha < 1.0f)
				{
					uiCanvasGroup.alpha += Time.deltaTime * canvasFadeSpeed;
				}
			}
			else
			{
				if (uiCanvasGroup.alpha > 0.0f)
				{
					uiCanvasGroup.alpha -= Time.deltaTime * canvasFadeSpeed;
				}

				// While the UI is hidden its raycaster is off, so its button cannot be pressed;
				// any mouse press restores the UI instead.
				if (Input.GetMouseButtonDown(0))
				{
					OnPushRemoveUIButton();
				}
			}
		}

		base.Update();
	}

	private void UpdateEditMode()
	{
		if (activeStudioEdit != null)
		{
			activeStudioEdit.UpdateEditMode();
		}
	}

	private void OnPushRoomButton()
	{
		ChangeStudioState(STUDIO_STATE.ROOM_EDIT);
	}

	private void OnPushPhotoButton()
	{
		ChangeStudioState(STUDIO_STATE.PHOTO);
	}

	/// <summary>
	/// Toggles UI visibility; the raycaster and header follow only when a raycaster is assigned,
	/// and Update performs the alpha fade.
	/// </summary>
	private void OnPushRemoveUIButton()
	{
		dispUIMode = !dispUIMode;
		if (uiRaycaster != null)
		{
			uiRaycaster.enabled = dispUIMode;
			ActivateHeader(dispUIMode);
		}
	}

	void OnPushHelpButton()
	{
		PlayHelpTop();
	}

	private void OnPushStoreButton()
	{
		OpenShopModal();
	}

	/// <summary>
	/// Holds one visited user's studio data parsed from a studio/top response, plus like state that
	/// LikeSend keeps in step locally.
	/// </summary>
	private class VisitUserData
	{
		public UserParamData userParam;
		public UserStudioFurniture furnitureLayout { get; private set; }
		public UserStudioCharaSet studioCharaSet { get; private set; }
		public UserStudioMotionList motionList { get; private set; }
		public bool isAlreadySend { get; private set; }
		public int receiveCntTotal { get; private set; }
		public int receiveCntToday { get; private set; }
		public int sendCntToday { get; private set; }

		public VisitUserData(AppData appData)
		{
			UpdateData(appData);
		}

		/// <summary>
		/// Sets the friend record first so it survives when the response has no owner_data.
		/// </summary>
		public VisitUserData(AppData appData, UserParamData targetParam)
		{
			userParam = targetParam;
			UpdateData(appData);
		}

		/// <summary>
		/// Layout, character set and motion list are rebuilt on each call, so missing keys leave
		/// them empty. The friend state defaults to FRIEND_NOT unless status is present. userParam,
		/// isAlreadySend and the counters change only when their keys are present.
		/// </summary>
		public void UpdateData(AppData appData)
		{
			furnitureLayout = new UserStudioFurniture();
			if (appData.ContainsKey("furniture_layout"))
			{
				furnitureLayout.UpdateData(appData["furniture_layout"]);
			}
			studioCharaSet = new UserStudioCharaSet();
			if (appData.ContainsKey("chara_assign"))
			{
				studioCharaSet.UpdateData(appData["chara_assign"]);
			}

			motionList = new UserStudioMotionList();
			motionList.UpdateReleasedCharaMotion(appData);
			AppDefine.USER_PRAM_STATE friendState = AppDefine.USER_PRAM_STATE.FRIEND_NOT;
			if (appData.ContainsKey("status"))
			{
				friendState = AppDefine.FriendStateChecker[(string)appData["status"]];
			}
			if (appData.ContainsKey("owner_data"))
			{
				userParam = new FriendParamData(appData["owner_data"], friendState);
				if (appData["owner_data"].ContainsKey("is_already_send_like"))
				{
					isAlreadySend = (bool)appData["owner_data"]["is_already_send_like"];
				}
			}

			if (appData.ContainsKey("like_manage_data"))
			{
				receiveCntTotal = (int)appData["like_manage_data"]["receive_count_total"];
				receiveCntToday = (int)appData["like_manage_data"]["receive_count_day"];
				sendCntToday = (int)appData["like_manage_data"]["send_count_day"];
			}
		}

		/// <summary>
		/// Mirrors a successful like without a refetch: marks it sent and adds one to both received
		/// counts.
		/// </summary>
		public void LikeSend()
		{
			isAlreadySend = true;
			receiveCntTotal++;
			receiveCntToday++;
		}
	}
	#endregion VisitMode
}
