using System.Linq;
using Syrobex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The other menu's jobs, played from the start by taps: the profile's edits kept by the server and
/// shown again; the options kept on the device across a new start, and the tuning played from them; an account taken over on another
/// install with a pass code; a friend found by code, asked and approved; a title chosen, the titles filtered to those held; the キャラミド page; an avatar
/// dressed and saved; the notices and the help with their content; a debug build's debug menu.
/// Another install is the game started in another run folder against the same server.
/// </summary>
[Collection("PlayerLoop")]
public class OtherScreenTests
{
	/// <summary>Taps the active button of that name as a player does, a moment after the last tap (the game drops a tap within 0.1 s, 6 frames, of another).</summary>
	static void Tap(string button)
	{
		Tap(Object.FindObjectsOfType<ButtonComponent>().Last(b => b.name == button && b.gameObject.activeInHierarchy));
	}

	static void Tap(ButtonComponent button)
	{
		Frames(10);
		Player.Host.Tap(button);
	}

	/// <summary>Runs frames until PageManager shows the page.</summary>
	static bool Shown(string page)
	{
		return PlayerLoop.RunUntil(() => !PageManager.IsProcess() && PageManager.Instance.currentPanelCtrl?.panelDispOpt.panelName == page, 1200);
	}

	/// <summary>Runs frames as the host does after the start (with its clip events).</summary>
	static void Frames(int count)
	{
		PlayerLoop.RunUntil(() => false, count);
	}

	/// <summary>Types into the text input modal's field and taps its decide button.</summary>
	static void Enter(string text)
	{
		Modal<TextInputModalController>().GetComponentInChildren<InputField>(true).text = text;
		Decide<TextInputModalController>();
	}

