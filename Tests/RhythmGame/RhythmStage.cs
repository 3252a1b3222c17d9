using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A rhythm game played in the running program through the host's OtoGame scene, with a finger on the lanes' target
/// markers; frames run as the host runs them (the host's clip events come in PlayerLoop.AnimationEvents).
/// The live that the game itself goes on to after live/start (the unit select's MusicInterface.ExecMusicGame(false),
/// the served chart), or, from HOME_TOP, the start's live (m_live 1001) with the user's main unit and a chart of the
/// test's own in place of the served one: then the test runs ExecMusicGame's steps itself as the game runs them (the
/// stage conf asset as MusicInterfaceUtil.PrepareMusicGame loads it and MusicInterface.GetStageConf prepares it, the
/// test's chart where MusicInterfaceGetMusic puts the served one, the stage (MusicInterfaceGetStage: m_live's rank
/// borders), the deck (MusicInterfaceGetDeck) and the event (MusicInterfaceGetEvent), then MusicInterfaceStartGame
/// and the launcher, which loads OtoGame).
/// </summary>
sealed class RhythmStage
{
	public const int LiveId = 1001;
	/// <summary>Samples of the game's clock a chart tick lasts (120 BPM, 480 ticks a beat, 48 kHz).</summary>
	public const int SamplesPerTick = 50;

	/// <summary>Each judgement that the stage counted: the game's time of its frame, the grade, then the combo and score.</summary>
	public readonly List<(int time, OtoJudge.QUALITY grade, int combo, int score)> Judged = new List<(int, OtoJudge.QUALITY, int, int)>();
	/// <summary>The game's time of the frame each tap was in, in the order of the taps.</summary>
	public readonly List<int> Tapped = new List<int>();
	/// <summary>The game's time of the frame each note's marker was first shown in (by the note's time).</summary>
	public readonly Dictionary<int, int> Shown = new Dictionary<int, int>();
	/// <summary>The judgement windows of the stage's marker manager (samples around a note's time).</summary>
	public OtoTimeSpan TargetInner, TargetOuter, NormalInner, NormalOuter;
	/// <summary>The game's time from which the pause button is tapped, then the pause menu's give-up, its confirmation's return and the menu's resume; and the game's time the pause held.</summary>
	public int PauseAt = int.MaxValue, Paused;
	/// <summary>The cue sheet and volume the CRI source of the game's song was playing at when the pause was tapped, and its volume once the game ran again.</summary>
	public (string sheet, float volume) Music;
	public float Resumed;
	/// <summary>What the player does in the pause menu first shown, before its give-up.</summary>
	public Action<OtoPauseMenu> InPause;
	readonly List<(int lane, int at)> taps = new List<(int, int)>();
	readonly int exceptionsBefore = PlayerLoop.Exceptions.Count;

	/// <summary>The exceptions the game threw since the live was set (the start logs some and goes on, see the README).</summary>
	public IEnumerable<Exception> Exceptions => PlayerLoop.Exceptions.Skip(exceptionsBefore);

	/// <summary>The live that the game goes on to itself after live/start, with its served chart.</summary>
	public RhythmStage() { }

