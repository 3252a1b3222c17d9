using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The gasha group from the running program: the gasha top (GASHA_TOP) lists the gachas the server
/// stand-in offers; once the player taps the first one's banner and it is centred, its roll button
/// shows the roll count the server sent and the price of that roll's payment in the master data
/// (m_gacha_payment 2).
/// </summary>
[Collection("PlayerLoop")]
public class GashaScreenTests
{
	[Fact]
	public void TheGashaTopPricesTheServersRollFromTheMasterData()
	{
		RunningGame.Run((server, lines) =>
		{
			server.Gachas[1] = new Dictionary<int, int> { { 10, 2 } };

			RunningGame.Open("GASHA_TOP");
			// As a player, who looks for a second before tapping.
			PlayerLoop.RunFrames(60);
			var banner = Object.FindObjectsOfType<GashaTopListDataView>().Single();
			Tap((Component)Field(banner, "btn").GetValue(banner));
			PlayerLoop.RunFrames(120);

			Assert.Equal("10", RunningGame.TextOf("rollNumText"));
			Assert.Equal("450", RunningGame.TextOf("paymentNumText"));
		});
	}

	static FieldInfo Field(object target, string name)
	{
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
	}

	static void Tap(Component target)
	{
		var data = new PointerEventData(EventSystem.current) { pointerId = 0 };
		ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerDownHandler);
		ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerUpHandler);
		ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerClickHandler);
	}
}
