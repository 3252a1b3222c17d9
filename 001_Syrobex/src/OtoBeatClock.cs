/*
 * Converts a sample clock's elapsed and per-update sample counts into ticks, beats, beat
 * boundaries and beat phase through a tempo. Every property reads the clock live, so values follow
 * the clock without caching.
 */
using UnityEngine;

public class OtoBeatClock
{

	protected OtoClock _sampleClock;
	protected OtoTempo _tempo;
	public OtoBeatClock (OtoClock sampleClock, OtoTempo tempo)
	{
		_sampleClock = sampleClock;
		// Assigned after the clock because the Tempo setter reads the clock's frequency.
		Tempo = tempo;
	}

	public bool IsRunning {
		get {
			return (_sampleClock != null) && _sampleClock.IsRunning;
		}
	}

	public OtoTempo Tempo {
		get {
			return _tempo;
		}
		set {
			_tempo = value;
			// Keeps the tempo's sample rate matched to the clock, so the tempo's sample
			// conversions use the clock's frequency.
			_tempo.SampleRate = _sampleClock.Frequency;
		}
	}

	public double ElapsedTicks {
		get {
			return Tempo.Samples2Ticks (_sampleClock.ElapsedSamples);
		}
	}

	public double DeltaTicks {
		get {
			return Tempo.Samples2Ticks (_sampleClock.DeltaSamples);
		}
	}

	public double LastBeat {
		get {
			long currentBeat = (long)System.Math.Floor (CountedBeats);
			// Returns a sample position, not a beat count. At 4.3 counted beats this is beat 4's
			// sample, and NextBeat gives beat 5's.
			return Tempo.Beats2Samples (currentBeat);
		}
	}

	public double NextBeat {
		get {
			long currentBeat = (long)System.Math.Floor (CountedBeats);
			return Tempo.Beats2Samples (currentBeat + 1);
		}
	}

	public double CountedBeats {
		get {
			return Tempo.Samples2Beats (_sampleClock.ElapsedSamples);
		}
	}

	public double DeltaBeats {
		get {
			return Tempo.Samples2Beats (_sampleClock.DeltaSamples);
		}
	}

	public float BeatPhase {
		get {
			double ticksSinceBeat = CountedBeats;
			double beatFloor = System.Math.Floor (ticksSinceBeat);
			// Fractional part of the beat count: 4.3 beats gives 0.3.
			float phase = (float)(ticksSinceBeat - beatFloor);
			if (phase < 0) {
				++phase;
			}
			return phase; // 0 to 1f.
		}
	}
}
