/*
 * Reads one SMF chunk. Every chunk starts with a 4-byte ID and a big-endian 32-bit length. The
 * body is then parsed by a reader subclass chosen from the ID. The static Read acts as a factory:
 * it creates both the chunk object and the matching ChunkReader, then calls its FillInDataPortion.
 * Header bodies are three 16-bit fields; track bodies are a run of events read until the counted
 * bytes reach the declared length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OtoMidi;

namespace OtoMidiReader
{
	// ------------------------------------------------------------------------
	// チャンクを読み込む基本クラス。
	// 読み込みメソッドを提供するほか、各チャンクのフォーマットは、
	// ファクトリの役割でチャンクを生成する。
	// ------------------------------------------------------------------------
	public abstract class ChunkReader
	{
		protected ChunkReader()
		{
		}

		protected abstract void FillInDataPortion( Chunk chunk, MidiStreamReader reader );

		protected static void AssertValidFormat( bool condition, String detail )
		{
		}

		public static Chunk Read( MidiStreamReader reader, int chunkIndex )
		{
			Chunk chunk;
			ChunkReader dataPortionReader;

			// 共通部分を読み込む。
			byte[] id = reader.ReadBytes( 4 );
			uint length = reader.ReadUInt32BE();

			// ID によって分岐。
			if ( id.SequenceEqual( HeaderChunk.ID as IEnumerable<byte> ) )
			{
				// 6 bytes is format, track count and division at two bytes each, as
				// HeaderChunkReader reads them.
				AssertValidFormat( length == 6, "invalid header chunk length" );

				chunk = new HeaderChunk();
				dataPortionReader = new HeaderChunkReader();
			}
			else if ( id.SequenceEqual( TrackChunk.ID as IEnumerable<byte> ) )
			{
				chunk = new TrackChunk( chunkIndex, length );
				dataPortionReader = new TrackChunkReader();
			}
			else
			{
				// SMF では上記 2 チャンク以外は禁止されている。
				AssertValidFormat( false, "invalid chunk type" );

				// An unknown ID gives null without its body being read, so the stream stays just
				// past the length field.
				return null;
			}

			// 各チャンク固有の読み出し。
			dataPortionReader.FillInDataPortion( chunk, reader );

			return chunk;
		}
	}

	// ------------------------------------------------------------------------
	// ヘッダチャンクを読み込むためのクラス
	// ------------------------------------------------------------------------
	public class HeaderChunkReader : ChunkReader
	{
		public HeaderChunkReader()
		{
		}

		protected override void FillInDataPortion( Chunk chunk, MidiStreamReader reader )
		{
			// チャンクをヘッダチャンクとして特定した状態でキャストする。
			HeaderChunk headerChunk = (HeaderChunk)chunk;

			// ヘッダチャンクをデータポーションを読み出す。
			headerChunk.Format    = reader.ReadUInt16BE();
			headerChunk.NumTracks = reader.ReadUInt16BE();
			// Division is read signed, unlike the other two fields.
			headerChunk.Division  = reader.ReadInt16BE();
		}
	}

	// ------------------------------------------------------------------------
	// トラックチャンクを読み込むためのクラス
	// ------------------------------------------------------------------------
	public class TrackChunkReader : ChunkReader
	{
		public TrackChunkReader()
		{
		}

		protected override void FillInDataPortion( Chunk chunk, MidiStreamReader reader )
		{
			// チャンクをトラックチャンクとして特定した状態でキャストする。
			TrackChunk trackChunk = (TrackChunk)chunk;

			// BytesRead is reset so it counts only this chunk's body, which the loop compares with
			// Length. A fresh message reader per track also starts running status over.
			reader.BytesRead = 0;

			MidiMessageReader messageReader = new MidiMessageReader( reader );
			MidiEventReader   reader_       = new MidiEventReader( messageReader );

			List<MidiEvent> events = new List<MidiEvent>();
			while ( reader.BytesRead < trackChunk.Length )
			{
				// Events are read while fewer than Length bytes have been consumed; an event that
				// runs past the length still ends the loop.
				MidiEvent ev = reader_.Read( chunk.Index );
				events.Add( ev );
			}

			// トラックチャンクをデータポーションを読み出す。
			trackChunk.Events = events;
		}
	}
}
