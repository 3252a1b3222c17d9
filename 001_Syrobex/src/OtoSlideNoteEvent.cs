/// <summary>
/// 始点で押して終点まで滑らせるノーツ。isFlick なら終点はフリックで取る。
/// </summary>
public class OtoSlideNoteEvent : OtoNoteEvent
{
	/// <summary>
	/// Both ends are passed, so a slide whose ends differ counts as sustained.
	/// </summary>
	public OtoSlideNoteEvent(int at, int to) : base(at, to) {}

	public override OtoEvent.EVENT_NOTE_TYPE noteType
	{
		get { return OtoEvent.EVENT_NOTE_TYPE.SLIDE_NOTE; }
	}
}
