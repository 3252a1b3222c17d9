using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The achievements, missions and login bonus screens, opened from the running program: ACHIEVEMENTS
/// asks the server stand-in for achievement/top and lists the master data's achievements with the
/// user's records (the new user's story read, the lives it clears); the constant tab's badge counts those
/// cleared and not yet received, and an open one shows its progress. A live played by taps raises the
/// lives' records and clears the panel mission of a live's clear.
/// </summary>
[Collection("PlayerLoop")]
public class AchievementScreenTests
{
	[Fact]
	public void TheAchievementsCountWhatTheNewUserHasClearedAndNotReceived()
	{
		RunningGame.Run((server, lines) =>
		{
			// ms_achievement rows 1001 (3 lives), 1002 (10 lives), 2001 (1 story), 2002 (5 stories): 2001 cleared to receive.
			RunningGame.Open("ACHIEVEMENTS");
			Assert.Equal("1", RunningGame.TextOf("txtReceiveNumConstant"));
			Assert.Equal(("0/3", "0/10", "1/5"), (Degree("ライブ3回"), Degree("ライブ10回"), Degree("ドラマ5話")));

			// The new user's song played by taps (live/result counts its clear): the lives' records show it, as the server keeps it.
			RunningGame.Open("LIVE_MUSIC_SELECT");
			RunningGame.PlayTheSong();
			RunningGame.Open("ACHIEVEMENTS");
			Assert.True(PlayerLoop.RunUntil(() => Degree("ライブ3回") == "1/3", 600), Degree("ライブ3回"));
			Assert.Equal(("1/10", "1/5"), (Degree("ライブ10回"), Degree("ドラマ5話")));
			var user = server.FindUser(LoginManager.GetUuid());
			Assert.Equal(1, user.records[1]);

			// Its panel mission (m_panel_mission 1, ライブを1回クリア: 30 jewels) cleared by the play, received with the new user's story's (2).
			RewardsScreenTests.OpenPanelMissions();
			Assert.Equal(new[] { "ライブを1回クリア", "ドラマを1話読む" }, RewardsScreenTests.CloseRewardPopups());
			Assert.Equal((1, 3000 + 30), (user.panelCounts[1], user.stone));
			Assert.Equal(new[] { 1, 2 }, user.panelsReceived.OrderBy(id => id));
		});
	}

	/// <summary>The progress an achievement's row shows (its txtDegree), by its name.</summary>
	static string Degree(string name)
	{
		var row = Object.FindObjectsOfType<AchievementDataView>().FirstOrDefault(v => v.GetComponentsInChildren<Text>().Any(t => t.name == "txtAchievementName" && t.text == name));
		return row?.GetComponentsInChildren<Text>().Single(t => t.name == "txtDegree").text;
	}
}
