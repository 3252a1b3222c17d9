/*
 * Holds one bonus time slot: a weekday (0 to 6, compared with System.DayOfWeek, or 7 for every
 * day), a time range and percentage bonuses. validFrom and validTo turn the time strings into
 * DateTimes on the next matching day, and isInScedule checks the current time against them. Each
 * Check method adds a base percent to this slot's value and subtracts 100. It names a badge image
 * only when the result is above 100.
 */
using System;

public class MstMapSpotBonusTermDetailData
{
	private const int WEEK_OF_ALL = 7;
	private const int BASE_VALUE = 100;

	/// ID
	public int id{ get; set; }
	/// ボーナス期間詳細ID
	public int bonusTermDetailId{ get; set; }
	/// 曜日
	public int dayOfWeek{ get; set; }
	/// 開始時間
	private string timeFrom;
	/// 終了時間
	private string timeTo;
	/// プレイヤー経験値％
	public int playerExpPercent{ get; set; }
	/// カード経験値％
	public int cardExpParcent{ get; set; }
	/// 親密度％
	public int closenessPointPercent{ get; set; }
	/// 友好度
	public int friendPointPercent{ get; set; }
	/// 成長アイテム出現確率
	public int growthItemNumPercent{ get; set; }
	/// 運ポイント増加
	public int luckPointValue{ get; set; }

	/// <summary>
	/// Cached bounds that UpdateValidDate refreshes on each read of validFrom or validTo, before
	/// CheckedNextDay is applied.
	/// </summary>
	private DateTime _validFrom = DateTime.MinValue;
	/// 開始日
	public DateTime validFrom{ get { UpdateValidDate(); return CheckedNextDay(_validFrom); } }

	private DateTime _validTo = DateTime.MinValue;
	/// 終了日
	public DateTime validTo{ get { UpdateValidDate(); return CheckedNextDay(_validTo); } }

	private const string NEXT_DATE_FORMAT = "{0:D4}-{1:D2}-{2:D2} {3}";
	/// <summary>
	/// int.MinValue never equals a day of the month, so the first read always computes the dates.
	/// </summary>
	private int lastCheckedDay = int.MinValue;


	public MstMapSpotBonusTermDetailData( AppData appData )
	{
		id						= ( int )appData[ "id" ];
		bonusTermDetailId		= ( int )appData[ "bonus_term_detail_id" ];
		dayOfWeek				= ( int )appData[ "day_of_week" ];
		timeFrom				= ( string )appData[ "time_from" ];
		timeTo					= ( string )appData[ "time_to" ];
		playerExpPercent		= ( int )appData[ "player_exp_percent" ];
		cardExpParcent			= ( int )appData[ "card_exp_percent" ];
		closenessPointPercent	= ( int )appData[ "closeness_point_percent" ];
		friendPointPercent		= ( int )appData[ "friendship_point_percent" ];
		growthItemNumPercent	= ( int )appData[ "growth_item_num_percent" ];
		luckPointValue			= ( int )appData[ "luck_point_value" ];
	}

	public bool isInScedule
	{
		get
		{
			// A range of 00:00:00 to 00:00:00 means the whole matching day, so the time comparison
			// is skipped.
			if ( isInDayOfWeek )
			{ return isAllDay || AppDateTime.IsWithIn( validFrom, validTo ); }
			return false;
		}
	}

	public bool isAllDay
	{
		get{ return timeFrom == "00:00:00" && timeTo == "00:00:00"; }
	}

	public bool isInDayOfWeek
	{
		get{ return IsDayOfWeek( dayOfWeek ); }
	}

	public bool isAllDayOfWeek
	{
		get
		{ return dayOfWeek == WEEK_OF_ALL; }
	}

	private bool IsDayOfWeek( int target )
	{
		if ( target == WEEK_OF_ALL )
		{ return true; }
		return target == ( int )AppDateTime.Now.DayOfWeek;
	}

