using System;
using System.Collections.Generic;
using System.Linq;
using Server;
using Syrobex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The tutorial from the running program: a brand-new user's first start goes from the title
/// through the terms (agreed) to the tutorial's first page, which records step 1 with the server
/// and plays the first story (scenario 1010001); read to its end by taps, it records step 2 and the
/// tutorial goes on to the name input (USER_PROFILE, step 11), whose marked name is tapped and a
/// name typed (the user's name on the server); the header's menu, marked, leads to the tutorial's
/// gasha (step 21), its help's pages gone through and closed, rolled, its effect and result skipped and the items got closed (steps 22, 31),
/// and the menu again to the unit page (TALENT_TOP, step 41), whose marked auto setting is sent as
/// step 42; the menu to the song select (51), its song, its spot (52) and the unit's play, the
/// live's start (54), which goes to the tuning game (OtoGame_Tuning: its help closed), ended at its end's dialog,
/// then the live itself (OtoGame, its help's pages gone through) to its result (55, LIVE_RESULT), read on (57) to the home, whose
/// marked apartment leads to a room's assignment (APARTMENT_ROOM_ASSIGN, step 62): the marked character
/// dragged onto the room and the marked decide tapped, the server keeps it in the room (step 63);
/// the room's marked look-in spends a look-in item and plays the tutorial's side story (64), the
/// growth board's marked card and panel are released (72), and the home's last words end the
/// tutorial (91): HOME_TOP, the server keeping step 99; the end modal's download choice reloads the
/// master data and opens HOME_TOP anew, whose header's story button opens the story menu (DRAMA_TOP).
/// A restart goes on from the step the server kept (41, then 57 at the live's result).
/// </summary>
[Collection("PlayerLoop")]
public class TutorialScreenTests
{
	[Fact]
	public void ABrandNewUserPlaysTheTutorialByTaps()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = ToTheUnitPage(server, lines);
			Assert.Equal(1, user.tutorialSelectNo);
			ToTheLiveResult(user);
			ReadOnToTheRoomAssignment(user);
			// The marked character (the guide's choice) dragged from the list onto the room, then the marked decide (63).
			var assign = PageManager.Instance.currentPanelCtrl;
			Assert.True(PlayerLoop.RunUntil(() => GashaScreenTests.Field<UserCharaData>(assign, "tutorialTargetChara") != null, 1200), "no character marked");
			var list = GashaScreenTests.Field<DataViewListScrollComponent>(assign, "itemDataViewList");
			var chara = list.GetActiveObjects().OfType<CharaDataView>().Single(v => v.myData == GashaScreenTests.Field<UserCharaData>(assign, "tutorialTargetChara"));
			var room = GashaScreenTests.Field<ApartmentRoomView>(assign, "roomView");
			Player.Host.DragOnto(chara.gameObject, list.scrollRect, GashaScreenTests.Field<Component>(room, "selectButton").gameObject);
			Follow(() => TutorialManager.tutorialStep == 63);
			Assert.Equal(GashaScreenTests.Field<UserCharaData>(assign, "tutorialTargetChara").charaId, user.rooms[room.RoomNumber]);
			// The focus page's marked look-in (one of the new user's look-in items 1001 spent), its side story read on (64), then the growth board (71).
			Follow(() => Page("TALENT_GROWTH_BOARD_DATA") && user.tutorialStep == 72);
			Assert.Equal(2, user.communicationItems[1001]);
			Follow(() => Page("HOME_TOP") && user.tutorialStep == 99);
			// The page helps gone through on the way, each by its pages to its 閉じる: the gasha's (TUTORIAL_GASHA, two pages), the tuning's (LIVE_TUNING, at its start and by its help button), the live's (TUTORIAL_LIVE, two) and the last words' (TUTORIAL_LAST).
			Assert.Equal(new[] { 2, 1, 1, 2, 1 }, HelpPages);
			// The tutorial's end modal asks how to download; all at once (its decide) downloads the master data again and opens HOME_TOP anew.
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal?.currentModalCtrl.LastOrDefault() is ButtonStandardModalController, 600), "no end modal");
			var end = AppMgrs.modal.currentModalCtrl.Last();
			var decide = GashaScreenTests.Field<ButtonComponent>(end, "decideButton");
			Assert.Equal("一括でDLする", decide.txtName.text);
			Assert.Contains("ダウンロード", end.message.Replace("\n", ""));
			Tap(decide);
			// Then the download (the master tables asked for all: the tutorial downloaded a few), small and so not confirmed by the user's default setting: HOME_TOP opens anew (home/top, past the tutorial), the day's login bonus closed.
			Assert.True(PlayerLoop.RunUntil(() => server.Received.Contains("home/top") && Page("HOME_TOP"), 1800), RunningGame.Page());
			Assert.Contains("system/master/getTables", server.Received);
			Assert.DoesNotContain(AppMgrs.modal.currentModalCtrl, m => m is DownloadCheckModalController);
			RunningGame.CloseLoginBonus();
			// The header's menu, its story button: the story menu lists the user's released work.
			Tap(GashaScreenTests.Field<ButtonComponent>(UnityEngine.Object.FindObjectOfType<AppHeaderController>(), "menuButton"));
			Tap(GashaScreenTests.Field<ButtonComponent[]>(UnityEngine.Object.FindObjectOfType<AppHeaderController>(), "buttonArray")[4]);
			Assert.True(PlayerLoop.RunUntil(() => Page("DRAMA_TOP"), 1200), RunningGame.Page());
			Assert.Equal("はじまりの物語", GashaScreenTests.Field<DramaWorkView[]>(PageManager.Instance.currentPanelCtrl, "workArray")[0].workData.mainStoryWorkName);
		}, brandNew: true);
	}

	[Fact]
	public void ARestartGoesOnFromTheStepTheServerKept()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = ToTheUnitPage(server, lines);
			// The game started again: past the title it opens the unit page (step 41's first page) with the group the server kept, and the tutorial goes on (the auto setting, 42).
			RunningGame.Restart(server, "TALENT_TOP");
			Assert.Equal((41, user.tutorialSelectNo), (TutorialManager.tutorialStep, TutorialManager.tutorialSelectGasha));
			Follow(() => user.tutorialStep == 51);
			// Started again at the live's result (step 57, the tutorial's live played): it opens the result page (57's first page), which the player reads on.
			ToTheLiveResult(user);
			RunningGame.Restart(server, "LIVE_RESULT");
			Assert.Equal(57, TutorialManager.tutorialStep);
			ReadOnToTheRoomAssignment(user);
		}, brandNew: true);
	}

	/// <summary>From the unit page (step 41): the unit's auto setting (step 42), the menu to the song select (51), the song and its spot (52), the unit's play (the live's start, 54), the tuning game ended at its end's dialog, then the live itself to its result (LIVE_RESULT, the server at step 57).</summary>
	static void ToTheLiveResult(ApiServer.User user)
	{
		Follow(() => user.tutorialStep == 55);
		// The play starts the tuning first (its chart and stage set, the OtoGame_Tuning scene).
		Follow(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "OtoGame_Tuning");
		// Its help (LIVE_TUNING, a page) first.
		int helps = HelpPages.Count;
		Follow(() => HelpPages.Count > helps);
		// Its help button shows the help again (the tuning paused), closed by its 閉じる.
		Player.Host.Tap(GameObject.Find("HelpButton").transform);
		Follow(() => HelpPages.Count > helps + 1);
		// The tuning's chart played (no taps), its end asks to go again or end: ended.
		Assert.True(PlayerLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<OtoPauseMenu>() != null, 3000), "the tuning did not end");
		Tap(RunningGame.Buttons(UnityEngine.Object.FindObjectOfType<OtoPauseMenu>())["終了"]);
		// Then the live itself (OtoGame), its result recorded (step 55) and shown.
		Follow(() => Page("LIVE_RESULT") && user.tutorialStep == 57);
	}

	/// <summary>The live's result read on by its next button: the drops left behind bought (57), then the home's marked apartment, a room and its assignment (62).</summary>
	static void ReadOnToTheRoomAssignment(ApiServer.User user)
	{
		Follow(() => Page("APARTMENT_ROOM_ASSIGN") && user.tutorialStep == 62, otherwise: () => Page("LIVE_RESULT") ? GashaScreenTests.Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "btnNext") : null);
	}

	/// <summary>A brand-new user from the title: the terms agreed, the first page records step 1 (the server and the game go on at step 2, the first story), the story read to the name input (step 11), a name typed, the tutorial's gasha (its one button, the jewels' confirmation (none asked), the effect and the result skipped) to the unit page (step 41).</summary>
	static ApiServer.User ToTheUnitPage(ApiServer server, List<string> lines)
	{
		var user = server.FindUser(LoginManager.GetUuid());
		HelpPages.Clear();
		Assert.Contains("  tap ButtonStandardModalController.decideButton", lines);
		Assert.True(PlayerLoop.RunUntil(() => TutorialManager.tutorialStep == 2, 600), "step 1 was not recorded");
		Assert.Equal(2, user.tutorialStep);
		Follow(() => Page("USER_PROFILE"));
		Assert.Equal(11, user.tutorialStep);
		Follow(() => Page("GASHA_TOP") && TutorialManager.tutorialStep == 21, "はるか");
		Assert.Equal("はるか", user.name);
		PlayerLoop.RunFrames(120);
		Tap(GashaScreenTests.Field<GashaButton[]>(PageManager.Instance.currentPanelCtrl, "normalGashaButtonList")[0].Button);
		Follow(() => Page("GASHA_EFFECT"));
		Tap(GashaScreenTests.Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "btnSkip"));
		Follow(() => Page("GASHA_RESULT"));
		Tap(GashaScreenTests.Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "btnSkip"));
		Follow(() => Page("TALENT_TOP") && TutorialManager.tutorialStep == 41);
		Assert.Equal(41, user.tutorialStep);
		return user;
	}

	/// <summary>The page helps (SubTutorialModal) the tutorial showed, their pages' counts in order.</summary>
	static readonly List<int> HelpPages = new List<int>();
	static readonly HashSet<ModalController> helpsClosed = new HashSet<ModalController>();

	static bool Page(string name) => PageManager.Instance != null && !PageManager.IsProcess() && PageManager.Instance?.currentPanelCtrl?.panelDispOpt.panelName == name;

	static void Tap(ButtonComponent button)
	{
		PlayerLoop.RunFrames(60);
		Player.Host.Tap(button);
	}

	/// <summary>As a player follows the tutorial until done: reads a story on, taps what the tutorial marks (the copy of a button it shows above its cover), and the top modal's decide button, else its close (a name typed first where it asks for one); otherwise the page's button given, while the guide is not talking (its cover is over the page).</summary>
	static void Follow(Func<bool> done, string name = null, Func<ButtonComponent> otherwise = null)
	{
		var copies = (List<GameObject>)typeof(TutorialManager).GetField("createdCopys", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(TutorialManager.Instance);
		var trail = new List<string>();
		Action<LogType, string> heard = (type, text) => { if (type == LogType.Error || type == LogType.Exception) trail.Add(text.Split('\n')[0] + " " + text.Split('\n').Skip(1).FirstOrDefault(l => l.TrimStart().StartsWith("at "))); };
		Debug.LogWritten += heard;
		try
		{
			for (int i = 0; i < 40 && !PlayerLoop.RunUntil(done, 60); i++)
			{
				var modal = AppMgrs.modal?.currentModalCtrl.LastOrDefault();
				var copy = copies.LastOrDefault(c => c != null && c.activeInHierarchy);
				ButtonComponent button = null;
				if (modal is SubTutorialModalController help)
				{
					// A page help: swiped on until its last page shows its 閉じる, which closes it (its pages counted once).
					if (!RunningGame.Buttons(help).TryGetValue("閉じる", out button))
					{
						Player.Host.Swipe(help.GetComponentInChildren<UniScrollRect>(), new Vector2(-Screen.width * 0.7f, 0f));
						continue;
					}
					if (helpsClosed.Add(help)) HelpPages.Add(help.GetComponentsInChildren<SubTutorialImageView>().Length);
				}
				else if (modal != null)
				{
					if (modal is TextInputModalController && name != null) modal.GetComponentInChildren<InputField>(true).text = name;
					button = modal.GetComponentsInChildren<ButtonComponent>().Where(b => b.name == "decideButton" || b.name == "cancelButton").OrderBy(b => b.name != "decideButton").FirstOrDefault();
				}
				else if (copy != null) button = copy.GetComponentInChildren<ButtonComponent>();
				else if (UnityEngine.Object.FindObjectOfType<AdventureViewer>() is AdventureViewer viewer) button = viewer.tapButtonComponent;
				else if (otherwise != null && !TutorialManager.Instance.isPlayingNavi) button = otherwise();
				if (button == null) continue;
				trail.Add($"{PageManager.Instance?.currentPanelCtrl?.panelDispOpt.panelName} step {TutorialManager.tutorialStep}: tap {modal?.GetType().Name ?? copy?.name} {button.name}");
				Player.Host.Tap(button);
			}
		}
		finally
		{
			Debug.LogWritten -= heard;
		}
		Assert.True(done(), $"stopped at {PageManager.Instance?.currentPanelCtrl?.panelDispOpt.panelName}, step {TutorialManager.tutorialStep}:\n" + string.Join("\n", trail.Distinct()));
	}
}
