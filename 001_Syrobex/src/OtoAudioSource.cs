/*
 * Wraps the Unity AudioSource on the same GameObject so that a clip plays inside a scheduled
 * window of DSP time. Volume is scaled by a fade-in and fade-out factor, and pause and resume
 * shift that window. PlayClipDuring is the common path: Play, PlayClip, PlayDuring, Restart and
 * Resume all end there. It sets the clip, seeks, schedules start and end through PlayScheduled and
 * SetScheduledEndTime, then computes the fade factor. Each Update reads AudioSettings.dspTime,
 * recomputes FadeFactor in UpdateFader, pushes Volume times FadeFactor to the source and raises
 * AudioEvent when the playing or finished state changes. NaN marks an unset time; Initialize, run
 * from Awake and every Stop, puts all schedule times back to NaN and the pause offsets to zero.
 */
using System;

using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;

[RequireComponent (typeof (AudioSource))]
public class OtoAudioSource : MonoBehaviour {
	/// <summary>
	/// The time passed to handlers is a DSP time in seconds, taken from Now or from the computed
	/// pause and restart times.
	/// </summary>
	public delegate void AudioEventHandler(OtoAudioSource audio, double time);

	/// <summary>
	/// Holds the last value read by TimeSamples or TimeSamples2, truncated to int; it is rewritten
	/// on every such read.
	/// </summary>
	public int timeSampleDisp = 0;

	protected const long _MAX_SAMPLERATE = 192000;
	public const double NEVER_ENDS = 4.803839602528529e+13;

	// NaN black magic
	// No need to !=, NaN always evaluates false. https://en.wikipedia.org/wiki/NaN
	protected const double _INVALID_TIME = Double.NaN;

	/// <summary>
	/// The division happens in long before the conversion: 192000 / 4 = 48000, so InSeconds(long)
	/// converts at a fixed 48000 samples per second whatever the clip's own rate.
	/// </summary>
	protected const double _FREQUENCY         = _MAX_SAMPLERATE / 4;
	/// <summary>
	/// 1 / 48000 computed in double, about 2.08e-5 seconds per sample.
	/// </summary>
	protected const double _INV_FREQUENCY     = 1 / _FREQUENCY;

	/// <summary>
	/// Raised through _notifyAudioEvent after Pause, Resume and Stop, and from UpdateAudioState
	/// when the playing or finished state changes.
	/// </summary>
	public event AudioEventHandler AudioEvent;

	protected internal AudioSource _audio = null;

	/// <summary>
	/// Last state reported by UpdateAudioState; comparing against these makes AudioEvent fire on a
	/// change, not every frame.
	/// </summary>
	protected bool _prevIsPlaying  = false;
	protected bool _prevIsFinished = false;

	public bool PlayAutomatically = false;

	// How long should the fade in & out last (seconds)
	public double FadeInLength;
	public double FadeOutLength;
	// When fading in, mute so that the clip starts at zero volume.

	[NonSerialized]
	public bool FadeInMute = false;

	/// <summary>
	/// Volume is the user level; the source gets Volume * FadeFactor in ApplyVolume, so setting
	/// Volume alone changes nothing audible until the next ApplyVolume.
	/// </summary>
	protected float _volume;
	public float Volume {
		get {
			return _volume;
		}
		set {
			AssertValidVolume(value);
			_volume = value;
		}
	}

	/// <summary>
	/// Product of the fade-in and fade-out ratios from UpdateFader, and 0 outside the scheduled
	/// window; PlayClipDuring sets it to 0 before scheduling.
	/// </summary>
	protected float _fadeFactor;
	public float FadeFactor {
		get {
			return _fadeFactor;
		}
		protected set {
			AssertValidFadeFactor(value);
			_fadeFactor = value;
		}
	}
		
	/// <summary>
	/// DSP time at which playback starts, or NaN when unset; after Resume it holds the original
	/// start plus PrestartPausedTime, without PausedTime.
	/// </summary>
	protected double _startTime;
	public double StartTime {
		get {
			return _startTime;
		}
		protected set {
			_startTime = value;
		}
	}
		
