using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Syrobex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The park's run game from the running program: HOME's event button, the event list's land banner; LAND_TOP's first help
/// (LAND_TOP_HELP) read through its two pages and closed; its header shows
/// the land points (none yet), its shop's piece row the pieces held, whose exchange is refused without the points; back, LAND_TOP's
/// unit button (LAND_UNIT_TOP: a non-main park unit auto set, then dissolved) and back, LAND_TOP's run game button,
/// RUNGAME_MUSIC_SELECT (its first help closed; the new user's park song, live 9001) and its decide button (a land ticket held),
/// RUNGAME_UNIT_SELECT (the new user's park unit, both centre seats set; the day's bonus on its card, the unit's bonus and the
/// bonus list: TheDaysBonusIsShown) and its next button: live/start spends a ticket,
/// the story of the unit's two centres (m_park_side_story) plays, read to its end (before the second play it is left by the
/// menu's end; it plays again after the last result), the host's RunGameLauncher scene plays the served chart (music002_normal: taps on beats 10 to 13 at 120 BPM: up, down, up,
/// down), paused before the first note (the pause menu, its give-up's confirmation, back to the menu, resumed), a finger on
/// the up or down button at each note; live/result counts the play (all great: 34, and the unit's bonus 7; rank S by m_live 9001's
/// borders, a land point a note): RUNGAME_RESULT_TOP shows its score and rank, and its next button steps to
/// RUNGAME_RESULT_LAST, which shows the score and the land points; its next button goes back to the song select, which
/// offers the auto play once the song's best score (park/atraction/top) reaches the S border. A second play given up from
/// the pause (the confirmation's リタイア) goes back to the song select; then the header's ticket button buys a land ticket
/// (shop/buy/parkPlayTicket; its count stepped up to 2 by its ＋ and back by its －), which the header shows with the jewels left, up to 5 (one more is refused with its sentence);
/// LAND_TOP's shop exchanges a piece for land points (shop type 5), its count stepped as the ticket's, its row then showing the piece got;
/// the shop opens on おすすめ, whose card (m_shop_item 9) the points left get on its page (CARD_EXCHANGE), shown in the result.
/// A third play, the app closed at its pair's story and launched again: HOME_TOP's 中断確認 (はい) asks for the run's unit (unit/get/index);
/// none was kept yet, so the break data is dropped with its message, and the next launch does not ask. A fourth play, the app
/// closed once its result reached the server but before the answer came: after the relaunch's はい the result is sent again,
/// answered as before and counted once, and RUNGAME_RESULT_TOP and RUNGAME_RESULT_LAST show it.
/// </summary>
[Collection("PlayerLoop")]
public class RunGameScreenTests
{
	[Fact]
	public void TheRunGameIsPlayedFromTheParkToItsResult()
	{
		RunningGame.Run((server, lines) =>
		{
			int exceptions = PlayerLoop.Exceptions.Count;
			// A new launch: what the run game holds statically of an earlier play in the test process is dropped.
			RungameInterface.ResetRungameInstance();
			ToTheLand();
			// LAND_UNIT_TOP (the land's help gone through and closed): the second park unit, filled by the auto setting, then dissolved: no error, its slots empty.
			ThroughTheHelp("ランドではアトラクションで遊んでランドポイントを集めよう", "集めたランドポイントはショップでアイテムと交換できるよ");
			// The header shows the land points (none yet); in the land shop the piece's row shows the 5 held, and its exchange
			// is refused (shop/buy: not enough land points) with its sentence.
			var header = Object.FindObjectOfType<AppHeaderController>();
			Assert.Equal("0", Field<Text>(Field<ItemDataView>(header, "landExchangePt"), "txtItemCount").text);
			TapLater(Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "btnShop"));
			Shown("LAND_SHOP_TOP");
			// It opens on おすすめ, listing the card (m_shop_item 9); its tabs by their labels: the studio items' lists the clock (m_shop_item 7), the idol pieces' the piece again.
			foreach (var (tab, item) in new[] { ("", "紅谷 秋 ［夜明けの歌］"), ("撮影スタジオ", "壁の時計"), ("アイドルピース", "見本のピース") })
				ListsOnly(tab, item);
			var row = Object.FindObjectsOfType<MeltaniaLandExchangesListDataView>().Single();
			Assert.Equal("5", Field<Text>(row, "txthaveItemNum").text);
			TapLater(row.btnExchange);
			TapLater(RunningGame.Buttons(Shown<ContinuePointItemExchangeModalController>())["はい"]);
			var refusal = Shown<ButtonStandardModalController>();
			Assert.Equal("アイテムが足りません。（エラーコード：1）", refusal.message.Replace("\n", ""));
			TapLater(RunningGame.Buttons(refusal)["閉じる"]);
			Assert.Empty(PlayerLoop.Exceptions.Skip(exceptions));
			TapLater(Field<ButtonComponent>(header, "backButton"));
			Shown("LAND_TOP");
			TapLater(Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "btnUnit"));
			Shown("LAND_UNIT_TOP");
			var units = (MeltaniaLandUnitPanelController)PageManager.Instance.currentPanelCtrl;
			Player.Host.Swipe(units.dataViewList.scrollRect, new Vector2(-150, 0));
			TapLater(units.btnAutoSettingButton);
			TapLater(Shown<AutoSettingModalController>().GetComponentsInChildren<ButtonComponent>().Single(b => b.name == "decideButton"));
			Assert.True(PlayerLoop.RunUntil(() => server.FindUser(LoginManager.GetUuid()).parkUnits[1002].Count > 0, 600), "the unit was not filled");
			TapLater(units.btnDissolutionButton);
			TapLater(Shown<ButtonStandardModalController>().GetComponentsInChildren<ButtonComponent>().Single(b => b.GetComponentInChildren<Text>()?.text == "解散する"));
			Assert.True(PlayerLoop.RunUntil(() => server.FindUser(LoginManager.GetUuid()).parkUnits[1002].Count == 0, 600), "the unit was not dissolved");
			PlayerLoop.RunFrames(60);
			Assert.DoesNotContain("通信エラー", Object.FindObjectsOfType<Text>().Select(t => t.text));
			Assert.Empty(Object.FindObjectsOfType<MeltaniaLandUnitCardDataView>().Where(c => c.posData.unitId == 1002).SelectMany(c => c.GetComponentsInChildren<Text>()).Where(t => !string.IsNullOrEmpty(t.text)).Select(t => t.name + ": " + t.text));
			TapLater(Field<ButtonComponent>(AppSceneManager.CurrentScene<AppScene>().headerCtrl, "backButton"));
			Shown("LAND_TOP");
			Player.Host.Tap(Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "btnRunGame"));
			Shown("RUNGAME_MUSIC_SELECT");
			// Its first visit's help (RUNGAME_HELP), one page.
			ThroughTheHelp("ノーツに合わせて上下のボタンをタップしてゴールを目指そう");
			Assert.False(AutoPlayOffered());
			Player.Host.Tap(Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "decisionButton"));
			Shown("RUNGAME_UNIT_SELECT");
			// The park's main unit's cell shows its six slots, its centre cards in positions 3 and 4.
			Assert.Equal(new[] { 0, 0, 1010101, 1020101, 0, 0 }, Object.FindObjectsOfType<MeltaniaLandUnitCardDataView>().Where(c => c.posData.unitId == 1001).OrderBy(c => c.posData.positionNo).Select(c => c.posData.cardId));
			TheDaysBonusIsShown();
			Player.Host.Tap(Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "nextButton"));
			ReadPairStory();

			var now = typeof(RunGame).GetField("now", BindingFlags.NonPublic | BindingFlags.Instance);
			// Paused before the first note: the menu's give-up asks first, whose return leads back to the menu, whose decide
			// resumes the play after the countdown.
			Assert.True(PlayerLoop.RunUntil(() => RunGame.instance != null && (int)now.GetValue(RunGame.instance) > 48000, 3000), "the play did not start");
			TapLater(Field<ButtonComponent>(RunGame.instance, "pauseButton"));
			TapLater(RunningGame.Buttons(Shown<RungameModalPauseMenu>())["リタイア"]);
			TapLater(Field<ButtonComponent>(Shown<RungameGiveUpConfirmModal>(), "returnLiveBtn"));
			TapLater(RunningGame.Buttons(Shown<RungameModalPauseMenu>())["再開"]);
			int paused = (int)now.GetValue(RunGame.instance);
			// It goes on from where it was paused (within a frame or two).
			Assert.True(PlayerLoop.RunUntil(() => (int)now.GetValue(RunGame.instance) != paused, 600), "the play did not resume");
			Assert.InRange((int)now.GetValue(RunGame.instance), paused, paused + 2400);
			TapTheNotes(() => IsShown("RUNGAME_RESULT_TOP"), "RUNGAME_RESULT_TOP did not open");
			PlayerLoop.RunFrames(300);

			Assert.Empty(PlayerLoop.Exceptions.Skip(exceptions));
			// The four greats score 34, as they do with no bonus card in the unit; the unit's bonus (its card 1010101, the day's
			// character: 20%) adds 7 (6.8 rounded up).
			Assert.Equal(("41", "4", "4", "0"), (RunningGame.TextOf("txtScore"), RunningGame.TextOf("txtCombo"), RunningGame.TextOf("txtPerfect"), RunningGame.TextOf("txtMiss")));
			Assert.Contains(Object.FindObjectsOfType<PrefabBehaviour>(), p => p.name.StartsWith("ResultRank_S"));

			TapUntilShown("btnNext", "RUNGAME_RESULT_LAST");
			Assert.Empty(PlayerLoop.Exceptions.Skip(exceptions));
			// The land points the play gave (a point a note) and the user's total, and the ticket spent.
			Assert.Equal(("41", "+7", "4", "4"), (RunningGame.TextOf("liveScore"), RunningGame.TextOf("getSpecificScoreText"), RunningGame.TextOf("getLandPoint"), RunningGame.TextOf("totalParkPoint")));
			Assert.Equal(4, server.FindUser(LoginManager.GetUuid()).consumableItems[110001]);
			TapUntilShown("nextButton", "RUNGAME_MUSIC_SELECT");
			ReadPairStory();
			Shown("RUNGAME_MUSIC_SELECT");
			// park/atraction/top sends the song's best score: it reached the S border, so the auto play is offered.
			Assert.True(AutoPlayOffered());

			// Played again and given up from the pause (confirmed): back to the song select, the ticket spent and nothing counted.
			Player.Host.Tap(Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "decisionButton"));
			Shown("RUNGAME_UNIT_SELECT");
			Player.Host.Tap(Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "nextButton"));
			ReadPairStory(skip: true);
			Assert.True(PlayerLoop.RunUntil(() => RunGame.instance != null && (int)now.GetValue(RunGame.instance) > 48000, 3000), "the play did not start");
			TapLater(Field<ButtonComponent>(RunGame.instance, "pauseButton"));
			TapLater(RunningGame.Buttons(Shown<RungameModalPauseMenu>())["リタイア"]);
			// The confirmation shows its give-up and its return, labelled, and no base はい / いいえ: its give-up tapped.
			var buttons = RunningGame.Buttons(Shown<RungameGiveUpConfirmModal>());
			Assert.Equal(new[] { "ライブに戻る", "リタイア" }, buttons.Keys.OrderBy(k => k));
			TapLater(buttons["リタイア"]);
			Assert.True(PlayerLoop.RunUntil(() => IsShown("RUNGAME_MUSIC_SELECT"), 3000), "the song select did not open");
			var user = server.FindUser(LoginManager.GetUuid());
			Assert.Equal((3, 1, 1), (user.consumableItems[110001], user.parkRecords[9001].playCount, user.parkRecords[9001].clearCount));

			// The header's ticket button: the modal offers a ticket (m_shop_item 4: 50 jewels) up to the 5 a user may hold; decided,
			// the server sells it, and the modal opened again counts it held and bought.
			header = Object.FindObjectOfType<AppHeaderController>();
			TapLater(Field<ButtonComponent>(header, "meltaniaTicketButton"));
			var buy = Shown<StoneMultipleConsumptionModalController>();
			Assert.Equal(("4", "2950", "0"), (Field<Text>(buy, "txtAfterItemNum").text, Field<Text>(buy, "txtAfterpaymentItemNum").text, Field<Text>(buy, "txtBoughtNum").text));
			StepTheCount(buy, "txtAfterItemNum", "4", "5");
			TapLater(RunningGame.Buttons(buy)["決定"]);
			Assert.True(PlayerLoop.RunUntil(() => buy == null && server.Received.Last() == "shop/buy/parkPlayTicket", 600), "the ticket was not bought");
			Assert.Equal((4, 2950, 1), (user.consumableItems[110001], user.stone, user.shopBought[4]));
			// The header shows the jewels left and the tickets held (an image a ticket).
			var shown = Field<HeaderDataView>(header, "headerDataView");
			Assert.True(PlayerLoop.RunUntil(() => Field<Text>(shown, "txtStone").text == "2950" && Field<Image[]>(Field<ListCountView>(shown, "meltaniaApCounter"), "listItems").Count(i => i.gameObject.activeSelf) == 4, 300), "the header was not refreshed");
			TapLater(Field<ButtonComponent>(header, "meltaniaTicketButton"));
			buy = Shown<StoneMultipleConsumptionModalController>();
			Assert.Equal(("5", "2900", "1"), (Field<Text>(buy, "txtAfterItemNum").text, Field<Text>(buy, "txtAfterpaymentItemNum").text, Field<Text>(buy, "txtBoughtNum").text));
			// Bought up to 5, one more is refused (ITEM_OVER, code 1): its sentence shows.
			TapLater(RunningGame.Buttons(buy)["決定"]);
			Assert.True(PlayerLoop.RunUntil(() => buy == null && user.consumableItems[110001] == 5, 600), "the ticket was not bought");
			TapLater(Field<ButtonComponent>(header, "meltaniaTicketButton"));
			buy = Shown<StoneMultipleConsumptionModalController>();
			TapLater(RunningGame.Buttons(buy)["決定"]);
			refusal = Shown<ButtonStandardModalController>();
			Assert.Equal("これ以上持てません。（エラーコード：1）", refusal.message.Replace("\n", ""));

			// The land point shop (LAND_TOP's shop button, shop type 5): its piece (m_shop_item 5: 2 land points) exchanged.
			TapLater(RunningGame.Buttons(refusal)["閉じる"]);
			TapLater(Field<ButtonComponent>(header, "backButton"));
			Shown("LAND_TOP");
			Player.Host.Tap(Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "btnShop"));
			Shown("LAND_SHOP_TOP");
			ListsOnly("アイドルピース", "見本のピース");
			row = Object.FindObjectsOfType<MeltaniaLandExchangesListDataView>().Single();
			Assert.Equal(("見本のピース", "2", "10"), (Field<Text>(Field<ItemDataView>(row, "itemDataView"), "txtItemName").text, Field<Text>(row, "txtNeedPoint").text, Field<Text>(row, "txtRemainingNum").text));
			TapLater(row.btnExchange);
			var exchange = Shown<ContinuePointItemExchangeModalController>();
			Assert.Equal("5", Field<Text>(exchange, "txtHavingItemNum").text);
			// The 4 land points pay for two pieces: the count steps to 2 and back.
			StepTheCount(exchange, "txtAfterExchangeItemNum", "1", "2");
			TapLater(RunningGame.Buttons(exchange)["はい"]);
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<Text>().Any(t => t.name == "txtRemainingNum" && t.text == "9"), 600), "the piece was not exchanged");
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<Text>().Any(t => t.name == "txthaveItemNum" && t.text == "6"), 600), "the row did not show the piece got");
			Assert.Equal((2, 6), (user.consumableItems[120001], user.consumableItems[4001001]));
			Assert.Empty(PlayerLoop.Exceptions.Skip(exceptions));
			TapLater(RunningGame.Buttons(Shown<PresentReciveModalController>())["閉じる"]);
			// おすすめ's card for the 2 points left, on its page (CARD_EXCHANGE): the result shows it, the user holds it, and 交換所へ goes back.
			ListsOnly("おすすめ", "紅谷 秋 ［夜明けの歌］");
			TapLater(RunningGame.Buttons(Object.FindObjectOfType<MeltaniaLandExchangesListDataView>())["決定"]);
			Shown("CARD_EXCHANGE");
			TapLater(RunningGame.Buttons(PageManager.Instance.currentPanelCtrl)["交換"]);
			GashaScreenTests.Decide<ContinuePointExchangeConfilmModalController>();
			GashaScreenTests.ThroughTheEffect();
			Assert.Equal("Aki Beniya", RunningGame.TextOf("txtCharaName"));
			Assert.True(Cache.user.GetUserCard(1030201) != null && user.cards.Contains(1030201) && user.consumableItems[120001] == 0);
			TapUntilShown("btnGashaTop", "LAND_SHOP_TOP");

			// Played again, the app closed while the pair's story shows (the run's unit not yet kept on the device): launched again,
			// HOME_TOP's 中断確認 answered はい asks the server for that unit (unit/get/index), which holds none such, so the break data is
			// dropped with its message; a later launch asks no more.
			TapLater(Field<ButtonComponent>(Object.FindObjectOfType<AppHeaderController>(), "backButton"));
			Shown("LAND_TOP");
			Player.Host.Tap(Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "btnRunGame"));
			Shown("RUNGAME_MUSIC_SELECT");
			Player.Host.Tap(Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "decisionButton"));
			Shown("RUNGAME_UNIT_SELECT");
			Player.Host.Tap(Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "nextButton"));
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<AdventureViewer>() != null, 1200), "the pair's story did not play");
			RunningGame.Restart(server);
			var resume = Shown<ButtonStandardModalController>();
			Assert.Equal("中断確認", resume.title);
			TapLater(RunningGame.Buttons(resume)["はい"]);
			Assert.True(PlayerLoop.RunUntil(() => resume == null && Object.FindObjectOfType<ButtonStandardModalController>()?.title == "エラー", 600), "the break data's end was not told");
			var dropped = Shown<ButtonStandardModalController>();
			Assert.Equal(("unit/get/index", "中断データを復元できなかったため、破棄しました。"), (server.Received.Last(), dropped.message.Replace("\n", "")));
			// Its one button (the code gives its 閉じる to the decide button, which a CLOSE modal hides) closes it.
			TapLater(RunningGame.Buttons(dropped).Values.Single());
			Assert.True(PlayerLoop.RunUntil(() => dropped == null, 600), "the message did not close");
			RunningGame.Restart(server);
			PlayerLoop.RunFrames(300);
			Assert.DoesNotContain(Object.FindObjectsOfType<ButtonStandardModalController>(), m => m.title == "中断確認");
			Assert.Empty(PlayerLoop.Exceptions.Skip(exceptions));

			// Played again to its end, the app closed once its result reached the server (counted) but before the answer came
			// (lost on the way): launched again, 中断確認's はい sends the result again (the same token), which the server answers
			// with that play's answer, counted once; RUNGAME_RESULT_TOP shows it, and its next button RUNGAME_RESULT_LAST.
			ToTheLand();
			Player.Host.Tap(Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "btnRunGame"));
			Shown("RUNGAME_MUSIC_SELECT");
			Player.Host.Tap(Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "decisionButton"));
			Shown("RUNGAME_UNIT_SELECT");
			Player.Host.Tap(Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "nextButton"));
			ReadPairStory(skip: true);
			var encrypt = server.Encrypt;
			server.Encrypt = bytes =>
			{
				if (server.Received.Last() != "live/result") return encrypt(bytes);
				server.Encrypt = encrypt;
				throw new System.IO.IOException("the answer lost on the way");
			};
			TapTheNotes(() => server.Encrypt == encrypt, "the result was not sent");
			Assert.Equal((2, 2, 4), (user.parkRecords[9001].playCount, user.parkRecords[9001].clearCount, user.consumableItems[120001]));
			RunningGame.Restart(server);
			resume = Shown<ButtonStandardModalController>();
			Assert.Equal("中断確認", resume.title);
			int sent = server.Received.Count;
			TapLater(RunningGame.Buttons(resume)["はい"]);
			Shown("RUNGAME_RESULT_TOP");
			PlayerLoop.RunFrames(300);
			Assert.Equal(("41", "4", "4", "0"), (RunningGame.TextOf("txtScore"), RunningGame.TextOf("txtCombo"), RunningGame.TextOf("txtPerfect"), RunningGame.TextOf("txtMiss")));
			Assert.Contains(Object.FindObjectsOfType<PrefabBehaviour>(), p => p.name.StartsWith("ResultRank_S"));
			Assert.Contains("live/result", server.Received.Skip(sent));
			TapUntilShown("btnNext", "RUNGAME_RESULT_LAST");
			Assert.Equal(("41", "+7", "4", "4"), (RunningGame.TextOf("liveScore"), RunningGame.TextOf("getSpecificScoreText"), RunningGame.TextOf("getLandPoint"), RunningGame.TextOf("totalParkPoint")));
			Assert.Equal((2, 2, 4), (user.parkRecords[9001].playCount, user.parkRecords[9001].clearCount, user.consumableItems[120001]));
			Assert.Empty(PlayerLoop.Exceptions.Skip(exceptions));
		});
	}

	/// <summary>RUNGAME_UNIT_SELECT: the day's character bonus (m_park_specific 1, 青葉 春: 20%) marks the unit's card 1010101 and
	/// names the unit's bonus; its bonus list button lists the day's bonus and the card bonus in term (2, 10%), then 閉じる.</summary>
	static void TheDaysBonusIsShown()
	{
		// The bonus view of the unit's cards (its button): the centre cards' bonuses, or their no-bonus mark.
		TapLater(Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "specificButton"));
		var cards = Object.FindObjectsOfType<MeltaniaLandUnitCardDataView>().Where(c => c.posData.unitId == 1001 && c.posData.cardId != 0).OrderBy(c => c.posData.positionNo);
		Assert.Equal(new[] { "青葉 春の日 20%UP", "-" }, cards.Select(c => Field<GameObject>(c, "gmoSpecificNodata").activeInHierarchy ? "-" : Field<Text>(c, "txtSpecificText").text + " " + Field<Text>(c, "txtSpecificParam").text));
		var unitBonus = Field<SpecificListSwitcingView>(PageManager.Instance.currentPanelCtrl, "specificListView");
		Assert.Equal(("青葉 春の日", "20%UP"), (Field<Text>(unitBonus, "txtSpesificText").text, Field<Text>(unitBonus, "txtSpesificValue").text));
		TapLater(Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "specificListButton"));
		var list = Shown<MeltaniaLandSpecifiListcModalController>();
		PlayerLoop.RunFrames(30);
		Assert.Equal(new[] { ("青葉 春の日", "20%UP"), ("紅谷 秋の特効カード", "10%UP") }, list.GetComponentsInChildren<SpecificGroupDataView>().Select(r => (Field<Text>(r, "txtSpecific").text, Field<Text>(r, "txtSpecificValue").text)));
		TapLater(RunningGame.Buttons(list)["閉じる"]);
		Assert.True(PlayerLoop.RunUntil(() => list == null, 600), "the bonus list did not close");
		PlayerLoop.RunFrames(20);
	}

	/// <summary>The run's notes each tapped with a finger on the up or down button, until the condition holds.</summary>
	static void TapTheNotes(System.Func<bool> until, string failure)
	{
		// The chart's notes (samples of the game's clock: 24000 a beat): line 0 runs on the upper lane, line 2 on the lower.
		var taps = new List<(string button, int at)> { ("up", 240000), ("down", 264000), ("up", 288000), ("down", 312000) };
		var now = typeof(RunGame).GetField("now", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.True(PlayerLoop.RunUntil(() =>
		{
			var game = RunGame.instance;
			// A finger down for a frame, in the first frame due at the note's time or later (a frame lasts 800 samples).
			if (game != null && taps.Count > 0 && (int)now.GetValue(game) > 0 && (int)now.GetValue(game) + 800 >= taps[0].at)
			{
				var button = game.GetComponentsInChildren<RungameTapButton>(true).First(b => b.name == taps[0].button);
				// Where RungameTapButton's hit test puts the button: its centre mirrored through the origin (the game's canvas is turned half round).
				Input.SetTouches(new Touch { position = Camera.main.WorldToScreenPoint(-button.transform.position), phase = TouchPhase.Began });
				taps.RemoveAt(0);
			}
			else Input.SetTouches();
			return until();
		}, 3000), failure);
	}

	/// <summary>From HOME_TOP: the home's event button, the event list's land banner, to LAND_TOP.</summary>
	static void ToTheLand()
	{
		PlayerLoop.RunFrames(30);
		Player.Host.Tap(Field<ButtonComponent>(Field<EventTopButton>(PageManager.Instance.currentPanelCtrl, "createEventButton"), "btnEventTop"));
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<EventListModalController>() != null, 300), "the event list did not open");
		PlayerLoop.RunFrames(30);
		Player.Host.Tap(Field<ButtonComponent>(Field<EventListDataView>(Object.FindObjectOfType<EventListModalController>(), "meltaniaLandDataView"), "button"));
		Shown("LAND_TOP");
	}

	/// <summary>A count modal's step buttons, told apart by their labels: ＋ steps the count shown (a text of the modal) from one to two, － back to one.</summary>
	static void StepTheCount(ModalController modal, string count, string one, string two)
	{
		var buttons = RunningGame.Buttons(modal);
		TapLater(buttons["＋"]);
		Assert.Equal(two, Field<Text>(modal, count).text);
		TapLater(buttons["－"]);
		Assert.Equal(one, Field<Text>(modal, count).text);
	}

	/// <summary>A land's help on its first visit (EventTutorialModal: LAND_TOP_HELP, RUNGAME_HELP): its pages swiped through sideways, each page's words read as it is centred, then closed by its 閉じる.</summary>
	static void ThroughTheHelp(params string[] pages)
	{
		var help = Shown<EventTutrialModalController>();
		var centre = Field<CenterOnChild>(help, "centerOnChild");
		for (int i = 0; i < pages.Length; i++)
		{
			if (i > 0) Player.Host.Swipe(Field<DataViewListScrollComponent>(help, "dataView").scrollRect, new Vector2(-70f, 0f));
			Assert.True(PlayerLoop.RunUntil(() => centre.centerIdx == i && !centre.isMoving, 300), "the help's page " + (i + 1) + " was not centred");
			Assert.Equal(pages[i], Field<Text>(centre.centeredObject.GetComponent<EventTutorialDataView>(), "txtDescription").text);
		}
		TapLater(RunningGame.Buttons(help)["閉じる"]);
		Assert.True(PlayerLoop.RunUntil(() => help == null, 600), "the help did not close");
		// The player's next tap comes a moment later (a button drops a tap within 0.1 s of the last).
		PlayerLoop.RunFrames(20);
	}

	static bool AutoPlayOffered()
	{
		return Field<ButtonComponent>(PageManager.GetCurrentPage<RungamePageController>(), "autoPlayButton").gameObject.activeSelf;
	}

	/// <summary>
	/// The pair's story (m_park_side_story: the park unit's centres, characters 1 and 2; scenario 60101, served), which plays
	/// before each run and after its last result: its lines read by taps, each spoken by one of the pair, to its end; or left
	/// after its first line by the menu's end button (its confirmation's はい).
	/// </summary>
	static void ReadPairStory(bool skip = false)
	{
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<AdventureViewer>() != null, 1200), "the pair's story did not play");
		var viewer = Object.FindObjectOfType<AdventureViewer>();
		foreach (var (name, line) in new[] { ("青葉", "次のコース、一緒に走ろうよ。"), ("黄木", "いいよ。どっちが先に着くか競争だね。") }.Take(skip ? 1 : 2))
		{
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<Text>().FirstOrDefault(t => t.name == "typeWriterNormal")?.text == line, 600), line);
			Assert.Equal(name, RunningGame.TextOf("lblName"));
			TapLater(viewer.tapButtonComponent);
		}
		if (skip)
		{
			TapLater(Field<ButtonComponent>(viewer.advMenuButton, "buttonMenu"));
			TapLater(Field<ButtonComponent>(viewer.advMenuButton, "buttonEnd"));
			var end = Shown<ButtonStandardModalController>();
			Assert.Equal("ストーリーを終了しますか？", end.message.Replace("\n", ""));
			TapLater(RunningGame.Buttons(end)["はい"]);
		}
		// Past its last line a tap ends it, and the viewer closes.
		for (int taps = 0; taps < 3 && !skip && viewer != null; taps++) { PlayerLoop.RunFrames(60); if (viewer != null) Player.Host.Tap(viewer.tapButtonComponent); }
		Assert.True(PlayerLoop.RunUntil(() => viewer == null, 600), "the pair's story did not end");
	}

	/// <summary>Taps the page's next button as a player does (a result page takes a press 0.7 s after the last) until the page
	/// opens, or a story plays over it (then the story is left to the caller).</summary>
	static void TapUntilShown(string button, string page)
	{
		var panel = PageManager.Instance.currentPanelCtrl;
		float tapped = 0f;
		Assert.True(PlayerLoop.RunUntil(() =>
		{
			if (Object.FindObjectOfType<AdventureViewer>() != null) return true;
			if (PageManager.Instance.currentPanelCtrl == panel && Time.realtimeSinceStartup - tapped > 0.8f)
			{
				tapped = Time.realtimeSinceStartup;
				Player.Host.Tap(Field<ButtonComponent>(panel, button));
			}
			return IsShown(page);
		}, 6000), page + " did not open");
	}

	/// <summary>The land shop's tab of that label tapped (none: as it opens), its list then showing that one item only.</summary>
	internal static void ListsOnly(string tab, string item)
	{
		if (tab != "") TapLater(RunningGame.Buttons(PageManager.Instance.currentPanelCtrl)[tab]);
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<MeltaniaLandExchangesListDataView>().Select(r => Field<Text>(Field<ItemDataView>(r, "itemDataView"), "txtItemName").text).SequenceEqual(new[] { item }), 300), tab + " did not list " + item);
	}

	static bool IsShown(string page)
	{
		return PageManager.Instance != null && !PageManager.IsProcess() && PageManager.Instance.currentPanelCtrl?.panelDispOpt.panelName == page;
	}

	static void Shown(string page)
	{
		Assert.True(PlayerLoop.RunUntil(() => IsShown(page), 1200), page + " did not open");
	}

	/// <summary>A player's next tap, a moment (20 frames) after the last: a button drops a tap within 0.1 s of the last.</summary>
	static void TapLater(ButtonComponent button)
	{
		PlayerLoop.RunFrames(20);
		Player.Host.Tap(button);
	}

	/// <summary>The modal of that class once it is shown.</summary>
	static T Shown<T>() where T : ModalController
	{
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<T>()?.displayed == true, 600), typeof(T).Name + " did not open");
		return Object.FindObjectOfType<T>();
	}

	static T Field<T>(object target, string name)
	{
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null) return (T)f.GetValue(target);
		}
		return default(T);
	}
}
