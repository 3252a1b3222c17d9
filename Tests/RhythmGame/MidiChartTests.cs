using System.Collections.Generic;
using OtoEventData;
using Xunit;

/// <summary>
/// Job (a): a chart becomes the game's event sequence with its tempo and notes.
/// </summary>
public class MidiChartTests
{
	static byte[] Chart(params byte[] beforeEnd)
	{
		var track = new List<byte>
		{
			0x00, 0xFF, 0x51, 0x03, 0x07, 0xA1, 0x20,                   // tempo 500000 us per quarter note (120 BPM)
			0x00, 0x90, 0x48, 0x64, 0x3C, 0x80, 0x48, 0x00,             // tick 0: tap, note 72 (lane 1), 60 ticks
			0x83, 0x24, 0x90, 0x54, 0x64, 0x3C, 0x80, 0x54, 0x00,       // tick 480: tap, note 84 (lane 2)
			0x83, 0x24, 0x90, 0x48, 0x64, 0x87, 0x40, 0x80, 0x48, 0x00, // tick 960-1920: hold, note 72
			0x00, 0x90, 0x4C, 0x64, 0x3C, 0x80, 0x4C, 0x00,             // tick 1920: flick, note 76 (lane 1)
			0x00, 0xFF, 0x2F, 0x00,                                     // end of track at tick 1980
		};
		track.InsertRange(track.Count - 4, beforeEnd);
		var bytes = new List<byte> { (byte)'M', (byte)'T', (byte)'h', (byte)'d', 0, 0, 0, 6, 0, 0, 0, 1, 0x01, 0xE0 };
		bytes.AddRange(new byte[] { (byte)'M', (byte)'T', (byte)'r', (byte)'k', 0, 0, 0, (byte)track.Count });
		bytes.AddRange(track);
		return bytes.ToArray();
	}

	[Fact]
	public void ChartBecomesTimedEventSequence()
	{
		string error = string.Empty;
		var tracks = OtoMidiConverter.SmfToEventTracks(Chart(), ref error);

		Assert.Equal(string.Empty, error);
		var track = Assert.Single(tracks);
		Assert.Equal(0, track.NumErrors);
		Assert.Equal(120f, track.BeatsPerMinute);
		Assert.Equal((2, 1, 1, 0), (track.NumTapNotes, track.NumFlickNotes, track.NumSustainedNotes, track.NumLongFlickNotes));

		EventSequence seq = track.Sequence;
		Assert.True(GarnotiaValidator.IsValid(seq));
		Assert.Equal(
			new[] {
				(EVENT_TYPE.TAP_NOTE, 0, 0, 1), (EVENT_TYPE.TAP_NOTE, 480, 480, 2),
				(EVENT_TYPE.SUSTAINED_NOTE, 960, 1920, 1), (EVENT_TYPE.FLICK_NOTE_A, 1920, 1920, 1),
				(EVENT_TYPE.END_OF_SEQUENCE, 1980, 1980, 0) },
			System.Array.ConvertAll(seq.events, e => (e.type, e.spans.from, e.spans.to, e.lineNum)));

		SetTempoEvent t = Assert.Single(seq.tempoMap);
		OtoTempo tempo = OtoTempo.CreateOtoTempo(seq.clockFrequency, t.ticksPerQuarterNote, t.microsecPerQuarterNote, t.timeSignatureNumerator, t.timeSignatureDenominator);
		Assert.Equal(48000, tempo.Ticks2Samples(960), 6);                              // two beats = 1 s
		Assert.Equal(2.0625, tempo.Samples2Seconds(tempo.Ticks2Samples(1980)), 6);
		Assert.Equal(1980, tempo.Samples2Ticks(tempo.Ticks2Samples(1980)), 6);

		// The same chart in the JSON note form that JsonAccess reads.
		EventSequence fromJson = OtoJsonContainer.ExtractEventSequenceFromMiniJson(LitJson.JsonMapper.ToJson(seq));
		Assert.Equal(seq.events, fromJson.events);
		Assert.Equal(seq.tempoMap, fromJson.tempoMap);
	}

	[Fact]
	public void OuterLaneTapIsCounted()
	{
		string error = string.Empty;
		// tick 1980: tap on note 60 (lane 0), which becomes TAP_NOTE_NOBOUND
		var track = Assert.Single(OtoMidiConverter.SmfToEventTracks(Chart(0x00, 0x90, 0x3C, 0x64, 0x3C, 0x80, 0x3C, 0x00), ref error));
		Assert.Equal((3, 5), (track.NumTapNotes, track.NumTotalNotes));
		Assert.Contains("total notes = 5,", track.DataComment);
	}
}