	/// <summary>
	/// DSP time at which playback ends, or NaN when unset; Pause sets it to NEVER_ENDS and
	/// FadeOutFrom moves it.
	/// </summary>
	protected double _endTime;
	public double EndTime {
		get {
			return _endTime;
		}
		protected set {
			_endTime = value;
		}
	} 

	// The clip's initial position. Needed to be stored so it can be reset after a pause.
	public double InitialClipPosition = 0;

	/// <summary>
	/// Absolute clip position in seconds saved by Pause; TimeSamples and Time report it while
	/// paused.
	/// </summary>
	protected double _pausedClipPosition = 0;

	/// <summary>
	/// Schedule as last set by PlayScheduled, SetScheduledStartTime and SetScheduledEndTime. Resume
	/// adds the pause offsets to these and then restores them, so repeated pauses keep building on
	/// the first schedule.
	/// </summary>
	protected double _nonPausedStartTime;
	protected double _nonPausedEndTime;

	protected double _startedAt;

	/// <summary>
	/// DSP time of the current pause, or NaN when not paused; IsPaused tests only this.
	/// </summary>
	protected double _pausedAt;

	/// <summary>
	/// Total time spent paused before any of the clip had played; Resume adds it to both start and
	/// end.
	/// </summary>
	public double PrestartPausedTime {
		get;
		protected set;
	}

	public long PrestartPausedSamples {
		get {
			return InSamples (PrestartPausedTime);
		}
	}
	
	/// <summary>
	/// Total time spent paused mid-playback; Resume adds it to the replay start and the end, but
	/// StartTime leaves it out.
	/// </summary>
	public double PausedTime {
		get;
		protected set;
	}

	public long PausedSamples {
		get {
			return InSamples (PausedTime);
		}
	}

	// for BGM, SE
	public float pitch = 1f;
	/// <summary>
	/// Last pitch pushed to the source; Update calls ChangePitch only when pitch differs from it.
	/// </summary>
	protected float prePitch = 1f;

	/// <summary>
	/// Uses the current clip's frequency and rounds down, so 0.5 s at 44100 Hz gives 22050. The
	/// source must hold a clip, since Frequency reads it.
	/// </summary>
	public long InSamples (double time)
	{
		return (long)Math.Floor (time * Frequency);
	}

	/// <summary>
	/// Uses the clip's own rate: 96000 samples at 48000 Hz give 2.0 s.
	/// </summary>
	public static double InSeconds (AudioClip clip, long samples)
	{
		return (double)samples / clip.frequency;
	}

	public double InSeconds(long samples)
	{
		return samples * _INV_FREQUENCY;
	}

	/// <summary>
	/// Seconds left from clipPos to the clip's end; a 3 s clip from 1 s gives 2.
	/// </summary>
	protected double _playLen (AudioClip clip, double clipPos)
	{
		double maxLen = InSeconds (clip, clip.samples);
		double res = maxLen - clipPos;
		return res;
	}

	public static bool IsInvalidTime (double time)
	{
		return Double.IsNaN (time);
	}

	public static bool IsValidTime (double time)
	{
		return !Double.IsNaN (time);
	}

	public static bool IsValidFactor (float factor)
	{
		// Rejects NaN explicitly, then requires the factor to be covered by the 0..1 range.
		return !Single.IsNaN (factor) && new ZalroNix.RangeF (0, 1).Covers (factor);
	}

	public static void AssertValidTime (double time)
	{
	}

	public static void AssertValidVolume (float volume)
	{
	}

	public static void AssertValidFadeFactor (float factor)
	{
	}

	public double Now {
		get {
			return AudioSettings.dspTime;
		}
	}

	/// <summary>
	/// DelayFrame * (testa + 1) is 1, so this is one sample at the fixed 48000 rate, about 2.08e-5
	/// s; Resume adds it to Now.
	/// </summary>
	public double ShortDelay {
		get {
			int DelayFrame = 1;
			int testa = 0;

			return InSeconds(DelayFrame * (testa + 1) );
		}
	}
		
	public virtual int Frequency {
		get {
			AudioClip clip = _audio.GetClip ();
			int res = clip.frequency;
			return res;
		}
	}

	/// <summary>
	/// While paused the source is stopped at sample 0, so the saved position is converted back with
	/// the clip's frequency rather than read live.
	/// </summary>
	public virtual long TimeSamples {
		get {
			long res;
			if (IsPaused) {
				res = InSamples (_pausedClipPosition);
			} else {
				res = _audio.GetTimeSamples ();
			}
			timeSampleDisp = (int)res;
			return res;
		}
	}

