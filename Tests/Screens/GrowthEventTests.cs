using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static RunningGame;

/// <summary>
/// The growth event (event 6 of the master data, type 3) from the running program, chosen from the
/// home's event list while it is in session. Its first top (event/003/top) gives the user the event's
/// card, which the card's modal shows once event/init is done; the reward and item modals and the
/// event's help follow, closed by the player. Its 特効 lists the event's special cards; its 報酬 opens the
/// event's box gasha (EVENT_GASHA), paid with the stage tickets its missions give (drawn after a stage's live). The user stands on stage 1, the first of the event's
/// three stages, the others locked. Stage 1 tapped: its missions (EventStageMissionModal), decided, lead
/// to the event's song select, the final confirmation and the live (event/003/live/start, OtoGame,
/// LIVE_RESULT with event/003/live/result, event/003/live/salvage); the server counts the stage's
/// missions and gives the cleared one's reward, which EVENT_LIVE_RESULT shows with the missions' values,
/// and its tap leads back to the song select.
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
			// The stages' dramas: 0話 lit, 1話-3話 greyed until their stage's missions are cleared.
			Assert.Equal(new[] { true, false, false, false }, stages.Select((s, i) => Buttons(s)[i + "話"].State));
			// The character change button: its change played, it takes the next tap.
			var change = Field<EventTopCharaChangeController>(top, "charaChangeController");
			PlayerLoop.RunFrames(30);
			TapLater(Field<ButtonComponent>(top, "charaImgChangeButton"));
			Assert.True(PlayerLoop.RunUntil(() => !change.isProcess, 300), "the character change did not end");
			// 特効: the event's special card group (m_event_specific_card_group 601) listed, closed.
			PlayerLoop.RunFrames(30);
			TapLater(Field<ButtonComponent>(top, "specialButton"));
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<SpecificGroupDataView>() != null, 600), "the special cards were not listed");
			Assert.Contains(Object.FindObjectOfType<SpecificGroupDataView>().GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "育成の特効カード");
			CloseModal<EventSpecificModalController>("cancelButton");
			// 0話: stage 0's story (m_event_story event_point 0, scenario_60110) plays, its title card and its line tapped through to its end, then back on the top.
			PlayerLoop.RunFrames(30);
			TapLabel(stages[0], "0話");
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<AdvEventTitleViewComponent>() is AdvEventTitleViewComponent t && t.GetComponent<Animator>().GetBool("isTitleView"), 600), "the story's title did not show");
			PlayerLoop.RunFrames(60);
			Player.Host.Tap(Field<ButtonComponent>(Object.FindObjectOfType<AdvEventTitleViewComponent>(), "btnTapTitle"));
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.name == "typeWriterNormal" && t.text == "ステージを一つずつ進んで、一緒に育っていきましょう。"), 600), "the story's line was not shown");
			var viewer = Object.FindObjectOfType<AdventureViewer>();
			for (int taps = 0; taps < 5 && !(AppMgrs.modal.currentModalCtrl.LastOrDefault() is DramaResultModalController); taps++)
			{
				PlayerLoop.RunFrames(60);
				Player.Host.Tap(viewer.tapButtonComponent);
			}
			CloseModal<DramaResultModalController>("decideButton");
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<AdventureViewer>() == null && Page() == "EVENT_TOP" && !Syrobex.PageManager.IsProcess(), 600), Page());
			Assert.Contains(60110, server.FindUser(LoginManager.GetUuid()).storiesRead);
			// The card's welcome background, listed in 機能開放 on the first visit, is among the home option's backgrounds.
			var home = RunningGame.Open("HOME_TOP");
			PlayerLoop.RunFrames(60);
			TapLater(Field<ButtonComponent>(home, "optionButton"));
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<HomeOptionBackgroundDataView>().Any(v => Field<UnityEngine.UI.Text>(v, "txtItemName").text == "夏の教室"), 600), "the background was not listed");
		});
	}

	[Fact]
	public void AStagesLiveCountsItsMissionsAndGivesTheClearedOnesReward()
	{
		RunningGame.Run((server, lines) =>
		{
			var top = OpenGrowthTop();
			PlayerLoop.RunFrames(120);
			TapLater(Field<ButtonComponent>(Field<EventGrowthStageView[]>(top, "stageArray")[1], "stageButton"));
			CloseModal<EventStageMissionModalController>("decideButton");
			Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_MUSIC_SELECT" && !Syrobex.PageManager.IsProcess(), 1200), Page());
			PlayerLoop.RunFrames(120);
			TapLater(PageButton("playButton"));
			RunningGame.PlayEventLive();

			// No note tapped: one play and one clear of stage 1's lives, score 0. The play mission (one play) is cleared,
			// its reward (10 of the event's stage tickets) shown and given; the others count on.
			var user = server.FindUser(LoginManager.GetUuid());
			Assert.Equal(new[] { "event/003/live/start", "event/003/live/result", "event/003/live/salvage" }, server.Received.Where(c => c.StartsWith("event/003/live")));
			Assert.Equal((40, 1, 1, 0), (user.ap, user.growth[6].values[601], user.growth[6].values[602], user.growth[6].values[603]));
			Assert.Equal(new[] { 601 }, user.growth[6].cleared);
			Assert.Equal(10, user.eventItems[810006]);
			Assert.Equal(1, user.growth[6].stage);
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is EventRewardGetModalController m && m.displayed, 1200), Page());
			Assert.Equal("10", RunningGame.TextOf("txtCompensationItemNum"));
			Assert.Equal("EVENT_LIVE_RESULT", Page());
			var rows = Field<EventStageMissionListDataView[]>(Object.FindObjectOfType<EventLiveResultGrowthView>(), "missionViewArray");
			Assert.Equal(new[] { ("1", "1"), ("1", "2"), ("0", "30") }, rows.Select(r => (Field<UnityEngine.UI.Text>(r, "leftValueText").text, Field<UnityEngine.UI.Text>(r, "rigthValueText").text)));
			CloseModal<EventRewardGetModalController>("cancelButton");
			PlayerLoop.RunFrames(60);
			TapLater(Field<ButtonComponent>(Syrobex.PageManager.Instance.currentPanelCtrl, "screenButton"));
			Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_MUSIC_SELECT" && !Syrobex.PageManager.IsProcess(), 1200), Page());
			// Back on the top, 報酬: the event's box gasha, its box full; one draw takes one of the stage tickets the mission gave, and the header's back leads to the top again.
			BackToTop();
			TapLater(Field<ButtonComponent>(Object.FindObjectOfType<EventGrowthTopView>(), "rewardButton"));
			Assert.True(PlayerLoop.RunUntil(() => Page() == "EVENT_GASHA" && !Syrobex.PageManager.IsProcess(), 1200), Page());
			Assert.Equal("10/10", RunningGame.TextOf("totalStockText"));
			EventScreenTests.DrawOnceFromTheBox(server, "ミッションで手に入れたステージチケットでボックスガシャを引こう");
			Assert.Equal(9, user.eventItems[810006]);
			BackToTop();
		});
	}

	/// <summary>From HOME_TOP, the event list's growth event, then the modals of the first visit closed as a player closes them: the event card's (once its show is over), the reward's, the items', the help's.</summary>
	static EventGrowthTopView OpenGrowthTop()
	{
		RunningGame.TapEventInList(6);
		CloseModal<EventGrowthGetCardModal>("decideButton");
		CloseModal<EventRewardGetModalController>("cancelButton");
		// 機能開放: what the card releases, its welcome background.
		Assert.Equal(new[] { "夏の教室" }, TalentScreenTests.RewardNames(TalentScreenTests.ShownModal<GetItemListModalController>("機能開放")));
		CloseModal<GetItemListModalController>("cancelButton");
		CloseModal<EventTutrialModalController>("cancelButton");
		return Object.FindObjectOfType<EventGrowthTopView>();
	}

	/// <summary>The header's back tapped: the growth event's top shown again.</summary>
	static void BackToTop()
	{
		PlayerLoop.RunFrames(60);
		TapLater(Field<ButtonComponent>(AppSceneManager.CurrentScene<AppScene>().headerCtrl, "backButton"));
		Assert.True(PlayerLoop.RunUntil(() => Page() == "EVENT_TOP" && !Syrobex.PageManager.IsProcess(), 1200), Page());
		PlayerLoop.RunFrames(60);
	}

	static void CloseModal<T>(string button) where T : ModalController
	{
		Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is T m && m.displayed, 1200), typeof(T).Name + " did not open");
		var modal = AppMgrs.modal.currentModalCtrl.Last();
		PlayerLoop.RunFrames(60);
		TapLater(Field<ButtonComponent>(modal, button));
		Assert.True(PlayerLoop.RunUntil(() => modal == null, 600), typeof(T).Name + " did not close");
	}
}