	public string CheckPlayerExp( int basePlayerExpPercent )
	{
		// For example, base 150 and slot 120 give 170, which is above 100, so the result is
		// player_exp_170.png. Base 100 and slot 100 give 100 and an empty string.
		int NewPlayerExpPercent = basePlayerExpPercent + playerExpPercent - BASE_VALUE;
		if ( NewPlayerExpPercent > BASE_VALUE )
		{
			return string.Format ( "spot/event/player_exp_{0}.png", NewPlayerExpPercent );
		}
		return string.Empty;
	}

	public string CheckCardExp( int baseCardExpParcent )
	{
		int NewCardExpParcent = baseCardExpParcent + cardExpParcent - BASE_VALUE;
		if ( NewCardExpParcent > BASE_VALUE )
		{
			return string.Format ( "spot/event/card_exp_{0}.png", NewCardExpParcent );
		}
		return string.Empty;
	}

	public string CheckClosenessPt( int baseClosenessPointPercent )
	{
		int NewClosenessPointPercent = baseClosenessPointPercent + closenessPointPercent - BASE_VALUE;
		if ( NewClosenessPointPercent > BASE_VALUE )
		{
			return string.Format ( "spot/event/closeness_point_{0}.png", NewClosenessPointPercent );
		}
		return string.Empty;
	}

	public string CheckFriendShipPoint( int baseFriendPointPercent )
	{
		int NewFriendPointPercent = baseFriendPointPercent + friendPointPercent - BASE_VALUE;
		if ( NewFriendPointPercent > BASE_VALUE )
		{
			return string.Format ( "spot/event/friendship_point_{0}.png", NewFriendPointPercent );
		}
		return string.Empty;
	}

	public string CheckGrowthItemNum( int baseGrowthItemNumPercent )
	{
		int NewGrowthItemNumPercent = baseGrowthItemNumPercent + growthItemNumPercent - BASE_VALUE;
		if ( NewGrowthItemNumPercent > BASE_VALUE )
		{
			return string.Format ( "spot/event/growth_item_{0}.png", NewGrowthItemNumPercent );
		}
		return string.Empty;
	}
	
	public string CheckLuckPoint( int baseLuckPointValue )
	{
		int NewLuckPointValue = baseLuckPointValue + luckPointValue - BASE_VALUE;
		if ( NewLuckPointValue > BASE_VALUE )
		{
			return string.Format ( "spot/event/luck_point_{0}.png", NewLuckPointValue );
		}
		return string.Empty;
	}

	private void UpdateValidDate()
	{
		// Only the day of the month is compared with the day of the last computation.
		if ( lastCheckedDay != AppDateTime.Now.Day )
		{
			DateTime check = AppDateTime.Now;
			// Walks forward from today, today included, to the first day whose weekday equals
			// dayOfWeek. Every-day slots use today as it is.
			if ( dayOfWeek != WEEK_OF_ALL )
			{
				do
				{
					if ( dayOfWeek == ( int )check.DayOfWeek ){ break; }
					check = check.AddDays( 1 );
				} while ( dayOfWeek != ( int )check.DayOfWeek );
			}
			string date;
			date	= string.Format( NEXT_DATE_FORMAT, check.Year, check.Month, check.Day, timeFrom );
			_validFrom = DateTime.Parse( date );
			
			date	= string.Format( NEXT_DATE_FORMAT, check.Year, check.Month, check.Day, timeTo );
			_validTo = DateTime.Parse( date );
			
			// An end of 00:00:00 is taken as the midnight that ends the day, so 18:00:00 to
			// 00:00:00 covers the evening up to that midnight.
			if ( timeTo == "00:00:00" )
			{
				_validTo = _validTo.AddDays( 1 );
			}
			
			lastCheckedDay = AppDateTime.Now.Day;
		}
	}
	
	private DateTime CheckedNextDay( DateTime date )
	{
		// For every-day slots whose end has already passed, both bounds move to the next day.
		if ( dayOfWeek == WEEK_OF_ALL && AppDateTime.IsPast( _validTo ) )
		{
			return date.AddDays( 1 );
		}
		return date;
	}
	
}
