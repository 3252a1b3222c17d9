using System.Collections.Generic;
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The drama group from the running program, by taps: a main story read from DRAMA_TOP through the
/// ADV player to its end (the scenario the server serves, its lines in the message window as taps
/// advance them, its menu's オプション and ログ on the way, story/end/index, the result modal; the option
/// changed there shown by the option page), then read on the episode list and the next one
/// released (before that it is locked: tapped, the condition modal names it, unchecked); the special
/// work's story released by a mission, tapped while locked, shows its release mission (story/mission:
/// its text, the user's count 0 of 1); once the user has played its live, DRAMA_TOP shows the mission
/// cleared (1 of 1) and the server sent its reward to the present box; a main story with a live
/// condition, locked, shows that live in its condition modal, whose 決定 leads to the song select, and
/// is released once the live is cleared; after a read, the gallery shows the story's still new, and
/// leaving it after a look tells the server (gallery/still/read); the side story that the tutorial
/// showed is read again from SIDE_STORY_TOP (a character, sideStory/list/chara); a closeness story read
/// there for the first time sends sideStory/result, whose reward the result shows, and is then read;
/// the sugoroku event's story, reached from home's event button, its top's drama button (EVENT_DRAMA),
/// read to its end and kept read by the server (the event's top sends it received).
/// </summary>
[Collection("PlayerLoop")]
public class DramaScreenTests
{
	[Fact]
	public void AMainStoryIsReadToItsEndAndTheNextOneReleased()
	{
		RunningGame.Run((server, lines) =>
		{
			ReadTheFirstStory(server, MenusOptionAndLog);
			PlayerLoop.RunFrames(30);
			Assert.False(((GameObject)Field(Episode("最初の一歩"), "newIcon")).activeSelf);
			Assert.True(((GameObject)Field(Episode("二人の約束"), "newIcon")).activeSelf);
			Assert.False(((GameObject)Field(Episode("二人の約束"), "lockedIcon")).activeSelf);
			Assert.DoesNotContain(Episode("二人の約束").GetComponentsInChildren<Text>(), t => t.text == "未解放");
			// The story's option changes are kept in the settings the option page shows.
			var option = RunningGame.Open("OPTION");
			RunningGame.TapLabel(option, "一般");
			Assert.True(ToggleOf(option, "5").isOn);
			RunningGame.TapLabel(option, "サウンド");
			Assert.Equal("0.5", RunningGame.TextOf("txtBgmVol"));
		});
	}

