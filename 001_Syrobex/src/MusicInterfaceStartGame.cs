/*
 * Launches the rhythm game from a prepared OtoStageConf once scene processing has settled:
 * StartMusicGame runs the waiting coroutine from MusicInterfaceUtil, which then calls
 * ExecMusicGame.
 */
using System;
using UnityEngine;

public class MusicInterfaceStartGame
{
    public MusicInterfaceStartGame()
    {
    }

    public void StartMusicGame(OtoStageConf playStageConf)
    {
        AppMgrs.scene.StartCoroutine(MusicInterfaceUtil.iSeUpdateExecGame(playStageConf, new Action<OtoStageConf>(this.ExecMusicGame)));
    }

    /// <summary>
    /// Frees unused assets and forces a collection before the launcher is reset and pointed at the
    /// game scene and the return scene.
    /// </summary>
    private void ExecMusicGame(OtoStageConf playConf)
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
        OtoGameLauncher.ResetOtoGameLauncher();
        OtoGameLauncher.Instance.OtoGameSceneName = "OtoGame";
        OtoGameLauncher.Instance.ConclusionSceneName = "Main";
        // Scores that fail the expansion check are parsed here from the conf's raw JSON: the main
        // chart from Json and the timing chart from JsonSub.
        if (!playConf.CheckMusicalExpandedScore(playConf.ExpandedMusicalScore))
        {
            playConf.ExpandedMusicalScore = OtoJsonContainer.ExtractEventSequenceFromMiniJson(playConf.MusicalScore.Json);
            if (playConf.ExpandedMusicalScore.events.Length > 0)
            {
                AppDebug.Log(playConf.ExpandedMusicalScore.events[0].lineNum, "Develop");
            }
        }
        if (!playConf.CheckMusicalExpandedScore(playConf.ExpandedTimingScore))
        {
            playConf.ExpandedTimingScore = OtoJsonContainer.ExtractEventSequenceFromMiniJson(playConf.MusicalScore.JsonSub);
        }
        int num = 0;
        foreach (OtoEventData.Event current in playConf.ExpandedMusicalScore.events)
        {
            if (num <= current.lineNum)
            {
                num = current.lineNum;
            }
        }
        // Sub timelines whose expanded shape has no curves are parsed from their raw shape.
        foreach (GarnotiaTimelineConf current2 in playConf.TimeLineSub)
        {
            if (current2.ExpandedShape.curves == null)
            {
                current2.ExpandedShape = OtoJsonContainer.ExtractTimelineShape(current2.Shape);
            }
        }
        AppDebug.Log("SHape" + playConf.Timeline.ExpandedShape.curves, "Develop");
        // A launch error is only logged; it is not retried or passed to the caller.
        OtoGameLauncher.ERROR error = OtoGameLauncher.Instance.LaunchOtoGame(playConf);
        if (error != OtoGameLauncher.ERROR.NONE)
        {
            AppDebug.LogError("err:" + error, "Develop");
        }
    }
}
