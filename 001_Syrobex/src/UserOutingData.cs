/*
 * Holds one outing: the dormitory, destination spot, two characters, time level, start, end and
 * reward deadline, and whether it has been finished. It converts to and from AppData, formatting
 * dates as server strings when writing. It derives the spot name, the remaining and elapsed time,
 * a jewel count from the remaining time, and display strings for the remaining time. The state
 * checks treat a record as valid when its spot is nonzero, as completed when the end time is past
 * and it is not yet marked finished, and as ongoing when both characters are assigned and the
 * finished flag is not set.
 */
using System;
using System.Text;

public class UserOutingData : BaseUserData
{
	//==================================================
	//constructor
	//==================================================
	public UserOutingData () 
	{
		dormitoryNo = 0;
		mapSpotId = 0;
		charaId1 = 0;
		charaId2 = 0;
		outingTimeLevel = 0;
	}
	
	public UserOutingData( AppData appData )
	{
		UpdateData( appData );
	}
	
	//==================================================
	//property
	//==================================================
	// 宿舎No.
	public int dormitoryNo{ get; set; }
	
	/**
     * @brief 施設STマスタID
     */
    public int mapSpotId { get; set; }

    /**
     * @brief キャラクターID
     */
    public int charaId1 { get; set; }

    public int charaId2 { get; set; }

    public int outingTimeLevel { get; set; } //0の場合は、おでかけ無し

    /**
     * @brief おでかけ開始日時
     */
    public DateTime outingStartTime { get; set; }

    /**
     * @brief おでかけ終了日時
     */
    public DateTime outingEndTime { get; set; }

    /**
     * @brief 報酬受け取り期限
     */
    public DateTime receiveLimitTime { get; set; }

    /**
     * @brief おでかけ終了フラグ
     */
	public bool isFinished { get; set; }

	/**
	 * @brief データ更新
	 */
	public override void UpdateData(AppData appData )
	{
		appData.GetData ("dormitory_no", val => { this.dormitoryNo = (int)val; } );
		appData.GetData ("map_spot_id", val => { this.mapSpotId = (int)val; } );
		appData.GetData ("chara_id_1", val => { this.charaId1 = (int)val; } );
		appData.GetData ("chara_id_2", val => { this.charaId2 = (int)val; } );
		appData.GetData ("outing_time_level", val => { this.outingTimeLevel = (int)val; } );
		appData.GetData ("outing_start_time", val => { this.outingStartTime = (DateTime)val; } );
		appData.GetData ("outing_end_time", val => { this.outingEndTime = (DateTime)val; } );
		appData.GetData ("receive_limit_time", val => { this.receiveLimitTime = (DateTime)val; } );
		appData.GetData ("is_finished", val => { this.isFinished = (bool)val; } );
	}

	public override AppData appData
	{
		get
		{
			TreeData appData = TreeData.Map;
			appData["dormitory_no"] = dormitoryNo;
			appData["map_spot_id"] = mapSpotId;
			appData["chara_id_1"] = charaId1;
			appData["chara_id_2"] = charaId2;
			appData["outing_time_level"] = outingTimeLevel;
			appData["outing_start_time"] = outingStartTime.ToString(DEFINE_APP.FORMAT_SERVER_DATE_TIME);
			appData["outing_end_time"] = outingEndTime.ToString(DEFINE_APP.FORMAT_SERVER_DATE_TIME);
			appData["receive_limit_time"] = receiveLimitTime.ToString(DEFINE_APP.FORMAT_SERVER_DATE_TIME);
			appData["is_finished"] = isFinished;

			return appData;
		}
	}

	//==================================================
	//method
	//==================================================
	/**
	 * @brief おでかけ場所名
	 */
	public string spotName
	{
		get
		{
			MstMapSpotData mstSpot = Cache.mst.GetSpot( mapSpotId );
			// A spot id missing from the master gives an empty name instead of null.
			return (mstSpot == null)? string.Empty : mstSpot.name;
		}
	}
	
