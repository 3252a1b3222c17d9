/// <summary>
/// ノーツのイベント（タップ・ロング・ジャンプ・ダミーの基底）。区間はサンプル。
/// </summary>
public abstract class OtoNoteEvent : OtoEvent
{
	/// <summary>レーン番号</summary>
	public int lineNumber;
	public bool isFlick;

	/// <summary>このノーツを始点とするジャンプノーツがあるか、その数</summary>
	public bool hasJumpEvent;
	public short jumpCount;

	/// <summary>乗っているアイテムの種類と、アイテムの通し番号</summary>
	public OtoEvent.EVENT_ITEM_TYPE getItemType;
	public int getItemIndex;

	public OtoNoteEvent(int at) : base(at) {}

	public OtoNoteEvent(int at, int to) : base(at, to) {}

	/// <summary>
	/// 始点と終点が違えばロング（押し続ける）ノーツ
	/// </summary>
	public bool isSustained
	{
		// Depends only on Spans and not on the subclass: equal ends make a tap, different ends a
		// hold.
		get { return Spans.HasDuration; }
	}

	/// <summary>
	/// Each concrete note reports its kind here, for example FLICK_NOTE or SLIDE_NOTE.
	/// </summary>
	public abstract OtoEvent.EVENT_NOTE_TYPE noteType { get; }
}
