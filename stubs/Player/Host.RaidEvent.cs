// The host's part of the Unity player, the raid event's: what its prefabs hold and the clip events
// its animators call.
using UnityEngine;

namespace Player
{
	public static partial class Host
	{
		/// <summary>The raid event 5's top view (Event/5/LiveRaidEvent5) is a LiveRaidEvent.</summary>
		[HostParts]
		static void RaidEventParts()
		{
			PrefabParts["LiveRaidEvent5"] = new[] { typeof(LiveRaidEvent) };
			PrefabParts["LiveRaidEvent.btnRanking"] = new[] { typeof(UnityEngine.UI.Image) };
			PrefabArrays.Add(("Event/5/LiveRaidEvent5", "miniBottle.bottlePercentImages", 5));
			PrefabArrays.Add(("Event/5/LiveRaidEvent5", "livelyGimmickController.percentSprites", 5));
			PrefabArrays.Add(("Event/5/LiveRaidEvent5", "welcomeCharacterParents", 2));
			PrefabParts["EventRaidLiveResultLiveItemView"] = new[] { typeof(EventLiveResultLiveItemView) };
			PrefabArrays.Add(("Prefabs/Event/Raid/EventRaidLiveResultLiveItemView", "tranSDCharaParentList", 6));
			PrefabArrays.Add(("Prefabs/Event/Raid/EventRaidLiveResultLiveItemView", "spotlightList", 6));
			ClipEnd<EventLiveResultLiveItemView>("StartCountUp", "startTrigger");
			PrefabParts["EventRewardPanelController.btnAllRewardGet"] = new[] { typeof(UnityEngine.UI.Image) };
			PrefabParts["EventPtRewardListDataView"] = new[] { typeof(EventPtRewardDataView) };
			ClipEnd<LiveRaidEvent>("AnimationShowTopCallBack", "showTopTrigger", "showTopItemGet");
		}
	}
}
