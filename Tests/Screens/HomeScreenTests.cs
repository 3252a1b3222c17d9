using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The home group from the running program: after the start reaches HOME_TOP, its banners (the master
/// data's events in session, then its open gashas) turn by themselves, and the gasha's banner tapped
/// opens GASHA_TOP on that gasha; the present box
/// (HOME_PRESENT) lists the presents a new user holds (the start's and the first login bonus's) and counts them.
/// </summary>
[Collection("PlayerLoop")]
public class HomeScreenTests
{
	[Fact]
	public void ThePresentBoxCountsAndListsTheNewUsersPresents()
	{
		RunningGame.Run((server, lines) =>
		{
			var banners = Object.FindObjectsOfType<BannerDataView>();
			Assert.Equal(new[] { "ボックスイベント", "すごろくイベント", "ライブアイテムイベント", "育成イベント", "レイドイベント", "見本ガシャ" }, banners.Select(b => b.myData.title));
			var markers = Object.FindObjectsOfType<PagerMarker>();
			Assert.True(PlayerLoop.RunUntil(() => markers[1].State, 300), "the banners did not turn");
			Player.Host.Tap(RunningGame.Field<ButtonComponent>(banners[5], "button"));
			Assert.True(PlayerLoop.RunUntil(() => RunningGame.Page() == "GASHA_TOP" && !Syrobex.PageManager.IsProcess(), 1200), RunningGame.Page());
			Assert.True(PlayerLoop.RunUntil(() => RunningGame.TextOf("termText") == "2099/12/31 (木) 23:59", 300), "the gasha was not shown");
			var panel = RunningGame.Open("HOME_PRESENT");

			// The unread count the server sent over what five pages of 100 hold.
			Assert.Equal("3/500", RunningGame.TextOf("displayContentsText"));
			// Each row names its item from the master data (m_item 3, 101).
			var names = panel.GetComponentsInChildren<Text>().Where(t => t.name == "txtItemName").Select(t => t.text).ToArray();
			Assert.Equal(new[] { "ジュエル", "APドリンク", "ジュエル" }, names);
		});
	}
}
