using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static RunningGame;

/// <summary>
/// The events group from the running program. EVENT_TOP picks the event running in the master data
/// (event 1, a box event) and shows its top view (event/004/top): the user's points in the event (none yet),
/// the name of the item the event's box takes (m_event_box, m_item), and the first visit's
/// event/init. The live item event (event 3), chosen from the home's event list: its top (event/001/top) shows the
/// event's token item and the user's points, and the first visit's help, closed by the player, ends with event/init. The box event's gasha, reached by the top's button once the top's show clip has played and the first
/// visit's help (its page shown) has been closed by its button: a draw spends one of the new user's event balls and takes one lot out of the box (m_gacha_box
/// 1001's first box: 10 lots), which the page counts once the player closes the draw's result.
/// SUGOROKU_TOP's dice (event 2) spends the dice's AP and the piece on the map goes to the cell
/// the server moved the user to; a treasure cell's chest shows the medal got; past the goal, its tap
/// screen tapped, the board starts the next lap and the dice throws on; the lap that releases the event's last story plays it past the goal, and the board then tells every story released, its buttons there after a relaunch. On a song's cell, its live (SUGOROKU_FINAL_CONFILM, event/002/live/start,
/// OtoGame, LIVE_RESULT with event/002/live/result) gives the grade's event points, kept by the server
/// as the user's points and as medals, which the board shows, its dice then shown again and thrown on; the exchange (EXCHANGE) trades them for
/// an m_event_exchange row's item.
/// </summary>
[Collection("PlayerLoop")]
public class EventScreenTests
{
	[Fact]
	public void TheEventTopShowsTheRunningEventWithTheNewUsersPoints()
	{
		RunningGame.Run((server, lines) =>
		{
			RunningGame.Open("EVENT_TOP");
			Assert.Equal("0", RunningGame.TextOf("txtEventPtSum"));
			Assert.Equal("イベントボール", RunningGame.TextOf("txtEventItemName"));
			Assert.True(PlayerLoop.RunUntil(() => server.Received.Contains("event/init"), 600), "event/init was not asked");

			// The event in session (event 1, the master data's first) visited, its first help closed by its 閉じる.
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<EventTutrialModalController>() is EventTutrialModalController m && m.displayed, 600), "the event's help did not open on the first visit");
			var help = Object.FindObjectOfType<EventTutrialModalController>();
			PlayerLoop.RunFrames(30);
			TapLater(Buttons(help)["閉じる"]);
			Assert.True(PlayerLoop.RunUntil(() => help == null, 600), "the event's help did not close");
			// Opened by name alone, the ranking and the rewards take the event in session.
			Assert.Equal(1, Field<MstEventData>(RunningGame.Open("EVENT_RANKING"), "mstEvent").eventId);
			Assert.Equal(1, Field<MstEventData>(RunningGame.Open("EVENT_REWARD"), "mstEventData").eventId);
			// A help of a kind the event has no page of (event 3's gasha help): its 閉じる is shown at once and closes it.
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventTutorialModal"), true, modal => ((EventTutrialModalController)modal).SetData(3, MstEventDescription.DISPLAY_TYPE.GASHA));
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<EventTutrialModalController>() is EventTutrialModalController m && m.displayed, 600), "the help did not open");
			help = Object.FindObjectOfType<EventTutrialModalController>();
			PlayerLoop.RunFrames(30);
			TapLater(Buttons(help)["閉じる"]);
			Assert.True(PlayerLoop.RunUntil(() => help == null, 600), "the help did not close");
		});
	}

	[Fact]
	public void TheLiveItemEventsTopIsReachedFromTheHomesEventList()
	{
		RunningGame.Run((server, lines) =>
		{
			PlayerLoop.RunFrames(30);
			Player.Host.Tap(Field<ButtonComponent>(Field<EventTopButton>(Syrobex.PageManager.Instance.currentPanelCtrl, "createEventButton"), "btnEventTop"));
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<EventListDataView>().Any(v => Field<MstEventData>(v, "mdata")?.eventId == 3), 300), "the event list did not list the live item event");
			PlayerLoop.RunFrames(30);
			TapLater(Field<ButtonComponent>(Object.FindObjectsOfType<EventListDataView>().First(v => Field<MstEventData>(v, "mdata")?.eventId == 3), "button"));
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<EventTutrialModalController>() is EventTutrialModalController m && m.displayed, 1200), "the event's help did not open on the first visit");
			PlayerLoop.RunFrames(30);
			TapLater(Buttons(Object.FindObjectOfType<EventTutrialModalController>())["閉じる"]);
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<LiveItemEventBase>() is LiveItemEventBase top && !top.cantTransition, 1200), "the live item event's top did not open");
			Assert.Equal("EVENT_TOP", Page());
			Assert.Contains("event/001/top", server.Received);
			Assert.Equal("イベントマカロン", RunningGame.TextOf("txtEventItemName"));
			Assert.Contains(3, server.FindUser(LoginManager.GetUuid()).eventsInitialized);
			Assert.Equal("0", RunningGame.TextOf("txtNowPt"));
		});
	}

	[Fact]
	public void ADrawOfTheBoxGashaTakesALotOutOfTheBox()
	{
		RunningGame.Run((server, lines) =>
		{
			RunningGame.Open("EVENT_TOP");
			var top = Object.FindObjectOfType<BoxGashaEventBase>();
			Assert.True(PlayerLoop.RunUntil(() => !top.cantTransition, 600), "the box event's top stayed locked");
			// The first visit's help (m_event_description of event 1): its page shown, closed by its 閉じる.
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<EventTutrialModalController>() is EventTutrialModalController m && m.displayed, 600), "the event's help did not open on the first visit");
			var help = Object.FindObjectOfType<EventTutrialModalController>();
			Assert.Contains(help.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "イベントボールでボックスガシャを引いて報酬を手に入れよう");
			PlayerLoop.RunFrames(30);
			TapLater(Buttons(help)["閉じる"]);
			Assert.True(PlayerLoop.RunUntil(() => help == null, 600), "the event's help did not close");
			PlayerLoop.RunFrames(30);
			Player.Host.Tap(Field<ButtonComponent>(top, "boxGashaButton"));
			Assert.True(PlayerLoop.RunUntil(() => !Syrobex.PageManager.IsProcess() && Syrobex.PageManager.Instance.currentPanelCtrl?.panelDispOpt.panelName == "EVENT_GASHA", 1200), "EVENT_GASHA did not open");
			Assert.Equal("10/10", RunningGame.TextOf("totalStockText"));

			DrawOnceFromTheBox(server, "ボックスの中身がなくなるまで引くと報酬をすべて手に入れられます");
			Assert.Equal(29, server.FindUser(LoginManager.GetUuid()).eventItems[810001]);
		});
	}

	/// <summary>On EVENT_GASHA, one draw from the box (event/gacha/box/roll), the page's help (the event's gasha help, m_event_description display type 1) opened and closed while its result shows, the result closed: the box shows one lot fewer of ten.</summary>
	internal static void DrawOnceFromTheBox(Server.ApiServer server, string helpText)
	{
		Player.Host.Tap(Field<ButtonComponent>(Object.FindObjectOfType<EventGashaTopView>(), "oneButton"));
		Assert.True(PlayerLoop.RunUntil(() => server.Received.Contains("event/gacha/box/roll"), 600), "the draw was not sent");
		PlayerLoop.RunFrames(60);
		// The result shown, its items opened: the page's help opens, closed by its 閉じる.
		TapLater(Field<ButtonComponent>(Syrobex.PageManager.Instance.currentPanelCtrl, "helpButton"));
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<EventTutrialModalController>() is EventTutrialModalController m && m.displayed, 600), "the help did not open after the draw");
		var help = Object.FindObjectOfType<EventTutrialModalController>();
		Assert.Contains(help.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == helpText);
		PlayerLoop.RunFrames(30);
		TapLater(Buttons(help)["閉じる"]);
		Assert.True(PlayerLoop.RunUntil(() => help == null, 600), "the help did not close");
		PlayerLoop.RunFrames(30);
		Player.Host.Tap(Field<ButtonComponent>(Object.FindObjectOfType<EventGashaResultView>(), "closeButton"));
		PlayerLoop.RunFrames(30);
		Assert.Equal("9/10", RunningGame.TextOf("totalStockText"));
	}

	[Fact]
	public void TheDiceMovesThePieceAsFarAsTheServerThrew()
	{
		RunningGame.Run((server, lines) =>
		{
			var panel = RunningGame.Open("SUGOROKU_TOP");
			var user = server.FindUser(LoginManager.GetUuid());
			ThrowTheDice(server);

			Assert.Equal(49, user.ap);
			// The header counts the AP spent (ap_update_time sent): its point comes back in time.
			Assert.NotEqual("00:00", RunningGame.TextOf("txtActionPtRepairTime"));
			Assert.Equal(user.sugoroku[2].cell, Field<int>(Object.FindObjectOfType<SugorokuMapView>(), "pos"));
			Assert.InRange(user.sugoroku[2].cell, 1, 6);

			// On past the goal (the last of m_event_sugoroku_cell's ten cells), lap after lap, a song's cell's live played before the next throw;
			// short of the live's 10 AP and the next throw's 1, the header's AP recovery with jewels (m_shop 1) fills it first, the jewels paid shown.
			for (int lap = 1; lap <= 2; lap++)
			{
				for (int throws = 0; user.sugoroku[2].lap == lap && throws < 10; throws++)
				{
					if (user.sugoroku[2].status == "live" && user.ap < 11)
					{
						Player.Host.Tap(Field<ButtonComponent>(Object.FindObjectOfType<AppHeaderController>(), "apRepairButton"));
						LiveScreenTests.TapModal<ShopLifeRecoverModal>("ジュエルで回復");
						LiveScreenTests.TapModal<ShopLifeRecoverConfilmModal>("決定");
						Assert.True(PlayerLoop.RunUntil(() => user.ap == user.apMax && Field<UnityEngine.UI.Text>(Object.FindObjectOfType<HeaderDataView>(), "txtStone").text == user.stone.ToString() && !ModalMonoManager.IsExist, 600), "the AP was not recovered");
					}
					if (user.sugoroku[2].status == "live") PlayTheLive();
					ThrowTheDice(server);
				}
				Assert.Equal((lap + 1, 0), (user.sugoroku[2].lap, user.sugoroku[2].cell));
				Assert.Equal((lap + 1).ToString(), RunningGame.TextOf("lapCountText"));
			}
			// Every story released: the board says so and keeps its buttons, after a relaunch too.
			Assert.Equal("全話解放済", RunningGame.TextOf("dramaReleaseText"));
			RunningGame.Restart(server);
			panel = RunningGame.Open("SUGOROKU_TOP");
			Assert.True(PlayerLoop.RunUntil(() => RunningGame.TextOf("dramaReleaseText") == "全話解放済", 300));
			Assert.True(Field<ButtonComponent>(panel, "diceButton").gameObject.activeInHierarchy && Field<ButtonComponent>(panel, "dramaButton").gameObject.activeInHierarchy);
		});
	}

	/// <summary>The board's dice thrown once it shows (the live buttons hidden while it does) and the throw's end waited for: a treasure cell (m_event_sugoroku_cell 3, 7) opens its chest and shows the medal got, closed by the player; a goal is passed.</summary>
	static void ThrowTheDice(Server.ApiServer server)
	{
		var panel = Object.FindObjectOfType<SugorokuPanelController>();
		var place = server.FindUser(LoginManager.GetUuid()).sugoroku[2];
		int thrown = server.Received.Count(c => c == "event/002/dice"), lap = place.lap;
		Assert.True(PlayerLoop.RunUntil(() => Field<GameObject>(panel, "gmoDice").activeInHierarchy, 600), "the dice did not show");
		PlayerLoop.RunFrames(120);
		Assert.False(Field<ButtonComponent>(panel, "liveButton").gameObject.activeInHierarchy || Field<ButtonComponent>(Syrobex.PageManager.Instance.currentPageCtrl, "liveButton").gameObject.activeInHierarchy, "the live button shows with the dice");
		Player.Host.Tap(Field<ButtonComponent>(panel, "diceButton"));
		Assert.True(PlayerLoop.RunUntil(() => server.Received.Count(c => c == "event/002/dice") == thrown + 1 && !panel.isProcess, 900), "the dice was not thrown");
		if (place.lap != lap) PassTheGoal(server, lap);
		else if (place.cell == 3 || place.cell == 7)
		{
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<GetItemListModalController>() is GetItemListModalController m && m.displayed, 300), "the treasure was not opened");
			var got = Object.FindObjectOfType<GetItemListModalController>();
			PlayerLoop.RunFrames(30);
			TapLater(Field<ButtonComponent>(got, "cancelButton"));
			Assert.True(PlayerLoop.RunUntil(() => got == null, 300), "the medal got did not close");
		}
	}

	/// <summary>The board's goal of that lap shown, its effect's tap screen tapped (lap 3 releases the event's second story, m_event_story 20102, read through); the board starts the next lap and gives back the header and the dice.</summary>
	static void PassTheGoal(Server.ApiServer server, int lap)
	{
		var panel = Object.FindObjectOfType<SugorokuPanelController>();
		Assert.True(PlayerLoop.RunUntil(() => RunningGame.TextOf("txtGoalNum") == lap.ToString(), 600), "the goal was not shown");
		PlayerLoop.RunFrames(30);
		TapLater(Field<ButtonComponent>(Object.FindObjectOfType<SugorokuPanelEffectController>(), "btnTapscreen"));
		if (lap == 2) ReadTheReleasedStory(server);
		Assert.True(PlayerLoop.RunUntil(() => Field<GameObject>(panel, "gmoDice").activeSelf && Field<HeaderController>(panel, "header").gameObject.activeSelf, 600), "the board did not start its next lap");
	}

	/// <summary>The story the board plays after a goal (20102): its title card tapped away, its line tapped through, its result's decide tapped; the server keeps it read.</summary>
	static void ReadTheReleasedStory(Server.ApiServer server)
	{
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<AdvEventTitleViewComponent>() is AdvEventTitleViewComponent t && t.GetComponent<Animator>().GetBool("isTitleView"), 600), "the story did not play");
		PlayerLoop.RunFrames(60);
		TapLater(Field<ButtonComponent>(Object.FindObjectOfType<AdvEventTitleViewComponent>(), "btnTapTitle"));
		var viewer = Object.FindObjectOfType<AdventureViewer>();
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.name == "typeWriterNormal" && t.text == "ゴールの向こうにも、まだ道は続いています。"), 600), "the story's line was not shown");
		for (int taps = 0; taps < 4 && !(AppMgrs.modal.currentModalCtrl.LastOrDefault() is DramaResultModalController); taps++)
		{
			PlayerLoop.RunFrames(60);
			Player.Host.Tap(viewer.tapButtonComponent);
		}
		Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is DramaResultModalController, 300), "the story's result did not show");
		PlayerLoop.RunFrames(60);
		TapLater(Field<ButtonComponent>(AppMgrs.modal.currentModalCtrl.Last(), "decideButton"));
		Assert.True(PlayerLoop.RunUntil(() => server.FindUser(LoginManager.GetUuid()).storiesRead.Contains(20102), 300), "the story was not kept read");
	}

	[Fact]
	public void TheSugorokuLiveOnASongsCellGivesTheEventsPointsAsMedals()
	{
		RunningGame.Run((server, lines) =>
		{
			var place = PlaySugorokuLive(server);
			// No note tapped: grade C, m_event_live's 100 points, kept as the event's points and as medals on the board, which shows them.
			Assert.Equal(100, server.FindUser(LoginManager.GetUuid()).eventPoints[2]);
			Assert.InRange(place.point, 100, 100 + server.Received.Count(c => c == "event/002/dice"));   // and a medal a treasure cell passed on the way
			Assert.Null(place.status);
			Assert.True(PlayerLoop.RunUntil(() => Field<UnityEngine.UI.Text>(Object.FindObjectOfType<SugorokuPageController>(), "eventPointText")?.text == place.point.ToString(), 600));
			// The live played, the board's dice shows again (the page's live button hidden) and throws on.
			var panel = Object.FindObjectOfType<SugorokuPanelController>();
			Assert.True(PlayerLoop.RunUntil(() => Field<GameObject>(panel, "gmoDice").activeInHierarchy, 600), "the dice did not come back");
			Assert.False(Field<ButtonComponent>(Object.FindObjectOfType<SugorokuPageController>(), "liveButton").gameObject.activeInHierarchy, "the page's live button shows with the dice");
			int thrown = server.Received.Count(c => c == "event/002/dice"), lap = place.lap;
			TapLater(Field<ButtonComponent>(panel, "diceButton"));
			Assert.True(PlayerLoop.RunUntil(() => server.Received.Count(c => c == "event/002/dice") == thrown + 1, 600), "the dice was not thrown");
			Assert.True(PlayerLoop.RunUntil(() => place.lap == lap ? Field<int>(Object.FindObjectOfType<SugorokuMapView>(), "pos") == place.cell : RunningGame.TextOf("txtGoalNum") == lap.ToString(), 900), "the piece did not move");
		});
	}

	[Fact]
	public void TheSugorokuExchangeTradesTheLivesMedalsForAnItem()
	{
		RunningGame.Run((server, lines) =>
		{
			var place = PlaySugorokuLive(server);
			int medals = place.point;
			TapLater(Field<ButtonComponent>(Syrobex.PageManager.Instance.currentPanelCtrl, "rewardButton"));
			Assert.True(PlayerLoop.RunUntil(() => Page() == "EXCHANGE" && !Syrobex.PageManager.IsProcess(), 600), Page());
			// The first category's rows (m_event_exchange 1: an AP drink for 100 medals, 5 trades; 2: two birthstones for 200 and an AP drink).
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<ExchangeListDataView>().Any(v => v.myData?.exchangeId == 1), 300));
			var row = Object.FindObjectsOfType<ExchangeListDataView>().First(v => v.myData?.exchangeId == 1);
			Assert.Equal("5", Field<UnityEngine.UI.Text>(row, "remainText").text);
			TapLater(Field<ButtonComponent>(row, "button"));
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<ExchangeModalController>() is ExchangeModalController m && m.displayed, 600), "the exchange modal did not open");
			var modal = Object.FindObjectOfType<ExchangeModalController>();
			Assert.Equal("APドリンク", Field<UnityEngine.UI.Text>(modal, "itemNameText").text);
			PlayerLoop.RunFrames(120);   // as a player looks at the count before deciding
			TapLater(RunningGame.Buttons(modal)["交換する"]);
			Assert.True(PlayerLoop.RunUntil(() => server.Received.Contains("event/002/reward/exchange"), 600), "the exchange was not sent");
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<PresentReciveModalController>() is PresentReciveModalController r && r.displayed, 600), "the item got was not shown");

			var user = server.FindUser(LoginManager.GetUuid());
			Assert.Equal((medals - 100, 1, 1), (place.point, user.exchanges[1], user.consumableItems[101]));
			Assert.Equal("4", Field<UnityEngine.UI.Text>(row, "remainText").text);
		});
	}

	/// <summary>From SUGOROKU_TOP, the dice until the piece stands on a song's cell (a treasure cell or a goal holds none; the live button shown), the song's info opened and closed, its live played.</summary>
	static Server.ApiServer.Sugoroku PlaySugorokuLive(Server.ApiServer server)
	{
		var panel = RunningGame.Open("SUGOROKU_TOP");
		var place = server.FindUser(LoginManager.GetUuid()).sugoroku[2];
		for (int throws = 0; place.status != "live" && throws < 10; throws++) ThrowTheDice(server);
		Assert.Equal(("live", 1001), (place.status, place.liveId));

		Assert.True(PlayerLoop.RunUntil(() => Field<ButtonComponent>(panel, "liveButton").gameObject.activeInHierarchy, 300), "the live button is not shown on the song's cell");
		// The song's info (m_live_music 1, a group's song: its tag shown), opened by the page's button and closed by it again.
		var songInfo = Field<ButtonComponent>(Syrobex.PageManager.Instance.currentPageCtrl, "musicInfoButton");
		var info = Field<MusicDataView>(panel, "musicInfoView");
		Player.Host.Tap(songInfo);
		Assert.True(PlayerLoop.RunUntil(() => Field<UnityEngine.UI.Text>(info, "description").text == "最初の一曲" && Field<UnityEngine.UI.Image>(info, "tagImage").sprite != null && Field<GameObject>(panel, "gmoClearCover").activeSelf, 300), "the song's info did not open");
		PlayerLoop.RunFrames(60);
		Player.Host.Tap(songInfo);
		Assert.True(PlayerLoop.RunUntil(() => !Field<GameObject>(panel, "gmoClearCover").activeSelf, 300), "the song's info did not close");
		PlayTheLive();
		return place;
	}

	/// <summary>The board's song's live played (no note tapped) from its live button, through the final confirmation, to the result, whose next button (taps counted 0.7 s apart) leads through the play, the exp, the missions newly cleared and the special story's release notice (closed as the live test closes them), and the points got (EventCollectResultGetModal, closed) back to the board.</summary>
	static void PlayTheLive()
	{
		PlayerLoop.RunFrames(30);
		Player.Host.Tap(Field<ButtonComponent>(Object.FindObjectOfType<SugorokuPanelController>(), "liveButton"));
		Assert.True(PlayerLoop.RunUntil(() => Page() == "SUGOROKU_FINAL_CONFILM" && !Syrobex.PageManager.IsProcess(), 600), Page());
		var play = new RhythmStage();
		PlayerLoop.RunFrames(120);
		TapLater(Object.FindObjectsOfType<ButtonComponent>().Single(b => b.name == "playButton" && b.transform.parent == Syrobex.PageManager.Instance.currentPanelCtrl.transform));
		Assert.True(PlayerLoop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "OtoGame", 1800), Page());
		Assert.True(play.PlayToResult());
		Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_RESULT", 1200), Page());
		for (int i = 0; i < 15 && Page() != "SUGOROKU_TOP"; i++)
		{
			PlayerLoop.RunFrames(60);
			System.Threading.Thread.Sleep(500);
			if (Object.FindObjectOfType<EventCollectGetModalController>() is EventCollectGetModalController got && got.displayed) TapLater(Field<ButtonComponent>(got, "cancelButton"));
			else if (Page() == "LIVE_RESULT" && !LiveScreenTests.ClosedModalOfResult()) TapLater(Field<ButtonComponent>(Syrobex.PageManager.Instance.currentPanelCtrl, "btnNext"));
		}
		Assert.Equal("SUGOROKU_TOP", Page());
		Assert.True(PlayerLoop.RunUntil(() => !Syrobex.PageManager.IsProcess(), 600));
		PlayerLoop.RunFrames(300);
	}
}
