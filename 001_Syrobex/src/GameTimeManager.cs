/*
 * Turns real elapsed time into an in-game hour from 0 to 23 and reports it to listeners.
 * LateUpdate measures wall-clock milliseconds since startDateTime and passes interval progress to
 * updateCallback. On each full interval it calls Advance, which counts steps in gtValue and moves
 * the hour after TIME_RANGE steps. Stop and Play calls nest through callCount, while forceStop
 * pauses separately; both report through pauseCallback. PlayTime runs Init, and static helpers
 * wrap Instance and scale Time.timeScale.
 */
using UnityEngine;
using System;

/// <summary>
/// ゲームタイムマネージャ
/// </summary>
public class GameTimeManager : ContentsBehaviour<GameTimeManager>
{
	[SerializeField]
	[DisplayName( "表示オブジェクト" )]
	public GameTimeView gameTimeView;
	
	/// <summary>1日の時間</summary>
	public const int DAY_HOUR = 24;
	
	/// <summary>ゲーム時間</summary>
	public int hour { get; private set; }
	
	/// <summary>ゲーム時間加算値</summary>
	public float gtValue  { get; private set; }

	/// <summary>遷移前時間</summary>
	private DateTime startDateTime;

	/// <summary>更新コールバック</summary>
	public Action<float> 		updateCallback;

	/// <summary>一時停止コールバック</summary>
	public Action<bool, bool>	pauseCallback;

	/// <summary>通知コールバック</summary>
	public Action<int>			notification;

	/// <summary>停止</summary>
	public bool stop { get; private set; }

	/// <summary>強制停止</summary>
	private bool forceStop = false;
	public static bool isStop { get { return Instance.stop; } }
	public static bool isForceStop { get { return Instance.forceStop; } }

	/// <summary>停止したコール回数</summary>
	private int callCount = 0;

	/// <summary>角度範囲</summary>
	private const float ANGLE_RANGE = 15f;

	/// <summary>プレイ時間変動範囲</summary>
	private float TIME_RANGE = 5f;

	/// <summary>プレイ更新インターバル時間</summary>
	private int UPDATE_ELAPSED_TIME = 3;

	/// <summary>フワフワの基準の時間スケール</summary>
	private static float defaultTimeScale = 0f;
	public static float elapsedSpeed { get; private set; }

	/// <summary>経過時間</summary>
	private float elapsedMilliSecond = 0f;

	/// <summary>1日のミリ秒</summary>
	private const float DAY_MILLISECOND = 24f * 60f * 60f * 1000f;

