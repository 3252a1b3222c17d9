using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The raid event (event 5, type 5) from the running program: its top, reached from the home's event
/// button and the event list while it is in session (event/005/top; the first visit's help closed ends
/// with event/init), shows the user's points, the event's total (every user's points) and what the
/// next total-point reward (m_event_total_point_reward) still needs. Its event live, from the top's
/// event live button through the song select, the final confirmation and the play (live/start and
/// live/result with the event's id), gives the grade's m_event_live points, kept by the server and
/// counted up by the event's result (EVENT_LIVE_RESULT).
/// </summary>
[Collection("PlayerLoop")]
public class RaidEventTests
{
	[Fact]
	public void TheRaidTopIsReachedFromTheHomesEventButton()
	{
		RunningGame.Run((server, lines) =>
		{
			OpenRaidTop();
			Assert.Contains("event/005/top", server.Received);
			Assert.Contains(5, server.FindUser(LoginManager.GetUuid()).eventsInitialized);
			Assert.Equal(("0", "0", "100"), (RunningGame.TextOf("txtNowPt"), RunningGame.TextOf("nowTotalEventPt"), RunningGame.TextOf("totalRewardNextPtText")));
		});
	}

	[Fact]
	public void ARaidLivesPointsAreKeptAndShownByTheEventsResult()
	{
		RunningGame.Run((server, lines) =>
		{
			var top = OpenRaidTop();
			TapLater(Field<ButtonComponent>(top, "btnEventLive"));
			Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_MUSIC_SELECT" && !Syrobex.PageManager.IsProcess(), 1200), Page());
			PlayerLoop.RunFrames(120);
			TapLater(PanelButton("playButton"));
			Assert.True(PlayerLoop.RunUntil(() => Page() != "LIVE_MUSIC_SELECT" && !Syrobex.PageManager.IsProcess(), 1200), Page());
			Assert.Equal("LIVE_FINAL_CONFIRMATION", Page());
			PlayerLoop.RunFrames(60);
			var play = new RhythmStage();
			TapLater(PanelButton("playButton"));
			Assert.True(PlayerLoop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "OtoGame", 1800), Page());
			Assert.True(play.PlayToResult());
			Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_RESULT", 1200), Page());
			for (int i = 0; i < 15 && Page() == "LIVE_RESULT"; i++)
			{
				PlayerLoop.RunFrames(60);
				System.Threading.Thread.Sleep(500);
				if (Page() == "LIVE_RESULT") TapLater(Field<ButtonComponent>(Syrobex.PageManager.Instance.currentPanelCtrl, "btnNext"));
			}
			Assert.True(PlayerLoop.RunUntil(() => Page() == "EVENT_LIVE_RESULT" && !Syrobex.PageManager.IsProcess(), 1200), Page());
			// No note tapped: grade C, the raid's m_event_live 120 points, kept by the server as the user's and counted up by the event's result.
			Assert.Equal(120, server.FindUser(LoginManager.GetUuid()).eventPoints[5]);
			Assert.True(PlayerLoop.RunUntil(() => RunningGame.TextOf("txtEventGetPt") == "120", 600));
			Assert.Equal("120", RunningGame.TextOf("txtEventCumPt"));
		});
	}

	static ButtonComponent PanelButton(string name) => Object.FindObjectsOfType<ButtonComponent>().Single(b => b.name == name && b.transform.parent == Syrobex.PageManager.Instance.currentPanelCtrl.transform);

	/// <summary>From HOME_TOP, the event button, the event list's raid event, its first visit's help closed, to its top shown.</summary>
	static LiveRaidEvent OpenRaidTop()
	{
		PlayerLoop.RunFrames(30);
		Player.Host.Tap(Field<ButtonComponent>(Field<EventTopButton>(Syrobex.PageManager.Instance.currentPanelCtrl, "createEventButton"), "btnEventTop"));
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<EventListDataView>().Any(v => Field<MstEventData>(v, "mdata")?.eventId == 5), 300), "the event list did not list the raid event");
		PlayerLoop.RunFrames(30);
		TapLater(Field<ButtonComponent>(Object.FindObjectsOfType<EventListDataView>().First(v => Field<MstEventData>(v, "mdata")?.eventId == 5), "button"));
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<EventTutrialModalController>() is EventTutrialModalController m && m.displayed, 1200), "the event's help did not open on the first visit");
		PlayerLoop.RunFrames(30);
		TapLater(Field<ButtonComponent>(Object.FindObjectOfType<EventTutrialModalController>(), "cancelButton"));
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<LiveRaidEvent>() is LiveRaidEvent top && !top.cantTransition, 1200), "the raid event's top did not open");
		PlayerLoop.RunFrames(30);
		return Object.FindObjectOfType<LiveRaidEvent>();
	}

	/// <summary>A player's next tap, a moment after the last (ButtonComponent drops a tap within 0.1 s of real time after another).</summary>
	static void TapLater(ButtonComponent button)
	{
		System.Threading.Thread.Sleep(250);
		PlayerLoop.RunFrame();
		Player.Host.Tap(button);
	}

	static string Page() => Syrobex.PageManager.Instance?.currentPanelCtrl?.panelDispOpt.panelName;

	static T Field<T>(object target, string name)
	{
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null) return (T)f.GetValue(target);
		}
		return default;
	}
}
