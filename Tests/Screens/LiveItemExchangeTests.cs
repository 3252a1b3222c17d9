using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static RunningGame;

/// <summary>
/// The live item event's exchange (EVENT_EXCHANGE of event 3) from the running program, reached by the event top's
/// exchange button: its rows are the event's m_event_exchange rows, paid with the event's macarons (m_event_exchange_cost);
/// an exchange confirmed (its confirmation's row shows the cost) and its effect tapped through gives the row's item (a growth item to the user's growth items),
/// takes the macarons and counts the trade, kept by the server and shown by the row; a row with no trades left takes no tap.
/// </summary>
[Collection("PlayerLoop")]
public class LiveItemExchangeTests
{
	[Fact]
	public void AnItemIsExchangedForTheEventsMacarons()
	{
		RunningGame.Run((server, lines) =>
		{
			TapLater(Field<ButtonComponent>(LiveItemEventTests.OpenTop(), "exchangeButton"));
			Assert.True(PlayerLoop.RunUntil(() => Page() == "EVENT_EXCHANGE" && !Syrobex.PageManager.IsProcess() && Row(5) != null, 600), Page());
			PlayerLoop.RunFrames(30);
			// m_event_exchange 5: a birthstone (a growth item) for 5 macarons, once; the new user holds 10 macarons.
			Assert.Equal(("残り1回", "所持：10"), (Field<UnityEngine.UI.Text>(Row(5), "txtremnantNum").text, HeldText(Row(5))));
			Assert.DoesNotContain(Row(5).GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text.EndsWith("より交換可能"));
			var user = server.FindUser(LoginManager.GetUuid());
			int stones = user.growthItems.GetValueOrDefault(401001);
			Assert.Equal(("5", "1月の誕生石（SS）", "1"), Exchange(5));
			// The birthstone goes to the growth items (where the growth board reads them), not the consumables.
			Assert.Equal((stones + 1, false, 5, 1), (user.growthItems[401001], user.consumableItems.ContainsKey(401001), user.eventItems[810003], user.exchanges[5]));
			Assert.Equal(("残り0回", "所持：5"), (Field<UnityEngine.UI.Text>(Row(5), "txtremnantNum").text, HeldText(Row(5))));
			// The result closed, the row with no trades left takes no touch (the game's SetRaycastTarget(false)): its tap opens nothing and sends nothing.
			PlayerLoop.RunFrames(30);
			TapLater(Field<ButtonComponent>(Object.FindObjectOfType<LiveItemEventExchangeResultModalController>(), "decideButton"));
			Assert.True(PlayerLoop.RunUntil(() => !ModalMonoManager.IsExist && Row(5)?.gameObject.activeInHierarchy == true, 600), "the result did not close");
			PlayerLoop.RunFrames(30);
			int sent = server.Received.Count(c => c == "event/exchange");
			TapLater(Field<ButtonComponent>(Row(5), "button"));
			PlayerLoop.RunFrames(120);
			Assert.False(ModalMonoManager.IsExist, "the row with no trades left opened its confirmation");
			Assert.Equal((sent, 1, "EVENT_EXCHANGE"), (server.Received.Count(c => c == "event/exchange"), user.exchanges[5], Page()));
			Assert.Equal(("残り0回", "所持：5"), (Field<UnityEngine.UI.Text>(Row(5), "txtremnantNum").text, HeldText(Row(5))));
		});
	}

	/// <summary>The exchange's row tapped, its confirmation decided and its effect tapped through: the cost the confirmation's row shows, the item got and its number, as the result shows them.</summary>
	internal static (string, string, string) Exchange(int id)
	{
		TapLater(Field<ButtonComponent>(Row(id), "button"));
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<LiveItemEventExchangeConfirmModalController>() is LiveItemEventExchangeConfirmModalController m && m.displayed, 600), "the exchange was not confirmed");
		PlayerLoop.RunFrames(30);
		// The confirmation's row shows what the exchange costs, and no opening date while the exchange is open.
		var confirmation = Object.FindObjectOfType<LiveItemEventExchangeConfirmModalController>();
		string cost = Field<UnityEngine.UI.Text>(Field<PriceDataView[]>(Field<LiveItemEventExchangeListDataView>(confirmation, "view"), "price")[0], "priceText").text;
		Assert.DoesNotContain(confirmation.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text.EndsWith("より交換可能"));
		TapLater(Field<ButtonComponent>(confirmation, "decideButton"));
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<LiveItemEventExchangeEffectView>() != null, 600), "no exchange effect");
		PlayerLoop.RunFrames(30);
		TapLater(Field<ButtonComponent>(Object.FindObjectOfType<LiveItemEventExchangeEffectView>(), "tapButton"));
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<LiveItemEventExchangeResultModalController>() is LiveItemEventExchangeResultModalController m && m.displayed, 600), "the item got was not shown");
		var got = Field<ItemDataView>(Object.FindObjectOfType<LiveItemEventExchangeResultModalController>(), "itemDataView");
		return (cost, Field<UnityEngine.UI.Text>(got, "txtItemName").text, Field<UnityEngine.UI.Text>(got, "txtItemCount").text);
	}

	internal static LiveItemEventExchangeListDataView Row(int id) => Object.FindObjectsOfType<LiveItemEventExchangeListDataView>().FirstOrDefault(v => v.myData?.exchangeId == id && v.GetComponentInParent<ModalController>() == null);

	internal static string HeldText(LiveItemEventExchangeListDataView row) => Field<UnityEngine.UI.Text>(Field<PriceDataView[]>(row, "price")[0], "haveText").text;
}
