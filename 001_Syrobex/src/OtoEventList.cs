/*
 * Builds a rhythm-game chart from tick-based event data and feeds it to a marker manager during
 * play. ReadEventSequence converts each event to sample times using the first tempo entry and maps
 * it to a lane. It turns tap notes into jump notes when an earlier note lies a set distance back,
 * then sorts the list, marks simultaneous and touching notes as doubles, and spreads random items
 * over the remaining notes. ReadCommonEvent appends fever periods to the period list that
 * ReadEventSequence creates, so it has to run afterwards. At play time ProcessEvent takes the
 * current sample time. It issues upcoming notes ahead through ProcessEventFirst and keeps them in
 * a slot list until they expire, setting IsFinished when a termination or fade-out event starts.
 */
using System;
using System.Collections.Generic;

public class OtoEventList{
	private bool _isFinished; // イベントの処理を終えているか

	/// <summary>
	/// Every chart event after ReadEventSequence, sorted by start sample. ProcessEventFirst walks
	/// it from _nextEventIndex, and the jump and item passes change flags on its entries in place.
	/// </summary>
	protected List<OtoEvent>      _events;
	protected List<OtoPeriodEvent> _periodEvents; // ソートした上でリストに格納。
    protected List<OtoTimingEvent> _timingEvents; // ソートした上でリストに格納。

	protected List<int> _playedSamples; // 演奏した（判定した）音符・ビートの開始時間

	/// <summary>
	/// Reset and Seek rewind only this cursor. The period and timing cursors below only ever move
	/// forward.
	/// </summary>
	protected int _nextEventIndex = 0; // 次に処理を始めるべきイベントのインデックス
	protected int _nextPeriodEventIndex = 0; // 次周期の処理を始めるべきイベント

 	protected int _nextTimingEventIndex = 0; // 次タイミングを始めるべきイベント

	/// <summary>
	/// Longest gap in samples from a jump's start to its landing note. ProcessEventFirst widens its
	/// look-ahead to at least this much so every jump is issued before it has to begin.
	/// </summary>
	private int	 _maxJumpingDuration;

	// 今処理を継続しているイベントのリスト
	protected List<OtoEvent> _ongoingEvents;


	/// <summary>
	/// Multiplier on onlineDuration for the look-ahead window. For example, onlineDuration 40000
	/// gives a window of 60000 samples past the current time.
	/// </summary>
	private const float VISIBLE_BOUNDRAY_RATE = 1.5f;



	/// <summary>
	/// The event lists stay null until ReadEventSequence runs, so Seek and ProcessEvent need it
	/// first. The capacity only presizes the slot list.
	/// </summary>
	public OtoEventList(int sampleRate, int ongoingEventsCapacity)
	{
		SampleRate = sampleRate;

		_ongoingEvents = new List<OtoEvent>(ongoingEventsCapacity);

        Reset();
	}

	/// <summary>
	/// Every change to the flag goes through the setter and is logged.
	/// </summary>
	public bool IsFinished {
		get
		{
			return _isFinished;
		}
		protected set
		{
			AppDebug.Log("isFinished:" + value , "Develop");
			_isFinished = value;
		}
	}

    public int SampleRate { get; protected set; }


    public OtoTempo InitialTempo { get; protected set; }

    public int NumEssentialNotes { get; protected set; }

    public OtoNoteEvent FinalNote { get; protected set; }


    /// <summary>
    /// Taken from the END_OF_SEQUENCE event. It stays 0 if the data has none.
    /// </summary>
    public int endTime { get; protected set; }
    /// <summary>
    /// Both fever bounds come from ReadCommonEvent and default to 0. Before a fever is loaded,
    /// IsInFever(0) is therefore true.
    /// </summary>
    public int feverStart { get; protected set; }
    public int feverEnd { get; protected set; }

    //ビート追加
    public int tapEventCount
    {
        get
        {
            // Counts period events such as fever, not taps. It returns 0 until ReadEventSequence
            // creates the list.
            return _periodEvents == null ? 0 : _periodEvents.Count;
        }
    }

    /// <summary>
    /// These getters hand out the live lists, so changes made by callers alter the chart itself.
    /// </summary>
    public List<OtoEvent> getEvents {
        get
        {
            return _events;
        }
    }

    public List<OtoPeriodEvent> getPeriodEvents {
        get
        {
            return _periodEvents;
        }
    }

    public List<OtoTimingEvent> getTimingEvents
    {
        get
        {
            return _timingEvents;
        }
    }

    /// <summary>
    /// Only the main cursor and the slot list are reset. Note flags such as isDouble, item type and
    /// jumpCount keep the values the load passes gave them.
    /// </summary>
    public void Reset()
    {
		_nextEventIndex = 0;
		IsFinished = false;

		_ongoingEvents.Clear();
	}

	// 曲の中の実時間（サンプル）からテンポを得る
	// bpm変更イベントが入っていないなどの理由でテンポを得られないときはnull
	public OtoTempo Tempo(int time)
	{
		// The time is ignored and the load-time tempo is always returned. It is null until a Read
		// method has run.
		return InitialTempo;
	}