	/// <summary>Taps the top modal's decide button (or another) once it is open.</summary>
	static void Decide<T>(string button = "decideButton") where T : ModalController
	{
		Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is T, 300), typeof(T).Name + " did not open");
		Tap(AppMgrs.modal.currentModalCtrl.Last().GetComponentsInChildren<ButtonComponent>().First(b => b.name == button));
		Frames(60);
	}

	/// <summary>The top modal, once one of that kind is open.</summary>
	static T Modal<T>(int frames = 300) where T : ModalController
	{
		Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is T, frames), typeof(T).Name + " did not open");
		return (T)AppMgrs.modal.currentModalCtrl.Last();
	}

	/// <summary>Opens OTHER_TOP and taps its menu button (OtherTopPanelController.MenuButton's order: 6 Friend, 15 UserProfile, 18 Help, 19 PassCode).</summary>
	static void OpenMenu(int button, string page)
	{
		RunningGame.Open("OTHER_TOP");
		Tap("menuButtonArray" + button);
		Assert.True(Shown(page), page + " did not open");
	}

	static void OpenProfile()
	{
		OpenMenu(15, "USER_PROFILE");
	}

	/// <summary>Taps a drum's row of that value once the drum shows it, and waits until the drum has it centred.</summary>
	static void TapDrum(DrumRollView drum, string value)
	{
		Assert.True(PlayerLoop.RunUntil(() => drum.GetComponentsInChildren<DrumRollDataView>().Any(v => v.txtOfView == value), 300));
		Frames(30);
		Tap(RunningGame.Field<ButtonComponent>(drum.GetComponentsInChildren<DrumRollDataView>().Single(v => v.txtOfView == value), "btnViewTap"));
		Assert.True(PlayerLoop.RunUntil(() => drum.selectedStr == value, 300), "the drum stays at " + drum.selectedStr);
	}

	[Fact]
	public void TheProfilesEditsAreKeptAndShownAgain()
	{
		RunningGame.Run((server, lines) =>
		{
			OpenProfile();
			// An empty name is refused with the server's STRING_EMPTY code, whose own message (m_text Error 3001) shows.
			Tap("btnEditUserName");
			Enter("");
			Assert.Equal("文字が入力されていません。", Modal<ButtonStandardModalController>().message.Replace("\n", ""));
			Decide<ButtonStandardModalController>("cancelButton");
			Tap("btnEditUserName");
			Enter("Mika");
			Tap("btnEditComment");
			Enter("Hello there");
			// The birthday modal's drums (at 1/1 at first): the month's 3 tapped, then the day's 14, each centred, and decided.
			Tap("btnEditBirthday");
			var birthday = Modal<DayMonthInputModalController>();
			TapDrum(RunningGame.Field<DrumRollView>(birthday, "monthScrollView"), "3");
			TapDrum(RunningGame.Field<DrumRollView>(birthday, "dayScrollView"), "14");
			Decide<DayMonthInputModalController>();
			// The favourite: the card list of the cards the user holds, tap the start's sample card and agree.
			Tap("btnCard");
			Tap("btnCardBottom");
			Assert.True(Shown("FAVORITE_CARD_SELECT"));
			Tap(Object.FindObjectsOfType<CardListDataView>().Single(v => v.myData?.cardId == 1010101).btnView);
			Decide<ModalController>();
			Assert.True(Shown("USER_PROFILE"));

			OpenProfile();
			var user = server.FindUser(LoginManager.GetUuid());
			Assert.Equal(("Mika", "Hello there", 3, 14, 1010101), (user.name, user.comment, user.birthMonth, user.birthDay, user.favoriteCard));
			Assert.Equal("Mika", RunningGame.TextOf("txtPlayerName"));
			Assert.Equal("Hello there", RunningGame.TextOf("txtComment"));
			Assert.Equal("3月14日", RunningGame.TextOf("txtPlayerBirthDay"));
			Assert.Equal(1010101, Cache.user.param.favoriteCardId);
			// The install started again from the profile reaches the home (the device kept the birthday check's date "00010101" as text).
			RunningGame.Restart(server);
			OpenProfile();
			Assert.Equal("3月14日", RunningGame.TextOf("txtPlayerBirthDay"));
		});
	}

	/// <summary>The option page's toggle labelled so in that group.</summary>
	static Toggle ToggleOf(string group, string name)
	{
		return Object.FindObjectsOfType<Toggle>().Single(t => t.transform.parent.name == group && t.GetComponentsInChildren<Text>().Any(l => l.text == name));
	}

	/// <summary>OPTION's live tab (shown first): the notes speed dragged to its 15th step (of 21, the default the 11th: 5.5) and the spec Low chosen (after the restart: shown so), kept where the play reads them (markerSpeed 0..2, MusicInterface.GetStageConf).</summary>
	static void LiveOptionsKept(bool restarted)
	{
		if (!restarted)
		{
			Assert.Equal("5.5", RunningGame.TextOf("txtNotesSpeed"));
			Assert.True(ToggleOf("specGroup", "High").isOn);
			Object.FindObjectsOfType<Slider>().Single(s => s.name == "notesSpeedSlider").value = 15;
			Frames(10);
			Player.Host.Tap(ToggleOf("specGroup", "Low"));
		}
		Assert.Equal("7.5", RunningGame.TextOf("txtNotesSpeed"));
		Assert.Equal(new[] { "Low" }, Object.FindObjectsOfType<Toggle>().Where(t => t.transform.parent.name == "specGroup" && t.isOn).Select(t => t.name));
		Assert.Equal((1.4f, true, false), (Cache.kvsOption.markerSpeed, Cache.kvsOption.isLowSpeckMode, Cache.kvsOption.isLowestSpeckMode));
	}

	[Fact]
	public void AnOptionIsKeptAcrossARestart()
	{
		RunningGame.Run((server, lines) =>
		{
			RunningGame.Open("OPTION");
			LiveOptionsKept(false);
			LiveTabChoices(false);
			LiveTimingKept(false);
			// The general tab: the text speed 5 and no friend requests.
			TapLabelled("一般");
			Player.Host.Tap(ToggleOf("textGroup", "5"));
			Player.Host.Tap(ToggleOf("friendGroup", "OFF"));
			// The sound tab (every button labelled), its BGM volume dragged to half.
			TapLabelled("サウンド");
			Assert.Empty(Object.FindObjectOfType<SoundOptionView>().GetComponentsInChildren<ButtonComponent>().Where(b => b.GetComponentsInChildren<Text>().All(t => t.text == "")).Select(b => b.name));
			Object.FindObjectsOfType<Slider>().Single(s => s.name == "bgmVolSlider").value = 0.5f;
			Assert.Equal("0.5", RunningGame.TextOf("txtBgmVol"));

			RunningGame.Restart(server);
			RunningGame.Open("OPTION");
			LiveOptionsKept(true);
			LiveTabChoices(true);
			LiveTimingKept(true);
			TapLabelled("一般");
			Assert.True(ToggleOf("textGroup", "5").isOn);
			Assert.False(ToggleOf("textGroup", "3").isOn);
			Assert.True(ToggleOf("friendGroup", "OFF").isOn);
			Assert.False(ToggleOf("friendGroup", "ON").isOn);
			TapLabelled("サウンド");
			Assert.Equal("0.5", RunningGame.TextOf("txtBgmVol"));
			TheTuningIsPlayedFromTheOption();
		});
	}

	/// <summary>On OPTION: the live tab's timing button opens the timing check, whose 開始 plays the tuning (OtoGame_Tuning) to its end's dialog, ended by its 終了: the game leaves it for where the option's tuning leads (OptionPanelController gives it no page to go back to: the Main scene's first page, the start's splash, whose screen tapped goes on to the title).</summary>
	static void TheTuningIsPlayedFromTheOption()
	{
		TapLabelled("ライブ");
		Tap(RunningGame.Buttons(Object.FindObjectOfType<LiveOptionView>())["タイミング調節"]);
		Tap(RunningGame.Buttons(Modal<OtoTimingCheckModal>())["開始"]);
		// Its help (LIVE_TUNING, a page) first, closed by its 閉じる; then its chart played (no taps) to its end's dialog.
		Tap(RunningGame.Buttons(Modal<SubTutorialModalController>(3000))["閉じる"]);
		// The play's clock (GarnotiaCriAudioClock) runs the timing kept (-0.1 s: 4800 samples) ahead of the song, beyond its own 1920.
		Assert.True(PlayerLoop.RunUntil(() => OtoGameRunner.Instance?.Clock != null, 600), "the tuning did not start");
		var clock = OtoGameRunner.Instance.Clock;
		Assert.InRange(clock.ElapsedSamples - RunningGame.Field<long>(clock, "_elapsedSamples"), 6719, 6721);
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<OtoPauseMenu>() != null, 3000), "the tuning did not play to its end");
		// Its end dialog shows the music volume kept (0.6) as its whole number and the timing kept.
		var end = Object.FindObjectOfType<OtoPauseMenu>();
		Assert.Equal(("60", -0.1f, "-0.100"), (end.musicVolumeText.text, end.timingSlider.slider.value, end.timingSlider.valueText.text));
		// Its 続ける plays it again from its start: the first note's marker comes on its lane again, and struck there on time (400 samples early) it is
		// judged GREAT, combo 1, as a live's note; its pause shows the dialog again (a later finish replays it without asking).
		Tap(RunningGame.Buttons(end)["続ける"]);
		var runner = OtoGameRunner.Instance;
		Assert.True(PlayerLoop.RunUntil(() => runner.Clock.ElapsedSamples < 0, 600), "the tuning did not start again");
		long start = runner.Clock.ElapsedSamples;
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<OtoPinpointNoteMarker>().Any(m => m.Note?.Spans.From == 144000) && runner.Clock.ElapsedSamples + 800 >= 143600, 1200), "no marker of the first note");
		Input.SetTouches(new Touch { position = Camera.main.WorldToScreenPoint(OtoStage.Instance.TargetMarkerSub[0].transform.position), phase = TouchPhase.Began });
		PlayerLoop.RunFrame();
		Input.SetTouches();
		var c = runner.Game.Context;
		Assert.Equal((1, 1), (c.NumJustPerfectPerformance + c.NumPerfectPerformance + c.NumGreatPerformance, (int)c.ComboCount));
		// Paused there, its 続ける goes on (its music plays through): the two later notes pass, missed, and the play reaches its end, where it starts again by itself.
		Player.Host.Tap(Object.FindObjectOfType<OtoPauseButton>());
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<OtoPauseMenu>() != null, 600), "no dialog on the pause");
		Tap(RunningGame.Buttons(Object.FindObjectOfType<OtoPauseMenu>())["続ける"]);
		Assert.True(PlayerLoop.RunUntil(() => runner.Clock.ElapsedSamples < 0, 1200), "the tuning did not reach its end after its pause");
		Assert.Equal(2, (int)c.NumMissed);
		// The round after the paused one starts on a new clock, where the round before started, and its first note comes with its music playing:
		// struck on time it is judged GREAT, combo 1, again.
		Assert.InRange(runner.Clock.ElapsedSamples, start - 4800, start + 4800);
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<OtoPinpointNoteMarker>().Any(m => m.Note?.Spans.From == 144000) && runner.Clock.ElapsedSamples + 800 >= 143600, 1200), "no marker of the first note after the paused round");
		Assert.True(RunningGame.Field<OtoCriAudoSource>(RunningGame.Field<OtoAudioPlayer>(runner, "audioPlayer"), "_bgm").isPlaying(), "no music under the first note after the paused round");
		Input.SetTouches(new Touch { position = Camera.main.WorldToScreenPoint(OtoStage.Instance.TargetMarkerSub[0].transform.position), phase = TouchPhase.Began });
		PlayerLoop.RunFrame();
		Input.SetTouches();
		c = runner.Game.Context;
		Assert.Equal((1, 1), (c.NumJustPerfectPerformance + c.NumPerfectPerformance + c.NumGreatPerformance, (int)c.ComboCount));
		Player.Host.Tap(Object.FindObjectOfType<OtoPauseButton>());
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<OtoPauseMenu>() != null, 600), "no dialog in the second round");
		Tap(RunningGame.Buttons(Object.FindObjectOfType<OtoPauseMenu>())["終了"]);
		Assert.True(PlayerLoop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main" && !PageManager.IsProcess() && PageManager.Instance?.currentPanelCtrl != null, 3000), "the tuning was not left");
		Assert.Equal("SPLASH_TOP", RunningGame.Page());
		// A tap on its screen goes on to the title, as at a start.
		Tap(RunningGame.Field<ButtonComponent>(PageManager.Instance.currentPanelCtrl, "screenButton"));
		Assert.True(Shown("TITLE"), RunningGame.Page());
	}

	/// <summary>Taps the open page's button labelled so (the option page's tabs).</summary>
	static void TapLabelled(string label)
	{
		Tap(RunningGame.Buttons(PageManager.Instance.currentPanelCtrl)[label]);
	}

	/// <summary>OPTION's live tab, opened by its label: the note SE type SE3 (type 2) and the light SD chosen by their labels, then (after a relaunch) both shown as kept.</summary>
	static void LiveTabChoices(bool relaunched)
	{
		TapLabelled("ライブ");
		var buttons = RunningGame.Buttons(Object.FindObjectOfType<LiveOptionView>());
		Assert.Contains("SE4", buttons.Keys);
		// Every button the tab shows reads a label (the spec's are its toggles, none besides); the voice's plays with no error.
		Assert.Empty(Object.FindObjectOfType<LiveOptionView>().GetComponentsInChildren<ButtonComponent>().Where(b => b.GetComponentsInChildren<Text>().All(t => t.text == "")).Select(b => b.name));
		int errors = PlayerLoop.Exceptions.Count;
		Tap(buttons["ボイス"]);
		Assert.Equal(errors, PlayerLoop.Exceptions.Count);
		if (!relaunched)
		{
			Tap(buttons["SE3"]);
			Tap(buttons["軽量SD"]);
		}
		Assert.True(ToggleOf("notesSeGroup", "SE3").isOn);
		Assert.False(ToggleOf("notesSeGroup", "SE1").isOn);
		Assert.True(buttons["軽量SD"].State);
		Assert.False(buttons["通常SD"].State);
	}

	/// <summary>OPTION's live tab: the timing dragged below 0 (-0.100) and the music volume to 0.6, then (after a relaunch) the timing shown as kept.</summary>
	static void LiveTimingKept(bool relaunched)
	{
		var timing = Object.FindObjectsOfType<Slider>().Single(s => s.transform.parent.name == "timingSlider");
		if (!relaunched)
		{
			timing.value = -0.1f;
			Object.FindObjectsOfType<Slider>().Single(s => s.name == "musicVolSlider").value = 0.6f;
		}
		Assert.Equal((-0.1f, "-0.100"), (timing.value, timing.transform.parent.GetComponentsInChildren<Text>().Single(t => t.name == "valueText").text));
		Assert.Equal(-0.1f, MusicOptionData.markerTiming);
	}

	/// <summary>Types into a modal's input field that shows the text in the Text of that name.</summary>
	static void Type(ModalController modal, string text, string typed)
	{
		modal.GetComponentsInChildren<InputField>().Single(f => f.textComponent?.name == text).text = typed;
	}

	/// <summary>On the pass code page: types the code and password into the input modal, decides and agrees to the confirmation.</summary>
	static void EnterPassCode(string code, string password)
	{
		Tap("btnInputPassCode");
		var input = Modal<PassCodeInputModalController>();
		Type(input, "txtPassCode", code);
		Type(input, "txtPassword", password);
		Decide<PassCodeInputModalController>();
		Assert.Equal(AppTextData.GetText("OtherPage", 1304).Replace("\n", ""), Modal<ButtonStandardModalController>().message.Replace("\n", ""));
		Decide<ButtonStandardModalController>();
	}

	[Fact]
	public void AnAccountIsTakenOverWithAPassCode()
	{
		RunningGame.Run((server, lines) =>
		{
			// On the player's device: a pass code issued (OTHER_TOP's 19: PassCode) and its password typed.
			string oldDevice = System.Environment.GetEnvironmentVariable("UNITY_RUN_DIR");
			var account = server.FindUser(LoginManager.GetUuid());
			OpenMenu(19, "PASS_CODE");
			Tap("btnGeneratePassCode");
			Decide<ButtonStandardModalController>();
			var generate = Modal<PassCodeGenerateModalController>();
			string code = generate.GetComponentsInChildren<Text>().Single(t => t.name == "txtPassCode").text;
			Type(generate, "txtPassword", "pass1234");
			Tap(RunningGame.Buttons(generate)["決定"]);
			Frames(60);
			Assert.Equal(AppTextData.GetText("OtherPage", 1309), generate.GetComponentsInChildren<Text>().Single(t => t.name == "txtWarning").text);
			// The password set, the modal is left with its 閉じる.
			Assert.Equal(new[] { "閉じる" }, RunningGame.Buttons(generate).Keys);

			// Another install: a new user, who enters the code and password and agrees.
			string device = System.IO.Path.Combine(System.IO.Directory.CreateTempSubdirectory().FullName, "game");
			System.Environment.SetEnvironmentVariable("UNITY_RUN_DIR", device);
			RunningGame.Restart(server);
			Assert.NotEqual(account.userId, LoginManager.GetUserid());
			OpenMenu(19, "PASS_CODE");
			// A wrong password is refused; the right one takes the account over.
			EnterPassCode(code, "pass9999");
			Assert.Equal(AppTextData.GetText("OtherPage", 1303).Replace("\n", ""), Modal<ButtonStandardModalController>().message.Replace("\n", ""));
			Decide<ButtonStandardModalController>("cancelButton");
			Assert.NotNull(server.FindUser(LoginManager.GetUuid()));
			EnterPassCode(code, "pass1234");
			Assert.Equal(AppTextData.GetText("OtherPage", 1302).Replace("\n", ""), Modal<ButtonStandardModalController>().message.Replace("\n", ""));
			Decide<ButtonStandardModalController>("cancelButton");

			// The game starts again on that install as the account taken over.
			RunningGame.Restart(server);
			Assert.Equal(account.userId, LoginManager.GetUserid());
			Assert.Same(account, server.FindUser(LoginManager.GetUuid()));
			Assert.Equal(int.Parse(account.userId), Cache.user.param.userId);

			// The old install, whose user was taken over, starts as a new user.
			System.Environment.SetEnvironmentVariable("UNITY_RUN_DIR", oldDevice);
			RunningGame.Restart(server);
			Assert.NotEqual(account.userId, LoginManager.GetUserid());
			Assert.NotNull(server.FindUser(LoginManager.GetUuid()));
		});
	}

	/// <summary>The top modal's Text of that name.</summary>
	static Text ModalText<T>(string name) where T : ModalController
	{
		return Modal<T>().GetComponentsInChildren<Text>(true).Single(t => t.name == name);
	}

	[Fact]
	public void AFriendRequestIsSentByCodeAndApproved()
	{
		RunningGame.Run((server, lines) =>
		{
			string deviceA = System.Environment.GetEnvironmentVariable("UNITY_RUN_DIR");
			var a = server.FindUser(LoginManager.GetUuid());
			// Another player's install: it searches the player by code (OTHER_TOP's 6: Friend) and asks.
			System.Environment.SetEnvironmentVariable("UNITY_RUN_DIR", System.IO.Path.Combine(System.IO.Directory.CreateTempSubdirectory().FullName, "game"));
			RunningGame.Restart(server);
			var b = server.FindUser(LoginManager.GetUuid());
			OpenMenu(6, "FRIEND_TOP");
			Tap(RunningGame.Buttons(PageManager.Instance.currentPanelCtrl)["検索"]);
			Type(Modal<FriendSerchModalController>(), "txtUserCodeInput", a.userCode);
			Tap(RunningGame.Buttons(Modal<FriendSerchModalController>())["検索"]);
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<FriendListDataView>().Any(), 300));
			Tap(RunningGame.Buttons(Object.FindObjectsOfType<FriendListDataView>().Single())["フレンド申請"]);
			// The request's modal shows the player asked (its row).
			Assert.True(PlayerLoop.RunUntil(() => Modal<FriendActionModalController>().GetComponentsInChildren<Text>().Any(t => t.name == "txtPlayerName" && t.text == a.name), 300));
			Decide<FriendActionModalController>();
			Decide<ButtonStandardModalController>("cancelButton");
			Assert.Contains(a.userId, b.requestsSent);
			SearchedRowStaysInTheSearch(a.userCode, a.name);

			// The player's device: the request waits in the approval tab; approved, they are friends.
			System.Environment.SetEnvironmentVariable("UNITY_RUN_DIR", deviceA);
			RunningGame.Restart(server);
			OpenMenu(6, "FRIEND_TOP");
			Tap(RunningGame.Buttons(PageManager.Instance.currentPanelCtrl)["承認待ち"]);
			Frames(30);
			var row = Object.FindObjectsOfType<FriendListDataView>().Single();
			Tap(RunningGame.Buttons(row)["承認待ち承認"]);
			Decide<FriendActionModalController>();
			Assert.Equal(AppTextData.GetText("Friend", 1043), Modal<ButtonStandardModalController>().message.Replace("\n", ""));
			Decide<ButtonStandardModalController>("cancelButton");
			Assert.Contains(b.userId, a.friends);
			Assert.Contains(a.userId, b.friends);
			Assert.Equal("1/100", RunningGame.TextOf("txtFriendNum"));

			// The friend's profile from its row.
			Tap(Object.FindObjectsOfType<FriendListDataView>().Single().GetComponentsInChildren<ButtonComponent>().Single(x => x.name == "btnView"));
			Assert.True(Shown("FRIEND_PLAYER_INFO"));
			Assert.Equal(b.name, RunningGame.TextOf("txtPlayerName"));
		});
	}

	/// <summary>Asked, the page lands on its applying tab: its list's one row (the player asked), not the searched row besides; searched again, the page shows the new search's row only.</summary>
	static void SearchedRowStaysInTheSearch(string code, string name)
	{
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<FriendListDataView>().Any(), 300));
		Frames(30);
		Assert.Equal(new[] { name }, Object.FindObjectsOfType<FriendListDataView>().Select(v => v.GetComponentsInChildren<Text>().Single(t => t.name == "txtPlayerName").text));
		Tap(RunningGame.Buttons(PageManager.Instance.currentPanelCtrl)["検索"]);
		Type(Modal<FriendSerchModalController>(), "txtUserCodeInput", code);
		Tap(RunningGame.Buttons(Modal<FriendSerchModalController>())["検索"]);
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<FriendListDataView>().Any(v => v.transform.parent.name == "friendSearchParent"), 300));
		Frames(30);
		Assert.Equal("friendSearchParent", Object.FindObjectsOfType<FriendListDataView>().Single().transform.parent.name);
	}

	/// <summary>The rows of a list (a view's field, its placeholder child of that name), in their order.</summary>
	static T[] Rows<T>(string list) where T : Component
	{
		return Object.FindObjectsOfType<Transform>().Single(t => t.name == list && t.gameObject.activeInHierarchy).GetComponentsInChildren<T>();
	}

	[Fact]
	public void ATitleIsChosenFromThoseHeld()
	{
		RunningGame.Run((server, lines) =>
		{
			OpenProfile();
			Tap("btnDegree");
			Assert.True(Shown("DEGREE"));
			// The list shows every title of the master data (3), the new user holding the first two.
			Assert.Equal("2/3", RunningGame.TextOf("txtCount"));
			Tap(Rows<DegreeSelectView>("degreeListScroll")[1].GetComponentsInChildren<ButtonComponent>().Single(b => b.name == "btn"));
			Tap("btnSubmit");
			Decide<ButtonStandardModalController>("cancelButton");
			var user = server.FindUser(LoginManager.GetUuid());
			Assert.Equal(new[] { 100000102, 0 }, user.titlesShown);

			OpenProfile();
			Assert.Equal(100000102, Cache.user.param.degree01ItemId);
			// The filter's 所持 (held) then はい: the list shows the two held titles only.
			Tap("btnDegree");
			Assert.True(Shown("DEGREE"));
			Tap("btnFilter");
			var filter = Modal<DegreeFilterModal>();
			Tap(RunningGame.Buttons(filter)["所持"]);
			Tap(RunningGame.Buttons(filter)["はい"]);
			Assert.True(PlayerLoop.RunUntil(() => Rows<DegreeSelectView>("degreeListScroll").Length == 2, 300), "the filter did not leave the held titles");
			Assert.Equal(new[] { 100000101, 100000102 }, Rows<DegreeSelectView>("degreeListScroll").Select(v => RunningGame.Field<MstDegreeData>(v, "degreeData").itemId));

			// OTHER_TOP's キャラミド (its 20: the m_charamide row displayed) opens CHARAMIDE: no serial codes yet, the row's print period.
			OpenMenu(20, "CHARAMIDE");
			Assert.Empty(Object.FindObjectsOfType<SerialCodeDataView>());
			Assert.Equal("印刷期間：2000年01月01日00:00～2099年12月31日23:59", RunningGame.TextOf("txtPrintTerm"));
		});
	}

	[Fact]
	public void AnAvatarIsDressedAndSaved()
	{
		RunningGame.Run((server, lines) =>
		{
			OpenProfile();
			// The profile shows the avatar first: its bottom button opens the dressing page.
			Tap("btnCardBottom");
			Assert.True(Shown("AVATAR_COSCHANGE"));
			// Each tab shows its own rows only: the body's first, then the clothes' in their place.
			bool ListShown(string list) => Object.FindObjectsOfType<Transform>().Any(t => t.name == list);
			Assert.True(ListShown("dataViewBody") && !ListShown("dataViewClothes"));
			TapLabelled("服");
			Assert.True(ListShown("dataViewClothes") && !ListShown("dataViewBody") && !ListShown("dataViewAcce") && !ListShown("dataViewBg"));
			// The clothes the user holds: the white shirt it wears and the blue hoodie, put on too.
			Tap(Rows<AvatarPartsDataView>("dataViewClothes")[1].GetComponentsInChildren<ButtonComponent>().Single(b => b.name == "btnParts"));
			Tap("btnEnter");
			Assert.Equal(AppTextData.GetText("OtherPage", 1500), Modal<ButtonStandardModalController>().message.Replace("\n", ""));
			var user = server.FindUser(LoginManager.GetUuid());
			Assert.Equal(new[] { 500101, 500201, 500202, 500501 }, user.avatarWorn.OrderBy(i => i));
			Assert.Contains(Cache.user.avatarData.wearingDataList, w => w.itemId == 500202);
		});
	}

	/// <summary>The texts of the top modal's HTML body (its UIBuilder's paragraphs).</summary>
	static string Body()
	{
		Frames(30);
		return string.Join("|", AppMgrs.modal.currentModalCtrl.Last().GetComponentInChildren<HTML.UIBuilder>().root.GetComponentsInChildren<Text>().Select(t => t.text));
	}

	[Fact]
	public void NewsAndHelpOpenWithTheirContent()
	{
		RunningGame.Run((server, lines) =>
		{
			// The home's notices: the topics tab lists the server's topic notice, the event tab its event notice; opened, that shows its body.
			Tap("notificationButton");
			Modal<NotificationTopModalController>();
			Frames(30);
			Assert.Equal("サービス開始のお知らせ", Object.FindObjectsOfType<NotificationItemDataView>().Single().GetComponentsInChildren<Text>().Single(t => t.name == "titleText").text);
			Tap("3_Event");
			Frames(30);
			var row = Object.FindObjectsOfType<NotificationItemDataView>().Single();
			Assert.Equal("はじめてイベント開催中", row.GetComponentsInChildren<Text>().Single(t => t.name == "titleText").text);
			Tap(row.GetComponentsInChildren<ButtonComponent>().Single(b => b.name == "button"));
			Assert.Equal("はじめてイベント開催中", ModalText<NotificationModalController>("txtTitle").text);
			Assert.Equal("はじめてのイベントを開催しています。", Body());
			Assert.Contains(2, server.FindUser(LoginManager.GetUuid()).newsRead);

			// The help (OTHER_TOP's 18): the topics of each title of the master data; a topic opens its page.
			OpenMenu(18, "HELP");
			// Its tabs (機能, Q&A) show one list at a time.
			string[] Titles() => Object.FindObjectsOfType<HelpListView>().Select(v => v.GetComponentsInChildren<Text>().First(t => t.name == "HelpText").text).ToArray();
			Assert.Equal(new[] { "ライブ", "プロフィール" }, Titles());
			var help = PageManager.Instance.currentPanelCtrl;
			Tap(RunningGame.Buttons(help)["Q&A"]);
			Assert.Equal(new[] { "機種変更のときは" }, Titles());
			Tap(RunningGame.Buttons(help)["機能"]);
			var topic = Object.FindObjectsOfType<FunctionTopicView>().Single(v => v.StrTitle == "ライブの始め方");
			Tap(topic.GetComponentsInChildren<ButtonComponent>().Single(b => b.name == "btnView"));
			Assert.Equal("ライブの始め方", Modal<HelpContentModalController>().title);
			Assert.Equal("ライブページで曲を選び、スタートを押します。", Body());
		});
	}

	[Fact]
	public void ADebugBuildsMenuOpensWithThreeFingers()
	{
		RunningGame.Run((server, lines) =>
		{
			Assert.False(DebugMenu.IsVisible);
			Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began }, new Touch { fingerId = 1, phase = TouchPhase.Began }, new Touch { fingerId = 2, phase = TouchPhase.Began });
			PlayerLoop.RunFrames(1);
			Input.SetTouches();
			Assert.True(DebugMenu.IsVisible);
			Assert.True(DebugMenu.IsContentsVisible);
		});
	}
}
