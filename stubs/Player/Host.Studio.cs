// The host's part for the studio and the outing's story: what the real
// prefabs hold. The characters' standing figures (Prefabs/Characters/Actor/chara_<prefix>_<resource>, one
// a costume of ms_costume, which the ADV player, the outing result and the costume change load as
// CharaImageView) carry that view and its body
// image, the child "main" (CharaImageView.Awake takes it by name). The studio's pieces
// (Prefabs/Studio/Parts/Object/StudioItemImg_<surface>, as MstStudioFurnitureData names them) are
// StudioObjectImageViews serialized with their surface (a table, FloorTable, also takes pieces on it),
// standing on no other piece. The studio set list's capture (CaptureStudioIcon) is a prefab of its
// own with its camera's render texture. The studio shop's exchange modal (StudioFurnitureExchangeModal)
// holds StudioFurnitureExchangeModalConroller, the exchanged piece's modal (StudioGetInteriorModal)
// the present modal's controller, the room edit's piece detail (StudioItemDetailModal) StudioItemModalController. DragPiece drags a piece of the studio with a finger (pressed where
// it stands on screen, moved until the piece, drawn aside of the finger, stands at the place, lifted),
// as the studio's pieces take it (pointer down, drags, pointer up).
// The studio page's buttons stand in the containers of the modes the code shows them in, labelled
// by the page's words.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Player
{
	public static partial class Host
	{
		[HostParts]
		static void StudioParts(Server.ApiServer server)
		{
			// The standing figures of every costume in ms_costume (chara_<m_chara prefix>_<resource>, as MstCostumeData.charaPrefabPath names them): the characters' uniforms and second costumes, the managers' suits.
			var prefixes = server.MasterRows("m_chara").ToDictionary(r => r["chara_id"].GetInt32(), r => r["prefix"].GetString());
			foreach (string actor in server.MasterRows("ms_costume").Select(r => $"chara_{prefixes[r["chara_id"].GetInt32()]}_{r["resource"].GetInt32():D4}").Distinct())
			{
				PrefabParts[actor] = new[] { typeof(CharaImageView) };
				Placeholder.Parts[actor] = PrefabParts[actor];
				var figure = Resources.Load<GameObject>("Prefabs/Characters/Actor/" + actor);
				Placeholder.Prefab("main", typeof(UnityEngine.UI.Image)).transform.SetParent(figure.transform, false);
			}
			foreach (var (name, surface) in new[] { ("Floor", Studio.LAYOUT_TYPE.FLOOR), ("FloorTable", Studio.LAYOUT_TYPE.FLOOR), ("Wall", Studio.LAYOUT_TYPE.WALL), ("Celling", Studio.LAYOUT_TYPE.CELLING) })
			{
				PrefabParts["StudioItemImg_" + name] = new[] { typeof(StudioObjectImageView) };
				PrefabValues.Add(("Prefabs/Studio/Parts/Object/StudioItemImg_" + name, "_layoutType", surface));
				// A piece stands on nothing as it is loaded (its public parentObject is empty in the prefab).
				PrefabValues.Add(("Prefabs/Studio/Parts/Object/StudioItemImg_" + name, "parentObject", null));
			}
			PrefabValues.Add(("Prefabs/Studio/Parts/Object/StudioItemImg_FloorTable", "_isPlacableOn", true));
			// The studio shop's exchange modal holds its controller (named StudioFurnitureExchangeModalConroller); the modal shown for what was exchanged is the present modal's controller.
			PrefabParts["StudioFurnitureExchangeModal"] = new[] { typeof(StudioFurnitureExchangeModalConroller) };
			// Its count's step buttons, labelled on the prefab (the class sets them up by a handler, which names none), as the item exchange's.
			PrefabButtons.AddRange(new[] { ("Prefabs/Modal/Studio/StudioFurnitureExchangeModal", "maxButton", "＋"), ("Prefabs/Modal/Studio/StudioFurnitureExchangeModal", "minButton", "－") });
			PrefabParts["StudioGetInteriorModal"] = new[] { typeof(PresentReciveModalController) };
			// The room edit's piece detail (詳細, StudioItemDetailModal) holds its controller, named StudioItemModalController.
			PrefabParts["StudioItemDetailModal"] = new[] { typeof(StudioItemModalController) };
			// The furniture shop's and storage's tabs (background, floor, wall, ceiling) and their rows' buttons (the shop's trial and exchange, the storage's place and place more), labelled on the prefabs (their classes set them up by a handler, which names none).
			foreach (var modal in new[] { "StudioFurnitureShopModal", "StudioFurnitureStorageModal" })
				foreach (var (field, label) in new[] { ("bgTabButton", "背景"), ("floorTabButton", "床"), ("wallTabButton", "壁"), ("ceilingTabButton", "天井") }) PrefabButtons.Add(("Prefabs/Modal/Studio/" + modal, field, label));
			foreach (var (row, field, label) in new[] { ("StudioFurnitureShopView", "trialButton", "お試し"), ("StudioFurnitureShopView", "exchangeButton", "交換"), ("StudioFurnitureView", "btnDecide", "決定"), ("StudioFurnitureView", "btnContinuity", "続けて選択") }) PrefabButtons.Add(("Prefabs/Studio/Parts/" + row, field, label));
			// The studio page's buttons in the container of the mode the code shows them in (the code shows and hides the containers, transion*): the photo mode's and the room edit's (their headers and Start*), the visit's (its header; its badge is the visit screen's), the top's menu (the mode switches, the top's character, shop and help, whose other modes have their own, the top menu's like history with its badge, the top's visits) in the normal UI. btnUIRemove stays on the page (the room edit shows and hides it, and the visit keeps its UI toggle).
			const string studio = "Prefabs/Panel/STUDIO/StudioPanelController";
			Inside<StudioPanelController>(studio, "transionPhoto", "btnCharaSelect", "btnMotionChangeAll", "btnTimingSet", "btnLoadCharaSetting", "btnLoadMotionList", "btnPhotoHelp", "btnPhoto");
			Inside<StudioPanelController>(studio, "transionRoomEdit", "btnFurnitureStorage", "btnShopInRoomEdit", "btnRemoveAll", "btnStudioSet", "btnRoomEditHelp");
			Inside<StudioPanelController>(studio, "transionVisitOther", "visitUserView", "btnLike", "btnHistoryVisit", "gmoGoodCntBadgeVisit", "txtNewGoodCntVisit", "btnRandomVisit", "btnFriendVisit", "btnIdSearchVisit", "btnFriendDetail", "txtFriendRequest", "btnBackMyRoom");
			Inside<StudioPanelController>(studio, "transionNormalUI", "btnRoomChange", "btnPhotoMode", "btnChara", "btnShop", "btnHelp", "btnLikeHistory", "gmoGoodCntBadge", "txtNewGoodCnt", "btnTopRandomVisit", "btnTopFriendList", "btnVisitIdSearch");
			// Their labels: the page's words (m_text Studio 1100-1304), else their DisplayNames (the top's visit, shop and like history buttons by those of the visit's and the room edit's that call the same handler; the help by the helps' common word).
			foreach (var (field, label) in new[] { ("btnChara", "キャラクター"), ("btnRoomChange", "ルーム変更"), ("btnPhotoMode", "撮影"), ("btnShop", "ショップ"), ("btnHelp", "ヘルプ"), ("btnLikeHistory", "いいね履歴"), ("btnTopRandomVisit", "ランダム訪問"), ("btnTopFriendList", "フレンド訪問"), ("btnVisitIdSearch", "ID検索"),
				("btnFurnitureStorage", "倉庫"), ("btnShopInRoomEdit", "ショップ"), ("btnRemoveAll", "全部片付ける"), ("btnStudioSet", "スタジオセット"), ("btnRoomEditHelp", "模様替えヘルプ"),
				("btnCharaSelect", "キャラクター"), ("btnMotionChangeAll", "全員モーション"), ("btnTimingSet", "タイミング"), ("btnPhoto", "シャッター"), ("btnLoadCharaSetting", "キャラセット"), ("btnLoadMotionList", "モーション一覧"), ("btnPhotoHelp", "撮影モードヘルプ"),
				("btnLike", "いいね"), ("btnHistoryVisit", "いいね履歴"), ("btnRandomVisit", "ランダム訪問"), ("btnFriendVisit", "フレンド訪問"), ("btnIdSearchVisit", "ID検索"), ("btnFriendDetail", "フレンド詳細"), ("btnBackMyRoom", "戻る") })
				PrefabButtons.Add((studio, field, label));
			// The studio set list's capture (the set's icon) is a prefab of its own that the list instantiates, not a part of the list; its camera renders into a texture the capture reads.
			var setList = Resources.Load<GameObject>("Prefabs/Modal/Studio/StudioFurnitureSetModal").GetComponent<StudioFurnitureSetModalController>();
			var captureField = FieldOf(typeof(StudioFurnitureSetModalController), "capturePrefab");
			Object.DestroyImmediate(((Component)captureField.GetValue(setList)).gameObject);
			var capture = Resources.Load<GameObject>("Prefabs/Studio/CaptureStudioIcon").GetComponent<CaptureStudioIcon>();
			FieldOf(typeof(CaptureView), "RenderTextureRef").SetValue(capture, new RenderTexture(720, 480, 24));
			captureField.SetValue(setList, capture);
		}

		/// <summary>The studio's photo and its edit menus. The photo's 撮影完了 modal (TwitterConfilmStudioModal) holds TwitterConfirmModalController and, as its child, the capture of the studio (TwitterCaptureStudio) with its camera's render texture. Each edit mode's item buttons (decide, cancel, put away, detail; the characters' motion) stand under its button animator, whose clips show them while its isSelect is on (a piece or a character chosen); the room edit's save and reset stand in the room edit's container. Their labels: the page's words (m_text Studio 1203, 1204), else the words of the code's options that call the same handler (保存する, キャンセル) or of the page's buttons that do the same for all (全部片付ける, 全員モーション), the detail by the details' common word.</summary>
		[HostParts]
		static void StudioPhotoParts()
		{
			const string photo = "Prefabs/Modal/Other/TwitterConfilmStudioModal", studio = "Prefabs/Panel/STUDIO/StudioPanelController";
			ShareModal(photo, typeof(TwitterConfirmModalController), typeof(TwitterCaptureStudio));
			var items = new[] { ("btnEditDecide", "決定"), ("btnEditCancel", "キャンセル"), ("btnEditRemove", "片付ける"), ("btnEditDetail", "詳細") };
			foreach (var (edit, own) in new[] { ("studioEditRoom", new (string, string)[0]), ("studioEditChara", new[] { ("btnMotionChange", "モーション") }) })
			{
				Inside<StudioPanelController>(studio, edit + ".buttonAnimator", items.Concat(own).Select(b => edit + "." + b.Item1).ToArray());
				foreach (var (field, label) in items.Concat(own)) PrefabButtons.Add((studio, edit + "." + field, label));
			}
			Inside<StudioPanelController>(studio, "transionRoomEdit", "studioEditRoom.btnEditConfilm", "studioEditRoom.btnEditReset");
			PrefabButtons.AddRange(new[] { (studio, "studioEditRoom.btnEditConfilm", "保存する"), (studio, "studioEditRoom.btnEditReset", "リセット") });
			EachFrame.Add(() =>
			{
				foreach (var edit in Object.FindObjectsOfType<StudioEditMode>())
					if (Field(edit, "buttonAnimator") is Animator menu && menu.gameObject.activeSelf != menu.GetBool("isSelect")) menu.gameObject.SetActive(menu.GetBool("isSelect"));
			});
		}

		/// <summary>A share modal's prefab (TwitterConfilm...Modal): its controller, and as its child the capture (named as its class) with its camera's render texture.</summary>
		static void ShareModal(string prefab, System.Type modal, System.Type capture)
		{
			var name = prefab.Substring(prefab.LastIndexOf('/') + 1);
			PrefabParts[name] = new[] { modal };
			Placeholder.Parts[name] = PrefabParts[name];
			var view = Placeholder.Prefab(capture.Name, capture);
			view.transform.SetParent(Resources.Load<GameObject>(prefab).transform, false);
			FieldOf(typeof(CaptureView), "RenderTextureRef").SetValue(view.GetComponent(capture), new RenderTexture(720, 480, 24));
		}

		/// <summary>Drags a studio piece with a finger as a player does: pressed where it stands on screen (the main camera's view of it), moved over a few frames to the screen point of a place in the world, then on by what the piece still lacks of that place (the studio draws a dragged piece a little aside of the finger, and a floor piece stays where it is dropped: the player watches the piece), lifted there (its pointer down, drags, pointer up).</summary>
		public static void DragPiece(Component piece, Vector3 to)
		{
			Vector2 from = Camera.main.WorldToScreenPoint(piece.transform.position), end = Camera.main.WorldToScreenPoint(to);
			var data = new PointerEventData(EventSystem.current) { pointerId = 0, position = from, pointerPress = piece.gameObject };
			ExecuteEvents.Execute(piece.gameObject, data, ExecuteEvents.pointerDownHandler);
			PlayerLoop.RunFrames(1);
			for (int i = 1; i <= 6; i++)
			{
				data.position = i <= 5 ? Vector2.Lerp(from, end, i / 5f) : data.position + end - (Vector2)Camera.main.WorldToScreenPoint(piece.transform.position);
				ExecuteEvents.Execute(piece.gameObject, data, ExecuteEvents.dragHandler);
				PlayerLoop.RunFrames(1);
			}
			ExecuteEvents.Execute(piece.gameObject, data, ExecuteEvents.pointerUpHandler);
			PlayerLoop.RunFrames(1);
		}

		/// <summary>The friend request button's look in each friend state of a studio user row (StudioFriendListView's state objects, as the prefab holds them: the button's label a state, m_text Friend 1002-1005).</summary>
		static readonly (string field, string label)[] StudioFriendStates = { ("objNotFriends", "フレンド申請"), ("objFriends", "フレンド"), ("objPendingFriends", "申請中"), ("objPendingApplyings", "申請を\n承認") };

		[HostParts]
		static void StudioVisitParts()
		{
			// The visit's ID input (StudioInputIDModal) carries the text input modal's controller, as the comment's wide one does; the like history (StudioGoodHistoryListModal) its controller (named StudioGoodHitoryModalController), its tabs labelled by their lists' names.
			PrefabParts["StudioInputIDModal"] = new[] { typeof(TextInputModalController) };
			PrefabParts["StudioGoodHistoryListModal"] = new[] { typeof(StudioGoodHitoryModalController) };
			PrefabButtons.AddRange(new[] { ("Prefabs/Modal/Studio/StudioGoodHistoryListModal", "btnReceiveTab", "もらった履歴"), ("Prefabs/Modal/Studio/StudioGoodHistoryListModal", "btnSendTab", "送った履歴") });
			// A user row of the friend list and the like history: the user's name on the row's button (a tap visits it); the friend request button shows the row's friend state, on the rows and on the visited user's view.
			Inside<StudioFriendListView>("Prefabs/Studio/Parts/StudioFriendListView", "btnDecide", "txtPlayerName");
			EachFrame.Add(() =>
			{
				foreach (var view in new[] { Resources.Load<GameObject>("Prefabs/Studio/Parts/StudioFriendListView").GetComponent<StudioFriendListView>(), (StudioFriendListView)Field(Resources.Load<GameObject>("Prefabs/Panel/STUDIO/StudioPanelController").GetComponent<StudioPanelController>(), "visitUserView") })
					foreach (var (field, label) in StudioFriendStates)
					{
						if (((GameObject[])Field(view, field))?.Length > 0) continue;
						var state = Placeholder.Prefab(field, typeof(UnityEngine.UI.Text));
						state.GetComponent<UnityEngine.UI.Text>().text = label;
						state.transform.SetParent(((Component)Field(view, "btnFriendRequest")).transform, false);
						FieldOf(typeof(StudioFriendListView), field).SetValue(view, new[] { state });
					}
			});
		}
	}
}