	/// <summary>
	/// Leaves each cursor on the first event starting at or after time. For example, events at 100,
	/// 200 and 300 with time 200 give _nextEventIndex 1. This relies on the lists being sorted. The
	/// period and timing loops start from their current cursor, so seeking backwards does not move
	/// them.
	/// </summary>
	public void Seek(int time)
	{
		// 今までに実行されたはずの個所を飛ばす

		_nextEventIndex = 0;
		for (int i = _nextEventIndex; i < _events.Count; i++) {
			OtoEvent ev = _events[i];
			int evtime = ev.Spans.From;
			if (evtime >= time)
				break;
			++_nextEventIndex;
		}
		for (int i = _nextPeriodEventIndex; i < _periodEvents.Count; i++) {
			OtoPeriodEvent ev = _periodEvents[i];
			int evtime = ev.Spans.From;
			if (evtime >= time)
				break;
			++_nextPeriodEventIndex;
		}
		for (int i = _nextTimingEventIndex; i < _timingEvents.Count; i++) {
			OtoTimingEvent ev = _timingEvents[i];
			int evtime = ev.Spans.From;
			if (evtime >= time)
				break;
			++_nextTimingEventIndex;
		}
	}

	public bool IsInFever(int time)
	{
        // Both ends are inclusive.
        return feverStart <= time && time <= feverEnd;
    }

    public bool IsFeverStopTime(int time)
    {
        // True from 48000 samples before feverEnd onward, and it stays true after the fever ends.
        // For example, feverEnd 500000 gives true for any time of 452000 or more.
        return (time >= feverEnd - 48000);
    }


