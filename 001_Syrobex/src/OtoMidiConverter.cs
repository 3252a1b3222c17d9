/*
 * Turns standard MIDI file bytes into per-track event sequences for a chart. SmfToEventTracks
 * reads the chunks and keeps one sorted map from tick to tempo and time-signature state, shared by
 * all tracks. For each track chunk it pairs note-on with note-off per line slot, hands each
 * finished pair to _noteToEvent, and tallies counts and errors in an EventTrack. Note numbers pick
 * both the line (CheckLineNum) and the event kind (NOTE_NUM_MAPPING). After all chunks, a leading
 * track that holds only an end marker is dropped and the shared tempo table is attached to every
 * track. Finally _invalidateOnError clears the events of all tracks if the tempo rules fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using OtoEventData;

/// <summary>
/// SMF (MIDI) データを譜面用のイベントトラックへ変換する。
/// </summary>
public class OtoMidiConverter
{
    /// <summary>
    /// One note being assembled from MIDI messages; a field set to INVALID (-1) means that part has
    /// not been seen yet. NoteOn and NoteOff hold absolute ticks counted from the start of the
    /// track.
    /// </summary>
    public struct Note
    {
        public const int INVALID = -1;

        public int LineNumber;
        public int Channel;
        public int NoteOn;
        public int NoteOff;
        public int NoteNum;
        public int Velocity;
        public int ProgramNum;

        /// <summary>
        /// Every field except LineNumber is set to INVALID, and LineNumber stays 0. Used to seed
        /// and reset the per-line slots and the pending note.
        /// </summary>
        public static Note Invalid
        {
            get
            {
                return new Note()
                {
                    Channel = Note.INVALID,
                    NoteOn = Note.INVALID,
                    NoteOff = Note.INVALID,
                    NoteNum = Note.INVALID,
                    Velocity = Note.INVALID,
                    ProgramNum = Note.INVALID
                };
            }
        }

        public override string ToString()
        {
            return "{" +
                    "Channel = " + Channel + ", " +
                    "NoteOn = " + NoteOn + ", " +
                    "NoteOff = " + NoteOff + ", " +
                    "NoteNum = " + NoteNum + ", " +
                    "Velocity = " + Velocity + ", " +
                    "ProgramNum = " + ProgramNum +
                   "}";
        }
    }

    /// <summary>
    /// Converted result for one MIDI track chunk: the event sequence, plus tallies and an error
    /// count filled in by SmfToEventTracks.
    /// </summary>
    public struct EventTrack
    {
        public EventSequence Sequence;
        /// <summary>
        /// Incremented for each INVALID event and for each tempo event met while the PPQN in effect
        /// is not a multiple of 8.
        /// </summary>
        public int NumErrors;

        public float BeatsPerMinute;
        public string fileName;

        public int NumTapNotes;
        public int NumSustainedNotes;  // ロングはここに集計
        /// <summary>
        /// Grows by 2 per sustained note, counting both ends, while NumSustainedNotes grows by 1.
        /// </summary>
        public int NumSustainedNoteCount;  // ロングはここに集計
        public int NumDrumrollNotes;
        public int NumFlickNotes;
        public int NumLongFlickNotes;//ロングフリックはここに集計
        /// <summary>
        /// Grows by 2 per long flick, counting both ends, while NumLongFlickNotes grows by 1.
        /// </summary>
        public int NumLongFlickNoteCount;//ロングフリックはここに集計
        public int NumSlideNotes;
        public int NumSlideNotesCount;
        /// <summary>
        /// Counts each sustained note once and leaves out slides and long flicks, unlike the total
        /// built in DataComment.
        /// </summary>
        public int NumTotalNotes
        {
            get { return NumTapNotes + NumSustainedNotes + NumDrumrollNotes + NumFlickNotes; }
        }

        /// <summary>
        /// PPQN in effect when the last note of the track was closed; stays 0 for a track with no
        /// completed note.
        /// </summary>
        public int ticksPerQuarter;

        /// <summary>
        /// Resets the name, the BPM and every counter; Sequence and ticksPerQuarter are left as
        /// they are.
        /// </summary>
        public void Initialize()
        {
            this.fileName = string.Empty;
            this.NumErrors = 0;
            this.BeatsPerMinute = 0.0f;
            this.NumTapNotes = 0;
            this.NumSustainedNotes = 0;
            this.NumSustainedNoteCount = 0;
            this.NumDrumrollNotes = 0;
            this.NumFlickNotes = 0;
            this.NumLongFlickNotes = 0;
            this.NumLongFlickNoteCount = 0;
            this.NumSlideNotes = 0;
            this.NumSlideNotesCount = 0;
        }

        public string DataComment
        {
            get
            {

                // The summary total sums taps, both ends of each sustained note and long flick,
                // and the slide count. For example, 10 taps and 3 sustained notes give 10 + 6 = 16
                // when nothing else is present.
                int longTotal = NumSustainedNoteCount;
                int total = NumTapNotes + longTotal + NumSlideNotesCount + NumLongFlickNoteCount;
                return 
                "fileName =" + fileName + ", " +
                "total notes = " + total + ", " +
                "ticPer = " + ticksPerQuarter + " (" +
                "tap " + NumTapNotes + "/" +
                "long " + NumSustainedNotes + ", " +
                "longTotal" + longTotal + ") (" +

                "flick " + NumFlickNotes + "/" +
                "longFlick " + NumLongFlickNotes + ", " +
                "longFlickTotal " + NumLongFlickNoteCount + ") (" +

                "slide " + NumSlideNotes +
                "/ slideTotal" + NumSlideNotesCount + "), " +
                "BPM = " + BeatsPerMinute + ", " +
                "errors = " + NumErrors;
            }
        }
    }

    /// <summary>
    /// Written as the clock frequency of every produced sequence and used as the OtoTempo sample
    /// rate.
    /// </summary>
    public const int    FIXED_SEQUENCE_CLOCK_FREQUENCY  = 48000;
    public const int    FIXED_SEQUENCE_CLOCK_OFFSET     = 0;
    public const int    FIXED_NUM_TRACKS                = 4; // 譜面トラック数 + テンポトラック
    /// <summary>
    /// Evaluates to 5, one past the track count.
    /// </summary>
    public const int    TEMPO_TRACK = FIXED_NUM_TRACKS + 1;  // トラック番号制約

	private const int	LINE1_DOWNER				= (int)NOTE_NUM_MAPPING.TAP_NOTE1 - 1;  // 59
	private const int	LINE1_UPPER					= (int)NOTE_NUM_MAPPING.SLIDE_TURN_R1;
	private const int	LINE2_UPPER					= (int)NOTE_NUM_MAPPING.SLIDE_TURN_R2;
	private const int	LINE3_UPPER					= (int)NOTE_NUM_MAPPING.SLIDE_TURN_R3;
	private const int	LINE4_UPPER					= (int)NOTE_NUM_MAPPING.SLIDE_TURN_R4;

    /// <summary>
    /// SMF上にて、各ラインのノート番号を決定する為に用いられる値<br />
    /// unity上ではノート番号を読みとるだけになるので mapping を定義しておく
    /// </summary>
    public enum NOTE_NUM_MAPPING : int
    {
        /// ライン1
        TAP_NOTE1       =   60,
        FLICK_NOTE1     =   64,
        SLIDE_TURN_L1   =   67,
        SLIDE_BASE1     =   69,
        SLIDE_TURN_R1   =   71,

        /// ライン2
        TAP_NOTE2       =   72,
        FLICK_NOTE2     =   76,
        SLIDE_TURN_L2   =   79,
        SLIDE_BASE2     =   81,
        SLIDE_TURN_R2   =   83,

        /// ライン3
        TAP_NOTE3       =   84,
        FLICK_NOTE3     =   88,
        SLIDE_TURN_L3   =   91,
        SLIDE_BASE3     =   93,
        SLIDE_TURN_R3   =   95,

        /// ライン4
        TAP_NOTE4       =   96,
        FLICK_NOTE4     =   100,
        SLIDE_TURN_L4   =   103,
        SLIDE_BASE4     =   105,
        SLIDE_TURN_R4   =   107,

        /// <summary>
        /// Above LINE4_UPPER, so CheckLineNum puts drum rolls in slot 15.
        /// </summary>
        DRUM_ROLL		= 	108,

        /// <summary>
        /// Below LINE1_DOWNER, so tempo markers also land in slot 15.
        /// </summary>
        TEMPO_MAP = 48,

        /// <summary>
        /// CheckLineNum special-cases this value and returns slot 8.
        /// </summary>
        PERIOD_FEVER = 53
    };

    /// <summary>
    /// ライン番号を返す
    /// </summary>
    /// <returns>The line number.</returns>
    /// <param name="notenum">Notenum.</param>
    public static int CheckLineNum(int notenum)
	{
		switch ( notenum )
		{
			//Line9
			case 53:
				return 8;

			//Line5の縦
			case  (int)NOTE_NUM_MAPPING.SLIDE_TURN_L1:
			case  (int)NOTE_NUM_MAPPING.SLIDE_TURN_R1:
				return 4;

			//Line6の縦
			case  (int)NOTE_NUM_MAPPING.SLIDE_TURN_L2:
			case  (int)NOTE_NUM_MAPPING.SLIDE_TURN_R2:
				return 5;

			//Line7の縦
			case  (int)NOTE_NUM_MAPPING.SLIDE_TURN_L3:
			case  (int)NOTE_NUM_MAPPING.SLIDE_TURN_R3:
				return 6;

			//Line8の縦
			case  (int)NOTE_NUM_MAPPING.SLIDE_TURN_L4:
			case  (int)NOTE_NUM_MAPPING.SLIDE_TURN_R4:
				return 7;
		}

        // Remaining numbers map by range, e.g. 60 → 0, 95 → 2, 108 → 15. Slot 15 is the last index
        // of the 16-slot array in SmfToEventTracks and collects every number outside 60–107.
        if (notenum <= LINE1_DOWNER)    return 15;
        else if (notenum <= LINE1_UPPER)	return 0;
        else if (notenum <= LINE2_UPPER)    return 1;
        else if (notenum <= LINE3_UPPER)    return 2;
        else if (notenum <= LINE4_UPPER)    return 3;
        else return 15;
    }

    /// <summary>
    /// Builds the OtoTempo with the fixed 48000 clock, then overwrites SampleRate with the
    /// sampleRate argument.
    /// </summary>
    protected static OtoTempo _otoTempo(SetTempoEvent tempo, int sampleRate = FIXED_SEQUENCE_CLOCK_FREQUENCY)
    {
        OtoTempo otoTempo = OtoTempo.CreateOtoTempo(FIXED_SEQUENCE_CLOCK_FREQUENCY, tempo.ticksPerQuarterNote, tempo.microsecPerQuarterNote, tempo.timeSignatureNumerator, tempo.timeSignatureDenominator);
        otoTempo.SampleRate = sampleRate;
        return otoTempo;
    }

    /// <summary>
    /// Prefixes error logs with the track, the position as measure:beat:tick (measure and beat
    /// 1-based, tick within the beat), the raw tick, PPQN and BPM.
    /// </summary>
    protected static string _getErrorBaseString(SetTempoEvent tempo, int trackNum, int tick) // for data export error tracking
    {
        OtoTempo otoTempo = _otoTempo(tempo);

        // 1 tick = 60 / (beat_per_minute) / ticks per beatc
        // (sec / measure) = (sec / beat) * (beat / 1 measure)
        float ticksPerBeat = (float)otoTempo.TicksPerBeat;
        float ticksPerMeasure = ticksPerBeat * tempo.timeSignatureNumerator;

        // Example, assuming TicksPerBeat is 480 and the numerator is 4: tick 2000 gives
        // ticksPerMeasure 1920, measure 2, remainder 80, beat 1 and tick 80, so the position reads
        // "2:1:80".
        int measure = tick / (int)ticksPerMeasure + 1;
        int remainder = tick % (int)ticksPerMeasure;
        float position = remainder / (float)otoTempo.TicksPerBeat;
        int beat = remainder % (int)otoTempo.TicksPerBeat;

        int integerAsBeat = (int)Math.Floor(position) + 1;
        string positionString = measure + ":" + integerAsBeat + ":" + beat;

        string s = "変換エラー: track = " + trackNum + ", position = " + positionString + " (" + "measure:beat:tick" + "), tick = " + tick + ", PPQN = " + otoTempo.TicksPerQuarterNote + ", BPM = " + otoTempo.BeatsPerMinute;

        return s;
    }

    /// <summary>
    /// Logs only to Unity's error log; callers append to their error string separately.
    /// </summary>
    protected static void _conversionError(SetTempoEvent tempo, int trackNum, int tick, string message)
    {
        Debug.LogError(_getErrorBaseString(tempo, trackNum, tick) + ", detail: " + message);
    }

    /// <summary>
    /// Applies tempo rules once all tracks are built: each track's tempo map must have exactly one
    /// entry, and its PPQN must be a multiple of 480. On failure, every track keeps its tempo map
    /// but has its events set to null. The list is changed in place and also returned.
    /// </summary>
    protected static List<EventTrack> _invalidateOnError(List<EventTrack> evTracks, ref string error, string error_tail = "\n")
    {
        SetTempoEvent defaultTempo = DefaultTempo();

        bool containsErrorTrack = evTracks.Any(track => track.NumErrors > 0);
        bool containsNullTrack = false;
        bool nonFixedTempoError = false;
        bool non480AlignedTicksPerQuarterNote = false;

        // All tracks share one tempo table, so a table with several entries reports an error once
        // per track.
        for (int iTrack = 0; iTrack < evTracks.Count; ++iTrack)
        {
            EventTrack track = evTracks[iTrack];
            EventSequence seq = track.Sequence;
            int dispTrackId = iTrack + 1;   // 表示用トラック番号は1から始まる

            // check tempo consistency start
            if (seq.tempoMap.Length != 1)
            {
                // An empty map also lands here, since its length is not 1.
                nonFixedTempoError = true;

                foreach(SetTempoEvent t in seq.tempoMap)
                {
                    Debug.Log("mSec/QuaterNote=" + t.microsecPerQuarterNote + ", ");
                }

                string s = "track " + dispTrackId + ": テンポ情報が複数存在します。1sequenceあたり1テンポ情報を入力をしてください";
                _conversionError(defaultTempo, dispTrackId, 0, s);
                error += s + error_tail;
            }
            else
            {
                SetTempoEvent firstTempo = seq.tempoMap[0];
                // For example, PPQN 960 passes and 240 fails.
                int ppqnMod480 = firstTempo.ticksPerQuarterNote % 480;
                non480AlignedTicksPerQuarterNote = ppqnMod480 != 0;

                if (non480AlignedTicksPerQuarterNote)
                {
                    string s = "Pulses per quarter note (PPQN)が480の倍数でなければなりません。";
                    _conversionError(firstTempo, dispTrackId, 0, s);
                    error += s + error_tail;
                }
            }
            // check tempo consistency end
        }

        bool sequenceEventsWereInvalidated = containsNullTrack || nonFixedTempoError || non480AlignedTicksPerQuarterNote;

        if (sequenceEventsWereInvalidated)
        {
            // EventTrack is a struct, so each list entry is copied, changed and stored back;
            // without the write-back the null would be lost.
            for (int i = 0; i < evTracks.Count; ++i)
            {
                EventTrack track = evTracks[i];
                track.Sequence.events = null;
                evTracks[i] = track;
            }

            Debug.Log("containsErrorTrack=" + containsErrorTrack + "," + evTracks.Count);
            Debug.Log("containsNullTrack=" + containsNullTrack);
            Debug.Log("nonFixedTempoError=" + nonFixedTempoError);
            Debug.Log("non480AlignedTicksPerQuarterNote=" + non480AlignedTicksPerQuarterNote);

            // Track 0, tick 0 and the default tempo give this summary message a fixed position
            // prefix.
            _conversionError(defaultTempo, 0, 0, "sequence events in the OtoJsonContainer asset are suppressed due to the conversion error(s)");
        }
        return evTracks;
    }

    /// <summary>
    /// Note解析
    /// </summary>
    protected static OtoEventData.Event _noteToEvent(SetTempoEvent tempo, Note note, int ticksPerQuarterNote, int trackNum)
    {
        // These flags are combined at the end of the method: any false flag turns the result into
        // INVALID, even after a case has already set a type.
        bool        noteOnIsValid           = note.NoteOn  >= 0;
        bool        noteOffIsValid          = note.NoteOff >= 0;
        bool        noteHasLength           = note.NoteOff >= note.NoteOn;
        bool        noteIsQuantized         = false;
        bool        noteNumIsMappedToEventType  = false;
        int         noteLength              = note.NoteOff - note.NoteOn;

        noteIsQuantized = true;

        if (!noteOnIsValid)
        {
            _conversionError(tempo, trackNum, note.NoteOff, "noteのスタート位置が不正です (Line:" + trackNum + " note:(" + note.NoteOn + "~" + note.NoteOff + ") note番号=" + note.NoteNum);
        }
        if ( !noteHasLength )
        {
            _conversionError( tempo, trackNum, note.NoteOn, "inverted Note On/Off" );
        }

        // The shortest allowed length is one eighth of a quarter note; with PPQN 480 that is 60
        // ticks. Exactly 60 ticks makes a tap or flick, more than 60 makes a sustained note or
        // long flick, and less is an error.
        int NOTE_LEN = ticksPerQuarterNote / 8;
        int LONG_MIN_NOTE_LEN = NOTE_LEN;

		OtoEventData.Event ev;
		ev = new OtoEventData.Event();
		ev.type = EVENT_TYPE.INVALID;	//EventType
		// The slot number comes from CheckLineNum, not from the MIDI channel.
		ev.lineNum = note.LineNumber;

        bool isShortNote = (noteLength == NOTE_LEN);

		switch ((NOTE_NUM_MAPPING)note.NoteNum)
		{
			//四角(単押し)
			case NOTE_NUM_MAPPING.TAP_NOTE1:
			case NOTE_NUM_MAPPING.TAP_NOTE2:
			case NOTE_NUM_MAPPING.TAP_NOTE3:
			case NOTE_NUM_MAPPING.TAP_NOTE4:

			if (isShortNote)
			{
				if ( note.NoteNum == (int)NOTE_NUM_MAPPING.TAP_NOTE1 ||  note.NoteNum == (int)NOTE_NUM_MAPPING.TAP_NOTE4 )
                {//両端判定なし
					ev.type = EVENT_TYPE.TAP_NOTE_NOBOUND;
				}
				else
				{
					ev.type = EVENT_TYPE.TAP_NOTE;
				}
				
				// Single-point event: from and to both hold the note-on tick.
				ev.spans.from = note.NoteOn;
				ev.spans.to = note.NoteOn;
				noteNumIsMappedToEventType = true;
			}
			else if ( noteLength >= LONG_MIN_NOTE_LEN )
			{
                ev.type = EVENT_TYPE.SUSTAINED_NOTE;
                ev.spans.from = note.NoteOn;
				ev.spans.to = note.NoteOff;
				noteNumIsMappedToEventType = true;
			}
			else
			{
                Debug.LogError("noteLen Error Len=" + noteLength + ", need:" + LONG_MIN_NOTE_LEN);
				_conversionError( tempo, trackNum, note.NoteOn, "invalid long note length = " + noteLength );
			}
			break;

			//三角(フリック)
			case NOTE_NUM_MAPPING.FLICK_NOTE1:
			case NOTE_NUM_MAPPING.FLICK_NOTE2:
			case NOTE_NUM_MAPPING.FLICK_NOTE3:
			case NOTE_NUM_MAPPING.FLICK_NOTE4:
			if ( isShortNote )
			{
				ev.type = EVENT_TYPE.FLICK_NOTE_A;
				ev.spans.from = note.NoteOn;
				ev.spans.to = note.NoteOn;
				noteNumIsMappedToEventType = true;
			}
			else if ( noteLength >= LONG_MIN_NOTE_LEN )
			{
				ev.type = EVENT_TYPE.SUSTAINED_FLICK;
				ev.spans.from = note.NoteOn;
				ev.spans.to = note.NoteOff;
				noteNumIsMappedToEventType = true;
			}
			else
			{
                Debug.LogError("noteLen Error Len=" + noteLength + ", need:" + LONG_MIN_NOTE_LEN);
				_conversionError(tempo, trackNum, note.NoteOn, "invalid long note length = " + noteLength);
			}
			break;

			// Fever periods and drum rolls keep their full span, with no length check.
			case NOTE_NUM_MAPPING.PERIOD_FEVER:
			ev.type = EVENT_TYPE.PERIOD_FEVER;
			ev.spans.from = note.NoteOn;
			ev.spans.to = note.NoteOff;
			noteNumIsMappedToEventType = true;
			break;

			case NOTE_NUM_MAPPING.DRUM_ROLL:
			ev.type = EVENT_TYPE.DRUM;
			ev.spans.from = note.NoteOn;
			ev.spans.to = note.NoteOff;
			noteNumIsMappedToEventType = true;
			break;

			// Tempo markers are single-point events at the note-on tick.
			case NOTE_NUM_MAPPING.TEMPO_MAP:
			ev.type = EVENT_TYPE.TEMPO_MAPPING;
			ev.spans.from = note.NoteOn;
			ev.spans.to = note.NoteOn;
			noteNumIsMappedToEventType = true;
			break;

			// Slide-base and slide-turn numbers, and any other number without a case, arrive here
			// and leave the type INVALID.
			default:
			Debug.LogError("AnyType" + trackNum + ":" + (NOTE_NUM_MAPPING)note.NoteNum + "," + note.LineNumber + ":" + note.NoteOn + "-" + note.NoteOff);
			break;
		}

        if (! (noteOnIsValid && noteOffIsValid && noteHasLength && noteIsQuantized && noteNumIsMappedToEventType ) )
        {
            Debug.LogWarning("INVALID:\n" +
                " noteOnIsValid=" + noteOnIsValid + "\n" +
                " noteOffIsValid=" + noteOffIsValid + "\n" +
                " noteHasLength=" + noteHasLength + "\n" +
                " noteIsQuantized=" + noteIsQuantized + "\n" +
                " noteNumIsMappedToEventType=" + noteNumIsMappedToEventType);

            ev.type = EVENT_TYPE.INVALID;
        }

        return ev;
    }

	/// <summary>
	/// Fallback tempo: 4/4, 480 PPQN and 1,000,000 µs per quarter note (60 BPM). It seeds key 0 of
	/// the tempo map and positions error messages.
	/// </summary>
	public static SetTempoEvent DefaultTempo()
	{
		SetTempoEvent defaultTempo = new SetTempoEvent();
		defaultTempo.type = EVENT_TYPE.SET_TEMPO;
		defaultTempo.spans.from = 0;
		defaultTempo.spans.to = 0;
		defaultTempo.timeSignatureNumerator = 4;
		defaultTempo.timeSignatureDenominator = 4;
		defaultTempo.ticksPerQuarterNote = 480;
		defaultTempo.microsecPerQuarterNote = 1000000;

		return defaultTempo;
	}
	
	/// <summary>
	/// Returns one EventTrack per MIDI track chunk, minus a leading end-only track. Problems are
	/// appended to error with blank-line separators and counted per track rather than thrown.
	/// </summary>
	public static List<EventTrack> SmfToEventTracks(byte[] smfData, ref string error)
	{
        string NEW_LINE = "\n\n";

        List<OtoMidi.Chunk> smfChunks = OtoMidiReader.SmfReader.Read(smfData);

		Validators.Register();

        List<EventTrack> evTracks = new List<EventTrack>();
        // Tempo state keyed by absolute tick, shared across all chunks; the sorted keys put the
        // final table in tick order.
        var sortedTempoTracks = new SortedDictionary<uint, SetTempoEvent>();


        // tempTime is the key of the latest tempo entry and is not reset between chunks, so each
        // chunk starts from the state the previous one left.
        uint tempTime = 0;
		SetTempoEvent defaultTempo = DefaultTempo();
		sortedTempoTracks[tempTime] = defaultTempo;

        int iChunk = 0;
        int iTrack = 0;

        Debug.Log("Chunk_Length:" + smfChunks.Count);
        foreach (OtoMidi.Chunk chunk in smfChunks)
        {
            // Each chunk counts ticks from zero, summing message deltas into absTime.
            uint absTime = 0;

            if (chunk is OtoMidi.HeaderChunk)
            {
				Debug.Log("HEADER");
                OtoMidi.HeaderChunk headerChunk = (OtoMidi.HeaderChunk)chunk;

				// The header's division replaces the default's PPQN at key 0; later tempo entries
				// copy it forward.
				SetTempoEvent temp1 = sortedTempoTracks[0];

				temp1.ticksPerQuarterNote = headerChunk.Division;
				sortedTempoTracks[0] = temp1;
            }
            else if (chunk is OtoMidi.TrackChunk)
            {
                var rawTrack = (OtoMidi.TrackChunk)chunk;
                var events = new List<OtoEventData.Event>();

				EventTrack evTrack = new EventTrack();


				var drawnLines = new List<int>();

                int exists = 0;
                // If the first converted track held nothing but an end marker, it is dropped
                // later, so numbering shifts: with exists = 1, the second track chunk (iTrack 1)
                // becomes track 1.
                if (evTracks.Count > 0 && evTracks[0].Sequence.events.Length == 1 && evTracks[0].Sequence.events[0].type == EVENT_TYPE.END_OF_SEQUENCE)
                {
                    exists = 1;
                }

                int currentOtojsonTrackNum = (iTrack + 1 - exists);

                Debug.Log("Track" + currentOtojsonTrackNum + "_" + exists);

                // Gives 16 slots, one per value CheckLineNum can return (0–8 and 15 are used).
                const int MAX_LINE_NUM = OtoMidiConverter.FIXED_NUM_TRACKS * 4;
                var notes = new Note[MAX_LINE_NUM];
                var pendingNote = Note.Invalid;
                for (int j = 0; j < MAX_LINE_NUM; ++j)
                {
                    notes[j] = Note.Invalid;
                }

                foreach (OtoMidi.MidiEvent midiEv in rawTrack.Events)
                {
                    OtoMidi.MidiMessage message = midiEv.Message;
                    absTime += midiEv.DeltaTime;

                    if (message is OtoMidi.SetTempoMetaEvent)
					{
                        OtoMidi.SetTempoMetaEvent setTempoEvent = (OtoMidi.SetTempoMetaEvent)message;
                        // A new tempo entry copies the latest one and changes only the tempo, so
                        // PPQN and time signature carry over. A tempo event at the same tick as
                        // the latest entry overwrites it instead of adding one: a tempo at tick 0
                        // replaces the default at key 0, and the table keeps one entry.
                        SetTempoEvent temp = sortedTempoTracks[tempTime];
                        temp.spans.from = (int)absTime;
                        temp.spans.to = (int)absTime;
                        temp.microsecPerQuarterNote = setTempoEvent.MicrosecPerQuarterNote;

						//ticksPerQuarterNote % 8
						uint convert = (uint)temp.ticksPerQuarterNote % 8;
						if (  convert != 0)
						{
							error += "Pulses per quarter note (PPQN)が8の倍数でなければなりません。" + NEW_LINE;
							evTrack.NumErrors += 1;
						}

						//tempTimeに記録する
						tempTime = absTime;

                        //変動に対応
                        sortedTempoTracks[tempTime] = temp;
                    }
                    else if (message is OtoMidi.TimeSignatureMetaEvent)
                    {
                        OtoMidi.TimeSignatureMetaEvent timeSignatureEvent = (OtoMidi.TimeSignatureMetaEvent)message;

                        // Same copy-forward scheme as for tempo, changing only the time signature.
                        SetTempoEvent temp = sortedTempoTracks[tempTime];
                        temp.spans.from = (int)absTime;
                        temp.spans.to = (int)absTime;
                        temp.timeSignatureNumerator = timeSignatureEvent.Numerator;
                        temp.timeSignatureDenominator = timeSignatureEvent.HumanReadableDenominator;

                        tempTime = absTime;
                        sortedTempoTracks[tempTime] = temp;
                    }
                    else if (message is OtoMidi.NoteMessage)
                    {
                        OtoMidi.NoteMessage noteMessage = (OtoMidi.NoteMessage)message;

                        SetTempoEvent temp = sortedTempoTracks[tempTime];

                        int lineNum = CheckLineNum(noteMessage.NoteNum);
                        // Note is a struct, so this is a copy; it is written back into the slot
                        // after the message is handled.
                        var note = notes[lineNum];
                        note.LineNumber = lineNum;
                        // Channel is overwritten with the slot number, so the error text below
                        // prints the slot.
                        note.Channel = lineNum;
                        note.NoteNum = noteMessage.NoteNum;
                        note.Velocity = noteMessage.Velocity;

                        if (!drawnLines.Contains(note.LineNumber))
                        {
                            drawnLines.Add(note.LineNumber);
                        }

                        // A note-on with velocity 0 is treated as a note-off, as in standard MIDI.
                        bool isNoteOn = (noteMessage is OtoMidi.NoteOnMessage && noteMessage.Velocity == 0);
                        if (noteMessage is OtoMidi.NoteOffMessage || isNoteOn)
                        {
                            SetTempoEvent t = sortedTempoTracks[tempTime];
                            note.NoteOff = (int)absTime;

                            evTrack.ticksPerQuarter = t.ticksPerQuarterNote;

                            // The span runs from the slot's stored NoteOn to the current tick. If
                            // no note-on was seen, NoteOn is -1 and _noteToEvent reports it.
                            OtoEventData.Event ev = _noteToEvent(temp, note, t.ticksPerQuarterNote, currentOtojsonTrackNum);
                            events.Add(ev);

                            // Tallies by final type. INVALID events are still added to the list,
                            // and each is also counted as an error.
                            switch (ev.type)
                            {
                                case EVENT_TYPE.TAP_NOTE:
                                case EVENT_TYPE.TAP_NOTE_NOBOUND:
                                    evTrack.NumTapNotes++;
                                    break;
                                case EVENT_TYPE.FLICK_NOTE_A:
                                    evTrack.NumFlickNotes++;
                                    break;

                                // DRUM has no case and is not counted.
                                case EVENT_TYPE.SUSTAINED_FLICK:
                                    evTrack.NumLongFlickNotes++;
                                    evTrack.NumLongFlickNoteCount += 2;
                                    break;

                                case EVENT_TYPE.SUSTAINED_NOTE:
                                    evTrack.NumSustainedNotes++;
                                    evTrack.NumSustainedNoteCount += 2;
                                    break;

                                case EVENT_TYPE.PERIOD_FEVER:
                                case EVENT_TYPE.TEMPO_MAPPING:
                                    break;

                                case EVENT_TYPE.INVALID:
                                    error += note.Channel + "定義されていない音階が使用されている可能性があります。(ノート番号:" + note.NoteNum + ",  位置:" + note.NoteOn + "-" + note.NoteOff + ")" + NEW_LINE;
                                    evTrack.NumErrors += 1;
                                    break;
                            }

                            // reset for next sequence
                            note = Note.Invalid;
                            pendingNote = Note.Invalid;
                        }
                        else if (noteMessage is OtoMidi.NoteOnMessage)
                        {
                            // Both branches record the current tick as NoteOn and remember the
                            // note as pending.
                            if (pendingNote.NoteOn != Note.INVALID && pendingNote.Channel != note.Channel)
                            {
                                note.NoteOn = (int)absTime;
                                pendingNote = note;
                            }
                            else
                            {
                                note.NoteOn = (int)absTime;
                                pendingNote = note;
                            }
                        }

                        notes[lineNum] = note;
                    }
                    else if (message is OtoMidi.ProgramChangeMessage)
                    {
                        // discard
                    }
                    else if (message is OtoMidi.EndOfTrackMetaEvent)
                    {
                        // Each end-of-track meta event adds a single-point marker at its tick. A
                        // track whose only event is this marker is what the leading-track check
                        // looks for.
                        OtoEventData.Event ev;
                        ev = new OtoEventData.Event();
                        ev.type = EVENT_TYPE.END_OF_SEQUENCE;
                        ev.spans.from = (int)absTime;
                        ev.spans.to = (int)absTime;

                        events.Add(ev);
                    }
                }

                // Warns for each index, from 0 up to the number of distinct lines used, that
                // received no note.
                for (int c = 0; c < drawnLines.Count; c++)
                {
                    bool foundSameNum = false;
                    foreach (int i in drawnLines)
                    {
                        if (c == i)
                        {
                            foundSameNum = true;
                        }
                    }
                    if (!foundSameNum)
                    {
                        Debug.LogWarning("Track" + iTrack + ":ライン" + c + "が空です。");
                    }
                }

                evTrack.Sequence.clockFrequency = OtoMidiConverter.FIXED_SEQUENCE_CLOCK_FREQUENCY;
                evTrack.Sequence.clockOffset = OtoMidiConverter.FIXED_SEQUENCE_CLOCK_OFFSET;
                evTrack.Sequence.events = events.ToArray();

                // The BPM reported for the track comes from the latest tempo entry, not the first.
                SetTempoEvent latestTempo = sortedTempoTracks[tempTime];
                OtoTempo otoTempo = OtoTempo.CreateOtoTempo(OtoMidiConverter.FIXED_SEQUENCE_CLOCK_FREQUENCY, latestTempo.ticksPerQuarterNote, latestTempo.microsecPerQuarterNote, latestTempo.timeSignatureNumerator, latestTempo.timeSignatureDenominator);
                otoTempo.SampleRate = evTrack.Sequence.clockFrequency;

                evTrack.BeatsPerMinute = otoTempo.BeatsPerMinute;
                
                evTracks.Add(evTrack);

                iTrack++;
            }
            else
            {
				Debug.Log("DummyTempo");
                // Any chunk that is neither header nor track only adds an error message; iChunk
                // still advances.
                error += ("予期せぬChunk情報が入力されました。 Broken SMF file. chunk index = " + iChunk + NEW_LINE);
            }


            iChunk++;
        }

        // 1行目がファイル終端情報だけだったら削除
        if (evTracks.Count > 0)
        {
            // Drops the end-only leading track, matching the shift applied to track numbers above.
            if (evTracks[0].Sequence.events.Length == 1 && evTracks[0].Sequence.events[0].type == EVENT_TYPE.END_OF_SEQUENCE)
            {
                evTracks.RemoveAt(0);
            }
        }

        // conver tempo track
        SetTempoEvent[] tempoEventTable = sortedTempoTracks.Values.ToArray();

        for (int i = 0; i < evTracks.Count; ++i)
        {
			// Struct copy, change and write back, as in _invalidateOnError.
			EventTrack ev = evTracks[i];
			ev.Sequence.tempoMap = tempoEventTable;
            evTracks[i] = ev;
		}

		// Runs last so it sees the complete shared tempo table.
		evTracks = _invalidateOnError(evTracks, ref error, NEW_LINE);
		
		return evTracks;
	}
}
