// The host's parts of the home. The home's page (HomeTopPanelController) is saved hidden (shown as
// it is instantiated, once home/top has answered: its banner loop makes its items as it starts, from
// the banners of that answer); its welcome characters' talk windows hidden until they speak (TalkWindowView.Play shows them). Its banner list: its loop
// (BannerInfinateLoop with its InfiniteScroll) is the content of the page's scroll view (a
// UniScrollRect: the loop takes it as its parent and frees its movement) and holds the centring
// (CenterOnChild, the panel's bannerCenterOn, which the home turns every 120 frames), with a banner
// view (BannerDataView: its image and button) as the item the scroll copies, one banner wide.
// The app's preset files, which the player ships in its streaming
// assets (StreamingAssetsSetting.PRE_FILE_PATHS: the UI's sound banks, the databases, the loading
// image), here blank files, so that FileManager's preset copy goes through and the UI's sounds find
// their banks.
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Host
	{
		[HostParts]
		static void HomeParts()
		{
			EachFrame.Add(() =>
			{
				var panel = Resources.Load<GameObject>("Prefabs/Panel/HOME/HomeTopPanelController").GetComponent<HomeTopPanelController>();
				var loop = (BannerInfinateLoop)Field(panel, "bannerInfinateLoop");
				var scroll = (ScrollRect)Field(panel, "scroll");
				if (scroll.content == loop.transform) return;
				panel.gameObject.SetActive(false);
				Object.DestroyImmediate(scroll.content.gameObject);
				loop.transform.SetParent(scroll.transform, false);
				scroll.content = (RectTransform)loop.transform;
				scroll.vertical = false;
				Object.DestroyImmediate(((Component)Field(panel, "bannerCenterOn")).gameObject);
				FieldOf(panel.GetType(), "bannerCenterOn").SetValue(panel, loop.gameObject.AddComponent<CenterOnChild>());
				var item = Placeholder.Prefab("BannerDataView", typeof(BannerDataView));
				((RectTransform)item.transform).sizeDelta = new Vector2(640f, 200f);
				item.transform.SetParent(loop.transform, false);
				var infinite = loop.GetComponent<InfiniteScroll>();
				infinite.direction = InfiniteScroll.Direction.Horizontal;
				infinite.itemBase = (RectTransform)item.transform;
				foreach (string view in new[] { "welcomeCharaView", "welcomeCharaView2" }) ((Component)Field(panel, view + ".talkWindowView")).gameObject.SetActive(false);
			});
		}

		/// <summary>Writes the preset files (blank) under the run folder's streaming assets, as the installed app holds them.</summary>
		static void WritePresetFiles()
		{
			foreach (string path in StreamingAssetsSetting.PRE_FILE_PATHS)
			{
				string file = Path.Combine(DEFINE_FILE.STREAMING_ASSET_PATH, path);
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				if (!File.Exists(file)) File.WriteAllBytes(file, new byte[0]);
			}
		}
	}
}
