/*
 * Defines the MIDI messages that track events carry, and MidiEvent, which pairs a delta time with
 * one message. MidiMessage.Create turns a status byte into an empty instance of the matching
 * class. The base constructor then sizes Data from that class's DataLength, and each class reads
 * its fields from fixed Data positions. Channel voice classes take the channel from the low nibble
 * of Status, while meta event classes all keep the type META_EVENT and are told apart by Subtype.
 * ToString builds a tag from the type or subtype name plus a per-class _dataAsString, which
 * subclasses override to show decoded fields instead of raw hex.
 */
using System;
using System.Linq;
using System.Text;

namespace OtoMidi {
    /// <summary>
    /// MIDIイベントのMIDIメッセージの基底クラス
    /// </summary>
    public abstract class MidiMessage {
        /// <summary>
        /// Values match status bytes. Channel voice types give only the high nibble, because the
        /// low nibble carries the channel, while system types use the whole byte.
        /// </summary>
        public enum TYPE {
            INVALID = 0x00,
            NOTE_OFF = 0x80,
            NOTE_ON = 0x90,
            POLYPHONIC_KEY_PRESSURE = 0xa0,
            CONTROL_CHANGE = 0xb0,
            PROGRAM_CHANGE = 0xc0,
            CHANNEL_PRESSURE = 0xd0,
            PITCH_WHEEL_CHANGE = 0xe0,
            SYSTEM_EXCLUSIVE = 0xf0,
            MIDI_TIME_CODE_QUARTER_FRAME = 0xf1,
            SONG_POSITION_POINTER = 0xf2,
            SONG_SELECT = 0xf3,
            UNDEFINED_F4 = 0xf4,
            UNDEFINED_F5 = 0xf5,
            TUNE_REQUEST = 0xf6,
            END_OF_EXCLUSIVE = 0xf7,
            TIMING_CLOCK = 0xf8,
            UNDEFINED_F9 = 0xf9,
            START = 0xfa,
            CONTINUE = 0xfb,
            STOP = 0xfc,
            UNDEFINED_FD = 0xfd,
            ACTIVE_SENSING = 0xfe,
            META_EVENT = 0xff,
        }
        /// <summary>
        /// Each concrete class returns a constant, which ToString prints by name. Every meta class
        /// reports META_EVENT through MidiMetaEvent.
        /// </summary>
        public abstract TYPE Type { get; }

        /// <summary>
        /// メッセージで固有のステータスバイト
        /// </summary>
        public byte Status;
        
        /// <summary>
        /// メッセージのデータバイト
        /// </summary>
        public byte[] Data;
        /// <summary>
        /// The base constructor reads this to allocate Data before any derived constructor runs, so
        /// an override can only use state already set at that point. The fixed-size classes return
        /// constants.
        /// </summary>
        public abstract int DataLength { get; }

        /// <summary>
        /// For the variable-length classes Data is still null here, so their DataLength returns 0
        /// and Data starts as an empty array.
        /// </summary>
        public MidiMessage() {
            Data = new byte[DataLength];
        }

