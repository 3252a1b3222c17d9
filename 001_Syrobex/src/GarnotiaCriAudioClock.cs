/*
 * Turns a frame-driven playback time into an audio sample count and keeps that time close to the
 * source's reported play position. Each frame, Update rebuilds the time `now` as Time.time minus
 * the BGM start and a drifting correction. It nudges that correction toward the source position
 * and eases out jumps left by Resume or Adjust. Pause holds `now` at the last clip position, and
 * PreResume lets it creep forward while still paused. Times are in seconds; the source reports
 * milliseconds, hence the division by msec.
 */
using UnityEngine;

using ZalroNix;


public class GarnotiaCriAudioClock : OtoClock
{
    protected OtoCriAudoSource _audioSource;
    protected CriAtomExPlayback _context;
    protected long _offset;	
    private const float msec = 1000f;
    /// <summary>
    /// Seconds subtracted from Time.time - _bgmStartAt to get now. Update nudges it every frame so
    /// that now follows the source's play position.
    /// </summary>
    private double _pausedAdjustTime;
    private double _pauseStartedTime;
    /// <summary>
    /// The Time.time, in seconds, at which playback time 0 falls. Resume either moves it by the
    /// pause length or replaces it with the source's start time.
    /// </summary>
    private double _bgmStartAt = 0;

    //Pauseフラグ
    private bool isPaused;

    //ｻﾝﾌﾟﾙ数、周波数管理まわり
    double _adjustDspTime = 0;
    int _frequency = 48000;
    double _frequencyDouble;
    long _elapsedSamples = 0;
    long _lastUpdate = 0;
    long _endsAt = 0;
    long _nowTime = 0;
    long _preTime = 0;
    protected bool _isRunning = false;
    double now = 0f;
    /// <summary>
    /// Last known playback time in seconds. While paused, or while waiting after a resync in
    /// Resume, now is held here.
    /// </summary>
    double _playingClipPos;
    bool _isResumed = false;
    bool _isPreResumed = false;
    /// <summary>
    /// Extra seconds added to now. It grows at a quarter of frame time during PreResume, then
    /// drains at half of frame time once normal running resumes.
    /// </summary>
    double _resumedSlowryAddTime;
    double _invFrequency = 0;
    /// <summary>
    /// Both amounts are subtracted from now while they decay toward zero, so a jump in the computed
    /// time is spread over frames.
    /// </summary>
    double pausedSlowAdjust;
    double pausedFirstAdjust;


    public GarnotiaCriAudioClock( OtoCriAudoSource atomSource, int offset, int samplesPerFrame )
    {
        _isRunning = true;
        _frequency = 48000;
        _frequencyDouble = _frequency;
        _invFrequency = base.InvFrequency;

        this._audioSource = atomSource;
        this._offset = offset;
        this._endsAt = int.MaxValue;

        _pausedAdjustTime = 0;
        _pauseStartedTime = 0;

        this.isPaused = false;
        _isResumed = false;
        _isPreResumed = false;
    }

    //周波数取得
    public override int Frequency
    {
        get
        {
            return _frequency;
        }
    }

    //サンプル数取得
    public override long ElapsedSamples
    {
        get
        {
            return _elapsedSamples + _adjustSample;
        }
    }

    public override long LastUpdate
    {
        get
        {
            return _lastUpdate;
        }
    }

    public override long EndsAt
    {
        get
        {
            return _endsAt;
        }
    }

    //マーカータイミングの補正値をサンプル数に換算する
    private long _adjustSample
    {
        get
        {
        // Example: markerTiming 0 gives 48000 * -(0 - 0.04), about 1920 samples added to
        // ElapsedSamples; markerTiming 0.1 gives about -2880.
        float markerTiming = MusicOptionData.markerTiming;
        float timing = -0.050f+0.010f;
        return (long)( Frequency * -( markerTiming + timing ) );
        }
    }

    public override bool IsRunning
    {
        get
        {
            return _audioSource && _isRunning;
        }
    }

    public override double InvFrequency
    {
        get
        {
            return _invFrequency;
        }
    }

    public override void SetBgmStartAt( double startAt )
    {
        this._bgmStartAt = startAt;
        AppDebug.Log( "startAt" + this._bgmStartAt + " time" + Time.time, "Develop" );
    }

    //実際のPlayBackにある時間を入れて原点のズレを修正する
    public void SetOffset( long newOffset )
    {
        this._offset = newOffset;
    }
    public override void Destroy()
    {
        this._audioSource = null;
    }
    public override void Start()
    {
        _isRunning = true;
    }

    public override void Stop()
    {
        _isRunning = false;
        _audioSource.Stop();
    }

    public override void Pause()
    {
        // Only the first Pause records the start, so repeated calls keep the pause time that
        // Resume measures from.
        if ( !isPaused ) {
            _pauseStartedTime = Time.time;
            isPaused = true;
        }
        _isPreResumed = false;
        pausedSlowAdjust = 0;
    }

    public override void PreResume() {
		_resumedSlowryAddTime = 0;
        _isPreResumed = true;
	}

