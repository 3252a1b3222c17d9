/*
 * A note event at a single point whose note type is NONE.
 */
using UnityEngine;

public class OtoDummyEvent : OtoNoteEvent
{


	public OtoDummyEvent(int at) : base (at, at)
	{
	}

	public override OtoEvent.EVENT_NOTE_TYPE noteType {
		get {
			return OtoEvent.EVENT_NOTE_TYPE.NONE;
		}
	}
}
