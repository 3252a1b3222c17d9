/*
 * Reads one track event from the stream shared with the wrapped MidiMessageReader: a
 * variable-length delta time, then the message that follows it, paired in a MidiEvent.
 */
using OtoMidi;

namespace OtoMidiReader
{
	// ------------------------------------------------------------------------
	// MIDI メッセージを、MIDI イベントとして読み込むクラス
	// ------------------------------------------------------------------------
	public class MidiEventReader
	{
		// ----------------------------------------
		// members
		// ----------------------------------------
		protected
		MidiMessageReader _reader;

		public MidiEventReader( MidiMessageReader reader )
		{
			_reader = reader;
		}

		// ----------------------------------------
		// methods
		// ----------------------------------------
		public MidiEvent Read( int chunkIndex )
		{
			// The delta time comes first because in the stream it comes before the message bytes.
			uint deltaTime = _reader.BaseReader.ReadVariableLengthQuantity();
			MidiMessage message = _reader.Read( chunkIndex );

			MidiEvent ev = new MidiEvent( deltaTime, message );

			return ev;
		}
	}
}