        /// <summary>
        /// 指定したステータスバイトがチャンネルメッセージであるか
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static bool IsChannelVoiceMessage(byte status) {
            // Masks off the channel nibble, so 0x93 is tested as 0x90 and returns true. Every
            // status from 0x00 to 0x7f, and from 0xf0 upward, returns false.
            switch (status & 0xf0) {
                case 0x80: // NOTE_OFF;
                case 0x90: // NOTE_ON;
                case 0xa0: // POLYPHONIC_KEY_PRESSURE;
                case 0xb0: // CONTROL_CHANGE; CHANNEL_MODE_MESSAGE
                case 0xc0: // PROGRAM_CHANGE;
                case 0xd0: // CHANNEL_PRESSURE;
                case 0xe0: // PITCH_WHEEL_CHANGE;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 指定したステータスバイトをもとに新しいメッセージを作成
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static MidiMessage Create(byte status) {
            // Channel voice statuses are masked before the lookup, and all others are used whole.
            // For example, 0x93 becomes 0x90 and yields a NoteOnMessage, while 0xf2 stays 0xf2 and
            // yields a SongPositionPointerMessage. 0xf4, 0xf5, 0xf8 through 0xff, and bytes below
            // 0x80 have no case and return null. The new message's Status is not set, so Channel
            // reads 0 until Status is assigned.
            switch ((TYPE)(IsChannelVoiceMessage(status) ? (status & 0xf0) : status)) {
                case TYPE.NOTE_OFF:
                    return new NoteOffMessage();
                case TYPE.NOTE_ON:
                    return new NoteOnMessage();
                case TYPE.POLYPHONIC_KEY_PRESSURE:
                    return new PolyphonicKeyPressureMessage();
                case TYPE.CONTROL_CHANGE:
                    return new ControlChangeMessage();
                case TYPE.PROGRAM_CHANGE:
                    return new ProgramChangeMessage();
                case TYPE.CHANNEL_PRESSURE:
                    return new ChannelPressureMessage();
                case TYPE.PITCH_WHEEL_CHANGE:
                    return new PitchWheelChangeMessage();
                case TYPE.SYSTEM_EXCLUSIVE:
                    return new SystemExclusiveMessage();
                case TYPE.MIDI_TIME_CODE_QUARTER_FRAME:
                    return new MidiTimeCodeQuarterFrameMessage();
                case TYPE.SONG_POSITION_POINTER:
                    return new SongPositionPointerMessage();
                case TYPE.SONG_SELECT:
                    return new SongSelectMessage();
                case TYPE.TUNE_REQUEST:
                    return new TuneRequestMessage();
                case TYPE.END_OF_EXCLUSIVE:
                    return new EndOfExclusiveMessage();
            }
            return null;
        }

        /// <summary>
        /// データバイトをlittle endianで14bit値として解釈
        /// </summary>
        protected int _dataAsUInt14LE {
            get {
                uint result = 0;
                // The first byte supplies the low seven bits and the second byte the high seven,
                // each masked to 7 bits; Data {0x00, 0x40} gives 0x40 << 7 = 8192.
                result |= ((uint)(Data[1] & 0x7f)) << 7;
                result |= ((uint)(Data[0] & 0x7f)) << 0;
                return (int)result;
            }
        }

        /// <summary>
        /// データバイトをbig endianで16bit値として解釈
        /// </summary>
        protected int _dataAsUInt16BE {
            get {
                uint result = 0;
                // Data {0x01, 0x02} gives 0x0102 = 258.
                result |= ((uint)Data[0]) << 8;
                result |= ((uint)Data[1]) << 0;
                return (int)result;
            }
        }

        /// <summary>
        /// データバイトをbig endianで24bit値として解釈
        /// </summary>
        protected int _dataAsUInt24BE {
            get {
                uint result = 0;
                // Data {0x07, 0xa1, 0x20} gives 0x07a120 = 500000.
                result |= ((uint)Data[0]) << 16;
                result |= ((uint)Data[1]) << 8;
                result |= ((uint)Data[2]) << 0;
                return (int)result;
            }
        }
        
        public override string ToString() {
            // The type is printed by enum name and followed by the class's field text. A
            // NoteOnMessage with Status 0x90 and Data {60, 100} dumps as <NOTE_ON channel=1
            // noteNum=60 velocity=100/>.
            return "<" + Type + _dataAsString + "/>";
        }

        /// <summary>
        /// The default dump lists Data as lowercase two-digit hex separated by spaces, for example
        /// data="3c 64", and is empty when Data has no bytes.
        /// </summary>
        protected virtual string _dataAsString {
            get {
                string result = string.Empty;
                if (Data.Length > 0) {
                    result = " data=\"";
                    result += string.Join(" ", Data.Select(d => d.ToString("x2")).ToArray());
                    result += "\"";
                }
                return result;
            }
        }
    }

    /// <summary>
    /// チャンネルボイスメッセージの抽象基底クラス
    /// </summary>
    public abstract class ChannelVoiceMessage : MidiMessage {
        public int Channel {
            get {
                // Status 0x9a gives channel 10, and HumanReadableChannel gives 11.
                return Status & 0xf;
            }
        }
        public int HumanReadableChannel {
            get {
                // One-based channel number for display, used by the channel text in every channel
                // voice dump.
                return Channel + 1;
            }
        }
        protected string _channelAsString {
            get {
                return " channel=" + HumanReadableChannel;
            }
        }

        /// <summary>
        /// Puts the channel before the base hex dump; subclasses with named fields replace this
        /// with their own text.
        /// </summary>
        protected override string _dataAsString {
            get {
                return _channelAsString + base._dataAsString;
            }
        }
    }

    public abstract class NoteMessage : ChannelVoiceMessage {
        public override int DataLength {
            get {
                return 2;
            }
        }
        /// <summary>
        /// Data[0] is the note number and Data[1] the velocity, both as raw byte values.
        /// </summary>
        public int NoteNum {
            get {
                return Data[0];
            }
        }
        public int Velocity {
            get {
                return Data[1];
            }
        }

        protected override string _dataAsString {
            get {
                // Note messages drop the hex dump and print only the named fields.
                return _channelAsString + " noteNum=" + NoteNum + " velocity=" + Velocity;
            }
        }
    }

    public class NoteOffMessage : NoteMessage {
        public override TYPE Type {
            get {
                return TYPE.NOTE_OFF;
            }
        }
    }

    public class NoteOnMessage : NoteMessage {
        public override TYPE Type {
            get {
                return TYPE.NOTE_ON;
            }
        }
    }

    /// <summary>
    /// Reuses NoteMessage's two-byte layout, so the key is read through NoteNum and the pressure
    /// value through Velocity.
    /// </summary>
    public class PolyphonicKeyPressureMessage : NoteMessage {
        public override TYPE Type {
            get {
                return TYPE.POLYPHONIC_KEY_PRESSURE;
            }
        }
    }

    /// <summary>
    /// Derives from ChannelVoiceMessage, so it has a Channel property and its dump includes the
    /// channel.
    /// </summary>
    public class ControlChangeMessage : ChannelVoiceMessage {
        public override TYPE Type {
            get {
                return TYPE.CONTROL_CHANGE;
            }
        }
        public override int DataLength {
            get {
                return 2;
            }
        }

        /// <summary>
        /// Data[0] holds the controller number and Data[1] its value.
        /// </summary>
        public int CCNum {
            get {
                return Data[0];
            }
        }
        public int CCVal {
            get {
                return Data[1];
            }
        }

        /// <summary>
        /// Replaces the hex dump with the decoded fields, for example channel=1 ccNum=7 ccVal=100.
        /// </summary>
        protected override string _dataAsString {
            get {
                return _channelAsString + " ccNum=" + CCNum + " ccVal=" + CCVal;
            }
        }
    }

    public class ProgramChangeMessage : ChannelVoiceMessage {
        public override TYPE Type {
            get {
                return TYPE.PROGRAM_CHANGE;
            }
        }
        /// <summary>
        /// One data byte holds the program number, so Data has length 1 and ProgramNum reads
        /// Data[0].
        /// </summary>
        public override int DataLength {
            get {
                return 1;
            }
        }
        public int ProgramNum {
            get {
                return Data[0];
            }
        }

        protected override string _dataAsString {
            get {
                return _channelAsString + " programNum=" + ProgramNum;
            }
        }
    }

    public class ChannelPressureMessage : ChannelVoiceMessage {
        public override TYPE Type {
            get {
                return TYPE.CHANNEL_PRESSURE;
            }
        }
        public override int DataLength {
            get {
                return 1;
            }
        }
        /// <summary>
        /// A single pressure byte for the whole channel, with no note number.
        /// </summary>
        public int Pressure {
            get {
                return Data[0];
            }
        }

        protected override string _dataAsString {
            get {
                return _channelAsString + " pressure=" + Pressure;
            }
        }
    }

    public class PitchWheelChangeMessage : ChannelVoiceMessage {
        public override TYPE Type {
            get {
                return TYPE.PITCH_WHEEL_CHANGE;
            }
        }
        public override int DataLength {
            get {
                return 2;
            }
        }
        /// <summary>
        /// Uses the little-endian 7+7-bit reading, so the value ranges from 0 to 16383.
        /// </summary>
        public int Change {
            get {
                return _dataAsUInt14LE;
            }
        }

        /// <summary>
        /// Prints the combined 14-bit value instead of the two raw bytes.
        /// </summary>
        protected override string _dataAsString {
            get {
                return _channelAsString + " change=" + Change;
            }
        }
    }

    public class SystemExclusiveMessage : MidiMessage {
        public override TYPE Type {
            get {
                return TYPE.SYSTEM_EXCLUSIVE;
            }
        }
        /// <summary>
        /// Follows whatever array is assigned to Data, starting from the empty array the base
        /// constructor creates. With no _dataAsString override, it dumps its payload as hex.
        /// </summary>
        public override int DataLength {
            get {
                return Data == null ? 0 : Data.Length;
            }
        }
    }

    /// <summary>
    /// タイムコーディングメッセージ
    /// </summary>
    public class MidiTimeCodeQuarterFrameMessage : MidiMessage {
        public override TYPE Type {
            get {
                return TYPE.MIDI_TIME_CODE_QUARTER_FRAME;
            }
        }
        public override int DataLength {
            get {
                return 1;
            }
        }
        public int MessageType {
            get {
                // Bits 4 to 6 of the single data byte give MessageType and the low four bits give
                // Values; 0x35 gives type 3 and values 5.
                return (Data[0] >> 4) & 0x7;
            }
        }
        public int Values {
            get {
                return (Data[0] >> 0) & 0xf;
            }
        }

        protected override string _dataAsString {
            get {
                return " messageType=" + MessageType + " values=" + Values;
            }
        }
    }
    
    /// <summary>
    /// ソングポジションポインタメッセージ（ソングの上での現在位置。ビート数で表現。1ビートは16分音符）
    /// </summary>
    public class SongPositionPointerMessage : MidiMessage {
        public override TYPE Type {
            get {
                return TYPE.SONG_POSITION_POINTER;
            }
        }
        public override int DataLength {
            get {
                return 2;
            }
        }
        public int PositionInBeats {
            get {
                // Two 7-bit bytes, low byte first; Data {0x10, 0x01} gives 0x01 << 7 | 0x10 = 144.
                return _dataAsUInt14LE;
            }
        }

        protected override string _dataAsString {
            get {
                return " positionInBeats=" + PositionInBeats;
            }
        }
    }

    /// <summary>
    /// ソングセレクトメッセージ
    /// </summary>
    public class SongSelectMessage : MidiMessage {
        public override TYPE Type {
            get {
                return TYPE.SONG_SELECT;
            }
        }
        public override int DataLength {
            get {
                return 1;
            }
        }
        public int SongNumber {
            get {
                return Data[0];
            }
        }

        protected override string _dataAsString {
            get {
                return " songNumber=" + SongNumber;
            }
        }
    }

    /// <summary>
    /// チューンリクエスト
    /// </summary>
    public class TuneRequestMessage : MidiMessage {
        public override TYPE Type {
            get {
                return TYPE.TUNE_REQUEST;
            }
        }
        /// <summary>
        /// With no data bytes the default dump adds nothing, so the result is
        /// &lt;TUNE_REQUEST/&gt;.
        /// </summary>
        public override int DataLength {
            get {
                return 0;
            }
        }
    }
    
    /// <summary>
    /// エンドオブエクスクルーシブメッセージ
    /// </summary>
    public class EndOfExclusiveMessage : MidiMessage {
        public override TYPE Type {
            get {
                return TYPE.END_OF_EXCLUSIVE;
            }
        }
        public override int DataLength {
            get {
                return 0;
            }
        }
    }


    /* ----- Meta ----- */
    
    /// <summary>
    /// MIDIメタイベントのメッセージ
    /// </summary>
    public abstract class MidiMetaEvent : MidiMessage {
        /// <summary>
        /// Values are the byte that follows 0xff in a meta event. Create has no case for any of
        /// them, because status 0xff returns null there.
        /// </summary>
        public enum SUBTYPE {
            SEQUENCE_NUMBER = 0x00,                         // FF 00 02 ssss （sssは2バイトの数）
            TEXT = 0x01,
            COPYRIGHT = 0x02,
            SEQUENCE_TRACK_NAME = 0x03,
            INSTRUMENT_NAME = 0x04,
            LYRIC = 0x05,
            MARKER = 0x06,
            CUE_POINT = 0x07,
            MIDI_CHANNEL_PREFIX = 0x20,                    // FF 20 01 cc （ccは1バイトのMIDIチャンネル）
            MIDI_PORT = 0x21,
            END_OF_TRACK = 0x2f,                           // FF 2F 00
            SET_TEMPO = 0x51,                              // FF 51 03 tttttt（tはテンポの元になる4分音符の長さをマイクロ秒単位で表した3バイト数）
            SMPTE = 0x54,                                  // FF 54 05 aa bb cc dd ee （SMPTEオフセットを示す5バイト．）
            TIME_SIGNATURE = 0x58,                         // FF 58 04 nn dd cc bb（拍子をあらわす4バイト）
            KEY_SIGNATURE = 0x59,                          // FF 59 02 sf mi（調をあらわす2バイト）
            PROPRIETARY = 0x7f,                            // FF 7F len data（len=可変長）
        }

        public override TYPE Type {
            get {
                return TYPE.META_EVENT;
            }
        }

        public abstract SUBTYPE Subtype { get; }

        /// <summary>
        /// Meta dumps print META_ plus the subtype name in place of the META_EVENT type, for
        /// example &lt;META_SET_TEMPO microsecPerQuarterNote=500000/&gt;.
        /// </summary>
        public override string ToString() {
            return "<META_" + Subtype + _dataAsString + "/>";
        }
    }
    
    public abstract class MidiVariableLengthMetaEvent : MidiMetaEvent {
        /// <summary>
        /// Returns 0 while Data is null and otherwise the length of the array currently in Data, so
        /// the payload size is whatever array is assigned.
        /// </summary>
        public override int DataLength {
            get {
                return Data == null ? 0 : Data.Length;
            }
        }
    }

    /// <summary>
    /// テキストや著作権表示がはいるイベント
    /// </summary>
    public abstract class MidiVariableLengthTextMetaEvent : MidiVariableLengthMetaEvent {
        protected static Encoding __encoding;
        /// <summary>
        /// The decoder is created on first use and then shared by every text meta event subclass.
        /// </summary>
        protected static Encoding _encoding {
            get {
                if (__encoding == null) {
                    const bool throwOnIllegalCharacter = true;
                    __encoding = new UTF8Encoding(throwOnIllegalCharacter);
                }
                return __encoding;
            }
        }

        public virtual string Text {
            get {
                // Decodes the whole Data array as UTF-8; an empty array gives an empty string.
                return _encoding.GetString(Data, 0, Data.Length);
            }
        }

        protected override string _dataAsString {
            get {
                return " text=\"" + Text + "\"";
            }
        }
    }

    public abstract class SequenceNumberMetaEvent : MidiMetaEvent {
        public override SUBTYPE Subtype {
            get {
                return SUBTYPE.SEQUENCE_NUMBER;
            }
        }
        /// <summary>
        /// Explicit events read the number from two data bytes, while implied ones carry no data
        /// and take it from ImpliedNumber.
        /// </summary>
        public abstract int Number { get; }
        
        /// <summary>
        /// Explicit and implied events print the same number= text, however Number is obtained.
        /// </summary>
        protected override string _dataAsString {
            get {
                return " number=" + Number;
            }
        }
    }

    /// <summary>
    /// シーケンス番号（データに明示されたもの）
    /// </summary>
    public class ExplicitSequenceNumberMetaEvent : SequenceNumberMetaEvent {
        public override SUBTYPE Subtype {
            get {
                return SUBTYPE.SEQUENCE_NUMBER;
            }
        }
        public override int DataLength {
            get {
                return 2;
            }
        }

        /// <summary>
        /// Reads a big-endian 16-bit value; Data {0x00, 0x07} gives 7.
        /// </summary>
        public override int Number {
            get {
                return _dataAsUInt16BE;
            }
        }
    }

    /// <summary>
    /// シーケンス番号
    /// </summary>
    public class ImpliedSequenceNumberMetaEvent : SequenceNumberMetaEvent {
        public override SUBTYPE Subtype {
            get {
                return SUBTYPE.SEQUENCE_NUMBER;
            }
        }
        public override int DataLength {
            get {
                return 0;
            }
        }

        /// <summary>
        /// Settable only within this assembly. Because DataLength is 0, nothing in Data carries
        /// this number.
        /// </summary>
        public int ImpliedNumber { get; internal set; }
        public override int Number {
            get {
                return ImpliedNumber;
            }
        }
    }

    /// <summary>
    /// テキストイベント
    /// </summary>
    public class TextMetaEvent : MidiVariableLengthTextMetaEvent {
        public override SUBTYPE Subtype {
            get {
                return SUBTYPE.TEXT;
            }
        }
    }

    /// <summary>
    /// 著作権
    /// </summary>
    public class CopyrightMetaEvent : MidiVariableLengthTextMetaEvent {
        public override SUBTYPE Subtype {
            get {
                return SUBTYPE.COPYRIGHT;
            }
        }
    }

    /// <summary>
    /// シーケンス名
    /// </summary>
    public class SequenceTrackNameMetaEvent : MidiVariableLengthTextMetaEvent {
        public override SUBTYPE Subtype {
            get {
                return SUBTYPE.SEQUENCE_TRACK_NAME;
            }
        }
    }

    /// <summary>
    /// インストゥルメント名
    /// </summary>
    public class InstrumentNameMetaEvent : MidiVariableLengthTextMetaEvent {
        public override SUBTYPE Subtype {
            get {
                return SUBTYPE.INSTRUMENT_NAME;
            }
        }
    }

    /// <summary>
    /// 歌詞
    /// </summary>
    public class LyricMetaEvent : MidiVariableLengthTextMetaEvent {
        public override SUBTYPE Subtype {
            get {
                return SUBTYPE.LYRIC;
            }
        }
    }
    
    /// <summary>
    /// マーカー
    /// </summary>
    public class MarkerMetaEvent : MidiVariableLengthTextMetaEvent {
        public override SUBTYPE Subtype {
            get {
                return SUBTYPE.MARKER;
            }
        }
    }

    /// <summary>
    /// キューポイント
    /// </summary>
    public class CuePointMetaEvent : MidiVariableLengthTextMetaEvent {
        public override SUBTYPE Subtype {
            get {
                return SUBTYPE.CUE_POINT;
            }
        }
    }

    /// <summary>
    /// ミディチャンネルのプリフィックス情報
    /// </summary>
    public class MidiChannelPrefixMetaEvent : MidiMetaEvent {
        public override SUBTYPE Subtype {
            get {
                return SUBTYPE.MIDI_CHANNEL_PREFIX;
            }
        }
        public override int DataLength {
            get {
                return 1;
            }
        }
        /// <summary>
        /// The raw data byte, neither masked like ChannelVoiceMessage.Channel nor shifted to a
        /// one-based value.
        /// </summary>
        public int Channel {
            get {
                return Data[0];
            }
        }
        protected override string _dataAsString {
            get {
                return " channel=" + Channel;
            }
        }
    }

    /// <summary>
    /// ポート情報
    /// </summary>
    public class MidiPortMetaEvent : MidiMetaEvent {
        public override SUBTYPE Subtype {
            get {
                return SUBTYPE.MIDI_PORT;
            }
        }
        public override int DataLength {
            get {
                return 1;
            }
        }
        public int Port {
            get {
                return Data[0];
            }
        }
        protected override string _dataAsString {
            get {
                return " port=" + Port;
            }
        }
    }

    /// <summary>
    /// トラック終了を示す
    /// </summary>
    public class EndOfTrackMetaEvent : MidiMetaEvent {
        public override SUBTYPE Subtype {
            get {
                return SUBTYPE.END_OF_TRACK;
            }
        }
        /// <summary>
        /// Carries no data bytes, so it dumps as &lt;META_END_OF_TRACK/&gt;.
        /// </summary>
        public override int DataLength {
            get {
                return 0;
            }
        }
    }
    
    /// <summary>
    /// テンポの変更を行う
    /// </summary>
    public class SetTempoMetaEvent : MidiMetaEvent {
        public override SUBTYPE Subtype {
            get {
                return SUBTYPE.SET_TEMPO;
            }
        }
        public override int DataLength {
            get {
                return 3;
            }
        }
        /// <summary>
        /// 4分音符の長さの値を1マイクロ秒の単位で
        /// </summary>
        public int MicrosecPerQuarterNote {
            get {
                // Three bytes read big-endian; 0x07a120 = 500000 microseconds per quarter note,
                // which is 120 quarter notes per minute.
                return _dataAsUInt24BE;
            }
        }

        protected override string _dataAsString {
            get {
                return " microsecPerQuarterNote=" + MicrosecPerQuarterNote;
            }
        }
    }

    /// <summary>
    /// SMPTE（タイムコード的なもの）
    /// </summary>
    public class SmpteMetaEvent : MidiMetaEvent {
        public override SUBTYPE Subtype {
            get {
                return SUBTYPE.SMPTE;
            }
        }
        public override int DataLength {
            get {
                return 5;
            }
        }
        /// <summary>
        /// The five bytes are read in order as hour, minute, second, frame and subframe, each as a
        /// raw byte value.
        /// </summary>
        public int Hour {
            get {
                return Data[0];
            }
        }
        public int Minute {
            get {
                return Data[1];
            }
        }
        public int Second {
            get {
                return Data[2];
            }
        }
        public int Frame {
            get {
                return Data[3];
            }
        }
        public int Subframe {
            get {
                return Data[4];
            }
        }
        public string Timecode {
            get {
                // Each part is zero-padded to two digits, so bytes 1, 2, 3, 4, 5 give
                // 01:02:03:04:05; a value of 100 or more prints three digits.
                return Hour.ToString("d2") + ":" + Minute.ToString("d2") + ":" + Second.ToString("d2") + ":" + Frame.ToString("d2") + ":" + Subframe.ToString("d2");
            }
        }

        protected override string _dataAsString {
            get {
                return " timecode=" + Timecode;
            }
        }
    }

    /// <summary>
    /// 拍子情報など
    /// </summary>
    public class TimeSignatureMetaEvent : MidiMetaEvent {
        public override SUBTYPE Subtype {
            get {
                return SUBTYPE.TIME_SIGNATURE;
            }
        }
        public override int DataLength {
            get {
                return 4;
            }
        }

        /// <summary>
        /// Data holds, in order, the numerator, the denominator exponent, the MIDI clocks per
        /// metronome click and the 32nd notes per quarter note, all as raw bytes.
        /// </summary>
        public int Numerator {
            get {
                return Data[0];
            }
        }
        public int DenominatorInPowerOfTwo {
            get {
                return Data[1];
            }
        }
        public int MidiClocksPerMetronomeClick {
            get {
                return Data[2];
            }
        }
        public int Num32ndNotesPerQuarterNote {
            get {
                return Data[3];
            }
        }
        public int HumanReadableDenominator {
            get {
                // The denominator byte is an exponent of two, so 3 gives 1 << 3 = 8.
                return 1 << DenominatorInPowerOfTwo;
            }
        }

        public string HumanReadableSignature {
            get {
                return string.Empty + Numerator + "/" + HumanReadableDenominator;
            }
        }
        protected override string _dataAsString {
            get {
                // Also appends the inherited hex dump, so bytes 6, 3, 24, 8 give signature="6/8"
                // data="06 03 18 08".
                return " signature=\"" + HumanReadableSignature + "\"" + base._dataAsString;
            }
        }
    }

    /// <summary>
    /// 調
    /// </summary>
    public class KeySignatureMetaEvent : MidiMetaEvent {
        public override SUBTYPE Subtype {
            get {
                return SUBTYPE.KEY_SIGNATURE;
            }
        }
        public override int DataLength {
            get {
                return 2;
            }
        }
        public int NumAccidentals {
            get {
                // Both bytes are returned as raw values, with no further interpretation here.
                return Data[0];
            }
        }
        public int KeyMode {
            get {
                return Data[1];
            }
        }

        protected override string _dataAsString {
            get {
                return " numAccidentals=" + NumAccidentals + " keyMode=" + KeyMode;
            }
        }
    }

    /// <summary>
    /// A variable-length payload with no _dataAsString override, so it dumps its bytes as hex.
    /// </summary>
    public class ProprietaryMetaEvent : MidiVariableLengthMetaEvent {
        public override SUBTYPE Subtype {
            get {
                return SUBTYPE.PROPRIETARY;
            }
        }
    }
    
    /// <summary>
    /// デルタタイムとMidiMessageのペア
    /// （マルチトラックのTrackChunkはMidiEventのリストで構成される）
    /// </summary>
    public class MidiEvent {
        /// <summary>
        /// The delta time is kept exactly as given; this class does not convert it to seconds or to
        /// an absolute time.
        /// </summary>
        public uint DeltaTime;
        /// <summary>
        /// Message may be any MidiMessage subclass, meta events included.
        /// </summary>
        public MidiMessage Message;

        public MidiEvent(uint deltaTime, MidiMessage message) {
            DeltaTime = deltaTime;
            Message = message;
        }

        public override string ToString() {
            // Nests the message's own dump inside the event tag; a null Message concatenates as
            // nothing, leaving the body empty.
            return "<event deltaTime=" + DeltaTime + ">" + Message + "</event>";
        }
    }
}