	/// <summary>
	/// Rebuilds the event, period and timing lists from scratch. Only tempoMap[0] is read, so the
	/// map must hold at least one entry, and conf must be non-null.
	/// </summary>
	public void ReadEventSequence(OtoEventData.EventSequence sequence, OtoStageConf conf)
	{
		IsFinished = false;

		// テンポ情報を取り出す
		OtoEventData.SetTempoEvent tempoEv = sequence.tempoMap[0];
		OtoTempo initialTempo = OtoTempo.CreateOtoTempo(SampleRate, tempoEv.ticksPerQuarterNote, tempoEv.microsecPerQuarterNote, 
			tempoEv.timeSignatureNumerator, tempoEv.timeSignatureDenominator);
		InitialTempo = initialTempo;

		NumEssentialNotes = 0;
		_maxJumpingDuration = 0;
		FinalNote = null;

		_events = new List<OtoEvent>();
		_periodEvents = new List<OtoPeriodEvent>();
		_timingEvents = new List<OtoTimingEvent>();
		_playedSamples = new List<int>();

		OtoEvent newEv;
        OtoNoteEvent newNoteEnv;

        // Only skills that ban jump notes are kept. Whether each one is active is checked again
        // per note at load time through CheckSkillMove.
        List<MstSkillData> skillList = new List<MstSkillData>();

        if (conf.SkillList != null)
        {
            foreach (MstSkillData md in conf.SkillList)
            { 
                if (md.effectData.effectType == MstSkillData.EFFECT_TYPE.BAN_JUMP_NOTE)
                {
                    skillList.Add(md);
                }
            }
        }

        // Separate counters and caps for normal items and event items. Each counter is passed by
        // ref into AddItemToEvent so every placement counts against its own cap.
        int addThen = 0;
		int thenItemCount = conf.maxItemCount;

		int eventCt = sequence.events.Length;

		int addEventItemCount = 0;
        int eventItemCount = conf.maxEventItemCount;

        // The carnival mode uses a one-quarter-note distance, and the other mode uses three and
        // four quarter notes. Each mode leaves the other mode's distances at 0. All values are in
        // samples via the initial tempo.
        int jumpingDistanceUnlimited =  conf.isCarnivalJump ? (int)initialTempo.Ticks2Samples(initialTempo.TicksPerQuarterNote) : 0; //無制限ジャンプの場合　４分
        int jumpingDistanceBase      = !conf.isCarnivalJump ? (int)initialTempo.Ticks2Samples(initialTempo.TicksPerQuarterNote * 3) : 0; //３分
        int jumpingDistanceBase2     = !conf.isCarnivalJump ? (int)initialTempo.Ticks2Samples(initialTempo.TicksPerQuarterNote * 4) : 0; //４分

        AppDebug.Log("tempoInfo:" + initialTempo.BeatsPerWholeNote + ":" + initialTempo.TicksPerQuarterNote , "Develop");

		int jumpNoteCount = 0;

		short jumpEventNumb = 0;

        foreach (var ev in sequence.events)
		{
			// Tick positions become sample positions truncated to int. The exact-equality jump
			// matching below compares these truncated values.
			int from = (int)initialTempo.Ticks2Samples(ev.spans.from);
			int to   = (int)initialTempo.Ticks2Samples(ev.spans.to);

			int lineNum = ev.lineNum;
            // Tuning mode keeps the raw lane. Otherwise GetLineNum collapses input lanes to a left
            // or right lane, possibly at random.
            if (conf.isTuningMode)
            {
                lineNum = ev.lineNum;
            }else
            {
			    lineNum = GetLineNum(conf, ev.lineNum, conf.TimeLineSub.Length);
            }
			bool isLeft = CheckLeft(lineNum);

			switch (ev.type)
			{
			case OtoEventData.EVENT_TYPE.TAP_NOTE: // タップ音符
			case OtoEventData.EVENT_TYPE.FLICK_NOTE_A: // フリック音符
			case OtoEventData.EVENT_TYPE.TAP_NOTE_NOBOUND:

                // NOBOUND taps never become jumps, and in tuning mode no note does.
                bool isBanJumpSlower = ev.type == OtoEventData.EVENT_TYPE.TAP_NOTE_NOBOUND;

                //スキルによるジャンプ判定の禁止処理追加　バインドスキルがかかっている間は無効にする
                foreach (MstSkillData md in skillList)
                {
                    // One active ban skill is enough to turn this note into a plain tap.
                    if (md.effectData.effectType == MstSkillData.EFFECT_TYPE.BAN_JUMP_NOTE && md.CheckSkillMove())
                    {
                        isBanJumpSlower = true;
                        break;
                    }
                }         

                // The jump builders search only the events added so far. The list is sorted only
                // after this loop, so a jump's origin must come earlier in the input array than
                // its landing note.
                if (!conf.isTuningMode && !isBanJumpSlower)
				{
					// ビート：ジャンプ付きの場合
					OtoTapJumpNoteEvent jumpNote = null;
                    if (conf.isCarnivalJump)
                    {
                        jumpNote = CreateUnlimitedJumpEvent(conf, ev, lineNum, isLeft, from, to, jumpingDistanceUnlimited);
                    }
                    else
                    {
                        jumpNote = CreateBasicJumpEvent(conf, ev, lineNum, isLeft, from, to, jumpingDistanceBase, jumpingDistanceBase2);
                    }

					if (jumpNote != null)
					{
						jumpNoteCount++;

						newNoteEnv = jumpNote;

						// Span from the jump's start to the landing note's end, kept as a maximum
						// for the look-ahead window.
						int duration = jumpNote.Spans.To - jumpNote.jumpSpanFrom;
						if (_maxJumpingDuration < duration)
							_maxJumpingDuration = duration;

					}
					else
					{
                        newNoteEnv = MakeTapNoteEvent(lineNum, false, from, to, conf); 
					}
				}
				else
				{
                    //ジャンプ音符でない場合か禁止スキルがあったばあい
                    newNoteEnv = MakeTapNoteEvent(lineNum, false, from, to, conf); 
				}
				// Items are offered once per note at load time, with a random range of twice the
				// raw event count. AddItemToEvent only fills notes whose item type is NONE, so a
				// note that takes a normal item is skipped for event items. Each note holds at
				// most one kind.
				AddItemToEvent(newNoteEnv, ref addThen, thenItemCount, eventCt*2, OtoEvent.EVENT_ITEM_TYPE.NORMAL_ITEM );
				AddItemToEvent(newNoteEnv, ref addEventItemCount, eventItemCount, eventCt * 2, OtoEvent.EVENT_ITEM_TYPE.EVENT_ITEM);

                newEv = newNoteEnv;

				// The last note in input order, not necessarily the latest in time.
				FinalNote = newNoteEnv;
				++NumEssentialNotes;

				break;
			case OtoEventData.EVENT_TYPE.SUSTAINED_NOTE: // 拡張音符（持続音符のあるレベル）
			case OtoEventData.EVENT_TYPE.SUSTAINED_FLICK: // 拡張フリック

				// Held notes use the two-argument span and are counted as two essential notes. The
				// jump searches ignore them because they only consider events whose From equals
				// To.
				OtoTapNoteEvent newTapEv = new OtoTapNoteEvent(from, to);
				newTapEv.lineNumber = lineNum;
				newTapEv.isFlick = false;
				newEv = newTapEv;
				FinalNote = newTapEv;
				NumEssentialNotes += 2;

				break;
			case OtoEventData.EVENT_TYPE.END_OF_SEQUENCE:

				newEv = new OtoStageTerminationEvent(from);
				endTime = newEv.Spans.From;

				break;
			default:

				// Every other type is dropped here, including fever periods, which ReadCommonEvent
				// handles.
				newEv = null;

				break;
			}
			
			if(newEv != null)
			{
				_events.Add(newEv);
			}

			++jumpEventNumb;

		}

		// イベントをソート

		_events.Sort((x, y) => {
			// List.Sort is unstable, so events with equal start times can come out in any order.
			// The double marking below compares only start times, so that order does not change
			// which notes are doubles.
			return x.Spans.From - y.Spans.From;
		});

		AppDebug.Log("jump notes count = " + jumpNoteCount , "Develop");
		//ちょうどアイテムなどをするように
		FillUpItemEvent (thenItemCount, addThen, eventCt);
		// This has to follow FillUpItemEvent, because it strips items from the notes just marked
		// as doubles and then tops the count back up on single notes.
		AddItemToAllEventAgain (thenItemCount, addThen, eventCt, OtoEvent.EVENT_ITEM_TYPE.NORMAL_ITEM);

		FillUpItemEvent (eventItemCount, addEventItemCount, eventCt);
		AddItemToAllEventAgain (eventItemCount, addEventItemCount, eventCt, OtoEvent.EVENT_ITEM_TYPE.EVENT_ITEM);

	}

    private bool CheckLeft(int line)
    {
        // Lanes 0 to 2 are the left side. With six lanes, 3 to 5 are the right side.
        return (line <= 2);
    }

    private bool CheckInLine(OtoStageConf conf, int line)
    {
        int lineNum = conf.TimeLineSub.Length;
        return (0 <= line && line < lineNum);
    }

    private bool CheckRoughlyEqual(int value1, int value2, int margin = 5)
    {
        // True when the two values differ by at most margin. For example, 1000 and 1004 pass with
        // margin 5, and 1000 and 1006 fail.
        if (value1 == value2)
            return true;

        if (Math.Abs(value1 - value2) <= margin)
            return true;

        return false;
    }

