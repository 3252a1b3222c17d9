using System.Linq;
using Xunit;

/// <summary>
/// Job (b): from the program's start, the start's live is played as the game plays it after live/start: the chart
/// that the server serves (music001_normal) is loaded, the host's OtoGame scene runs it, markers come in on time,
/// taps on the lanes' target markers are judged, combo and score count up, and the launcher gets the result.
/// </summary>
[Collection("PlayerLoop")]
public class RhythmPlayTests
{
	[Fact]
	public void ServedChartPlaysFromLauncherToStageResult()
	{
		RunningGame.Run((server, lines) =>
		{
			// The served chart: taps on beats 6, 7 and 8 (samples 144000, 168000, 192000), chart line 0 on lane 2,
			// line 2 on lane 3. The first two are tapped on time, the third 3000 samples late.
			var play = new RhythmStage(4800);
			play.Tap(2, 144000 - 400);
			play.Tap(3, 168000 - 400);
			play.Tap(2, 192000 + 3000);
			Assert.True(play.PlayToResult());
			Assert.Empty(play.Exceptions);

			// A marker is shown from its note's time less the lane's 4 beats (96000 samples at marker speed 2.5) on.
			foreach (int note in new[] { 144000, 168000, 192000 })
			{
				Assert.InRange(play.Shown[note] - (note - 96000), 0, 880);
			}
			Assert.Equal(new[] { (OtoJudge.QUALITY.GREAT, 1), (OtoJudge.QUALITY.GREAT, 2), (OtoJudge.QUALITY.GOOD, 3) }, play.Judged.Select(j => (j.grade, j.combo)));
			Assert.Equal(play.Tapped, play.Judged.Select(j => j.time));
			int[] scores = play.Judged.Select(j => j.score).ToArray();
			Assert.True(0 < scores[0] && scores[0] < scores[1] && scores[1] < scores[2]);

			OtoStageResult result = OtoGameLauncher.Instance.StageResult;
			Assert.False(result.StageGivenUp);
			Assert.Equal((2, 1, 0, 0, 3, 3), (result.NumGreatPerformance, result.NumGoodPerformance, result.NumBadPerformance, result.NumMissed, result.NumMaxCombo, result.NumEssentialNotes));
			Assert.True(result.IsFullCombo);
			Assert.Equal(scores[2], result.Score);
			Assert.Equal(AppDefine.LIVE_RANK.C, result.resultGrade);   // the stage conf's ranks from 100 (B): the new user's unit scores less
		});
	}
}
