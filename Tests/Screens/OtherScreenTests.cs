using System.Linq;
using Syrobex;
using UnityEngine;
using Xunit;

/// <summary>
/// The other menu, options and tutorial screens, opened from the running program: OTHER_TOP, whose
/// profile button opens USER_PROFILE, which asks the server stand-in for user/profile and shows the
/// user that the server created (name and rank, sent with home/data/get).
/// </summary>
[Collection("PlayerLoop")]
public class OtherScreenTests
{
	[Fact]
	public void TheOtherMenusProfileShowsTheServersUser()
	{
		RunningGame.Run((server, lines) =>
		{
			RunningGame.Open("OTHER_TOP");
			// The menu's buttons stand in OtherTopPanelController.MenuButton's order: 15 is UserProfile.
			Player.Host.Tap(Object.FindObjectsOfType<ButtonComponent>().Single(b => b.name == "menuButtonArray15"));
			Assert.True(PlayerLoop.RunUntil(() => !PageManager.IsProcess() && PageManager.Instance.currentPanelCtrl?.panelDispOpt.panelName == "USER_PROFILE", 1200));

			Assert.Contains("user/profile", server.Received);
			var user = server.FindUser(LoginManager.GetUuid());
			Assert.Equal(user.name, RunningGame.TextOf("txtPlayerName"));
			Assert.Equal(user.rank.ToString(), RunningGame.TextOf("txtPlayerRank"));
		});
	}
}