    public override void Resume() {
        if ( isPaused ) {
            isPaused = false;//Pause解除
            // With the source already past 0 ms, the correction is resynced to the source. The
            // resume flag then makes Update hold now until the source passes the held position.
            if ( _audioSource.isPlaying() && _audioSource.nowPlayingTime > 0 ) {
                _isResumed = true;
                //ストーリーで時間を利用しているので全体で同じタイムスタンプにする
                _bgmStartAt = _audioSource.criStartTime / msec;
                _pausedAdjustTime = Time.time - _bgmStartAt - _audioSource.nowPlayingTime / msec;
            } else {
                // Example: paused at Time.time 10 and resumed at 13 moves the start 3 s later, so
                // now continues where it stopped. The single Update call runs with isPaused
                // already false, and its jump is eased out later.
                _bgmStartAt += Time.time - _pauseStartedTime;
                double t0 = now;
                Update();
                pausedFirstAdjust = now - t0;
            }
            _pauseStartedTime = 0;
        }
    }

    public override void Adjust() {
        if ( _audioSource.isPlaying() && _audioSource.nowPlayingTime > 0 ) {
            double t = now;
            double playTime = _audioSource.nowPlayingTime / msec;
            _pausedAdjustTime = Time.time - _bgmStartAt - playTime;
            now = Time.time - _pausedAdjustTime - _bgmStartAt + _resumedSlowryAddTime;
            // The jump is measured against where the clock would have been one frame later, and
            // Update eases it out.
            pausedFirstAdjust = now - ( t +  Time.deltaTime );
        }
    }

	public override void OnApplicationPaused( bool isPaused ) {}

    public override void Reset()
    {
        _isRunning = false;
        _audioSource.Stop();
    }

    public override void ReloadSample()
    {

        // Example: 1500 ms gives 72000 samples. The next Update overwrites this value from now.
        _elapsedSamples = (long)( _audioSource.nowPlayingTime / msec * _frequency );
    }
    //補正値をアップデート
    public override void Update()
    {
        _lastUpdate = _elapsedSamples;
        double pretime = now;
        if ( isPaused ) {
            if ( _isPreResumed ) {
                _resumedSlowryAddTime += Time.deltaTime / 4f;
            }
            now = _playingClipPos + _resumedSlowryAddTime;
        } else {
            double fixedtime = Time.time;
            if ( _isResumed ) {
                now = _playingClipPos + _resumedSlowryAddTime;

                if ( pausedSlowAdjust == 0 ) pausedSlowAdjust = now - pretime;

                if ( _audioSource.isPlaying() ) {
                    double snd = _audioSource.nowPlayingTime / msec;
                    //ポーズ再開直後、BGM開始まで自然な流れで行われるように　再開後は少しスロウリーにする
                    if ( _playingClipPos < snd ) {
                        //再開
                        _pausedAdjustTime = fixedtime - _bgmStartAt - snd;
                        now = fixedtime - _pausedAdjustTime - _bgmStartAt + _resumedSlowryAddTime;
                        _isResumed = false;
                        _isPreResumed = false;
                        pausedFirstAdjust = now - pretime;
                        pausedSlowAdjust = 0;
                    }
                }
            } else {
                if ( _resumedSlowryAddTime > 0 ) {
                    _resumedSlowryAddTime -= Time.deltaTime / 2f;
                    if ( _resumedSlowryAddTime < 0 ) _resumedSlowryAddTime = 0;
                }

                now = fixedtime - _pausedAdjustTime - _bgmStartAt + _resumedSlowryAddTime;
                if ( now < 0 ) {
                    _playingClipPos = now;//0再生秒を踏む間はnowをそのまま退避する
                } else if ( _audioSource.isPlaying() ) {
                    _playingClipPos = _audioSource.nowPlayingTime / msec;
                    // Moves the correction by a tenth of frame time: if the source is ahead, now
                    // speeds up, otherwise it slows. At 60 fps that is about 0.0017 s per frame.
                    if ( _playingClipPos > now ) {
                        //ごく僅かなロードがかかって、再生位置が戻った場合、BGMの開始時間を少し進める
                        _pausedAdjustTime -= Time.deltaTime * 0.1f;
                    } else {
                        //少しづつ早回しする
                        _pausedAdjustTime += Time.deltaTime * 0.1f;
                    }
                }
            }

            if ( pausedSlowAdjust > 0 ) {
                pausedSlowAdjust -= Time.deltaTime / 4f;
                if ( pausedSlowAdjust < 0 ) pausedSlowAdjust = 0;
                now -= pausedSlowAdjust;
            }

            // Decays toward zero from either sign at an eighth of frame time, so a 0.5 s jump
            // takes 4 s of frame time to vanish.
            if ( pausedFirstAdjust > 0 ) {
                pausedFirstAdjust -= Time.deltaTime / 8f;
                if ( pausedFirstAdjust < 0 ) pausedFirstAdjust = 0;
                now -= pausedFirstAdjust;
            } else if ( pausedFirstAdjust < 0 ) {
                pausedFirstAdjust += Time.deltaTime / 8f;
                if ( pausedFirstAdjust > 0 ) pausedFirstAdjust = 0;
                now -= pausedFirstAdjust;
            }
        }

        // Example: now = 2.5 s gives 120000 samples.
        _elapsedSamples = (long)( now * _frequencyDouble );
    }
}
