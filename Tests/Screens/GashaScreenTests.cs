using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Syrobex;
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
			ShapeTopPrefab();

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

	/// <summary>
	/// The host's part: the blank placeholder of the gasha top prefab holds no roll buttons, and its
	/// one link (the step view's) is numbered 0, which the top takes for its first roll button. It is
	/// given what the panel's code takes the prefab to hold: a normal roll button whose rarity marks
	/// are a link (number 0) to the RarityView prefab, and the step view's link numbered 1000 (the
	/// numbers the top leaves alone, as no button's).
	/// </summary>
	static void ShapeTopPrefab()
	{
		var prefab = Resources.Load<GameObject>("Prefabs/Panel/GASHA/GashaTopPanelController");
		var top = prefab.GetComponent<GashaTopPanelController>();
		if (((GashaButton[])Field(top, "normalGashaButtonList").GetValue(top)).Length > 0) return;
		foreach (var link in prefab.GetComponentsInChildren<LinkPrefab>(true)) Field(link, "number").SetValue(link, 1000);
		var button = Placeholder.Prefab("GashaButton", null);
		button.transform.SetParent(prefab.transform, false);
		var rarity = Placeholder.Prefab("RarityLink", typeof(LinkPrefab)).GetComponent<LinkPrefab>();
		rarity.transform.SetParent(button.transform, false);
		Field(rarity, "prefabPath").SetValue(rarity, "Prefabs/Gasha/Parts/RarityView");
		Field(top, "normalGashaButtonList").SetValue(top, new[] { button.GetComponent<GashaButton>() });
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