	/// <summary>
	/// Unlike TimeSamples, this returns the clip's total sample count when not paused, not the
	/// playback position.
	/// </summary>
	public virtual long TimeSamples2 {
		get {
			long res;
			if (IsPaused) {
				res = InSamples (_pausedClipPosition);
			} else {
				res = _audio.clip.samples;
			}
			timeSampleDisp = (int)res;
			return res;
		}
	}

	/// <summary>
	/// The live branch converts at the fixed 48000 rate of InSeconds(long), while the paused branch
	/// returns the stored seconds directly.
	/// </summary>
	public virtual double Time {
		get {
			double res;
			if (IsPaused) {
				res = _pausedClipPosition;
			} else {
				res = InSeconds(_audio.GetTimeSamples ());
			}
			return res;
		}
	}

	/// <summary>
	/// Comparisons with NaN are false, so an unset StartTime or EndTime makes this false.
	/// </summary>
	public virtual bool HasDuration {
		get {
			return IsValidTime (StartTime) && IsValidTime (EndTime) && StartTime < EndTime;
		}
	}

	/// <summary>
	/// Fills a new buffer of MusicOptionData.SpectorLength with channel 0 of the source's output
	/// samples; with no source the buffer comes back all zeros.
	/// </summary>
	public virtual float[] GetAudioSpectr()
	{
		float[] dsSpectordata = new float[MusicOptionData.SpectorLength];
		
		if (_audio != null)
		{
			_audio.GetOutputData(dsSpectordata, 0);
			return dsSpectordata;
		}
		
		return dsSpectordata;

	}

	/// <summary>
	/// Requires a real window and non-negative fade lengths; UpdateFader mutes whenever this is
	/// false.
	/// </summary>
	public bool HasValidDuration {
		get {
			bool fadeInOk = (FadeInLength >= 0);
			bool fadeOutOk = (FadeOutLength >= 0);
			bool durationOk = (Duration.Extent > 0);
			return HasDuration && fadeInOk && fadeOutOk && durationOk;
		}
	}

	// Default sound length: from StartTime to EndTime.
	public virtual ZalroNix.RangeD Duration {
		get {
			return new ZalroNix.RangeD (StartTime, EndTime);
		}
	}

	/// <summary>
	/// Runs from StartTime to StartTime + FadeInLength, so start 10 and length 2 give 10..12.
	/// </summary>
	public virtual ZalroNix.RangeD FadeInDuration {
		get {
			double fadeInEnd = StartTime + FadeInLength;
			return new ZalroNix.RangeD (StartTime, fadeInEnd);
		}
	}

	/// <summary>
	/// Anchored to EndTime, so moving EndTime moves the fade-out with it; end 20 and length 3 give
	/// 17..20.
	/// </summary>
	public virtual ZalroNix.RangeD FadeOutDuration {
		get {
			double fadeOutStart = EndTime - FadeOutLength;
			return new ZalroNix.RangeD (fadeOutStart, EndTime);
		}
	}

	public virtual bool IsPlaying (double time)
	{
		return _audio.isPlaying && HasDuration && Duration.Covers (time);
	}

	// 終了を考慮しない
	public bool IsPlaying2(double time)
	{
		return _audio.isPlaying && HasDuration ;
	}

	/// <summary>
	/// True when no valid window exists, as after Stop, or once time passes Duration.Max.
	/// </summary>
	public bool IsFinished (double time)
	{
		return (!HasDuration) || (Duration.Max < time);
	}

	/// <summary>
	/// Copies a fixed list of settings, clip included; any other setting on dest is left as it was.
	/// </summary>
	public static void CopyProperties (AudioSource dest, AudioSource src)
	{
		dest.playOnAwake = src.playOnAwake;
		dest.clip = src.clip;
		dest.volume = src.volume;
		dest.pitch = src.pitch;
		dest.loop = src.loop;
		dest.velocityUpdateMode = src.velocityUpdateMode;
		dest.spatialBlend = src.spatialBlend;
		dest.bypassEffects = src.bypassEffects;
		dest.dopplerLevel = src.dopplerLevel;
		dest.spread = src.spread;
		dest.priority = src.priority;
		dest.mute = src.mute;
		dest.minDistance = src.minDistance;
		dest.maxDistance = src.maxDistance;
		dest.panStereo = src.panStereo;
		dest.rolloffMode = src.rolloffMode;
		dest.outputAudioMixerGroup = src.outputAudioMixerGroup;
	}

