using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Q = OtoJudge.QUALITY;

/// <summary>
/// The live group from the running program, as a new user plays it (OPTION's music and tap volumes and note SE type set first,
/// which the play's song and taps are heard at): the song select
/// (LIVE_MUSIC_SELECT) centres the new user's song (m_live 1001) and shows it with the default
/// stage (the live spot of the master data with the lowest order number, m_live_spot 102); play
/// leads to the spot select (LIVE_SPOT), whose refresh by jewels spends its price and shows the drop box full, decide to the final confirmation with the main unit
/// (LIVE_FINAL_CONFIRMATION), play there sends live/start: the server spends the live's AP
/// (m_live consume_ap 10 of the new user's 50), which the header shows (below the maximum: the
/// recovery time, not the overflow), and gives the play token. The game goes on by itself
/// (MusicInterface.ExecMusicGame): LoadingMusic, then the rhythm game in OtoGame with the chart the
/// server serves, whose notes the player taps on their lanes; when the song ends, live/result counts
/// the play and the result page (LIVE_RESULT) shows its score, grade and combo, then, tapped on, the
/// missions the play cleared (m_live_mission grade B and combo 3, their rewards given once) stamped new, the special story's release
/// notice (its mission cleared by this first clear; later clears show none), the
/// exp the server gave, then the live item event's macarons that the tapped notes held (event 3 is in session);
/// the last tap ends the result (live/salvage) and leads back to the song select,
/// whose missions (live/mission/getAchived) show them cleared, whose ranking (live/ranking/list) shows the player first with its best score, and its row, tapped,
/// the unit's cards of that play (live/ranking/showUserData). Four more plays spend the AP (before the first, the final confirmation's
/// option modal: its はい keeps a faster notes speed, which that play's markers come at, its いいえ the saved timing; the second's S unlocks
/// the auto play, which the third turns on: it spends an auto-play ticket and plays itself to its result); play then asks to recover it:
/// いいえ leaves play working, はい recovers it with jewels (the header refreshed) and play starts the live.
/// </summary>
[Collection("PlayerLoop")]
public class LiveScreenTests
{
	/// <summary>The song select's filter "score mission unclear" on HARD keeps a song never played on HARD (no record counts as unclear, as for the combo mission).</summary>
	[Fact]
	public void TheScoreMissionUnclearFilterKeepsASongNeverPlayedOnThatDifficulty()
	{
		var filter = new AppDefine.SortFilter.Music();
		filter.SetDedaultData();
		filter.onlyScoreMissionUnclear[AppDefine.LIVE_DIFFICULTY.HARD] = true;
		Assert.True(SortFilterActionData.CheckMusicFilter(new MstLiveMusicData(), new System.Collections.Generic.Dictionary<AppDefine.LIVE_DIFFICULTY, UserLiveData>(), false, filter));
	}

