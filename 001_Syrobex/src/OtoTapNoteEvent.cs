/*
 * Note event typed as a tap, built either at a single point or over a start-to-end span.
 */
using UnityEngine;

public class OtoTapNoteEvent : OtoNoteEvent
{

	public OtoTapNoteEvent (int at) : base (at)
	{
	}

	public OtoTapNoteEvent (int at, int to) : base (at, to) {}

	public override OtoEvent.EVENT_NOTE_TYPE noteType {
		get {
			return OtoEvent.EVENT_NOTE_TYPE.TAP_NOTE;
		}
	}
}
