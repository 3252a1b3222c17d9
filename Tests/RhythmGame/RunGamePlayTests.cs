using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Job (c): the run game plays a chart in its scene, taps on its up and down buttons are judged, and it ends with
/// its result in RungameInterface.
/// </summary>
[Collection("PlayerLoop")]
public class RunGamePlayTests
{
	[Fact]
	public void ChartRunsToTheRunGameResult()
	{
		RunningGame.Run((server, lines) =>
		{
			// The park's song (m_live 9001, its chart music002_normal): taps on beats 10 to 13, chart line 0 on lane 2 (the up
			// button), line 2 on lane 3 (down).
			var play = new RunStage();
			play.Tap(true, 240000);
			play.Tap(false, 264000);
			play.Tap(true, 288000 + 27000);
			Assert.True(play.RunToResult());
			Assert.Empty(play.Exceptions);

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
			// A bonus ratio below one is saved as it is, not cut to 0.
			result.specificValue = 0.5f;
			RungameBreakData.instance.stageResultInfo = result;
			Assert.Equal((int)result.Score, (int)RungameBreakData.instance.stageResultInfo.Score);
		});
	}
}

/// <summary>
/// A run game played in the running program (RunningGame, at HOME_TOP) as the unit select starts it once live/start has
/// answered: the park's song (m_live 9001) with the new user's park unit set on RungameInterface (a token, the park's
/// spot, a fever bonus of 100 %), then RungameInterface.ExecRungame, which loads the stage and object conf assets, the
/// chart the server serves and the centre characters' SD prefabs, and the host's RunGameLauncher scene; frames run as
/// the host runs them (the screen cover's and the countdown's clip events come in PlayerLoop.AnimationEvents), with a
/// finger on the up or down button.
/// </summary>
sealed class RunStage
{
	public readonly List<(int time, OtoJudge.QUALITY grade, int combo, int score)> Judged = new List<(int, OtoJudge.QUALITY, int, int)>();
	readonly List<(bool up, int at)> taps = new List<(bool, int)>();
	readonly int exceptionsBefore = PlayerLoop.Exceptions.Count;

	/// <summary>The exceptions the game threw since the play was set (the start logs some and goes on, see the README).</summary>
	public IEnumerable<System.Exception> Exceptions => PlayerLoop.Exceptions.Skip(exceptionsBefore);

	public RunStage()
	{
		RungameInterface.ResetRungameInstance();
		MstLiveData live = Cache.mst.live[9001];
		RungameInterface.Instance.AtractionId = 1;
		RungameInterface.Instance.SetRungameInfo(live, Cache.user.unit[AppDefine.UNIT_ID_MELTANIALAND_BASE + 1], "token", 1001, 100);
		RungameInterface.Instance.ExecRungame(1);
	}

	/// <summary>A tap on the up or down button in the first frame due at the time `at` or later (as RhythmStage.Tap).</summary>
	public void Tap(bool up, int at) { taps.Add((up, at)); }

	static int Now => (int)typeof(RunGame).GetField("now", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(RunGame.instance);

	/// <summary>Runs frames until RungameInterface holds the result and the screen is covered; false if maxFrames ran out first.</summary>
	public bool RunToResult(int maxFrames = 3000)
	{
		const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
		var counts = new int[4];
		return PlayerLoop.RunUntil(() =>
		{
			var game = RunGame.instance;
			var c = game == null ? null : (RungameContext)typeof(RunGame).GetField("_context", flags).GetValue(game);
			if (c == null) return false;
			var now = new int[] { c.greatCount, c.goodCount, c.badCount, c.missCount };
			int changed = Enumerable.Range(0, 4).FirstOrDefault(i => now[i] != counts[i], -1);
			if (changed >= 0) Judged.Add((Now, new[] { OtoJudge.QUALITY.GREAT, OtoJudge.QUALITY.GOOD, OtoJudge.QUALITY.BAD, OtoJudge.QUALITY.MISS }[changed], c.comboCount, c.Score));
			counts = now;
			int tap = taps.FindIndex(t => Now + 800 >= t.at);
			if (tap >= 0)
			{
				// Where RungameTapButton's hit test puts the button: its centre mirrored through the origin (the
				// game's canvas is turned half round).
				var button = game.GetComponentsInChildren<RungameTapButton>(true).First(b => b.name == (taps[tap].up ? "up" : "down"));
				Input.SetTouches(new Touch { position = Camera.main.WorldToScreenPoint(-button.transform.position), phase = TouchPhase.Began });
				taps.RemoveAt(tap);
			}
			else
			{
				Input.SetTouches();
			}
			var cover = (OtoScreenCover)typeof(RunGame).GetField("screenCover", flags).GetValue(game);
			return RungameInterface.Instance.ResultData != null && cover.Covered;
		}, maxFrames);
	}
}
