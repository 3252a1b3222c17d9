/// <summary>
/// 区間を持つ演出イベント（フィーバータイムなど）。区間はサンプル。
/// </summary>
public class OtoPeriodEvent : OtoEvent
{
	public enum EVENT_TYPE
	{
		NONE,
		FEVER,
	}

	public EVENT_TYPE eventType;

	/// <summary>このイベントまでに読んだタイミングイベントの数</summary>
	public int beatNum;

	/// <summary>
	/// The period kind is kept apart from the base event data, and beatNum starts at 0 here.
	/// </summary>
	public OtoPeriodEvent(EVENT_TYPE type, int from, int to) : base(from, to)
	{
		eventType = type;
	}
}
