/*
 * Plays overlapping clips by handing each one to a pooled sub-source, while this source plays a
 * looping blank clip. The blank clip's sample position, plus a count of completed loops, serves as
 * an unbounded timeline. Awake creates an inactive child prototype and the pool, PlayDuring starts
 * the blank timeline, and each PlayClipDuring call takes a sub-source for its clip. Pause, Resume,
 * Stop, pitch, fader, state and skip calls are forwarded to the in-use sub-sources. UpdateState
 * advances the loop count and returns finished sub-sources to the pool.
 */
using System;
using UnityEngine;
using System.Linq;

/*
 * 可変長の循環Clipの再生を行う。
 * 音声のポリフォニック用途
 */
public class OtoPolyAudioSource : OtoAudioSource {
	public OtoPolyAudioSource() {
	}

	protected OtoAudioSourcePool _pool;
	protected AudioClip _blankClip  { //this is virtual clip that is supposed to connect the clip for infinity
		get { 
			return OtoAudioUtil.DefaultBlankAudioClip;
		}
	}
	/// <summary>
	/// Counts the full passes the blank clip has completed; it is multiplied by the clip's sample
	/// count to extend the timeline past one clip length.
	/// </summary>
	protected Int64 _blankLoopCount = 0;
	protected int _lastTimeSamples = 0;

	public OtoAudioSource playingAudio;

	/// <summary>
	/// LINQ Max throws InvalidOperationException when no sub-source is in use.
	/// </summary>
	public double ClipEndTime {
		get {
			return _pool.InUseObjects.Max(otoAudio => otoAudio.EndTime);
		}
	}

	override public Int64 TimeSamples {
		get {
			Int64 retTime;
			if(IsPaused) {
				retTime = InSamples(_pausedClipPosition);
			} else {
				_updateBlankLoopCount();
				// Example: a 44100-sample blank clip on its third pass (loop count 2) at sample
				// 1000 gives 2 × 44100 + 1000 = 89200.
				retTime = _blankLoopCount * (Int64) _blankClip.samples + _audio.GetTimeSamples();
			}
			timeSampleDisp = (int)retTime;
			return retTime;
		}
	}
	
	override public double Time {
		get {
			double retTime;
			if(IsPaused) {
				retTime = _pausedClipPosition;
			} else {
				_updateBlankLoopCount();
				Int64 timeSamples = _blankLoopCount * (Int64) _blankClip.samples + _audio.GetTimeSamples();
				retTime = InSeconds(timeSamples);
			}
			return retTime;
		}
	}
	
	/// <summary>
	/// Prefers the most recently started sub-source, then the first in-use entry, and falls back to
	/// this source's own timeline when the pool has none in use.
	/// </summary>
	public Int64 SubAudioTimeSamples {
		get { 
		if(playingAudio != null) {
			return playingAudio.TimeSamples;
		}

		foreach (var otoAudio in _pool.InUseObjects)
			{
				return otoAudio.TimeSamples;
			}

			return TimeSamples;
		}
	}

	public bool SubAudioIsPlaying(double time)
	{
		if(playingAudio != null) {
			return playingAudio.IsPlaying2(time);
		}

		foreach (var otoAudio in _pool.InUseObjects)
		{
			return otoAudio.IsPlaying(time);
		}

		return false;

	}


	virtual public void CopyProperties(OtoPolyAudioSource other) {
		base.CopyProperties(other);
	}
	
	override public void Destruct() {
		base.Destruct();
		if(_pool != null) {
			_pool.Destruct();
			_pool = null;
		}
	}
	
	override public void Initialize() {
		base.Initialize();
		_audio.mute = true;
		_lastTimeSamples = 0;
		_blankLoopCount = 0;
	}

	override public void Pause() {
		base.Pause();
		foreach (var otoAudio in _pool.InUseObjects)
		{
			otoAudio.Pause ();
		}
	}

	public override float[] GetAudioSpectr()
	{
		if(playingAudio != null) {
			return playingAudio.GetAudioSpectr();
		}

		return new float[MusicOptionData.SpectorLength];
	}

	override public double Resume() {
		// Read before base.Resume so the pause length is measured from the stored pause moment.
		// For example, pausing at 10.0 and restarting at 12.5 passes 2.5 to each sub-source.
		double pausedAt = _pausedAt;
		double startTime = base.Resume();
		double pausedPeriod = startTime - pausedAt;		
		foreach (var otoAudio in _pool.InUseObjects)
		{
			otoAudio.Resume(startTime, pausedPeriod);
		}

		return startTime;
	}

		override public void Stop() {
			foreach (var otoAudio in _pool.InUseObjects)
			{
				otoAudio.Stop ();
			}

			base.Stop();
			double now = AudioSettings.dspTime;
			_pool.CollectFinishedAudioSources(now);
			
		}

	override public void PlayClipDuring(double startTime, double endTime, AudioClip clip, double clipPosition) {
		PlayClipDuringWithObserver(startTime, endTime, clip, clipPosition, null);
	}

	public virtual void PlayClipDuringWithObserver(double startTime, double endTime, AudioClip clip, double clipPosition, AudioEventHandler observer) {
		// Each call takes a separate sub-source, so clips can overlap; playingAudio tracks only
		// the latest one, and the observer is attached before playback starts so it receives that
		// playback's events.
		OtoAudioSource subAudio = _pool.Get();
		subAudio.gameObject.SetActive(true);
		this.playingAudio = subAudio;
		if(observer != null) {
			subAudio.AudioEvent += observer;
		}
		subAudio.PlayClipDuring(startTime, endTime, clip, clipPosition);
	}

