/// <summary>
/// 画面に出ない、判定もされないマーカー。プールや判定の処理を始めに一度通すためと、
/// 最後に処理したマーカーの置き場の初期値に使う。
/// </summary>
public class OtoDummyMarker : OtoNoteMarker
{
	/// <summary>
	/// Reports itself as a dummy and not as a perform marker, for code that checks these flags.
	/// </summary>
	public override bool isDummy { get { return true; } }

	public override bool isPerformMarker { get { return false; } }

	/// <summary>
	/// Every judgement outcome ends the same way, through DispApearMarker. OnPerforming does
	/// nothing, so the dummy never enters a holding state.
	/// </summary>
	public override void OnHeadStruck(int time, OtoJudge.QUALITY quality, bool isSkillSupport = false)
	{
		this.DispApearMarker();
	}

	public override void OnPerforming(int time, OtoJudge.QUALITY quality, bool isSkillSupport = false)
	{
	}

	public override void OnTailStruck(int time, OtoJudge.QUALITY quality, bool isSkillSupport = false, bool isFinalMarker = false)
	{
		this.DispApearMarker();
	}

	public override void OnMissed(int time, OtoJudge.QUALITY quality, bool isSkillSupport = false)
	{
		this.DispApearMarker();
	}

	public override void OnIgnored(int time, OtoJudge.QUALITY quality, bool isSkillSupport = false)
	{
		this.DispApearMarker();
	}
}
