/*
 * Implements OtoAudioSource on a CRI Atom source and keeps its own play position in milliseconds.
 * MakeAtomSource must run first: it loads the cue sheet, starts the cue, pauses it at once and
 * stores the source that the other methods use. PlayDuring sets a millisecond count below the clip
 * start. UpdateStatus advances that count by frame time, unpauses the source when the count
 * reaches the start, and from then on mirrors the source's own time. Pause and Resume keep the
 * position across pauses.
 */
using UnityEngine;

/// <summary>
/// CRI atomの各API
/// https://www.criware.com/cri_adx2le/mw/info/2015/04/cri_atom_unity_native_plug/
/// </summary>
public class OtoCriAudoSource : OtoAudioSource {

    public enum PLAY_STATUS
    {
        STOP,
        PLAY,
        PAUSE
    }

    CriAtomSource _atomSource;

    public long nowPlayingTime;

    long nowPlayingB;

    public long criStartTime;
    long criEndTime;
    public long criClipPos { get; private set; }

    const float msec = 1000.0f;

    public PLAY_STATUS playStatus;

    /// <summary>
    /// True during the lead-in, while the counted time is still below the clip start.
    /// </summary>
    bool isWaitingStartTime
    {
        get { return criStartTime > nowPlayingTime; }
    }

    public bool isPlaying()
    {
        return playStatus == PLAY_STATUS.PLAY && !isWaitingStartTime;
    }

    public override bool IsPlaying(double time)
    {
        return this.isPlaying();
    }

    /// <summary>
    /// 再生周波数
    /// </summary>
    /// <value>The frequency.</value>
    public override int Frequency
    {
        get { return 48000; }
    }

    /// <summary>
    /// Converts the source's millisecond time to samples. At 48000 Hz that is 48 per millisecond,
    /// so 2000 ms gives 96000.
    /// </summary>
    public long TimeSample(int sampleRate)
    {
        float rateSample = sampleRate / msec;
        return (long)(_atomSource.time * rateSample);
    }

    #region implemented abstract members of OtoAudioSource

    public override void Awake()
    {
        this.Volume = 1.0f;
        this._prevIsPlaying = false;
        this._prevIsFinished = false;

        Initialize();
    }

    public override void Initialize()
    {
        this.playStatus = PLAY_STATUS.STOP;
        this.nowPlayingTime = 0;

        this.criStartTime = 0;
        this.criClipPos = 0;
        this.criEndTime = long.MaxValue;
        this.FadeFactor = 1.0f;

		AppDebug.Log ("OtoCriAudoSource.Initialize", AppDebug.DEVELOP_TAG);
    }

    public override void Start()
    {

    }

    public override void Play()
    {
        AppDebug.Log(string.Format("Play!!{0}", this.criClipPos), AppDebug.DEVELOP_TAG);

        if (_atomSource.status == CriAtomSource.Status.Playing)
            _atomSource.startTime = 0;

        // Playback starts from criClipPos, which Pause updates, so a play after a pause continues
        // where it stopped.
        _atomSource.startTime = (int)this.criClipPos;

        _atomSource.Pause(false);
    }

    public override void PlayClipDuring(double startTime, double endTime, AudioClip clip, double clipPosition)
    {
        this.PlayDuring(startTime, endTime, clipPosition);
    }

    public override void PlayDuring(double startTime, double endTime, double clipPosition)
    {
        this.StartTime = startTime;
        this.EndTime = endTime;

        // Seconds become whole milliseconds. For clipPosition 2.0 and startTime 1.5, criClipPos
        // and criStartTime are 2000 and nowPlayingTime is 500. Playback then starts after about
        // 1.5 s of counted frame time.
        this.criClipPos = (long)(clipPosition * 1000);
        this.criStartTime = (long)(clipPosition * 1000);

        this.nowPlayingTime = this.criClipPos - (long)(startTime * 1000);
        this.criEndTime = (long)(endTime * 1000);
        this.playStatus = PLAY_STATUS.PLAY;
        // Without a lead-in the count never crosses the start in UpdateStatus: the source plays now.
        if (!this.isWaitingStartTime) this.Play();

        AppDebug.Log(string.Format("OtoCriAudoSource:\t{0}\t:\t{1}\t:\t{2}", this.criStartTime, this.criEndTime, this.nowPlayingTime), AppDebug.DEVELOP_TAG);
    }

