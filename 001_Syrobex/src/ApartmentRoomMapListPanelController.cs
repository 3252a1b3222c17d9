/*
 * Shows the saved dormitory room layouts ("decks") as a centered, swipeable list and lets the
 * player rename the centered deck, save the current room layout into it, or apply it to the live
 * dormitory. During preparation the panel fetches the deck list into dicSettingMap, keyed by deck
 * number. Instantiation then builds one ApartmentRoomMapDataView per deck, and the CenterOnChild
 * callback keeps centerDataView pointing at the deck in the middle. Each action handler reads
 * centerDataView for its deck number and sends a request; on the reply it replaces that deck's
 * entry or updates the user cache, then rebuilds or resets. Applying a deck keeps a curtain up
 * until the room reset coroutine finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;


/// <summary>
/// アパート設定画面
/// </summary>
public class ApartmentRoomMapListPanelController : PanelController
{
	[SerializeField]
	[DisplayName("背景")]
	private GameImageView imgBg;
	[SerializeField]
	[DisplayName("ユニット名")]
	private Text txtRoomSetName;
	[SerializeField]
	[DisplayName("ユニット変更ボタン")]
	private ButtonComponent btnRoomSetName;
	[SerializeField]
	[DisplayName("何番目/最大個数")]
	private Text txtNum;
	[SerializeField]
	[DisplayName("登録ボタン")]
	private ButtonComponent btnSaveRoomSet;
	[SerializeField]
	[DisplayName("呼び出しボタン")]
	private ButtonComponent btnApplyRoomSet;
	[SerializeField]
	[DisplayName("MapList親")]
	private Transform trnRoomMapList;
	[SerializeField]
	[DisplayName("CenterOnオブジェクト")]
	private CenterOnChild centerOn;
	[SerializeField]
	[DisplayName("backボタン")]
	private ButtonComponent btnBack;
    [SerializeField]
    [DisplayName("キャラ移動中カーテン")]
    private GameObject gmoCharaMovingCurtain;

    /// <summary>
    /// The deck view currently centered. It is set from the CenterOnChild callback and cleared on
    /// each rebuild, so the handlers that read it assume a deck has been centered since the last
    /// rebuild.
    /// </summary>
    private ApartmentRoomMapDataView centerDataView;

	/// <summary>
	/// お部屋コード <API, お部屋データ>
	/// </summary>
	private Dictionary<int, ApartmentRoomMapListApiData> dicSettingMap = new Dictionary<int, ApartmentRoomMapListApiData>();
    /// <summary>
    /// Holds the room reset coroutine started after a deck is applied; its completion callback sets
    /// it back to null.
    /// </summary>
    IEnumerator ApartmentRoomRestCoroutine;

    #region Initialize

	/// <summary>
	/// The buttons are wired once here, so each press goes to the same handler for the panel's
	/// lifetime.
	/// </summary>
	void Awake()
	{
		btnRoomSetName.SetBtnInit(OnBtnRoomSetName);
		btnSaveRoomSet.SetBtnInit(OnBtnSaveRoomSet);
		btnApplyRoomSet.SetBtnInit(OnBtnApplyRoomSet);
		btnBack.SetBtnInit(OnClickBackButton);
	}

	protected override void ViewActionPrep()
	{
		// The deck list is requested with no parameters, and ResponseSuccessMapList calls the base
		// preparation step only after it has handled the reply.
		RequestApiAccess("dormitory/deck/top", new Dictionary<object, object>(), ResponseSuccessMapList);
	}

	protected override void ViewActionInstantiate()
	{
		imgBg.LoadImageName("drama/story_bg.png");
		// The apply button is disabled while the user is outing. OnBtnApplyRoomSet reads this
		// state to show a refusal message instead of the confirm dialog.
		btnApplyRoomSet.State = !Cache.user.IsOuting();
		// Registered before the views are built, so every later change of the centered deck
		// updates the labels through SetRoomMapListParam.
		centerOn.centerChangedAction = SetRoomMapListParam;
		CreateMapRoomDataView();
		base.ViewActionInstantiate();
		// Hides the shared scene header while this panel is shown.
		ActivateHeader(false);
	}

	void ResponseSuccessMapList(ServerAccess access = null, AppData data = null)
	{
		if (data != null && data.ContainsKey("action"))
		{
			var AppDataDeckList = data["action"]["deck_list"];
			foreach(AppData deck in AppDataDeckList.getArray)
			{
				var apiData = new ApartmentRoomMapListApiData(deck);
				// Add throws if a deckNo repeats in the reply or is already in the map.
				dicSettingMap.Add(apiData.deckNo, apiData);
			}
		}
		// Runs even when data is null or lacks "action"; dicSettingMap then stays empty and no
		// deck views are built.
		base.ViewActionPrep();
	}
	#endregion

	#region isselect
	/// <summary>
	/// 呼びだし画面、細かい設定画面を作る
	/// </summary>
	private void CreateMapRoomDataView()
	{
		centerDataView = null;
		trnRoomMapList.DestroyChildObject();
		// Decks are looked up by index from 1 to Count, so deck numbers must run without gaps from
		// 1. With 3 decks, keys 1, 2 and 3 must all exist.
		for (int i = 1; i <= dicSettingMap.Count; i++)
		{
			IDictionary<int, UserApartmentRoomData> dicData = new Dictionary<int, UserApartmentRoomData>();
			// Re-keys each deck's rooms by room number for the view.
			foreach(var data in dicSettingMap[i].roomsList)
			{
				dicData.Add(data.roomNo, data);
			}
			PrefabBehaviour.Load<ApartmentRoomMapDataView>("Prefabs/Apartment/Parts/ApartmentRoomMapDataView", trnRoomMapList,
			(ApartmentRoomMapDataView _view) =>
			{
				_view.SetData(dicData, dicSettingMap[i], null);
				_view.ViewWillApper();
			},
			Cache.CACHE_TYPE.PANEL);
		}

		// centerDataView was just cleared, so this call with no argument changes no labels. They
		// refresh when CenterOnChild next reports a centered object.
		SetRoomMapListParam();
	}

	/// <summary>
	/// 呼びだし画面にパラメータをセットする
	/// </summary>
	private void SetRoomMapListParam(GameObject obj = null)
	{
		// A null argument means there is no new center, so the previously centered view is kept.
		if (obj != null)
		{
			centerDataView = obj.transform.FindInChild<ApartmentRoomMapDataView>();
		}

		if (centerDataView != null)
		{
			txtRoomSetName.SetLabel(centerDataView.listData.name);
			// Shows the centered deck's position out of the total; for example, deck 2 of 5 decks
			// gives "2/5".
			txtNum.SetLabel(string.Format("{0}/{1}", centerDataView.listData.deckNo, dicSettingMap.Count));
			// The save button's state follows whether the centered deck is still empty, and
			// OnBtnSaveRoomSet reads it to skip the overwrite confirmation.
			btnSaveRoomSet.State = centerDataView.isEmptySet;
		}
	}
	#endregion

	#region CallBack
	/// <summary>
	/// バックボタンを押した時
	/// </summary>
	private void OnClickBackButton()
	{
		OnBack();
	}

	private void ActivateHeader(bool isActive)
   {
       var scene = AppSceneManager.CurrentScene<AppScene>();
       if (scene.headerCtrl != null)
       {
           scene.headerCtrl.ActivateHeader(isActive);
       }
   }

	/// <summary>
	/// ユニット名変更
	/// </summary>
	private void OnBtnRoomSetName()
	{
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Apartment/RoomMapChangeNameModal"), true, (ModalController modal) =>
		{
			var _modal = modal as RoomMapChangeNameModalController;
			if (_modal != null)
			{
				// Passes the modal the deck number and ChangeRoomSetName, which receives the
				// entered name.
				_modal.SetData(centerDataView.listData.deckNo, ChangeRoomSetName);
			}
		});
	}

	private void ChangeRoomSetName(string name)
	{
		IDictionary<object, object> paramDic = new Dictionary<object, object>()
		{
			{ "deck_no", centerDataView.listData.deckNo },
			{ "name", name },
		};
		RequestApiAccess("dormitory/deck/rename", paramDic, OnSuccessRequestChangeName);
	}

	private void OnSuccessRequestChangeName(ServerAccess access = null, AppData data = null)
	{
		if (data != null && data.ContainsKey("action"))
		{
			var AppDataDeckList = data["action"]["update_deck"];
			var apiData = new ApartmentRoomMapListApiData(AppDataDeckList);
			// The deck in the reply replaces the stored entry under its own deckNo, and the
			// rebuild below shows the new name.
			dicSettingMap[apiData.deckNo] = apiData;
		}
		CreateMapRoomDataView();
	}

	/// <summary>
	/// 寮セット登録窓を出す
	/// </summary>
	private void OnBtnSaveRoomSet()
	{
		// State follows isEmptySet: an empty deck is saved at once, and a filled one first asks
		// the player to confirm the overwrite.
		if (btnSaveRoomSet.State)
		{
			SaveRoomSet();
		}
		else
		{
			var appData = TreeData.Map;
			appData["title"] = "     寮セット登録確認";
			appData["message"] = "現在の寮の様子を登録します。\nよろしいですか？\n\n<color=#ED3867FF>※すでに登録されている寮セットに上書きされます</color>";
			appData["button_type"] = (int)BTN_TYPE.BOTH;
			appData["alignment"] = (int)TextAnchor.MiddleLeft;
			appData["title_alignment"] = (int)TextAnchor.MiddleCenter;
			appData["title_fontSize"] = 23;
			appData["fontSize"] = 23;
			appData["width"] = 560f;
			ModalMonoManager.OpenMessageModal(appData,
			new BtnOption("OK", BtnOption.ButtonType.OK, SaveRoomSet),
			new BtnOption("閉じる", BtnOption.ButtonType.CANCEL));
		}
	}

	/// <summary>
	/// Sends the live layout as the deck's new contents, one entry per room in
	/// Cache.user.apartmentRoom with its room number, character and interior item, and keeps the
	/// deck's current name.
	/// </summary>
	private void SaveRoomSet()
	{
		IDictionary<object, object> paramDic = new Dictionary<object, object>();
		var paramList = new List<System.Collections.Generic.IDictionary<object, object>>();

		// 今ある部屋配置を作る
		foreach(var room in Cache.user.apartmentRoom)
		{
			var roomDic = new Dictionary<object, object>();
			roomDic.Add("room_no", room.Value.roomNo);
			roomDic.Add("chara_id", room.Value.charaId);
			roomDic.Add("interior_item_id", room.Value.interiorItemId);
			paramList.Add(roomDic);
		}

		// 今ある部屋配置を登録している寮に登録する
		paramDic.Add("deck_no", centerDataView.listData.deckNo );
		paramDic.Add("name", centerDataView.listData.name);
		paramDic.Add("rooms", paramList);

		RequestApiAccess("dormitory/deck/set", paramDic, OnSuccessRequestSaveRoomSet);
	}

	private void OnSuccessRequestSaveRoomSet(ServerAccess access = null, AppData data = null)
	{
		if (data != null && data.ContainsKey("action"))
		{
			var AppDataApartment = data["action"]["update_deck"];
			var apiData = new ApartmentRoomMapListApiData(AppDataApartment);
			dicSettingMap[apiData.deckNo] = apiData;
		}
		// Rebuilds the list even when the reply had no "action", then tells the player that saving
		// finished.
		CreateMapRoomDataView();
		{
			var appData = TreeData.Map;
			appData["message"] = "\n登録が完了しました！\n";
			appData["button_type"] = (int)BTN_TYPE.CLOSE;
			appData["alignment"] = (int)TextAnchor.MiddleLeft;
			appData["fontSize"] = 23;
			appData["width"] = 520f;
			ModalMonoManager.OpenMessageModal(appData, null,
			new BtnOption("閉じる", BtnOption.ButtonType.OK));
		}
	}

	private void OnBtnApplyRoomSet()
	{
		// A disabled button here means a character is outing (set in ViewActionInstantiate), so
		// the apply step is refused with a message.
		if (btnApplyRoomSet.State)
		{
			var appData = TreeData.Map;
			appData["title"] = "     寮セット呼び出し";
			appData["message"] = string.Format("「<color=#ED3867FF>{0}</color>」\nの寮セットを呼び出します。\n\n<color=#ED3867FF>※現在の部屋の様子はなくなります</color>", centerDataView.listData.name);
			appData["button_type"] = (int)BTN_TYPE.BOTH;
			appData["alignment"] = (int)TextAnchor.MiddleLeft;
			appData["title_alignment"] = (int)TextAnchor.MiddleCenter;
			appData["title_fontSize"] = 23;
			appData["fontSize"] = 23;
			appData["width"] = 560f;
			ModalMonoManager.OpenMessageModal(appData,
			new BtnOption("OK", BtnOption.ButtonType.OK, ApplyRoomSet),
			new BtnOption("閉じる", BtnOption.ButtonType.CANCEL));
		}
		else
		{
			var appData = TreeData.Map;
			appData["message"] = "\nおでかけ中のアイドルがいるため呼び出しできません\n";
			appData["button_type"] = (int)BTN_TYPE.CLOSE;
			appData["alignment"] = (int)TextAnchor.MiddleLeft;
			appData["fontSize"] = 23;
			ModalMonoManager.OpenMessageModal(appData, null,
			new BtnOption("閉じる", BtnOption.ButtonType.OK));
		}
	}

	private void ApplyRoomSet()
	{
        // The curtain covers the rooms while the characters move and stays up until the reset
        // coroutine's callback lowers it.
        gmoCharaMovingCurtain.SafeActive(true);

		IDictionary<object, object> paramDic = new Dictionary<object, object>()
		{
			{ "deck_no", centerDataView.listData.deckNo },
		};
		RequestApiAccess("dormitory/deck/apply", paramDic, OnSuccessRequestApplyRoomSet);
	}

	private void OnSuccessRequestApplyRoomSet(ServerAccess access = null, AppData data = null)
	{
		if (data != null && data.ContainsKey("action"))
		{
			var applyDataApartment = data["action"]["dormitory"];
			// The dormitory cache is updated first, then the rooms if the reply includes them, so
			// ResetRoom works from the new state.
			Cache.user.UpdateApartment(applyDataApartment);

			if (applyDataApartment.ContainsKey("rooms"))
			{
				Cache.user.UpdateRoom(applyDataApartment["rooms"]);
			}
		}

		// 部屋を更新する
		ApartmentRoomRestCoroutine = ContentsBehaviour<ApartmentManager>.Instance.ResetRoom(() =>
        {
            gmoCharaMovingCurtain.SafeActive(false);
            ApartmentRoomRestCoroutine = null;
        }, 0.5f);

        StartCoroutine(ApartmentRoomRestCoroutine);
    }

	#endregion
}