	/// <summary>The start's live with a chart of taps (tick, note number) ending at endTick in place of its own.</summary>
	public RhythmStage(int endTick, params (int tick, int note)[] notes)
	{
		OtoGameLauncher.ResetOtoGameLauncher();
		Cache.kvsOption.markerSpeed = 2.0f;   // the speed option as the player set it: marker speed 2.5
		MstLiveData live = Cache.mst.live[LiveId];
		UserUnitData unit = Cache.user.param.mainUnit;
		// What the unit select does with live/start's answer (its token, no drops, no bonus).
		MusicInterface.Instance.SetLiveStageInfo(string.Empty, null, live, null, unit, new List<LiveDropApiData>(), null);

		ApartmentManager.DestroyManager();
		OtoStageConf asset = null;
		AppMgrs.scene.StartCoroutine(MusicInterfaceUtil.PrepareMusicGame(OtoStageConf.STAGE_TYPE.LIVE, c => asset = c));
		PlayerLoop.RunUntil(() => asset != null, 10);
		// MusicInterface.GetStageConf: a copy of the asset, its six lanes laid out, the marker speed of the option, no drops.
		var conf = MusicInterfaceUtil.InstantiateStageConf(asset);
		conf.TimeLineSub = OtoStageConf.MakeTimeLine(asset.LoadTimeLine);
		conf.SetMarkerSpeed(0.5f + Cache.kvsOption.markerSpeed);
		conf.maxItemCount = 0;
		conf.criSeSheetName = live.seResource;
		string error = string.Empty;
		conf.criBgmSheetName = live.music.audioFileName;
		conf.ExpandedMusicalScore = OtoMidiConverter.SmfToEventTracks(Chart(endTick, notes), ref error)[0].Sequence;
		OtoStageConf ready = null;
		new MusicInterfaceGetStage().GetStageData(
			stage => new MusicInterfaceGetDeck().GetDeckData(
				deck => new MusicInterfaceGetEvent().GetEventData(c => ready = c, deck, null), stage, unit, null, live),
			conf, unit, live, null);
		if (!PlayerLoop.RunUntil(() => ready != null, 600)) throw new InvalidOperationException("the stage or the deck did not load");
		ready.StageType = OtoStageConf.STAGE_TYPE.LIVE;
		new MusicInterfaceStartGame().StartMusicGame(ready);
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

	static OtoGameRunner Runner => OtoGameRunner.Instance;

	/// <summary>The game's time (samples of the BGM clock, 0 at the song's start) that the last frame ran at.</summary>
	public int Now => Runner?.Clock == null ? int.MinValue : (int)Runner.Clock.ElapsedSamples;

	/// <summary>
	/// A tap on a lane (a finger down on its target marker for one frame) in the first frame due at the time `at` or
	/// later (the last frame's time + 800 samples, 1/60 s; the clock's adjustment moves a frame up to 80 either way).
	/// </summary>
	public void Tap(int lane, int at) { taps.Add((lane, at)); }

	/// <summary>Runs the host's frames until the launcher holds the stage result; false if maxFrames ran out first.</summary>
	public bool PlayToResult(int maxFrames = 3000)
	{
		bool started = false, tapping = false;
		var counts = new int[4];
		for (int frame = 0; frame < maxFrames; frame++)
		{
			if (OtoGameLauncher.Instance.StageResult != null) return true;
			var c = Runner?.Game?.Context;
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
			var music = UnityEngine.Object.FindObjectOfType<OtoCriAudoSource>()?.GetComponentInChildren<CriAtomSource>();
			if (running && Paused > 0 && Now > Paused && Resumed == 0) Resumed = music.volume;
			if (running && Now >= PauseAt)
			{
				PauseAt = int.MaxValue;
				Music = (music.cueSheet, music.volume);
				Player.Host.Tap(UnityEngine.Object.FindObjectOfType<OtoPauseButton>());
				if (!PlayerLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<OtoPauseMenu>() != null, 600)) throw new InvalidOperationException("the pause menu did not open");
				Paused = Now;
				// Its give-up asks first, whose return leads back to the menu, whose resume goes on; each tapped by its label.
				var menu = UnityEngine.Object.FindObjectOfType<OtoPauseMenu>();
				foreach (var (label, next) in new[] { ("リタイア", "ライブに戻る"), ("ライブに戻る", "再開"), ("再開", null) })
				{
					var tapped = menu;
					PlayerLoop.RunFrames(30);
					if (label == "リタイア") InPause?.Invoke(tapped);
					RunningGame.TapLater(RunningGame.Buttons(tapped)[label]);
					if (next != null && !PlayerLoop.RunUntil(() => (menu = UnityEngine.Object.FindObjectsOfType<OtoPauseMenu>().FirstOrDefault(m => m != tapped && RunningGame.Buttons(m).ContainsKey(next))) != null, 600)) throw new InvalidOperationException("no " + next + " after " + label);
				}
			}
			int tap = running ? taps.FindIndex(t => Now + 800 >= t.at) : -1;
			tapping = tap >= 0;
			if (tapping)
			{
				var target = Camera.main.WorldToScreenPoint(OtoStage.Instance.TargetMarkerSub[taps[tap].lane].transform.position);
				// A finger touches the screen only.
				if (!new Rect(0, 0, Screen.width, Screen.height).Contains(target)) throw new InvalidOperationException("lane " + taps[tap].lane + " is off the screen");
				Input.SetTouches(new Touch { position = target, phase = TouchPhase.Began });
				taps.RemoveAt(tap);
			}
			else
			{
				Input.SetTouches();
			}
			PlayerLoop.RunFrame();
		}
		return OtoGameLauncher.Instance.StageResult != null;
	}

	void ReadWindows()
	{
		const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
		var markers = typeof(OtoGame).GetField("_markerManager", flags).GetValue(Runner.Game);
		OtoTimeSpan Window(string name) => (OtoTimeSpan)typeof(OtoMarkerManager).GetField(name, flags).GetValue(markers);
		(TargetInner, TargetOuter, NormalInner, NormalOuter) = (Window("_targetInner"), Window("_targetOuter"), Window("_normalInner"), Window("_normalOuter"));
	}
}
