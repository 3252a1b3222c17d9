// The host's part of the Unity player, the tutorial's: what its prefabs hold, and the terms modal a
// first start shows after the title (a player reads it for a second and taps agree, its decide
// button).
using UnityEngine;

namespace Player
{
	public static partial class Host
	{
		/// <summary>The tutorial guide's prefab carries its messenger (TutorialManager.ShowNavigation loads it as a NaviMessenger); the live's unit select's centring (CenterOnChild) sits on its unit list's scroll content, where the list puts the unit views (the tutorial's play takes the centred unit from it); the profile's name holds its edit button (the name input's marker copies it and takes its button); the message modal's decide button is tapped as the terms' agree; the gasha result's next clip (nextTrigger: the next card, or all after a skip) ends with its event AnimationCheckNextStatus, which shows the cards got and ends the result (the tutorial goes on from there).</summary>
		[HostParts]
		static void TutorialParts()
		{
			PrefabParts["Naviusa"] = new[] { typeof(NaviMessenger) };
			PrefabSharedParts.Add(("Prefabs/Panel/LIVE/LiveUnitSelectPanelController", "centerOnChild", "dataViewList._scrollRect.m_Content"));
			PrefabParts["UserProfilePanelController.gmoUserName"] = new[] { typeof(ButtonComponent) };
			Taps[typeof(ButtonStandardModalController)] = "decideButton";
			var next = typeof(GashaResultPanelController).GetMethod("AnimationCheckNextStatus", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			EachFrame.Add(() =>
			{
				foreach (var result in Object.FindObjectsOfType<GashaResultPanelController>())
				{
					var animator = (Animator)Field(result, "myAnimator");
					if (animator == null || !animator.GetBool("nextTrigger")) continue;
					animator.SetBool("nextTrigger", false);
					next.Invoke(result, null);
				}
			});
		}
	}
}