	/// <summary>
	/// Starts stopped; because stop is still false here, this StopTime call does not raise
	/// callCount. The captured timeScale becomes the base for SetElapsedSpeed.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		StopTime();
		defaultTimeScale = Time.timeScale;
		SetElapsedSpeed(1f);
		isInit = false;
	}

	void LateUpdate()
	{
		if(!stop && !forceStop)
		{
			// Both times become milliseconds since midnight, e.g. 10:00:02.500 gives 36002500.
			// Across midnight, start 23:59:59.000 (86399000) and end 00:00:01.000 (1000) give
			// -86398000, and adding DAY_MILLISECOND yields 2000.
			float start = (((((startDateTime.Hour * 60) * 60) + startDateTime.Minute * 60) + startDateTime.Second) * 1000) + startDateTime.Millisecond;
			float end = (((((DateTime.Now.Hour * 60) * 60) + DateTime.Now.Minute * 60) + DateTime.Now.Second) * 1000) + DateTime.Now.Millisecond;
			elapsedMilliSecond = end - start;
			if (elapsedMilliSecond < 0f)
			{
				// 日付をまたいだ場合
				elapsedMilliSecond += DAY_MILLISECOND;
			}

			if(updateCallback != null)
			{
				// Progress through the current interval; with the default 3 s, 2500 ms passes
				// about 0.83.
				updateCallback(elapsedMilliSecond / (UPDATE_ELAPSED_TIME * 1000f));
			}

			//更新
			if(elapsedMilliSecond >  UPDATE_ELAPSED_TIME * 1000f)
			{
				// Resetting to now drops any overshoot past the interval, so with defaults five
				// intervals of just over 3 s move the hour by one.
				Advance();
				startDateTime = DateTime.Now;
			}
		}
	}
	private bool isInit = false;
	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Init()
	{
		if (!isInit)
		{
			hour = AppDateTime.Now.Hour;
			gtValue = 0;
			callCount = 0;
			// A zero master value keeps the field default, so TIME_RANGE stays 5 and
			// UPDATE_ELAPSED_TIME stays 3.
			TIME_RANGE = Cache.mst.TimeRage == 0 ? TIME_RANGE : Cache.mst.TimeRage;
			UPDATE_ELAPSED_TIME = Cache.mst.UpdateElapsedTime == 0 ? UPDATE_ELAPSED_TIME : Cache.mst.UpdateElapsedTime;
			if (TutorialManager.isTutorial)
			{
				hour = 12;
			}
			isInit = true;
		}
	}

	/// <summary>
	/// プレイ時間を進める
	/// </summary>
	public void Advance(float value = 1)
	{
		gtValue += value;
		if (gtValue >= TIME_RANGE)
		{
			ChageGameTime(true);

			gtValue = 0;
		}
	}

	/// <summary>
	/// プレイ時間に戻す
	/// </summary>
	public void Back(float value = 1)
	{
		gtValue -= value;
		if (gtValue < 0)
		{
			ChageGameTime(false);

			// Wraps to the last step of the previous hour, e.g. 4 when TIME_RANGE is 5.
			gtValue = TIME_RANGE -1;
		}
	}

	/// <summary>
	/// ゲーム時間の切り替え
	/// </summary>
	/// <param name="next">進める場合はtrue</param>
	public void ChageGameTime(bool next)
	{
		if (next)
		{
			hour++;
		}
		else 
		{
			hour--;
		}
		
		// Keeps the hour in 0..23 both ways: 23 plus one gives 0, and 0 minus one gives 23.
		if (hour >= DAY_HOUR)
		{
			hour = 0;
		} 
		if (hour < 0)
		{
			hour = 23;
		}

		if(notification != null)
		{
			notification(hour);
		}
	}

	/// <summary>
	/// 時間を合わせる
	/// </summary>
	/// <param name="_hour">ゲーム時間</param>
	public void ChageGameTime(int _hour)
	{
		// Clamps instead of wrapping: 30 becomes 23 and -2 becomes 0. The step counter and
		// interval start reset, so updateCallback gets 0.
		hour = Mathf.Max(0, Mathf.Min(_hour, 23));
		gtValue = 0;
		startDateTime = DateTime.Now;
		if(updateCallback != null)
		{
			updateCallback(0f);
		}

		if(notification != null)
		{
			notification(hour);
		}
	}

	/// <summary>
	/// 現在有効になっているゲーム時間
	/// </summary>
	public static int Hour 
	{ 
		get 
		{ 
			return (null != Instance) ? Instance.hour : 0;
		} 
	}

	/// <summary>
	/// ゲーム時間
	/// </summary>
	public enum GameTime
	{
		None,
		Morning,
		Noon,
		Evning,
		Night
	}

	/// <summary>
	/// 現在のゲーム時間から時間帯を取得する
	/// </summary>
	public static GameTime NowGameTime{
		get{
			GameTime gameTime = GameTime.None;
			
			// Hours 4–11 are Morning, 12–16 Noon, 17–19 Evning, and 20–3 fall to Night, so None is
			// never returned; with no Instance, Hour is 0, giving Night.
			if(Hour>=4 && Hour <12)
			{
				gameTime = GameTime.Morning;
			}
			else if(Hour>=12 && Hour <17)
			{
				gameTime = GameTime.Noon;
				
			}else if(Hour>=17 && Hour <20)
			{
				gameTime = GameTime.Evning;
			}
			else
			{
				gameTime = GameTime.Night;
			}
			
			return gameTime;
		}
	}
	
	/// <summary>
	/// 現在のゲーム内時間を、リアルの時間からゲーム側の時間に直して返す
	/// </summary>
	public static GameTime NowRealTimeToGameTime
	{
		get
		{
			GameTime gameTime = GameTime.None;
			int realHour = AppDateTime.Now.Hour;
			if(realHour>=4 && realHour <12)
			{
				gameTime = GameTime.Morning;
			}
			else if(realHour>=12 && realHour <17)
			{
				gameTime = GameTime.Noon;
				
			}else if(realHour>=17 && realHour <20)
			{
				gameTime = GameTime.Evning;
			}
			else
			{
				gameTime = GameTime.Night;
			}
			
			return gameTime;
		}
	} 
	
	
	/// <summary>
	/// プレイ時間を再生
	/// </summary>
	public static void Play()
	{
		if (Instance != null)
		{
			Instance.PlayTime();
		}
	}

	/// <summary>
	/// プレイ時間を停止
	/// </summary>
	public static void Stop()
	{
		if (Instance != null)
		{
			Instance.StopTime();
		}
	}

	/// <summary>
	/// プレイ時間を再生
	/// </summary>
	public void PlayTime()
	{
		Init();

		// Each StopTime made while already stopped raised callCount and needs its own PlayTime
		// before play resumes. Backdating by elapsedMilliSecond resumes the paused interval, and
		// while forceStop is set the callback still reports paused.
		if( 0 >= callCount )
		{
			stop = false;
			startDateTime = DateTime.Now;
			startDateTime = startDateTime.AddMilliseconds(-elapsedMilliSecond);
			if(forceStop)
			{
				if(pauseCallback != null)
				{
					pauseCallback( true, true );
				}
			}else
			{
				if(pauseCallback != null)
				{
					pauseCallback( stop, true );
				}
			}
		}
		else
		{
			callCount--;
		}
	}

	/// <summary>
	/// プレイ時間を停止
	/// </summary>
	public void StopTime()
	{
		// Only stops on an already stopped clock are counted. The callback's second argument is
		// false here and true on play paths.
		if(stop)
		{
			++callCount;
		}
		stop = true;
		if(pauseCallback != null)
		{
			pauseCallback( stop, false );
		}
	}
	
	/// <summary>
	/// 現在の時間を強制停止・再生
	/// </summary>
	public void ForceStopTime()
	{
		// Ignored while stopped; resuming backdates startDateTime like PlayTime so the partial
		// interval is kept.
		if(stop)
		{
			return;
		}

		forceStop = !forceStop;
		if(!forceStop)
		{
			startDateTime = DateTime.Now;
			startDateTime = startDateTime.AddMilliseconds(-elapsedMilliSecond);
		}
		if(pauseCallback != null)
		{
			pauseCallback( stop || forceStop, true );
		}
	}
	
	/// <summary>
	/// 進行状態・角度を取得
	/// </summary>
	public float GetAngle(float value)
	{
		// 15 degrees per hour covers 360 over 24 hours, plus a share of one hour: hour 6 and value
		// 2.5 with TIME_RANGE 5 give 90 + 7.5 = 97.5.
		float angle = ANGLE_RANGE * hour;
		angle += ANGLE_RANGE / TIME_RANGE * value;
		
		return angle;
	}

	/// <summary>
	/// 時間の進行速度倍率を設定する
	/// </summary>
	/// <param name="speed">速度倍率</param>
	public static void SetElapsedSpeed(float speed)
	{
		elapsedSpeed = speed;
		// Scales from the timeScale captured in Awake, so repeated calls do not compound.
		Time.timeScale = defaultTimeScale * elapsedSpeed;
	}

	/// <summary>
	/// スピード倍率のリセット
	/// </summary>
	public static void ResetElapsedSpeed()
	{
		Time.timeScale = defaultTimeScale;
	}

	/// <summary>
	/// 時間が進んでいる常時表示GUIの表示（非表示）処理
	/// </summary>
	/// <param name="flag">表示：true／非表示：false</param>
	/// <returns>処理前の表示状態</returns>
	public static bool ShowGameTime(bool flag)
	{
		if (Instance != null && Instance.gameTimeView  != null)
		{
			bool befActive = Instance.gameTimeView.gameObject.activeInHierarchy;
			Instance.gameTimeView.gameObject.SafeActive(flag);
			return befActive;
		}
		return false;
	}


	/// <summary>
	/// 現在の時間を強制停止・再生
	/// </summary>
	public static void ForceStop()
	{
		if (Instance != null)
		{
			Instance.ForceStopTime();
		}
	}
}
