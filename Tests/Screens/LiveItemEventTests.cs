using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static RunningGame;

/// <summary>
/// The live item event (event 3, type 1) from the running program, reached from the home's event list. Its event
/// live (the top's event live button: the song select of the event, the boost asked, the event's stage, the final
/// confirmation, the play, LIVE_RESULT, EVENT_LIVE_RESULT) spends the new user's macarons (m_event_live's
/// use_token_item_num times the boost chosen, no AP) and gives the grade's event points times the boost, kept by the
/// server: the top shows them and the ranking (EVENT_RANKING) ranks the user by them, and the top its rank after a relaunch. The reward page (EVENT_REWARD)
/// receives a point reward the points reached (m_event_point_reward, its m_event_reward_detail items given), once,
/// and the top opens again after it. Auto play, unlocked once the song is cleared with an S, spends the auto-play tickets by the boost.
/// </summary>
[Collection("PlayerLoop")]
public class LiveItemEventTests
{
	[Fact]
	public void TheEventLivesPointsAreKeptAndRankTheUser()
	{
		RunningGame.Run((server, lines) =>
		{
			// The song select switched to the event by its EventChangeButton, before the event's top was opened: the event's songs
			// (m_event_live 3) with the macarons the new user holds.
			RunningGame.Open("LIVE_MUSIC_SELECT");
			PlayerLoop.RunFrames(120);
			TapLater(Field<ButtonComponent>(Object.FindObjectOfType<EventChangeButton>(), "btnEventChangeButton"));
			Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_MUSIC_SELECT" && !Syrobex.PageManager.IsProcess() && Field<MstEventData>(Syrobex.PageManager.Instance.currentPanelCtrl, "eventData")?.eventId == 3, 600), Page());
			PlayerLoop.RunFrames(120);
			Assert.Equal(new[] { "はじまりの歌" }, Object.FindObjectsOfType<MusicDataView>().Where(v => v.GetComponentInParent<InfiniteLoopList>() != null).Select(v => v.mstMusicData?.musicName).Distinct());
			Assert.Equal(AppTextData.GetText("Talent", 1903, 10), Object.FindObjectsOfType<UnityEngine.UI.Text>().Single(t => t.name == "txtEventItemNum" && t.text != "").text);
			RunningGame.Open("HOME_TOP");
			var user = PlayEventLive(server);
			Assert.Equal((6, 50, 120), (user.eventItems[810003], user.ap, user.eventPoints[3]));
			var top = BackToTop();
			Assert.Equal("120", RunningGame.TextOf("txtNowPt"));
			TapLater(Field<ButtonComponent>(top, "btnRanking"));
			Assert.True(PlayerLoop.RunUntil(() => Page() == "EVENT_RANKING" && !Syrobex.PageManager.IsProcess(), 600), Page());
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<EventRankingDataView>() != null, 300), "no ranking row");
			PlayerLoop.RunFrames(30);
			// The one user with points in the event, first (the texts as Common 1006 formats them).
			var row = Object.FindObjectsOfType<EventRankingDataView>().Single();
			Assert.Equal(("1", "Player", "120"), (Field<UnityEngine.UI.Text>(row, "txtRanking").text, Field<UnityEngine.UI.Text>(row, "txtUserName").text, Field<UnityEngine.UI.Text>(row, "txtTotalPt").text));
			Assert.Equal(("1", "120"), (RunningGame.TextOf("txtMyRank"), RunningGame.TextOf("txtMyPt")));
			// After a relaunch the top shows the rank too (event/001/top sends it), the ranking not opened.
			RunningGame.Restart(server);
			RunningGame.TapEventInList(3);
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<LiveItemEventBase>() is LiveItemEventBase t && !t.cantTransition, 1200), "the live item event's top did not open");
			Assert.Equal("1", Field<UnityEngine.UI.Text>(Object.FindObjectOfType<LiveItemEventBase>(), "txtRank").text);
		});
	}

	[Fact]
	public void APointRewardReachedIsReceivedOnce()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = PlayEventLive(server);
			var top = BackToTop();
			Assert.Equal("120", RunningGame.TextOf("txtNowPt"));
			TapLater(Field<ButtonComponent>(top, "btnPoint"));
			Assert.True(PlayerLoop.RunUntil(() => Page() == "EVENT_REWARD" && !Syrobex.PageManager.IsProcess(), 600), Page());
			// m_event_point_reward 301 (50 points: two AP drinks) is reached, 302 (150) is not.
			Assert.True(PlayerLoop.RunUntil(() => Row(301) != null, 300));
			PlayerLoop.RunFrames(60);
			Assert.Equal((true, false), (GetButton(301).gameObject.activeInHierarchy, GetButton(302).gameObject.activeInHierarchy));
			int drinks = user.consumableItems.GetValueOrDefault(101);
			TapLater(GetButton(301));
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<EventRewardGetModalController>() is EventRewardGetModalController m && m.displayed, 600), "the reward got was not shown");
			Assert.Equal("2", Field<UnityEngine.UI.Text>(Object.FindObjectOfType<EventRewardGetModalController>(), "txtCompensationItemNum").text);
			Assert.Equal(drinks + 2, user.consumableItems[101]);
			Assert.Equal(new[] { 301 }, user.pointRewards[3]);
			Assert.Equal("受取済み", Field<UnityEngine.UI.Text>(Row(301), "txtRewardGetAfter").text);
			// The top again (event/001/top sends the reward received): it opens.
			var got = Object.FindObjectOfType<EventRewardGetModalController>();
			PlayerLoop.RunFrames(30);
			TapLater(Field<ButtonComponent>(got, "cancelButton"));
			Assert.True(PlayerLoop.RunUntil(() => got == null, 600), "the reward got did not close");
			PlayerLoop.RunFrames(30);
			TapLater(Field<ButtonComponent>(AppSceneManager.CurrentScene<AppScene>().headerCtrl, "backButton"));
			Assert.True(PlayerLoop.RunUntil(() => Page() == "EVENT_TOP" && Object.FindObjectOfType<LiveItemEventBase>() is LiveItemEventBase t && !t.cantTransition, 1200), Page());
			Assert.Equal("120", RunningGame.TextOf("txtNowPt"));

			// Auto play, unlocked by the song cleared with an S (its three notes tapped on time, boost x1: 2 macarons, no ticket), then turned on
			// with boost x2: the final confirmation shows the 5 auto-play tickets (m_item 901: the new user's 3, topped up by the day's login bonus); live/start spends one a boost, the
			// play plays itself (its three GREATs: grade B, m_event_live's 120 twice), and the 4 macarons left are spent.
			PlayerLoop.RunFrames(30);
			TapLater(Field<ButtonComponent>(Object.FindObjectOfType<LiveItemEventBase>(), "btnEventLive"));
			Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_MUSIC_SELECT" && !Syrobex.PageManager.IsProcess(), 600), Page());
			ToFinalConfirmation("×1");
			var byHand = new RhythmStage();
			foreach (var (lane, note) in new[] { (2, 144000), (3, 168000), (2, 192000) }) byHand.Tap(lane, note - 400);
			RunningGame.PlayEventLive(byHand);
			Assert.Equal((("240", "360"), 5), (ToSongSelect(), user.consumableItems[901]));
			ToFinalConfirmation("×2");
			var confirmation = Syrobex.PageManager.Instance.currentPanelCtrl;
			RunningGame.TapLabel(confirmation, "オートプレイ");
			Assert.Equal(("5", true), (Field<UnityEngine.UI.Text>(confirmation, "txtAutoPlayTicketNum").text, MusicOptionData.isAutoPlayMode));
			var auto = new RhythmStage();
			RunningGame.PlayEventLive(auto);
			Assert.Equal(3, auto.Judged.Count(j => j.grade == OtoJudge.QUALITY.GREAT));   // its three notes, none tapped
			Assert.Equal((("240", "600"), 3, 0), (ToSongSelect(), user.consumableItems[901], user.eventItems[810003]));
		});
	}

	/// <summary>The reward page's row of a point reward (m_event_point_reward id).</summary>
	static ButtonComponent GetButton(int id) => Field<ButtonComponent>(Row(id), "btnRewardGetButton");

	static EventPtRewardDataView Row(int id) => Object.FindObjectsOfType<EventPtRewardDataView>().FirstOrDefault(v => Field<MstEventRewardData>(v, "reward")?.id == id);

	/// <summary>From HOME_TOP, the live item event's top, its event live (boost x2 chosen: twice m_event_live's 2 macarons, the event's stage) played with no note tapped, through LIVE_RESULT and EVENT_LIVE_RESULT (which shows the points got: grade C, m_event_live's 60 twice) back to the song select; the user as the server keeps it.</summary>
	static Server.ApiServer.User PlayEventLive(Server.ApiServer server)
	{
		TapLater(Field<ButtonComponent>(OpenTop(), "btnEventLive"));
		Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_MUSIC_SELECT" && !Syrobex.PageManager.IsProcess(), 600), Page());
		// Boost x2 (its toggle labelled ×2): its toggle on, x1's off, the macarons it takes shown.
		ToFinalConfirmation("×2", boost => Assert.Equal((false, true, "4"), (Field<UnityEngine.UI.Toggle[]>(boost, "toggleArray")[0].isOn, Field<UnityEngine.UI.Toggle[]>(boost, "toggleArray")[1].isOn, Field<UnityEngine.UI.Text>(boost, "useText").text)));
		RunningGame.PlayEventLive();
		Assert.Equal(("120", "120"), ToSongSelect());
		return server.FindUser(LoginManager.GetUuid());
	}

	/// <summary>From the event's song select, its play, the boost asked (its toggle by its label tapped, then checked, and decided), to LIVE_FINAL_CONFIRMATION.</summary>
	static void ToFinalConfirmation(string label, System.Action<LiveEventItemBoostModalController> check = null)
	{
		PlayerLoop.RunFrames(120);
		TapLater(PageButton("playButton"));
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<LiveEventItemBoostModalController>() is LiveEventItemBoostModalController m && m.displayed, 600), "the boost was not asked");
		PlayerLoop.RunFrames(30);
		var boost = Object.FindObjectOfType<LiveEventItemBoostModalController>();
		TapLater(RunningGame.Buttons(boost)[label]);
		check?.Invoke(boost);
		PlayerLoop.RunFrames(30);
		TapLater(RunningGame.Buttons(boost)["決定"]);
		Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_FINAL_CONFIRMATION" && !Syrobex.PageManager.IsProcess(), 600), Page());
	}

	/// <summary>From the event's live played to EVENT_LIVE_RESULT, whose screen tapped leads back to the song select; the points it showed got and the user's points in the event.</summary>
	static (string got, string total) ToSongSelect()
	{
		Assert.True(PlayerLoop.RunUntil(() => Page() == "EVENT_LIVE_RESULT" && !Syrobex.PageManager.IsProcess(), 600), Page());
		PlayerLoop.RunFrames(120);
		var got = (RunningGame.TextOf("txtEventGetPt"), RunningGame.TextOf("txtEventCumPt"));
		TapLater(Field<ButtonComponent>(Syrobex.PageManager.Instance.currentPanelCtrl, "screenButton"));
		Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_MUSIC_SELECT" && !Syrobex.PageManager.IsProcess(), 600), Page());
		return got;
	}

	/// <summary>From the event's song select, its event button back to the event's top.</summary>
	static LiveItemEventBase BackToTop()
	{
		PlayerLoop.RunFrames(120);
		var buttons = Field<System.Collections.Generic.Dictionary<int, EventTopButton>>(Syrobex.PageManager.Instance.currentPanelCtrl, "eventTopButtonDict");
		TapLater(Field<ButtonComponent>(buttons[3], "btnEventTop"));
		Assert.True(PlayerLoop.RunUntil(() => Page() == "EVENT_TOP" && Object.FindObjectOfType<LiveItemEventBase>() is LiveItemEventBase t && !t.cantTransition, 1200), Page());
		PlayerLoop.RunFrames(30);
		return Object.FindObjectOfType<LiveItemEventBase>();
	}

	/// <summary>The live item event's top (event 3), from the home's event list, its first visit's help closed.</summary>
	internal static LiveItemEventBase OpenTop()
	{
		RunningGame.TapEventInList(3);
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<EventTutrialModalController>() is EventTutrialModalController m && m.displayed, 1200), "the event's help did not open");
		PlayerLoop.RunFrames(30);
		TapLater(RunningGame.Buttons(Object.FindObjectOfType<EventTutrialModalController>())["閉じる"]);
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<LiveItemEventBase>() is LiveItemEventBase t && !t.cantTransition, 1200), "the live item event's top did not open");
		PlayerLoop.RunFrames(30);
		return Object.FindObjectOfType<LiveItemEventBase>();
	}
}
