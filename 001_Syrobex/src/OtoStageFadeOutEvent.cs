/// <summary>
/// この時刻から画面をフェードアウトしてステージを終える。
/// </summary>
public class OtoStageFadeOutEvent : OtoEvent
{
	public OtoStageFadeOutEvent(int at) : base(at) {}
}
