namespace OtoEventData
{
	/// <summary>
	/// 譜面の1イベント（ノーツ・フィーバー区間・終端など）。区間は tick、lineNum はレーン番号。
	/// </summary>
	public struct Event
	{
		public EVENT_TYPE type;
		public TimeSpan spans;
		public int lineNum;
	}
}
