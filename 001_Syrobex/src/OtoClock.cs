/// <summary>
/// An abstract sample-counting clock: subclasses supply the rate, the elapsed samples, the sample
/// count at the last update and an end point, and the base class derives seconds and per-update
/// deltas from them. Starting, stopping, resetting, pausing, resuming, application pause and sample
/// reloading are left to subclasses; the other virtual hooks do nothing by default.
/// </summary>
public abstract class OtoClock {

	public abstract int Frequency {
		get;
	}

	public abstract long ElapsedSamples {
		get;
	}

	public abstract long LastUpdate {
		get;
	}
	public abstract long EndsAt {
		get;
	}

	/// <summary>
	/// Computed in double, so a Frequency of 0 gives infinity rather than an exception.
	/// </summary>
	public virtual double InvFrequency {
		get {
			return 1.0d / Frequency;
		}
	}
		
	/// <summary>
	/// Samples since the last update: elapsed 96000 with a last update at 95200 gives 800.
	/// </summary>
	public long DeltaSamples { 
		get {
			return ElapsedSamples - LastUpdate;
		}
	}

	/// <summary>
	/// 96000 samples at 48000 Hz give 2.0 s.
	/// </summary>
	public double ElapsedSec { 
		get {
			return ElapsedSamples * InvFrequency;
		}
	}

	public double DeltaSec { 
		get {
			return DeltaSamples * InvFrequency; 
		}
	}

	public double EndsAtSec { 
		get {
			return EndsAt * InvFrequency;
		}
	}

	public abstract bool IsRunning {
		get;
	}

	public virtual void Destroy() {
		
	}

	public abstract void Start ();
	public abstract void Stop ();
	public abstract void Reset();
	public  abstract void Pause();
	public  abstract void Resume ();

	public  abstract void OnApplicationPaused(bool isPaused);

	public abstract void ReloadSample ();

	public virtual void PreResume() {
	}

    public virtual void SetAdjustSample()
    {

    }

    public virtual void ResetSample()
    {

    }

    public virtual void Adjust() {
	}

    // ステージのどこに挿入するか
    public virtual void SetBgmStartAt(double startAt)
    {

	}

	public  virtual void Update() {
	}
}
