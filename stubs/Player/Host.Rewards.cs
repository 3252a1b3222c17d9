// The host's parts of the rewards screens (the login bonus modal, the present box, achievements and
// their panel missions, the item list): what their prefabs hold and the clip events that end their steps.
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
	public static partial class Host
	{
		/// <summary>The login bonus modal's stamps (Prefabs/LoginBonus/LoginStampView holds a LoginBonusStampDataView) and its talk window, hidden until the stamp's line is played (TalkWindowView types a line as it is shown); the news modal that follows it, a badge for each news category (NotificationTopModalController.TabCategory None to Bug); the item list's rows (Prefabs/Other/Parts/ItemListView holds an OtherItemListView); the panel mission exchange's confirmation (Prefabs/Modal/Other/PanelMissionExchangeConfilmModal holds a PanelMissionExchangeConfirmModalController); the achievements' birthday tabs (Prefabs/Other/Parts/AchievementTabButton holds an AchievementsTabButton); the achievements' panel missions (Prefabs/Other/Parts/PanelMission holds a PanelMissionController, with its not-released message in a box of its own, which PanelMissionController.SetNotReleaseMessage shows and hides: the host boxes it as the prefab is loaded for a run), a mission panel's receive clip, whose event OnAnimationFinish ends it once its animator's "Recive" trigger is set, and the panel missions' complete clip (trigger "Complete"), whose last event OnCompleteAnimationFinish shows the complete reward's button; the present box's list and history views holding their own buttons and warnings (the history's hidden until shown), and the achievements' list inside its background (hidden under the panel missions).</summary>
		[HostParts]
		static void RewardsParts()
		{
			PrefabParts["LoginStampView"] = new[] { typeof(LoginBonusStampDataView) };
			HiddenParts["Prefabs/Modal/LoginBonus/LoginBonusModal"] = "talkView";
			PrefabArrays.Add(("Prefabs/Modal/Home/NotificationTopModal", "gmoBadgeArray", 6));
			PrefabParts["ItemListView"] = new[] { typeof(OtherItemListView) };
			PrefabParts["PanelMission"] = new[] { typeof(PanelMissionController) };
			PrefabParts["AchievementTabButton"] = new[] { typeof(AchievementsTabButton) };
			PrefabParts["PanelMissionExchangeConfilmModal"] = new[] { typeof(PanelMissionExchangeConfirmModalController) };
			InOwnHolder<PanelMissionController>("Prefabs/Other/Parts/PanelMission", "txtNotReleaseMessage");
			// The present box's list buttons and warning in its list's holder, the history's in the history's (the page shows one of them), its buttons labelled.
			const string present = "Prefabs/Panel/HOME/PresentPanelController";
			Inside<PresentPanelController>(present, "gmoMailList", "btnReciveAll", "btnToMailHistory", "warningText");
			Inside<PresentPanelController>(present, "gmoMailHistory", "btnToMailList", "historyWarningText");
			HiddenParts[present] = "gmoMailHistory";
			PrefabButtons.AddRange(new[] { (present, "btnReciveAll", "全て受け取る"), (present, "btnToMailHistory", "受取履歴へ"), (present, "btnToMailList", "未受取へ") });
			// The achievements' list and its empty object in their background (hidden under the panel missions).
			Inside<AchievementsPanelController>("Prefabs/Panel/OTHER/AchievementsPanelController", "objBg", "trnAchieveList", "gmoNoData");
			ClipEnd<PanelMissionController>("OnCompleteAnimationFinish", "Complete");
			EachFrame.Add(() =>
			{
				foreach (var reward in UnityEngine.Object.FindObjectsOfType<MissionReward>())
				{
					var animator = (Animator)Field(reward, "animator");
					if (animator == null || !animator.GetBool("Recive")) continue;
					animator.SetBool("Recive", false);
					reward.OnAnimationFinish();
				}
			});
		}
	}
}
