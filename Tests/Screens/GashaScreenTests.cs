using System.Collections.Generic;
using System.Linq;
using Syrobex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The gasha group from the running program, as a new user plays it: GASHA_TOP offers the master
/// data's gasha (m_gacha 1, open by its m_gacha_schedule row); a roll of 10 (m_gacha_roll, paid with
/// m_gacha_payment 2: 450 jewels) confirmed in the jewel modal goes through GASHA_EFFECT to
/// GASHA_RESULT, and the cards drawn from the gasha's lineup are the user's; the result's point modal
/// shows the rolled gasha's point, and the result rolls again. The limited gasha
/// point's exchange (GASHA_EXCHANGE_TOP, its first visit's help closed, LIST, DETAIL) spends the new user's 300 points for a card,
/// shown the same way; the unlimited point's list, shown in the exchange top, hides its point buttons and exchanges its 150 points for jewels (too few: refused). The gasha top's and the exchange top's history modals list what was drawn and
/// exchanged. The host sends a closing modal's close-clip event, as it does while it runs.
/// </summary>
[Collection("PlayerLoop")]
public class GashaScreenTests
{
	[Fact]
	public void ARollOfTenSpendsTheJewelsAndAddsTheDrawnCards()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			RunningGame.Open("GASHA_TOP");
			Assert.Equal("3000", RunningGame.TextOf("txtStone"));
			PlayerLoop.RunFrames(60);
			Player.Host.Tap(Field<ButtonComponent>(Object.FindObjectsOfType<GashaTopListDataView>().Single(), "btn"));
			PlayerLoop.RunFrames(120);
			// A normal gasha: no step view, no step roll button.
			Assert.Empty(Object.FindObjectsOfType<GashaStepViewController>());
			Assert.False(Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "stepGashaButton").gameObject.activeInHierarchy);
			// 確率 lists the lineup's shares (weights 80 : 20): rarity 4's card 80 %, rarity 2's 20 %.
			Player.Host.Tap(RunningGame.Buttons(PageManager.Instance.currentPanelCtrl)["確率"]);
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<GashaProbabilityTarentDataView>().Length == 2, 1200));
			var odds = Object.FindObjectOfType<GashaProbabilityModalController>();
			Assert.Equal(new[] { "", "20.000%", "", "80.000%" }, Field<List<GameObject>>(odds, "gmoProbData").Zip(Field<List<Text>>(odds, "txtProbList"), (row, t) => row.activeSelf ? t.text : ""));
			Assert.Equal(new[] { "★★★★(★4) 80.000%", "★★☆☆(★2) 20.000%" }, Object.FindObjectsOfType<GashaProbabilityTarentDataView>().Select(v => Field<Text>(v, "txtRarity").text + " " + Field<Text>(v, "txtProbability").text));
			LiveScreenTests.TapModal<GashaProbabilityModalController>("閉じる");
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.Count == 0, 600));
			PlayerLoop.RunFrames(60);
			var ten = Object.FindObjectsOfType<GashaButton>().Single(b => b.gameObject.activeInHierarchy && b.GetComponentsInChildren<Text>().Any(t => t.name == "rollNumText" && t.text == "10"));
			Player.Host.Tap(ten.Button);
			Decide<StoneConsumptionModalController>();
			ThroughTheEffect();

			Assert.Equal(2550, user.stone);
			// The lineup (m_gacha_lineup) holds chara 3's two cards, which the result names.
			Assert.Contains(user.cards, c => c == 1030101 || c == 1030201);
			Assert.Equal("Aki Beniya", RunningGame.TextOf("txtCharaName"));
			Assert.Equal("2550", RunningGame.TextOf("txtStone"));
			// The rolled gasha's point (m_gacha_point 1: the new user's 300) is shown up by ten.
			Assert.Equal(("10", "310"), ThePointModal());

			// Twice more from the result (the second's effect played to its end); a repeat of the new user's card 1030101 raises its luck (raised_luck_point 1) up to its luck_max.
			for (int roll = 2; roll <= 3; roll++)
			{
				PlayerLoop.RunFrames(30);
				Player.Host.Tap(Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "btnGasha10"));
				Decide<StoneConsumptionModalController>();
				ThroughTheEffect(roll == 2);
				Assert.Equal(("10", (300 + 10 * roll).ToString()), ThePointModal());
			}
			Assert.Equal(1650, user.stone);
			Assert.Equal(10, user.cardStates[1030101].luck);

			// The shop's gasha point tab: the rolled gasha's point (m_gacha_point 1, item 701) is on, with its points.
			var shop = RunningGame.Open("SHOP_TOP");
			Player.Host.Tap(Field<ButtonComponent>(shop, "tabGashaExchange"));
			PlayerLoop.RunFrames(60);
			var point = Field<ShopTransitionButton>(Field<GashaExchangeView>(shop, "gashaExchangeViewer"), "kurodaPointButton");
			Assert.False(Field<GameObject>(point, "gmoGrayOut").activeInHierarchy);
			Assert.Equal("330", Field<Text>(point, "txtItemNum").text);
			// The limited point 702's button (out of session) is greyed: its cover takes the tap, nothing opens; the next tap, on point 701's, opens its exchange list.
			var greyed = Field<ShopTransitionButton>(Field<GashaExchangeView>(shop, "gashaExchangeViewer"), "shirodaPointButton");
			Assert.True(Field<GameObject>(greyed, "gmoGrayOut").activeInHierarchy);
			RunningGame.TapLater(Field<ButtonComponent>(greyed, "btn"));
			PlayerLoop.RunFrames(60);
			Assert.Equal("SHOP_TOP", RunningGame.Page());
			RunningGame.TapLater(Field<ButtonComponent>(point, "btn"));
			Assert.True(Shown("GASHA_EXCHANGE_LIST"));

			// Back on the gasha top, its history lists the thirty cards drawn.
			Player.Host.Tap(Field<ButtonComponent>(RunningGame.Open("GASHA_TOP"), "btnGashaHistory"));
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<GashaHistoryDataView>().Length == 30, 1200));
			Assert.All(Object.FindObjectsOfType<GashaHistoryDataView>(), row => Assert.Equal("見本ガシャ", Field<Text>(row, "txtGashaName").text));
			Assert.Equal("紅谷 秋", Field<Text>(Object.FindObjectsOfType<GashaHistoryDataView>()[0], "txtCardName").text);
		});
	}

	[Fact]
	public void AnExchangeSpendsTheLimitedPointsForTheCard()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			var top = RunningGame.Open("GASHA_EXCHANGE_TOP");
			// The first visit's help (SubTutorialModal: the page's help, one page) closed by its 閉じる.
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<SubTutorialModalController>()?.displayed == true, 600), "the exchange top's help did not open");
			var help = Object.FindObjectOfType<SubTutorialModalController>();
			Assert.Single(help.GetComponentsInChildren<SubTutorialImageView>());
			PlayerLoop.RunFrames(30);
			Player.Host.Tap(RunningGame.Buttons(help)["閉じる"]);
			Assert.True(PlayerLoop.RunUntil(() => help == null, 600), "the exchange top's help did not close");
			PlayerLoop.RunFrames(60);
			// The unlimited point's button (m_gacha_point 0: the new user's 150) shows its list in the page, of that point, without the point buttons; back shows them again.
			TapThePointButton("ガシャポイント", "150");
			var listPoint = Field<ItemDataView>(Field<GashaExchangeTopListDataView>(top, "listView"), "itemView");
			Assert.Equal(("ガシャポイント", "150"), (Field<Text>(listPoint, "txtItemName").text, Field<Text>(listPoint, "txtItemCount").text));
			Assert.True(Field<GashaExchangeTopListDataView>(top, "listView").gameObject.activeInHierarchy);
			Assert.Empty(Object.FindObjectsOfType<GashaExchangePointButton>());
			// Its row of jewels ×10 for 100 of the new user's 150 unlimited points (m_gacha_exchange 1): exchanged, the points left and the jewels held shown; again, 50 points short, refused in words.
			for (int i = 0; i < 2; i++)
			{
				Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.Count == 0, 600));
				PlayerLoop.RunFrames(30);
				Player.Host.Tap(Field<ButtonComponent>(Object.FindObjectsOfType<GashaExchangeItemListView>().Single(v => Field<Text>(Field<ItemDataView>(v, "itemView"), "txtItemName").text == "ジュエル×10"), "button"));
				LiveScreenTests.TapModal<ItemExchangeModalController>("決定");
				LiveScreenTests.TapModal<BuyItemModalController>("はい");
				if (i == 0) LiveScreenTests.TapModal<GetItemListModalController>("閉じる");
			}
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is ButtonStandardModalController m && m.displayed, 1200));
			Assert.StartsWith("ポイントが足りません。", Field<Text>(AppMgrs.modal.currentModalCtrl.Last(), "txtMessage").text.Replace("\n", ""));
			Assert.Equal((3010, 50), (user.stone, user.gachaPoints[0]));
			LiveScreenTests.TapModal<ButtonStandardModalController>("閉じる");
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.Count == 0, 600));
			Assert.Equal("50", Field<Text>(Field<ItemDataView>(Field<GashaExchangeTopListDataView>(top, "listView"), "itemView"), "txtItemCount").text);
			PlayerLoop.RunFrames(30);
			Player.Host.Tap(Field<ButtonComponent>(Object.FindObjectOfType<AppHeaderController>(), "backButton"));
			PlayerLoop.RunFrames(30);
			// The limited point's button (m_gacha_point 1: the new user holds 300 of it; points 2 and 3, limited too, are out of session) beside the unlimited one's, no blank template.
			Assert.Equal(2, Object.FindObjectsOfType<GashaExchangePointButton>().Length);
			TapThePointButton("限定ガシャポイント", "300");
			Assert.True(Shown("GASHA_EXCHANGE_LIST"));
			PlayerLoop.RunFrames(60);
			// The header shows the jewels got (3000 + 10).
			Assert.Equal("3010", RunningGame.TextOf("txtStone"));
			var row = Object.FindObjectsOfType<GashaExchangeListDataView>().Single(v => Field<MstGashaExchangeItemData>(v, "mstData").itemId == 1030201);
			Player.Host.Tap(Field<ButtonComponent>(row, "button"));
			Assert.True(Shown("GASHA_EXCHANGE_DETAIL"));
			PlayerLoop.RunFrames(60);
			Player.Host.Tap(Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "exchangeButton"));
			Decide<BuyItemModalController>();
			ThroughTheEffect();

			Assert.Contains(1030201, user.cards);
			Assert.Equal(0, user.gachaPoints[1]);
			Assert.Equal("Aki Beniya", RunningGame.TextOf("txtCharaName"));

			// The exchange top's history lists the exchange.
			Player.Host.Tap(Field<ButtonComponent>(RunningGame.Open("GASHA_EXCHANGE_TOP"), "historyButton"));
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<GashaExchageHistoryDataView>().Length == 1, 1200));
			Assert.Equal("紅谷 秋", Field<Text>(Object.FindObjectOfType<GashaExchageHistoryDataView>(), "txtCardName").text);
		});
	}

	/// <summary>The exchange top's point button that shows that point and amount, its 交換 tapped.</summary>
	static void TapThePointButton(string point, string amount)
	{
		var button = Object.FindObjectsOfType<GashaExchangePointButton>().Single(b => Field<Text>(Field<ItemDataView>(b, "itemView"), "txtItemName").text == point);
		Assert.Equal(amount, Field<Text>(Field<ItemDataView>(button, "itemView"), "txtItemCount").text);
		Player.Host.Tap(RunningGame.Buttons(button)["交換"]);
		PlayerLoop.RunFrames(30);
	}

	internal static bool Shown(string page)
	{
		return PlayerLoop.RunUntil(() => !PageManager.IsProcess() && PageManager.Instance.currentPanelCtrl?.panelDispOpt.panelName == page, 3000);
	}

	/// <summary>Waits for the confirmation modal, looks at it for a second and taps its decide button.</summary>
	internal static void Decide<T>() where T : ModalController
	{
		Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is T, 1200));
		PlayerLoop.RunFrames(60);
		Player.Host.Tap(Field<ButtonComponent>(AppMgrs.modal.currentModalCtrl.Last(), "decideButton"));
	}

	/// <summary>GASHA_EFFECT, skipped as a player may (or played: its tap screen tapped), to GASHA_RESULT.</summary>
	internal static void ThroughTheEffect(bool played = false)
	{
		Assert.True(Shown("GASHA_EFFECT"));
		PlayerLoop.RunFrames(60);
		Player.Host.Tap(Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, played ? "btnTapScreen" : "btnSkip"));
		Assert.True(Shown("GASHA_RESULT"));
	}

	/// <summary>GASHA_RESULT's cards skipped, its notice closed by itself; the point modal's point got and total, read and closed.</summary>
	static (string, string) ThePointModal()
	{
		PlayerLoop.RunFrames(30);
		Player.Host.Tap(Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "btnSkip"));
		Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is ButtonStandardModalController m && m.displayed, 600));
		// The notice has no buttons: it closes itself after 1.5 s (ButtonStandardModalController.waitSeconds).
		System.Threading.Thread.Sleep(1600);
		Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is GashaGetPointModalController m && m.displayed, 600));
		var modal = AppMgrs.modal.currentModalCtrl.Last();
		var shown = (Field<Text>(modal, "getEventItemNumText").text, Field<Text>(modal, "totalEventItemNumText").text);
		PlayerLoop.RunFrames(30);
		Player.Host.Tap(Field<ButtonComponent>(modal, "cancelButton"));
		Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.Count == 0, 600));
		return shown;
	}

	internal static T Field<T>(object target, string name)
	{
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
			if (f != null) return (T)f.GetValue(target);
		}
		return default(T);
	}
}