    private bool CheckJumpingTarget(OtoStageConf conf, bool isLeft, int lineFrom, int lineTo)
    {
        // A jump between the two centre lanes is rejected. Otherwise the target must be on the
        // same side as the note.
        if(lineFrom == 2 && lineTo ==3 || lineFrom == 3 && lineTo == 2)
        {
            return false;
        }
        if (isLeft)return CheckLeft(lineTo);

        return (!CheckLeft(lineTo));
    }

    private int GetLineNum(OtoStageConf conf, int line, int maxLineNum)
    {
        // Input lanes 0 and 1 count as left and all others as right. UnityEngine.Random.Range with
        // int bounds excludes the upper bound, so random lanes are 0 to 2 on the left and 3 to 5
        // on the right. Without randomness every note lands on centre lane 2 or 3.
        bool isLeft = (line <= 1);

        if (conf.isRandomLine)
        {
            if (isLeft)
            {
                return UnityEngine.Random.Range(0, 3);
            }
            else
            {
                return UnityEngine.Random.Range(3, 6);
            }
        }
        else
        {
            if (isLeft)
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }
    }


    // ビート球追加
    private OtoTapJumpNoteEvent CreateBasicJumpEvent(
        OtoStageConf conf, OtoEventData.Event evData, int lineNum, bool isLeft, int from, int to, int jumpingDistance2, int jumpingDistance3)
	{
		bool jumpLinkFlg = false;
		bool jumpLong = false;
		short jumpCnt = 0;
		int start = 0;
        OtoNoteEvent tapEve = null;

		// Each entry is cast to OtoNoteEvent, so this search relies on the list holding only note
		// events so far, as when the end-of-sequence event comes last in the input. The first
		// matching entry wins.
		foreach (OtoNoteEvent tapEvent in _events)
		{
			if (tapEvent is OtoTapJumpNoteEvent)
			{
				OtoTapJumpNoteEvent tapJumpEvent = tapEvent as OtoTapJumpNoteEvent;

                // Chains onto an earlier jump that started in this lane at exactly
                // jumpingDistance2 samples before. It needs that jump's count to be at most 1, and
                // the count on the jump's origin note is raised.
                if ( tapJumpEvent.jumpCount <= 1 &&  tapJumpEvent.lineJumpFrom == lineNum && tapEvent.Spans.From + jumpingDistance2 == from)
				{
					jumpLinkFlg = true;
					jumpCnt = tapJumpEvent.jumpCount;
					start = tapJumpEvent.Spans.From;
					tapJumpEvent.hasJumpEvent = true;
                    tapJumpEvent.jumpFromEvent.jumpCount++;
                    tapEve = tapEvent;

					break;
				}
			}
			else if (tapEvent.Spans.From == tapEvent.Spans.To && tapEvent.lineNumber == lineNum)
			{
				// ジャンプの着地点に同じ時間の音符が存在するときは、その音符を始点としたジャンプをする
				// 同じ音符から始まるジャンプが複数存在しうるという問題が生じるが、2線の場合は2回とも音符が戻ってくるので特に問題ない。

                //無制限ジャンプが入っている場合、二つ間の音符も乗り越えている前提で処理
				if (tapEvent.Spans.From + jumpingDistance2== from) 
				{
					// A plain note exactly one step back becomes the origin. jumpCnt 0 becomes 1
					// after the increment below.
					jumpLinkFlg = true;
					start = tapEvent.Spans.From;
					jumpCnt = 0;
					tapEvent.hasJumpEvent = true;
					tapEvent.jumpCount++;
                    tapEve = tapEvent;
					break;
				}
                //1個飛ばしのジャンプ（三角形ジャンプ）を許可する場合のコード
				else if (tapEvent.Spans.From + jumpingDistance3 == from && tapEvent.hasJumpEvent == false) //三角形を作っている場合、間の音符は重複して処理できないので防止．
				{
					// A skip jump over one step, allowed only from a note with no jump yet. It
					// starts at count 1, which becomes 2, and its goal is pulled one lane further
					// toward the centre.
					jumpLinkFlg = true;
					jumpLong = true;
                    start = tapEvent.Spans.From;
					jumpCnt = 1;
					tapEvent.hasJumpEvent = true;
					tapEvent.jumpCount++;
                    tapEve = tapEvent;
					break;
                }
			}
		}

		// Each hop moves the note one lane further outward from the centre, stopping at the
		// outermost lane; the goal lane is one
		// lane back toward the centre, or two for a skip jump. E.g. left side, line 2, one hop
		// gives line 1 with goal 2.
		if (jumpLinkFlg == true)
		{
			jumpCnt++;

			int goal = lineNum;
			if (isLeft){
				lineNum = Math.Max(lineNum - jumpCnt, 0);
				goal = lineNum + 1;
                if (jumpLong == true) goal++;
            }
			else{
				lineNum = Math.Min(lineNum + jumpCnt, conf.TimeLineSub.Length - 1);
				goal = lineNum - 1;
				if (jumpLong == true) goal--;
            }

			// Arguments are goal lane, hop count, landing time and start time. For example, right
			// side, lane 3, skip jump: lane min(3+2, 5) = 5, goal 4, then 3.
			var newTapEv = new OtoTapJumpNoteEvent(goal, jumpCnt , from, start);

			newTapEv.lineNumber = lineNum;
			newTapEv.isFlick = false;
			newTapEv.jumpFromEvent = tapEve;
            // NONE lets the item passes place an item on the jump note.
            newTapEv.getItemType = OtoEvent.EVENT_ITEM_TYPE.NONE;

			return newTapEv;
		}
		else
		{
			return null;
		}
	}

