/*
 * Decodes one MIDI message at a time from a MidiStreamReader, handling running status, system
 * exclusive and meta events. Read takes the first byte. A status byte is remembered as the running
 * status, while a data byte reuses the last status and becomes the first data byte. Meta events
 * branch to ReadMetaEvent, which picks the event class by subtype and consumes its length field.
 * Their payload is then read by the common fill loop at the end of Read. Running status lives in
 * this instance, so one reader must see a track's messages in order.
 */
using System;
using System.Collections.Generic;
using OtoMidi;

namespace OtoMidiReader
{
	// ------------------------------------------------------------------------
	// MIDI メッセージ単位で読み込むクラス
	// ------------------------------------------------------------------------
	public class MidiMessageReader
	{
		// ----------------------------------------
		// members
		// ----------------------------------------
		public
		MidiStreamReader BaseReader;

		/// <summary>
		/// Last status byte seen. It is 0 at construction (Byte.MinValue) and after a meta or
		/// system exclusive message.
		/// </summary>
		protected
		Byte _runningStatus;

		public MidiMessageReader( MidiStreamReader reader )
		{
			BaseReader = reader;
			_runningStatus = Byte.MinValue;
		}

		// ----------------------------------------
		// methods
		// ----------------------------------------
		protected static void AssertValidFormat( bool condition, String detail )
		{
		}

		/// <summary>
		/// Tests the top bit: 0x90 &amp; 0x80 is nonzero, so 0x90 is a status byte, while 0x3C
		/// &amp; 0x80 is zero, so 0x3C is a data byte.
		/// </summary>
		public static bool IsStatusByte( byte b )
		{
			return ( b & 0x80 ) != 0;
		}

		public static bool IsDataByte( byte b )
		{
			return !IsStatusByte( b );
		}

		public MidiMessage Read( int chunkIndex )
		{
			// 先頭の 1 バイトだけ特殊ケースなので、明示的に読む。
			Byte head = BaseReader.ReadByte();

			int dataPortionBegin;
			MidiMessage message;
			if ( IsStatusByte( head ) )
			{
				// ステータスバイトが書かれているので、そこから先を読み出す。
				Byte status = head;
				// Saved before branching so the next message may omit its status; the meta and
				// system exclusive branches clear it again.
				_runningStatus = status;

				if ( status == 0xFF )
				{
					// メタイベントの場合はテーブルによって読み出しが変わるので、
					// 通常ルートとはいったん分岐させる。

					_runningStatus = 0;
					// With dataPortionBegin at 0, the fill loop below starts at the payload's
					// first byte.
					message = ReadMetaEvent( chunkIndex );
					dataPortionBegin = 0;
				}
				else if ( status == 0xF0 )
				{
					// ステータスバイトが書かれている場合、
					// 長さ部分の読み出し方が一般的な MIDI メッセージと異なる。

					List<Byte> bytes = new List<Byte>();

					_runningStatus = 0;
					message = MidiMessage.Create( status );
					dataPortionBegin = 0;

					// The declared length is read past and discarded. The end of the payload is
					// found instead by scanning for the 0xF7 terminator, which is not stored.
					BaseReader.ReadVariableLengthQuantity();

					for ( ;; )
					{
						byte b = BaseReader.ReadByte();
						if ( IsStatusByte( b ) && b == 0xF7 )
						{
							// EOX
							break;
						}

						bytes.Add( b );

						// Counts the stored bytes so the common fill loop below starts after them.
						++dataPortionBegin;
					}

					message.Data = bytes.ToArray();
				}
				else
				{
					// 通常の MIDI メッセージについては、ステータスバイト書かれていた場合、
					// こちらですべて処理できる。
					message = MidiMessage.Create( status );
					dataPortionBegin = 0;
				}
			}
			else
			{
				// ステータスバイトが省かれていた場合、
				// ランニングステータスの規約に従って、
				// 前回読み出したステータスを利用する。
				Byte status = _runningStatus;
				// The byte just read is data, so it fills Data[0] and the fill loop starts at
				// index 1. For example, after a message with status 0x90, a head byte 0x3E is read
				// under status 0x90 with 0x3E as its first data byte.
				message = MidiMessage.Create( status );
				message.Data[ 0 ] = head;
				dataPortionBegin = 1;
			}

			// 残りのデータバイトを読み出して、データポーションを埋める。
			for ( int i = dataPortionBegin; i < message.DataLength; ++i )
			{
				// Indices below dataPortionBegin were filled above, so only the rest come from the
				// stream.
				message.Data[ i ] = BaseReader.ReadByte();
			}

			return message;
		}

		/// <summary>
		/// Reads the variable-length length field and allocates Data of that size; the bytes
		/// themselves are read later by the fill loop in Read.
		/// </summary>
		protected void AllocVariableLengthData( MidiVariableLengthMetaEvent ev )
		{
			int dataLength = (int)BaseReader.ReadVariableLengthQuantity();
			ev.Data = new byte[ dataLength ];
		}

