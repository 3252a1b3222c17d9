/*
 * Models the chunks of a Standard MIDI File: a base class that holds the chunk's order index,
 * four-byte ID and byte length, plus two concrete kinds. HeaderChunk fixes index 0, its own ID and
 * length 6. It stores the format, the track count and the division word, and derives from Division
 * whether delta times are tick-based or time-coded. TrackChunk holds the MidiEvent list for one
 * track, which its constructor leaves unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace OtoMidi {
    /// <summary>
    /// MIDIファイルチャンクの基底クラス
    /// </summary>
    public abstract class Chunk {
        /// <summary>
        /// インデックス
        /// </summary>
        public int Index;
        
        /// <summary>
        /// MIDIファイルフォーマットで固有のチャンクIDを持つ
        /// </summary>
        public readonly byte[] Id;

        /// <summary>
        /// Builds the ID as text by casting each byte to a char and appending the chars in order;
        /// an empty ID gives an empty string.
        /// </summary>
        public string IdString {
            get {
                return Id.Aggregate(string.Empty, (string str, byte b) => str + (char)b);
            }
        }

        /// <summary>
        /// MIDIファイルフォーマットで固有のチャンクの長さをbyte単位で
        /// </summary>
        public uint Length;

        protected Chunk(int index, byte[] id, uint length) {
            this.Index = index;
            this.Id = id;
            this.Length = length;
        }
        
        public override string ToString() {
            return "<chunk id=\"" + IdString + "\" length=" + Length + ">";
        }
    }

    /// <summary>
    /// ヘッダーチャンク
    /// </summary>
    public class HeaderChunk : Chunk {
        /// <summary>
        /// フォーマットタイプ
        /// </summary>
        public enum FILE_FORMAT {
            MIDI_FORMAT_0,
            MIDI_FORMAT_1,
            MIDI_FORMAT_2
        }

        /// <summary>
        /// ヘッダーチャンクのID
        /// </summary>
        public static readonly byte[] ID = {
            0x4D, 0x54, 0x68, 0x64
        };

        /// <summary>
        /// ヘッダーのインデックス（順番的に必ず最初になるため）
        /// </summary>
        public const int INDEX = 0;

        /// <summary>
        /// ヘッダーの長さ（6byte固定）
        /// </summary>
        public const uint LENGTH = 6;

        /// <summary>
        /// フォーマットタイプ
        /// </summary>
        public ushort Format;

        /// <summary>
        /// トラック数
        /// </summary>
        public ushort NumTracks;

        /// <summary>
        /// デルタタイムの分解能を表す
        /// </summary>
        public short Division;

        /// <summary>
        /// デルタタイムがテンポに依存するか
        /// </summary>
        public bool UsesTempoDependentDeltaTime {
            get {
                // A Division of zero or more means ticks per quarter note; a negative Division,
                // with the sign bit set, means time-coded delta times.
                return Division >= 0;
            }
        }

        /// <summary>
        /// デルタタイムは秒数で計測されるか
        /// </summary>
        public bool UsesTimeCodedDeltaTime {
            get {
                return Division < 0;
            }
        }

        /// <summary>
        /// 1クオータノート上の時間を示すタイムディビジョン
        /// </summary>
        public ushort TicksPerQuarterNote {
            get {
                // A time-coded header returns 0 instead of a tick count; for example, Division 480
                // gives 480 and Division -1 gives 0.
                return UsesTempoDependentDeltaTime ? (ushort)Division : (ushort)0;
            }
        }


        /// <summary>
        /// The index is passed as the literal 0, matching INDEX.
        /// </summary>
        public HeaderChunk() : base(0, ID, LENGTH) { }

        public override string ToString() {
            return "<chunk id=\"" + IdString + "\" length=" + Length + " format=" + Format + " tracks=" + NumTracks + " division=" + Division + "/>";
        }
    }

    /// <summary>
    /// トラックチャンク
    /// </summary>
    public class TrackChunk : Chunk {
        /// <summary>
        /// トラックチャンクのID
        /// </summary>
        public static readonly byte[] ID = {
            0x4D, 0x54, 0x72, 0x6B
        };

        /// <summary>
        /// トラックチャンクが持つイベントのリスト
        /// </summary>
        public List<MidiEvent> Events;

        /// <summary>
        /// Events is not set here, so it stays null until assigned.
        /// </summary>
        public TrackChunk(int index, uint length) : base(index, ID, length) { }
    }
}
