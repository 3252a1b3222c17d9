// The host's part of the Unity player, the raid event's: what its prefabs hold and the clip events
// its animators call. The raid top shows on showTopTrigger, or on showTopItemGet when total-point
// rewards were released since the last visit: its clip sets up the pot's bottles (OnLivelyGimmickInitialize:
// all of them at once after a release) and ends unlocking its buttons (AnimationShowTopCallBack); the
// change button's swap to the pot lets the bottles fall in (swapLivelyGimmick: OnShowLivelyGimmickObject),
// its swap back takes them out (swapCharaImage: OnDeleteGimmickObject); the pot button pushes the bottles
// once they are all in and still, and they come to rest again (the host stands for the pot's physics). The event live's result view starts counting the points up on
// startTrigger (StartCountUp).
using UnityEngine;

namespace Player
{
	public static partial class Host
	{
		/// <summary>The raid event 5's top view (Event/5/LiveRaidEvent5) is a LiveRaidEvent: its ranking button has an Image (greyed once the event ends), its mini bottle and its gimmick controller hold a sprite for each fill stage (0-4), two parents for the welcome characters, and no event item's image or name (a raid has no event item: the live item event's top shows one); the raid's live result view (Prefabs/Event/Raid/EventRaidLiveResultLiveItemView) is an EventLiveResultLiveItemView with a parent and a spotlight for each unit position; the reward page's all-get button has an Image, its rows (Prefabs/Event/Parts/EventPtRewardListDataView) carry an EventPtRewardDataView; the clips above (the top's: its show, the swaps to the pot and back).</summary>
		[HostParts]
		static void RaidEventParts()
		{
			PrefabParts["LiveRaidEvent5"] = new[] { typeof(LiveRaidEvent) };
			PrefabParts["LiveRaidEvent.btnRanking"] = new[] { typeof(UnityEngine.UI.Image) };
			PrefabArrays.Add(("Event/5/LiveRaidEvent5", "miniBottle.bottlePercentImages", 5));
			PrefabArrays.Add(("Event/5/LiveRaidEvent5", "livelyGimmickController.percentSprites", 5));
			PrefabArrays.Add(("Event/5/LiveRaidEvent5", "welcomeCharacterParents", 2));
			PrefabValues.Add(("Event/5/LiveRaidEvent5", "imgEventItem", null));
			PrefabValues.Add(("Event/5/LiveRaidEvent5", "txtEventItemName", null));
			PrefabParts["EventRaidLiveResultLiveItemView"] = new[] { typeof(EventLiveResultLiveItemView) };
			PrefabArrays.Add(("Prefabs/Event/Raid/EventRaidLiveResultLiveItemView", "tranSDCharaParentList", 6));
			PrefabArrays.Add(("Prefabs/Event/Raid/EventRaidLiveResultLiveItemView", "spotlightList", 6));
			ClipEnd<EventLiveResultLiveItemView>("StartCountUp", "startTrigger");
			PrefabParts["EventRewardPanelController.btnAllRewardGet"] = new[] { typeof(UnityEngine.UI.Image) };
			PrefabParts["EventPtRewardListDataView"] = new[] { typeof(EventPtRewardDataView) };
			ClipEnd<LiveRaidEvent>(new[] { "OnLivelyGimmickInitialize", "AnimationShowTopCallBack" }, "showTopTrigger", "showTopItemGet");
			ClipEnd<LiveRaidEvent>("OnShowLivelyGimmickObject", "swapLivelyGimmick");
			ClipEnd<LiveRaidEvent>("OnDeleteGimmickObject", "swapCharaImage");
			// The pot's physics: a pushed bottle falls back and comes to rest on the pot's floor (gravity and its collider), so the change button's swap back goes on.
			EachFrame.Add(() =>
			{
				foreach (var bottle in Object.FindObjectsOfType<LivelyGimmickObject>())
				{
					var body = (Rigidbody2D)FieldOf(typeof(LivelyGimmickObject), "objRigidBody2D").GetValue(bottle);
					if (body != null) body.velocity = body.velocity.magnitude < 0.05f ? Vector2.zero : body.velocity * 0.9f;
				}
			});
		}
	}
}
