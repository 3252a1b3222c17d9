using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Syrobex;
using Xunit;

/// <summary>
/// The shop screens, opened from the running program: SHOP_TOP asks the server stand-in for
/// gacha/exchange/top and shows its manager (chara 102 of the master data set), who says one of the
/// master data's shop lines (voice type 1303) in the talk window. The billing stand-in answers
/// unpaid: a jewel purchase for money ends with nothing added; the purchase box's notice closes by its 閉じる (no はい) and the box after it. The jewel shop (JEWEL_SHOP) sells the
/// master data's item packs (m_shop_item of shop type 3) for jewels, listed in its purchase history and the jewel use history (its rows, and no "no data" text beside them); once a limited pack sells out, an unlimited row shows no count.
/// The recycle shop (RECYCLE_SHOP, reached from the shop top's exchange tab) exchanges recycle points
/// (m_item 601) for items and turns communication items into recycle points, which the card detail's
/// training view gives a card as exp. The shop tab's AP recovery uses an AP drink (its count's キャンセル first closing it unused). The exchange tab's TSUKI_TUNES sells a song for a music ticket,
/// and its CONTINUE_POINT a card (CARD_EXCHANGE) for event continuation points.
/// </summary>
[Collection("PlayerLoop")]
public class ShopScreenTests
{
	[Fact]
	public void TheShopTopsManagerSaysAShopLineOfTheMasterData()
	{
		RunningGame.Run((server, lines) =>
		{
			RunningGame.Open("SHOP_TOP");
			Assert.Contains("gacha/exchange/top", server.Received);
			// m_chara row 102 and ms_voice row 1302, typed out a character at a time (broken to the window's width).
			const string line = "いらっしゃい、ゆっくり見ていってね";
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<Text>().Any(t => t.name == "messageText" && t.text.Replace("\n", "") == line), 600));
			Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.name == "nameText" && t.text == "灰原 雫");
			// Her figure (chara_m02_0001) stands beside the line.
			Assert.Contains(Object.FindObjectsOfType<CharaImageView>(), v => v.name.StartsWith("chara_m02_0001") && v.gameObject.activeInHierarchy);
		});
	}

	[Fact]
	public void AJewelShopPackIsBoughtWithJewels()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			RunningGame.Open("JEWEL_SHOP");
			PlayerLoop.RunFrames(60);
			// m_shop_item 2: an AP drink (m_item 101001; the new user holds one) for 100 jewels.
			Player.Host.Tap(GashaScreenTests.Field<ButtonComponent>(Row(2), "btnBuy"));
			GashaScreenTests.Decide<StoneConsumptionModalController>();
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is JewelShopResultModalController, 1200));

			Assert.Equal(2900, user.stone);
			Assert.Equal(2, user.consumableItems[101001]);
			// The row's purchases left (buy_count_max 5), as the answer's lineup row tells.
			Assert.Equal("4", GashaScreenTests.Field<Text>(Row(2), "txtRestNum").text);

			// The result closed, the shop's purchase history lists the pack bought.
			PlayerLoop.RunFrames(30);
			Player.Host.Tap(RunningGame.Buttons(AppMgrs.modal.currentModalCtrl.Last())["閉じる"]);
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.Count == 0, 600));
			PlayerLoop.RunFrames(30);
			Player.Host.Tap(GashaScreenTests.Field<ButtonComponent>(GashaScreenTests.Field<JewelShopList>(PageManager.Instance.currentPanelCtrl, "listViewer"), "btnHistory"));
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<JewelShopHistoryDataView>().Length == 1, 600));
			Assert.Equal(GashaScreenTests.Field<Text>(Row(2), "txtItemName").text, GashaScreenTests.Field<Text>(GashaScreenTests.Field<JewelShopListDataView>(Object.FindObjectOfType<JewelShopHistoryDataView>(), "shopInfo"), "txtItemName").text);

			// The shop top's jewel use history lists the spending.
			Player.Host.Tap(GashaScreenTests.Field<ButtonComponent>(GashaScreenTests.Field<ShopView>(RunningGame.Open("SHOP_TOP"), "shopViewer"), "useHistoryButton"));
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<ShopStoneHistoryDataView>().Length == 1, 600));
			Assert.Equal("100", GashaScreenTests.Field<Text>(Object.FindObjectOfType<ShopStoneHistoryDataView>(), "txtGetItemNum").text);
			Assert.DoesNotContain(Object.FindObjectsOfType<Text>(), t => t.text == "利用履歴はまだありません。");

			// The two histories closed (閉じる), the pack bought to its limit (4 more), the list sorts again: the unlimited 楽曲解放チケット (m_shop_item 3) shows no count.
			for (int open = 2; open > 0; open--)
			{
				PlayerLoop.RunFrames(30);
				Player.Host.Tap(RunningGame.Buttons(AppMgrs.modal.currentModalCtrl.Last())["閉じる"]);
				Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.Count == open - 1, 600));
			}
			RunningGame.Open("JEWEL_SHOP");
			for (int i = 0; i < 4; i++)
			{
				PlayerLoop.RunFrames(60);
				Player.Host.Tap(GashaScreenTests.Field<ButtonComponent>(Row(2), "btnBuy"));
				GashaScreenTests.Decide<StoneConsumptionModalController>();
				Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is JewelShopResultModalController, 1200));
				PlayerLoop.RunFrames(30);
				Player.Host.Tap(RunningGame.Buttons(AppMgrs.modal.currentModalCtrl.Last())["閉じる"]);
				Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.Count == 0, 600));
			}
			PlayerLoop.RunFrames(60);
			Assert.Equal(2500, user.stone);
			Assert.DoesNotContain(Row(3).GetComponentsInChildren<Text>().Select(t => t.text), t => t.Contains("期間中"));
		});
	}

	[Fact]
	public void AJewelPurchaseTheStoreLeavesUnpaidAddsNothing()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			var top = RunningGame.Open("SHOP_TOP");
			PlayerLoop.RunFrames(30);
			Player.Host.Tap(GashaScreenTests.Field<ButtonComponent>(GashaScreenTests.Field<ShopView>(top, "shopViewer"), "purchaseButton"));
			// The purchase modal lists the jewels for money (m_stone_shop); the store is asked and leaves it unpaid.
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<ShopPurchaseDataView>().Length == 1, 600));
			PlayerLoop.RunFrames(30);
			Assert.Equal("ジュエル60個", GashaScreenTests.Field<Text>(Object.FindObjectOfType<ShopPurchaseDataView>(), "itemName").text);
			Assert.False(GashaScreenTests.Field<ButtonComponent>(Object.FindObjectOfType<ShopPurchaseDataView>(), "btnBonusHelp").gameObject.activeInHierarchy);   // no bonus: no bonus help
			Assert.Contains("資金決済法に基づく表示", RunningGame.Buttons(Object.FindObjectOfType<ShopPurchaseModal>()).Keys);
			Player.Host.Tap(GashaScreenTests.Field<ButtonComponent>(Object.FindObjectOfType<ShopPurchaseDataView>(), "button"));
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.Count == 0, 600));

			Assert.Equal("jewel_60", Billing.StoreBilling.Requested.Last());
			Assert.DoesNotContain("purchase/end", server.Received);
			Assert.Equal(3000, user.stone);
			Assert.Equal("3000", RunningGame.TextOf("txtStone"));

			// The box again, its 特定商取引法に基づく表記: the notice shows its page (html/terms/android/specific_quotient.html) and its 閉じる only, which shows the box again; the box's 閉じる closes it, and the header's back works.
			PlayerLoop.RunFrames(30);
			RunningGame.TapLater(GashaScreenTests.Field<ButtonComponent>(GashaScreenTests.Field<ShopView>(top, "shopViewer"), "purchaseButton"));
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is ShopPurchaseModal m && m.displayed, 600));
			PlayerLoop.RunFrames(30);
			RunningGame.TapLabel(AppMgrs.modal.currentModalCtrl.Last(), "特定商取引法に基づく表記");
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is HelpContentModalController m && m.displayed, 600));
			PlayerLoop.RunFrames(30);
			Assert.Contains("返品：デジタル商品のため、購入後の返品はできません。", AppMgrs.modal.currentModalCtrl.Last().GetComponentInChildren<HTML.UIBuilder>().root.GetComponentsInChildren<Text>().Select(t => t.text));
			var notice = RunningGame.Buttons(AppMgrs.modal.currentModalCtrl.Last());
			Assert.DoesNotContain("はい", notice.Keys);
			RunningGame.TapLater(notice["閉じる"]);
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.Count == 1 && AppMgrs.modal.currentModalCtrl.Last() is ShopPurchaseModal m && m.displayed, 600));
			PlayerLoop.RunFrames(30);
			RunningGame.TapLabel(AppMgrs.modal.currentModalCtrl.Last(), "閉じる");
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.Count == 0, 600));
			PlayerLoop.RunFrames(30);
			RunningGame.TapLater(GashaScreenTests.Field<ButtonComponent>(AppSceneManager.CurrentScene<AppScene>().headerCtrl, "backButton"));
			Assert.True(PlayerLoop.RunUntil(() => RunningGame.Page() != "SHOP_TOP" && !PageManager.IsProcess(), 1200), RunningGame.Page());
		});
	}

	[Fact]
	public void ASongIsBoughtForAMusicTicket()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			// The exchange tab counts the new user's ticket.
			OpenFromTheExchangeTab("tsukiTunesButton", "TSUKI_TUNES", shop => Assert.Equal("1", GashaScreenTests.Field<Text>(shop, "txtItemNum").text));
			// m_shop_music 1: song 901 for the new user's music ticket (m_item 501).
			Player.Host.Tap(GashaScreenTests.Field<ButtonComponent>(Object.FindObjectsOfType<TsukiTunesMusicDataView>().Single(), "buyButton"));
			GashaScreenTests.Decide<TsukiTunesBuyModalController>();
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is TsukiTunesResultModalController, 600));
			PlayerLoop.RunFrames(30);

			Assert.StartsWith("<color=#ED003EFF>ショップの歌</color>を解放しました", RunningGame.TextOf("txtDescription"));
			Assert.Contains(90101, user.lives);
			Assert.Equal(0, user.consumableItems[501]);
		});
	}

	[Fact]
	public void ACardIsExchangedForEventContinuationPoints()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			OpenFromTheExchangeTab("eventContinuationButton", "CONTINUE_POINT");
			// m_shop_item 1 (shop type 4): card 1030201 for 100 of the new user's 100 event continuation points (m_item 100001).
			Player.Host.Tap(GashaScreenTests.Field<ButtonComponent>(Object.FindObjectsOfType<ContinuePointItemListView>().Single(), "btnExchange"));
			Assert.True(GashaScreenTests.Shown("CARD_EXCHANGE"));
			PlayerLoop.RunFrames(30);
			// The card's training and fashion views are not shown there (no user card to train).
			Assert.Empty(Object.FindObjectsOfType<CardTrainingDataView>().Concat<PrefabBehaviour>(Object.FindObjectsOfType<CardFashionableDataView>()));
			Player.Host.Tap(GashaScreenTests.Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "exchangeButton"));
			GashaScreenTests.Decide<ContinuePointExchangeConfilmModalController>();
			GashaScreenTests.ThroughTheEffect();

			Assert.Equal("Aki Beniya", RunningGame.TextOf("txtCharaName"));
			Assert.Contains(1030201, user.cards);
			Assert.Equal(0, user.consumableItems[100001]);
		});
	}

	[Fact]
	public void AnApDrinkRecoversAp()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			var top = RunningGame.Open("SHOP_TOP");
			PlayerLoop.RunFrames(30);
			ChooseTheDrink(top);
			TheDrinkCountIsCancelled(user);
			ChooseTheDrink(top);
			LiveScreenTests.TapModal<ShopLifeSelectNumberModalController>("使用する");
			Assert.True(PlayerLoop.RunUntil(() => RunningGame.TextOf("txtActionPtOver") == "+30", 600));

			Assert.Equal(80, user.ap);
			Assert.Equal(0, user.consumableItems[101001]);
		});
	}

	[Fact]
	public void AnItemIsExchangedForRecyclePoints()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			var shop = OpenFromTheExchangeTab("recycleShopButton", "RECYCLE_SHOP");
			TapTheTopsButton(shop, "交換");
			// m_shop_recycle 1: an AP drink (m_item 101001; the new user holds one) for the new user's 100 recycle points.
			Player.Host.Tap(GashaScreenTests.Field<ButtonComponent>(Object.FindObjectsOfType<BuyItemListView>().Single(), "button"));
			GashaScreenTests.Decide<BuyItemModalController>();
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is PresentReciveModalController, 1200));
			PlayerLoop.RunFrames(30);

			Assert.Equal("アイテムを交換しました！", RunningGame.TextOf("txtTitle"));
			Assert.Equal("0", GashaScreenTests.Field<Text>(GashaScreenTests.Field<GameObject>(shop, "gmoBuy").GetComponent<RecycleShopBuyDataView>(), "havePointText").text);
			Assert.Equal(2, user.consumableItems[101001]);
			Assert.Equal(0, user.consumableItems[601]);
		});
	}

	[Fact]
	public void CommunicationItemsAreTurnedIntoRecyclePoints()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			var shop = OpenFromTheExchangeTab("recycleShopButton", "RECYCLE_SHOP");
			TapTheTopsButton(shop, "変換");
			// A sale of nothing chosen: the empty list's はい refused as items missing (not the points' limit).
			var sale = GashaScreenTests.Field<GameObject>(shop, "gmoSale").GetComponent<RecycleShopSaleDataView>();
			Player.Host.Tap(GashaScreenTests.Field<ButtonComponent>(sale, "saleButton"));
			LiveScreenTests.TapModal<SaleItemListModalController>("はい");
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is ButtonStandardModalController m && m.displayed, 1200));
			Assert.StartsWith("アイテムが足りません。", GashaScreenTests.Field<Text>(AppMgrs.modal.currentModalCtrl.Last(), "txtMessage").text.Replace("\n", ""));
			LiveScreenTests.TapModal<ButtonStandardModalController>("閉じる");
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.Count == 0, 600));
			PlayerLoop.RunFrames(30);
			// The new user's 5 bouquets (m_communication_item 1001001: 10 points each); 3 of them chosen.
			Player.Host.Tap(GashaScreenTests.Field<ButtonComponent>(Object.FindObjectsOfType<SaleItemListView>().Single(), "btnUse"));
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is ItemExchangeModalController, 600));
			PlayerLoop.RunFrames(30);
			var count = RunningGame.Buttons(AppMgrs.modal.currentModalCtrl.Last());
			// Its キャンセル is a cancel button (the cancel cue), not a second 決定.
			Assert.Equal(BtnOption.TYPE.NEGATIVE, GashaScreenTests.Field<System.Collections.Generic.Dictionary<ButtonComponent.Trigger, BtnOption>>(count["キャンセル"], "buttonOptionData")[ButtonComponent.Trigger.OnClick].seId);
			for (int i = 0; i < 3; i++) { Player.Host.Tap(count["＋"]); PlayerLoop.RunFrames(20); }
			Player.Host.Tap(count["決定"]);
			PlayerLoop.RunFrames(60);
			Player.Host.Tap(GashaScreenTests.Field<ButtonComponent>(sale, "saleButton"));
			// The confirmation lists the three bouquets for 30 points.
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<SaleItemListView>().Length == 2, 600));
			var row = Object.FindObjectsOfType<SaleItemListView>().Single(v => v.GetComponentInParent<SaleItemListModalController>() != null);
			Assert.Equal(("3", "30"), (GashaScreenTests.Field<Text>(row, "saleNumText").text, GashaScreenTests.Field<Text>(row, "pointText").text));
			NoEmptyTextBesideARow();
			GashaScreenTests.Decide<SaleItemListModalController>();
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is GetItemModalController, 1200));
			PlayerLoop.RunFrames(30);

			Assert.Equal("130", GashaScreenTests.Field<Text>(AppMgrs.modal.currentModalCtrl.Last(), "afterCountText").text);
			Assert.Equal("130", GashaScreenTests.Field<Text>(sale, "havePointText").text);
			Assert.Equal(130, user.consumableItems[601]);
			Assert.Equal(2, user.communicationItems[1001001]);
		});
	}

	/// <summary>The sale list modal with a row shows no empty list text.</summary>
	static void NoEmptyTextBesideARow()
	{
		Assert.DoesNotContain(AppMgrs.modal.currentModalCtrl.Last().GetComponentsInChildren<Text>(), t => t.text == "変換アイテムがありません。");
	}

	[Fact]
	public void RecyclePointsAreGivenToACardAsExp()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			RunningGame.Open("TALENT_CARD_DATA", AppDefine.CARD_PAGE_STATE.CARD_LIST);
			PlayerLoop.RunFrames(30);
			Player.Host.Tap(Object.FindObjectsOfType<CardListDataView>().Single(v => v.myData?.cardId == 1010101).btnView);
			Assert.True(GashaScreenTests.Shown("TALENT_CARD_DETAIL"));
			PlayerLoop.RunFrames(30);
			var detail = PageManager.Instance.currentPanelCtrl;
			Player.Host.Tap(RunningGame.Buttons(detail)["育成"]);
			PlayerLoop.RunFrames(30);
			// 30 of the new user's 100 recycle points, a point a tap: past level 2's 24 exp (growth type 1).
			for (int i = 0; i < 30; i++) { Player.Host.Tap(RunningGame.Buttons(detail)["＋"]); PlayerLoop.RunFrames(20); }
			Player.Host.Tap(RunningGame.Buttons(detail)["決定"]);
			Assert.True(PlayerLoop.RunUntil(() => RunningGame.TextOf("nowLevelText") == "2/50", 600));

			Assert.Equal("70", RunningGame.TextOf("nowPointText"));
			Assert.Equal(70, user.consumableItems[601]);
			Assert.Equal(30, user.cardExp[1010101]);
		});
	}

	/// <summary>The recycle shop top's button of that label (交換: the Buy view, 変換: the Sale view) tapped; the view shown without the top's buttons.</summary>
	static void TapTheTopsButton(PanelController shop, string label)
	{
		var top = RunningGame.Buttons(shop);
		Player.Host.Tap(top[label]);
		PlayerLoop.RunFrames(30);
		Assert.True(GashaScreenTests.Field<GameObject>(shop, label == "交換" ? "gmoBuy" : "gmoSale").activeInHierarchy);
		Assert.False(top["交換"].gameObject.activeInHierarchy || top["変換"].gameObject.activeInHierarchy);
	}

	/// <summary>The shop top's exchange tab, its shop button (an ItemExchangeShopView field, looked at first when a look is given); the page it opens.</summary>
	/// <summary>The shop tab's AP recovery, its item recovery, and the new user's AP drink (m_item 101001: m_item_effect 1, 30 AP, past the full 50) chosen: its count opens.</summary>
	static void ChooseTheDrink(PanelController top)
	{
		Player.Host.Tap(GashaScreenTests.Field<ButtonComponent>(GashaScreenTests.Field<ShopView>(top, "shopViewer"), "lifeCureButton"));
		Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is ShopLifeRecoverModal, 600));
		PlayerLoop.RunFrames(30);
		Player.Host.Tap(RunningGame.Buttons(AppMgrs.modal.currentModalCtrl.Last())["アイテムで回復"]);
		Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is ShopLifeRecoverSelectItemModal, 600));
		PlayerLoop.RunFrames(30);
		// The item choice shows no base はい (an item's row chooses).
		Assert.DoesNotContain("はい", RunningGame.Buttons(AppMgrs.modal.currentModalCtrl.Last()).Keys);
		Player.Host.Tap(Object.FindObjectsOfType<ItemDataView>().Single(v => v.userItem?.itemId == 101001).buttonComponent);
	}

	/// <summary>The AP drink's count, its buttons told apart by their labels: one drink held, so its ＋ keeps the count at 1; its キャンセル closes it, nothing used.</summary>
	static void TheDrinkCountIsCancelled(Server.ApiServer.User user)
	{
		Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is ShopLifeSelectNumberModalController m && m.displayed, 600));
		PlayerLoop.RunFrames(30);
		var count = AppMgrs.modal.currentModalCtrl.Last();
		var buttons = RunningGame.Buttons(count);
		Assert.Equal(new[] { "キャンセル", "使用する", "＋", "－" }, buttons.Keys.OrderBy(k => k, System.StringComparer.Ordinal));
		Player.Host.Tap(buttons["＋"]);
		PlayerLoop.RunFrames(20);
		Assert.Equal(("1", "0"), (GashaScreenTests.Field<Text>(count, "currentNumber").text, GashaScreenTests.Field<Text>(count, "afterNumber").text));
		Player.Host.Tap(buttons["キャンセル"]);
		Assert.True(PlayerLoop.RunUntil(() => count == null, 600), "the count did not close");
		Assert.Equal((50, 1), (user.ap, user.consumableItems[101001]));
		PlayerLoop.RunFrames(30);
	}

	static PanelController OpenFromTheExchangeTab(string button, string page, System.Action<ShopTransitionButton> look = null)
	{
		var top = RunningGame.Open("SHOP_TOP");
		Player.Host.Tap(GashaScreenTests.Field<ButtonComponent>(top, "tabExchange"));
		PlayerLoop.RunFrames(30);
		var shop = GashaScreenTests.Field<ShopTransitionButton>(GashaScreenTests.Field<ItemExchangeShopView>(top, "itemExchageShopViewer"), button);
		look?.Invoke(shop);
		Player.Host.Tap(GashaScreenTests.Field<ButtonComponent>(shop, "btn"));
		Assert.True(GashaScreenTests.Shown(page));
		PlayerLoop.RunFrames(30);
		return PageManager.Instance.currentPanelCtrl;
	}

	/// <summary>The jewel shop's row of an m_shop_item.</summary>
	static JewelShopListDataView Row(int shopItemId)
	{
		return Object.FindObjectsOfType<JewelShopListDataView>().Single(v => GashaScreenTests.Field<UserJewelShopData>(v, "userJewelData")?.jewelShopId == shopItemId);
	}
}
