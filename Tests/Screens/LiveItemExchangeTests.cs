using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The live item event's exchange (EVENT_EXCHANGE of event 3) from the running program, reached by the event top's
/// exchange button: its rows are the event's m_event_exchange rows, paid with the event's macarons (m_event_exchange_cost);
/// an exchange confirmed and its effect tapped through gives the row's item, takes the macarons and counts the trade,
/// kept by the server and shown by the row.
/// </summary>
[Collection("PlayerLoop")]
public class LiveItemExchangeTests
{
	[Fact]
	public void AnItemIsExchangedForTheEventsMacarons()
	{
		RunningGame.Run((server, lines) =>
		{
			TapLater(Field<ButtonComponent>(OpenTop(), "exchangeButton"));
			Assert.True(PlayerLoop.RunUntil(() => Page() == "EVENT_EXCHANGE" && !Syrobex.PageManager.IsProcess() && Row(4) != null, 600), Page());
			PlayerLoop.RunFrames(30);
			// m_event_exchange 4: an AP drink for 3 macarons, 3 times; the new user holds 10 macarons.
			Assert.Equal(("残り3回", "所持：10"), (Field<UnityEngine.UI.Text>(Row(4), "txtremnantNum").text, HeldText(Row(4))));
			var user = server.FindUser(LoginManager.GetUuid());
			int drinks = user.consumableItems.GetValueOrDefault(101);
			TapLater(Field<ButtonComponent>(Row(4), "button"));
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<LiveItemEventExchangeConfirmModalController>() is LiveItemEventExchangeConfirmModalController m && m.displayed, 600), "the exchange was not confirmed");
			PlayerLoop.RunFrames(30);
			TapLater(Field<ButtonComponent>(Object.FindObjectOfType<LiveItemEventExchangeConfirmModalController>(), "decideButton"));
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<LiveItemEventExchangeEffectView>() != null, 600), "no exchange effect");
			PlayerLoop.RunFrames(30);
			TapLater(Field<ButtonComponent>(Object.FindObjectOfType<LiveItemEventExchangeEffectView>(), "tapButton"));
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<LiveItemEventExchangeResultModalController>() is LiveItemEventExchangeResultModalController m && m.displayed, 600), "the item got was not shown");
			var got = Field<ItemDataView>(Object.FindObjectOfType<LiveItemEventExchangeResultModalController>(), "itemDataView");
			Assert.Equal(("APドリンク", "1"), (Field<UnityEngine.UI.Text>(got, "txtItemName").text, Field<UnityEngine.UI.Text>(got, "txtItemCount").text));
			Assert.Equal((drinks + 1, 7, 1), (user.consumableItems[101], user.eventItems[810003], user.exchanges[4]));
			Assert.Equal(("残り2回", "所持：7"), (Field<UnityEngine.UI.Text>(Row(4), "txtremnantNum").text, HeldText(Row(4))));
		});
	}

	static LiveItemEventExchangeListDataView Row(int id) => Object.FindObjectsOfType<LiveItemEventExchangeListDataView>().FirstOrDefault(v => v.myData?.exchangeId == id && v.GetComponentInParent<ModalController>() == null);

	static string HeldText(LiveItemEventExchangeListDataView row) => Field<UnityEngine.UI.Text>(Field<PriceDataView[]>(row, "price")[0], "haveText").text;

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