	override public void PlayDuring(double startTime, double endTime, double clipPosition) {
		double times = clipPosition;
		int samples = _blankClip.samples;
		double seconds = InSeconds(samples);
		// Example: with a 2-second blank clip and clipPosition 5.3, the loop count becomes 2 and
		// the blank clip starts 1.3 seconds in.
		_blankLoopCount = (Int64) Math.Floor(times / seconds);
		double blankClipStartTime = times % seconds;

		Int64 tmpTimeSamples = InSamples(blankClipStartTime);
		// Seeding the last position with the start position stops the first loop check from
		// counting a wrap that never happened.
		_lastTimeSamples = (int)tmpTimeSamples;

		_audio.enabled = true;
		_audio.loop = true;
		base.PlayClipDuring(startTime, endTime, _blankClip, blankClipStartTime); //play blank clip instead
		InitialClipPosition = clipPosition; //override InitialClipPosition to TimeSamples that newly given
	}

	override public void Play() {
		double clipPosition = 0.0;
		double now = Now;
		double startTime = now;
		double endTime = NEVER_ENDS;
		PlayDuring(startTime, endTime, clipPosition);
	}

	/// <summary>
	/// Skipping moves only the sub-sources; the blank timeline stays where it is.
	/// </summary>
	override public void SkipAudio(int timesample)
	{
		foreach (var otoAudio in _pool.InUseObjects)
		{
			otoAudio.SkipAudio(timesample);
		}
	}

	override public void SkipAudio(float time)
	{
		foreach (var otoAudio in _pool.InUseObjects)
		{
			otoAudio.SkipAudio(time);
		}
	}

	/// <summary>
	/// Replays every in-use sub-source from clip position 0 between this source's start and end
	/// times.
	/// </summary>
	override public void Restart() {
		foreach (var otoAudio in _pool.InUseObjects)
		{
			otoAudio.PlayDuring(_startTime, EndTime, 0);
		}
	}

	
	override public void ApplyVolume()
	{
		AssertValidFadeFactor (FadeFactor);
		AssertValidVolume (Volume);
		float pluginVol = (Volume * FadeFactor);
		AssertValidVolume (pluginVol);
		_audio.SetVolume(pluginVol);

		// Each sub-source's level is this source's combined level times its own volume and fade,
		// for example 0.8 × 0.5 × 1 = 0.4.
		foreach (var apdu in _pool.InUseObjects)
		{
			AssertValidFadeFactor (apdu.FadeFactor);
			AssertValidVolume (apdu.Volume);
			float apduVol = (pluginVol * apdu.Volume * apdu.FadeFactor);
			AssertValidVolume (apduVol);
			apdu._audio.SetVolume (apduVol);
		}
	}
	override public void UpdateFader(double time) {
		base.UpdateFader(time);
		foreach (var otoAudio in _pool.InUseObjects)
		{
			otoAudio.UpdateFader(time);
		}
	}
	override public void UpdateAudioState(double time) {
		base.UpdateAudioState(time);
		foreach (var otoAudio in _pool.InUseObjects)
		{
			otoAudio.UpdateAudioState(time);
		}
	}

	/// <summary>
	/// A wrap is recognised when the sample position moves backwards, for example from 43000 to
	/// 500. Only one wrap is counted per call, so this must run at least once per blank-clip
	/// length.
	/// </summary>
	protected void _updateBlankLoopCount() {
		if(IsPaused) {
			return;
		}
		
		//detect blank loop count
		int timeSamples = _audio.GetTimeSamples();
		bool looped = (timeSamples < _lastTimeSamples);
		if(looped) {
			_blankLoopCount += 1;
		}
		_lastTimeSamples = timeSamples;
	}
	
	override public void UpdateState(double time) {
		// The loop count is brought up to date first so that time read during the fader and state
		// updates is current; finished sub-sources are returned to the pool last.
		_updateBlankLoopCount();

		UpdateFader(time);
		UpdateAudioState(time);
		_pool.CollectFinishedAudioSources(time);
	}

	override public void Awake() {
		base.Awake();
		GameObject protoObj = new GameObject("Sub OtoAudioSource");
		protoObj.SetActive(false);
		protoObj.transform.SetParent(transform);
		OtoAudioSource proto = protoObj.AddComponent<OtoAudioSource>();
		proto.Awake();
		// Volume, mute and loop are read from the fresh prototype before CopyProperties(this) and
		// restored afterwards, so they keep the prototype's own values rather than this source's.
		float volume = proto.Volume;
		bool mute = proto._audio.mute;
		bool loop = proto._audio.loop;
		proto.Stop();
		proto.CopyProperties(this);
		proto.Volume = volume;	
		proto._audio.mute = mute;
		proto._audio.loop = loop;
		proto._audio.playOnAwake = false;
		proto.PlayAutomatically = false;
		proto._audio.clip = null;
		int initialCapacity = 2;
		_pool = new OtoAudioSourcePool(proto, initialCapacity);
		// This source plays only the blank clip; audible clips go to the sub-sources.
		_audio.SetClip(_blankClip);
	}
	
	/// <summary>
	/// Sets this source's volume and resets every OtoAudioSource child, including the inactive
	/// prototype, to full volume so this source's volume is applied to them only once.
	/// </summary>
	override public void SetVolume(float volume) {
		Volume = volume;
		for(int i = 0; i < transform.childCount; i++) {
			Transform childXform = transform.GetChild(i);
			OtoAudioSource child = childXform.GetComponent<OtoAudioSource>();
			if(child != null) {
				child.Volume = 1f;
			}
		}
	}
	
	override public void Update() {
		base.Update();
	}

		public override void ChangePitch (float value)
		{
			base.ChangePitch (value);

			foreach (var otoAudio in _pool.InUseObjects)
			{
				otoAudio.ChangePitch (value);
			}
		}
}
