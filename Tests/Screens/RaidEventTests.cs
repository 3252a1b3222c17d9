using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static RunningGame;

/// <summary>
/// The raid event (event 5, type 5) from the running program: its top, reached from the home's event
/// button and the event list while it is in session (event/005/top; the first visit's help closed ends
/// with event/init), shows the user's points, the event's total (every user's points) and what the
/// next total-point reward (m_event_total_point_reward) still needs; its exchange button opens the raid's
/// exchange (EVENT_EXCHANGE: its m_event_exchange rows, paid with the raid's medals), which exchanges a row. Its event live, from the top's
/// event live button through the song select, the final confirmation and the play (live/start and
/// live/result with the event's id), gives the grade's m_event_live points, kept by the server and
/// counted up by the event's result (EVENT_LIVE_RESULT). Back on the top (the song select's back), the
/// total-point reward that the new total released is shown once, the pot holds its bottles, which the pot
/// button pushes, and the reward page (EVENT_REWARD, on its total tab) receives it (event/receive/totalPoint):
/// its item goes to the user, and the top opens again. The top's drama
/// button leads to EVENT_RAID_DRAMA, the event's stories (m_event_story) released by the user's points;
/// the first is read to its end and kept read, and the second, once the live's points release it.
/// </summary>
[Collection("PlayerLoop")]
public class RaidEventTests
{
	[Fact]
	public void TheRaidTopIsReachedFromTheHomesEventButton()
	{
		RunningGame.Run((server, lines) =>
		{
			OpenRaidTop();
			Assert.Contains("event/005/top", server.Received);
			Assert.Contains(5, server.FindUser(LoginManager.GetUuid()).eventsInitialized);
			Assert.Equal(("0", "0", "100"), (RunningGame.TextOf("txtNowPt"), RunningGame.TextOf("nowTotalEventPt"), RunningGame.TextOf("totalRewardNextPtText")));
			// Its exchange (the top's exchange button): m_event_exchange 6, an AP drink for 3 of the raid's medals (the new user holds 10), up to 3 times, exchanged once.
			var user = server.FindUser(LoginManager.GetUuid());
			int drinks = user.consumableItems.GetValueOrDefault(101);
			TapLater(Field<ButtonComponent>(Object.FindObjectOfType<LiveRaidEvent>(), "exchangeButton"));
			Assert.True(PlayerLoop.RunUntil(() => Page() == "EVENT_EXCHANGE" && !Syrobex.PageManager.IsProcess() && LiveItemExchangeTests.Row(6) != null, 600), Page());
			PlayerLoop.RunFrames(30);
			Assert.Equal(("残り3回", "所持：10"), (Field<UnityEngine.UI.Text>(LiveItemExchangeTests.Row(6), "txtremnantNum").text, LiveItemExchangeTests.HeldText(LiveItemExchangeTests.Row(6))));
			Assert.Equal(("3", "APドリンク", "1"), LiveItemExchangeTests.Exchange(6));
			Assert.Equal((drinks + 1, 7, 1), (user.consumableItems[101], user.eventItems[810005], user.exchanges[6]));
			Assert.Equal(("残り2回", "所持：7"), (Field<UnityEngine.UI.Text>(LiveItemExchangeTests.Row(6), "txtremnantNum").text, LiveItemExchangeTests.HeldText(LiveItemExchangeTests.Row(6))));
		});
	}

	[Fact]
	public void ARaidLivesPointsAreKeptAndShownByTheEventsResult()
	{
		RunningGame.Run((server, lines) =>
		{
			PlayRaidLive();
			// No note tapped: grade C, the raid's m_event_live 120 points, kept by the server as the user's and counted up by the event's result.
			Assert.Equal(120, server.FindUser(LoginManager.GetUuid()).eventPoints[5]);
			Assert.True(PlayerLoop.RunUntil(() => RunningGame.TextOf("txtEventGetPt") == "120", 600));
			Assert.Equal("120", RunningGame.TextOf("txtEventCumPt"));
		});
	}

