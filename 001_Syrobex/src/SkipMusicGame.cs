/*
 * Computes a live result without playing: it walks every note of the score, gives each one a
 * judgment quality and applies the game's scoring to it. It then stores the concluded result on
 * the game launcher. InitGame builds the event list, game, tension gauge, player data and fever
 * window. StartSkip feeds each note to TapEvent, which rewards the tap and adds its score to the
 * fever or attribute totals, and CheckResult concludes the stage and logs those totals. The three
 * must run in this order, because each reads state set by the one before.
 */
using System.Collections.Generic;
using UnityEngine;

using CodeStage.AntiCheat;
using UnityEngine.UI;

public class SkipMusicGame
{
    OtoGame game;
    OtoEventList eventList;
    OtoTensionGauge tensionGauge;
    OtoChar player;

    private OtoJudge.QUALITY defaultQuality;
    private int feverStartTime;
    private int feverEndTime;
    private int feverScore;
    private int redScore;
    private int blueScore;
    private int greenScore;
    private int feverTapCount;
    private int redTapCount;
    private int blueTapCount;
    private int greenTapCount;
    private Dictionary<int, int> gimicLevelTapCount;
    /// <summary>
    /// Scan position and last query time that GetAttribute uses to resume its search through the
    /// period events.
    /// </summary>
    private int nowIndex;
    private int lastTime;
    AppDefine.PARAM_ATTRIBUTE attribute;
    private float tensionIncreaseRate = 1.0f;

    public SkipMusicGame()
    {
    }

    public void SkipGame(OtoStageConf playConfig, Dictionary<OtoJudge.QUALITY, float> tapPerformanceRate, bool isMoveToResult = true)
    {
        // Notes whose roll falls outside the given rates are judged MISS.
        InitGame(playConfig, OtoJudge.QUALITY.MISS);
        StartSkip(tapPerformanceRate);
        CheckResult();
        if (isMoveToResult)
        {
            MoveToResult();
        }
    }

    public void SkipGame(OtoStageConf playConfig, OtoJudge.QUALITY quality, bool isMoveToResult = true)
    {
        // An empty rate table means every note gets the given quality.
        Dictionary<OtoJudge.QUALITY, float> tapPerformanceRate = new Dictionary<OtoJudge.QUALITY, float>();
        InitGame(playConfig, quality);
        StartSkip(tapPerformanceRate);
        CheckResult();
        if (isMoveToResult)
        {
            MoveToResult();
        }
    }

    private void MoveToResult()
    {
    }

    private void InitGame(OtoStageConf playConfig, OtoJudge.QUALITY quality = OtoJudge.QUALITY.MISS)
    {
        //  共通イベント（ライフスパン & システムイベント）を取得する
        //  EventList.ReadCommonEventではなく、先にEventList.ReadEventSequenceを呼ぶことで
        //  曲イベント終了後のタイミングで戻るライフイベントを追加する
        eventList = new OtoEventList(48000, 1);
        eventList.ReadEventSequence(playConfig.ExpandedMusicalScore, playConfig);
        eventList.ReadCommonEvent(playConfig.ExpandedTimingScore);

        //  ゲームを初期化
        game = new OtoGame();
        game.InitializeForSkip(playConfig.GameParams, eventList, playConfig);

        // The tension maximum is the essential-note count rounded down, e.g. 250 notes give 250.
        float numTensionGauge = 1f;
        float numEssNotes = eventList.NumEssentialNotes;
        float numTensionMax = numEssNotes * numTensionGauge;
        numTensionMax = Mathf.Floor(numTensionMax);
        tensionGauge = new OtoTensionGauge(numTensionMax);
        tensionGauge.Reset();

        // Player data is gathered from every entry in the configuration's player list.
        player = ScriptableObject.CreateInstance<OtoChar>();

        // プレイヤーデータ
        for (int i = 0; i < playConfig.CharPlayer.Count; ++i)
        {
            player.AddData(playConfig.CharPlayer[i]);
        }
        feverStartTime = 0;
        feverEndTime = 0;

        // Only the last FEVER period in the list sets the fever window; without one, both ends
        // stay 0.
        foreach (var periodEvent in eventList.getPeriodEvents)
        {
            OtoPeriodEvent.EVENT_TYPE v = periodEvent.eventType;
            if (v != OtoPeriodEvent.EVENT_TYPE.FEVER)
            {
                continue;
            }
            feverStartTime = periodEvent.Spans.From;
            feverEndTime = periodEvent.Spans.To;
        }

        defaultQuality = quality;
    }

