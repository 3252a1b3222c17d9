/// <summary>
/// 別レーンのノーツ（jumpFromEvent）から跳んで来るタップノーツ。
/// jumpSpanFrom で跳び始め、Spans.From にこのレーン（lineNumber）へ着地する。
/// </summary>
public class OtoTapJumpNoteEvent : OtoNoteEvent
{
	/// <summary>跳び始めるレーン</summary>
	public int lineJumpFrom;
	/// <summary>跳び始める時刻（サンプル）</summary>
	public int jumpSpanFrom;
	/// <summary>
	/// Not set by the constructor; it stays null until assigned.
	/// </summary>
	public OtoNoteEvent jumpFromEvent;

	public OtoTapJumpNoteEvent(int lineJumpFrom, short jumpCount, int at, int jumpSpanFrom) : base(at)
	{
		this.lineJumpFrom = lineJumpFrom;
		// jumpCount is inherited; lineNumber is not set here.
		this.jumpCount = jumpCount;
		this.jumpSpanFrom = jumpSpanFrom;
	}

	/// <summary>跳ぶレーン数（符号は向き）</summary>
	public int diffLine
	{
		// Positive when landing on a higher lane number; for example, lineNumber 4 from lane 1
		// gives 3, and lane 1 from lane 4 gives -3.
		get { return lineNumber - lineJumpFrom; }
	}

	public override OtoEvent.EVENT_NOTE_TYPE noteType
	{
		get { return OtoEvent.EVENT_NOTE_TYPE.JUMP_NOTE; }
	}
}
