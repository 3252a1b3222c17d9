using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial from the running program: a brand-new user's first start goes from the title
/// through the terms (agreed) to the tutorial's first page, which records step 1 with the server
/// and plays the first story (scenario 1010001); read to its end by taps, it records step 2 and the
/// tutorial goes on to the name input (USER_PROFILE, step 11).
/// </summary>
[Collection("PlayerLoop")]
public class TutorialScreenTests
{
	[Fact]
	public void ABrandNewUsersFirstStartAgreesToTheTermsAndBeginsTheTutorial()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			Assert.Contains("  tap ButtonStandardModalController.decideButton", lines);
			// The first page records step 1: the server and the game go on at step 2 (the first story).
			Assert.True(PlayerLoop.RunUntil(() => TutorialManager.tutorialStep == 2, 600), "step 1 was not recorded");
			Assert.Equal(2, user.tutorialStep);

			for (int taps = 0; taps < 10 && UnityEngine.Object.FindObjectOfType<AdventureViewer>() is AdventureViewer viewer; taps++)
			{
				PlayerLoop.RunFrames(60);
				Player.Host.Tap(viewer.tapButtonComponent);
			}
			Assert.True(PlayerLoop.RunUntil(() => !Syrobex.PageManager.IsProcess() && Syrobex.PageManager.Instance.currentPanelCtrl?.panelDispOpt.panelName == "USER_PROFILE", 1200), "the name input did not follow the story");
			Assert.Equal(11, user.tutorialStep);
		}, brandNew: true);
	}
}