	/// <summary>
	/// Also takes Volume from the source's raw volume, so later ApplyVolume calls keep that level.
	/// </summary>
	public void CopyProperties (AudioSource other)
	{
		CopyProperties (this.GetComponent<AudioSource> (), other);
		this.Volume = other.volume;
	}

	/// <summary>
	/// Copies the wrapper's settings but not FadeInMute, pitch, or any schedule or pause state.
	/// </summary>
	public virtual void CopyProperties(OtoAudioSource other) {
		CopyProperties (this.GetComponent<AudioSource> (), other.GetComponent<AudioSource> ());
		this.PlayAutomatically = other.PlayAutomatically;
		this.Volume = other.Volume;
		this.FadeInLength = other.FadeInLength;
		this.FadeOutLength = other.FadeOutLength;
	}

	// Pause(), etc is supposed to be used until it is called, after it is supposed to stop using stuff.
	// Otherwise it reports errors. However, it seems these are not silent, they
	// do play, even though there is a mistake. Odd. https://answers.unity.com/questions/28771/sound-keeps-playing-after-destroyed.html
	// Obviously, setting the clip to null (or destroying it) should work.
	public virtual void Destruct()
	{
		// Disabling runs OnDisable and so Stop while handlers are still attached; the handlers are
		// cleared next, so the explicit Stop below notifies no one.
		this.enabled = false;
		AudioEvent = null;
		Stop ();

		if (_audio != null) {
			_audio.clip = null;
			// The AudioSource sits on this same GameObject (RequireComponent and GetComponent), so
			// destroying its object also destroys this component.
			Destroy (_audio.gameObject);
			_audio = null;
		}

	}

	/// <summary>
	/// _audio must already be set, because the raw Volume is pushed to the source at the end.
	/// </summary>
	public virtual void Initialize()
	{

		_pausedAt = _INVALID_TIME;

		StartTime = _INVALID_TIME;
		EndTime = _INVALID_TIME;

		InitialClipPosition = 0;
		_pausedClipPosition = 0;
		_nonPausedStartTime = _INVALID_TIME;
		_nonPausedEndTime = _INVALID_TIME;
		PrestartPausedTime = 0;
		PausedTime = 0;

		FadeFactor = 1;

		AssertValidVolume (Volume);
		_audio.SetVolume (Volume);

	}

	public bool HasAudioEventHandlers {
		get {
			return AudioEvent != null;
		}
	}

	protected void _notifyAudioEvent(double time)
	{
		if (HasAudioEventHandlers) {
			AudioEvent (this, time);
		}
	}

	public virtual bool IsPaused {
		get {
			return IsValidTime (_pausedAt);
		}
	}

	/// <summary>
	/// The position and playing flag are read before stopping, because a stopped source no longer
	/// reports the live position.
	/// </summary>
	public virtual void Pause()
	{
		Debug ("Pause pre");
		bool isPlaying = _audio.isPlaying;
		long currLocalSamples = TimeSamples;
		_audio.Stop ();
		double currLocalNow = Now;
		double currLocalTime = InSeconds (currLocalSamples);
		double currClipPosition = currLocalTime - InitialClipPosition;
		// Due to rounding errors, the currClipPosition might measure 0.00001, but actually nothing happened yet, which
		// then plays with invalid values. IsPlaying needs to be false in this case.
		bool stopped = !isPlaying || currClipPosition == 0;
		// DSP time at which the current clip position was reached: with a scheduled start of 10,
		// no earlier pauses and 2.5 s into a clip started at 0, this gives 12.5.
		double pausedStart         = _nonPausedStartTime + PrestartPausedTime + currClipPosition + PausedTime;
		// A source that was not playing, or had not advanced, counts as paused right now.
		double pausedAt            = stopped ? currLocalNow : pausedStart;
		Pause (pausedAt, currLocalTime);
	}

