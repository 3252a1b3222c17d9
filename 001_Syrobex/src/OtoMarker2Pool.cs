/// <summary>
/// Pool of OtoNoteMarker copies made from one prototype, starting at ten.
/// </summary>
public class OtoMarker2Pool : OtoComponentPool<OtoNoteMarker>
{

	public OtoMarker2Pool (OtoNoteMarker proto, int initialCapacity = 10) : base(proto, initialCapacity)
	{
	}
}
