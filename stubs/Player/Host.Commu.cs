// The host's part for the commu group (COMMU_TOP's sharing, the apartment's dormitory sets, wishes,
// glitter, the character profile and items used on characters): what the real prefabs hold besides
// the components named like them. The sharing history row's friend button is drawn by its own Image
// (HistoryListDataView greys it through that Image). The dormitory set list's centring (CenterOnChild)
// sits on the list's parent, where the list puts a view for each set (so a set is centred and the
// page shows it). The header's back part is a button (HeaderController takes the ButtonComponent on
// gmoBack and makes it go back a page), as a player leaves a room's focus. A room's glitter
// (GlitterView) holds its Animator, whose pick-up clip ends in its End state once played (sent each frame).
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
			EachFrame.Add(() =>
			{
				foreach (var glitter in UnityEngine.Object.FindObjectsOfType<GlitterView>())
				{
					var animator = (UnityEngine.Animator)FieldOf(typeof(GlitterView), "myAnimator").GetValue(glitter);
					if (glitter.isPlaying && animator != null && !animator.GetCurrentAnimatorStateInfo(0).IsName("End")) animator.Play("End");
				}
			});
			PrefabSharedParts.Add(("Prefabs/Panel/APARTMENT/ApartmentRoomMapListPanelController", "centerOn", "trnRoomMapList"));
		}
	}
}