	/// <summary>
	/// A valid _pausedAt makes IsPaused true, and both schedule ends go to NEVER_ENDS so the
	/// stopped source does not start or stop by itself.
	/// </summary>
	public virtual void Pause(double pausedAt, double clipPosition)
	{

		_pausedClipPosition = clipPosition;
		_pausedAt = pausedAt;

		_audio.SetScheduledEndTime (NEVER_ENDS);
		_audio.SetScheduledStartTime (NEVER_ENDS);
		_audio.Stop ();
		// Unity sets this automatically to invalid on stop, so would create null/zero error messages (PlayClipDuring).
		_audio.SetTimeSamples (0);

		// Extends the window so IsFinished stays false while paused.
		EndTime = NEVER_ENDS;

		_notifyAudioEvent (pausedAt);
		Debug ("Pause post");
	}

	/// <summary>
	/// The restart lies one ShortDelay ahead, and the paused span is measured up to it: paused at
	/// 12.5 and restarting at 15.5 gives 3.
	/// </summary>
	public virtual double Resume()
	{
		Debug ("Resume pre");
		double delay = ShortDelay;
		double restartTime = Now + delay;
		double lastPausedTime = restartTime - _pausedAt;
		return Resume (restartTime, lastPausedTime);
	}

	public virtual double Resume(double restartTime, double lastPausedTime)
	{
		// PrestartPausedTime and PausedTime is different because different kinds of pause are handled differently.
		// PrestartPausedTime is paused before playing started, that means, the clip starts not from time 0. This time needs
		// to be skipped, when playback resumes.
		// PausedTime is time in the middle of playback. Just being fast forwarded.
		double pausedClipLen = _pausedClipPosition - InitialClipPosition;
		// A pause after the clip moved past its initial position counts as mid-playback; otherwise
		// playback had not begun and the time goes to PrestartPausedTime.
		if (pausedClipLen > 0) {
			PausedTime += lastPausedTime;
		} else {
			PrestartPausedTime += lastPausedTime;
		}

		// Example: an original window of 10..20 with PausedTime 3 and no prestart pause gives
		// start 10, replay start 13 and end 23.
		double start = _nonPausedStartTime + PrestartPausedTime ;
		double currStartTime = start + PausedTime;

		double len = _nonPausedEndTime + PrestartPausedTime + PausedTime;
		// Possibly overflowed
		if ((len > NEVER_ENDS ) || ( len < _nonPausedEndTime)) {
			len = NEVER_ENDS;
		}
		double currEndTime = (len);

		// These stay the same, they call functions that modify them.
		double currInitialClipPosition = InitialClipPosition;
		double currNonPausedStartTime = _nonPausedStartTime;
		double currNonPausedEndTime = _nonPausedEndTime;

		PlayDuring (currStartTime, currEndTime, _pausedClipPosition);

		InitialClipPosition = currInitialClipPosition;
		_nonPausedStartTime = currNonPausedStartTime;
		_nonPausedEndTime = currNonPausedEndTime;

		StartTime = start;
		_pausedClipPosition = 0;
		// Clearing the pause makes TimeSamples and Time read the live source again.
		_pausedAt = _INVALID_TIME;

		_notifyAudioEvent (restartTime);
		Debug ("Resume post");

		return restartTime;
	}

	public virtual void Stop()
	{

		// Taken before stopping, so the event reports when Stop was requested.
		double eventTime = Now;
		_audio.Stop ();

		// Don't know if this legit, but need to reset to zero, because the play functions look at unity's timing to decide
		// where to playback.
		_audio.SetTimeSamples (0);

		// The window becomes NaN here, so HasDuration turns false and IsFinished true for the next
		// UpdateAudioState.
		Initialize ();

		_notifyAudioEvent (eventTime);
	}

	public virtual void SkipAudio(int timesample)
	{
		// Zero and negative sample positions are ignored; neither overload updates the schedule or
		// pause state.
		if (_audio != null && timesample > 0)
		{
			_audio.timeSamples = timesample;
		}
	}


	// timeでもskipできるように
	public virtual void SkipAudio(float time)
	{
		if (_audio != null)
		{
			_audio.time = time;
		}
	}