	[Fact]
	public void TheTotalPointRewardTheRaidReleasesIsShownOnItsTopAndReceived()
	{
		RunningGame.Run((server, lines) =>
		{
			PlayRaidLive();
			var result = Syrobex.PageManager.Instance.currentPanelCtrl;
			Assert.True(PlayerLoop.RunUntil(() => RunningGame.TextOf("txtEventGetPt") == "120", 600));
			// The counted result tapped on leads to the event's song select, whose back leads to the raid's top.
			PlayerLoop.RunFrames(60);
			TapLater(Field<ButtonComponent>(result, "screenButton"));
			Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_MUSIC_SELECT" && !Syrobex.PageManager.IsProcess(), 1200), Page());
			PlayerLoop.RunFrames(60);
			TapLater(Field<ButtonComponent>(AppSceneManager.CurrentScene<AppScene>().headerCtrl, "backButton"));
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<GetItemListModalController>() is GetItemListModalController m && m.displayed, 1200), Page());
			// The top again: the total (the user's 120 points alone) passed m_event_total_point_reward 501's 100, and the user's own its 50, so
			// the reward is released and shown once (its AP drink); the next, 502, needs 1,000 in all and 200 of the user's own.
			var released = Object.FindObjectOfType<GetItemListModalController>();
			Assert.Contains(released.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "APドリンク");
			Assert.Equal(("120", "880", "個人pt200以上で獲得出来ます"), (RunningGame.TextOf("nowTotalEventPt"), RunningGame.TextOf("totalRewardNextPtText"), RunningGame.TextOf("unlockConditionText")));
			PlayerLoop.RunFrames(60);
			TapLater(Field<ButtonComponent>(released, "cancelButton"));
			Assert.True(PlayerLoop.RunUntil(() => released == null, 600), "the released rewards did not close");
			// The top shows the pot with its 20 bottles (the reward released); the pot button pushes them up.
			var bottles = Object.FindObjectsOfType<LivelyGimmickObject>();
			Assert.Equal(20, bottles.Length);
			PlayerLoop.RunFrames(30);
			TapLater(Field<ButtonComponent>(Field<LivelyGimmickController>(Object.FindObjectOfType<LiveRaidEvent>(), "livelyGimmickController"), "potButton"));
			Assert.All(bottles, b => Assert.True(Field<Rigidbody2D>(b, "objRigidBody2D").velocity.y > 0));
			// Once they rest again, the change button swaps back to the characters.
			PlayerLoop.RunFrames(90);
			TapLater(Field<ButtonComponent>(Object.FindObjectOfType<LiveRaidEvent>(), "changeButton"));
			Assert.True(PlayerLoop.RunUntil(() => !Field<bool>(Object.FindObjectOfType<LiveRaidEvent>(), "showGimmick"), 300), "the change button did not swap back from the pot");
			PlayerLoop.RunFrames(60);
			TapLater(Field<ButtonComponent>(Object.FindObjectOfType<LiveRaidEvent>(), "btnPoint"));
			Assert.True(PlayerLoop.RunUntil(() => Page() == "EVENT_REWARD" && !Syrobex.PageManager.IsProcess(), 1200), Page());
			PlayerLoop.RunFrames(60);
			// EVENT_REWARD opens on the raid's total-point rewards: the released one received.
			TapLater(Field<ButtonComponent>(Syrobex.PageManager.Instance.currentPanelCtrl, "btnAllRewardGet"));
			Assert.True(PlayerLoop.RunUntil(() => server.Received.Contains("event/receive/totalPoint"), 600), "the reward was not received");
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<EventRewardGetModalController>() is EventRewardGetModalController m && m.displayed, 600), "the reward got was not shown");
			var got = Object.FindObjectOfType<EventRewardGetModalController>();
			Assert.Contains(got.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "APドリンク");
			Assert.Equal("1", Field<UnityEngine.UI.Text>(got, "txtCompensationItemNum").text);
			var row = Object.FindObjectsOfType<EventPtRewardDataView>().Single(v => Field<UnityEngine.UI.Text>(v, "txtEventPt").text == "100");
			Assert.True(Field<GameObject>(row, "gmoRewardGetAfter").activeSelf);
			var user = server.FindUser(LoginManager.GetUuid());
			Assert.Equal((2, true), (user.consumableItems[101001], user.totalRewardsReceived.Contains(501)));
			// The top again (event/005/top sends the reward received): it opens.
			PlayerLoop.RunFrames(30);
			TapLater(Field<ButtonComponent>(got, "cancelButton"));
			Assert.True(PlayerLoop.RunUntil(() => got == null, 600), "the reward got did not close");
			PlayerLoop.RunFrames(30);
			TapLater(Field<ButtonComponent>(AppSceneManager.CurrentScene<AppScene>().headerCtrl, "backButton"));
			Assert.True(PlayerLoop.RunUntil(() => Page() == "EVENT_TOP" && Object.FindObjectOfType<LiveRaidEvent>() is LiveRaidEvent top && !top.cantTransition, 1200), Page());
			Assert.Equal("120", RunningGame.TextOf("nowTotalEventPt"));
			// The drama button: the second story, released by the user's 120 points, read to its end (scenario_50102), back on the list.
			TapLater(Field<ButtonComponent>(Object.FindObjectOfType<LiveRaidEvent>(), "dramaButton"));
			Assert.True(PlayerLoop.RunUntil(() => Page() == "EVENT_RAID_DRAMA" && !Syrobex.PageManager.IsProcess(), 1200), Page());
			PlayerLoop.RunFrames(60);
			var second = Object.FindObjectsOfType<DramaEpisodeView>().Single(v => v.episodeData.mainStoryId == 50102);
			Assert.True(second.isRelease);
			ReadStory(server, second, "ボトルがみんなの声で満ちました。");
		});
	}

	[Fact]
	public void TheRaidsDramaListsItsStoriesReleasedByTheUsersPoints()
	{
		RunningGame.Run((server, lines) =>
		{
			// The first story is released from the start (m_event_story event_point 0), the second at 100 of the user's points.
			var top = OpenRaidTop();
			Assert.Equal(("あと100pt", "2話解放まで"), (RunningGame.TextOf("nextDramaRemnantPtText"), RunningGame.TextOf("nextStoryRelease")));
			TapLater(Field<ButtonComponent>(top, "dramaButton"));
			Assert.True(PlayerLoop.RunUntil(() => Page() == "EVENT_RAID_DRAMA" && !Syrobex.PageManager.IsProcess(), 1200), Page());
			PlayerLoop.RunFrames(60);
			System.Func<int, DramaEpisodeView> episode = id => Object.FindObjectsOfType<DramaEpisodeView>().Single(v => v.episodeData.mainStoryId == id);
			Assert.Equal((true, false), (episode(50101).isRelease, episode(50102).isRelease));
			Assert.Equal("みんなのボトル", RunningGame.TextOf("chapterTitle"));

			// The first story read: its title card tapped away, its line, to its end (story/end/index), kept read.
			ReadStory(server, episode(50101), "みんなのライブでボトルを満たしましょう。");
		});
	}

	/// <summary>An event story tapped on the raid's drama list, its title card tapped away, its first line shown, tapped on to its end (story/end/index) and kept read; the result's button closes it, back on the list.</summary>
	static void ReadStory(Server.ApiServer server, DramaEpisodeView episode, string firstLine)
	{
		int id = episode.episodeData.mainStoryId;
		TapLater(Field<ButtonComponent>(episode, "btnViewTap"));
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<AdvEventTitleViewComponent>() is AdvEventTitleViewComponent t && t.GetComponent<Animator>().GetBool("isTitleView"), 600));
		PlayerLoop.RunFrames(60);
		Player.Host.Tap(Field<ButtonComponent>(Object.FindObjectOfType<AdvEventTitleViewComponent>(), "btnTapTitle"));
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.name == "typeWriterNormal" && t.text == firstLine), 600));
		var viewer = Object.FindObjectOfType<AdventureViewer>();
		for (int taps = 0; taps < 5 && !(AppMgrs.modal.currentModalCtrl.LastOrDefault() is DramaResultModalController); taps++)
		{
			PlayerLoop.RunFrames(60);
			Player.Host.Tap(viewer.tapButtonComponent);
		}
		Assert.True(PlayerLoop.RunUntil(() => server.Received.Contains("story/end/index") && AppMgrs.modal.currentModalCtrl.LastOrDefault() is DramaResultModalController, 300));
		Assert.Contains(id, server.FindUser(LoginManager.GetUuid()).storiesRead);
		PlayerLoop.RunFrames(60);
		Player.Host.Tap(Field<ButtonComponent>(AppMgrs.modal.currentModalCtrl.Last(), "decideButton"));
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<AdventureViewer>() == null && AppMgrs.modal.currentModalCtrl.Count == 0 && Page() == "EVENT_RAID_DRAMA", 300), Page());
	}

	/// <summary>From HOME_TOP to the raid's top, its event live played (no note tapped) from the song select through the final confirmation to the result, whose next button (taps counted 0.7 s apart) leads to the event's result (EVENT_LIVE_RESULT).</summary>
	[Fact]
	public void TheRaidTopOpensOnceEveryTotalPointRewardIsReached()
	{
		RunningGame.Run((server, lines) =>
		{
			// 5,000 points reach m_event_total_point_reward 503, the last: no next reward is left, and the top still opens.
			server.FindUser(LoginManager.GetUuid()).eventPoints[5] = 5000;
			OpenRaidTop();
			Assert.Equal("5,000", RunningGame.TextOf("txtNowPt"));
		});
	}

	static void PlayRaidLive()
	{
		var top = OpenRaidTop();
		TapLater(Field<ButtonComponent>(top, "btnEventLive"));
		Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_MUSIC_SELECT" && !Syrobex.PageManager.IsProcess(), 1200), Page());
		PlayerLoop.RunFrames(120);
		TapLater(PageButton("playButton"));
		RunningGame.PlayEventLive();
		Assert.True(PlayerLoop.RunUntil(() => Page() == "EVENT_LIVE_RESULT" && !Syrobex.PageManager.IsProcess(), 1200), Page());
	}

	/// <summary>From HOME_TOP, the event button, the event list's raid event, its first visit's help closed, to its top shown.</summary>
	static LiveRaidEvent OpenRaidTop()
	{
		RunningGame.TapEventInList(5);
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<EventTutrialModalController>() is EventTutrialModalController m && m.displayed, 1200), "the event's help did not open on the first visit");
		PlayerLoop.RunFrames(30);
		TapLater(RunningGame.Buttons(Object.FindObjectOfType<EventTutrialModalController>())["閉じる"]);
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<LiveRaidEvent>() is LiveRaidEvent top && !top.cantTransition, 1200), "the raid event's top did not open");
		PlayerLoop.RunFrames(30);
		return Object.FindObjectOfType<LiveRaidEvent>();
	}
}
