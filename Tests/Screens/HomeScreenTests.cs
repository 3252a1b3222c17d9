using System.Linq;
using Server;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The home group from the running program: after the start reaches HOME_TOP, the present box
/// (HOME_PRESENT) lists the presents the server stand-in holds for the user and counts them.
/// </summary>
[Collection("PlayerLoop")]
public class HomeScreenTests
{
	[Fact]
	public void ThePresentBoxCountsAndListsTheServersPresents()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			user.presents.Add(new ApiServer.Present { itemId = 3, num = 50, message = "おわび" });
			user.presents.Add(new ApiServer.Present { itemId = 3, num = 10, message = "ログイン" });

			var panel = RunningGame.Open("HOME_PRESENT");

			// The unread count the server sent over what five pages of 100 hold.
			Assert.Equal("2/500", RunningGame.TextOf("displayContentsText"));
			// Each row names its item from the master data (m_item 3).
			var names = panel.GetComponentsInChildren<Text>().Where(t => t.name == "txtItemName").Select(t => t.text).ToArray();
			Assert.Equal(new[] { "ジュエル", "ジュエル" }, names);
		});
	}
}
