/*
 * Counts how many scoring judgements a live's note chart holds, both overall and inside the fever
 * period, and logs the totals. CheckMusicScore stores the live data and completion callback, then
 * queues a JSON download. On success the chart is combined with a stage config that is built once
 * and kept for later calls, read into an OtoEventList and counted. endAction runs once the count
 * is logged, or after the download is aborted.
 */
using UnityEngine;

public class DebugLiveNoteJson {

    System.Action endAction;
    MstLiveData liveData;
    
    OtoStageConf stageConf;

    string confPath = "OtoItems/Bpms/stageconf_exec_type4";

	//曲のノーツの数を表示
	public void CheckMusicScore(MstLiveData _liveData, System.Action _endAction){

        liveData = _liveData;
        endAction = _endAction;

        var json = liveData.jsonFileName;

        JsonAccess jsonAccess = new JsonAccess(json, SuccessedGetMainJsonString, _access =>
        {//中断
            _access.AccessEnd();
            _endAction();
        });
        AppMgrs.access.AccessSet(jsonAccess, Access.LOADER_TYPE.DownloadMusic);
    }

    private void SuccessedGetMainJsonString(JsonAccess access, OtoEventData.EventSequence sequence)
    {
        // The stage config and its timing score are created only on the first success and then
        // reused, so only the musical score is replaced for each chart.
        if (stageConf == null)
        {
            var prefabStageConf = Resources.Load<OtoStageConf>(confPath);
            stageConf = ScriptableObject.CreateInstance<OtoStageConf>();
            stageConf.FillInDefaultValues(prefabStageConf);
            stageConf.ExpandedTimingScore = OtoJsonContainer.ExtractEventSequenceFromMiniJson(prefabStageConf.MusicalScore.JsonSub);
        }

        stageConf.ExpandedMusicalScore = sequence;
        ReadMusicScore(stageConf, sequence);
    }

    void ReadMusicScore(OtoStageConf stageConf, OtoEventData.EventSequence sequence)
    {

        OtoEventList el = new OtoEventList(48000, 1);
        el.ReadEventSequence(sequence, stageConf);
        el.ReadCommonEvent(stageConf.ExpandedTimingScore);

        int feverStart = 0;
        int feverEnd = 0;

        // If several fever periods exist, the last one read wins; with none, both bounds stay 0
        // and only a judgement at time 0 counts as fever.
        foreach (OtoPeriodEvent ope in el.getPeriodEvents)
        {
            switch (ope.eventType)
            {
                case OtoPeriodEvent.EVENT_TYPE.FEVER:
                    feverStart = ope.Spans.From;
                    feverEnd = ope.Spans.To;
                    break;

                default:
                    break;
            }
        }

        //最大スコア
        int maxScore = 0;
        //フィーバータイム時の最大スコア
        int feverMaxScore = 0;

        foreach (var evt in el.getEvents)
        {

            var note = evt as OtoNoteEvent;
            if (note != null)
            {
                //ロングノートの時、開始と終点を評価する
                if (note.isSustained)
                {
                    // A sustained note spanning 100 to 300, with fever from 200 to 400, adds 2 to
                    // maxScore but only 1 to feverMaxScore, because only its end at 300 falls
                    // inside; other notes count once, at their end.
                    if (IsFever(feverStart, feverEnd, evt.Spans.From))
                    {
                        feverMaxScore++;
                    }
                    maxScore++;
                }


                if (IsFever(feverStart, feverEnd, evt.Spans.To))
                {
                    feverMaxScore++;
                }
                maxScore++;
            }
        }
        AppDebug.Log($"Check Score\t{liveData.music.musicName}\t{liveData.difficulty.ToString()}\t{maxScore}\t{feverMaxScore}","Develop");

        endAction();
    }

    bool IsFever(int feverStart, int feverEnd, int now)
    {
        // Both bounds are inclusive.
        return (feverStart <= now && now <= feverEnd);
    }
}