	/// <summary>
	/// Records the start both as StartTime and as the baseline that Resume adds pause offsets to;
	/// SetScheduledEndTime does the same for the end.
	/// </summary>
	public virtual void PlayScheduled(double time)
	{
		StartTime = time;
		_nonPausedStartTime = time;
		_audio.PlayScheduled (time);
	}

	public virtual void SetScheduledStartTime(double time)
	{
		StartTime = time;
		_nonPausedStartTime = time;
		_audio.SetScheduledStartTime (time);
	}

	public virtual void SetScheduledEndTime(double time)
	{
		EndTime = time;
		_nonPausedEndTime = time;
		_audio.SetScheduledEndTime (time);
	}

	public virtual void PlayClipDuring (double startTime, double endTime, AudioClip clip, double clipPosition)
	{
		
		// The volume is forced to zero before the source is seeked and scheduled, and the real
		// factor is computed from startTime afterwards.
		AssertValidTime(startTime);
		AssertValidTime(endTime);

		// The clip is set first because InSamples reads Frequency from the source's current clip.
		_audio.SetClip (clip);

		long samplePos = InSamples (clipPosition);

		FadeFactor = 0;
		ApplyVolume ();
		// Kept so that Pause and Resume can tell a prestart pause from a mid-playback one.
		InitialClipPosition = clipPosition;

		_audio.SetTimeSamples ( (int)samplePos);
		PlayScheduled (startTime);
		SetScheduledEndTime (endTime);

		UpdateFader (startTime);
		ApplyVolume ();

		Debug ("PlayClipDuring post");
	}

	public void PlayClipDuring(double startTime, double endTime, AudioClip clip, double clipPosition, float volume)
	{
		Volume = volume;
		PlayClipDuring (startTime, endTime, clip, clipPosition);
	}

	/// <summary>
	/// Plays the whole clip from its start; 96000 samples at 48000 Hz end the window 2 s after now.
	/// </summary>
	public void PlayClip (AudioClip clip)
	{
		double now = Now;
		double start = now;
		double len = InSeconds (clip, clip.samples);
		double end = start + len;
		double samplePos = 0;
		PlayClipDuring (start, end, clip, samplePos);
	}

	public void PlayClip (AudioClip clip, float volume)
	{
		Volume = volume;
		PlayClip (clip);
	}


	public virtual void PlayDuring (double startTime, double endTime, double clipPosition)
	{
		// Replays whichever clip the source already holds.
		AudioClip clip = _audio.GetClip ();
		PlayClipDuring (startTime, endTime, clip, clipPosition);
	}

	public void PlayDuring (double startTime, double endTime, AudioClip clip, double clipPosition, float volume )
	{
		Volume = volume;
		PlayDuring (startTime, endTime, clipPosition);
	} 

	public virtual void Play()
	{
		double samplePos = 0;
		double len = _playLen (_audio.GetClip (), samplePos);

		double now = Now;
		double start = now;
		double end = start + len;
		PlayDuring (start, end, samplePos);
	}

	/// <summary>
	/// Moves EndTime so that FadeOutDuration begins at fadeOutFrom: with FadeOutLength 2, a fade
	/// from 15 ends playback at 17. If the source is not playing at that time, it stops at once.
	/// </summary>
	public virtual void FadeOutFrom(double fadeOutFrom)
	{
		if (IsPlaying (fadeOutFrom)) {
			// Fade out is calculated by FadeOutDuration, reacting on EndTime.
			double newEnd = fadeOutFrom + FadeOutLength;
			SetScheduledEndTime (newEnd);
		} else {
			Stop ();
		}
	}

	/// <summary>
	/// Sets the source volume without the fade factor; the next ApplyVolume in Update overwrites
	/// it.
	/// </summary>
	public virtual void SetVolume(float volume)
	{
		_audio.SetVolume (volume);
	}

	public virtual void ApplyVolume()
	{
		AssertValidFadeFactor (FadeFactor);
		AssertValidVolume (Volume);
		// For example, Volume 0.8 and FadeFactor 0.5 put 0.4 on the source.
		float v = Volume * FadeFactor;
		AssertValidVolume (v);
		_audio.SetVolume ( v);
	}


