/*
 * Runs the apartment screen. Room views and their residents are kept in dictionaries keyed by room
 * number, and room-assignment, outing, introduction and glitter requests go through one request
 * wrapper whose responses are written into the user cache. Side stories are chosen by filtering
 * master data through condition checks and then drawing weighted random entries. Initialization is
 * a coroutine that loads the exterior view, fills the room dictionary, applies interiors, builds
 * residents and resets the camera, and initializeState makes later calls wait for it. Each
 * game-time notification respawns glitter, may send residents to the share room, runs the wish
 * lottery and executes residents, then pauses game time until their skits finish, while camera
 * helpers lerp position and orthographic size and push zoomLevel to rooms and residents.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Syrobex;

/// <summary>
/// The static members reach this component through the inherited Instance. AddSkitCommand, RunSkit,
/// the effect helpers and OnScaleButton check it for null first, while DefaultOrthographicSize,
/// PanoramaOrthographicSize, CalcScale and GetRoom read it directly and so need a live instance.
/// </summary>
public class ApartmentManager : ContentsBehaviour<ApartmentManager> {
	/// <summary>
	/// ApiSuccess時のAction
	/// </summary>
	private Action apiSuccessAction;

	/// <summary>
	/// 選択している部屋
	/// </summary>
	private ApartmentRoomView selRoomView;

	/// <summary>
	/// 前回のユーザーデータ
	/// </summary>
	private UserParamData prevUserParamData;

	/// <summary>
	/// Every server request in this class goes through this single wrapper. Each call names an
	/// endpoint, a request dictionary (or null) and the private handler that reads the response.
	/// </summary>
	private ApiAccessRapper apiAccessRaper = new ApiAccessRapper();

	/// <summary>
	/// Backing field for the skit property, which creates the SkitManager on first read; the static
	/// AddSkitCommand, RunSkit and isRunSkit all share that one manager.
	/// </summary>
	private SkitManager _skit;

	/// <summary>
	/// 部屋移動移動に必要な部屋大きさのパーセント
	/// </summary>
	private const float SHARE_ROOM_MOVE_RATE = 10f;

	/// <summary>
	/// 全景パンのカメラサイズ
	/// </summary>
	[SerializeField]
	[DisplayName("全景時のカメラサイズ")]
	private float panoramaOrthographicSize = 4.5f;

	/// <summary>
	/// 部屋のフォーカス時の速度
	/// </summary>
	private const float FORCUS_SPEED = 3f;

	/// <summary>
	/// 倍率で変更するカメラ
	/// </summary>
	UnityEngine.Camera displayCamera;

	/// <summary>
	/// カメラを固定したCanvas
	/// </summary>
	UnityEngine.Canvas displayCanvas;

	/// <summary>
	/// カメラアニメ
	/// </summary>
	UnityEngine.Animation animCamera;

	/// <summary>
	/// エフェクトマネージャー
	/// </summary>
	[SerializeField]
	private Syrobex.ParticleEffectManager effectManager;

	/// <summary>
	/// スプライトエフェクトマネージャー
	/// </summary>
	[SerializeField]
	private Syrobex.SpriteEffectManager spriteManager;

	/// <summary>
	/// 部屋リスト
	/// </summary>
	private Dictionary<int, ApartmentRoomView> dicRoom = new Dictionary<int, ApartmentRoomView>();

	/// <summary>
	/// 部屋に入っているキャラのリスト
	/// </summary>
	private Dictionary<int, Resident> dicResident = new Dictionary<int, Resident>();

	/// <summary>
	/// ドラッグオブジェクト
	/// </summary>
	private GameObject dragObject;
	
	/// <summary>
	/// 共有部屋
	/// </summary>
	private ApartmentShareRoomView shareRoom;

	/// <summary>
	/// 外観のコントロール
	/// </summary>
	private ApartmentView apartmentView;

	/// <summary>
	/// 選択している住人
	/// </summary>
	private Resident selResident;

	/// <summary>
	/// 生成したレンダーテクスチャー
	/// </summary>
	private RenderTexture renderTexture;

	/// <summary>
	/// 背景のスライド操作の許可フラグ
	/// </summary>
	private bool isBackground = false;

	/// <summary>
	/// 初期化状態
	/// </summary>
	private enum INIT_STATE {
		NONE = 0,
		INIT = 1,
		DONE = 2
	}
	/// <summary>
	/// Moves from NONE to INIT when _InitApartment starts and to DONE just before its callback.
	/// InitApartment reads it so that only the first call builds rooms and residents, and every
	/// later call, including one made while building is still under way, waits for DONE instead.
	/// </summary>
	private INIT_STATE initializeState = INIT_STATE.NONE;

	/// <summary>
	/// カメラズーム処理のコルーチン
	/// </summary>
	private Coroutine smoothZoomCameraCoroutne = null;

	/// <summary>
	/// カメラズーム段階
	/// </summary>
	public AppDefine.ZoomLevel zoomLevel = AppDefine.ZoomLevel.Level1;

	/// <summary>
	/// Invoked by Scaling, which the static OnScaleButton calls; with no subscriber nothing
	/// happens.
	/// </summary>
	public Action scalingEvent;

	/// <summary>
	/// アパートデータ
	/// </summary>
	private Dictionary<int, Dictionary<int, MstSideStoryDormitoryData>> dicCharaSideStory = new Dictionary<int, Dictionary<int, MstSideStoryDormitoryData>>();

	/// <summary>
	/// 全景パンのカメラの位置
	/// </summary>
	[HideInInspector]
	public bool reversal = true;

	/// <summary>
	/// スキットが実行後、処理を待つコルーチン
	/// </summary>
	private Coroutine waitSkitCoroutine = null;

	/// <summary>
	/// ブラックスクリーン
	/// </summary>
	private GameObject gmoBlackScreen;
	/// <summary>
	/// Child named "Mask" under the black screen, looked up in SetBlackScreen; the
	/// SetBlackScreenSize overloads only resize it when it was found.
	/// </summary>
	private RectTransform maskRectTransform;
	/// <summary>
	/// The mask's sizeDelta as first found, used by SetBlackScreenSize() as the base that is scaled
	/// by screen shape and camera size.
	/// </summary>
	private Vector2 maskDefaultSize;

	/// <summary>
	/// カメラのデフォルト座標
	/// </summary>
	private Vector3 defaultCameraPosition = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// カメラのデフォルトズームサイズ
	/// </summary>
	private float defaultOrthographicSize = 2f;

	/// <summary>
	/// 1フレーム前のカメラ座標
	/// </summary>
	private Vector3 preCameraPosition = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// Scene cached by Create and cleared by DestroyManager, so Create loads the prefab only while
	/// this is null.
	/// </summary>
	private static ApartmentScene apartmentScene = null;

	// ==========================================================================================
	// ==========================================================================================
	// ==========================================================================================

	/// <summary>
	/// 部屋割の変更をリクエスト
	/// </summary>
	/// <param name="roomNo">Room no.</param>
	/// <param name="charaId">Chara identifier.</param>
	/// <param name="success">Success.</param>
	public void RequestUpdateRoomAssign(int roomNo, int charaId, Action success = null) {
		// The server receives one room number and one character id; the same two keys also serve
		// TutorialRequestUpdateRoomAssign.
		var request = new Dictionary<object, object>() {
			{"room_no", roomNo},
			{"chara_id", charaId},
		};
		// The success callback lives in one shared field, so a second request sent before the
		// first answers replaces the first callback, and only the later one runs.
		this.apiSuccessAction = success;
		this.apiAccessRaper.RequestApiAccess("dormitory/room/enterLeaveRoom", request, new Action<ServerAccess, AppData>(ResponseSuccessUpdateRoomAssign), true);
	}
	/// <summary>
	/// Sends the same room and character fields as RequestUpdateRoomAssign with a step number
	/// added, to the tutorial endpoint, and reuses the same response handler.
	/// </summary>
	public void TutorialRequestUpdateRoomAssign(int roomNo, int charaId, Action success = null) {
		var request = new Dictionary<object, object>() {
			{"room_no", roomNo},
			{"chara_id", charaId},
            {"step_no", 62},
		};
		this.apiSuccessAction = success;
		this.apiAccessRaper.RequestApiAccess("tutorial/step/done", request, new Action<ServerAccess, AppData>(ResponseSuccessUpdateRoomAssign), true);
	}
	/// <summary>
	/// Handles the single, tutorial, multi and bulk assignment requests. Each response section is
	/// applied only when its key exists, and the stored success action runs even when data is null,
	/// so callers see completion whether or not anything was written to the cache.
	/// </summary>
	private void ResponseSuccessUpdateRoomAssign(ServerAccess access = null, AppData data = null) {
		if (data != null) {
			//アクションのレスポンス
			if (data.ContainsKey("action")) {
				AppData appDataAction = data["action"];
				//部屋数のデータ
				if (appDataAction.ContainsKey("dormitory")) {
					AppData appDataDormitory = appDataAction["dormitory"];
					Cache.user.UpdateUserData(appDataDormitory);
				}
				
				//新衣装解放キャラ
				if (appDataAction.ContainsKey("new_costume_chara_ids")) {
					Cache.user.UpdateNewCosCharaIds(appDataAction["new_costume_chara_ids"]);
				}

				//スキット開始できる状態になったイベント
				if (appDataAction.ContainsKey("released_side_story_ids")) {
					// Newly released side stories are merged into dicCharaSideStory through the
					// static Instance; AddOpenSideStory turns the id list into master records.
					ContentsBehaviour<ApartmentManager>.Instance.AddOpenSideStory(appDataAction["released_side_story_ids"]);
				}
			}
		}
		if (null != this.apiSuccessAction) {
			this.apiSuccessAction();
		}
	}

	/// <summary>
	/// まとめて部屋割の変更をリクエスト
	/// </summary>
	/// <param name="success">Success.</param>
	public void RequestUpdateMultiRoomAssign(Action success = null) {
		// Unlike RequestUpdateBulkEnter, the room list here is read from the room views currently
		// shown, not from the cached user rooms.
		var request = this.ConvertRoomDataToRequestData();
		this.apiSuccessAction = success;
		this.apiAccessRaper.RequestApiAccess("dormitory/room/enterLeaveRoomMulti", request, new Action<ServerAccess, AppData>(ResponseSuccessUpdateRoomAssign), true);
	}

	// 一括入居、部屋割り
	public void RequestUpdateBulkEnter(Action success = null) {
		// Builds one entry per cached room, carrying interior item and introduction flag as well
		// as the character, so LoadArrangement can push a whole saved layout at once.
		var request = new Dictionary<object, object>();
		var userApartmentRoomDataCount = Cache.user.apartmentRoom.Count;
		// The array is sized to the cache count, so the counter i below fills every slot exactly
		// once in the dictionary's enumeration order.
		var array = new Dictionary<object, object>[userApartmentRoomDataCount];

		var i = 0;
		foreach (var elem in Cache.user.apartmentRoom) {
			array[i] = new Dictionary<object, object>() {
				{"room_no", elem.Value.roomNo},
				{"chara_id", elem.Value.charaId},
				{"interior_item_id", elem.Value.interiorItemId},
				{"is_introduction", elem.Value.isIntroduction}
			};
			i++;
		}

		request.Add("rooms", array);

		this.apiSuccessAction = success;
		this.apiAccessRaper.RequestApiAccess("dormitory/room/bulkEnter", request, new Action<ServerAccess, AppData>(ResponseSuccessUpdateRoomAssign), true);
	}	

	/// <summary>
	/// 短縮外出してAPを使う外出を開始
	/// </summary>
	/// <param name="useAp">Use ap.</param>
	/// <param name="success">Success.</param>
	public void RequestShortTimeOuting(int useAp, Action success = null) {
		var request = new Dictionary<object, object>() {
			{"spend_ap_num", useAp},
		};
		this.apiSuccessAction = success;
		// A UserParamData is made from the current user params before the request goes out; the
		// handler of this request does not read it, while the complete-outing handler passes the
		// one it stores to the result panel.
		this.prevUserParamData = new UserParamData(Cache.user.param.appData);
		this.apiAccessRaper.RequestApiAccess("outing/shortening", request, new Action<ServerAccess, AppData>(ResponseSuccessShortTimeOuting), true);
	}
	private void ResponseSuccessShortTimeOuting(ServerAccess access = null, AppData data = null) {
		if (data != null) {
			//アクションのレスポンス
			if (data.ContainsKey("action")) {
				AppData appDataAction = data["action"];
				//外出のデータ
				if (appDataAction.ContainsKey("outing_data")) {
					Cache.user.Update_outing_data(appDataAction["outing_data"]);
				}
			}
		}
		if (null != this.apiSuccessAction) {
			this.apiSuccessAction();
		}
	}

	/// <summary>
	/// 終了した外出の報酬を受取
	/// </summary>
	/// <param name="success">Success.</param>
	public void RequestCompleteOuting(Action success = null) {
		this.apiSuccessAction = success;
		this.prevUserParamData = new UserParamData(Cache.user.param.appData);
		// No body is sent; the server knows which outing has ended.
		this.apiAccessRaper.RequestApiAccess("outing/result", null, new Action<ServerAccess, AppData>(ResponseSuccessCompleteOuting), true);
	}
	private void ResponseSuccessCompleteOuting(ServerAccess access = null, AppData data = null) {
		GetItemListApiData getItemData = null;
		List<GetItemListApiData> rankupItemList = new List<GetItemListApiData>();

		// The outing's characters are read before Update_outing_data runs on the response below,
		// so the result panel gets the characters of the outing that just ended.
		UserOutingData userOutingData = Cache.user.GetUserOutingData();
		int charaId1 = userOutingData.charaId1;
		int charaId2 = userOutingData.charaId2;

		bool isMainStory = false;
		if (data != null) {
			//アクションのレスポンス
			if (data.ContainsKey("action")) {
				AppData appDataAction = data["action"];

				//外出のデータ
				if (appDataAction.ContainsKey("outing_data")) {
					Cache.user.Update_outing_data(appDataAction["outing_data"]);
				}

				//ユーザーデータ更新
				if (appDataAction.ContainsKey("glitter_data")) {
					Cache.user.UpdateUserData(appDataAction["glitter_data"]);
				}

				//獲得アイテムのデータ
				if (appDataAction.ContainsKey("get_items")) {
					// Only a response carrying get_items creates getItemData; without it the
					// result page further down is not opened.
					getItemData = new GetItemListApiData(appDataAction["get_items"]);
				}

				//リワードレスポンス
				if (appDataAction.ContainsKey("reward")) {
					AppData reward = appDataAction["reward"];

					//ランクアップアイテムのデータ
					if (reward.ContainsKey("dormitory_rank_up")) {
						// Each entry of the rank-up array becomes one GetItemListApiData, built
						// with the list being filled passed in as well.
						AppData dataRewardRankupItem = reward["dormitory_rank_up"];
						//すれ違い増加アイテムリストアップデート
						foreach (AppData merdData in dataRewardRankupItem.getArray) {
							rankupItemList.Add(new GetItemListApiData(merdData, rankupItemList));
						}
					}
				}
				//メインストーリーキャラ情報
				if (appDataAction.ContainsKey("get_main_story_ids")) {
					// Only the presence of this key matters; its value is never read, and it just
					// sets the flag handed to the result panel.
					isMainStory = true;
				}
			}
		}
		// The caller's success action runs before the result page is queued.
		if (null != this.apiSuccessAction) {
			this.apiSuccessAction();
		}

		//アイテム獲得があれば結果を表示
		if (null != getItemData && 0 < getItemData.items.Count) {
			int mapSpotId = userOutingData.mapSpotId;
			Syrobex.PageManager.AddOpen("OUTING_RESULT", true, new object[] { new ApartmentOutingResultPanelController.ReciveData(mapSpotId, charaId1, charaId2, getItemData, rankupItemList, this.prevUserParamData, isMainStory)});
		}
	}

	/// <summary>
	/// 親密度更新
	/// </summary>
	/// <param name="charaId">Chara identifier.</param>
	/// <param name="success">Success.</param>
	public void RequestUpdateIntimacy(int roomNo, int charaId, Action success = null) {

	}

	/// <summary>
	/// 紹介状態を変更をリクエスト
	/// </summary>
	/// <param name="roomNo">Room no.</param>
	/// <param name="success">Success.</param>
	public void RequestUpdateIntroduce(int roomNo, Action success = null) {
		var request = new Dictionary<object, object>() {
			{"room_nos", new int[]{roomNo}},
		};
		this.apiSuccessAction = success;
		this.apiAccessRaper.RequestApiAccess("dormitory/room/introduce", request, new Action<ServerAccess, AppData>(ResponseSuccessUpdateIntroduce), true);
	}
	private void ResponseSuccessUpdateIntroduce(ServerAccess access = null, AppData data = null) {
		if (data != null) {
			//アクションのレスポンス
			if (data.ContainsKey("action")) {
				AppData appDataAction = data["action"];
				//部屋数のデータ
				if (appDataAction.ContainsKey("dormitory")) {
					AppData appDataDormitory = appDataAction["dormitory"];
					Cache.user.UpdateUserData(appDataDormitory);
				}
			}
		}
		if (null != this.apiSuccessAction) {
			this.apiSuccessAction();
		}
	}

	/// <summary>
	/// グリッタ更新リクエスト
	/// </summary>
	/// <param name="room_no">Room no.</param>
	/// <param name="glitter_no">Glitter no.</param>
	/// <param name="room">Room.</param>
	public void RequestUpdateGlitter(int room_no, int glitter_no, ApartmentRoomView room) {
		var request = new Dictionary<object, object>() {
			{"room_no", room_no},
			{"glitter_nos", new int[]{glitter_no}}
		};

		// The room is kept so the handler can play its recovery animation. Input is toggled with
		// false here, and the handler calls LockInput(true) on its early exit, on the no-item path
		// and when the glitter modal reports back.
		this.selRoomView = room;
		AppManager.LockInput(false);
		this.apiAccessRaper.RequestApiAccess("glitter/collect", request, new Action<ServerAccess, AppData>(ResponseSuccessUpdateGlitter), true);
	}
	private void ResponseSuccessUpdateGlitter(ServerAccess access = null, AppData data = null) {
		// Without an action section the cache is left untouched and input is restored at once.
		if (data == null || ! data.ContainsKey("action")) {
			AppManager.LockInput(true);
			return ;
		}
		AppData appDataAction = data["action"];
		if (appDataAction.ContainsKey("glitter_data")) {
			Cache.user.Update_glitter(appDataAction["glitter_data"]);
		}

		GetItemListApiData getItemData = null;
		//獲得アイテムのデータ
		if (appDataAction.ContainsKey("get_items")) {
			getItemData = new GetItemListApiData(appDataAction["get_items"]);
		}

		// Without a stored room or any item data the report is skipped and input is restored
		// directly.
		if (null != this.selRoomView && null != getItemData) {
			// The report waits for RecoveryGlitter's callback; only then is the item count checked
			// and the modal opened.
			this.selRoomView.RecoveryGlitter(() => {
				//アイテム獲得が正常であれば、モーダルで報告
				if (0 < getItemData.items.Count) {
					var option = new DisplayOption("Prefabs/Modal/Apartment/GetGlitterModal");
					ModalMonoManager.Open(option, true, delegate(ModalController modal) {
						GetGlitterModalController get = modal as GetGlitterModalController;
						if (null != get) {
							// Only the first got item is shown in the modal even if several came
							// back.
							var item = getItemData.items[0];
							get.SetData(Cache.mst.GetItemData(item.itemId), delegate() {
								AppManager.LockInput(true);
							});
						}
					});
				} else {
					AppManager.LockInput(true);
				}
			});
		} else {
			AppManager.LockInput(true);
		}
	}

	public SkitManager skit {
		get {
			if (_skit == null) {
				_skit = new SkitManager();
			}
			return _skit;
		}
	}

	// ==========================================================================================
	// ==========================================================================================
	// ==========================================================================================

	// Side Story ******************************************
	public Dictionary<int, MstSideStoryDormitoryData> GetCharaSideStory(int charaId) {
		// Returns the live inner dictionary, keyed by side story id, so a caller that changes it
		// changes the manager's data; a character with no opened stories yields null.
		if (this.dicCharaSideStory.ContainsKey(charaId)) {
			return this.dicCharaSideStory[charaId];
		}
		return null;
	}

	/// <summary>
	/// An item counts as a share-room summon when its effect type is GlitterCall; stories fired by
	/// such items are left out of GetCharaCostumeSideStory.
	/// </summary>
	private bool IsSummonShareRoomItem(int itemId) {
		MstItemEffectData ret = Cache.mst.GetItemEffectData(Cache.mst.GetItemData(itemId));
		if ((ret != null) && (ret.effectType == AppDefine.ItemEffect.GlitterCall)) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// 過去に見たことがある部屋内限定衣装スキットIDを取得
	/// </summary>
	/// <returns>The character costume side story.</returns>
	/// <param name="room">Room.</param>
	/// <param name="resident">Resident.</param>
	public HashSet<int> GetCharaCostumeSideStory(ApartmentRoomView room, Resident resident) {
		// The set holds useItemId values of qualifying stories. A null room gives an empty set,
		// and a null resident is looked up as character id 0.
		HashSet<int> retSideStoryIds = new HashSet<int>();
		if (null == room) {
			return retSideStoryIds;
		}
		
		var charaId = ((resident != null) ? resident.charaId : 0);

		if (this.dicCharaSideStory.ContainsKey(charaId)) {

			retSideStoryIds = new HashSet<int>();
			foreach (var time in this.dicCharaSideStory[charaId]) {
				var story = time.Value;
                if (! IsSummonShareRoomItem(story.useItemId)) {
                    // The story's own useItemId is passed as the item id, so the item-match step
                    // of CheckCommonConditions passes by construction (id 7 must equal 7, id 0
                    // selects stories using no item), leaving costume, state and room rules to
                    // decide.
                    if (this.CheckConditions(story, room, resident, story.useItemId, false)) {
                        retSideStoryIds.Add( story.useItemId );
                    }
                }
			}
		}

		// Visitors' stories are checked with isVisitor true, so they qualify only when the room's
		// own resident is in the story's partner group.
		if (room.isVisitor) {
			for (int i = 0; i < room.visitorList.Count; i++) {
				var visitor = room.visitorList[i];
				charaId = visitor.charaId;
				
				if (this.dicCharaSideStory.ContainsKey(charaId)) {
					foreach (var time in this.dicCharaSideStory[charaId]) {
						var story = time.Value;
                        if (! IsSummonShareRoomItem(story.useItemId)) {
                        	if (this.CheckConditions(story, room, visitor, story.useItemId, true)) {
                        		retSideStoryIds.Add( story.useItemId );
                        	}
                        }
					}
				}
			}

		}

		return retSideStoryIds;
	}

	/// <summary>
	/// Each element of the server array is cast to an int story id before the master lookup in
	/// MakeOpenSideStory(int[]).
	/// </summary>
	public void AddOpenSideStory(AppData data) {
		List<int> list = new List<int>();
		foreach (AppData d in data) {
			list.Add((int)d);
		}
		this.MakeOpenSideStory(list.ToArray());
	}

	/// <summary>
	/// Merges stories into the two-level map, first by character and then by side story id. A story
	/// already present is replaced, so the newest record wins; null entries and a null array are
	/// ignored.
	/// </summary>
	public void MakeOpenSideStory(MstSideStoryDormitoryData[] array) {
		if (array != null) {
			for (int i = 0, max = array.Length; i < max; i++) {
				MstSideStoryDormitoryData data = array[i];
				if (data != null) {
					Dictionary<int, MstSideStoryDormitoryData> dicTimeSideStory = null;
					if (this.dicCharaSideStory.ContainsKey(data.charaId)) {
						dicTimeSideStory = this.dicCharaSideStory[data.charaId];
					} else {
						dicTimeSideStory = new Dictionary<int, MstSideStoryDormitoryData>();
					}

					if (dicTimeSideStory.ContainsKey(data.sideStoryId)) {
						//データを最新に
						dicTimeSideStory[data.sideStoryId] = data;
					} else {
						dicTimeSideStory.Add(data.sideStoryId, data);
					}

					// Writing the inner dictionary back is what stores a newly created one; for an
					// existing one it rewrites the same reference.
					this.dicCharaSideStory[data.charaId] = dicTimeSideStory;
				}
			}
		}
	}

	/// <summary>
	/// Same merge as the record overload, but each id is first resolved through master data, and
	/// ids with no master record are skipped.
	/// </summary>
	public void MakeOpenSideStory(int[] array) {
		if (array != null) {
			for (int i = 0, max = array.Length; i < max; i++) {
				MstSideStoryDormitoryData data = Cache.mst.GetSideStoryDormitory(array[i]);
				if (data != null) {
					Dictionary<int, MstSideStoryDormitoryData> dicTimeSideStory = null;
					if (this.dicCharaSideStory.ContainsKey(data.charaId)) {
						dicTimeSideStory = this.dicCharaSideStory[data.charaId];
					} else {
						dicTimeSideStory = new Dictionary<int, MstSideStoryDormitoryData>();
					}

					if (dicTimeSideStory.ContainsKey(data.sideStoryId)) {
						//データを最新に
						dicTimeSideStory[data.sideStoryId] = data;
					} else {
						dicTimeSideStory.Add(data.sideStoryId, data);
					}

					this.dicCharaSideStory[data.charaId] = dicTimeSideStory;
				}
			}
		}
	}

	/// <summary>
	/// Removes one story and reports whether it was there; the character's inner dictionary stays
	/// in place even when it becomes empty.
	/// </summary>
	public bool RemoveSideStory(int charaId, int sideStoryId) {
		if (this.dicCharaSideStory.ContainsKey(charaId)) {
			var list = this.dicCharaSideStory[charaId];
			if (list.ContainsKey(sideStoryId)) {
				list.Remove(sideStoryId);

				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// リストに対象がいるか
	/// </summary>
	/// <returns>The exist partnet list.</returns>
	/// <param name="list">List.</param>
	/// <param name="charaId">Chara identifier.</param>
	private bool IsExistPartnetList(List<MstSideStoryPartnerGroupData> list, int charaId) {
		foreach (var visitor in list) {
			if (visitor.charaId == charaId) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 部屋にキャラが滞在しているかチェック
	/// </summary>
	/// <returns><c>true</c>, if connection existed in the room, <c>false</c> otherwise.</returns>
	/// <param name="list">List.</param>
	/// <param name="room">Room.</param>
	private bool IsExistRoomVisiters(List<MstSideStoryPartnerGroupData> list, ApartmentRoomView room) {
		// Gathers the distinct partner character ids and lets the room decide, through
		// CheckVisitor, whether its visitors match them; a null room never matches.
		if (null == room) {
			return false;
		}

		HashSet<int> visitorCharaIdList = new HashSet<int>();
		foreach (var visitor in list) {
			if (! visitorCharaIdList.Contains(visitor.charaId)) {
				visitorCharaIdList.Add(visitor.charaId) ;
			}
		}
		
		return room.CheckVisitor(visitorCharaIdList);
	}

	/// <summary>
	/// メイン及び部屋訪問のキャラ共通条件
	/// </summary>
	/// <returns><c>true</c>, if C check common conditions was ied, <c>false</c> otherwise.</returns>
	/// <param name="story">Story.</param>
	/// <param name="resident">Resident.</param>
	/// <param name="itemId">Item identifier.</param>
	private bool CheckCommonConditions(MstSideStoryDormitoryData story, Resident resident, int itemId) {
		// Checks run in order and stop at the first failure: a valid story id, the isWithin flag,
		// a costume match when one is named, the state or sleep check, and finally the item match.
		if (story.sideStoryId <= 0) {
			return false;
		}

		//不在中は強制的に除外する
		if (! story.isWithin) {
			return false;
		}

		//衣装IDが指定されているタイプは共通して指定ID以外は除外する
		if (story.costumeId > 0) {
			// A story naming a costume id greater than 0 needs the resident to wear exactly that
			// costume; costume id 0 or less accepts any costume.
			if (story.costumeId != resident.costumeId) {
				return false;
			}
		}

		//モーションが「睡眠」以外ならモーションチェックする。
		if (story.isState) {
			if (!resident.CheckState(story.motion_id)) {
				return false;
			}
		} else {
            
            //睡眠ならモーションをチェック
            if (resident.CheckState("Sleep")) {
				return false;
			}
		}

		//アイテムによって発火されるスキットのチェック

		//アイテムIDが指定されている時は必ずアイテムIDが一致しているものだけ
		if (itemId > 0) {
			if (story.useItemId != itemId) {
				return false;
			}
		} else {
		//低確率で抽選された時はitemIdが0のものだけ
			if (story.useItemId > 0) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// レアすれ違いかチェックして条件を満たしているかチェック
	/// </summary>
	/// <returns><c>true</c>, if conditions was checked, <c>false</c> otherwise.</returns>
	/// <param name="story">Story.</param>
	/// <param name="room">Room.</param>
	/// <param name="resident">Resident.</param>
	/// <param name="itemId">Item identifier.</param>
	private bool CheckConditions(MstSideStoryDormitoryData story, ApartmentRoomView room, Resident resident,  int itemId, bool isVisitor) {

		// On top of the common checks, the partner rules depend on who is asking. A visitor's
		// story needs a partner group that contains the room's current resident. A main resident's
		// story needs a partner group containing the room's visitors when visitors are present,
		// and no partner group at all when the room has none.
		if (! this.CheckCommonConditions(story, resident, itemId)) {
			return false;
		}
		
		// The partner list is fetched before the branch even though the no-visitor main path never
		// reads it.
		List<MstSideStoryPartnerGroupData> visitorlist = Cache.mst.GetSideStoryPartnerList(story.partnerGroupId, story.charaId);
		if (isVisitor) {
			//訪問者
			//パートナーIDが指定されているか
			if (story.partnerGroupId <= 0) {
				return false;
			}
			//指定されているキャラかチェック
			if (! IsExistPartnetList(visitorlist, ((room.CurrentResident != null) ? room.CurrentResident.charaId : 0) )) {
				return false;
			}
		} else {
			//メイン
			//滞在者がいる時はメインキャラのパートナーリストかチェック
			if(room.isVisitor) {
				//パートナーIDが指定されているか
				if (story.partnerGroupId <= 0) {
					return false;
				}

				//滞在してるキャラがパートナーID内に含まれるかチェック
				if (! IsExistRoomVisiters(visitorlist, room)) {
					return false;
				}
			} else {
				//居なければ滞在者を選んだスキットのみ除外する
				if (story.partnerGroupId > 0) {
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// 部屋訪問のレアすれ違い抽選
	/// </summary>
	/// <returns>The lottery side story.</returns>
	/// <param name="room">Room.</param>
	/// <param name="itemId">Item identifier.</param>
	public MstSideStoryDormitoryData LotterySideStory(ApartmentRoomView room, int itemId = 0) {
		// A room with no current resident draws nothing; otherwise stories of the resident and of
		// every visitor are pooled into one weighted draw, so at most one story comes back for the
		// whole room.
		Resident resident = room.CurrentResident;
		if (null == resident) {
			return null;
		}

		var charaId = resident.charaId;
		List<MstSideStoryDormitoryData> list = new List<MstSideStoryDormitoryData>();
		int totalRate = 0;

		// Each qualifying story adds its rate to totalRate and joins the candidate list in the
		// same order, so the bands walked below line up with that list.
		if (this.dicCharaSideStory.ContainsKey(charaId)) {
			var sideStories = this.dicCharaSideStory[charaId];
			foreach (var time in sideStories) {
				var story = time.Value;
				if (this.CheckConditions(story, room, resident, itemId, false)) {
					totalRate += story.rate;
					list.Add(story);
				}
			}
		}

		if (room.isVisitor) {
			for (int i = 0; i < room.visitorList.Count; i++) {
				var visitor = room.visitorList[i];
				charaId = visitor.charaId;

				if (this.dicCharaSideStory.ContainsKey(charaId)) {
					var sideStories = this.dicCharaSideStory[charaId];
					foreach (var time in sideStories) {
						var story = time.Value;
						if (this.CheckConditions(story, room, visitor, itemId, true)) {
							totalRate += story.rate;
							list.Add(story);
						}
					}
				}
			}
		}

		MstSideStoryDormitoryData ret = null;

		// Weighted pick. The roll falls in [0, totalRate). For example, stories with rates 30 and
		// 70 give totalRate 100, and a roll of 45 passes the first band [0, 30) and lands in the
		// second band [30, 100). With no candidate stories, totalRate is 0, the loop never runs
		// and null is returned.
		var rate = UnityEngine.Random.Range(0, totalRate);
		var count = 0;
		for (int i = 0, max = list.Count; i < max; i++) {
			if(rate >= count && rate < count + list[i].rate) {
				AppDebug.Log(string.Format("SideStory id:{0} chara:{1}", list[i].sideStoryId, charaId), "Develop");
				ret = list[i];
				break;
			}
			count += list[i].rate;
		}
		
		return ret;
	}


	/// <summary>
	/// 一般の訪問者でレアすれ違い抽選
	/// イタズラとか
	/// </summary>
	/// <returns>The lottery general visito side story.</returns>
	/// <param name="room">Room.</param>
	/// <param name="itemId">Item identifier.</param>
	public List<MstSideStoryDormitoryData> LotteryGeneralVisitoSideStory(ApartmentRoomView room, int itemId = 0) {
		// Draws one story per character rather than one per room. Only stories with no partner
		// group take part, and only the common conditions are checked, so room membership plays no
		// part.
		Resident resident = room.CurrentResident;
		if (null == resident) {
			return null;
		}

		var charaId = resident.charaId;
		Dictionary<int, LotteryGeneralVisitorData> sideStories = new Dictionary<int, LotteryGeneralVisitorData>();

		if (this.dicCharaSideStory.ContainsKey(charaId)) {
			var list = this.dicCharaSideStory[charaId];
			foreach (var time in list) {
				var story = time.Value;
				if ((story.partnerGroupId <= 0) && (this.CheckCommonConditions(story, resident, itemId))) {
					// Stories are grouped by character id; if a visitor shares the resident's id,
					// both sets fall into one group and one draw.
					if (! sideStories.ContainsKey(charaId)) {
						sideStories.Add(charaId, new LotteryGeneralVisitorData());
					}
					sideStories[charaId].AddData(story);
				}
			}
		}

		if (room.isVisitor) {
			for (int i = 0, max = room.visitorList.Count; i < max; i++) {
				var visitor = room.visitorList[i];
				charaId = visitor.charaId;

				if (this.dicCharaSideStory.ContainsKey(charaId)) {
					var list = this.dicCharaSideStory[charaId];
					foreach (var time in list) { 
						var story = time.Value;
						if ((story.partnerGroupId <= 0) && (this.CheckCommonConditions(story, visitor, itemId))) { 
							if (! sideStories.ContainsKey(charaId)) {
								sideStories.Add(charaId, new LotteryGeneralVisitorData());
							}
							sideStories[charaId].AddData(story);
						}
					}
				}
			}
		}

		var ret = new List<MstSideStoryDormitoryData>();

		// One weighted draw per group. For example, a resident with rates 20 and 80 and a visitor
		// with one story of rate 50 give two draws, and the visitor's story is always picked when
		// its rate is above zero.
		foreach (var elem in sideStories.Values) {
			MstSideStoryDormitoryData story = null;
			var rate = UnityEngine.Random.Range(0, elem.totalRate);
			var count = 0;
			for (int i = 0, max = elem.sideStories.Count; i < max; i++) {
				if(rate >= count && rate < count + elem.sideStories[i].rate) {
					AppDebug.Log(string.Format("SideStory id:{0} chara:{1}", elem.sideStories[i].sideStoryId, charaId), "Develop");
					story = elem.sideStories[i];
					break;
				}
				count += elem.sideStories[i].rate;
			}
			// With every rate zero nothing is drawn, and the character adds no story.
			if (null != story) {
				ret.Add(story);
			}
		}
		
		return ret;
	}

	/// <summary>
	/// Accumulates one character's candidate stories together with the sum of their rates, so each
	/// group can be drawn from without summing again.
	/// </summary>
	private class LotteryGeneralVisitorData {
		public int totalRate;
		public List<MstSideStoryDormitoryData> sideStories = new List<MstSideStoryDormitoryData>();

		public void AddData(MstSideStoryDormitoryData story) {
			this.sideStories.Add(story);
			this.totalRate += story.rate;
		}
	}

	/// <summary>
	/// 条件チェック
	/// </summary>
	/// <returns><c>true</c>, if side story condition was checked, <c>false</c> otherwise.</returns>
	/// <param name="target">Target.</param>
	/// <param name="data">Data.</param>
	private bool CheckSideStoryCondition(int target, MstSideStoryConditionData data) {
		// Dispatches on the condition type and passes both condition values to the matching
		// helper; a type with no helper call here yields false.
		var ret = false;

		switch((AppDefine.SideStory.ConditionType)data.conditionType){
		case AppDefine.SideStory.ConditionType.ConnectionChara:
			ret = this.ConnectionChara(target, data.conditionValue1, data.conditionValue2);
			break;
		case AppDefine.SideStory.ConditionType.Intimacy:
			ret = this.IntimacyChara(target, data.conditionValue1, data.conditionValue2);
			break;
		case AppDefine.SideStory.ConditionType.Friendship:
			ret = this.FriendshipChara(target, data.conditionValue1, data.conditionValue2);
			break;
		case AppDefine.SideStory.ConditionType.FriendshipMin:
			break;
		case AppDefine.SideStory.ConditionType.RoomPosition:
			ret = this.ConnectionRoom(target, data.conditionValue1, data.conditionValue2);
			break;
		}
		return ret;
	}

	/// <summary>
	/// キャラと滞在しているかどうか
	/// </summary>
	/// <returns><c>true</c>, if chara was connectioned, <c>false</c> otherwise.</returns>
	/// <param name="target">Target.</param>
	/// <param name="charaId">Chara identifier.</param>
	private bool ConnectionChara(int target, int charaId, int costumeId) {
		// The character must currently be shown in a room; a non-zero costume id also requires the
		// cached user character to wear that costume, and costume id 0 accepts any.
		var ret = false;
		
		if (this.IsCharaInRoom(charaId)) {
			if (costumeId != 0) {
				UserCharaData data = Cache.user.GetUserChara(charaId);
				if (data != null) {
					if (data.costumeId == costumeId) {
						ret = true;
					}
				}
			} else {
				ret = true;
			}
		}
		
		return ret;
	}

	/// <summary>
	/// 親密度
	/// </summary>
	/// <returns><c>true</c>, if chara was intimacyed, <c>false</c> otherwise.</returns>
	private bool IntimacyChara(int target, int value, int none) {
		// Passes when the target's intimacy reaches the threshold, for example threshold 50
		// against intimacy 60; a target missing from the cache fails.
		var user = Cache.user.GetUserChara(target);
		return (user != null ? (value <= user.intimacy) : false);
	}
	
	/// <summary>
	/// 指定しているキャラの好感度
	/// </summary>
	/// <returns><c>true</c>, if chara was friendshipped, <c>false</c> otherwise.</returns>
	/// <param name="target">Target.</param>
	/// <param name="charaId">Chara identifier.</param>
	private bool FriendshipChara(int target, int charaId, int value) {
		// The friendship record is looked up from the target toward charaId, and it counts only if
		// its partner id really is charaId and its points reach the value.
		var user = Cache.user.GetUserCharaFriendshipData(target, charaId); //仕様変更により自分から見る好感度がかわった

		if (user != null) {
			if (user.partnerCharaId == charaId) {
				return (user.friendshipPoint >= value);
			}
		}
		return false;
	}

	/// <summary>
	/// 指定部屋と繋がっているかどうか
	/// </summary>
	/// <returns><c>true</c>, if room was connectioned, <c>false</c> otherwise.</returns>
	/// <param name="charaId">Chara identifier.</param>
	/// <param name="value">Value.</param>
	private bool ConnectionRoom(int target, int value, int none) {
		// The value is a bit mask of neighbour directions read from the target's living room
		// number: bit 0 checks the room 100 higher, bit 1 the room 100 lower, bit 2 the room 1
		// lower and bit 3 the room 1 higher, each only inside its bounds. For room 203 with value
		// 5, bits 0 and 2 check rooms 303 and 202, and the result is true if either neighbour's
		// isInRoom is set.
		var user = Cache.user.GetUserChara(target);
		if (user == null) {
			return false;
		}
		var roomNo = user.livingRoomNo;
		bool[] flag = new bool[]{false, false, false, false};
		for (int i = 0; i < 4; i++) {
			var check = false;
			if ((value & (1 << i)) != 0) {
				switch (i) {
				case 0:
					if (roomNo / 100 < 4) {
						if (this.dicRoom.ContainsKey(roomNo + 100)) {
							check = this.dicRoom[roomNo + 100].isInRoom;
						}
					}
					break;
				case 1:
					if (roomNo / 100 > 1) {
						if (this.dicRoom.ContainsKey(roomNo - 100)) {
							check = this.dicRoom[roomNo - 100].isInRoom;
						}
					}
					break;
				case 2:
					if (roomNo % 100 > 1) {
						if (this.dicRoom.ContainsKey(roomNo - 1)) {
							check = this.dicRoom[roomNo - 1].isInRoom;
						}
					}
					break;
				case 3:
					if (roomNo % 100 < 6) {
						if (this.dicRoom.ContainsKey(roomNo + 1)) {
							check = this.dicRoom[roomNo + 1].isInRoom;
						}
					}
					break;
				}
			}
			flag[i] = check;
		}
		return (flag[0] | flag[1] | flag[2] | flag[3]);
	}

	public static void AddSkitCommand(ISkitCommand command) {
		if (null != Instance) {
			Instance.skit.AddCommand(command);
		}
	}
	public static void RunSkit(Action cb = null) {
		if (null != Instance) {
			// isRun is set before the coroutine starts, so isRunSkit reads true from the same
			// frame on.
			Instance.skit.isRun = true;
			Instance.StartCoroutine(Instance.skit.Run(cb));
		}
	}
	public static bool isRunSkit {
		get {
			return (null != Instance) ? Instance.skit.isRun : false;
		}
	}

	/// <summary>
	/// 通常表示時の折りかえし点のカメラのサイズ
	/// </summary>
	/// <value>The default orthographic size.</value>
	public static float DefaultOrthographicSize {
		// The width-to-height ratio is capped at 16:9 before scaling, so wider screens zoom like
		// 16:9. With a base ratio of 16/9, a 4:3 screen and a default size of 2, distanceRatio is
		// about 1.33 and the size about 2.67; the default size is replaced by the camera's own
		// size in Init.
		get {
			var mgr = AppMgrs.screen;
			
			var screenRatio = mgr.currentSize.x / mgr.currentSize.y;
			const float maxRatio = 16f/9f;
			if (screenRatio >= maxRatio) {
				screenRatio = maxRatio;
			}
			
			var distanceRatio = mgr.baseRatio / screenRatio;
			var size = ContentsBehaviour<ApartmentManager>.Instance.defaultOrthographicSize * distanceRatio;
			
			return size;
		}
	}

	/// <summary>
	/// The size is scaled by the same ratio without the 16:9 cap and then clamped between 4 and the
	/// serialized panorama size. With panorama 4.5 and distanceRatio 0.8, 3.6 is raised to 4; with
	/// 1.2, 5.4 is cut to 4.5.
	/// </summary>
	public static float PanoramaOrthographicSize {
		get {
			var mgr = AppMgrs.screen;
			
			var screenRatio = mgr.currentSize.x / mgr.currentSize.y;
			var distanceRatio = mgr.baseRatio / screenRatio;

			var size = ContentsBehaviour<ApartmentManager>.Instance.panoramaOrthographicSize * distanceRatio;
			size = Mathf.Max(size, 4f);
			size = Mathf.Min(size, ContentsBehaviour<ApartmentManager>.Instance.panoramaOrthographicSize);

			return size;
		}
	}

	/// <summary>
	/// フォーカス時の折りかえし点のカメラのサイズ
	/// </summary>
	/// <value>The forcus orthographic size.</value>
	public static float ForcusOrthographicSize(ApartmentRoomView view) {
		// The share room uses base 1.6 and other rooms 0.7, scaled by screen ratio but never below
		// the base. With distanceRatio 1.2 a normal room gets 0.84, and with 0.9 it stays at 0.7.
		var isShareRoom = (view is ApartmentShareRoomView);
		var defaultOrthographicSize = (isShareRoom ? 1.6f : 0.7f);

		var mgr = AppMgrs.screen;

		var screenRatio = mgr.currentSize.x / mgr.currentSize.y;
		
		var distanceRatio = mgr.baseRatio / screenRatio;
		var size = defaultOrthographicSize * distanceRatio;

		size = Mathf.Max(size, defaultOrthographicSize);
		return size;
	}


	/// <summary>
	/// カメラズーム処理の最中か
	/// </summary>
	/// <value><c>true</c> if this instance is zoom camera; otherwise, <c>false</c>.</value>
	public bool IsZoomCamera {
		get {
			// True from ZoomCamera starting SmoothZoomCamera until that coroutine clears the
			// handle or a later ZoomCamera stops it.
			return (null != this.smoothZoomCameraCoroutne);
		}
	}

	/// <summary>
	/// ブラックスクリーンを設定する
	/// </summary>
	/// <param name="gmo">Gmo.</param>
	public void SetBlackScreen(GameObject gmo) {
		// A null object is ignored and the previous black screen is kept. The mask's size at this
		// moment becomes the base for later resizing, and the screen starts hidden.
		if (null == gmo) {
			return ;
		}

		this.gmoBlackScreen = gmo;
		this.maskRectTransform = this.gmoBlackScreen.transform.Find("Mask") as RectTransform;

		if (null != this.maskRectTransform) {
			this.maskDefaultSize = this.maskRectTransform.sizeDelta;
		}

		this.gmoBlackScreen.SafeActive(false);
	}
	public void ActiveBackScreen(bool flag) {
		this.gmoBlackScreen.SafeActive(flag);
	}
	/// <summary>
	/// Scales the mask by screen ratio over base ratio, the inverse of the camera size calculation,
	/// then the overload divides by the camera size. With a default of (1000, 800), equal ratios
	/// and a camera size of 0.7, the mask becomes about (1429, 1143).
	/// </summary>
	public void SetBlackScreenSize() {
		var mgr = AppMgrs.screen;
		
		var screenRatio = mgr.currentSize.x / mgr.currentSize.y;
		var distanceRatio = screenRatio / mgr.baseRatio;
		
		var size = this.maskDefaultSize * distanceRatio;

		this.SetBlackScreenSize(size);
	}
	public void SetBlackScreenSize(Vector2 size) {
		if (null != this.maskRectTransform) {
			// Dividing by the orthographic size keeps the mask matched to the room as the camera
			// zooms in or out; it needs Init to have set displayCamera.
			this.maskRectTransform.sizeDelta = size * (1f / this.displayCamera.orthographicSize);
		}
	}
	public void SetBlackScreenSize(ApartmentRoomView room) {
		if (null == room) {
			return ;
		}
		var isShareRoom = (room is ApartmentShareRoomView);
		// The share room uses its own roomSize as the mask size, while other rooms use the default
		// size scaled by screen shape.
		if (isShareRoom) {
			this.SetBlackScreenSize(room.roomSize);
		} else {
			this.SetBlackScreenSize();
		}
	}

	/// <summary>
	/// スキット処理中か
	/// </summary>
	/// <value><c>true</c> if is skit run; otherwise, <c>false</c>.</value>
	public bool isSkitRun {
		get {
			// True while the coroutine started by ReciveChageGameTime waits for resident skits;
			// its end action clears the handle.
			return (null != this.waitSkitCoroutine);
		}
	}

	public static ApartmentScene Create() {
		// The scene is stored only when the load callback runs, so if the load finishes later,
		// this call returns null and a later call returns the cached scene.
		if (null == apartmentScene) {
            PrefabBehaviour.Load<ApartmentScene>("Prefabs/Scenes/ApartmentScene", null, delegate (ApartmentScene _view) {
                apartmentScene = _view;
			}, Cache.CACHE_TYPE.PANEL);
		}
		return apartmentScene;
	}

	public static void DestroyManager() {
		if (null != apartmentScene) {
			// Residents are destroyed before the scene object; the dictionaries are not cleared
			// here.
			var instance = ContentsBehaviour<ApartmentManager>.Instance;
			foreach (var elem in instance.dicResident) {
				if (elem.Value != null) {
					elem.Value.Destroy();
				}
			}
			Destroy(apartmentScene.gameObject);
			apartmentScene = null;
		}
	}

	/// <summary>
	/// Must run before the camera, focus and black-screen methods, which read displayCamera. The
	/// camera animation starts disabled and is enabled by InitCamera. The exterior view is loaded
	/// on the first call and only reparented on later ones.
	/// </summary>
	public void Init(UnityEngine.Camera camera, UnityEngine.Canvas canvas) {
		this.displayCamera = camera;
		this.displayCanvas = canvas;
		this.animCamera = this.displayCamera.GetComponent<UnityEngine.Animation>();
		this.animCamera.enabled = false;

        if (null == apartmentView) {
            PrefabBehaviour.Load<ApartmentView>("Prefabs/Apartment/ApartmentView", displayCanvas.transform, delegate (ApartmentView _view) {
                apartmentView = _view;
                if( null != apartmentView ){
                    apartmentView.cacheTransform.localPosition = Vector3.zero;
                    apartmentView.ViewWillApper();
                }
            }, Cache.CACHE_TYPE.PANEL);
        }
        else {
            apartmentView.transform.SetParent(displayCanvas.transform);
            apartmentView.cacheTransform.localPosition = Vector3.zero;
            // Making the view the canvas's first sibling draws it behind the canvas's other
            // children.
            apartmentView.cacheTransform.SetAsFirstSibling();
        }
		// The camera's render texture is remembered so InitRoom(action) can detach it and
		// InitCamera can put it back.
		if (null != this.displayCamera.targetTexture) {
			this.renderTexture = this.displayCamera.targetTexture;
		}

		if (null != this.displayCamera) {
			// The camera's starting position and size become the defaults that InitCamera,
			// InitRoom and UnFocusRoom return to and that DefaultOrthographicSize scales.
			this.defaultCameraPosition = this.displayCamera.transform.position;
			this.defaultOrthographicSize = this.displayCamera.orthographicSize;
		}
	}

	protected override void Awake() {
		base.Awake();
		this.gmoBlackScreen.SafeActive(false);
		if (null != ContentsBehaviour<GameTimeManager>.Instance) {
			// The subscription made here is removed in OnDestroy, so game-time changes reach
			// ReciveChageGameTime only while this component lives.
			ContentsBehaviour<GameTimeManager>.Instance.notification += ReciveChageGameTime;
		}
    }

    protected override void OnDestroy() {
		base.OnDestroy();
		if (null != ContentsBehaviour<GameTimeManager>.Instance) {
			ContentsBehaviour<GameTimeManager>.Instance.notification -= ReciveChageGameTime;
		}
	}

	/// <summary>
	/// タッチ入力が可能になったら
	/// </summary>
	private void OnEnable() {
		if (null != ContentsBehaviour<GameTimeManager>.Instance) {
			ContentsBehaviour<GameTimeManager>.Instance.PlayTime();
		}
		
	}

	/// <summary>
	/// タッチ入力が不可になったら
	/// </summary>
	private void OnDisable() {
		if (null != ContentsBehaviour<GameTimeManager>.Instance) {
			ContentsBehaviour<GameTimeManager>.Instance.StopTime();
		}
		// Residents are plain objects rather than components, so their OnDisable is forwarded
		// here.
		foreach(var elem in dicResident) {
			if (elem.Value != null) {
				elem.Value.OnDisable();
			}
		}
	}
	
	/// <summary>
	/// 多重に呼ばれても問題ないことを確認する
	/// </summary>
	/// <param name="data"></param>
	public void InitApartment(Action callback = null) {
		// The first call builds everything with isInitAction true, which fires the game-time
		// handler once at once. Any later call waits for DONE and only resets camera and time,
		// without that immediate firing.
		if(this.initializeState == INIT_STATE.NONE) {
			this.StartCoroutine(this._InitApartment(true, callback));
		} else {
			this.StartCoroutine(this.WaitInitApartment(false, callback));
		}
	}
	/// <summary>
	/// Polls once per frame until the first initialization has finished, then repeats the camera
	/// and game-time setup and waits one more frame before the callback.
	/// </summary>
	private IEnumerator WaitInitApartment(bool isInitAction, Action callback) {
		while (this.initializeState != INIT_STATE.DONE) {
			yield return null;
		}
		this.InitCamera();
		this.InitGameTime(isInitAction);
		yield return null;

		if (null != callback) {
			callback();
		}
	}

	private IEnumerator _InitApartment(bool isInitAction = false, Action callback = null) {
		this.initializeState = INIT_STATE.INIT;

		// The exterior must finish loading before its room list is read, hence the per-frame wait
		// below.
		var apartmentExteriorData = Cache.mst.GetApartmentExteriorData();
		this.apartmentView.SetData(apartmentExteriorData);
		this.apartmentView.ResetScrollPosition();
		while (! this.apartmentView.isLoadComplete) {
			yield return null;
		}

		// The room dictionary is filled only when empty, so repeated initialization does not add
		// the same room number twice.
		if (this.dicRoom.Count <= 0) {
			ApartmentRoomView[] viewList = this.apartmentView.GetRoomListArray();
			foreach(ApartmentRoomView room in viewList) {
				this.dicRoom.Add(room.RoomNumber, room);
				// The cast-and-test picks out the share room view among the rooms and keeps it for
				// share-room moves.
				if ((SyrobexBehaviour)(room as ApartmentShareRoomView)) {
					this.shareRoom = (ApartmentShareRoomView)room;
				}
			}
		}
		
		//お部屋初期化
		yield return this.InitRoom(Cache.user.apartmentRoom);

		//キャラの生成
		yield return this.InitResident(Cache.user.apartmentRoom);

		this.InitCamera();
		this.InitGameTime(isInitAction);
		yield return null;
		// DONE is set only after camera and time setup and one more frame, so waiting callers
		// continue after the first caller's setup.
		this.initializeState = INIT_STATE.DONE;

		if (null != callback) {
			callback();
		}
		yield break;
	}

	/// <summary>
	/// Restores the render target, default position and size, starts the camera animation, sets the
	/// background for the current game time and pushes the zoom level.
	/// </summary>
	private void InitCamera() {
		if (null != this.displayCamera) {
			if (null != this.renderTexture) {
				this.displayCamera.targetTexture = this.renderTexture;
			}
			this.displayCamera.transform.position = this.defaultCameraPosition;
			this.displayCamera.orthographicSize = this.defaultOrthographicSize;
		}
		if (null != this.animCamera) {
			this.animCamera.enabled = true;
			this.animCamera.Play();
		}
		if (this.apartmentView != null && ContentsBehaviour<GameTimeManager>.Instance != null) {
			this.apartmentView.ChageBackground(GameTimeManager.NowGameTime);
		}
		this.UpdateZoomLevel( this.zoomLevel );
	}
	/// <summary>
	/// With isInitAction true, the current hour is handled at once instead of waiting for the next
	/// change notification.
	/// </summary>
	private void InitGameTime(bool isInitAction) {
		GameTimeManager.Play();
		if (isInitAction) {
			this.ReciveChageGameTime(GameTimeManager.Hour);
		}
	}
	/// <summary>
	/// Applies each cached room's interior item, then yields each frame until every room view,
	/// including ones with no cached data, reports isLoad.
	/// </summary>
	private IEnumerator InitRoom(IDictionary<int, UserApartmentRoomData> dic) {
		foreach (KeyValuePair<int, UserApartmentRoomData> elem in dic) {
			UserApartmentRoomData data = elem.Value;
			if (this.dicRoom.ContainsKey(data.roomNo)) {
				var item = Cache.mst.GetItemData(data.interiorItemId);

				this.dicRoom[data.roomNo].ChageRoomImage(item);
			}
		}
		while (true) {
			bool isWait = false;
			foreach (KeyValuePair<int, ApartmentRoomView> elem in this.dicRoom) {
				if (! elem.Value.isLoad) {
					isWait = true;
					break;
				}
			}
			if (! isWait) {
				break;
			}
			yield return null;
		}
		yield break;
	}
	private IEnumerator InitResident(IDictionary<int, UserApartmentRoomData> dic) {
		foreach (KeyValuePair<int, UserApartmentRoomData> elem in dic) {
			UserApartmentRoomData data = elem.Value;
			// A room is skipped if it has no character or already has a resident; a character
			// missing from the user cache is skipped too.
			if (data.charaId > 0 && !this.dicResident.ContainsKey(data.roomNo)) {
				var user = Cache.user.GetUserChara(data.charaId);
				if (user == null) {
					continue;
				}

				// livingRoomNo is set before the resident is built because the load callback
				// places it by that number.
				user.livingRoomNo = data.roomNo;
				Resident resident = new Resident(user, UtilUnitySettingReader.SortingLayers.Chara_Layer, delegate(Resident _resident) {
					if (_resident != null) {
						_resident.ViewWillApper();
						this.InRoom(_resident.livingRoomNo, _resident);
						if (Cache.user.IsOuting(_resident.charaId)) {
							this.Outing(_resident.livingRoomNo);
						}
					}
				});
				this.dicResident.Add(data.roomNo, resident);
			}
		}
		// Yields each frame until every resident has its sdChara, so initialization ends only when
		// all characters exist.
		while (true) {
			bool isWait = false;
			foreach (KeyValuePair<int, Resident> elem in this.dicResident) {
				if (null == elem.Value.sdChara) {
					isWait = true;
					break;
				}
			}
			if (! isWait) {
				break;
			}
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Takes the camera off its render texture and stops its animation, optionally snapping it back
	/// to the default view. Each room gets the action, and residents not shown before are executed
	/// after ViewWillApper, since isShow is read before that call.
	/// </summary>
	public void InitRoom(Action<ApartmentRoomView> action, bool isResetPosition = true) {
		if (null != this.displayCamera) {
			this.displayCamera.targetTexture = null;
			if (isResetPosition) {
				this.displayCamera.transform.position = this.defaultCameraPosition;
				this.displayCamera.orthographicSize = this.defaultOrthographicSize;
			}
		}
		if (null != this.animCamera) {
			this.animCamera.Stop();
			this.animCamera.enabled = false;
		}
		foreach (var elem in dicRoom) {
			elem.Value.Init(action);
		}
		foreach (var elem in dicResident) {
			Resident resident = elem.Value;
			if (resident != null) {
				bool isShow = resident.isShow;
				resident.ViewWillApper();
				if (! isShow) {
					resident.Execute();
				}

				if (Cache.user.IsOuting(resident.charaId)) {
					resident.Outing();
				}
			}
		}
		this.UpdateZoomLevel( this.zoomLevel );
	}

	public void SwitchBackground(bool flag) {
		this.isBackground = flag;
		
		if (null != this.apartmentView) {
			// When background sliding is allowed, raycasts on the exterior view are switched off,
			// and the reverse.
			this.apartmentView.Raycast(! this.isBackground);
		}
	}

	/// <summary>
	/// 初期化
	/// 登録したデータを使って
	/// </summary>
	public IEnumerator ResetRoom(Action callback = null, float lowestKeepTime = 0f) {
		// First downloads the costume asset of every cached character and waits for the download
		// callback, then reconciles room views with the cache. Residents whose cached room changed
		// are taken out and kept, characters to place are listed by id, and kept residents are
		// reused before new ones are built.
		bool isLoading = true;
		var dl = new ResourceDownLoad(delegate (AccessKeeper _keeper) {
			isLoading = false;
		});		
		dl.isCantCancel = true;

		foreach (UserApartmentRoomData line in Cache.user.apartmentRoom.Values) {
			UserCharaData data = Cache.user.GetUserChara(line.charaId);
			if (data != null) {
				dl.AddUnityAsset(data.sdCostumeResource, true, Cache.CACHE_TYPE.PANEL);
			}
		}
		ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(dl, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
		while (isLoading) {
			yield return null;
		}
		
		float startedTime = UnityEngine.Time.realtimeSinceStartup;

		var backList = new Dictionary<int, UserApartmentRoomData>();
		var residentDictionary = new Dictionary<int, Resident>();

		foreach (var elem in dicRoom) {
			var room = elem.Value;
			var data = Cache.user.GetUserRoomDataByNumber(elem.Value.RoomNumber);

			//ルームイメージ更新、モーション更新
			if (data.interiorItemId != elem.Value.InteriorResourceId) {
				var itemData = Cache.mst.GetItemData(data.interiorItemId);
				elem.Value.ChageRoomImage(itemData);
			}
			Resident resident = room.CurrentResident;
			//キャラが変わっていればキャラを外す
			if (resident != null) {
				// The outing check is made on the character the cache now lists for this room, not
				// on the resident currently shown.
				if (!Cache.user.IsOuting(data.charaId)) {
					var roomData = Cache.user.GetRoom(resident.charaId);
					// The shown resident leaves when the cache no longer has a room for it or
					// places it elsewhere. For example, resident 5 shown in 101 while the cache
					// puts 7 in 101 and 5 in 102: 7 is listed to place, 5 is taken out and kept,
					// and room 102, if empty, lists 5 so the kept resident is reused there.
					if (roomData == null || (roomData != null && roomData.roomNo != room.RoomNumber)) {
						if (data != null && !backList.ContainsKey(data.charaId)) {
							backList.Add(data.charaId, data);
						}
						var outResident = elem.Value.OutRoom();
						//パーティクルを止めるためにdisableする
						if (outResident != null && outResident[0].charaId > 0) {
							residentDictionary.Add(outResident[0].charaId, outResident[0]);
						}
					}
				}
			} else {
				//キャラがいないと違うのでリセットしとく
				elem.Value.Reset();
				//入れるキャラがいれば
				if (data.charaId > 0 && !backList.ContainsKey(data.charaId)) {
					backList.Add(data.charaId, data);
				}
			}
		}

		//部屋割の終了
		foreach (var elem in backList) {
			var room = elem.Value;
			// Characters that are out on an outing are not placed.
			if (room.charaId > 0 && !Cache.user.IsOuting(room.charaId)) {
				Resident resident = null;
				//元の位置にいたキャラにキャラ情報を上書きする?
				if (residentDictionary.ContainsKey(room.charaId)) {
					resident = residentDictionary[room.charaId];
					residentDictionary.Remove(room.charaId);
					this.InRoom(room.roomNo, resident);
				} else {
					//新しくキャラクターを生成する
					var data = Cache.user.GetUserChara(room.charaId);
					resident = new Resident(data, UtilUnitySettingReader.SortingLayers.Chara_Layer, delegate(Resident _resident) {
						if (_resident != null) {
							_resident.ViewWillApper();
							this.InRoom(room.roomNo, _resident);
						}
					});
				}
				if (this.dicResident.ContainsKey(room.roomNo)) {
					this.dicResident[room.roomNo] = resident;
				} else {
					this.dicResident.Add(room.roomNo, resident);
				}
			}
		}

		//余ったデータは削除する
		foreach(var elem in residentDictionary) {
			var staleRoomNos = new List<int>();
			foreach (var pair in this.dicResident) {
				if (pair.Value == elem.Value) {
					staleRoomNos.Add(pair.Key);
				}
			}
			foreach (var staleNo in staleRoomNos) {
				this.dicResident.Remove(staleNo);
			}
			elem.Value.Destroy();
		}

		// Holds the caller for at least lowestKeepTime, counted from the end of the download. With
		// 1.0 s requested and 0.3 s spent reconciling, about 0.7 s more of frames pass before the
		// callback.
		float progressTime = UnityEngine.Time.realtimeSinceStartup - startedTime;
		while(lowestKeepTime > progressTime) {
			progressTime += UnityEngine.Time.deltaTime;
			yield return null;
		}

		if (callback != null) {
			callback();
		}
		yield break;
	}

	/// <summary>
	/// すべての部屋を帰還させる
	/// </summary>
	public void Homecoming() {
		foreach (var elem in this.dicRoom) {
			elem.Value.Homecoming();
		}
	}

	/// <summary>
	/// キャラを部屋に入れる
	/// </summary>
	/// <param name="no">No.</param>
	/// <param name="resident">Resident.</param>
	public bool InRoom(int no, Resident resident) {
		// An unknown room number is ignored, and the method returns true whether or not a room was
		// found.
		if (this.dicRoom.ContainsKey(no)) {
			this.dicRoom[no].InRoom(resident);
		}
		return true;
	}
	
	/// <summary>
	/// ドラッグを終わらせる
	/// </summary>
	public int InSelectRoom(ApartmentRoomView selRoom) {
		// Drops the dragged resident. On an occupied room it swaps with the occupant when the
		// dragged one came from a room, or else replaces and destroys the occupant. On an empty
		// room it moves in, and with no room the source room is cleared and the dragged resident
		// destroyed. The target room number is returned, or 0 when nothing was placed.
		if (this.selResident == null) {
			return 0;
		}

		bool isDestroy = false;
		int setNo = 0;
		if(null != selRoom) {
			if (selRoom.CurrentResident != null) {
				//動かせないフラグがなければ入れ替え
				int old = this.selResident.livingRoomNo;
				if (old != 0) {
					var resident = selRoom.OutRoom();
					// The resident shown in the source room is a separate object from the dragged
					// copy, so RemoveRoom destroys it before the copy takes the target room.
					this.RemoveRoom(old);

					selRoom.InRoom(this.selResident);
					this.dicRoom[old].InRoom(resident[0]);

					if (this.dicResident.ContainsKey(selRoom.RoomNumber)) {
						this.dicResident[selRoom.RoomNumber] = this.selResident;
					} else {
						this.dicResident.Add(selRoom.RoomNumber, this.selResident);
					}

					// RemoveRoom removed the source room's key, so the swapped occupant is added
					// back under it.
					if (this.dicResident.ContainsKey(old)) {
						this.dicResident[old] = resident[0];
					} else {
						this.dicResident.Add(old, resident[0]);
					}
				} else {
					var resident = selRoom.OutRoom();
					selRoom.InRoom(this.selResident);
					if (this.dicResident.ContainsKey(selRoom.RoomNumber)) {
						this.dicResident[selRoom.RoomNumber] = this.selResident;
					} else {
						this.dicResident.Add(selRoom.RoomNumber, this.selResident);
					}

					resident[0].Destroy();
				}
				setNo = selRoom.RoomNumber;
			} else {
				int old = this.selResident.livingRoomNo;
				if (old != 0) {
					this.RemoveRoom(old);
				}
				selRoom.InRoom(this.selResident);

				if (this.dicResident.ContainsKey(selRoom.RoomNumber)) {
					this.dicResident[selRoom.RoomNumber] = this.selResident;
				} else {
					this.dicResident.Add(selRoom.RoomNumber, this.selResident);
				}
				setNo = selRoom.RoomNumber;
			}
		} else {
			int old = this.selResident.livingRoomNo;
			if (old != 0) {
				this.RemoveRoom(old);
			}
			isDestroy = true;
		}

		if (isDestroy && this.selResident != null) {
			this.selResident.Destroy();
		}
		this.selResident = null;

		return setNo;
	}

	/// <summary>
	/// 部屋から対象を消す
	/// </summary>
	/// <param name="no">No.</param>
	public ApartmentRoomView RemoveRoom(int no) {
		// Every resident taken out is destroyed and the room's dicResident entry removed; the view
		// is returned, or null for an unknown number.
		var room = this.GetRoomView(no);
		if (null != room) {
			var resident = room.OutRoom();
			if (resident != null) {
				foreach (var elem in resident) {
					if (elem != null) {
						this.dicResident.Remove(no);
						elem.Destroy();
					}
				}
			}
		}
		return room;
	}
	/// <summary>
	/// Returns the ids of the residents that were taken out and destroyed, or null when the room is
	/// null or OutRoom gave nothing.
	/// </summary>
	public List<int> RemoveRoom(ApartmentRoomView room) {
		List<int> ret = null;
		if (null != room) {
			var resident = room.OutRoom();
			if (resident != null) {
				ret = new List<int>();
				foreach (var elem in resident) {
					if (elem != null) {
						ret.Add(elem.charaId);
						this.dicResident.Remove(room.RoomNumber);
						elem.Destroy();
					}
				}
			}
		}
		return ret;
	}
		
	/// <summary>
	/// ドラッグオブジェクトの作成
	/// </summary>
	/// <param name="no">No.</param>
	public GameObject CreateDragObject(UserCharaData data, float scale = 1f) {
		// Only one drag object exists at a time; a second call returns it without creating another
		// resident.
		if (null != this.dragObject) {
			AppDebug.Log("すでに生成されています", "Develop");
			return this.dragObject;
		}
		this.dragObject = Syrobex.ObjectManager.Create("DragObject", this.displayCanvas.transform);
		// The resident loads asynchronously. If the drag object was destroyed before the load
		// finished, the resident is put into its room, or destroyed when that fails; otherwise it
		// is attached to the drag object 200 units lower at the given scale.
		this.selResident = new Resident(data, UtilUnitySettingReader.SortingLayers.UI, delegate(Resident resident) {
			if (resident != null) {
				resident.ViewWillApper();
				if (null == this.dragObject) {
					if (! resident.InRoom()) {
						resident.Destroy();
					}
				} else {
					resident.Grab(this.dragObject.transform, new Vector3(0f, -200f, 0f), scale);
				}
			}
		}, this.dragObject.transform);
		
		return this.dragObject;
	}
	
	/// <summary>
	/// ドラッグオブジェクトの削除
	/// </summary>
	public void DestroyDragObject() {
		Destroy(this.dragObject);
		// Clearing the field is what the pending resident callback checks to learn the drag was
		// abandoned.
		this.dragObject = null;
	}
	
	/// <summary>
	/// 選択してる住人の開放
	/// </summary>
	public void DeselectResident() {
		if (this.selResident != null) {
			this.selResident.Destroy();
			this.selResident = null;
		}
	}
	
	/// <summary>
	/// 表示非表示切り替え
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void ShowApartment(bool flag) {
		if (null != this.apartmentView) {
			if (flag) {
				this.apartmentView.ViewWillApper();
			} else {
				this.apartmentView.ViewWillDisappear();
			}
		}
	}

	/// <summary>
	/// スクロールロック状態する
	/// </summary>
	/// <param name="loked">If set to <c>true</c> loked.</param>
	public void LockScroll(bool loked) {
		if (null != this.apartmentView) {
			if (loked) {
				this.apartmentView.DisableScroll();
			} else {
				this.apartmentView.EnableScroll();
			}
		}
	}

	public ScrollRect GetScroll() {
		return apartmentView.GetScroll();
	}

	/// <summary>
	/// スクロール位置を戻す
	/// </summary>
	public Vector3 ResetScrollPosition() {
		if (null != this.apartmentView) {
			return this.apartmentView.ResetScrollPosition();
		}
		return Vector3.zero;
	}

	/// <summary>
	/// ゲーム時間変更
	/// </summary>
	/// <param name="hour">Hour.</param>
	private void ReciveChageGameTime(int hour) {
		// The background and glitter are updated on every change. The rest stops early when no
		// resident exists or the previous skit wait is still running, so overlapping hours are
		// skipped.
		AppDebug.Log("ReciveChageGameTime " + hour, "Develop");
		if (null != this.apartmentView) {
			this.apartmentView.ChageBackground(GameTimeManager.NowGameTime);
		}

		foreach (var elem in this.dicRoom) {
			if (null != elem.Value) {
				elem.Value.SpawnGlitter();
			}
		}

		if (0 >= this.dicResident.Count) {
			return ;
		}

		//処理が残ってたらキーを押せないようにして待つ
		if (this.waitSkitCoroutine != null) {
			return ;
		}

		// Game time is stopped here and restarted only by the WaitSkit end action once all started
		// skits are finished.
		GameTimeManager.Stop();
		List<Resident> residentList = new List<Resident>();
		foreach (KeyValuePair<int, Resident> elem in this.dicResident) {
			if ((elem.Value != null) && (! Cache.user.IsOuting(elem.Value.charaId)) ) {
				residentList.Add(elem.Value);
			}
		}

		int residentCount = residentList.Count;
		// The shuffle makes which residents can move to the share room and which get wish draws
		// random each time.
		Syrobex.ListExtension.ShuffleFast(residentList);

		// A roll in [0, 100) below SHARE_ROOM_MOVE_RATE (10) gives a 10% chance: 7.3 triggers a
		// move and 42.0 does not.
		var rate = UnityEngine.Random.Range(0.0f, 100.0f);
		if (rate < SHARE_ROOM_MOVE_RATE) {
			//部屋移動処理を加える
			bool isAllEmpty = true;
			// Only the first three shuffled residents are looked at; if any of them is waiting to
			// sleep, none move.
			for (int i = 0; i < 3 && i < residentCount; i++) {
				if (residentList[i].isWaitingSleep) {
					isAllEmpty = false;
					break;
				}
			}
			if (isAllEmpty) {
				for (int i = 0; i < 3 && i < residentCount; i++) {
					residentList[i].MoveRoom(this.shareRoom);
				}
				// Residents sent to the share room drop out of the list, so they get no wish draw
				// and no Execute call.
				residentList.RemoveRange(0, Mathf.Min(3, residentCount));
				residentCount = residentList.Count;
			}
		}

		//お願い発生と本人意思入力を調停
		this.LotteryWish(residentCount, residentList);

		for (int i = 0; i < residentCount; i++) {
			if (residentList[i] != null) {
				residentList[i].Execute();
			}
		}

		//スキットが終了するまで待機するコルーチンを実行
		this.waitSkitCoroutine = this.StartCoroutine(this.WaitSkit(null, delegate(){
			ContentsBehaviour<GameTimeManager>.Instance.PlayTime();
			this.waitSkitCoroutine = null;
		}));
		// At hour 0, unused assets are also unloaded.
		if (hour == 0 && ContentsBehaviour<AppManager>.Instance != null) {
			ContentsBehaviour<AppManager>.Instance.MemoryUnloadUnusedAssets(false);
		}
	}

	/// <summary>
	/// Caps wishes at three among the given residents. The first pass spends the budget on
	/// residents already ready to wish or wishing. The second draws for the rest in list order
	/// until it is spent, and a failed draw raises that resident's wish rate. For example, five
	/// residents with one already wishing leave two draws that can succeed.
	/// </summary>
	private void LotteryWish(int count, List<Resident> list) {
		if (TutorialManager.isTutorial) {
			return ;
		}
		var lineCount = 3;
		UserCharaData data;
		for (int i = 0; i < count; i++) {
			if (lineCount <= 0) {
				break;
			}
			if (list[i] != null) {
				data = list[i].myData;
				if ((data != null) && (list[i].isReadyToWish || data.isWish)) {
					lineCount--;
				}
			}
		}

		for (int i = 0; i < count; i++) {
			if (lineCount <= 0) {
				break;
			}

			if (list[i] != null && ! list[i].isReadyToWish && !list[i].isWaitingSleep) {
				data = list[i].myData;
				if ((data != null) && (! data.isWish) && ! data.isWishLimit) {
					if (list[i].LotteryReadyWish()) {
						lineCount--;
					} else {
						//お願い発生条件を満たしていなければ加算
						list[i].AddWishRate();
					}
				}
			}
		}
	}

	/// <summary>
	/// 独自比較処理
	/// </summary>
	/// <returns>The resident.</returns>
	/// <param name="left">Left resident.</param>
	/// <param name="right">Right resident.</param>
	private int CompareResident(Resident left, Resident right) {
		// Orders residents by living room number, pushing those not in their room 1000 further;
		// room 203 with its resident away counts as 1203 and sorts after 305.
		int leftValue = left.livingRoomNo;
		int rightValue = right.livingRoomNo;

		if (! left.isInRoom) {
			leftValue += 1000;
		}
		if (! right.isInRoom) {
			rightValue += 1000;
		}

		return (leftValue - rightValue);
	}

	/// <summary>
	/// 背景のセット
	/// </summary>
	/// <param name="now">Now.</param>
	public void SampleChageGameTime(GameTimeManager.GameTime now) {
		// Only changes the background to the given time, without glitter, moves or skits.
		if (this.apartmentView != null) {
			this.apartmentView.ChageBackground(now);
		}
	}

	/// <summary>
	/// Takes a snapshot of residents whose skits are running and waits only for those. The start
	/// action runs only when something is running. With none, the end action runs in the same
	/// frame; otherwise at least one frame passes before the first check.
	/// </summary>
	public IEnumerator WaitSkit(Action startAction, Action endAction) {
		var runList = new List<Resident>();
		foreach (KeyValuePair<int, Resident> elem in this.dicResident) {
			var resident = elem.Value;
			if (resident != null && resident.skit.isRun) {
				runList.Add(resident);
			}
		}

		if (runList.Count > 0) {
			if (startAction != null) {
				startAction();
			}

			bool isRun;
			do {
				isRun = false;
				yield return null;
				
				int count = runList.Count;
				for (int i = 0; i < count; i++) {
					if (runList[i].skit.isRun) {
						isRun = true;
						break;
					}
				}
				
			} while (isRun);
		}
		
		runList.Clear();
		
		if (endAction != null) {
			endAction();
		}
		
		yield break;
	}

	/// <summary>
	/// 部屋にキャラがいるか
	/// </summary>
	/// <returns><c>true</c>, if chara in room was ised, <c>false</c> otherwise.</returns>
	public bool IsCharaInRoom() {
		foreach (KeyValuePair<int, Resident> elem in this.dicResident) {
			if (elem.Value != null && elem.Value.isInRoom) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// IDを指定して部屋にいるキャラかどうかを判別する
	/// </summary>
	/// <returns><c>true</c>, if in room was ised, <c>false</c> otherwise.</returns>
	/// <param name="charaId">Chara identifier.</param>
	public bool IsCharaInRoom(int charaId) {
		foreach (KeyValuePair<int, Resident> elem in this.dicResident) {
			Resident resident = elem.Value;
			if (resident != null && charaId == resident.charaId && resident.isInRoom) {
				return true;
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// 今現在部屋にいるかどうか
	/// </summary>
	/// <param name="roomNumber"></param>
	/// <returns></returns>
	public bool IsInRoom(int roomNumber) {
		// Reads the cached user rooms, not the views, so a character on an outing still counts as
		// in the room.
		foreach (KeyValuePair<int, UserApartmentRoomData> elem in Cache.user.apartmentRoom ) {
			UserApartmentRoomData data = elem.Value;
			if ( roomNumber==data.roomNo && data.charaId > 0 ) {
				return true;
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// 各データのケース
	/// </summary>
	/// <returns>The room data to request data.</returns>
	public IDictionary<object, object> ConvertRoomDataToRequestData() {
		// Builds the multi-assign request from the views' current residents; a room with no
		// resident sends character id 0.
		IDictionary<object, object> ret = new Dictionary<object, object>();
		
		int roomCount = this.dicRoom.Count;
		IDictionary<object, object>[] array = new Dictionary<object, object>[roomCount];

		int i = 0;
		foreach (var elem in this.dicRoom) {
			var room = new UserApartmentRoomData();
			room.charaId = ((elem.Value.CurrentResident != null) ? elem.Value.CurrentResident.charaId : 0);
			room.roomNo = elem.Value.RoomNumber;
			
			array[i] = new Dictionary<object, object>() {
				{"room_no", room.roomNo},
				{"chara_id", room.charaId}
			};
			i++;
		}

		ret.Add("rooms", array);
		
		return ret;
	}

	/// <summary>
	/// 外出
	/// </summary>
	/// <param name="no">No.</param>
	private void Outing(int no) {
		if (this.dicRoom.ContainsKey(no)) {
			this.dicRoom[no].Outing();
		}
	}

	// ==========================================================================================

	/// <summary>
	/// 指定した共有部屋に訪問
	/// </summary>
	/// <param name="data">Data.</param>
	private void RoomMove(MstSideStoryData data) {

	}
	/// <summary>
	/// 指定した共有部屋から帰還
	/// </summary>
	/// <param name="data">Data.</param>
	public void Homecoming(MstSideStoryData data) {

	}

	/// <summary>
	/// 改築
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="sample">If set to <c>true</c> sample.</param>
	public void Reform(int id, bool sample) {
		// Residents are reparented to the manager before the rooms are reset and the exterior
		// rebuilt, so they are no longer children of the old room views. Each room of the new list
		// is initialized, gets back the resident kept under its number through UndoRoom, and is
		// re-registered; a duplicate number is logged and the first room kept.
		List<MstSideStoryData> list = new List<MstSideStoryData>();
		//住人を外す
		foreach (KeyValuePair<int, Resident> elem in this.dicResident) {
			Resident resident = elem.Value;
			if (resident != null) {
				resident.SetParent(this.cacheTransform);
				if (resident.currentSideStory != null) {
					list.Add(resident.currentSideStory);
				}
			}
		}

		foreach (var elem in this.dicRoom) {
			elem.Value.Reset();
		}

		if (null != this.apartmentView) {
			this.dicRoom.Clear();
			//初期化
			if (sample) {
				this.apartmentView.ReformSample(id);
			} else {
				this.apartmentView.Reform(id);
			}
			//リストをリフレッシュ
			var array = this.apartmentView.GetRoomListArray();
			if (array != null) {
				foreach (var room in array) {
					room.Init(null);
					if (this.dicResident.ContainsKey(room.RoomNumber)) {
						room.UndoRoom(this.dicResident[room.RoomNumber]);
					}
					if (this.dicRoom.ContainsKey(room.RoomNumber)) {
						AppDebug.LogError("部屋番号が重複しています " + room.RoomNumber, "Develop");
					} else {
						this.dicRoom.Add(room.RoomNumber, room);
					}
				}
			}

		}
	}

	/// <summary>
	/// 改築を戻す
	/// </summary>
	public void ResetReformSample() {
		// Restores the exterior after a reform preview and rebuilds the room dictionary the same
		// way Reform does, without resetting rooms first.
		List<MstSideStoryData> list = new List<MstSideStoryData>();
		//住人を外す
		foreach (KeyValuePair<int, Resident> elem in this.dicResident) {
			Resident resident = elem.Value;
			if (resident != null) {
				resident.SetParent(this.cacheTransform);
				//ストーリー再生中なら再生を入れ直す
				if (resident.currentSideStory != null) {
					list.Add(resident.currentSideStory);
				}
			}
		}

		if (null != this.apartmentView) {
			this.apartmentView.ResetReformSample();
			
			//リストをリフレッシュ
			this.dicRoom.Clear();
			var array = this.apartmentView.GetRoomListArray();
			if (array != null) {
				foreach (var room in array) {
					room.Init(null);
					if (this.dicResident.ContainsKey(room.RoomNumber)) {
						room.UndoRoom(this.dicResident[room.RoomNumber]);
					}
					this.dicRoom.Add(room.RoomNumber, room);
				}
			}
		}
	}

	/// <summary>
	/// 部屋を見る
	/// </summary>
	public IEnumerator FocusRoom(ApartmentRoomView room) {
		// Lerps camera position and size toward the room over about 1/FORCUS_SPEED seconds (a
		// third of a second at speed 3), then snaps exactly. The camera takes the room's full
		// position, z included. The black screen is then shown and sized, and zoom level 2 pushed
		// to rooms and residents.
		if (null != room) {
			var afterSize = ForcusOrthographicSize(room);
			var pos = this.displayCamera.transform.position;
			var size = this.displayCamera.orthographicSize;
			float t = 0f;

			while (t < 1f) {
				t += Time.deltaTime * FORCUS_SPEED;
				
				this.displayCamera.transform.position = Vector3.Lerp(pos, room.cacheTransform.position, t);
				this.displayCamera.orthographicSize = Mathf.Lerp(size, afterSize, t);
				yield return null;
			}
			this.displayCamera.transform.position = room.cacheTransform.position;
			this.displayCamera.orthographicSize = afterSize;
			
			this.gmoBlackScreen.SafeActive(true);
			this.SetBlackScreenSize(room);

			this.zoomLevel = AppDefine.ZoomLevel.Level2;
			this.UpdateZoomLevel(this.zoomLevel);
		}
	}
	/// <summary>
	/// 部屋を戻す
	/// </summary>
	public IEnumerator UnFocusRoom() {
		// The black screen is hidden before the move; the camera then lerps back to its recorded
		// default view and zoom level 1 is pushed.
		this.gmoBlackScreen.SafeActive(false);

		var pos = this.displayCamera.transform.position;
		var size = this.displayCamera.orthographicSize;
		float t = 0f;

		while (t < 1f) {
			t += Time.deltaTime  * FORCUS_SPEED;
			
			this.displayCamera.transform.position = Vector3.Lerp(pos, this.defaultCameraPosition, t);
			this.displayCamera.orthographicSize = Mathf.Lerp(size, this.defaultOrthographicSize, t);
			yield return null;
		}
		this.displayCamera.transform.position = this.defaultCameraPosition;
		this.displayCamera.orthographicSize = this.defaultOrthographicSize;

		this.zoomLevel = AppDefine.ZoomLevel.Level1;
		this.UpdateZoomLevel(this.zoomLevel);
	}

	/// <summary>
	/// カメラを表示
	/// </summary>
	public void EnableCamera() {
		if (null != this.displayCamera) {
			this.displayCamera.enabled = true;
		}
	}
	/// <summary>
	/// カメラを非表示
	/// </summary>
	public void DisableCamera() {
		if (null != this.displayCamera) {
			this.displayCamera.enabled = false;
		}
	}

	/// <summary>
	/// ズームレベルの更新
	/// </summary>
	/// <param name="lv">Level.</param>
	private void UpdateZoomLevel(AppDefine.ZoomLevel lv) {
		foreach(var elem in this.dicRoom) {
			elem.Value.UpdateZoomLevel(lv);
		}
		foreach(var elem in this.dicResident) {
			if (elem.Value != null) {
				elem.Value.UpdateZoomLevel(lv);
			}
		}
	}

	/// <summary>
	/// 基準設定
	/// </summary>
	public void BeginUpdateCamera() {
		// Records the camera position a drag starts from; UpdateCamera(Vector2) and
		// DiffCameraPosition measure from it, so it must be called when a drag begins.
		this.preCameraPosition = this.displayCamera.transform.position;
	}

	public void UpdateCamera(Vector3 world_pos) {
		if (null != this.displayCamera) {
			this.displayCamera.transform.position = world_pos;
		}
	}

	/// <summary>
	/// The screen point is converted with the static ScreenToWorldPoint, which uses the main
	/// camera, then offset by the recorded start in x and y; z comes from the conversion.
	/// </summary>
	public void UpdateCamera(Vector2 screen_pos) {
		if (null != this.displayCamera) {
			var world = ScreenToWorldPoint(screen_pos);
			world.x += this.preCameraPosition.x;
			world.y += this.preCameraPosition.y;
			this.displayCamera.transform.position = world;
		}
	}

	/// <summary>
	/// Start position minus current position, so moving the camera 1 unit right gives an x of -1.
	/// </summary>
	public Vector3 DiffCameraPosition() {
		return preCameraPosition - this.displayCamera.transform.position;
	}

	/// <summary>
	/// ゆっくり移動
	/// </summary>
	/// <returns><c>true</c>, if smooth move camera was deceleration, <c>false</c> otherwise.</returns>
	/// <param name="target">Target.</param>
	/// <param name="speed">Speed.</param>
	public IEnumerator SmoothMoveCamera(Vector3 target, float speed = 1f, Action endAction = null) {
		// Each frame lerps from the current position rather than the start, closing a growing
		// share of the remaining gap; t reaches 1 after about 1/speed seconds and the position
		// then snaps to the target.
		float t = 0f;
		while (1f > t) {
			this.displayCamera.transform.position = Vector3.Lerp(this.displayCamera.transform.position, target, t);
			t += Time.deltaTime * speed;
			yield return null;
		}
		this.displayCamera.transform.position = target;
		if (endAction != null) {
			endAction();
		}
	}

	/// <summary>
	/// カメラズーム
	/// </summary>
	/// <param name="size">Size.</param>
	/// <param name="speed">Speed.</param>
	public void ZoomCamera(AppDefine.ZoomLevel lv, float size, float speed = 1f, Action endAction = null) {
		// The new level is stored at once and any running zoom is stopped. A speed of zero or less
		// sets the size right away and calls endAction, without pushing the level to rooms and
		// residents; a positive speed leaves that push to SmoothZoomCamera's end.
		if (null == this.displayCamera) {
			return ;
		}
		
		this.zoomLevel = lv;
		
		if (null != this.smoothZoomCameraCoroutne) {
			this.StopCoroutine(this.smoothZoomCameraCoroutne);
			this.smoothZoomCameraCoroutne = null;
		}
		
		if (speed > 0f) {
			this.smoothZoomCameraCoroutne = this.StartCoroutine(this.SmoothZoomCamera(size, speed, endAction));
		} else {
			this.displayCamera.orthographicSize = size;
			if (endAction != null) {
				endAction();
			}
		}
	}
	/// <summary>
	/// カメラズーム　ゆっくり
	/// </summary>
	/// <returns>The zoom camera.</returns>
	/// <param name="size">Size.</param>
	/// <param name="speed">Speed.</param>
	private IEnumerator SmoothZoomCamera(float size, float speed = 1f, Action endAction = null) {
		// Besides the camera size, the scroll content is lerped back toward the view's default
		// content position over the same t.
		var preSize = this.displayCamera.orthographicSize;

		var scroll = this.apartmentView.GetScroll();
		var prePos = (scroll != null) ? scroll.content.localPosition : Vector3.zero;

		float t = 0f;
		while (1f > t) {
			this.displayCamera.orthographicSize = Mathf.Lerp(preSize, size, t);
			if (scroll != null) {
				scroll.content.localPosition = Vector3.Lerp(prePos, this.apartmentView.defaultContentPosition, t);
			}
			t += Time.deltaTime * speed;
			yield return null;
		}
		this.displayCamera.orthographicSize = size;

		// The handle is cleared before the level push and endAction, so IsZoomCamera already reads
		// false inside endAction.
		this.smoothZoomCameraCoroutne = null;
		this.UpdateZoomLevel(this.zoomLevel);

		if (endAction != null) {
			endAction();
		}
	}

	/// <summary>
	/// カメラを取得
	/// </summary>
	/// <returns>The apartment camera.</returns>
	public UnityEngine.Camera GetApartmentCamera() {
		return this.displayCamera;
	}

	/// <summary>
	/// Canvasを取得
	/// </summary>
	/// <returns>The apartment canvas.</returns>
	public UnityEngine.Canvas GetApartmentCanvas() {
		return this.displayCanvas;
	}

	// ==========================================================================================

	/// <summary>
	/// 空き部屋はあるか
	/// </summary>
	/// <returns><c>true</c>, if empty room was ied, <c>false</c> otherwise.</returns>
	public bool IeEmptyRoom() {
		foreach (KeyValuePair<int, ApartmentRoomView> elem in this.dicRoom) {
			if (elem.Value.isEmpty) {
				return true;
			}
		}
		return false;
	}
	
	// ==========================================================================================
	
	// ==========================================================================================
	
	/// <summary>
	/// 番号からオブジェクトを返す
	/// </summary>
	/// <returns>The room.</returns>
	/// <param name="no">No.</param>
	public ApartmentRoomView GetRoomView(int no) {
		return this.dicRoom.ContainsKey(no) ? this.dicRoom[no] : null;
	}

	/// <summary>
	/// オブジェクトのリストを返す
	/// </summary>
	/// <returns>The room list.</returns>
	public List<ApartmentRoomView> GetRoomViewList() {
		return new List<ApartmentRoomView>(this.dicRoom.Values);
	}

	/// <summary>
	/// 共有部屋を返す
	/// </summary>
	/// <returns>The share room.</returns>
	public ApartmentShareRoomView GetShareRoomView() {
		//参照切れてたら取り直す
		if (this.shareRoom == null) {
			foreach (KeyValuePair<int, ApartmentRoomView> elem in this.dicRoom) {
				if ((SyrobexBehaviour)(elem.Value as ApartmentShareRoomView)) {
					this.shareRoom = (ApartmentShareRoomView)elem.Value;
					break;
				}
			}
		}
		return this.shareRoom;
	}

	/// <summary>
	/// 訪問可能な部屋をリストアップ
	/// </summary>
	/// <returns>The room list.</returns>
	public List<ApartmentRoomView> GetVisitRoomList(int no = 0) {
		// Share rooms are always listed. Other rooms qualify when they are not room no, host no
		// visitors, have a resident in the room, and that resident's own living room hosts no
		// visitors. With no 101, room 101 is left out.
		List<ApartmentRoomView> list = new List<ApartmentRoomView>();
		foreach (KeyValuePair<int, ApartmentRoomView> elem in this.dicRoom) {
			ApartmentRoomView view = elem.Value;

			if ((SyrobexBehaviour)(view as ApartmentShareRoomView)) {
				list.Add(view);
			} else if (null != view && !view.isVisitor) {
				//滞在していない
				var resident = view.CurrentResident;
				if ((view.RoomNumber != no) && (resident != null) && resident.isInRoom && (! GetRoom(resident.livingRoomNo).isVisitor)) {
					list.Add(view);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// キャラから住民を返す
	/// </summary>
	/// <returns>The resident.</returns>
	/// <param name="charaId">Chara identifier.</param>
	public Resident GetResident(int charaId, bool includeOuting = true) {
		// Returns the first resident with that character id. When includeOuting is false and that
		// resident is out, the search stops and null is returned.
		foreach (KeyValuePair<int, Resident> elem in this.dicResident) {
			Resident resident = elem.Value;
			if ((resident != null) && (charaId == resident.charaId)) {
				if (includeOuting) {
					return resident;
				} else if (! Cache.user.IsOuting(resident.charaId)) {
					return resident;
				}
				break;
			}
		}
		return null;
	}

	/// <summary>
	/// 住民リストを返す
	/// </summary>
	/// <returns>The resident.</returns>
	/// <param name="charaId">Chara identifier.</param>
	public List<Resident> GetResidentList(int charaId, bool includeOuting = true) {
		// Collects every resident whose character id differs from charaId, dropping those on an
		// outing when includeOuting is false.
		List<Resident> ret = new List<Resident>();
		foreach (KeyValuePair<int, Resident> elem in this.dicResident) {
			Resident resident = elem.Value;
			if ((resident != null) && (charaId != resident.charaId)) {
				if (includeOuting) {
					ret.Add(resident);
				} else if (! Cache.user.IsOuting(resident.charaId)) {
					ret.Add(resident);
				}
			}
		}
		return ret;
	}

	// ==========================================================================================

	/// <summary>
	/// 自動部屋割
	/// </summary>
	public IEnumerator AutoRoomAssign(Action<List<ApartmentRoomView>> callback, int teamId = 0, float lowestKeepTime = 0f) {
		// Fills empty rooms in ascending room-number order with characters picked at random from
		// the living list, waiting each frame for each resident to load. It stops when characters
		// run out: three empty rooms 101, 102 and 205 with two characters fill 101 and 102. It
		// then keeps the same minimum display time as ResetRoom and passes the filled rooms to the
		// callback.
		float startedTime = UnityEngine.Time.realtimeSinceStartup;

		var result = new List<ApartmentRoomView>();
		List<UserCharaData> list = Cache.user.GetLivingUserCharaList(false, teamId);
		var dic = new SortedDictionary<int, ApartmentRoomView>(this.dicRoom);

		foreach (var pair in dic) {
			if (list.Count == 0) {
				break;
			}

			ApartmentRoomView room = pair.Value;
			//空いていれば追加
			if (room.isEmpty) {
				int index = UnityEngine.Random.Range(0, list.Count);
				Resident resident = null;
 				new Resident(list[index], UtilUnitySettingReader.SortingLayers.UI, delegate(Resident _resident) {
					resident = _resident;
 					if (_resident != null) {
						_resident.InRoom();
 						_resident.ViewWillApper();
					}
 				}, room.transform);

 				while (resident == null) {
 					yield return null; 				
 				}
 				if (resident != null) {		
 					room.isNew = true;
	 				room.InRoom(resident);
					if (this.dicResident.ContainsKey(room.RoomNumber)) {
						this.dicResident[room.RoomNumber] = resident;
					} else {
						this.dicResident.Add(room.RoomNumber, resident);
					}
				}

				list.RemoveAt(index);

				result.Add(room);
			}
		}

		float progressTime = UnityEngine.Time.realtimeSinceStartup - startedTime;
		while(lowestKeepTime > progressTime) {
			progressTime += UnityEngine.Time.deltaTime;
			yield return null;
		}

		if (callback != null) {
			callback(result);
		}
		yield break;
	}
	
	private void Scaling() {
		if (null != this.scalingEvent) {
			this.scalingEvent();
		}
	}

	/// <summary>
	/// 離れていたらアサインに載せる
	/// </summary>
	/// <param name="charaId">Chara identifier.</param>
	public void BackRoom(int charaId = 0) {
		// Each resident out of its room has its skit cleared, gets a back-room command and runs
		// it; residents in their rooms are left alone.
		foreach (var elem in this.dicResident) {
			var resident = elem.Value;
			if ((resident != null) && ! resident.isInRoom) {
				if (resident.skit != null) {
					resident.SkitClear();
					resident.skit.AddCommand(SkitCommandFactory.CreateCommand(typeof(SkitBackRoomCommand), new object[] { resident }));
					resident.SkitRun();
				}
			}
		}
	}

	/// <summary>
	/// キャラのリクエストを更新する
	/// </summary>
	/// <param name="resident">Resident.</param>
	public void UpdateCharaRequest(Resident resident) {
		if (resident == null) {
			return ;
		}
		// The current zoom level is pushed both to the resident and to the room it lives in.
		resident.UpdateZoomLevel(this.zoomLevel);

		var view = this.GetRoomView(resident.livingRoomNo);
		if (null != view) {
			view.UpdateZoomLevel(this.zoomLevel);
		}
	}

	/// <summary>
	/// 1段階目の拡大率を元に戻すように拡大率を計算
	/// </summary>
	/// <returns>The scale.</returns>
	/// <param name="scale">Scale.</param>
	public static float CalcScale(float scale) {
		// Divides by the current camera size so a scale set at size 1 stays the same on screen;
		// scale 1 at size 2 gives 0.5.
		return scale * (1f / Instance.displayCamera.orthographicSize);
	}
	
	public static ApartmentRoomView GetRoom(int no) {		
		return Instance.GetRoomView(no);
	}

	public static Syrobex.ParticleEffectManager.EffectData CreateEffect(GameObject prefab, Transform parent, Vector3 localPos, Quaternion localRotation, int priority = 0, int layer = -1) {
		if (null != Instance) {
			return Instance.effectManager.CreateEffect(prefab, parent, localPos, localRotation, priority, layer);
		}
		return null;
	}

	public static void CreateSpriteEffect(string key, Transform parent, Vector3 localPos, Quaternion localRotation, Action<Syrobex.SpriteEffectManager.EffectData> callback = null, int priority = 0, int layer = -1) {
		if (null != Instance) {
			Instance.spriteManager.CreateEffect(key, parent, localPos, localRotation, callback, priority, layer);
		}
	}
	public static void SetSpriteEffectLayerInfo(string _sortingLayer, int _addOrder) {
		if (null != Instance) {
			Instance.spriteManager.SetLayerInfo(_sortingLayer, _addOrder);
		}
	}
	public static void ResetSpriteEffect(string key) {
		if (null != Instance) {
			Instance.spriteManager.ResetEffect(key);
		}
	}

	/// <summary>
	/// Converts with the main camera, not displayCamera. An orthographic main camera converts
	/// directly; otherwise the scene's main camera is used with the canvas plane distance, or 1, as
	/// depth, and with no scene camera the zero vector comes back.
	/// </summary>
	public static Vector3 ScreenToWorldPoint(Vector2 screen_pos) {
		var positionByCameraPoint = Vector3.zero;
		if( Camera.main.orthographic ){ //  2Ｄ平行
			positionByCameraPoint = Camera.main.ScreenToWorldPoint(screen_pos);
		}else{
			var appScene = AppSceneManager.CurrentScene<AppScene>();
			if( null != appScene && null != appScene.mainCamera ){
				Vector3 pos = screen_pos;
				pos.z = (null != appScene.mainCanvas) ? appScene.mainCanvas.planeDistance : 1.0f; 
				positionByCameraPoint = appScene.mainCamera.ScreenToWorldPoint( pos );
			}
		}
		return positionByCameraPoint;
	}
	/// <summary>
	/// Uses displayCamera, so it is not the exact inverse of the static ScreenToWorldPoint.
	/// </summary>
	public Vector2 WorldToScreenPoint(Vector3 world_pos) {
		return displayCamera.WorldToScreenPoint(world_pos);
	}

	public static void OnScaleButton() {
		if (null != Instance) {
			Instance.Scaling();
		}
	}

	public static void SaveArrangement(int no) {
		// Saves the current cached room list under slot no.
		var data = UtilSystem.CastCollectionToList(Cache.user.apartmentRoom.Values);
		AppKvsManager.user.SetApartmentArrangement(no, data);
	}

	public static void LoadArrangement(int no) {
		var data = AppKvsManager.user.GetApartmentArrangement(no);
		// Shows the saved layout in the map modal. On confirm, the cached rooms are replaced by
		// the saved list before the server call, the bulk enter request sends them, and ResetRoom
		// rebuilds the views from the cache once it succeeds.
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Apartment/RoomSimpleMapModal"), true, delegate(ModalController modal) {
			var map = modal as RoomSimpleMapModalController;
			if (null != map) {
				map.SetData(data, RoomSimpleMapModalController.ModalMode.Assign, delegate() {

					Cache.user.apartmentRoom.Clear();
					
					foreach (var elem in data) {
						Cache.user.apartmentRoom.Add(elem.roomNo, elem);
					}
					Instance.RequestUpdateBulkEnter(delegate() {
						Instance.StartCoroutine(Instance.ResetRoom());
					});
				});
			}
		});
	}
}
