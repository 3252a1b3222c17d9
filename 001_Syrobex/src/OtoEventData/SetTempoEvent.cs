namespace OtoEventData
{
	/// <summary>
	/// テンポと拍子の設定。spans.from の tick から有効になる。
	/// </summary>
	public struct SetTempoEvent
	{
		public EVENT_TYPE type;
		public TimeSpan spans;
		public int ticksPerQuarterNote;
		public int microsecPerQuarterNote;
		public int timeSignatureNumerator;
		public int timeSignatureDenominator;
	}
}