    //ビート球追加
    private OtoTapJumpNoteEvent CreateUnlimitedJumpEvent(
        OtoStageConf conf, OtoEventData.Event evData, int lineNum, bool isLeft, int from, int to, int jumpingDistanceBase)
    {
        // Distances are multiples of a quarter note in samples: 3, 4 and 5 quarters, or 4, 5 and 6
        // when crossing jumps are on.
        int jumpingDistance3 = jumpingDistanceBase * 3; //3分
        int jumpingDistance4 = jumpingDistanceBase * 4; //4分
        int jumpingDistance5 = jumpingDistanceBase * 5; //5分

        //クロスジャンプの場合
        if (conf.isCrossingJump)
        {
            jumpingDistance3 = jumpingDistanceBase * 4;
            jumpingDistance4 = jumpingDistanceBase * 5;
            jumpingDistance5 = jumpingDistanceBase * 6;
        }

        foreach (OtoNoteEvent tapEvent in _events)
        {
            //ビート球以外の球がある(というよりジャンプ音符)でなく，半分なら評価
            if (tapEvent.hasJumpEvent == false && tapEvent.Spans.From == tapEvent.Spans.To)//三角形を作っている場合、間の音符は重複して処理できないので防止．
            {
                int jumpType = 0;

                //ビートを比較
                if (CheckRoughlyEqual(tapEvent.Spans.From + jumpingDistance3, from, 5))
                {
                    // The shortest distance moves one lane, and both longer ones move two.
                    jumpType = 1;
                }
                else if (CheckRoughlyEqual(tapEvent.Spans.From + jumpingDistance4, from, 5))
                {
                    jumpType = 2;
                }
                else if (CheckRoughlyEqual(tapEvent.Spans.From + jumpingDistance5, from, 5))
                {
                    jumpType = 2;
                }

                if (jumpType > 0)
                {
                    bool check    = false;
                    int nextLneNumber = 0; 

                    //もし次に飛ぶ場所があっているなら
                    if (isLeft)
                    {
                        //左に飛ぶ場合
                        check = true;

                        // Left-side target from a left origin. From lane 0 the note bounces back
                        // to lane 1, or lane 2 for a long jump. From any other lane it moves
                        // outward by jumpType, and a result below 0 is clamped later.
                        if (CheckLeft(tapEvent.lineNumber))
                        {
                            //左に飛ぶ場合
                            if (tapEvent.lineNumber == 0)
                            {
                                if (jumpType >= 2)
                                {
                                    nextLneNumber = 2;
                                }
                                else
                                {
                                    nextLneNumber = 1;
                                }                                
                            }
                            else
                            {
                                nextLneNumber = tapEvent.lineNumber - jumpType;
                            }
                        }
                        else
                        {
                            //クロスジャンプの場合は処理を行う
                            if (conf.isCrossingJump)
                            {
                                // Crossing jump from the right side. It succeeds only if the new
                                // lane is on the left; for example, origin 3 with type 1 gives
                                // lane 2, while origin 4 gives lane 3 and is rejected.
                                nextLneNumber = tapEvent.lineNumber - jumpType;

                                //まだ左側だったら成功
                                if (!CheckLeft(nextLneNumber))
                                {
                                    check = false;
                                }                                
                            }
                            else
                            {
                                //クロスジャンプ非対応ならそもそも処理しない．
                                check = false;
                            }
                        }
                    }
                    else
                    {
                        //右に飛ぶ場合

                        check = true;

                        //もし次に飛ぶ場所があっているなら
                        if (!CheckLeft(tapEvent.lineNumber))
                        {
                            //通常処理
                            if (tapEvent.lineNumber == conf.TimeLineSub.Length - 1)
                            {
                                // From the outermost right lane the note bounces inward: with six
                                // lanes, to lane 3 for a long jump or lane 4 otherwise.
                                if (jumpType >= 2)
                                {
                                    nextLneNumber = conf.TimeLineSub.Length - 3;
                                }
                                else
                                {
                                    nextLneNumber = conf.TimeLineSub.Length - 2;
                                }                                 
                            }
                            else
                            {
                                nextLneNumber = tapEvent.lineNumber + jumpType;
                            }
                        }
                        else
                        {
                            //クロスジャンプの場合は処理を行う
                            if (conf.isCrossingJump)
                            {
                                nextLneNumber = tapEvent.lineNumber + jumpType;

                                //まだ右側だったら成功
                                if (CheckLeft(nextLneNumber))
                                {
                                    check = false;
                                }
                            }
                            else
                            {
                                //クロスジャンプ非対応ならそもそも処理しない．
                                check = false;
                            }
                        }
                    }

                    if(check)
                    {
                        // Keeps outward moves inside the lane range, for example lane 1 minus 2
                        // becomes lane 0.
                        if (nextLneNumber < 0)
                        {
                            nextLneNumber = 0;
                        }else if (nextLneNumber >= conf.TimeLineSub.Length)
                        {
                            nextLneNumber = conf.TimeLineSub.Length - 1;
                        }
                        tapEvent.hasJumpEvent = true;
                        tapEvent.jumpCount++;

                        // The origin's lane is passed as the goal with a count of 1, and the
                        // computed lane then overwrites lineNumber.
                        var newTapEv = new OtoTapJumpNoteEvent(tapEvent.lineNumber, 1, from, tapEvent.Spans.From);

                        newTapEv.lineNumber   = nextLneNumber;
                        newTapEv.isFlick      = false;
                        newTapEv.jumpFromEvent = tapEvent;
                        newTapEv.hasJumpEvent = false;

                        return newTapEv;                    
                    }                
                }
            }  
        }
        // Null makes the caller build a plain tap instead.
        return null;
    }

