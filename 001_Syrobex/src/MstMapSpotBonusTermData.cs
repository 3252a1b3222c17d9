/*
 * Holds one bonus period of a map spot, linking a spot id to a bonus detail id. It classifies the
 * period as current, past or future through AppDateTime, using validFrom and validTo.
 */
using System;

public class MstMapSpotBonusTermData
{
	public int id{ get; set; }
	/// スポットID
	public int mapSpotId{ get; set; }
	/// ボーナス期間詳細ID
	public int bonusTermDetailId{ get; set; }
	/// 開始時間
	public DateTime validFrom{ get; set; }
	/// 終了時間
	public DateTime validTo{ get; set; }

	public MstMapSpotBonusTermData( AppData appdata )
	{	
		id					= ( int )appdata[ "id" ];
		mapSpotId			= ( int )appdata[ "map_spot_id" ];
		bonusTermDetailId	= ( int )appdata[ "bonus_term_detail_id" ];
		validFrom			= ( DateTime )appdata[ "valid_from" ];
		validTo				= ( DateTime )appdata[ "valid_to" ];
	}

	public bool isInScedule{ get{ return AppDateTime.IsWithIn( validFrom, validTo ); } }
	public bool isPastData{ get{ return AppDateTime.IsPast( validTo ); } }
	public bool isFutureData{ get{ return AppDateTime.IsFuture( validFrom ); } }
}