	/// <summary>In the story, its menu (メニュー): オプション shows the stored text speed (3) and volumes (1, 1); the text speed 5 chosen and the BGM volume dragged to half, 閉じる. ログ lists the line already read (none yet to come) over the hidden message window; ログ again closes it, its rows made and closed with no error logged.</summary>
	static void MenusOptionAndLog(AdventureViewer viewer)
	{
		var menu = viewer.advMenuButton;
		PlayerLoop.RunFrames(30);
		RunningGame.TapLabel(menu, "メニュー");
		RunningGame.TapLabel(menu, "オプション");
		Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is AdvOptionModalController m && m.displayed, 300));
		var option = AppMgrs.modal.currentModalCtrl.Last();
		Assert.True(ToggleOf(option, "3").isOn);
		Assert.Equal(("1", "1"), (((Text)Field(option, "txtBgmVol")).text, ((Text)Field(option, "txtVoiceVol")).text));
		PlayerLoop.RunFrames(30);
		Player.Host.Tap(ToggleOf(option, "5"));
		option.GetComponentsInChildren<Slider>().Single(s => s.name == "bgmVolSlider").value = 0.5f;
		Assert.Equal("0.5", ((Text)Field(option, "txtBgmVol")).text);
		Assert.Equal((5, 0.5f), (Cache.kvsOption.textSpeed, Cache.kvsOption.bgmVolume));
		RunningGame.TapLabel(option, "閉じる");
		Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.Count == 0, 300));

		var logged = new List<string>();
		Action<LogType, string> heard = (type, text) => { if (type == LogType.Error || type == LogType.Exception) logged.Add(text); };
		Debug.LogWritten += heard;
		RunningGame.TapLabel(menu, "ログ");
		Assert.True(viewer.logViewr.activeInHierarchy);
		Assert.False(viewer.adventureUi.trMessageParent.gameObject.activeInHierarchy);
		var log = viewer.logViewr.GetComponentsInChildren<AdvMessageDataView>().Select(row => row.typeWriterNormal.mText.text).ToArray();
		Assert.Contains("はじめまして。今日からあなたの担当になる黒川です。", log);
		Assert.DoesNotContain("まずは事務所を案内しましょう。こちらへどうぞ。", log);
		PlayerLoop.RunFrames(30);
		RunningGame.TapLabel(menu, "ログ");
		Assert.False(viewer.logViewr.activeInHierarchy);
		Assert.True(viewer.adventureUi.trMessageParent.gameObject.activeInHierarchy);
		Debug.LogWritten -= heard;
		Assert.Empty(logged);
	}

	/// <summary>The toggle under a view labelled so.</summary>
	static Toggle ToggleOf(Component view, string label)
	{
		return view.GetComponentsInChildren<Toggle>().Single(t => t.GetComponentsInChildren<Text>().Any(l => l.text == label));
	}

	[Fact]
	public void AStoryIsLockedUntilTheStoryBeforeIsRead()
	{
		RunningGame.Run((server, lines) =>
		{
			OpenEpisodes(top => ((DramaWorkView[])Field(top, "workArray"))[0]);
			var episode = Episode("二人の約束");
			Assert.True(((GameObject)Field(episode, "lockedIcon")).activeSelf);
			Player.Host.Tap((Component)Field(episode, "btnViewTap"));

			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is DramaConditionModalController && Shown("txtDramaTitle") != null, 300));
			Assert.Equal("はじまりの物語1章2話\n「二人の約束」", RunningGame.TextOf("txtDramaTitle"));
			Assert.False(((GameObject)Field(AppMgrs.modal.currentModalCtrl.Last(), "episodeCheck")).activeSelf);
			// Its condition has no live: no 決定 to the song select.
			Assert.DoesNotContain("決定", UnityEngine.Object.FindObjectsOfType<ButtonComponent>().Where(b => b.gameObject.activeInHierarchy).Select(b => b.txtName?.text));
			Assert.DoesNotContain("story/start/index", server.Received);
		});
	}

	[Fact]
	public void TheSpecialWorksLockedStoryShowsItsReleaseMission()
	{
		RunningGame.Run((server, lines) =>
		{
			OpenEpisodes(top => (DramaWorkView)Field(top, "specialWorkView"));
			Assert.True(((GameObject)Field(Episode("約束の舞台"), "lockedIcon")).activeSelf);
			Player.Host.Tap((Component)Field(Episode("約束の舞台"), "btnViewTap"));

			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is DramaReleaseMissionModalController && Shown("txtMissionDescription") != null, 300));
			Assert.Equal("スペシャルドラマ1章2話\n「約束の舞台」", RunningGame.TextOf("txtDramaTitle"));
			Assert.Equal("「はじまりの歌」(NORMAL)を1回クリア", RunningGame.TextOf("txtMissionDescription"));
			Assert.Equal("0", RunningGame.TextOf("txtNowValue"));
			Assert.Equal("1", RunningGame.TextOf("txtMaxValue"));
			Assert.Equal(2, server.Received.Count(api => api == "story/mission"));
			// A listed story that the master lacks (99999) is left out; the chapter of the one it has is still built.
			var drama = new DramaApiData();
			drama.UpdateReleasedDramaData(MiniJsonData.Deserialize("[{\"main_story_id\":10101,\"released\":true,\"received\":true,\"new_flg\":false},{\"main_story_id\":99999,\"released\":true,\"received\":false,\"new_flg\":true}]"));
			Assert.Equal(new[] { 101 }, drama.releasedChapters.Select(c => c.chapterId));
		});
	}

	[Fact]
	public void TheReleaseMissionIsClearedByPlayingItsLiveAndItsRewardSentToThePresentBox()
	{
		RunningGame.Run((server, lines) =>
		{
			// The story with a live condition (m_main_story condition_live_id), locked: its condition modal shows the live, whose 決定 leads to the song select.
			OpenEpisodes(top => ((DramaWorkView[])Field(top, "workArray"))[0]);
			Assert.True(((GameObject)Field(Episode("はじまりのステージ"), "lockedIcon")).activeSelf);
			Player.Host.Tap((Component)Field(Episode("はじまりのステージ"), "btnViewTap"));
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is DramaConditionModalController && Shown("txtMusic") == "はじまりの歌", 300));
			PlayerLoop.RunFrames(60);
			Player.Host.Tap(RunningGame.Buttons(AppMgrs.modal.currentModalCtrl.Last())["決定"]);
			Assert.True(PlayerLoop.RunUntil(() => !Syrobex.PageManager.IsProcess() && Syrobex.PageManager.Instance.currentPanelCtrl.panelDispOpt.panelName == "LIVE_MUSIC_SELECT" && AppMgrs.modal.currentModalCtrl.Count == 0, 600));
			RunningGame.PlayTheSong();
			RunningGame.Open("DRAMA_TOP");
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is DramaReleaseMissionModalController && Shown("txtNowValue") != null, 300));
			Assert.Equal("「はじまりの歌」(NORMAL)を1回クリア", RunningGame.TextOf("txtMissionDescription"));
			Assert.Equal(("1", "1"), (RunningGame.TextOf("txtNowValue"), RunningGame.TextOf("txtMaxValue")));
			Assert.Equal("※アイテムはプレゼントBOXへ送られます。", RunningGame.TextOf("txtCaution"));
			Assert.Contains(server.FindUser(LoginManager.GetUuid()).presents, p => p.itemId == 3 && p.num == 50);
			PlayerLoop.RunFrames(120);
			Player.Host.Tap((Component)Field(AppMgrs.modal.currentModalCtrl.Last(), "cancelButton"));
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.Count == 0, 300));
			// The live cleared, the story is released.
			OpenEpisodes(top => ((DramaWorkView[])Field(top, "workArray"))[0]);
			Assert.False(((GameObject)Field(Episode("はじまりのステージ"), "lockedIcon")).activeSelf);
			Assert.True(((GameObject)Field(Episode("はじまりのステージ"), "newIcon")).activeSelf);
		});
	}

	[Fact]
	public void ASideStoryTheTutorialShowedIsReadAgainFromTheSideStoryList()
	{
		RunningGame.Run((server, lines) =>
		{
			OpenSideStories(1);
			var story = SideStory("寮の朝");
			Assert.Equal("寮で過ごす朝のひととき", ((Text)Field(story, "hintText")).text);
			Assert.True(((ButtonComponent)Field(story, "readButton")).State);
			Player.Host.Tap((Component)Field(story, "readButton"));
			var viewer = ReadLines(("青葉", "おはようございます。今日もいい天気ですね。"), ("青葉", "朝ごはん、一緒に食べませんか？"));
			// Past the last line a tap ends the story.
			PlayerLoop.RunFrames(60);
			Player.Host.Tap(viewer.tapButtonComponent);
			Assert.True(PlayerLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<AdventureViewer>() == null && !ApartmentManager.isRunSkit, 300));
			Assert.Contains("sideStory/list/chara", server.Received);
		});
	}

	[Fact]
	public void AClosenessStoryReadTheFirstTimeGivesItsRewardAndIsKeptRead()
	{
		RunningGame.Run((server, lines) =>
		{
			OpenSideStories(1);
			var user = server.FindUser(LoginManager.GetUuid());
			int pieces = user.consumableItems.GetValueOrDefault(4001001);
			var story = SideStory("二人の距離");
			Assert.True(((GameObject)Field(story, "objNewIcon")).activeSelf);
			// It has no item: its item button is hidden with its item icon.
			Assert.False(((Component)Field(story, "itemButton")).gameObject.activeInHierarchy);
			Player.Host.Tap((Component)Field(story, "readButton"));
			var viewer = ReadLines(("青葉", "少しだけ、話を聞いてもらえますか。"));
			PlayerLoop.RunFrames(60);
			Player.Host.Tap(viewer.tapButtonComponent);

			// sideStory/result's reward (m_side_story_reward) is shown, and kept.
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is SideStoryResultItemModalController && Shown("numText") != null, 600));
			Assert.Equal("見本のピース", RunningGame.TextOf("nameText"));
			Assert.Equal("2", RunningGame.TextOf("numText"));
			Assert.Equal(pieces + 2, user.consumableItems[4001001]);
			PlayerLoop.RunFrames(60);
			Player.Host.Tap((Component)Field(AppMgrs.modal.currentModalCtrl.Last(), "cancelButton"));
			Assert.True(PlayerLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<AdventureViewer>() == null && !ApartmentManager.isRunSkit, 600));

			// Opened again, the list (the server's side_story_closeness_flags) has it read: not new, still readable.
			OpenSideStories(1);
			Assert.False(((GameObject)Field(SideStory("二人の距離"), "objNewIcon")).activeSelf);
			Assert.True(((ButtonComponent)Field(SideStory("二人の距離"), "readButton")).State);
		});
	}

	[Fact]
	public void AnEventStoryIsReadFromTheSugorokuEventsDramaListAndKeptRead()
	{
		RunningGame.Run((server, lines) =>
		{
			OpenEventDrama();
			Assert.True(((GameObject)Field(Episode("スタート地点"), "newIcon")).activeSelf);
			Assert.True(((GameObject)Field(Episode("ゴールの向こう"), "lockedIcon")).activeSelf);
			Player.Host.Tap((Component)Field(Episode("スタート地点"), "btnViewTap"));

			// The event's title card (AdvEventTitleView), tapped away; the lines; the result.
			Assert.True(PlayerLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<AdvEventTitleViewComponent>() is AdvEventTitleViewComponent t && t.GetComponent<Animator>().GetBool("isTitleView"), 300));
			PlayerLoop.RunFrames(60);
			Player.Host.Tap((Component)Field(UnityEngine.Object.FindObjectOfType<AdvEventTitleViewComponent>(), "btnTapTitle"));
			var viewer = ReadLines(("黒川", "すごろくの旅が始まります。サイコロを振ってみましょう。"));
			CloseStory(viewer);
			Assert.Contains("story/end/index", server.Received);
			PlayerLoop.RunFrames(30);
			Assert.False(((GameObject)Field(Episode("スタート地点"), "newIcon")).activeSelf);

			// Home, and the event's drama list again: the event's top (event/002/top) sends it read.
			RunningGame.Open("HOME_TOP");
			OpenEventDrama();
			Assert.False(((GameObject)Field(Episode("スタート地点"), "newIcon")).activeSelf);
		});
	}

	/// <summary>From HOME_TOP by taps: the event button, the sugoroku event (event 2) in the event list, its top's drama button, to EVENT_DRAMA.</summary>
	static void OpenEventDrama()
	{
		var home = Syrobex.PageManager.Instance.currentPanelCtrl;
		Assert.True(PlayerLoop.RunUntil(() => Field(home, "createEventButton") != null, 300));
		PlayerLoop.RunFrames(60);
		Player.Host.Tap((Component)Field(Field(home, "createEventButton"), "btnEventTop"));
		Func<EventListDataView> sugoroku = () => UnityEngine.Object.FindObjectsOfType<EventListDataView>().SingleOrDefault(v => ((MstEventData)Field(v, "mdata"))?.eventId == 2);
		Assert.True(PlayerLoop.RunUntil(() => sugoroku() != null, 300));
		PlayerLoop.RunFrames(60);
		Player.Host.Tap((Component)Field(sugoroku(), "button"));
		Assert.True(PlayerLoop.RunUntil(() => !Syrobex.PageManager.IsProcess() && Syrobex.PageManager.Instance.currentPanelCtrl is SugorokuPanelController, 600));
		PlayerLoop.RunFrames(120);
		Player.Host.Tap((Component)Field(Syrobex.PageManager.Instance.currentPanelCtrl, "dramaButton"));
		Assert.True(PlayerLoop.RunUntil(() => !Syrobex.PageManager.IsProcess() && Syrobex.PageManager.Instance.currentPanelCtrl is EventDramaPanelController, 600));
		PlayerLoop.RunFrames(60);
	}

	/// <summary>From DRAMA_TOP to the first main story, read by taps to its end (its title, its lines as taps advance them, story/end/index, the result modal), back on the episode list; what is given done after the first line's tap.</summary>
	static void ReadTheFirstStory(Server.ApiServer server, Action<AdventureViewer> afterTheFirstLine = null)
	{
		OpenEpisodes(top => ((DramaWorkView[])Field(top, "workArray"))[0]);
		var episode = Episode("最初の一歩");
		Assert.True(((GameObject)Field(episode, "newIcon")).activeSelf);
		Player.Host.Tap((Component)Field(episode, "btnViewTap"));

		Assert.True(PlayerLoop.RunUntil(() => Shown("lblTitleName") != null, 300));
		PlayerLoop.RunFrames(60);
		Assert.Equal("最初の一歩", RunningGame.TextOf("lblTitleName"));
		Player.Host.Tap((Component)Field(UnityEngine.Object.FindObjectOfType<AdvTitleViewComponent>(), "btnTapTitle"));
		var viewer = ReadLines(("黒川", "はじめまして。今日からあなたの担当になる黒川です。"));
		afterTheFirstLine?.Invoke(viewer);
		ReadLines(("灰原", "同じく灰原です。よろしくお願いしますね。"), ("黒川", "まずは事務所を案内しましょう。こちらへどうぞ。"));

		CloseStory(viewer);
		Assert.Contains("story/end/index", server.Received);
	}

	/// <summary>Past the last line a tap closes the story, as a player taps on until the result shows (story/end/index's); its button closes it and the viewer.</summary>
	static void CloseStory(AdventureViewer viewer)
	{
		for (int taps = 0; taps < 3 && !(AppMgrs.modal.currentModalCtrl.LastOrDefault() is DramaResultModalController); taps++)
		{
			PlayerLoop.RunFrames(60);
			Player.Host.Tap(viewer.tapButtonComponent);
		}
		Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is DramaResultModalController, 300));
		PlayerLoop.RunFrames(60);
		Player.Host.Tap((Component)Field(AppMgrs.modal.currentModalCtrl.Last(), "decideButton"));
		Assert.True(PlayerLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<AdventureViewer>() == null && AppMgrs.modal.currentModalCtrl.Count == 0, 300));
	}

	[Fact]
	public void TheStillOfAStoryReadIsShownNewInTheGalleryAndSeen()
	{
		RunningGame.Run((server, lines) =>
		{
			ReadTheFirstStory(server);
			var gallery = RunningGame.Open("GALLERY");
			Assert.True(((GameObject)Field(gallery, "gmoNewStill")).activeSelf);
			PlayerLoop.RunFrames(60);
			Player.Host.Tap((Component)Field(gallery, "btnStill"));
			Assert.True(PlayerLoop.RunUntil(() => !Syrobex.PageManager.IsProcess() && Syrobex.PageManager.Instance.currentPanelCtrl is StillGalleryPanelController, 600));
			PlayerLoop.RunFrames(60);

			var stills = UnityEngine.Object.FindObjectsOfType<StillImageDataView>().Where(v => v.mStillData != null).ToDictionary(v => v.mStillData.mainStoryId);
			Assert.True(((GameObject)Field(stills[10101], "gmoOnImage")).activeSelf);
			Assert.True(((GameObject)Field(stills[10101], "gmoNew")).activeSelf);
			Assert.Equal("第1章 1話", ((Text)Field(stills[10101], "txtStill")).text);
			Assert.True(((GameObject)Field(stills[10102], "gmoNoImage")).activeSelf);
			Player.Host.Tap((Component)Field(stills[10101], "btnStill"));
			PlayerLoop.RunFrames(30);
			Assert.False(((GameObject)Field(stills[10101], "gmoNew")).activeSelf);

			// Leaving the gallery tells the server which stills were seen.
			RunningGame.Open("HOME_TOP");
			Assert.Contains(10101, server.FindUser(LoginManager.GetUuid()).stillsSeen);
		});
	}

	/// <summary>Reads the ADV player's lines: each typed into the message window under its speaker's name, then a tap for the next.</summary>
	static AdventureViewer ReadLines(params (string name, string line)[] lines)
	{
		Assert.True(PlayerLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<AdventureViewer>() != null, 300));
		var viewer = UnityEngine.Object.FindObjectOfType<AdventureViewer>();
		foreach (var (name, line) in lines)
		{
			Assert.True(PlayerLoop.RunUntil(() => Shown("typeWriterNormal") == line, 600), Shown("typeWriterNormal"));
			Assert.Equal(name, RunningGame.TextOf("lblName"));
			PlayerLoop.RunFrames(30);
			Player.Host.Tap(viewer.tapButtonComponent);
		}
		return viewer;
	}

	/// <summary>From DRAMA_TOP, taps the side stories and a character, to its story list.</summary>
	static void OpenSideStories(int charaId)
	{
		var top = RunningGame.Open("DRAMA_TOP");
		PlayerLoop.RunFrames(60);
		Player.Host.Tap((Component)Field(top, "sidestoryButton"));
		Assert.True(PlayerLoop.RunUntil(() => !Syrobex.PageManager.IsProcess() && Syrobex.PageManager.Instance.currentPanelCtrl is SideStoryTopPanelController, 600));
		PlayerLoop.RunFrames(60);
		var chara = UnityEngine.Object.FindObjectsOfType<SideStoryCharaListItemDataView>().Single(v => ((MstCharaData)Field(v, "myData")).charaId == charaId);
		Player.Host.Tap((Component)Field(chara, "button"));
		Assert.True(PlayerLoop.RunUntil(() => Shown("charaTitleText") == Cache.mst.GetCharaData(charaId).charaName + "のコミュイベント", 300));
		PlayerLoop.RunFrames(60);
	}

	static SideStoryStoryListItemDataView SideStory(string title)
	{
		return UnityEngine.Object.FindObjectsOfType<SideStoryStoryListItemDataView>().Single(v => ((Text)Field(v, "titleText")).text == title);
	}

	/// <summary>From DRAMA_TOP, taps a work's view and its first chapter, to the episode list.</summary>
	static void OpenEpisodes(Func<DramaTopPanelController, DramaWorkView> work)
	{
		var top = (DramaTopPanelController)RunningGame.Open("DRAMA_TOP");
		PlayerLoop.RunFrames(60);
		Player.Host.Tap((Component)Field(work(top), "btnViewTap"));
		Assert.True(PlayerLoop.RunUntil(() => !Syrobex.PageManager.IsProcess() && Syrobex.PageManager.Instance.currentPanelCtrl is DramaChapterPanelController, 600));
		PlayerLoop.RunFrames(60);
		Player.Host.Tap((Component)Field(UnityEngine.Object.FindObjectsOfType<DramaChapterView>().First(), "btnViewTap"));
		Assert.True(PlayerLoop.RunUntil(() => !Syrobex.PageManager.IsProcess() && Syrobex.PageManager.Instance.currentPanelCtrl is DramaEpisodePanelController, 600));
		PlayerLoop.RunFrames(60);
	}

	/// <summary>The text of the Text on screen named so, if one is.</summary>
	static string Shown(string name)
	{
		return UnityEngine.Object.FindObjectsOfType<Text>().FirstOrDefault(t => t.name == name)?.text;
	}

	static DramaEpisodeView Episode(string title)
	{
		return UnityEngine.Object.FindObjectsOfType<DramaEpisodeView>().Single(v => ((Text)Field(v, "txtTitle")).text == title);
	}

	static object Field(object target, string name)
	{
		for (var type = target.GetType(); type != null; type = type.BaseType)
		{
			var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (field != null) return field.GetValue(target);
		}
		return null;
	}
}
