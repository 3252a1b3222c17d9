/// <summary>
/// 一定のテンポと拍子から tick・拍・サンプル・秒を相互に換算する。
/// 拍は拍子の分母の音符（4/4 なら4分音符、6/8 なら8分音符）。
/// </summary>
public struct OtoTempo
{
	/// <summary>
	/// Samples per second.
	/// </summary>
	public int SampleRate;

	public int TicksPerQuarterNote { get; private set; }

	/// <summary>拍子の分母：全音符あたりの拍数</summary>
	public int BeatsPerWholeNote { get; private set; }

	private int _microsecPerQuarterNote;

	public static OtoTempo CreateOtoTempo(int sampleRate, int ticksPerQuarterNote, int microsecPerQuarterNote, int timeSignatureNumerator, int timeSignatureDenominator)
	{
		OtoTempo tempo = new OtoTempo();
		tempo.SampleRate = sampleRate;
		tempo.TicksPerQuarterNote = ticksPerQuarterNote;
		tempo._microsecPerQuarterNote = microsecPerQuarterNote;
		tempo.BeatsPerWholeNote = timeSignatureDenominator;
		return tempo;
	}

	/// <summary>1拍の長さ（マイクロ秒）。4分音符の長さ × 4 / 分母</summary>
	public double MicrosecPerBeat
	{
		// For example, 500000 µs per quarter note in 6/8 gives 500000 × 4 / 8 = 250000 µs per
		// beat.
		get { return _microsecPerQuarterNote * 4.0 / BeatsPerWholeNote; }
	}

	public double TicksPerBeat
	{
		// With 480 ticks per quarter note in 6/8, a beat is 240 ticks.
		get { return TicksPerQuarterNote * 4.0 / BeatsPerWholeNote; }
	}

	public double InvSecondsPerBeat
	{
		get { return 1000000.0 / MicrosecPerBeat; }
	}

	public float BeatsPerMinute
	{
		// 250000 µs per beat gives 4 beats per second, which is 240 BPM.
		get { return (float)(60.0 * InvSecondsPerBeat); }
	}

	public double SamplesPerBeat
	{
		// At 44100 Hz and 250000 µs per beat, this is 11025 samples.
		get { return SampleRate * MicrosecPerBeat / 1000000.0; }
	}

	public double InvSamplesPerBeat
	{
		get { return 1.0 / SamplesPerBeat; }
	}

	public double Ticks2Samples(double ticks)
	{
		// Converts through beats: 480 ticks / 240 × 11025 = 22050 samples.
		return ticks / TicksPerBeat * SamplesPerBeat;
	}

	public double Samples2Ticks(double samples)
	{
		return samples * InvSamplesPerBeat * TicksPerBeat;
	}

	public float Beats2Samples(float beats)
	{
		return (float)(beats * SamplesPerBeat);
	}

	public double Samples2Beats(double samples)
	{
		return samples * InvSamplesPerBeat;
	}

	public double Samples2Seconds(double samples)
	{
		// For example, 22050 / 44100 = 0.5 s; the tempo does not matter here.
		return samples / SampleRate;
	}
}
