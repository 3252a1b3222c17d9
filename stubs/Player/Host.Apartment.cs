// The host's part for the apartment group: what the real prefabs of the apartment hold. The
// building (Building001, the default exterior) holds its rooms, each an ApartmentRoomView with its
// serialized room number (ApartmentView.GetRoomListArray takes them from under the building) and
// its button tagged Room (what drags are dropped on); the rooms' interior art, the characters' SD
// figures, the apartment's UniScrollRect and the drag lists' ones, the wish balloon's view, the focus room's Animator (its
// disappear transition ends in End, sent each frame), shortcut group and heart, the costume change
// and makeover effects (their clips end in End, sent each frame), the help view linked into the
// costume, makeover and use-item pages, the scene's manager with its effect managers. DragOnto drags
// a list's item onto a target as a player does. The room settings' pickers' はい takes touches on its
// ON part only (TouchedOnItsOnPart: off until a pick, a tap on it lands nowhere).
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
	public static partial class Host
	{
		/// <summary>The default building's rooms, by their serialized room numbers (neighbours differ by one, as CharaDataView reads them).</summary>
		static readonly int[] BuildingRooms = { 1, 2, 3, 4, 5, 6 };

		[HostParts]
		static void ApartmentParts()
		{
			// The outing's shortening: its slider's step buttons (the AP to spend), labelled on the prefab as the item exchange's.
			PrefabButtons.AddRange(new[] { (DEFINE_PREFAB.MODAL.APARTMENT.OUTING_TIME_SAVING, "slider.btnMax", "＋"), (DEFINE_PREFAB.MODAL.APARTMENT.OUTING_TIME_SAVING, "slider.btnMin", "－") });
			// The land fortune's share (snsButton): its modal as the studio photo's, with the fortune's capture.
			ShareModal("Prefabs/Modal/Other/TwitterConfilmFortuneModal", typeof(TwitterConfirmFortuneModalController), typeof(TwitterCaptureFortune));
			// A room's interior art (SDRoom<resource>, of the interiors' m_item resource ids) holds its room view.
			PrefabParts["SDRoom001"] = new[] { typeof(SDRoomView) };
			PrefabParts["SDRoom002"] = new[] { typeof(SDRoomView) };
			// The SD figures of the new user's other characters (their costumes 201, 301) as the first's.
			PrefabParts["sd_chara_c02_0001"] = new[] { typeof(SDCharaView) };
			PrefabParts["sd_chara_c03_0001"] = new[] { typeof(SDCharaView) };
			// A room's wish balloon (shown once its wish has been seen) holds its view.
			PrefabParts["WishView"] = new[] { typeof(ApartmentWishView) };
			// The apartment's scroll view is the game's UniScrollRect (the focus room takes it back as one).
			PrefabParts["ApartmentView.scroll"] = new[] { typeof(UniScrollRect) };
			// The lists that a page drags its items from onto a room scroll on the game's UniScrollRect (DragListItemPanelController takes its drag events).
			PrefabParts["DataViewListScrollComponent._scrollRect"] = new[] { typeof(UniScrollRect) };
			// The second costume of the new user's first character (costume 102, resource 2): its SD figure.
			PrefabParts["sd_chara_c01_0002"] = new[] { typeof(SDCharaView) };
			// The help line of the costume and makeover pages is a linked view (their OnCreateLinkPrefab takes it).
			PrefabLinks.Add(("Prefabs/Panel/APARTMENT/ApartmentCostumePanelController", "ApartmentCostumePanelController", "Prefabs/Apartment/Parts/ApartmentHelpView", 0));
			PrefabLinks.Add(("Prefabs/Panel/APARTMENT/ApartmentMakeoverPanelController", "ApartmentMakeoverPanelController", "Prefabs/Apartment/Parts/ApartmentHelpView", 0));
			PrefabLinks.Add(("Prefabs/Panel/APARTMENT/ApartmentUseItemPanelController", "ApartmentUseItemPanelController", "Prefabs/Apartment/Parts/ApartmentHelpView", 0));
			// The apartment scene holds its ApartmentManager (ApartmentScene.Awake takes the one there), whose effect managers the use-item page's drop makes its effect with.
			PrefabParts["ApartmentScene"] = new[] { typeof(ApartmentManager) };
			// A room's costume change and makeover effects carry their view; each clip plays once and ends in its End state (sent each frame), where the view removes itself.
			PrefabParts["ChangeClothesEffect"] = new[] { typeof(SDRoomEffectView) };
			PrefabParts["ReformEffect"] = new[] { typeof(SDRoomEffectView) };
			EachFrame.Add(() =>
			{
				foreach (var effect in Object.FindObjectsOfType<SDRoomEffectView>())
				{
					var animator = (Animator)FieldOf(typeof(SDRoomEffectView), "mAnimator").GetValue(effect);
					if (animator != null && !animator.GetCurrentAnimatorStateInfo(0).IsName("End")) animator.Play("End");
				}
			});
			// The focus room's own Animator: its disappear transition (bool "disappear") ends in the controller's End state, which the page waits for before it goes.
			PrefabParts["ApartmentFocusRoomPanelController"] = new[] { typeof(Animator) };
			EachFrame.Add(() =>
			{
				foreach (var focus in Object.FindObjectsOfType<ApartmentFocusRoomPanelController>())
				{
					var animator = focus.GetComponent<Animator>();
					if (animator != null && animator.GetBool("disappear") && !animator.GetCurrentAnimatorStateInfo(0).IsName("End")) animator.Play("End");
				}
			});
			// The focus room's shortcut (peek) button greys itself through its canvas group.
			PrefabParts["ApartmentFocusRoomPanelController.shorcutButton"] = new[] { typeof(Syrobex.AppendCanvasGroup) };
			// The outing monitor's arrival figure (gmoComplete) is animated: its open clip's end (AnimOpened) sets off its appear.
			PrefabParts["OutingMonitorModalController.gmoComplete"] = new[] { typeof(Animator) };
			// The heart that flies from a touched character to the closeness gauge is an image.
			PrefabParts["ApartmentFocusRoomPanelController.effectPrefab"] = new[] { typeof(UnityEngine.UI.Image) };
			// The building is loaded as the game loads it (with its view, PrefabParts' "Building001"), then given its rooms.
			Placeholder.Parts["Building001"] = PrefabParts["Building001"];
			var building = Resources.Load<GameObject>("Prefabs/Apartment/Building/Building001");
			foreach (int no in BuildingRooms)
			{
				var room = Placeholder.Prefab("Room" + no, typeof(ApartmentRoomView));
				room.transform.SetParent(building.transform, false);
				FieldOf(typeof(ApartmentRoomView), "roomNumber").SetValue(room.GetComponent<ApartmentRoomView>(), no);
				// What a drag is dropped on in the room (the pages that drag characters, costumes and interiors take "Room").
				((Component)FieldOf(typeof(ApartmentRoomView), "selectButton").GetValue(room.GetComponent<ApartmentRoomView>())).gameObject.tag = "Room";
			}
			// The room settings' map and the room map modal hold a link to a room's view for each room of the building, numbered by the room (their OnCreateLinkPrefab keys the views by it); a cell of the modal has its three backgrounds (empty, lived in, selected).
			foreach (var (map, view) in new[] { ("Prefabs/Apartment/Parts/ApartmentRoomMapDataView", "Prefabs/Apartment/Parts/MapRoomDataView"), ("Prefabs/Modal/Apartment/RoomSimpleMapModal", "Prefabs/Apartment/Parts/RoomSimpleMapView") })
			{
				var prefab = Resources.Load<GameObject>(map);
				foreach (int no in BuildingRooms)
				{
					var holder = Placeholder.Prefab("Room" + no, typeof(Syrobex.LinkPrefab));
					holder.transform.SetParent(prefab.transform, false);
					SetLink(holder, view, no);
				}
			}
			PrefabArrays.Add(("Prefabs/Apartment/Parts/RoomSimpleMapView", "bgSprits", 3));
			// The room map modal's close in its one-button row, its decide (its label txtDecideBtn on it, its own text blank), cancel, retry and removal check in its three-button row (the mode shows one row), its message in its window.
			const string simpleMap = "Prefabs/Modal/Apartment/RoomSimpleMapModal";
			Inside<RoomSimpleMapModalController>(simpleMap, "oneButton", "closeButton");
			Inside<RoomSimpleMapModalController>(simpleMap, "threeButton", "decideButton", "cancelButton", "retryButton", "confilmRemoveButton");
			Inside<RoomSimpleMapModalController>(simpleMap, "decideButton", "txtDecideBtn");
			PrefabButtons.Add((simpleMap, "decideButton", ""));
			Inside<RoomSimpleMapModalController>(simpleMap, "gmoWindow", "messageText");
			// The character picker's ribbon text sits in its ribbon, shown and hidden with it.
			Inside<ApartmentSettingCharaIconView>("Prefabs/Apartment/Parts/ApartmentSettingCharaIconView", "imgRibbon", "txtRibbon");
			// The auto-assign filter's team buttons are work logos.
			PrefabParts["TeamLogoButton"] = new[] { typeof(WorkLogoView) };
			// The room settings' talk window, which SetMessage shows, starts hidden; the navigator's line (messageText) is in it, hidden with it.
			const string roomSetting = "Prefabs/Panel/APARTMENT/ApartmentSettingRoomPanelController";
			HiddenParts[roomSetting] = "gmoWindow";
			Inside<ApartmentSettingRoomPanelController>(roomSetting, "gmoWindow", "messageText");
			// Its wording line (txtWording) is in its holder, hidden with it (the normal mode hides gmoWording).
			Inside<ApartmentSettingRoomPanelController>(roomSetting, "gmoWording", "txtWording");
			// The interior and character pickers' はい, off until a pick (State false), takes touches on its ON part only.
			TouchedOnItsOnPart<ApartmentInteriorSelectModalController>(DEFINE_PREFAB.MODAL.APARTMENT.SELECT_INTERIOR, "decideButton");
			TouchedOnItsOnPart<ApartmentCharaSelectModalController>(DEFINE_PREFAB.MODAL.APARTMENT.SELECT_CHARA, "decideButton");
			// The room settings' own Animator: each of its transitions (triggers Reform, AutoAssign, SelectRemove, Cancel) ends with a clip event that calls ChangePlayAnimationState, which frees the page's buttons again.
			var roomSettingAnimator = FieldOf(typeof(ApartmentSettingRoomPanelController), "topAnimator");
			EachFrame.Add(() =>
			{
				foreach (var setting in Object.FindObjectsOfType<ApartmentSettingRoomPanelController>())
				{
					var animator = (Animator)roomSettingAnimator.GetValue(setting);
					string trigger = animator == null ? null : new[] { "Reform", "AutoAssign", "SelectRemove", "Cancel" }.FirstOrDefault(animator.GetBool);
					if (trigger == null) continue;
					animator.SetBool(trigger, false);
					setting.ChangePlayAnimationState();
				}
			});
		}

		/// <summary>A prefab's button whose touch area is its ON part, as a real prefab's (each frame: a run loads the prefab anew): its gmoON holds an image that takes raycasts, its other graphics (its labels) take none; off (State false: gmoON hidden), a tap on it lands nowhere (Tap).</summary>
		static void TouchedOnItsOnPart<T>(string prefab, string button) where T : Component
		{
			EachFrame.Add(() =>
			{
				var part = (ButtonComponent)Field(Resources.Load<GameObject>(prefab).GetComponent<T>(), button);
				var on = (GameObject)FieldOf(typeof(ButtonComponent), "gmoON").GetValue(part);
				if (on.GetComponent<Image>() != null) return;
				foreach (var graphic in part.GetComponentsInChildren<Graphic>(true)) graphic.raycastTarget = false;
				on.AddComponent<Image>();
			});
		}

		/// <summary>Drags an item of a page's list out sideways and drops it on a target, as a player does: the finger down on the item (a touch begun, a frame), the list's scroll takes the drag (its begin with the item pressed, a move of a screen's width, its end), and the drop lands on what the pointer is over (the raycast the engine would make), the finger lifted there.</summary>
		public static void DragOnto(GameObject item, ScrollRect list, GameObject target)
		{
			var data = new PointerEventData(EventSystem.current) { pointerId = 0, pointerPress = item, position = Camera.main.WorldToScreenPoint(item.transform.position) };
			Input.SetTouches(new Touch { position = data.position, phase = TouchPhase.Began });
			PlayerLoop.RunFrames(1);
			Input.SetTouches(new Touch { position = data.position, phase = TouchPhase.Moved });
			ExecuteEvents.Execute(list.gameObject, data, ExecuteEvents.beginDragHandler);
			data.position += new Vector2(Screen.width, 0f);
			ExecuteEvents.Execute(list.gameObject, data, ExecuteEvents.dragHandler);
			PlayerLoop.RunFrames(30);
			data.pointerCurrentRaycast = new RaycastResult { gameObject = target };
			Input.SetTouches(new Touch { position = data.position, phase = TouchPhase.Ended });
			ExecuteEvents.Execute(list.gameObject, data, ExecuteEvents.endDragHandler);
			PlayerLoop.RunFrames(1);
			Input.SetTouches();
		}
	}
}
