using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The achievements, missions and login bonus screens, opened from the running program: ACHIEVEMENTS
/// asks the server stand-in for achievement/top and lists the master data's achievements with the new
/// user's records (a live cleared, a story read); the constant tab's badge counts those cleared and not
/// yet received, and an open one shows its progress.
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
			var texts = Object.FindObjectsOfType<Text>();
			Assert.Contains(texts, t => t.name == "txtAchievementName" && t.text == "ライブ10回");
			Assert.Contains(texts, t => t.name == "txtDegree" && t.text == "1/10");
		});
	}
}
