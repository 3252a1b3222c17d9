// The host's part of the Unity player, the tutorial's: what its prefabs hold, and the terms modal a
// first start shows after the title (a player reads it for a second and taps agree, its decide
// button).
using UnityEngine;

namespace Player
{
	public static partial class Host
	{
		/// <summary>The tutorial guide's prefab carries its messenger (TutorialManager.ShowNavigation loads it as a NaviMessenger); the message modal's decide button is tapped as the terms' agree.</summary>
		[HostParts]
		static void TutorialParts()
		{
			PrefabParts["Naviusa"] = new[] { typeof(NaviMessenger) };
			Taps[typeof(ButtonStandardModalController)] = "decideButton";
		}
	}
}
