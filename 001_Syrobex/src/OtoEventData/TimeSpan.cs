namespace OtoEventData
{
	/// <summary>
	/// 譜面上の区間（tick）。from と to が同じなら一点。
	/// </summary>
	public struct TimeSpan
	{
		public int from;
		public int to;
	}
}