	[Fact]
	public void ANewUserPlaysItsSongFromTheSongSelectToTheResult()
	{
		RunningGame.Run((server, lines) =>
		{
			// OPTION's live tab (shown first): the music volume 0.6, the tap volume 0.7 and the note SE type SE2 (its cue sheet LiveMusic_0002).
			RunningGame.Open("OPTION");
			var options = Object.FindObjectOfType<LiveOptionView>();
			foreach (var (name, volume) in new[] { ("musicVolSlider", 0.6f), ("TapVolSlider", 0.7f) })
			{
				var slider = options.GetComponentsInChildren<Slider>().Single(s => s.name == name);
				slider.value = volume * slider.maxValue;
			}
			RunningGame.TapLabel(options, "SE2");
			RunningGame.Open("LIVE_MUSIC_SELECT");
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<Text>().Any(t => t.name == "musicName" && t.transform.parent.name == "detailMusicView" && t.text == "はじまりの歌"), 300));
			// The sort dialog: the new user's sort (登録番号昇順) marked, はい closes it with no error; 楽曲名 (unmarked) chosen, はい, and it
			// is kept: marked when opened again (いいえ closes it).
			int sortErrors = PlayerLoop.Exceptions.Count;
			PlayerLoop.RunFrames(30);
			Tap("btnSortFilterButton");
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is MusicSortFilterModalController m && m.displayed, 600), "the sort dialog did not open");
			Assert.Equal("sprSelect", RunningGame.Field<Image>(RunningGame.Buttons(AppMgrs.modal.currentModalCtrl.Last())["登録番号昇順"].GetComponentInParent<SortButton>(), "image").sprite?.name);
			TapModal<MusicSortFilterModalController>("はい");
			Assert.True(PlayerLoop.RunUntil(() => !ModalMonoManager.IsExist, 600), "the sort dialog did not close");
			foreach (var answer in new[] { "はい", "いいえ" })
			{
				PlayerLoop.RunFrames(30);
				Tap("btnSortFilterButton");
				Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is MusicSortFilterModalController m && m.displayed, 600), "the sort dialog did not open");
				var dialog = AppMgrs.modal.currentModalCtrl.Last();
				Assert.Equal(answer == "いいえ", RunningGame.Field<Image>(RunningGame.Buttons(dialog)["楽曲名"].GetComponentInParent<SortButton>(), "image").sprite?.name == "sprSelect");
				if (answer == "はい") TapModal<MusicSortFilterModalController>("楽曲名");
				TapModal<MusicSortFilterModalController>(answer);
				Assert.True(PlayerLoop.RunUntil(() => !ModalMonoManager.IsExist, 600), "the sort dialog did not close");
			}
			Assert.Equal(sortErrors, PlayerLoop.Exceptions.Count);
			// The locked song (901) tapped in the carousel shows its lock and release condition; はじまりの歌 tapped again, neither.
			foreach (var (song, release) in new[] { ("ショップの歌", "ツキノチューンズで楽曲解放チケットと交換すると解放"), ("はじまりの歌", null) })
			{
				PlayerLoop.RunFrames(30);
				var view = Object.FindObjectsOfType<MusicDataView>().First(v => v.mstMusicData?.musicName == song && v.GetComponentInParent<InfiniteLoopList>() != null);
				Player.Host.Tap(view.btnComp);
				Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<Text>().Any(t => t.name == "musicName" && t.transform.parent.name == "detailMusicView" && t.text == song), 300), song);
				PlayerLoop.RunFrames(30);
				Assert.Equal((release, release != null), (Object.FindObjectsOfType<Text>().Where(t => t.name == "txtReleaseCondition" && t.text != "").Select(t => t.text).Distinct().SingleOrDefault(), RunningGame.Field<GameObject[]>(view, "lockedObjects")[0].activeSelf));
			}
			var spot = Object.FindObjectOfType<SpotDataView>();
			Assert.Equal("川辺の舞台", spot.GetComponentsInChildren<Text>().Single(t => t.name == "txtName" && t.transform.parent == spot.transform).text);

			Tap("playButton");
			Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_SPOT", 600), Page());
			// Its drop list (ドロップ一覧) lists the spot's drop box (m_live_spot_reward_box 102), each row its item and none taken of its number.
			PlayerLoop.RunFrames(60);
			RunningGame.TapLabel(Syrobex.PageManager.Instance.currentPanelCtrl, "ドロップ一覧");
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is SpotRewardListModalController m && m.displayed, 600), "the drop list did not open");
			Assert.Equal(new[] { "1月の誕生石（SS） <color=#e91b61ff>0</color>/10", "1月の誕生石（S） <color=#e91b61ff>0</color>/5" }, Object.FindObjectsOfType<SpotRewardDataView>()
				.Select(v => RunningGame.Field<Text>(v, "txtItemName").text + " " + RunningGame.Field<Text>(v, "txtGetPerMaxItemCount").text).OrderBy(t => t, StringComparer.Ordinal));
			TapModal<SpotRewardListModalController>("閉じる");
			Assert.True(PlayerLoop.RunUntil(() => !ModalMonoManager.IsExist, 600), "the drop list did not close");
			// The spot's refresh by the new user's one ticket (m_item 302001): its check shows 1 to spend, 1 held, 決定 spends it (no jewels),
			// the box drawn anew shows full (m_live_spot_reward_box 102: 10 and 5), and its icon's format is known (no 画像フォーマット error).
			PlayerLoop.RunFrames(60);
			var formatErrors = new System.Collections.Generic.List<string>();
			Action<LogType, string> formatHeard = (type, text) => { if (text.Contains("画像フォーマット")) formatErrors.Add(text); };
			Debug.LogWritten += formatHeard;
			RunningGame.TapLabel(Syrobex.PageManager.Instance.currentPanelCtrl, "リフレッシュ");
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is SpotRefreshCheckModalController m && m.displayed, 600), "the ticket's check did not open");
			var check = AppMgrs.modal.currentModalCtrl.Last();
			Assert.Equal(("1", "1"), (RunningGame.Field<Text>(check, "txtConsumeItemCount").text, RunningGame.Field<Text>(RunningGame.Field<ItemDataView>(check, "consumeItemHavingView"), "txtItemCount").text));
			TapModal<SpotRefreshCheckModalController>("決定");
			TapModal<ButtonStandardModalController>("閉じる");
			Assert.True(PlayerLoop.RunUntil(() => !ModalMonoManager.IsExist, 600), "the ticket's message did not close");
			PlayerLoop.RunFrames(30);
			Assert.Equal((0, 3000, "10 5"), (server.FindUser(LoginManager.GetUuid()).consumableItems[302001], server.FindUser(LoginManager.GetUuid()).stone, string.Join(" ", Object.FindObjectsOfType<LiveSpotDropItemView>().Select(v => RunningGame.Field<Text>(v, "txtItemCount").text).OrderBy(t => t, StringComparer.Ordinal))));
			Debug.LogWritten -= formatHeard;
			Assert.Empty(formatErrors);
			// Again (no ticket left): its check shows m_shop 2's 100 jewels, 決定 spends them (the next page's header shows
			// them spent), and the drop box drawn anew shows full.
			RunningGame.TapLabel(Syrobex.PageManager.Instance.currentPanelCtrl, "リフレッシュ");
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is SpotRefreshCheckModalController m && m.displayed, 600), "the refresh's check did not open");
			Assert.Equal("100", GashaScreenTests.Field<Text>(AppMgrs.modal.currentModalCtrl.Last(), "txtConsumeItemCount").text);
			TapModal<SpotRefreshCheckModalController>("決定");
			TapModal<ButtonStandardModalController>("閉じる");
			Assert.True(PlayerLoop.RunUntil(() => !ModalMonoManager.IsExist, 600), "the refresh's message did not close");
			PlayerLoop.RunFrames(30);
			Assert.Equal((2900, "10 5"), (server.FindUser(LoginManager.GetUuid()).stone, string.Join(" ", Object.FindObjectsOfType<LiveSpotDropItemView>().Select(v => RunningGame.Field<Text>(v, "txtItemCount").text).OrderBy(t => t, StringComparer.Ordinal))));
			// A drop item's icon opens its info, which its 閉じる closes.
			Player.Host.Tap(Object.FindObjectsOfType<LiveSpotDropItemView>().First().GetComponentInChildren<ButtonComponent>());
			TapModal<ItemInfoModalController>("閉じる");
			Assert.True(PlayerLoop.RunUntil(() => !ModalMonoManager.IsExist, 600), "the item's info did not close");
			PlayerLoop.RunFrames(30);
			Tap("decideButton");
			Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_FINAL_CONFIRMATION", 600), Page());
			Assert.True(PlayerLoop.RunUntil(() => HeaderObject("txtStone").GetComponent<Text>().text == "2900", 600), "the header's jewels after the refresh");
			Assert.True(HeaderObject("gmoActionPtOver").activeSelf);
			// The song not yet cleared, its auto play is locked: オートプレイ tapped, the grey button over it tells how to release it, and auto
			// play stays off (the 5 tickets shown, none spent by the play, which goes by hand).
			PlayerLoop.RunFrames(30);
			RunningGame.TapLabel(Syrobex.PageManager.Instance.currentPanelCtrl, "オートプレイ");
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is ButtonStandardModalController m && m.displayed, 600), "the auto play's lock did not show");
			Assert.Equal("「はじまりの歌」のNORMALをクリアするとオートプレイが解放されます。", GashaScreenTests.Field<Text>(AppMgrs.modal.currentModalCtrl.Last(), "txtMessage").text.Replace("\n", ""));
			TapModal<ButtonStandardModalController>("閉じる");
			Assert.True(PlayerLoop.RunUntil(() => !ModalMonoManager.IsExist, 600), "the auto play's lock did not close");
			Assert.Equal((false, "5"), (MusicOptionData.isAutoPlayMode, RunningGame.Field<Text>(Syrobex.PageManager.Instance.currentPanelCtrl, "txtAutoPlayTicketNum").text));
			PlayerLoop.RunFrames(30);
			Tap("playButton");
			// The header shows AP below its maximum (the recovery time, not the overflow) once the answer is in.
			Assert.True(PlayerLoop.RunUntil(() => MusicInterface.Instance.liveToken != string.Empty && HeaderObject("gmoActionPtRepairTime")?.activeSelf == true && HeaderObject("gmoActionPtOver")?.activeSelf == false, 600));
			var user = server.FindUser(LoginManager.GetUuid());
			Assert.Equal((40, 5), (user.ap, user.consumableItems[901]));
			Assert.Equal(user.play.token, MusicInterface.Instance.liveToken);
			var played = new System.Collections.Generic.Dictionary<int, int>(user.unitCards[user.play.unitId]);

			// The served chart (music001_normal): taps on beats 6, 7 and 8 (samples 144000, 168000, 192000), chart
			// line 0 on lane 2, line 2 on lane 3. The first two are tapped on time, the third 3000 samples late; taps on
			// the far lanes (0, 5: on the screen) and the wrong lane (3) just before the first score nothing. Paused after
			// the first (the menu's リタイア, its confirmation's ライブに戻る, the menu's 再開), the play resumes from there. The menu's music volume, dragged to 40, shows it.
			var play = new RhythmStage { PauseAt = 150000, InPause = menu => { menu.musicVolumeSlider.value = 40; Assert.Equal("40", menu.musicVolumeText.text); } };
			int heard = CriAtomSource.Started.Count;
			play.Tap(0, 144000 - 6000);
			play.Tap(5, 144000 - 4000);
			play.Tap(3, 144000 - 2000);
			play.Tap(2, 144000 - 400);
			play.Tap(3, 168000 - 400);
			play.Tap(2, 192000 + 3000);
			Assert.True(PlayerLoop.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingMusic", 600));
			Assert.True(PlayerLoop.RunUntil(() => SceneManager.GetActiveScene().name == "OtoGame", 1200));
			Assert.True(play.PlayToResult());
			Assert.Empty(play.Exceptions);
			// The song (music001) played at OPTION's music volume from its start, at the pause's after it; the three empty taps played the tap
			// sound and the struck notes their judgement's (GREAT twice, GOOD), one sound a tap, from SE2's cue sheet at the tap volume.
			Assert.Equal(("music001", 0.6f, 0.4f), (play.Music.sheet, play.Music.volume, play.Resumed));
			Assert.Equal(new[] { "SE_Tap", "SE_Tap", "SE_Tap", "SE_Tap_Perfect", "SE_Tap_Perfect", "SE_Tap_Good" }.Select(cue => ("LiveMusic_0002", cue, 0.7f)),
				CriAtomSource.Started.Skip(heard).Where(p => p.cueName.StartsWith("SE_Tap")).Select(p => (p.cueSheet, p.cueName, p.volume)));
			// A marker comes in 6 beats (144000 samples, the option's default marker speed) before its note.
			foreach (int note in new[] { 144000, 168000, 192000 }) Assert.InRange(play.Shown[note] - (note - 144000), 0, 880);
			Assert.Equal(new[] { (Q.GREAT, 1), (Q.GREAT, 2), (Q.GOOD, 3) }, play.Judged.Select(j => (j.grade, j.combo)));
			Assert.Equal(play.Tapped.Skip(3), play.Judged.Select(j => j.time));
			Assert.InRange(play.Paused, 150000, 168000);
			int[] scores = play.Judged.Select(j => j.score).ToArray();
			Assert.True(0 < scores[0] && scores[0] < scores[1] && scores[1] < scores[2]);
			OtoStageResult result = OtoGameLauncher.Instance.StageResult;
			Assert.Equal((2, 1, 0, 0, 3, 3, true, scores[2]), (result.NumGreatPerformance, result.NumGoodPerformance, result.NumBadPerformance, result.NumMissed, result.NumMaxCombo, result.NumEssentialNotes, result.IsFullCombo, result.Score));
			Assert.Equal(AppDefine.LIVE_RANK.A, result.resultGrade);   // m_live 1001's borders: A from 25, S from 30

			// Back in Main, the result page counts the play (live/result) and shows it once its open clip has played.
			Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_RESULT" && ResultText("liveResultView", "txtScore")?.gameObject.activeInHierarchy == true, 1200), Page());
			Assert.Equal((scores[2].ToString(), "3"), (ResultText("liveResultView", "txtScore").text, ResultText("liveResultView", "txtCombo").text));
			var grade = Syrobex.PageManager.Instance.currentPanelCtrl.GetComponentsInChildren<Transform>().Single(t => t.name.StartsWith("ResultRank_"));
			Assert.Equal(("ResultRank_A(Clone)", "tranRankGmoRoot"), (grade.name, grade.parent.name));
			Assert.Equal((20, 1, scores[2]), (user.exp, user.liveRecords[1001].playCount, user.liveRecords[1001].maxScore));

			// The play reaches live 1001's missions grade B (score 15) and combo 3, not grade S (30) nor 10 clears: the mission modal
			// stamps them newly cleared, and the server gives their rewards (m_live_mission_reward: two 401001, one 401002) once.
			Assert.True(TapNextUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is MissionModalController m && m.displayed));
			Assert.True(PlayerLoop.RunUntil(() => Stamped("isNew").SequenceEqual(new[] { "15", "3" }), 600), string.Join(",", Stamped("isNew")));
			Assert.Equal((5, 1), (user.growthItems[401001], user.growthItems[401002]));
			PlayerLoop.RunFrames(240);   // the stamps' effect played out: 閉じる then closes the modal
			int noticeErrors = PlayerLoop.Exceptions.Count;
			TapModal<MissionModalController>("閉じる");
			// The first clear of live 1001 clears the special story 30102's release mission (m_main_story_release_mission): its notice shows the story and the mission.
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is LiveSpDramaReleaseModal m && m.displayed, 600), "the story's release notice did not open");
			var notice = AppMgrs.modal.currentModalCtrl.Last();
			Assert.Equal(("スペシャルドラマ1章2話", "「約束の舞台」", "「はじまりの歌」(NORMAL)を1回クリア"), (RunningGame.Field<Text>(notice, "txtStoryTitle").text, RunningGame.Field<Text>(notice, "txtStoryName").text, RunningGame.Field<Text>(notice, "txtMissionName").text));
			TapModal<LiveSpDramaReleaseModal>("閉じる");
			Assert.True(PlayerLoop.RunUntil(() => !(AppMgrs.modal.currentModalCtrl.LastOrDefault() is LiveSpDramaReleaseModal), 600), "the story's release notice did not close");
			Assert.Equal(noticeErrors, PlayerLoop.Exceptions.Count);
			// Next, as a player taps it: the exp the server gave (m_live player_exp 20, the spot's 100 %) fills the gauge.
			Assert.True(TapNextUntil(() => ResultText("playerExpGauge", "txtNowExp")?.text == "20"));
			Assert.Equal("20", ResultText("getUserRecourceView", "txtGetExp").text);
			// Then the cards' exp, and the live item event's macarons that the three notes held (m_live event_token_item_num 3), collected
			// times grade A's 2 (m_define mul_macaron_by_grade): shown, and kept by the server with the new user's 10.
			Assert.True(TapNextUntil(() => Object.FindObjectOfType<EventItemGetModalController>() is EventItemGetModalController m && m.displayed));
			// The cards' exp: m_live card_exp 30, raised by the centre card's centre skill (Lv.1: +10 %).
			Assert.Equal("33", ResultText("getCardResourceView", "txtGetExp").text);
			var macarons = Object.FindObjectOfType<EventItemGetModalController>();
			Assert.Equal(("6", "16"), (RunningGame.Field<Text>(macarons, "txtGetEventItemNum").text, RunningGame.Field<Text>(macarons, "txtTotalEventItemNum").text));
			Assert.Equal(16, user.eventItems[810003]);
			PlayerLoop.RunFrames(30);
			Player.Host.Tap(RunningGame.Field<ButtonComponent>(macarons, "cancelButton"));
			// The end of the result: back to the song select.
			Assert.True(TapNextUntil(() => Page() == "LIVE_MUSIC_SELECT" && !Syrobex.PageManager.IsProcess()), Page());
			Assert.Equal(0, user.resultLive);
			Assert.Equal("20", HeaderObject("txtNowExp").GetComponent<Text>().text);
			// OPTION shows the music volume moved in the pause.
			Assert.Equal("0.4", RunningGame.Field<Text>(RunningGame.Open("OPTION").GetComponentInChildren<LiveOptionView>(), "txtMusicVol").text);
			RunningGame.Open("LIVE_MUSIC_SELECT");
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<Text>().Any(t => t.name == "musicName" && t.transform.parent.name == "detailMusicView" && t.text == "はじまりの歌"), 300));

			// The song's missions (live/mission/getAchived) show the two cleared.
			Tap("missionButton");
			Assert.True(PlayerLoop.RunUntil(() => Stamped("isClear").SequenceEqual(new[] { "15", "3" }), 600), string.Join(",", Stamped("isClear")));
			TapModal<MissionModalController>("閉じる");
			Assert.True(PlayerLoop.RunUntil(() => !ModalMonoManager.IsExist, 600), "the missions did not close");
			PlayerLoop.RunFrames(30);

			// The song's ranking (live/ranking/list): the server's users that played it, by best score; the player is first, its row shows its name and score.
			Tap("rankingButton");
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<LiveRankingModalController>() is LiveRankingModalController m && m.displayed, 600), "the ranking did not open");
			var ranking = Object.FindObjectOfType<LiveRankingModalController>();
			Func<LiveRankingDataView, string> row = v => string.Join(" ", new[] { "txtRanking", "txtUserName", "txtScore" }.Select(n => v.GetComponentsInChildren<Text>().Single(t => t.name == n && t.transform.parent == v.transform).text));
			Assert.Equal("1 Player " + scores[2], row(GashaScreenTests.Field<LiveRankingDataView>(ranking, "myRankView")));
			Assert.Equal(new[] { "1 Player " + scores[2] }, ranking.GetComponentsInChildren<LiveRankingDataView>().Where(v => v.name == "0000000000").Select(row));   // the list's rows
			// Its tab tapped again asks again: the modal destroys the rows it built as the list builds the new ones, which stand.
			PlayerLoop.RunFrames(30);
			Player.Host.Tap(GashaScreenTests.Field<ButtonComponent>(ranking, "btnNormal"));
			PlayerLoop.RunFrames(30);
			Assert.Equal(new[] { "1 Player " + scores[2] }, ranking.GetComponentsInChildren<LiveRankingDataView>().Where(v => v.name == "0000000000").Select(row));
			// The row tapped (live/ranking/showUserData): the ranker's profile shows the unit's cards of its best play, by position.
			var profile = GashaScreenTests.Field<LiveRankingUserProfDataView>(ranking, "rankingProfileView");
			var close = GashaScreenTests.Field<ButtonComponent>(profile, "closeButton");
			Assert.False(close.gameObject.activeInHierarchy);   // no profile shown before a ranker is tapped
			Player.Host.Tap(GashaScreenTests.Field<ButtonComponent>(ranking.GetComponentsInChildren<LiveRankingDataView>().Single(v => v.name == "0000000000"), "buttonSelect"));
			Assert.True(PlayerLoop.RunUntil(() => GashaScreenTests.Field<Animator>(profile, "mAnimator").GetBool("Open"), 600), "the ranker's profile did not open");
			PlayerLoop.RunFrames(30);
			Assert.Equal(Enumerable.Range(1, 6).Select(position => played.TryGetValue(position, out int card) ? card : 0),
				GashaScreenTests.Field<Transform[]>(profile, "cardParents").Select(slot => slot.GetComponentInChildren<CardListDataView>()?.myData.cardId ?? 0));

			// Four more plays (no note tapped) spend the AP left; then play asks to recover it. いいえ, and play asks again;
			// はい, the jewels' recovery (m_shop 1: 50), which the header shows paid, and play starts the live.
			Assert.True(close.gameObject.activeInHierarchy);
			TapModal<LiveRankingModalController>("閉じる");   // the profile closes (hidden), then the ranking
			Assert.True(PlayerLoop.RunUntil(() => !close.gameObject.activeInHierarchy, 60), "the ranker's profile did not close");
			TapModal<LiveRankingModalController>("閉じる");
			for (int i = 0; i < 5; i++)
			{
				Assert.True(PlayerLoop.RunUntil(() => Page() == "LIVE_MUSIC_SELECT" && !Syrobex.PageManager.IsProcess() && !ModalMonoManager.IsExist, 600), Page());
				foreach (var (button, page) in new[] { ("playButton", "LIVE_SPOT"), ("decideButton", "LIVE_FINAL_CONFIRMATION") })
				{
					PlayerLoop.RunFrames(30);
					Tap(button);
					Assert.True(PlayerLoop.RunUntil(() => Page() == page && !Syrobex.PageManager.IsProcess(), 600), Page());
				}
				if (i == 4) break;
				if (i == 0) OptionsInTheModal();
				PlayerLoop.RunFrames(30);
				// After the second play's S (its three notes tapped on time), the third's auto play, tapped on, shows the 5 tickets (m_item 901) the new user's 3
				// were topped up to on the day's first home; live/start spends one and the play plays its notes itself; the fourth shows 4 held and turns it off.
				var tickets = RunningGame.Field<Text>(Syrobex.PageManager.Instance.currentPanelCtrl, "txtAutoPlayTicketNum");
				if (i >= 2)
				{
					RunningGame.TapLabel(Syrobex.PageManager.Instance.currentPanelCtrl, "オートプレイ");
					Assert.Equal((i == 2 ? "5" : "4", i == 2), (tickets.text, MusicOptionData.isAutoPlayMode));
				}
				Tap("playButton");
				var next = new RhythmStage();
				if (i == 1) foreach (var (lane, note) in new[] { (2, 144000), (3, 168000), (2, 192000) }) next.Tap(lane, note - 400);
				Assert.True(next.PlayToResult());
				if (i == 2) Assert.Equal((3, 3, true, 4), (next.Judged.Count(j => j.grade == Q.GREAT), OtoGameLauncher.Instance.StageResult.NumMaxCombo, OtoGameLauncher.Instance.StageResult.isAutoPlayMode, user.consumableItems[901]));
				// The notes speed kept by the modal's はい (step 21: marker speed 2.5, the default 1.5): a marker comes in 4 beats (96000 samples), not 6, before its note.
				if (i == 0) Assert.InRange(next.Shown[192000] - (192000 - 96000), 0, 880);
				// A later clear shows no release notice: the mission was cleared before.
				while (Page() != "LIVE_MUSIC_SELECT")
				{
					Assert.True(TapNextUntil(() => Page() == "LIVE_MUSIC_SELECT" || AppMgrs.modal.currentModalCtrl.LastOrDefault() is LiveSpDramaReleaseModal || ClosedModalOfResult()), Page());
					Assert.False(AppMgrs.modal.currentModalCtrl.LastOrDefault() is LiveSpDramaReleaseModal, "a later clear showed the release notice again");
				}
			}
			Assert.InRange(user.ap, 0, 9);
			foreach (string answer in new[] { "いいえ", "はい" })
			{
				PlayerLoop.RunFrames(30);
				Tap("playButton");
				TapModal<ButtonStandardModalController>(answer);
				Assert.StartsWith("APが足りません", GashaScreenTests.Field<Text>(AppMgrs.modal.currentModalCtrl.Last(), "txtMessage").text);
			}
			TapModal<ShopLifeRecoverModal>("ジュエルで回復");
			TapModal<ShopLifeRecoverConfilmModal>("決定");
			Assert.True(PlayerLoop.RunUntil(() => HeaderObject("txtStone").GetComponent<Text>().text == "2850", 600), "the header's jewels");
			Assert.Equal((50, 2850), (user.ap, user.stone));
			PlayerLoop.RunFrames(30);
			Tap("playButton");
			Assert.True(PlayerLoop.RunUntil(() => user.ap == 40 && MusicInterface.Instance.liveToken == user.play.token, 600), "the live did not start");
			Assert.Equal((5, 1), (user.growthItems[401001], user.growthItems[401002]));   // the missions' rewards given once
		});
	}

	/// <summary>
	/// On LIVE_FINAL_CONFIRMATION, the live's option modal (its option button) opens without an error and shows the settings kept:
	/// the notes speed's default (step 11 of 21: 5.5), the High spec, the saved timing. The notes speed dragged to step 21 and the
	/// timing to +0.050: はい keeps them; dragged again (step 1, +0.200), いいえ keeps the saved ones, which the modal shows when
	/// opened again; there the timing is dragged back to 0 and はい keeps it.
	/// </summary>
	static void OptionsInTheModal()
	{
		foreach (var (shown, speed, timing, answer) in new[] { ("5.5", 21, 0.05f, "はい"), ("10.5", 1, 0.2f, "いいえ"), ("10.5", 0, 0f, "はい") })
		{
			int errors = PlayerLoop.Exceptions.Count;
			PlayerLoop.RunFrames(30);
			Tap("optionButton");
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is LiveOptionModalController m && m.displayed, 1200), "the option modal did not open");
			var modal = AppMgrs.modal.currentModalCtrl.Last();
			Assert.Equal(errors, PlayerLoop.Exceptions.Count);
			// Its voice's button, by its label, plays with no error.
			Player.Host.Tap(RunningGame.Buttons(modal)["ボイス"]);
			Assert.Equal(errors, PlayerLoop.Exceptions.Count);
			Assert.Equal(shown, modal.GetComponentsInChildren<Text>().Single(t => t.name == "txtNotesSpeed").text);
			Assert.Equal(new[] { "High" }, modal.GetComponentsInChildren<Toggle>().Where(t => t.transform.parent.name == "specGroup" && t.isOn).Select(t => t.name));
			Assert.Equal(shown == "5.5" ? "0.000" : "+0.050", modal.GetComponentsInChildren<Text>().Single(t => t.name == "valueText" && t.transform.parent.name == "timingSlider").text);
			if (speed > 0) modal.GetComponentsInChildren<Slider>().Single(s => s.name == "notesSpeedSlider").value = speed;
			modal.GetComponentsInChildren<Slider>().Single(s => s.transform.parent.name == "timingSlider").value = timing;
			TapModal<LiveOptionModalController>(answer);
			Assert.True(PlayerLoop.RunUntil(() => !ModalMonoManager.IsExist, 600), "the option modal did not close");
		}
		Assert.Equal((2f, 0f), (Cache.kvsOption.markerSpeed, MusicOptionData.markerTiming));
	}

	static string Page() => Syrobex.PageManager.Instance?.currentPanelCtrl?.panelDispOpt.panelName;

	static void Tap(string button) => Player.Host.Tap(Object.FindObjectsOfType<ButtonComponent>().Single(b => b.name == button && b.transform.parent == Syrobex.PageManager.Instance.currentPanelCtrl.transform));

	/// <summary>Taps the result page's next button once a second (its taps count 0.7 s apart) until done.</summary>
	static bool TapNextUntil(Func<bool> done)
	{
		for (int i = 0; i < 20; i++)
		{
			if (PlayerLoop.RunUntil(done, 60)) return true;
			if (Page() == "LIVE_RESULT") Tap("btnNext");
		}
		return false;
	}

	/// <summary>Closes the result's modal shown (the missions newly cleared by its 閉じる once their stamps played, a story's release notice by its 閉じる, the macarons by its cancel), as a player does; false when none is shown.</summary>
	internal static bool ClosedModalOfResult()
	{
		var modal = AppMgrs.modal.currentModalCtrl.LastOrDefault();
		if (!(modal is MissionModalController || modal is LiveSpDramaReleaseModal || modal is EventItemGetModalController) || !modal.displayed) return false;
		PlayerLoop.RunFrames(modal is MissionModalController ? 240 : 30);
		Player.Host.Tap(modal is EventItemGetModalController ? RunningGame.Field<ButtonComponent>(modal, "cancelButton") : RunningGame.Buttons(modal)["閉じる"]);
		return PlayerLoop.RunUntil(() => modal == null || !modal.displayed, 600);
	}

	/// <summary>A text of the result page's view (its parent's name), null while the page is not open.</summary>
	static Text ResultText(string view, string name) => Object.FindObjectOfType<LiveResultPanelController>()?.GetComponentsInChildren<Text>(true).SingleOrDefault(t => t.name == name && t.transform.parent.name == view);

	/// <summary>A button a player sees on the modal of that class (by its label), tapped once the modal is shown on top.</summary>
	internal static void TapModal<T>(string label) where T : ModalController
	{
		Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is T m && m.displayed, 1200), typeof(T).Name + " did not open");
		PlayerLoop.RunFrames(30);
		Player.Host.Tap(RunningGame.Buttons(AppMgrs.modal.currentModalCtrl.Last())[label]);
	}

	/// <summary>The mission modal's rows stamped so (isNew: newly cleared, isClear: cleared), by the score, combo or clears they need.</summary>
	/// <summary>The live's grade gauge in segments (OtoStageUI.InitUI gives it the B to SSS scores): the segments the score passed show full, the one it is in partly.</summary>
	[Fact]
	public void ASegmentedGradeGaugeFillsTheSegmentsTheScorePassed()
	{
		var split = new GameObject("gradeGauge").AddComponent<OtoScoreSplitGauge>();
		split.gauge = Enumerable.Range(0, 5).Select(i => new GameObject("gauge" + i).AddComponent<Image>()).ToArray();
		(split.gaugeMaxObjexts, split.gaugeMaxTweener) = (new GameObject[0], new UITweener[0]);
		split.InitScoreGauge(new[] { 1000, 2000, 3000, 4000, 5000 });
		foreach (int score in new[] { 1000, 2000, 2500 }) split.UpdateGauge(score);
		Assert.Equal(new[] { 1f, 1f, 0.5f, 0f, 0f }, split.gauge.Select(g => g.fillAmount));
	}

	static string[] Stamped(string stamp) => Object.FindObjectsOfType<MissionDataView>().Where(v => RunningGame.Field<Animator>(v, "stumpAnimator").GetBool(stamp))
		.SelectMany(v => v.GetComponentsInChildren<Text>().Where(t => t.name.StartsWith("txtNeed") && t.text != "").Select(t => t.text)).OrderBy(t => t, StringComparer.Ordinal).ToArray();

	static GameObject HeaderObject(string name) => Object.FindObjectOfType<HeaderDataView>()?.GetComponentsInChildren<Transform>(true).Single(t => t.name == name).gameObject;
}
