// The host's part for the live group: what the real prefabs of the song select and the spot select
// hold, and the clip event of the song select's change animation.
// The song select (LiveMusicSelectPanelController): its carousel is the content of its scroll view,
// one object holding the loop list (InfiniteLoopList, its InfiniteScroll) and the centring
// (CenterOnChild, the panel's centerOn), with a song view (MusicDataView) as the item the scroll
// copies (InfiniteScroll.itemBase); it is hidden until the panel has its song list
// (MakeScrollMusicView shows it, so the scroll makes its items from that list); the song views and
// the page's detail view hold the group tags' sprites (solo, duet, group: MusicDataView.Init
// indexes them); the difficulty buttons, one a
// difficulty from EASY to C_EXPERT, the easiest first (LiveGroupDisplayController keys them by
// difficulty and takes them so ordered; the carnival mode's lives use the same displayer).
// musicChangeAnimator's "musicChanged" state calls AnimUpdateStageInfo (the centred song's info and
// difficulties shown): the host sends it when the panel sets the trigger, and the transition
// consumes the trigger. The spot select's row (Prefabs/Map/Parts/SpotDataView_Live) holds its view,
// LiveSpotDataView (the live spot select takes its rows as that SpotDataView).
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Host
	{
		const string LiveMusicSelect = "Prefabs/Panel/LIVE/LiveMusicSelectPanelController";

		[HostParts]
		static void LiveParts()
		{
			PrefabParts["SpotDataView_Live"] = new[] { typeof(LiveSpotDataView) };
			HiddenParts[LiveMusicSelect] = "loopComponent";
			PrefabArrays.Add((LiveMusicSelect, "detailMusicView.tagSpList", 3));
			PrefabArrays.Add((LiveMusicSelect, "liveGroupDisplayer.difficultButtonList", 6));
			PrefabArrayValues.Add((LiveMusicSelect, "liveGroupDisplayer.difficultButtonList", "difficulty", new object[] { AppDefine.LIVE_DIFFICULTY.EASY, AppDefine.LIVE_DIFFICULTY.NORMAL, AppDefine.LIVE_DIFFICULTY.HARD, AppDefine.LIVE_DIFFICULTY.EXPERT, AppDefine.LIVE_DIFFICULTY.C_HARD, AppDefine.LIVE_DIFFICULTY.C_EXPERT }));

			// The panel is loaded as the game loads it (with the parts known so far), then its carousel is put together.
			foreach (var part in PrefabParts) Placeholder.Parts[part.Key] = part.Value;
			var panel = Resources.Load<GameObject>(LiveMusicSelect).GetComponent<LiveMusicSelectPanelController>();
			var loop = (InfiniteLoopList)Field(panel, "loopComponent");
			var scroll = (ScrollRect)Field(panel, "scrollRect");
			if (scroll.content != loop.transform)
			{
				Object.DestroyImmediate(scroll.content.gameObject);
				loop.transform.SetParent(scroll.transform, false);
				scroll.content = (RectTransform)loop.transform;
				Object.DestroyImmediate(((Component)Field(panel, "centerOn")).gameObject);
				FieldOf(panel.GetType(), "centerOn").SetValue(panel, loop.gameObject.AddComponent<CenterOnChild>());
				var item = Placeholder.Prefab("MusicDataView", typeof(MusicDataView));
				FillArray(item.GetComponent<MusicDataView>(), "tagSpList", 3);
				item.transform.SetParent(loop.transform, false);
				loop.GetComponent<InfiniteScroll>().itemBase = (RectTransform)item.transform;
			}

			// The change clip's event: the song's info follows the centred song.
			EachFrame.Add(() =>
			{
				foreach (var select in Object.FindObjectsOfType<LiveMusicSelectPanelController>())
				{
					var animator = (Animator)Field(select, "musicChangeAnimator");
					if (animator == null || !animator.GetBool("musicChanged")) continue;
					animator.SetBool("musicChanged", false);
					select.AnimUpdateStageInfo();
				}
			});
		}
	}
}
