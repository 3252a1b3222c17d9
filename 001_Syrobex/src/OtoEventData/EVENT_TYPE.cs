/*
 * Values count up from SET_TEMPO = 0, so adding or reordering members changes the stored numbers.
 */
namespace OtoEventData
{
	/// <summary>
	/// 譜面イベントの種類。JSON では数値で保存される。
	/// </summary>
	public enum EVENT_TYPE
	{
		INVALID = -1,
		SET_TEMPO = 0,
		END_OF_SEQUENCE,
		TAP_NOTE,
		SUSTAINED_NOTE,
		FLICK_NOTE_A,
		SUSTAINED_FLICK,
		TAP_NOTE_NOBOUND,
		DRUM,
		PERIOD_FEVER,
		TEMPO_MAPPING,
		FADE_OUT_SCREEN,
	}
}
