using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Job (c): the run game plays a chart in its scene, taps on its up and down buttons are judged, and it ends with
/// its result in RungameInterface.
/// </summary>
[Collection("PlayerLoop")]
public class RunGamePlayTests
{
	/// <summary>The chart in the JSON note form JsonAccess reads: taps (tick, chart line) at 120 BPM, 480 ticks a beat.</summary>
	static string Chart(int endTick, params (int tick, int line)[] taps)
	{
		var events = taps.Select(t => "{\"type\":2,\"lineNum\":" + t.line + ",\"spans\":{\"from\":" + t.tick + ",\"to\":" + t.tick + "}}")
			.Append("{\"type\":1,\"lineNum\":0,\"spans\":{\"from\":" + endTick + ",\"to\":" + endTick + "}}");
		return "{\"clockFrequency\":48000,\"clockOffset\":0,\"tempoMap\":[{\"type\":0,\"spans\":{\"from\":0,\"to\":0},\"ticksPerQuarterNote\":480," +
			"\"microsecPerQuarterNote\":500000,\"timeSignatureNumerator\":4,\"timeSignatureDenominator\":4}],\"events\":[" + string.Join(",", events) + "]}";
	}

	[Fact]
	public void ChartRunsToTheRunGameResult()
	{
		PlayerLoop.Reset();
		// The song's row of the master data, as the start's download leaves it (encrypted, under the hashed name).
		string table = Path.Combine(DEFINE_FILE.TEMP_PATH, FileManager.HashFilename(Path.Combine(DEFINE_FILE.RESOURCE_DIRS[DEFINE_FILE.RESOURCE_TYPE.DB_JSON], "m_live_music.json"), false));
		Directory.CreateDirectory(Path.GetDirectoryName(table));
		File.WriteAllBytes(table, UtilSecurity.EncryptionBytes(Encoding.UTF8.GetBytes(
			"{\"columns\":[\"music_id\",\"live_music_name\",\"music_resource\",\"release_condition_text\",\"carnival_release_condition_text\"],\"data\":[[7,\"Run\",\"bgm_run.acb\",\"-\",\"-\"]]}")));
		MasterDataPack.Reset();
		CriAtomSource.CueLengths["bgm_run/bgm_run"] = 8f;
		try
		{
			// Taps on beats 10 to 13: chart line 0 plays on lane 2 (the up button), line 2 on lane 3 (down).
			var play = new RunStage(Chart(7680, (4800, 0), (5280, 2), (5760, 0), (6240, 2)));
			play.Tap(true, 240000);
			play.Tap(false, 264000);
			play.Tap(true, 288000 + 27000);
			Assert.True(play.RunToResult());
			Assert.Empty(PlayerLoop.Exceptions);

			// The fourth note, left untapped, is missed once it has passed the runner.
			Assert.Equal(new[] { (OtoJudge.QUALITY.GREAT, 1), (OtoJudge.QUALITY.GREAT, 2), (OtoJudge.QUALITY.GOOD, 3), (OtoJudge.QUALITY.MISS, 0) }, play.Judged.Select(j => (j.grade, j.combo)));
			int[] scores = play.Judged.Select(j => j.score).ToArray();
			Assert.True(0 < scores[0] && scores[0] < scores[1] && scores[1] < scores[2] && scores[2] == scores[3]);
			RungameContext result = RungameInterface.Instance.ResultData;
			Assert.Equal((2, 1, 0, 1, 3), ((int)result.greatCount, (int)result.goodCount, (int)result.badCount, (int)result.missCount, (int)result.maxCombo));
			Assert.False(result.isFullCombo);
			Assert.Equal(scores[3], (int)result.Score);
			var saved = RungameBreakData.instance.stageResultInfo;
			Assert.Equal((2, 1, 1, (int)result.Score), ((int)saved.greatCount, (int)saved.goodCount, (int)saved.missCount, (int)saved.Score));
			Assert.Equal(RungameBreakData.BREAK_STATE.GAME_END, RungameBreakData.instance.breakState);
		}
		finally
		{
			File.Delete(table);
			MasterDataPack.Reset();
		}
	}
}

/// <summary>
/// A run game as the host gives it: what RungameInterface's preparation leaves (it downloads the start's data:
/// the live, the stage and object confs, the deck, the chart, the centre characters' SD prefabs), the RunGame
/// scene's objects, then frames with a finger on the up or down button and the countdown's animation events.
/// </summary>
sealed class RunStage
{
	public readonly RunGame Game;
	public readonly List<(int time, OtoJudge.QUALITY grade, int combo, int score)> Judged = new List<(int, OtoJudge.QUALITY, int, int)>();
	readonly List<(bool up, int at)> taps = new List<(bool, int)>();
	readonly RungameTapButton upButton, downButton;