		public MidiMessage ReadMetaEvent( int chunkIndex )
		{
			// MIDI チャンネルメッセージと異なり、メタイベントは
			// タイプごとにフォーマットが大きく異なる。
			// これらを読み出すためのオブジェクト取得を担当するのがここの役目。

			MidiMessage message = null;

			AssertValidFormat( chunkIndex >= 1, "unknown SMF format" );

			MidiVariableLengthMetaEvent ev;
			byte len;

			// SmfReader numbers track chunks from 1, so the first track gives 0 here; this value
			// becomes the implied sequence number.
			int num = chunkIndex - 1;
			MidiMetaEvent.SUBTYPE subtype;
			// The byte after 0xFF selects the event type; values outside the enum reach the
			// default branch.
			subtype = (MidiMetaEvent.SUBTYPE)BaseReader.ReadByte();
			switch ( subtype )
			{
			case( MidiMetaEvent.SUBTYPE.SEQUENCE_NUMBER ):
				{
					// The length byte chooses between the explicit form (2) and the implied form
					// (0).
					len = BaseReader.ReadByte();
					switch ( len )
					{
					case( 2 ):
						{
							// 0xFF 00 02( LENGTH ) ssss
							message = new ExplicitSequenceNumberMetaEvent();
						}
						break;

					case( 0 ):
						{
							// 0xFF 00 00( LENGTH ) 暗黙的に表せる。
							var e = new ImpliedSequenceNumberMetaEvent();
							// With no number stored in the file, the number comes from the track's
							// position: chunkIndex 3 gives ImpliedNumber 2.
							e.ImpliedNumber = num;
							message = e;
						}
						break;

					default:
						AssertValidFormat( false, "unknown sequence number format" );
						break;
					}
				}
				break;

			case( MidiMetaEvent.SUBTYPE.TEXT ):
				{
					// 0xFF 01 len data
					ev = new TextMetaEvent();
					// Every variable-length event follows this pattern: create the typed event,
					// then size its Data from the length that follows the subtype.
					AllocVariableLengthData( ev );
					message = ev;
				}
				break;

			case( MidiMetaEvent.SUBTYPE.COPYRIGHT ):
				{
					// 0xFF 02 len data
					ev = new CopyrightMetaEvent();
					AllocVariableLengthData( ev );
					message = ev;
				}
				break;

			case( MidiMetaEvent.SUBTYPE.SEQUENCE_TRACK_NAME ):
				{
					// 0xFF 03 len data
					ev = new SequenceTrackNameMetaEvent();
					AllocVariableLengthData( ev );
					message = ev;
				}
				break;

			case( MidiMetaEvent.SUBTYPE.INSTRUMENT_NAME ):
				{
					// 0xFF 04 len data
					ev = new InstrumentNameMetaEvent();
					AllocVariableLengthData( ev );
					message = ev;
				}
				break;

			case( MidiMetaEvent.SUBTYPE.LYRIC ):
				{
					// 0xFF 05 len data
					ev = new LyricMetaEvent();
					AllocVariableLengthData( ev );
					message = ev;
				}
				break;

			case( MidiMetaEvent.SUBTYPE.MARKER ):
				{
					// 0xFF 06 len data
					ev = new MarkerMetaEvent();
					AllocVariableLengthData( ev );
					message = ev;
				}
				break;

			case( MidiMetaEvent.SUBTYPE.CUE_POINT ):
				{
					// 0xFF 07 len data
					ev = new CuePointMetaEvent();
					AllocVariableLengthData( ev );
					message = ev;
				}
				break;

			// Fixed-length events read the length byte only to check it; their data bytes are left
			// for the fill loop in Read.
			case( MidiMetaEvent.SUBTYPE.MIDI_CHANNEL_PREFIX ):
				{
					// 0xFF 20 01 cc
					len = BaseReader.ReadByte();
					AssertValidFormat( len == 1,
						"unknown MIDI channel prefix format" );

					message = new MidiChannelPrefixMetaEvent();
				}
				break;

			case( MidiMetaEvent.SUBTYPE.MIDI_PORT ):
				{
					// 0xFF 21 01 pp
					len = BaseReader.ReadByte();
					AssertValidFormat( len == 1,
						"unknown MIDI port format" );

					message = new MidiPortMetaEvent();
				}
				break;

			case( MidiMetaEvent.SUBTYPE.END_OF_TRACK ):
				{
					// 0xFF 2F 00
					len = BaseReader.ReadByte();
					AssertValidFormat( len == 0,
						"unknown end of track format" );

					message = new EndOfTrackMetaEvent();
				}
				break;

			case( MidiMetaEvent.SUBTYPE.SET_TEMPO ):
				{
					// 0xFF 51 03 tttttt
					len = BaseReader.ReadByte();
					AssertValidFormat( len == 3,
						"unknown set tempo format" );

					message = new SetTempoMetaEvent();
				}
				break;

			case( MidiMetaEvent.SUBTYPE.SMPTE ):
				{
					// 0xFF 54 05 hrmmssff
					len = BaseReader.ReadByte();
					AssertValidFormat( len == 5,
						"unknown SMPTE format" );

					message = new SmpteMetaEvent();
				}
				break;

			case( MidiMetaEvent.SUBTYPE.TIME_SIGNATURE ):
				{
					// 0xFF 58 04 xxxxxxxx
					len = BaseReader.ReadByte();
					AssertValidFormat( len == 4,
						"unknown time signature format" );

					message = new TimeSignatureMetaEvent();
				}
				break;

			case( MidiMetaEvent.SUBTYPE.KEY_SIGNATURE ):
				{
					// 0xFF 59 02 sf mi
					len = BaseReader.ReadByte();
					AssertValidFormat( len == 2,
						"unknown key signature format" );

					message = new KeySignatureMetaEvent();
				}
				break;

			case( MidiMetaEvent.SUBTYPE.PROPRIETARY ):
				{
					// 0xFF 7F len data
					ev = new ProprietaryMetaEvent();
					AllocVariableLengthData( ev );
					message = ev;
				}
				break;

			default:
				AssertValidFormat( false, "unsupported meta event = " + subtype );
				// 0xFF xx len data: 未対応のタイプもデータを読み飛ばせるよう、可変長として読む。
				ev = new ProprietaryMetaEvent();
				AllocVariableLengthData( ev );
				message = ev;
				break;
			}

			return message;
		}
	}
}
