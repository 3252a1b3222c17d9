/// <summary>
/// この時刻からタイムラインの形の移行演出を始める。
/// </summary>
public class OtoTimelineMorphEvent : OtoEvent
{
	public OtoTimelineMorphEvent(int at) : base(at) {}
}
