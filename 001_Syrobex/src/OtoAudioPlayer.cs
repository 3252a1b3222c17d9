/*
 * Drives the song through one CRI source and builds a sample clock and a beat clock on it, so the
 * game can read its song position every frame. InitMusicPlayer must come first: it creates the
 * source and the clocks. StartBgm or SkipBgm then starts playback and sets the clock's start time.
 * Each frame, UpdateBgmClock advances the clock and returns the sample position, and
 * UpdateCheckAdjustClock adjusts the clock on the frame playback begins. Pause and Resume act on
 * the source and the clock together, and ResetMusicPlayer and DeleteBgm tear them down.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// ゲームの BGM を CRI で鳴らし、その再生位置をサンプル時計（bgmClock）と拍時計（beatClock）として出す。
/// ゲームの「今」は UpdateBgmClock が返すサンプル数で、曲の頭が 0。
/// </summary>
public class OtoAudioPlayer
{
	private OtoCriAudoSource _bgm;
	private GarnotiaCriAudioClock _clock;
	private OtoTempo _tempo;
	private float _volume = 1f;
	/// <summary>
	/// Volume and pitch are kept here so that a newly created source is given them.
	/// </summary>
	private float _pitch = 1f;
	private int _samplesPerFrame;
	/// <summary>
	/// Tracks whether the source was playing at the last check. Every start, skip, pause and reset
	/// clears it, so the next playing frame counts as a fresh start.
	/// </summary>
	private bool _wasPlaying;

	// フェードアウト（秒）。長さ 0 ならフェード中でない
	private float _fadeOutStartAt;
	private float _fadeOutLength;

	public OtoClock bgmClock { get { return _clock; } }

	public OtoBeatClock beatClock { get; private set; }

	public float volume
	{
		get { return _volume; }
		set
		{
			_volume = value;
			if (_bgm != null)
			{
				_bgm.SetVolume(_volume);
			}
		}
	}

	/// <summary>
	/// 曲（CRI のキューシート）を用意する。鳴らすのは StartBgm。
	/// </summary>
	public void InitMusicPlayer(string cueSheetName, OtoTempo tempo, int samplesPerFrame, AudioMixerGroup mixerGroup = null)
	{
		// The previous source and clocks are destroyed first, so calling this again does not leave
		// a second source behind.
		DeleteBgm();
		_tempo = tempo;
		_samplesPerFrame = samplesPerFrame;
		_bgm = OtoCriAudoSource.CreateCriAudioSource(cueSheetName, cueSheetName, _volume);
		_bgm.ChangePitch(_pitch);
		_clock = new GarnotiaCriAudioClock(_bgm, 0, samplesPerFrame);
		beatClock = new OtoBeatClock(_clock, tempo);
		_wasPlaying = false;
		_fadeOutLength = 0f;
	}

	/// <summary>
	/// onlineDurationInBeats 拍の前置き（ノーツが流れてくる時間）の後、曲を offsetSec 秒の位置から鳴らす。
	/// 前置きの間、時計は負の値から 0 へ進む。
	/// </summary>
	public void StartBgm(double offsetSec, float onlineDurationInBeats = 0f)
	{
		// The lead-in is converted from beats to samples and then to seconds using the song's
		// tempo.
		double leadIn = _tempo.Samples2Seconds(_tempo.Beats2Samples(onlineDurationInBeats));
		_bgm.PlayDuring(leadIn, OtoAudioSource.NEVER_ENDS, offsetSec);
		// The start time lies leadIn seconds ahead, pulled back by offsetSec. With leadIn 2 and
		// offsetSec 0, the clock reads negative for two seconds and reaches 0 as the song starts.
		// With offsetSec 30, it reads 30 seconds when the sound starts.
		_clock.SetBgmStartAt(Time.time + leadIn - offsetSec);
		_clock.Start();
		_wasPlaying = false;
	}

	/// <summary>
	/// 曲を一旦止めて targetTime（サンプル）の位置から鳴らし直し、時計もそこへ合わせる。
	/// </summary>
	public void SkipBgm(int targetTime)
	{
		// Converts samples to seconds, so 96000 samples at a frequency of 48000 is 2.0 s.
		double sec = (double)targetTime / _clock.Frequency;
		_bgm.Pause();
		_bgm.PlayDuring(0, OtoAudioSource.NEVER_ENDS, sec);
		// Moving the start time back by that many seconds makes the clock read targetTime from now
		// on.
		_clock.SetBgmStartAt(Time.time - sec);
		_clock.Update();
		_wasPlaying = false;
	}

	/// <summary>
	/// 時計を進め、今のサンプル位置を返す。フェードアウト中は音量も下げる。
	/// </summary>
	public int UpdateBgmClock()
	{
		if (_clock == null)
		{
			// Before InitMusicPlayer, or after DeleteBgm, the position is 0.
			return 0;
		}
		_bgm.UpdateStatus();
		_clock.Update();
		if (_fadeOutLength > 0f)
		{
			// The volume falls linearly over the fade: with a length of 2, one second in the rate
			// is 0.5. After the fade ends, the clamp holds the volume at 0, because nothing here
			// clears _fadeOutLength.
			float rate = 1f - (Time.time - _fadeOutStartAt) / _fadeOutLength;
			_bgm.SetVolume(_volume * Mathf.Clamp01(rate));
		}
		return (int)_clock.ElapsedSamples;
	}

	/// <summary>
	/// 曲が実際に鳴り始めた（再開した）フレームに、時計を曲の再生位置へ合わせ直す。
	/// </summary>
	public void UpdateCheckAdjustClock()
	{
		if (_bgm == null)
		{
			return;
		}
		bool playing = _bgm.isPlaying();
		// Adjust runs only when the source goes from not playing to playing, such as after the
		// lead-in or a resume, not on every frame.
		if (playing && !_wasPlaying)
		{
			_clock.Adjust();
		}
		_wasPlaying = playing;
	}

	/// <summary>
	/// ランゲームから呼ぶ。合わせ方はリズムゲームと同じ。
	/// </summary>
	public void UpdateCheckAdjustClockFromRungame()
	{
		UpdateCheckAdjustClock();
	}

	/// <summary>
	/// 曲を鳴らしている間（一時停止中も）だけ一時停止・再開できる
	/// </summary>
	public bool IsEnablePause()
	{
		return _bgm != null && _bgm.playStatus != OtoCriAudoSource.PLAY_STATUS.STOP;
	}

	public void Pause()
	{
		_bgm.Pause();
		_clock.Pause();
		_wasPlaying = false;
	}

	public void Resume()
	{
		_bgm.Resume();
		_clock.Resume();
	}

	/// <summary>
	/// host のコルーチンで、時計をゆっくり進め始めて（PreResume）から次のフレームで再開する。
	/// </summary>
	public void Resume(MonoBehaviour host)
	{
		_clock.PreResume();
		// The clock gets one frame of PreResume before the coroutine resumes the source and clock
		// together. The host's GameObject must stay active for the coroutine to run.
		host.StartCoroutine(_resumeNextFrame());
	}

	private IEnumerator _resumeNextFrame()
	{
		yield return null;
		Resume();
	}

	public void OnApplicationPaused(bool paused)
	{
		// Only pausing reaches the source. When the app returns, the source stays paused and only
		// the clock is told.
		if (paused && _bgm != null)
		{
			_bgm.Pause();
		}
		if (_clock != null)
		{
			_clock.OnApplicationPaused(paused);
		}
	}

	public void SetPitch(float pitch)
	{
		_pitch = pitch;
		if (_bgm != null)
		{
			_bgm.ChangePitch(pitch);
		}
	}

	/// <summary>
	/// length 秒かけて音量を 0 にする
	/// </summary>
	public void FadeOutBgm(float length)
	{
		_fadeOutStartAt = Time.time;
		// The floor keeps the fade rate from dividing by zero, so a length of 0 fades out almost
		// at once.
		_fadeOutLength = Mathf.Max(length, 0.0001f);
	}

	/// <summary>
	/// 曲を止めて頭に戻し、時計を新しくする（一時停止の補正を次へ持ち越さない）。鳴らし直すのは StartBgm。
	/// </summary>
	public void ResetMusicPlayer()
	{
		_bgm.Stop();
		_bgm.Initialize();
		_clock.Reset();
		// A fresh clock replaces the old one, and the beat clock is rebuilt because it was built
		// on the old clock.
		_clock = new GarnotiaCriAudioClock(_bgm, 0, _samplesPerFrame);
		beatClock = new OtoBeatClock(_clock, _tempo);
		_bgm.SetVolume(_volume);
		_fadeOutLength = 0f;
		_wasPlaying = false;
	}

	/// <summary>
	/// 曲を止めて捨てる
	/// </summary>
	public void DeleteBgm()
	{
		if (_bgm != null)
		{
			_bgm.Stop();
			_bgm.Destruct();
			// The source's GameObject is destroyed as well.
			Object.Destroy(_bgm.gameObject);
			_bgm = null;
		}
		if (_clock != null)
		{
			_clock.Destroy();
			_clock = null;
		}
		beatClock = null;
	}
}
