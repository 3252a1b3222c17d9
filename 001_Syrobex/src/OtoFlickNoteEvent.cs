/// <summary>
/// フリックで取るノーツ
/// </summary>
public class OtoFlickNoteEvent : OtoNoteEvent
{
	/// <summary>
	/// Every flick note sets isFlick, which pinpoint markers use to report a hit as a flick.
	/// </summary>
	public OtoFlickNoteEvent(int at, int to) : base(at, to)
	{
		isFlick = true;
	}

	public override OtoEvent.EVENT_NOTE_TYPE noteType
	{
		get { return OtoEvent.EVENT_NOTE_TYPE.FLICK_NOTE; }
	}
}
