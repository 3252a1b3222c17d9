/*
 * Holds one track's tempo map and events along with the sample-clock settings they are read
 * against.
 */
namespace OtoEventData
{
	/// <summary>
	/// 1トラック分の譜面：時刻順のテンポ表とイベント列。clockFrequency はサンプル周波数、clockOffset はその開始位置。
	/// </summary>
	public struct EventSequence
	{
		public int clockFrequency;
		public int clockOffset;
		public SetTempoEvent[] tempoMap;
		public Event[] events;
	}
}
