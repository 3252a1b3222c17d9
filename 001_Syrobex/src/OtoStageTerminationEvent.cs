/// <summary>
/// 譜面の終端。この時刻でステージの終了処理が始まる。
/// </summary>
public class OtoStageTerminationEvent : OtoEvent
{
	/// <summary>
	/// Passes only the time to the base; the event carries nothing else.
	/// </summary>
	public OtoStageTerminationEvent(int at) : base(at) {}
}
