// The host's part for the character profile (APARTMENT_PROFILE, CmnCharaProfilePanelController):
// the clip event of its Animator. A tab (profile, voices, secrets, affinity) sets the trigger
// "switch", whose clip calls AnimationSwitchDetail to show that tab's view; the host takes the
// trigger and sends the event, as the animator's transition and clip do. The group list that the
// other menu opens (CHARA_PROFILE) shows a group's view (GroupDataView_<group id>, loaded as a
// GroupDataView): group 1's holds its members' views (GroupCharactorDataView, each with its
// serialized chara id), whose tap opens that character's profile. Its rank button (キャラランク) opens
// the rank modal, whose tabs show the rank's bonus and the rank-up rewards. A locked secret's
// release condition button opens CharaProfileReleaseConditonModal, whose class is named otherwise
// (CharaProfileReleasConditonModalController, spelled so).
using UnityEngine;

namespace Player
{
	public static partial class Host
	{
		/// <summary>The members that group 1's view shows, by their serialized chara ids.</summary>
		static readonly int[] GroupMembers = { 1, 2, 3 };

		[HostParts]
		static void ProfileParts()
		{
			ClipEnd<CmnCharaProfilePanelController>("AnimationSwitchDetail", "switch");
			// The profile's rank button and the rank modal's tabs, labelled by the page's words (m_text OtherPage 2104, Common 9101).
			const string rank = "Prefabs/Modal/Chara/CharaRankModal";
			PrefabButtons.AddRange(new[] { ("Prefabs/Panel/APARTMENT/CmnCharaProfilePanelController", "profileView.charaRankButton", "キャラランク"), (rank, "btnBonus", "属性値ボーナス"), (rank, "btnReward", "ランクアップ報酬") });
			// A secret row's read part (読む, its voice mark, NEW) in its released holder, its release condition (解放条件) in its locked one: the row shows the one its release shows.
			const string secret = "Prefabs/Common/Parts/CharaSecretListView";
			PrefabButtons.AddRange(new[] { (secret, "btnRead", "読む"), (secret, "btnReleaseCondi", "解放条件") });
			Inside<CharaSecretListView>(secret, "gmoRealeasd", "btnRead", "gmoVoice", "gmoNew");
			Inside<CharaSecretListView>(secret, "gmoNotReleased", "btnReleaseCondi");
			PrefabParts["CharaProfileReleaseConditonModal"] = new[] { typeof(CharaProfileReleasConditonModalController) };
			PrefabParts["GroupDataView_000001"] = new[] { typeof(GroupDataView) };
			Placeholder.Parts["GroupDataView_000001"] = PrefabParts["GroupDataView_000001"];
			var group = Resources.Load<GameObject>("Prefabs/Other/Parts/CharaProfile/GroupDataView_000001");
			FieldOf(typeof(GroupDataView), "groupId").SetValue(group.GetComponent<GroupDataView>(), 1);
			foreach (int id in GroupMembers)
			{
				var member = Placeholder.Prefab("Chara" + id, typeof(GroupCharactorDataView));
				member.transform.SetParent(group.transform, false);
				FieldOf(typeof(GroupCharactorDataView), "charaId").SetValue(member.GetComponent<GroupCharactorDataView>(), id);
			}
		}
	}
}
