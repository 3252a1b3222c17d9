// The host's part of the Unity player, the events': what their prefabs hold, and the clip events
// their animators call: the box event's top shows on its animator's showTopTrigger, whose clip ends
// with the event AnimationShowTopCallBack (it unlocks the top's buttons).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static partial class Host
	{
		/// <summary>The box event's guide figure (Event/1/Naviusa1, loaded by the event gasha) and the reward page's (Prefabs/Event/Parts/RewardNaviusa) carry the guide's view; the box event's top's show clip.</summary>
		[HostParts]
		static void EventsParts()
		{
			PrefabParts["Naviusa1"] = new[] { typeof(NaviusaView) };
			PrefabParts["RewardNaviusa"] = new[] { typeof(NaviusaView) };
			var shown = new HashSet<BoxGashaEventBase>();
			var showTop = typeof(BoxGashaEventBase).GetMethod("AnimationShowTopCallBack", BindingFlags.Instance | BindingFlags.NonPublic);
			EachFrame.Add(() =>
			{
				foreach (var top in Object.FindObjectsOfType<BoxGashaEventBase>())
				{
					var animator = (Animator)FieldOf(typeof(BoxGashaEventBase), "animator").GetValue(top);
					if (animator != null && animator.GetBool("showTopTrigger") && shown.Add(top)) showTop.Invoke(top, null);
				}
			});
		}
	}
}