	/**
	 * @brief おでかけの残り時間
	 */
	public TimeSpan remainTime
	{
		get
		{
			TimeSpan time = TimeSpan.Zero;
			
			// LimitTime is called with the end time as its target; elapsedTime negates the same
			// call on the start time, so both share one sign convention.
			time = AppDateTime.LimitTime( outingEndTime );
			
			return time;
		}
	}
	
	/**
	 * @brief おでかけの経過時間
	 */
	public TimeSpan elapsedTime
	{
		get
		{
			TimeSpan time = TimeSpan.Zero;
			
			time = AppDateTime.LimitTime( outingStartTime );

			// The negation turns the time until the start into the time since it.
			return -time;
		}
	}
	
	/**
	 * @brief おでかけ報酬のジュエル数
	 */
	public int stoneNum
	{
		get
		{
			// One jewel per started 12 hours remaining, and at least one: 5 hours gives 0+1 = 1,
			// 12 hours gives 2, and 30 hours gives 3; a remainder already past by less than 12
			// hours still gives 1.
			int jewelCount = (int)(remainTime.TotalHours / 12d) + 1;
			return  jewelCount;
		}
	}
	
	/**
	 * @brief おでかけの残り時間を文字列に変換して返す
	 */
	public string stringRemainTime
	{
		get
		{
			var timeBuild = new StringBuilder();
			TimeSpan time = this.remainTime;
			
			// Each larger unit is appended only when positive, so 1 day, 0 hours, 5 minutes and 3
			// seconds renders as 1日5分3秒.
			if( 0 < time.Days )
			{
				timeBuild.Append( time.Days.ToString() );
				timeBuild.Append( "日" );
			}
			
			if( 0 < time.Hours )
			{
				timeBuild.Append( time.Hours.ToString() );
				timeBuild.Append( "時間" );
			}
			
			if( 0 < time.Minutes )
			{
				timeBuild.Append( time.Minutes.ToString() );
				timeBuild.Append( "分" );
			}
			
			// This check also accepts 0, so the 0分 fallback below applies only when the seconds
			// part is negative.
			if( 0 <= time.Seconds )
			{
				timeBuild.Append( time.Seconds.ToString() );
				timeBuild.Append( "秒" );
			}
			
			if( 0 == timeBuild.Length )
			{
				timeBuild.Append( "0分" );
			}
			
			return timeBuild.ToString();
		}
	}

	/// <summary>
	/// 残り時間から指定時間(subTime)値を加味した文字列を返却
	/// </summary>
	/// <param name="subTime">Sub time.</param>
	public string SubStringRemainTime(int subTime)
	{
        // subTime is in minutes: with 90 minutes remaining and subTime 30 the result is 1時間0秒.
        var sub = new TimeSpan(0, subTime, 0);
		var timeBuild = new StringBuilder();
        TimeSpan time = this.remainTime - sub;

        if (0 < time.Days)
        {
            timeBuild.Append(time.Days.ToString());
            timeBuild.Append("日");
        }

        if (0 < time.Hours)
        {
            timeBuild.Append(time.Hours.ToString());
            timeBuild.Append("時間");
        }

        if (0 < time.Minutes)
        {
            timeBuild.Append(time.Minutes.ToString());
            timeBuild.Append("分");
        }

        if (0 <= time.Seconds)
        {
            timeBuild.Append(time.Seconds.ToString());
            timeBuild.Append("秒");
        }

        // Formatting matches stringRemainTime, but when the seconds part is negative the text
        // reads 到着 instead of 0分.
        if (0 == timeBuild.Length)
        {
            timeBuild.Append("到着");
        }

        return timeBuild.ToString();
	}

	/**
	 * @brief おでかけ情報が有効かどうか
	 */
	public bool IsValidity{ get{ return mapSpotId != 0; } }
	
	/**
	 * @brief おでかけが終了しているかどうか
	 */
	public bool IsComplete{ get{ return AppDateTime.IsPast( outingEndTime ) && !isFinished; } }
	
	/**
	 * @brief おでかけ中かどうか
	 */
	public bool IsOuting
	{
		get
		{
			// Both character slots must be nonzero, and the end time is not checked, so an outing
			// past its end still counts as ongoing until isFinished is set.
			if( 0 != charaId1 && 0 != charaId2 && !isFinished ){ return true; }
			return false;
		}
	}
}
