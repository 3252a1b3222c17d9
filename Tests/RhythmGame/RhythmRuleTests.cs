using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Q = OtoJudge.QUALITY;

/// <summary>
/// The rules the rhythm game's judgement rests on, played from the program's start through the host's OtoGame scene
/// as in job (b), with charts of the tests' own in place of the live's.
/// </summary>
[Collection("PlayerLoop")]
public class RhythmRuleTests
{
	/// <summary>Taps 3 beats (72000 samples) apart from beat 6 on, left (note 60, lane 2) and right (note 84, lane 3) in turn.</summary>
	static RhythmStage Stage(int count, out (int time, int lane)[] notes)
	{
		notes = Enumerable.Range(0, count).Select(i => (144000 + i * 72000, i % 2 == 0 ? 2 : 3)).ToArray();
		return new RhythmStage(2880 + count * 1440, notes.Select(n => (n.time / RhythmStage.SamplesPerTick, n.lane == 2 ? 60 : 84)).ToArray());
	}

	/// <summary>
	/// A press is judged by its delay d from the note against the marker manager's windows: GREAT while the target's
	/// inner window covers the note marker's inner window moved by d, GOOD while the outer one does, else BAD; a
	/// MISS once the target's outer window ends before the note marker's outer window starts, with Judge3's
	/// hitDelayLimit of 4800 samples; nothing yet while the target's outer window starts after the note marker's
	/// outer one ends, with that limit. A tap in the last frame inside each edge and the first frame outside it.
	/// </summary>
	[Fact]
	public void TapsJustInsideAndOutsideEachWindowGetTheGradesOfTheWindows()
	{
		RunningGame.Run((server, lines) =>
		{
			// The edges of the windows with the stage's target markers (radii 100, 60), the note markers (50, 20) and
			// marker speed 2.5 (checked against the marker manager's windows below).
			var edges = new (int edge, bool late, Q inside, Q outside)[]
			{
				(2478, true, Q.GREAT, Q.GOOD),
				(-2478, false, Q.GREAT, Q.GOOD),
				(5333, true, Q.GOOD, Q.BAD),
				(-5333, false, Q.GOOD, Q.BAD),
				(6852, true, Q.BAD, Q.MISS),
				(-16452, false, Q.BAD, Q.OUT_OF_RANGE),
			};
			var play = Stage(12, out var notes);
			for (int i = 0; i < edges.Length; i++)
			{
				var (edge, late, _, _) = edges[i];
				// Frames run 720 to 880 samples apart: a tap asked for at `at` is judged in the frame at at-80 .. at+960.
				play.Tap(notes[2 * i].lane, notes[2 * i].time + edge + (late ? -960 : 80));
				play.Tap(notes[2 * i + 1].lane, notes[2 * i + 1].time + edge + (late ? 81 : -961));
			}
			Assert.True(play.PlayToResult(4000));
			Assert.Empty(play.Exceptions);
			var (ti, to, ni, no) = (play.TargetInner, play.TargetOuter, play.NormalInner, play.NormalOuter);
			Assert.Equal(edges.Select(e => e.edge), new[] { ti.To - ni.To, ti.From - ni.From, to.To - ni.To, to.From - ni.From, to.To - no.From - 4800, to.From - no.To - 4800 });

			for (int i = 0; i < edges.Length; i++)
			{
				var (edge, late, inside, outside) = edges[i];
				int dIn = play.Tapped[2 * i] - notes[2 * i].time, dOut = play.Tapped[2 * i + 1] - notes[2 * i + 1].time;
				Assert.True(late ? dIn <= edge && dOut > edge : dIn >= edge && dOut < edge, $"edge {edge}: taps at {dIn}, {dOut}");
				Assert.Equal(inside, Grade(play, play.Tapped[2 * i]));
				Assert.Equal(outside, Grade(play, play.Tapped[2 * i + 1]));
			}
			// The note pressed too early stays and is missed once it has passed.
			Assert.Contains(play.Judged, j => j.grade == Q.MISS && j.time > notes[11].time);
		});
	}

	[Fact]
	public void AMissedNoteBreaksTheCombo()
	{
		RunningGame.Run((server, lines) =>
		{
			var play = Stage(4, out var notes);
			play.Tap(notes[0].lane, notes[0].time - 400);
			play.Tap(notes[1].lane, notes[1].time - 400);
			play.Tap(notes[3].lane, notes[3].time - 400);
			Assert.True(play.PlayToResult());
			Assert.Empty(play.Exceptions);

			Assert.Equal(new[] { (Q.GREAT, 1), (Q.GREAT, 2), (Q.MISS, 0), (Q.GREAT, 1) }, play.Judged.Select(j => (j.grade, j.combo)));
			// The third note is missed when it has passed unpressed, before the fourth is due.
			Assert.InRange(play.Judged[2].time, notes[2].time, notes[3].time);
			OtoStageResult result = OtoGameLauncher.Instance.StageResult;
			Assert.Equal((3, 1, 2), (result.NumGreatPerformance, result.NumMissed, result.NumMaxCombo));
			Assert.False(result.IsFullCombo);

			// A chart that the server does not hold: the caller's failure callback is called.
			server.BlankResources = false;
			MstLiveMusicData music = Cache.mst.live[RhythmStage.LiveId].music;
			var conf = ScriptableObject.CreateInstance<OtoStageConf>();
			conf.criBgmSheetName = music.audioFileName;
			bool failed = false;
			new MusicInterfaceGetMusic().GetMusicData(c => { }, conf, new MstLiveData(1, 1, 1, 0, 0, 0, 0, 0, 0, 0), music, () => failed = true);
			Assert.True(PlayerLoop.RunUntil(() => failed, 600));
		});
	}

	/// <summary>A pooled effect with a particle system only stays shown while its particle plays, then goes back to its pool.</summary>
	[Fact]
	public void ParticleOnlyEffectEndsWhenItsParticleDies()
	{
		PlayerLoop.Reset();
		var effect = new GameObject("effect").AddComponent<OtoLeveledParticleDeleater>();
		effect.myParticle = effect.gameObject.AddComponent<ParticleSystem>();
		int returned = 0;
		effect.Init((OtoComponentPool<OtoLeveledParticleDeleater>)null, (pool, e) => returned++, 1, false);
		PlayerLoop.RunFrame();
		Assert.True(effect.myParticle.isPlaying && effect.gameObject.activeSelf && returned == 0, "ended while its particle plays");
		PlayerLoop.RunFrame();
		Assert.Equal((false, 1), (effect.gameObject.activeSelf, returned));
	}

	/// <summary>The grade judged in the frame at that time, OUT_OF_RANGE when the frame judged nothing.</summary>
	static Q Grade(RhythmStage play, int time)
	{
		var judged = play.Judged.Where(j => j.time == time).ToList();
		return judged.Count == 0 ? Q.OUT_OF_RANGE : judged.Single().grade;
	}
}
