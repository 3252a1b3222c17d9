using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The growth event (event 6 of the master data, type 3) from the running program, chosen from the
/// home's event list while it is in session. Its first top (event/003/top) gives the user the event's
/// card, which the card's modal shows once event/init is done; the reward and item modals and the
/// event's help follow, closed by the player. The user stands on stage 1, the first of the event's
/// three stages, the others locked.
/// </summary>
[Collection("PlayerLoop")]
public class GrowthEventTests
{
	[Fact]
	public void TheGrowthEventsTopIsReachedFromTheHomesEventListAndGivesItsCard()
	{
		RunningGame.Run((server, lines) =>
		{
			var top = OpenGrowthTop();
			Assert.Equal("EVENT_TOP", Page());
			Assert.Equal(new[] { "event/003/top", "event/init" }, server.Received.Where(c => c.StartsWith("event/")));
			Assert.Contains(1020201, server.FindUser(LoginManager.GetUuid()).cards);
			Assert.True(Field<ButtonComponent>(top, "boardButton").gameObject.activeSelf);   // the card's board: shown once the card is held
			var stages = Field<EventGrowthStageView[]>(top, "stageArray");
			Assert.Equal(new[] { false, true, true }, stages.Skip(1).Select(s => Field<GameObject>(s, "gmoLock").activeSelf));
		});
	}

	/// <summary>From HOME_TOP, the event list's growth event, then the modals of the first visit closed as a player closes them: the event card's (once its show is over), the reward's, the items', the help's.</summary>
	static EventGrowthTopView OpenGrowthTop()
	{
		PlayerLoop.RunFrames(30);
		Player.Host.Tap(Field<ButtonComponent>(Field<EventTopButton>(Syrobex.PageManager.Instance.currentPanelCtrl, "createEventButton"), "btnEventTop"));
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<EventListDataView>().Any(v => Field<MstEventData>(v, "mdata")?.eventId == 6), 300), "the event list did not list the growth event");
		PlayerLoop.RunFrames(30);
		TapLater(Field<ButtonComponent>(Object.FindObjectsOfType<EventListDataView>().First(v => Field<MstEventData>(v, "mdata")?.eventId == 6), "button"));
		CloseModal<EventGrowthGetCardModal>("decideButton");
		CloseModal<EventRewardGetModalController>("cancelButton");
		CloseModal<GetItemListModalController>("cancelButton");
		CloseModal<EventTutrialModalController>("cancelButton");
		return Object.FindObjectOfType<EventGrowthTopView>();
	}

	static void CloseModal<T>(string button) where T : ModalController
	{
		Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is T m && m.displayed, 1200), typeof(T).Name + " did not open");
		var modal = AppMgrs.modal.currentModalCtrl.Last();
		PlayerLoop.RunFrames(60);
		TapLater(Field<ButtonComponent>(modal, button));
		Assert.True(PlayerLoop.RunUntil(() => modal == null, 600), typeof(T).Name + " did not close");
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
			var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) return (T)f.GetValue(target);
		}
		return default;
	}
}