	public RunStage(string chart)
	{
		RunGame.ResetRungame();
		RungameInterface.ResetRungameInstance();
		var run = RungameInterface.Instance;
		var live = new MstLiveData(1, 7, 1, 100, 100, 100, 300, 200, 100, 50) { maxNoteNum = 4 };
		run.SetRungameInfo(live, null, "token", 1, 100);

		var conf = ScriptableObject.CreateInstance<OtoStageConf>();
		conf.StageType = OtoStageConf.STAGE_TYPE.LIVE;
		conf.GameParams = ScriptableObject.CreateInstance<OtoGameParameters>();
		conf.LoadTimeLine = Enumerable.Range(0, 6).Select(_ => ScriptableObject.CreateInstance<GarnotiaTimelineConf>()).ToArray();
		for (int i = 0; i < 6; i++)
		{
			var chara = ScriptableObject.CreateInstance<OtoChar>();
			chara.SetSouls(1000, 1000, 1000);
			conf.CharPlayer.Add(chara);
		}
		conf.charactorAnimators = new[] { Placeholder.Prefab("sd_chara_l", typeof(SDCharaView)).GetComponent<SDCharaView>(), Placeholder.Prefab("sd_chara_r", typeof(SDCharaView)).GetComponent<SDCharaView>() };
		conf.RewardBannerLv1Miss = Placeholder.Prefab("BannerMiss", typeof(OtoBannerDeleater));
		conf.RewardBannerLv2Bad = Placeholder.Prefab("BannerBad", typeof(OtoBannerDeleater));
		conf.RewardBannerLv3Good = Placeholder.Prefab("BannerGood", typeof(OtoBannerDeleater));
		conf.RewardBannerLv4Great = Placeholder.Prefab("BannerGreat", typeof(OtoBannerDeleater));
		(conf.needScoreC, conf.needScoreB, conf.needScoreA, conf.needScoreS, conf.needScoreSS, conf.needScoreSSS) = (50, 100, 200, 300, 360, 450);
		var objects = ScriptableObject.CreateInstance<RungameObjectConf>();
		// A tap note's prefab has no tail (only the long note's has one).
		GameObject TapNote(string name)
		{
			var note = Placeholder.Prefab(name, typeof(RungameNormalObject));
			typeof(ObstacleObjectBase).GetField("tailObj", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(note.GetComponent<ObstacleObjectBase>(), null);
			return note;
		}
		objects.normalTopObject = TapNote("normalTop");
		objects.normalBotObject = TapNote("normalBot");
		objects.longObject = Placeholder.Prefab("long", typeof(RungameLongObject));
		objects.attackTopObject = Placeholder.Prefab("attackTop", typeof(RungameAttackObject));
		objects.attackBotObject = Placeholder.Prefab("attackBot", typeof(RungameAttackObject));
		objects.itemObject = Placeholder.Prefab("item", typeof(RungameItemObject));
		void Set(string property, object value) => typeof(RungameInterface).GetProperty(property).SetValue(run, value);
		Set("RungameStageConf", conf);
		Set("RungameObjectConf", objects);
		Set("ExpandedMusicalScore", OtoJsonContainer.ExtractEventSequenceFromMiniJson(chart));

		// The scene: camera, the game with its parts (blank children), six lane roots, an up and a down button,
		// the tap effects of the upper and lower half; AppCriAtom stays from the Main scene.
		// The options the player saved (their defaults; read back through GetBool a default would not cast).
		(Cache.kvsOption.isSDEdgeLineOn, Cache.kvsOption.isAtractionSDCharaLiteModeOn, Cache.kvsOption.isAtractionFeverDirectionOn) = (true, false, true);
		new GameObject("AppCriAtom").AddComponent<AppCriAtom>();
		// The SD characters' shadow prefab carries its component (a blank placeholder knows a component only by its name).
		var shadow = Resources.Load<GameObject>("Prefabs/PropItem/Shadow (OtoGame)");
		if (shadow.GetComponent<PropItemView>() == null) shadow.AddComponent<PropItemView>();
		var camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>().orthographic = true;
		camera.transform.position = new Vector3(0, 0, -10);
		var prefab = Placeholder.Prefab("RunGame", typeof(RunGame));
		var game = prefab.GetComponent<RunGame>();
		T Field<T>(string name) => (T)typeof(RunGame).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
		void SetField(object target, string name, object value) => target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
		var manager = Placeholder.Prefab("obstacleManager", typeof(RungameObjectManager)).GetComponent<RungameObjectManager>();
		manager.transform.SetParent(prefab.transform);
		SetField(manager, "trnLineRoot", Enumerable.Range(0, 6).Select(i => { var t = Placeholder.Prefab("Line" + i, null).transform; t.SetParent(manager.transform); return t; }).ToArray());
		SetField(game, "obstacleManager", manager);
		var input = Field<RungameInputController>("inputController");
		RungameTapButton Button(string name, float y)
		{
			var button = Placeholder.Prefab(name, typeof(RungameTapButton)).GetComponent<RungameTapButton>();
			button.transform.SetParent(input.transform);
			button.transform.position = new Vector3(0, y, 0);
			return button;
		}
		SetField(input, "upButtons", new[] { Button("up", 2) });
		SetField(input, "downButtons", new[] { Button("down", -2) });
		SetField(game, "tapEffects", new[] { "top", "bottom" }.Select(n => { var e = Placeholder.Prefab(n, typeof(RungameMarkerTapEffect)).GetComponent<RungameMarkerTapEffect>(); e.transform.SetParent(prefab.transform); return e; }).ToArray());
		// The horse's renderer has its material.
		var group = prefab.GetComponentInChildren<RunGameCharacterGroupController>(true);
		group.GetComponentInChildren<MeshRenderer>(true).sharedMaterial = new Material(Shader.Find("Spine/Skeleton"));
		Game = UnityEngine.Object.Instantiate(prefab).GetComponent<RunGame>();
		var buttons = Game.GetComponentsInChildren<RungameTapButton>(true);
		(upButton, downButton) = (buttons.First(b => b.name == "up"), buttons.First(b => b.name == "down"));
	}

	/// <summary>A tap on the up or down button in the first frame due at the time `at` or later (as RhythmStage.Tap).</summary>
	public void Tap(bool up, int at) { taps.Add((up, at)); }

	public int Now => (int)typeof(RunGame).GetField("now", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);

	/// <summary>Runs frames until RungameInterface holds the result and the screen is covered; false if maxFrames ran out first.</summary>
	public bool RunToResult(int maxFrames = 3000)
	{
		const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
		var cover = (OtoScreenCover)typeof(RunGame).GetField("screenCover", flags).GetValue(Game);
		var count = Game.GetComponentInChildren<CountDownController>(true);
		var counts = new int[4];
		int countdown = 0;
		return PlayerLoop.RunUntil(() =>
		{
			// The screen cover's clips call DidFadeIn / DidFadeOut at their end, the countdown's clip its events
			// (the counts 3, 2, 1, START, then the end), one a frame: animation events.
			if (!cover.GetComponent<Animation>().isPlaying)
			{
				if (cover.State == OtoScreenCover.STATE.FADING_IN) cover.DidFadeIn();
				else if (cover.State == OtoScreenCover.STATE.FADING_OUT) cover.DidFadeOut();
			}
			if (count.gameObject.activeSelf && countdown < 5)
			{
				if (countdown++ < 4) count.AnimationCheckCountStatus(); else count.AnimationCallback();
			}
			var c = (RungameContext)typeof(RunGame).GetField("_context", flags).GetValue(Game);
			if (c != null)
			{
				var now = new int[] { c.greatCount, c.goodCount, c.badCount, c.missCount };
				int changed = Enumerable.Range(0, 4).FirstOrDefault(i => now[i] != counts[i], -1);
				if (changed >= 0) Judged.Add((Now, new[] { OtoJudge.QUALITY.GREAT, OtoJudge.QUALITY.GOOD, OtoJudge.QUALITY.BAD, OtoJudge.QUALITY.MISS }[changed], c.comboCount, c.Score));
				counts = now;
			}
			int tap = taps.FindIndex(t => Now + 800 >= t.at);
			if (c != null && tap >= 0)
			{
				// Where RungameTapButton's hit test puts the button: its centre mirrored through the origin (the
				// game's canvas is turned half round).
				var button = taps[tap].up ? upButton : downButton;
				Input.SetTouches(new Touch { position = Camera.main.WorldToScreenPoint(-button.transform.position), phase = TouchPhase.Began });
				taps.RemoveAt(tap);
			}
			else
			{
				Input.SetTouches();
			}
			return RungameInterface.Instance.ResultData != null && cover.Covered;
		}, maxFrames);
	}
}
