/*
 * Builds one-track standard MIDI files byte by byte and checks that the reader turns them into a
 * header chunk and a track chunk of timed events. Smf puts any given event bytes at the start of
 * the track, ahead of a fixed tempo, note on, note off and end of track.
 */
using System.Collections.Generic;
using System.Linq;
using OtoMidi;
using OtoMidiReader;
using Xunit;

public class MidiReaderTests
{
	static byte[] Smf(params byte[] first)
	{
		var track = new List<byte>(first)
		{
			0x00, 0xFF, 0x51, 0x03, 0x07, 0xA1, 0x20,   // tempo 500000 us per quarter note
			0x00, 0x90, 0x3C, 0x64,                     // note on C4, velocity 100
			0x83, 0x60, 0x80, 0x3C, 0x00,               // 480 ticks later note off (running length as a variable-length number)
			0x00, 0xFF, 0x2F, 0x00,                     // end of track
		};
		// Format 0, one track, 0x01E0 = 480 ticks a quarter note.
		var bytes = new List<byte> { (byte)'M', (byte)'T', (byte)'h', (byte)'d', 0, 0, 0, 6, 0, 0, 0, 1, 0x01, 0xE0 };
		bytes.AddRange(new byte[] { (byte)'M', (byte)'T', (byte)'r', (byte)'k', 0, 0, 0, (byte)track.Count });
		bytes.AddRange(track);
		return bytes.ToArray();
	}

	[Fact]
	public void ReadsHeaderAndTrackEvents()
	{
		var chunks = SmfReader.Read(Smf());

		var header = Assert.IsType<HeaderChunk>(chunks[0]);
		Assert.Equal(1, header.NumTracks);
		Assert.Equal(480, header.Division);
		var events = Assert.IsType<TrackChunk>(chunks[1]).Events;
		Assert.Equal(4, events.Count);
		Assert.Equal(500000, Assert.IsType<SetTempoMetaEvent>(events[0].Message).MicrosecPerQuarterNote);
		var on = Assert.IsType<NoteOnMessage>(events[1].Message);
		Assert.Equal((60, 100), (on.NoteNum, on.Velocity));
		// 0x83 0x60 reads as 3 × 128 + 96 = 480.
		Assert.Equal(480u, events[2].DeltaTime);
		Assert.IsType<NoteOffMessage>(events[2].Message);
		Assert.IsType<EndOfTrackMetaEvent>(events.Last().Message);
	}

	[Fact]
	public void SkipsMetaEventOfUnlistedType()
	{
		var events = Assert.IsType<TrackChunk>(SmfReader.Read(Smf(0x00, 0xFF, 0x09, 0x02, 0x41, 0x42))[1]).Events;   // device name "AB"

		// The unlisted event's two data bytes are stepped over and the event still counts, so the
		// tempo moves to index 1.
		Assert.Equal(5, events.Count);
		Assert.Equal(500000, Assert.IsType<SetTempoMetaEvent>(events[1].Message).MicrosecPerQuarterNote);
	}
}
