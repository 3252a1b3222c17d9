using System.Linq;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The achievements, missions and login bonus screens, opened from the running program: ACHIEVEMENTS
/// asks the server stand-in for achievement/top and lists the user's achievements with the master
/// data's titles; the constant tab's badge counts those cleared and not yet received, and an open
/// one shows its progress.
/// </summary>
[Collection("PlayerLoop")]
public class AchievementScreenTests
{
	[Fact]
	public void TheAchievementsCountWhatTheServerHasClearedAndNotReceived()
	{
		RunningGame.Run((server, lines) =>
		{
			// ms_achievement rows 1001, 1002, 2001, 2002: two cleared to receive, one open, one received.
			server.Achievements.Add(new ApiServer.Achievement { id = 1001, groupId = 1, value = 3, valueMax = 3 });
			server.Achievements.Add(new ApiServer.Achievement { id = 1002, groupId = 1, value = 4, valueMax = 10 });
			server.Achievements.Add(new ApiServer.Achievement { id = 2001, groupId = 2, value = 1, valueMax = 1 });
			server.Achievements.Add(new ApiServer.Achievement { id = 2002, groupId = 2, value = 5, valueMax = 5, received = true });

			RunningGame.Open("ACHIEVEMENTS");
			Assert.Equal("2", RunningGame.TextOf("txtReceiveNumConstant"));
			var texts = Object.FindObjectsOfType<Text>();
			Assert.Contains(texts, t => t.name == "txtAchievementName" && t.text == "ライブ10回");
			Assert.Contains(texts, t => t.name == "txtDegree" && t.text == "4/10");
		});
	}
}
