using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A rhythm game run as the host gives it: a chart written as a standard MIDI file, the stage settings (the stage
/// conf asset), the launch, the OtoGame scene's objects, then frames with what the engine's assets do (the Animator
/// controller's transitions, the screen cover's animation events) and a finger on the lanes' target markers.
/// </summary>
sealed class RhythmStage
{
	public const int Lanes = 6;
	const string Bgm = "bgm_test";
	/// <summary>Samples of the game's clock a chart tick lasts (120 BPM, 480 ticks a beat, 48 kHz).</summary>
	public const int SamplesPerTick = 50;

	public readonly OtoGameRunner Runner;
	/// <summary>Each judgement that the stage counted: the game's time of its frame, the grade, then the combo and score.</summary>
	public readonly List<(int time, OtoJudge.QUALITY grade, int combo, int score)> Judged = new List<(int, OtoJudge.QUALITY, int, int)>();
	/// <summary>The game's time of the frame each tap was in, in the order of the taps.</summary>
	public readonly List<int> Tapped = new List<int>();
	/// <summary>The game's time of the frame each note's marker was first shown in (by the note's time).</summary>
	public readonly Dictionary<int, int> Shown = new Dictionary<int, int>();
	/// <summary>The judgement windows of the stage's marker manager (samples around a note's time).</summary>
	public OtoTimeSpan TargetInner, TargetOuter, NormalInner, NormalOuter;
	readonly List<(int lane, int at)> taps = new List<(int, int)>();

	/// <summary>
	/// Launches a chart of taps (tick, note number) ending at endTick, at the marker speed 2.5 (the speed option 2.0),
	/// and builds the scene the launcher loads.
	/// </summary>
	public RhythmStage(int endTick, params (int tick, int note)[] notes)
	{
		PlayerLoop.Reset();
		var conf = StageConf(Chart(endTick, notes), 2.5f);
		CriAtomSource.CueLengths[Bgm + "/" + Bgm] = endTick * SamplesPerTick / 48000f;
		OtoGameLauncher.ResetOtoGameLauncher();
		OtoGameLauncher.Instance.OtoGameSceneName = "OtoGame";
		OtoGameLauncher.Instance.ConclusionSceneName = "Main";
		// What MusicInterface.SetLiveStageInfo leaves for a live (it reads the master data's music table): the
		// result page and its (no) parameters.
		var playData = typeof(MusicInterface).GetField("livePlayData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MusicInterface.Instance);
		playData.GetType().GetMethod("SetResultPageName").Invoke(playData, new object[] { "LIVE_RESULT", "LIVE_MUSIC_SELECT", new object[0] });
		if (OtoGameLauncher.Instance.LaunchOtoGame(conf) != OtoGameLauncher.ERROR.NONE) throw new InvalidOperationException("launch");
		Runner = Scene(conf);
	}

	/// <summary>A one-track SMF at 120 BPM, 480 ticks a beat, each note 60 ticks long.</summary>
	static byte[] Chart(int endTick, (int tick, int note)[] notes)
	{
		var ev = notes.SelectMany(n => new[] { (tick: n.tick, bytes: new byte[] { 0x90, (byte)n.note, 0x64 }), (tick: n.tick + 60, bytes: new byte[] { 0x80, (byte)n.note, 0x00 }) })
			.OrderBy(e => e.tick).Append((tick: endTick, bytes: new byte[] { 0xFF, 0x2F, 0x00 }));
		var track = new List<byte> { 0x00, 0xFF, 0x51, 0x03, 0x07, 0xA1, 0x20 };
		int at = 0;
		foreach (var e in ev)
		{
			var vlq = new List<byte> { (byte)((e.tick - at) & 0x7F) };
			for (int delta = (e.tick - at) >> 7; delta > 0; delta >>= 7) vlq.Insert(0, (byte)(0x80 | (delta & 0x7F)));
			at = e.tick;
			track.AddRange(vlq);
			track.AddRange(e.bytes);
		}
		var bytes = new List<byte> { (byte)'M', (byte)'T', (byte)'h', (byte)'d', 0, 0, 0, 6, 0, 0, 0, 1, 0x01, 0xE0, (byte)'M', (byte)'T', (byte)'r', (byte)'k', 0, 0, (byte)(track.Count >> 8), (byte)track.Count };
		bytes.AddRange(track);
		return bytes.ToArray();
	}

	/// <summary>
	/// The stage conf as the game prepares it (MusicInterface.GetStageConf, MusicInterfaceStartGame): six lanes laid
	/// out by OtoStageConf.MakeTimeLine with their shapes expanded, the marker speed, the chart, a deck of six, rank
	/// borders, and the prefabs that the conf asset names (blank placeholders with the component the code takes).
	/// </summary>
	static OtoStageConf StageConf(byte[] smf, float markerSpeed)
	{
		string error = string.Empty;
		var conf = ScriptableObject.CreateInstance<OtoStageConf>();
		conf.StageType = OtoStageConf.STAGE_TYPE.LIVE;
		conf.GameParams = ScriptableObject.CreateInstance<OtoGameParameters>();
		conf.criBgmSheetName = Bgm;
		(conf.needScoreB, conf.needScoreA, conf.needScoreS, conf.needScoreSS, conf.needScoreSSS) = (100, 200, 300, 400, 500);
		conf.LoadTimeLine = Enumerable.Range(0, Lanes).Select(_ => ScriptableObject.CreateInstance<GarnotiaTimelineConf>()).ToArray();
		conf.TimeLineSub = OtoStageConf.MakeTimeLine(conf.LoadTimeLine);
		conf.SetMarkerSpeed(markerSpeed);
		foreach (var line in conf.TimeLineSub) line.ExpandedShape = OtoJsonContainer.ExtractTimelineShape(line.Shape);
		conf.ExpandedMusicalScore = OtoMidiConverter.SmfToEventTracks(smf, ref error)[0].Sequence;
		for (int i = 0; i < Lanes; i++)
		{
			var chara = ScriptableObject.CreateInstance<OtoChar>();
			chara.SetSouls(1000, 1000, 1000);
			conf.CharPlayer.Add(chara);
		}
		conf.charactorAnimators = new SDCharaView[0];
		conf.NormalMarker = Placeholder.Prefab("NormalMarker", typeof(OtoPinpointNoteMarker));
		conf.LongMarker = Placeholder.Prefab("LongMarker", typeof(OtoLongMarker));
		conf.jumpMarker = Placeholder.Prefab("JumpMarker", typeof(OtoJumpingMarker));
		conf.TimingMarker = Placeholder.Prefab("TimingMarker", null);
		conf.TimingLineMarker = Placeholder.Prefab("TimingLineMarker", null);
		conf.RewardBannerLv1Miss = Placeholder.Prefab("BannerMiss", typeof(OtoBannerDeleater));
		conf.RewardBannerLv2Bad = Placeholder.Prefab("BannerBad", typeof(OtoBannerDeleater));
		conf.RewardBannerLv3Good = Placeholder.Prefab("BannerGood", typeof(OtoBannerDeleater));
		conf.RewardBannerLv4Great = Placeholder.Prefab("BannerGreat", typeof(OtoBannerDeleater));
		return conf;
	}

	/// <summary>
	/// The OtoGame scene's objects, as its scene file holds them: the camera, SBR_Main, the stage (its UI, stage set
	/// and parts as blank children) with a lane anchor, a character root and a target marker (radii 100 and 60) at
	/// each lane's place, and the runner with the screen cover the conf names; AppCriAtom and TutorialManager stay
	/// from the Main scene. The runner's Animator starts in the controller's default state, Initial.
	/// </summary>
	static OtoGameRunner Scene(OtoStageConf conf)
	{
		Cache.kvsOption.isSDEdgeLineOn = true; // the option as the player saved it
		new GameObject("AppCriAtom").AddComponent<AppCriAtom>();
		new GameObject("TutorialManager").AddComponent<TutorialManager>();
		var camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>().orthographic = true;
		camera.transform.position = new Vector3(0, 0, -10);
		new GameObject("SBR_Main").AddComponent<SBR_Main>();

		var stage = UnityEngine.Object.Instantiate(Placeholder.Prefab("OtoStage", typeof(OtoStage))).GetComponent<OtoStage>();
		stage.StageSet.TimelineSub = new Transform[Lanes];
		stage.TargetMarkerSub = new OtoTargetMarker[Lanes];
		stage.charaController.charaRootTrans = new Transform[Lanes];
		for (int i = 0; i < Lanes; i++)
		{
			var anchor = new GameObject("Line" + i).transform;
			anchor.SetParent(stage.StageSet.TimelineRoot, false);
			anchor.localPosition = conf.TimeLineSub[i].postionInfo / 100f;
			stage.StageSet.TimelineSub[i] = anchor;
			var target = new GameObject("TargetMarker" + i).AddComponent<OtoTargetMarker>();
			(target.OuterRadius, target.InnerRadius) = (100, 60);
			target.transform.SetParent(anchor, false);
			stage.TargetMarkerSub[i] = target;
			stage.charaController.charaRootTrans[i] = new GameObject("CharaRoot" + i).transform;
			stage.charaController.charaRootTrans[i].SetParent(stage.charaController.transform, false);
		}
		stage.TargetMarker = stage.TargetMarkerSub[0];
		// The result displays' prefabs carry their components (a blank placeholder knows a component only by its name).
		foreach (var (path, component) in new[] { ("dispResultGrade", typeof(OtoDispResultGrade)), ("dispResultChain", typeof(OtoDispResultChain)) })
		{
			var display = (GameObject)Resources.Load("OtoItems/Objects/" + path);
			if (display.GetComponent(component) == null) display.AddComponent(component);
		}

		var go = new GameObject("OtoGameRunner");
		go.SetActive(false);
		var runner = go.AddComponent<OtoGameRunner>();
		runner._screenCover = UnityEngine.Object.Instantiate(conf.ScreenCover);
		go.SetActive(true);
		go.GetComponent<Animator>().Play("Base.Initial");
		return runner;
	}

	/// <summary>The game's time (samples of the BGM clock, 0 at the song's start) that the last frame ran at.</summary>
	public int Now => Runner.Clock == null ? int.MinValue : (int)Runner.Clock.ElapsedSamples;

	/// <summary>
	/// A tap on a lane (a finger down on its target marker for one frame) in the first frame due at the time `at` or
	/// later (the last frame's time + 800 samples, 1/60 s; the clock's adjustment moves a frame up to 80 either way).
	/// </summary>
	public void Tap(int lane, int at) { taps.Add((lane, at)); }

	/// <summary>Runs frames until the launcher holds the stage result; false if maxFrames ran out first.</summary>
	public bool PlayToResult(int maxFrames = 3000)
	{
		bool started = false, tapping = false;
		var counts = new int[4];
		return PlayerLoop.RunUntil(() =>
		{
			Host();
			var c = Runner.Game?.Context;
			// The game runs from the frame after the one that started it (Run fast-forwards the first markers).
			bool running = c != null && started;
			started = c != null;
			if (running)
			{
				if (Judged.Count == 0 && Tapped.Count == 0) ReadWindows();
				if (tapping) Tapped.Add(Now);
				var now = new[] { c.NumJustPerfectPerformance + c.NumPerfectPerformance + c.NumGreatPerformance, (int)c.NumGoodPerformance, (int)c.NumBadPerformance, (int)c.NumMissed };
				int changed = Enumerable.Range(0, 4).FirstOrDefault(i => now[i] != counts[i], -1);
				if (changed >= 0) Judged.Add((Now, new[] { OtoJudge.QUALITY.GREAT, OtoJudge.QUALITY.GOOD, OtoJudge.QUALITY.BAD, OtoJudge.QUALITY.MISS }[changed], c.ComboCount, c.Score));
				counts = now;
				foreach (var m in UnityEngine.Object.FindObjectsOfType<OtoPinpointNoteMarker>())
				{
					if (m.Note != null && !Shown.ContainsKey(m.Note.Spans.From)) Shown[m.Note.Spans.From] = Now;
				}
			}
			int tap = running ? taps.FindIndex(t => Now + 800 >= t.at) : -1;
			tapping = tap >= 0;
			if (tapping)
			{
				var target = OtoStage.Instance.TargetMarkerSub[taps[tap].lane].transform.position;
				Input.SetTouches(new Touch { position = Camera.main.WorldToScreenPoint(target), phase = TouchPhase.Began });
				taps.RemoveAt(tap);
			}
			else
			{
				Input.SetTouches();
			}
			return OtoGameLauncher.Instance.StageResult != null;
		}, maxFrames);
	}

	void ReadWindows()
	{
		const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
		var markers = typeof(OtoGame).GetField("_markerManager", flags).GetValue(Runner.Game);
		OtoTimeSpan Window(string name) => (OtoTimeSpan)typeof(OtoMarkerManager).GetField(name, flags).GetValue(markers);
		(TargetInner, TargetOuter, NormalInner, NormalOuter) = (Window("_targetInner"), Window("_targetOuter"), Window("_normalInner"), Window("_normalOuter"));
	}

	/// <summary>
	/// What the engine's assets do for the runner in a frame: the screen cover's clips call DidFadeIn / DidFadeOut at
	/// their end (animation events), and the runner's Animator controller takes its transitions: Initial to Fading In
	/// once Initialized, Fading In to Playing when the fade is over (the screen uncovered), Playing to Fading Out once
	/// GameFinished, Fading Out to Fin when the screen is covered. The stand-in Animator changes state only through
	/// Play, so the host plays the state the controller goes to.
	/// </summary>
	void Host()
	{
		var cover = Runner._screenCover;
		if (!cover.GetComponent<Animation>().isPlaying)
		{
			if (cover.State == OtoScreenCover.STATE.FADING_IN) cover.DidFadeIn();
			else if (cover.State == OtoScreenCover.STATE.FADING_OUT) cover.DidFadeOut();
		}
		var animator = Runner.GetComponent<Animator>();
		int state = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
		if (state == Runner.StateInitial && animator.GetBool("Initialized")) animator.Play("Base.Fading In");
		else if (state == Runner.StateFadingIn && cover.Uncovered) animator.Play("Base.Playing");
		else if (state == Runner.StatePlaying && animator.GetBool("GameFinished")) animator.Play("Base.Fading Out");
		else if (state == Runner.StateFadingOut && cover.Covered) animator.Play("Base.Fin");
	}
}
