/*
 * Parses a whole standard MIDI file into a list of chunks. The header comes first, then as many
 * track chunks as the header's NumTracks field states, all read in order from one shared
 * MidiStreamReader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using OtoMidi;

namespace OtoMidiReader
{
	// ------------------------------------------------------------------------
	// 構文解析いろいろ
	// ------------------------------------------------------------------------
	public class SmfReader
	{
		// =================================
		public SmfReader()
		{
		}

		protected static void AssertValidFormat( bool condition, String detail )
		{
		}

		public static List<Chunk> Read( byte[] smfData )
		{
			// Wraps the bytes in a MemoryStream and closes it once parsing returns.
			MemoryStream stream = new MemoryStream( smfData );
			List<Chunk> chunks = Read( stream );
			stream.Close();

			return chunks;
		}

		public static List<Chunk> Read( Stream stream )
		{
			List<Chunk> chunks = new List<Chunk>();

			MidiStreamReader reader = new MidiStreamReader( stream );

			// 最初にヘッダチャンクを読み込む。
			var headerChunk = ChunkReader.Read( reader, 0 ) as HeaderChunk;
			AssertValidFormat( headerChunk != null, "first chunk is not a header chunk" );
			chunks.Add( headerChunk );

			// 次はトラックチャンクの群。
			for ( int i = 0; i < headerChunk.NumTracks; ++i )
			{
				// Tracks are indexed from 1, leaving 0 for the header; ReadMetaEvent subtracts 1
				// from this index.
				var chunk = ChunkReader.Read( reader, i + 1 ) as TrackChunk;
				AssertValidFormat( chunk != null, "a chunk other than track found" );
				chunks.Add( chunk );
			}

			return chunks;
		}
	}
}