    private OtoTapNoteEvent MakeTapNoteEvent(int lineNum, bool isFlick, int from , int to, OtoStageConf conf){

        // The one-argument constructor is used, and item type NONE leaves the note open to item
        // placement.
        var newEv = new OtoTapNoteEvent(from);
        newEv.lineNumber = lineNum;
        newEv.isFlick = isFlick;
        newEv.getItemType = OtoEvent.EVENT_ITEM_TYPE.NONE;

        return newEv;
    }

    //アイテム追加 
    private void FillUpItemEvent(int maxCount, int nowCount, int totalEventCount)
	{
        // Despite the name, no items are placed here. The counts are only logged, and the method
        // only sets isDouble flags.
        AppDebug.Log("fillUpItemEvent: max=" + maxCount + ": now=" + nowCount + ": eventcount=" + totalEventCount , "Develop");

		OtoNoteEvent noteBase = null;

		//アイテムの配置 まずはダブルの部分に優先して配置する
		for (int i = 0; i < _events.Count; i++) {      // i番目のイベントにつき
			// First pass: neighbouring notes with the same start are both marked double. For
			// example, three notes at 1000 all end up marked.
			OtoEvent ev1 = _events [i];

			if (ev1 is OtoNoteEvent)
			{  

                //ダブルタップセット前処理
				OtoNoteEvent tapEv1 = (OtoNoteEvent)ev1;

				if (_events.Count > i + 1)
                {
					var es2 = _events [i + 1];
					if(es2 is OtoNoteEvent && es2.Spans.From == tapEv1.Spans.From){
						tapEv1.isDouble = true;
						_events [i + 1].isDouble = true;
					}
				}
			}
		}
        //アイテム用音符の抽出　長押しノーツ対応

		for (int i = 0; i < _events.Count; i++) {      // i番目のイベントにつき
			// Second pass: noteBase is the latest held note. A note starting exactly at its end is
			// marked double, and once a note starts after that end the base is dropped. For
			// example, a hold from 1000 to 2000 followed by a tap at 2000 makes the tap double,
			// while a tap at 2100 clears the base.
			OtoEvent ev1 = _events [i];

				if (ev1 is OtoNoteEvent) {  

					OtoNoteEvent tapEv1 = (OtoNoteEvent)ev1;
					if (noteBase != null) {
						if (noteBase.Spans.To == ev1.Spans.From) {
							ev1.isDouble = true;
						}
						if (noteBase.Spans.To < ev1.Spans.From) {
							noteBase = null;
						}
					}
                    //タップ音符の場合は判定を作らない
                    if (ev1.Spans.From != ev1.Spans.To){
						noteBase = tapEv1;
					}
				} 

		}
	}

    //アイテム追加
    private void AddItemToAllEventAgain(int maxCount, int nowCount, int totalEventCount, OtoEvent.EVENT_ITEM_TYPE eventType)
    {
        // Running index handed out to item-bearing single notes in list order. Normal and event
        // items share one numbering.
        int canUseNumb=0;

        OtoEvent ev1 = null;
        OtoNoteEvent tapEv1 = null;

        //イベントに分岐を加える場合、二つのイベントに分岐することは可能だが、①→②→③の場合　①②が２つ分岐取る場合、②が２つの分岐へ入るという現象が起きる

        for (int i = 0; i < _events.Count; i++) {      // i番目のイベントにつき
            // For each event, an item of the current type on a double note is removed and the
            // count lowered. Items of the other type stay. A single note with no item gets another
            // random try.
            ev1 = _events [i];

            if (ev1 is OtoNoteEvent) {
                tapEv1 = (OtoNoteEvent)ev1;	                    
                //もしすでに他の分岐になっている場合は分岐
                if(tapEv1.isDouble)
                {
                    //別のイベントに分岐する場合は、分岐取り消しのみでなにもしなくていい
                    if ((tapEv1.getItemType == OtoEvent.EVENT_ITEM_TYPE.NORMAL_ITEM && eventType == OtoEvent.EVENT_ITEM_TYPE.NORMAL_ITEM) || (tapEv1.getItemType == OtoEvent.EVENT_ITEM_TYPE.EVENT_ITEM && eventType == OtoEvent.EVENT_ITEM_TYPE.EVENT_ITEM))
                    {
                        tapEv1.getItemType = OtoEvent.EVENT_ITEM_TYPE.NONE;
                        --nowCount;
                    }
                }else if(tapEv1.getItemType == OtoEvent.EVENT_ITEM_TYPE.NONE)
                {
                    AddItemToEvent(tapEv1, ref nowCount, maxCount, totalEventCount, eventType);
                }
            }

            // The full inner pass runs again for every outer event, so single notes get many
            // random tries until the cap is reached, and the indices end up from the last pass.
            canUseNumb = 0;

            for (int j = 0; j < _events.Count; j++) {      // i番目のイベントにつき
                OtoEvent ev2 = _events [j];
                if (ev2 is OtoNoteEvent) {
                    tapEv1 = (OtoNoteEvent)ev2;

                    //ダブルは取り扱わない
                    if (!tapEv1.isDouble)
                    {
                        AddItemToEvent(tapEv1, ref nowCount, maxCount, totalEventCount, eventType);

                        if (tapEv1.getItemType == OtoEvent.EVENT_ITEM_TYPE.NORMAL_ITEM || tapEv1.getItemType == OtoEvent.EVENT_ITEM_TYPE.EVENT_ITEM)
                        {
                            tapEv1.getItemIndex = canUseNumb;
                            canUseNumb++;
                        }
                    }
				}
			}
		}
	}


