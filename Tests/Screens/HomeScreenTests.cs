using System.Linq;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The home group from the running program: after the start reaches HOME_TOP, the present box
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
			var panel = RunningGame.Open("HOME_PRESENT");

			// The unread count the server sent over what five pages of 100 hold.
			Assert.Equal("3/500", RunningGame.TextOf("displayContentsText"));
			// Each row names its item from the master data (m_item 3, 101).
			var names = panel.GetComponentsInChildren<Text>().Where(t => t.name == "txtItemName").Select(t => t.text).ToArray();
			Assert.Equal(new[] { "ジュエル", "APドリンク", "ジュエル" }, names);
		});
	}
}
