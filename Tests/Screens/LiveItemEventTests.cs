using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class LiveItemEventTests
{
	[Fact]
	public void TheEventLiveSpendsMacaronsAndGivesTheGradesPointsKeptByTheServer()
	{
		RunningGame.Run((server, lines) =>
		{
			TapLater(Field<ButtonComponent>(OpenTop(), "btnEventLive"));
			Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_MUSIC_SELECT" && !Syrobex.PageManager.IsProcess(), 600), Page());
			PlayerLoop.RunFrames(120);
			TapLater(Button("playButton"));
			// The boost asked (x1 kept), then the event's stage: the final confirmation.
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<LiveEventItemBoostModalController>() is LiveEventItemBoostModalController m && m.displayed, 600), "the boost was not asked");
			PlayerLoop.RunFrames(30);
			TapLater(Field<ButtonComponent>(Object.FindObjectOfType<LiveEventItemBoostModalController>(), "decideButton"));
			Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_FINAL_CONFIRMATION" && !Syrobex.PageManager.IsProcess(), 600), Page());
			var play = new RhythmStage();
			PlayerLoop.RunFrames(120);
			TapLater(Button("playButton"));
			Assert.True(PlayerLoop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "OtoGame", 1800), Page());
			var user = server.FindUser(LoginManager.GetUuid());
			// m_event_live (3, 1001) takes 2 of the new user's 10 macarons, and no AP.
			Assert.Equal((8, 50), (user.eventItems[810003], user.ap));
			Assert.True(play.PlayToResult());
			Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_RESULT", 1200), Page());
			for (int i = 0; i < 15 && Page() == "LIVE_RESULT"; i++)
			{
				PlayerLoop.RunFrames(60);
				System.Threading.Thread.Sleep(500);
				if (Page() == "LIVE_RESULT") TapLater(Field<ButtonComponent>(Syrobex.PageManager.Instance.currentPanelCtrl, "btnNext"));
			}
			// No note tapped: grade C, m_event_live's 60 points, kept by the server as the user's points in the event.
			Assert.True(PlayerLoop.RunUntil(() => Page() == "EVENT_LIVE_RESULT" && !Syrobex.PageManager.IsProcess(), 600), Page());
			Assert.Equal(60, user.eventPoints[3]);
			PlayerLoop.RunFrames(120);
			Assert.Equal(("60", "60"), (RunningGame.TextOf("txtEventGetPt"), RunningGame.TextOf("txtEventCumPt")));
			TapLater(Field<ButtonComponent>(Syrobex.PageManager.Instance.currentPanelCtrl, "screenButton"));
			Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_MUSIC_SELECT" && !Syrobex.PageManager.IsProcess(), 600), Page());
		});
	}

	/// <summary>The live item event's top (event 3), from the home's event list, its first visit's help closed.</summary>
	static LiveItemEventBase OpenTop()
	{
		PlayerLoop.RunFrames(30);
		Player.Host.Tap(Field<ButtonComponent>(Field<EventTopButton>(Syrobex.PageManager.Instance.currentPanelCtrl, "createEventButton"), "btnEventTop"));
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<EventListDataView>().Any(v => Field<MstEventData>(v, "mdata")?.eventId == 3), 300), "the event list did not list the live item event");
		PlayerLoop.RunFrames(30);
		TapLater(Field<ButtonComponent>(Object.FindObjectsOfType<EventListDataView>().First(v => Field<MstEventData>(v, "mdata")?.eventId == 3), "button"));
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<EventTutrialModalController>() is EventTutrialModalController m && m.displayed, 1200), "the event's help did not open");
		PlayerLoop.RunFrames(30);
		TapLater(Field<ButtonComponent>(Object.FindObjectOfType<EventTutrialModalController>(), "cancelButton"));
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<LiveItemEventBase>() is LiveItemEventBase t && !t.cantTransition, 1200), "the live item event's top did not open");
		PlayerLoop.RunFrames(30);
		return Object.FindObjectOfType<LiveItemEventBase>();
	}

	/// <summary>A player's next tap, a moment after the last (ButtonComponent drops a tap within 0.1 s of real time after another).</summary>
	static void TapLater(ButtonComponent button)
	{
		System.Threading.Thread.Sleep(250);
		PlayerLoop.RunFrame();
		Player.Host.Tap(button);
	}

	static ButtonComponent Button(string name) => Object.FindObjectsOfType<ButtonComponent>().Single(b => b.name == name && b.transform.parent == Syrobex.PageManager.Instance.currentPanelCtrl.transform);

	static string Page() => Syrobex.PageManager.Instance?.currentPanelCtrl?.panelDispOpt.panelName;

	static T Field<T>(object target, string name)
	{
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) return (T)f.GetValue(target);
		}
		return default;
	}
}
