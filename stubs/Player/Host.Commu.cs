// The host's part for the commu group (COMMU_TOP's sharing, the apartment's dormitory sets, wishes,
// glitter, the character profile and items used on characters): what the real prefabs hold besides
// the components named like them. Each sharing tab's parts lie in its group. The sharing history row's friend button is drawn by its own Image
// (HistoryListDataView greys it through that Image). The dormitory set list's centring (CenterOnChild)
// sits on the list's parent, where the list puts a view for each set (so a set is centred and the
// page shows it); that parent is the content of a sideways scroll view (a UniScrollRect), the sets
// laid out side by side as its layout group does. The header's back part is a button (HeaderController
// takes the ButtonComponent on gmoBack and makes it go back a page), as a player leaves a room's focus.
// A room's glitter (GlitterView) holds its Animator, whose pick-up clip ends in its End state once
// played (sent each frame).
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Host
	{
		[HostParts]
		static void CommuParts()
		{
			PrefabParts["HistoryListDataView.btnFriendButton"] = new[] { typeof(Image) };
			PrefabParts["AppHeaderController.gmoBack"] = new[] { typeof(ButtonComponent) };
			PrefabParts["Glitter"] = new[] { typeof(GlitterView) };
			// The sharing modal's count buttons, labelled on the prefab (the class sets them up by a handler, which names none): one more, one less, as many as can be given.
			foreach (var (field, label) in new[] { ("btnPlus", "＋"), ("btnMinus", "－"), ("btnMax", "MAX") }) PrefabButtons.Add(("Prefabs/Modal/Commu/HandoutCheckModal", field, label));
			EachFrame.Add(() =>
			{
				foreach (var glitter in UnityEngine.Object.FindObjectsOfType<GlitterView>())
				{
					var animator = (UnityEngine.Animator)FieldOf(typeof(GlitterView), "myAnimator").GetValue(glitter);
					if (glitter.isPlaying && animator != null && !animator.GetCurrentAnimatorStateInfo(0).IsName("End")) animator.Play("End");
				}
			});
			// The sharing page's tabs: each tab's list, its no-data notice and its sharing information lie in the tab's group, hidden with it when another tab shows.
			const string commuTop = "Prefabs/Panel/COMMU/CommuTopPanelController";
			Inside<CommuTopPanelController>(commuTop, "gmoScroungeListGroup", "scroungeListScroll", "gmoNoScroungeData", "handOutInformation");
			Inside<CommuTopPanelController>(commuTop, "gmoScroungeFriendListGroup", "scroungeListFriendScroll", "gmoNoFriendScroungeData", "handOutFriendInformation");
			Inside<CommuTopPanelController>(commuTop, "gmoScroungeHistoryGroup", "scroungeHistoryScroll", "gmoNoScroungeRecordData");
			Inside<CommuTopPanelController>(commuTop, "gmoHandoutHistoryGroup", "handoutHistoryScroll", "gmoNoHandoutRecordData");
			Inside<CommuTopPanelController>(commuTop, "gmoNoScroungeData", "txtNoScrounge");
			PrefabSharedParts.Add(("Prefabs/Panel/APARTMENT/ApartmentRoomMapListPanelController", "centerOn", "trnRoomMapList"));
			// The set list's content lies in its scroll view, a UniScrollRect scrolling sideways (the centring takes the scroll above it and centres a set once a swipe ends).
			var setListContent = FieldOf(typeof(ApartmentRoomMapListPanelController), "trnRoomMapList");
			var content = (RectTransform)setListContent.GetValue(Resources.Load<GameObject>("Prefabs/Panel/APARTMENT/ApartmentRoomMapListPanelController").GetComponent<ApartmentRoomMapListPanelController>());
			InSidewaysScroll(content, "RoomMapScrollView");
			// Its layout group lays the sets out side by side in their order, a screen's width apart (the engine stand-in computes no layout; a set's place is taken from its number, as the list adds them in order, so the sets being replaced on a rebuild do not count).
			EachFrame.Add(() =>
			{
				foreach (var list in Object.FindObjectsOfType<ApartmentRoomMapListPanelController>())
					foreach (var map in ((Transform)setListContent.GetValue(list)).GetComponentsInChildren<ApartmentRoomMapDataView>())
						if (map.listData != null) map.transform.localPosition = new Vector3((map.listData.deckNo - 1) * Screen.width, 0f, 0f);
			});
		}
	}
}