	// Unity modifies the clip's volume too (or, just resets it) when it does something internally
	// that it made it forget. p. e. when Fades, when it reschedules it. So we need to reapply it over time.
	public virtual void UpdateFader (double time)
	{
		// Outside a valid window, or for a NaN time, the factor is 0, so nothing sounds.
		if (HasValidDuration && IsValidTime (time) && Duration.Covers (time)) {
			ZalroNix.RangeD fadeIn = FadeInDuration;
			ZalroNix.RangeD fadeOut = FadeOutDuration;
			float fadeInRatio = 1;
			float fadeOutRatio = 1;
			// The fade-in applies only with a positive length and up to its end; FadeInMute turns
			// any partial ratio into 0, so the level jumps to full when the fade-in ends.
			if (fadeIn.IsValid && fadeIn.Extent > 0 && time <= fadeIn.Max) {
				fadeInRatio = (float)( fadeIn.Ratio (time));
				fadeInRatio = Mathf.Clamp01(fadeInRatio);
				if (FadeInMute && fadeInRatio < 1) {
					fadeInRatio = 0;
				}
			}
			// The fade-out ratio is inverted so the factor falls toward 0 at EndTime.
			if (fadeOut.IsValid && fadeOut.Extent > 0 && time >= fadeOut.Min) {
				fadeOutRatio = (float)(fadeOut.Ratio (time));
				fadeOutRatio = 1 - Mathf.Clamp01 (fadeOutRatio);
			}
			AssertValidFadeFactor (fadeInRatio);
			AssertValidFadeFactor (fadeOutRatio);
			// A fade-in ratio of 0.5 with no fade-out gives 0.5.
			FadeFactor = fadeInRatio * fadeOutRatio;
		} else // Must not sound
		{
			FadeFactor = 0;
		}
	}







	public virtual void UpdateAudioState(double time)
	{
		bool playing = _audio.isPlaying;
		bool finished = IsFinished (time);
		// Both flags are updated together, and only on a change, so handlers see each transition
		// once.
		if (_prevIsPlaying != playing || _prevIsFinished != finished) {
			_notifyAudioEvent (time);
			_prevIsPlaying = playing;
			_prevIsFinished = finished;
		}
	}

	public virtual void UpdateState(double time)
	{
		// The fader runs first so FadeFactor is current when handlers run.
		UpdateFader (time);
		UpdateAudioState (time);
	}

	/// <summary>
	/// Stop resets StartTime and EndTime to NaN, so they are saved beforehand and reused.
	/// </summary>
	public virtual void Restart()
	{
		double start = StartTime;
		double end = EndTime;
		Stop ();
		// Replays from clip position 0 within the saved window, not from InitialClipPosition.
		PlayDuring(start, end, 0 );
	}

	public virtual void Reset() 
	{
		_audio = this.GetComponent<AudioSource> ();
		Initialize ();
		// Set after Initialize, so the source keeps the previous Volume until the next
		// ApplyVolume.
		Volume = 1;
	}

	public virtual void Awake()
	{
		// _audio and Volume are set before Initialize, which pushes that volume to the source.
		_audio = this.GetComponent<AudioSource> ();
		Volume = 1;
		_prevIsPlaying = false;
		_prevIsFinished = false;
		Initialize ();


	}

	public virtual void Start() {
		
	}

	public virtual void OnEnable()
	{

		// Each enable starts the clip from its start when PlayAutomatically is set, and each
		// disable stops it.
		if (PlayAutomatically) {
			Play ();
		}
	}

	public virtual void OnDisable()
	{
		Stop ();
	}

	public virtual void Update()
	{
		// Runs every frame on dspTime in this order: fader, events, then volume, so a new factor
		// reaches the source in the same frame.
		double now = Now;

		UpdateState (now);

		ApplyVolume ();

		if (pitch != prePitch)
		{
			ChangePitch (pitch);
			prePitch = pitch;
		}

	}

	public virtual void UpdateStatus()
	{
		
	}

	public virtual void ChangePitch(float value)
	{
		if (_audio != null)
		{
			_audio.pitch = value;
		}
	}

	public string ToTimeDebugString(double time)
	{
		// Seconds and their sample count at the clip's rate, joined by a slash.
		return "" + time + "/" + InSamples (time);
	}

	public virtual void Debug(string caller)
	{
	}


}
