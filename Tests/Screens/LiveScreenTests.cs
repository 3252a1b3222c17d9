using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The live group from the running program, as a new user plays it: the song select
/// (LIVE_MUSIC_SELECT) centres the new user's song (m_live 1001) and shows it with the default
/// stage (the live spot of the master data with the lowest order number, m_live_spot 102); play
/// leads to the spot select (LIVE_SPOT), decide to the final confirmation with the main unit
/// (LIVE_FINAL_CONFIRMATION), play there sends live/start: the server spends the live's AP
/// (m_live consume_ap 10 of the new user's 50), which the header shows (below the maximum: the
/// recovery time, not the overflow), and gives the play token that the game keeps for the live.
/// </summary>
[Collection("PlayerLoop")]
public class LiveScreenTests
{
	[Fact]
	public void ANewUserStartsItsSongFromTheSongSelect()
	{
		RunningGame.Run((server, lines) =>
		{
			RunningGame.Open("LIVE_MUSIC_SELECT");
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<Text>().Any(t => t.name == "musicName" && t.transform.parent.name == "detailMusicView" && t.text == "はじまりの歌"), 300));
			var spot = Object.FindObjectOfType<SpotDataView>();
			Assert.Equal("川辺の舞台", spot.GetComponentsInChildren<Text>().Single(t => t.name == "txtName" && t.transform.parent == spot.transform).text);

			Tap("playButton");
			Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_SPOT", 600), Page());
			Tap("decideButton");
			Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_FINAL_CONFIRMATION", 600), Page());
			Assert.True(HeaderObject("gmoActionPtOver").activeSelf);
			Tap("playButton");
			// The header shows AP below its maximum (the recovery time, not the overflow) once the answer is in.
			Assert.True(PlayerLoop.RunUntil(() => MusicInterface.Instance.liveToken != string.Empty && HeaderObject("gmoActionPtRepairTime")?.activeSelf == true && HeaderObject("gmoActionPtOver")?.activeSelf == false, 600));

			var user = server.FindUser(LoginManager.GetUuid());
			Assert.Equal(40, user.ap);
			Assert.Equal(user.play.token, MusicInterface.Instance.liveToken);
		});
	}

	static string Page() => Syrobex.PageManager.Instance.currentPanelCtrl?.panelDispOpt.panelName;

	static void Tap(string button) => Player.Host.Tap(Object.FindObjectsOfType<ButtonComponent>().Single(b => b.name == button && b.transform.parent == Syrobex.PageManager.Instance.currentPanelCtrl.transform));

	static GameObject HeaderObject(string name) => Object.FindObjectOfType<HeaderDataView>()?.GetComponentsInChildren<Transform>(true).Single(t => t.name == name).gameObject;
}