    private void StartSkip(Dictionary<OtoJudge.QUALITY, float> tapPerformanceRate)
    {
        // ***************************************************
        // スキップ中に使うローカル変数の初期化

        feverScore = 0;
        redScore = 0;
        blueScore = 0;
        greenScore = 0;

        feverTapCount = 0;
        redTapCount = 0;
        blueTapCount = 0;
        greenTapCount = 0;
        gimicLevelTapCount = new Dictionary<int, int>();

        // ***************************************************

        //  譜面データの内容を順番に確認し、各ノーツの判定を処理する
        OtoJudge judge = new OtoJudge();
        float rateProbability = 0;
        float probabilitySum = 0;

        if (tapPerformanceRate == null)
        {
            tapPerformanceRate = new Dictionary<OtoJudge.QUALITY, float>();
        }

        foreach (var evt in eventList.getEvents)
        {
            judge.performedType = OtoTimeSpan.PERFORM_TYPE.NORMAL;
            judge.flickBonus = 1F;
            // Judgment state is reset for each note so a flick on the previous note does not carry
            // over.
            judge.quality = defaultQuality;

            // 各確率分布をパーセント形式で指定する
            rateProbability = UnityEngine.Random.Range(0f, 100f);
            // Example: rates PERFECT 60 and GREAT 30 with a roll of 75 pass 60, reach 90 and pick
            // GREAT; a roll above 90 keeps the default quality. Entries are summed in the
            // dictionary's enumeration order.
            probabilitySum = 0;

            foreach (var tapProbability in tapPerformanceRate)
            {
                probabilitySum += tapProbability.Value;

                if (rateProbability <= probabilitySum)
                {
                    judge.quality = tapProbability.Key;
                    break;
                }
            }


            // Slide notes are rewarded twice: a normal tap at the start, then a tap at the end
            // that is a flick for flick slides.
            if (evt is OtoSlideNoteEvent)
            {
                var slideNoteEvent = (OtoSlideNoteEvent)(evt);
                judge.performedType = OtoTimeSpan.PERFORM_TYPE.NORMAL;
                this.TapEvent(judge, slideNoteEvent.Spans.From);

                if (slideNoteEvent.isFlick)
                {
                    judge.performedType = OtoTimeSpan.PERFORM_TYPE.FLICK;
                    judge.flickBonus = 1F;
                }
                else
                {
                    judge.performedType = OtoTimeSpan.PERFORM_TYPE.NORMAL;
                }
                this.TapEvent(judge, slideNoteEvent.Spans.To);
            }
            else if (evt is OtoNoteEvent)
            {
                var noteEvent = (OtoNoteEvent)(evt);
                // Sustained notes also score a tap at their start; the end tap is a flick when the
                // note is a flick.
                if (noteEvent.isSustained)
                {
                    this.TapEvent(judge, noteEvent.Spans.From);
                }
                if (noteEvent.isFlick)
                {
                    judge.performedType = OtoTimeSpan.PERFORM_TYPE.FLICK;
                    judge.flickBonus = 1F;
                }
                this.TapEvent(judge, noteEvent.Spans.To);


                // ライブアイテム取得処理
                if (noteEvent.getItemType == OtoEvent.EVENT_ITEM_TYPE.NORMAL_ITEM)
                {
                    // Items are granted with the note's judged quality and line number.
                    AppDebug.Log("GetLivetem", "Develop");
                    game.GetLivetem(judge.quality, noteEvent.lineNumber, noteEvent.getItemIndex);
                }
                else if (noteEvent.getItemType == OtoEvent.EVENT_ITEM_TYPE.EVENT_ITEM)
                {
                    game.GetEventLiveItem(judge.quality, noteEvent.lineNumber);
                }
            }
        }
    }

