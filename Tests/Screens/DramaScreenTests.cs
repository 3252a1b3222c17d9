using Server;
using Xunit;

/// <summary>
/// The drama group: DRAMA_TOP opened from the running program (story/top/index answered by the server
/// stand-in) shows the release missions of a story whose mission reward the server reports as newly
/// received: the mission modal's title names the story from the master data (work, chapter, story),
/// its mission row the server's text.
/// </summary>
[Collection("PlayerLoop")]
public class DramaScreenTests
{
	[Fact]
	public void TheDramaTopShowsTheStoryMissionTheServerReportsAsReceived()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			user.storyMissions.Add(new ApiServer.StoryMission { mainStoryId = 10101, missionNo = 1, value = 3, cleared = true, received = true, text = "ライブを3回クリア" });
			RunningGame.Open("DRAMA_TOP");
			Assert.True(UnityEngine.PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.Count > 0, 60));
			Assert.Equal("はじまりの物語1章1話\n「最初の一歩」", RunningGame.TextOf("txtDramaTitle"));
			Assert.Equal("ライブを3回クリア", RunningGame.TextOf("txtMissionDescription"));
		});
	}
}