    public override void SetScheduledStartTime(double time)
    {
        this.StartTime = time;
        this._nonPausedStartTime = time;
    }

    public override void SetScheduledEndTime(double time)
    {
        this.EndTime = time;
        this._nonPausedEndTime = time;
    }

    public override double Resume()
    {
        this.playStatus = PLAY_STATUS.PLAY;

        // During the lead-in the source stays paused, and UpdateStatus keeps counting and calls
        // Play when the start is reached.
        if (this.nowPlayingTime > 0 && !this.isWaitingStartTime)
        {
            _atomSource.Pause(false);
        }

        // Returns the position in seconds; for example, 2500 ms gives 2.5.
        return this.nowPlayingTime / msec;
    }

    public override void Pause()
    {
        // The source's time is captured as the resume point only past the lead-in. Inside the
        // lead-in, the PAUSE status alone halts the count, since UpdateStatus counts only in PLAY.
        if (this.nowPlayingTime > 0 && !this.isWaitingStartTime)
        {
            this.nowPlayingTime = _atomSource.time;
            this.criClipPos = nowPlayingTime;
            _atomSource.Pause(true);
        }

        playStatus = PLAY_STATUS.PAUSE;

        AppDebug.Log("OtoCriAudoSource.pause:" + nowPlayingTime, AppDebug.DEVELOP_TAG);
    }

    public override void Stop()
    {
        _atomSource.Pause(true);
        _atomSource.startTime = 0;
        this.playStatus = PLAY_STATUS.STOP;
    }

    public override void SetVolume(float volume)
    {
        this._atomSource.volume = volume;
    }

    public override void Destruct()
    {
        // Releases the cue sheets bound as TEMP, which is the binding MakeAtomSource uses.
        ContentsBehaviour<AppCriAtom>.Instance.RemoveAcbFile(AppCriAtom.BIND_TYPE.TEMP);
    }

    public override void Update()
    {
    }

    public override void UpdateStatus()
    {
        base.UpdateStatus();

        switch (this.playStatus)
        {
            case PLAY_STATUS.PLAY:

                if (this.isWaitingStartTime)
                {
                    // Frame time is truncated to whole milliseconds, so a 0.0167 s frame adds 16.
                    this.nowPlayingTime += (long)(UnityEngine.Time.deltaTime * msec);

                    if (!this.isWaitingStartTime)
                    {
                        this.Play();

                        // nowPlayingB restarts here and then sums frame time alongside the
                        // source's own time.
                        this.nowPlayingB = 0;
                    }
                }
                else
                {
                    this.nowPlayingTime = this._atomSource.time;
                    this.nowPlayingB += (long)(UnityEngine.Time.deltaTime * msec);
                }
                break;

            case PLAY_STATUS.PAUSE:
                break;

            case PLAY_STATUS.STOP:
                break;
        }
    }

    // デバック用
    public static OtoCriAudoSource CreateCriAudioSource(string cueSheet, string cueName, float volume)
    {
        var n = new GameObject("CRI_AudioSource");

        var s = n.AddComponent<OtoCriAudoSource>();

        s.MakeAtomSource(cueSheet, cueName);

        s.SetVolume(volume);

        return s;
    }

    public CriAtomSource MakeAtomSource(string cueSheetName, string cueName)
    {
        // A CriAtom is created under this object only when the scene has none.
        if (FindObjectOfType<CriAtom>() == null)
        {
            var cri = new GameObject("atom");

            cri.AddComponent<CriAtom>();
            cri.transform.SetParent(this.transform);
        }

        var atom = new GameObject("atomSource");

        atom.transform.SetParent(this.transform);

        var atomSource = atom.AddComponent<CriAtomSource>();

        ContentsBehaviour<AppCriAtom>.Instance.AddAcbFile("cri/acb/" + string.Format(DEFINE_FILE.FORMAT.CRI_LIVE_BGM_ACB_PATH, cueSheetName), AppCriAtom.BIND_TYPE.TEMP);

        atomSource.cueSheet = cueSheetName;
        atomSource.cueName = cueName;

        // Play followed by Pause leaves the cue loaded but held, so later Play calls only need to
        // unpause it.
        atomSource.Play();
        atomSource.Pause(true);

        this._atomSource = atomSource;

        return atomSource;
    }

    #endregion
}
