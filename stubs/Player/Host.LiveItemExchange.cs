// The host's part of the Unity player, the live item event's exchange (EVENT_EXCHANGE of event 3):
// what its prefabs (the event's asset bundles) hold and the clip its effect plays. The page
// (Event/3/LiveItemEventExchanges3) carries the exchange's LiveItemEventExchangesDataView; its rows
// (Event/3/LiveItemEventExchangeList3) a LiveItemEventExchangeListDataView with two price views (an
// exchange's costs); the confirmation (Event/3/LiveItemEventExchangeConfirmModal3) and the result
// (Event/3/LiveItemEventExchangeResultModal3) their modals' controllers; the effect
// (Event/3/LiveItemEventExchangeEffect3) its LiveItemEventExchangeEffectView, whose clip, started
// by a tap (Start) or skipped (Skip), ends in its End state (the page then shows the result).
using UnityEngine;

namespace Player
{
	public static partial class Host
	{
		/// <summary>The live item event's exchange's parts: its page's, rows', modals' and effect's views, the rows' price views, the effect's clip.</summary>
		[HostParts]
		static void LiveItemExchangeParts()
		{
			PrefabParts["LiveItemEventExchanges3"] = new[] { typeof(LiveItemEventExchangesDataView) };
			PrefabParts["LiveItemEventExchangeList3"] = new[] { typeof(LiveItemEventExchangeListDataView) };
			PrefabParts["LiveItemEventExchangeConfirmModal3"] = new[] { typeof(LiveItemEventExchangeConfirmModalController) };
			PrefabParts["LiveItemEventExchangeResultModal3"] = new[] { typeof(LiveItemEventExchangeResultModalController) };
			PrefabParts["LiveItemEventExchangeEffect3"] = new[] { typeof(LiveItemEventExchangeEffectView) };
			PrefabArrays.Add(("Event/3/LiveItemEventExchangeList3", "price", 2));
			var clip = FieldOf(typeof(LiveItemEventExchangeEffectView), "mAnimator");
			EachFrame.Add(() =>
			{
				foreach (var effect in Object.FindObjectsOfType<LiveItemEventExchangeEffectView>())
				{
					var animator = (Animator)clip.GetValue(effect);
					if (animator != null && (animator.GetBool("Start") || animator.GetBool("Skip")) && !animator.GetCurrentAnimatorStateInfo(0).IsName("End")) animator.Play("End");
				}
			});
		}
	}
}