	private void AddItemToEvent (OtoNoteEvent tapEv, ref int nowCount, int maxCount, int totalEventCount, OtoEvent.EVENT_ITEM_TYPE itemType)
	{
		// Once the cap is reached every call returns at once, which stops all further placement
		// for this item type.
		if (nowCount >= maxCount)
			return;
		
		if (tapEv != null && tapEv.isDouble == false && tapEv.getItemType == OtoEvent.EVENT_ITEM_TYPE.NONE) {

			// Range(0, total) excludes total, so a try succeeds with chance (maxCount + 1) /
			// total. For example, 100 events at load give total 200, and with cap 10 the chance is
			// 11/200. In the refill pass total is 100, so the chance becomes 11/100.
			var rnd = UnityEngine.Random.Range (0, totalEventCount);
			if (rnd <= maxCount) {
				tapEv.getItemType = itemType;
				++nowCount;
			}
		}
	}

    //共通処理：ビート処理音符
    public void ReadCommonEvent(OtoEventData.EventSequence sequence)
    {
        // The period list is appended to, not recreated, so ReadEventSequence must have created
        // it. When the events array is null, the method returns before the tempo is read.
        _timingEvents = new List<OtoTimingEvent>();

        if (sequence.events == null)
            return;

        // テンポ情報を取り出す
        OtoEventData.SetTempoEvent tempoEv = sequence.tempoMap[0];
        OtoTempo initialTempo = OtoTempo.CreateOtoTempo(SampleRate, tempoEv.ticksPerQuarterNote, tempoEv.microsecPerQuarterNote,
            tempoEv.timeSignatureNumerator, tempoEv.timeSignatureDenominator);
        InitialTempo = initialTempo;

        List<OtoEventData.Event> beatSequence = new List<OtoEventData.Event>();

        foreach (var ev in sequence.events)
        {
            beatSequence.Add(ev);
        }

        // Sorting a copy by tick start means that with several fever periods, the fever fields end
        // up holding the latest-starting one.
        beatSequence.Sort((x, y) => {
            return x.spans.from - y.spans.from;
        });
        foreach (var ev in beatSequence)
        {
            //テンポ情報を使ってサンプリングにまで変換
            int from = (int)initialTempo.Ticks2Samples(ev.spans.from);
            int to = (int)initialTempo.Ticks2Samples(ev.spans.to);
            OtoPeriodEvent newEv;

            switch (ev.type)
            {
                case OtoEventData.EVENT_TYPE.PERIOD_FEVER: // フィーバ
                    // Only fever periods become period events, and every other type is skipped.
                    newEv = new OtoPeriodEvent(OtoPeriodEvent.EVENT_TYPE.FEVER, from, to); 

                    feverStart = newEv.Spans.From;
                    feverEnd = newEv.Spans.To;

                    break;
                default:

                    newEv = null;

                    break;
            }
            if(newEv != null)
            {
                newEv.beatNum = _timingEvents.Count;
                _periodEvents.Add(newEv);
            }
        }

        // イベントをソート
        _periodEvents.Sort((x, y) =>
        {
            return x.Spans.From - y.Spans.From;
        });
        _timingEvents.Sort((x, y) =>
        {
            return x.Spans.From - y.Spans.From;
        });

    }


    //ビート処理をセット
    public void ProcessPrePeriodEvent(IMarkerManager markerManager)
    {
        // Hands over the first period without moving _nextPeriodEventIndex, so ProcessEventFirst
        // can hand it over again once its start has passed.
        if (_periodEvents.Count > 0)
        {
            markerManager.SetPeriodEvent(_periodEvents[0]);
        }
    }


	/// <summary>
	/// Meant to be called repeatedly with the current sample time. Finished events are set to null
	/// instead of being removed, so the loop's indices stay valid and ProcessEventFirst can reuse
	/// the empty slots.
	/// </summary>
	public void ProcessEvent(int time, int onlineDuration, List<OtoTimeline> timelineSub, IMarkerManager markerManager)
	{
		if (_nextEventIndex < _events.Count) {
			ProcessEventFirst(time , onlineDuration , timelineSub, markerManager);
		}

		for (int i = 0; i < _ongoingEvents.Count; i++) {
			
			OtoEvent ev = _ongoingEvents [i];
			if (ev == null)
				continue;

			int from = ev.Spans.From;
			int to = ev.Spans.To;

			if (ev is OtoNoteEvent) {	// タップ音符か、フレーズ音符か
				// A note stays in its slot until its end has passed.
				if (to < time) {
					_ongoingEvents [i] = null;
				}
			}
			else if (ev is OtoStageTerminationEvent) {
				// 今からゲーム終了処理を始めなければならないとき
				if (from <= time)
				{
					_ongoingEvents[i] = null;
					AppDebug.Log("now=" + time + "," + from , "Develop");
					IsFinished = true;
				}
			}
			else if (ev is OtoStageFadeOutEvent) {
				// 今からゲームフェードアウト処理を始めなければならないとき
				if( from <= time  ){
					_ongoingEvents[i] = null;
					IsFinished = true;
				}
			}
			else if (ev is OtoTimelineMorphEvent && timelineSub != null) {
				// ステージ移行イベント
				// 今から移行演出処理を始めなければならないとき
				if (from <= time)
				{
					_ongoingEvents[i] = null;
					foreach (OtoTimeline timeline in timelineSub)
					{
						timeline.TriggerMorphing(0.0f, 2.0f, 1.0f);
					}
				}
			}
		}
	}