    private void TapEvent(OtoJudge judge, int time)
    {
        AppDefine.PARAM_ATTRIBUTE nearestPA = GetAttribute(time);

        // A tap inside the fever window counts toward the fever totals whatever its attribute.
        bool isFever = feverStartTime <= time && time <= feverEndTime;
        // The tap's score is the change in the game's total across Reward, e.g. 10000 before and
        // 10350 after gives 350.
        int lastScore = (int)game.Context.Score;
        this.game.Reward(player, 0, judge, nearestPA, isFever);
        int differenceScore = (int)game.Context.Score - lastScore;

        if (isFever)
        {
            feverScore += differenceScore;
            ++feverTapCount;
        }
        else
        {
            // Outside fever, a tap with no covering color span adds to no per-color total; YELLOW
            // spans add to the green totals.
            switch (nearestPA)
            {
                case AppDefine.PARAM_ATTRIBUTE.RED:
                    redScore += differenceScore;
                    ++redTapCount;
                    break;

                case AppDefine.PARAM_ATTRIBUTE.BLUE:
                    blueScore += differenceScore;
                    ++blueTapCount;
                    break;

                case AppDefine.PARAM_ATTRIBUTE.YELLOW:
                    greenScore += differenceScore;
                    ++greenTapCount;
                    break;
            }
        }

        // Every tap, fever or not, raises the tension gauge according to its quality at the fixed
        // rate.
        tensionGauge.Increase(judge.quality, tensionIncreaseRate);
    }

    /// <summary>
    /// リストを検索して、今いる属性を返す。
    /// </summary>
    AppDefine.PARAM_ATTRIBUTE GetAttribute(int time)
    {
        // リストを初期化する
        if (this.lastTime > time)
        {
            // A time earlier than the previous query restarts the scan at the first period event;
            // otherwise the scan resumes at the last matched index, which suits queries in
            // ascending time.
            this.nowIndex = 0;
        }

        // Stays NONE when no color span covers the time.
        this.attribute = AppDefine.PARAM_ATTRIBUTE.NONE;

        // リストから色情報を取る
        for (int i = this.nowIndex; i < eventList.getPeriodEvents.Count; i++)
        {
            OtoPeriodEvent e = eventList.getPeriodEvents[i];

            // Fever and NONE periods are skipped, so only color spans decide the attribute.
            if (e.eventType == OtoPeriodEvent.EVENT_TYPE.FEVER || e.eventType == OtoPeriodEvent.EVENT_TYPE.NONE)
            {
                continue;
            }

            if (time < e.Spans.From)
            {
                continue;
            }

            if (time > e.Spans.To)
            {
                continue;
            }

            this.nowIndex = i;
            // The cast relies on color period types sharing numeric values with the attributes.
            this.attribute = (AppDefine.PARAM_ATTRIBUTE)e.eventType;
            break;
        }

        this.lastTime = time;

        return this.attribute;
    }

    private void CheckResult()
    {
        var result = new OtoStageResult();
        game.ConcludeStage(result);
        // The concluded result is kept on the launcher singleton.
        OtoGameLauncher.Instance.StageResult = result;

        // Builds a brace-wrapped list of per-level tap counts, used only in the log.
        string stageResult = "{";
        foreach (var tap in gimicLevelTapCount)
        {
            stageResult += "[lv" + tap.Key + ":" + tap.Value + "],";
        }
        stageResult += "}";

        AppDebug.Log("score=" + result.Score + ", combo=" + result.NumMaxCombo +
                    "\n, RedScore[Sum=" + redScore + ", Cnt=" + redTapCount + "], GreenScore[Sum=" + greenScore + ", Cnt=" + greenTapCount +
                    "], BlueScore[Sum=" + blueScore + ", Cnt=" + blueTapCount + "], FeverScore[Sum=" + feverScore + ", Cnt=" + feverTapCount +
                    "]\n" + stageResult
                    , "Develop");
    }
}
