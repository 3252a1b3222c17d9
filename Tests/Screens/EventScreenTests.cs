using Xunit;

/// <summary>
/// The events group: EVENT_TOP opened from the running program picks the event running in the
/// master data (event 1, a box event) and shows its top view (event/004/top answered by the server
/// stand-in): the user's points in the event from the server, the name of the item the event's box
/// takes from the master data (m_event_box, m_item), and the first visit's event/init (asked once the
/// top's animation starts).
/// </summary>
[Collection("PlayerLoop")]
public class EventScreenTests
{
	[Fact]
	public void TheEventTopShowsTheRunningEventWithTheServersPoints()
	{
		RunningGame.Run((server, lines) =>
		{
			server.FindUser(LoginManager.GetUuid()).eventPoints[1] = 12345;
			RunningGame.Open("EVENT_TOP");
			Assert.Equal("12,345", RunningGame.TextOf("txtEventPtSum"));
			Assert.Equal("イベントボール", RunningGame.TextOf("txtEventItemName"));
			Assert.True(UnityEngine.PlayerLoop.RunUntil(() => server.Received.Contains("event/init"), 600), "event/init was not asked");
		});
	}
}