	private void ProcessEventFirst(int time, int onlineDuration, List<OtoTimeline> timelineSub, IMarkerManager markerManager){

		OtoTempo tempo = Tempo(time);	// とりあえずずっと決め打ち

		//あらゆるイベント処理をすらーとさせるほどに時間
		int eventSartTime = time + (int)(onlineDuration * VISIBLE_BOUNDRAY_RATE);

		//もしjumpingDurationが使われてしまっている場合
		if(eventSartTime < time + _maxJumpingDuration){
			eventSartTime = time + _maxJumpingDuration;
		} 


		int predictTime = int.MaxValue;
		int predictEndTime = int.MinValue;

		int predictFlg = 0;
		// At most four period events and four chart events are issued per call, and the rest wait
		// for later calls.
		int maxReadingNumb = 4;

		//ビートフロー作成
		for (int i = _nextPeriodEventIndex; i < _periodEvents.Count; i++) {

			var periodEv = _periodEvents [i];

			var startTime = periodEv.Spans.From;
			var endTime   = periodEv.Spans.To;
		
			if (predictTime > startTime) {
				predictTime = startTime;
			}
			if (predictEndTime < endTime) {
				predictEndTime = endTime;
			}

			// Period events are issued only after their start has passed, unlike notes, which are
			// issued ahead of time.
			if(!(startTime < time))
			{
				break;
			}
			++_nextPeriodEventIndex;

			markerManager.SetPeriodEvent(periodEv);
			++predictFlg;
			if(predictFlg >= maxReadingNumb)
			{
				break;
			}

		}

        predictTime = int.MaxValue;
        predictEndTime = int.MinValue;

        predictFlg = 0;

        //共通フローの作成
        //二つ以上連続している場合は、着地点から発射点までの連続した場合、問題が発生するので、着地点処理→発射点処理と実行する場合、10以上あけないといけない．（処理時間のずれによって生じる）
        int nowValue = _nextTimingEventIndex;

        // At most one timing event is examined, so this cursor moves by at most one per call.
        if (nowValue < _timingEvents.Count)
        {
            var periodEv = _timingEvents[nowValue];

            var startTime = periodEv.Spans.From;
            var endTime   = periodEv.Spans.To;

            if (predictTime > startTime)
            {
                predictTime = startTime;
            }
            if (predictEndTime < endTime)
            {
                predictEndTime = endTime;
            }

            if (startTime < time)
            {
                ++_nextTimingEventIndex;
            }            
        }

        predictTime = int.MaxValue;
        predictEndTime = int.MinValue;

        predictFlg = 0;

        //イベントの作成
        for (int i = _nextEventIndex; i < _events.Count; i++) {

			var ev = _events [i];

			var from = ev.Spans.From;
			var to = ev.Spans.To;

			if (predictTime > from) {
				predictTime = from;
			}
			if (predictEndTime < to) {
				predictEndTime = to;
			}
		
			// Any jump note is issued whatever its time. A non-jump event beyond the window stops
			// the loop, which also holds back any jump notes after it.
			if(!(from <= eventSartTime || ev is OtoTapJumpNoteEvent))
            {
				break;
			}

			++_nextEventIndex;

			if (ev is OtoNoteEvent) {
				OtoNoteEvent tapEv = (OtoNoteEvent)ev;

				//ちゃんとダブルタッチとして正しいかをチェック 前の音符と始点が異なる場合は、ダブルタップでないことを表示
				if (_events.Count > i + 1)
                {
					var es2 = _events [i + 1];
					if(es2 is OtoNoteEvent && es2.Spans.From == tapEv.Spans.From){
						tapEv.isDouble = true;
						_events [i + 1].isDouble = true;
					}
				}

				//停止開始時間の時間を取ってくる
				int areadyPlayTime = from - onlineDuration;
				int num = tapEv.lineNumber;

				//マーカーをセットする
				markerManager.AddMarker(tapEv , num , areadyPlayTime);
			}


			// The first cleared slot is reused, so the list only grows when every slot is busy.
			var index = _ongoingEvents.IndexOf((OtoEvent)null);
			if (index != -1) {
				_ongoingEvents [index] = ev;
			} else {
				_ongoingEvents.Add (ev);
			}

			++predictFlg;
			if(predictFlg >= maxReadingNumb)
			{
                //内容が「アイテムの追加のような　もう一つ入れないといけないもの
                if(i + 1 < _events.Count && from == _events [i + 1].Spans.From){
                    continue;
                } 
				break;
			}

		}
	}

};
