/*
 * Defines validators for score data and registers them with GarnotiaValidatorRegistry, so that
 * GarnotiaValidator.IsValid can dispatch by type. The checks nest: the sequence validator checks
 * each tempo event and each event, and those in turn check their spans. Register must therefore
 * run before any check.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

namespace OtoEventData
{
	public class TimeSpanValidator : GarnotiaTypedValidator<TimeSpan>
	{
		public static bool IsValidTickValue (int val)
		{
			// Ticks count from zero, so only negative values are rejected.
			return val >= 0;
		}
		
		protected override bool _isValid (TimeSpan spans)
		{
			bool tickFromOk = IsValidTickValue( spans.from );
			bool tickToOk = IsValidTickValue( spans.to );
			// A zero-length span, where from equals to, counts as valid.
			bool fromIOk = spans.from <= spans.to;
			
			return tickFromOk && tickToOk && fromIOk;
		}
	}
	
	public class EventValidator : GarnotiaTypedValidator<Event>
	{
		protected override bool _isValid (Event ev)
		{
			if (!GarnotiaValidator.IsValid(ev.spans)) {
				Debug.LogError("spansError");
				return false;
			}
			
			// Point events need equal ends and held notes need different ends. DRUM and
			// PERIOD_FEVER pass without further checks, and any other type is logged and rejected.
			switch (ev.type)
			{
			case EVENT_TYPE.SET_TEMPO:	// 速度情報なので始点終点が同じ
			case EVENT_TYPE.TAP_NOTE:	// タップノートなので始点終点が同じ
			case EVENT_TYPE.FLICK_NOTE_A:
			case EVENT_TYPE.TAP_NOTE_NOBOUND:
			case EVENT_TYPE.END_OF_SEQUENCE:
				if (ev.spans.from != ev.spans.to) {
					Debug.LogError("spansError.tap");
					return false;
				}
				break;

			case EVENT_TYPE.SUSTAINED_NOTE:
			case EVENT_TYPE.SUSTAINED_FLICK:
				if (ev.spans.from == ev.spans.to) {
					Debug.LogError("spansError.sustained");
					return false;
				}
				break;
			case EVENT_TYPE.DRUM:
			case EVENT_TYPE.PERIOD_FEVER:
				return true;
			case EVENT_TYPE.FADE_OUT_SCREEN:
			default:
				Debug.LogError("otherEvent:" + ev.type);
				return false;
			}

			return true;
		}
	}

	public class SetTempoEventValidator : GarnotiaTypedValidator<SetTempoEvent>
	{	
		protected override bool _isValid (SetTempoEvent ev)
		{
			if (ev.type != EVENT_TYPE.SET_TEMPO)
			{
				return false;
			}
			
			if (!GarnotiaValidator.IsValid(ev.spans)) 
			{
				return false;
			}
			
			// 開始時刻と終了時刻が違うときはダメ
			if (ev.spans.from != ev.spans.to)
			{
				return false;
			}

			int ticksPerQn = ev.ticksPerQuarterNote;
			// The upper bounds match the byte widths noted inline: 65535 fits in two bytes and
			// 16777215 in three.
			bool tpqnOk = ticksPerQn > 0 && ticksPerQn <= 65535; // max 2 bytes

			int numMicStep = ev.microsecPerQuarterNote;
			bool mpqnOk = numMicStep > 0 && numMicStep <= 16777215; // max 3 bytes

			int denominator = ev.timeSignatureDenominator;
			// A power of two has exactly one set bit, so clearing its lowest bit leaves zero: 4 &
			// 3 is 0 and passes, while 6 & 5 is 4 and fails. Zero also passes this test, so
			// rangeOk is what excludes it.
			bool bitOk = (denominator & (denominator - 1)) == 0;
			bool rangeOk = denominator > 0 && denominator <= 1073741824;
			
			bool tsigOk = bitOk && rangeOk;

			
			
			return tpqnOk && mpqnOk && tsigOk;
		}
	}
	
	public class EventSequenceValidator : GarnotiaTypedValidator<EventSequence>
	{
		protected override bool _isValid (EventSequence seq)
		{
	
			int prevT = -1;
			
			bool atZero = false;
			
			// The tempo map must be in non-decreasing order of start tick and must contain an
			// entry at tick zero. An empty map fails.
			for (int t = 0; t < seq.tempoMap.Length; ++t)
			{
				SetTempoEvent ev = seq.tempoMap[t];
				if (!GarnotiaValidator.IsValid(ev)) {
					return false;
				}
				
				if (ev.spans.from == 0)
				{
					atZero = true;
				}
				
				bool rangeErro = ev.spans.from < prevT;
				if (rangeErro)
				{
					return false;
				}
				prevT = ev.spans.from;
			}

			if (!atZero)
			{
				return false;
			}

			prevT = -1;
			bool isSTEnd = false;
			
			
			for (int t = 0; t < seq.events.Length; ++t)
			{

				Event ev = seq.events[t];
				if (!GarnotiaValidator.IsValid(ev))
				{
					return false;
				}
				
				// Tempo changes belong only in tempoMap, so any SET_TEMPO entry in events makes
				// the whole sequence invalid.
				if (ev.type == EVENT_TYPE.SET_TEMPO)
				{
					isSTEnd = true;
				}
				if (isSTEnd)
				{
					return false;
				}
				
				prevT = ev.spans.from;
			}

			return true;
		}
	}
	
	public static class Validators
	{
		/// <summary>
		/// Must run before GarnotiaValidator.IsValid is used on these types.
		/// </summary>
		public static void Register ()
		{
			GarnotiaValidatorRegistry.Register(new TimeSpanValidator());
			GarnotiaValidatorRegistry.Register(new EventValidator());
			GarnotiaValidatorRegistry.Register(new SetTempoEventValidator());
			GarnotiaValidatorRegistry.Register(new EventSequenceValidator());
		}
	}
}
