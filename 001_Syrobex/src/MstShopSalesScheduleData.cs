using UnityEngine;
using System;


/// <summary>
/// Built once from a server record; every field is read and converted in the constructor, so a
/// missing key or wrong type fails here rather than later.
/// </summary>
public class MstShopSalesScheduleData
{

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="appData">App data.</param>
	public MstShopSalesScheduleData ( AppData appData )
	{
		// id
		shopSchedleId = (int)appData[ "sales_schedule_id" ] ;

		// 表示順
		orderNo = (int)appData[ "order_no" ] ;

		// 販売タイプ
		switch( (string)appData[ "sale_type" ] )
		{

		// A sale_type outside these three strings leaves salesType at the enum's default value,
		// with no error.
		case "normal" :
			salesType = AppDefine.SALE_TYPE.NORMAL ;
			break ;

		case "daily" :
			salesType = AppDefine.SALE_TYPE.DAYLY ;
			break ;

		case "limited" :
			salesType = AppDefine.SALE_TYPE.LIMITED ;
			break ;
		}

		// 期間の開始
		validFrom = DateTime.Parse( (string)appData[ "valid_from" ] ) ;

		// 期間の終了
		validTo = DateTime.Parse( (string)appData[ "valid_to" ] ) ;

		// 説明文
		text = (string)appData[ "text" ] ;

		// 購入回数
		purchaseCountMax = (int)appData[ "purchase_count_max" ] ;
	}

	
	/// <summary>
	/// ショップスケジュールid
	/// </summary>
	/// <value>The shop schedle identifier.</value>
	public int shopSchedleId
	{
		get ;
		private set ;
	}


	/// <summary>
	/// 表示順
	/// </summary>
	/// <value>The order no.</value>
	public int orderNo
	{
		get ;
		private set ;
	}


	/// <summary>
	/// 期間指定があるかどうか
	/// </summary>
	/// <value><c>true</c> if is indefinite period; otherwise, <c>false</c>.</value>
	public bool isIndefinitePeriod
	{
		get
		{
			// Whether validTo counts as an open-ended end date is decided by
			// AppUtility.IsIndefinitePeriod, not by this class.
			return AppUtility.IsIndefinitePeriod( validTo ) ;
		}
	}

	/// <summary>
	/// 販売タイプ
	/// </summary>
	/// <value>The type of the sales.</value>
	public AppDefine.SALE_TYPE salesType
	{
		get ;
		private set ;
	}


	/// <summary>
	/// 説明文
	/// </summary>
	/// <value>The type of the string sales.</value>
	public string strSalesType
	{
		get
		{
			// Text follows the sale type and period. For example, a daily sale with
			// purchaseCountMax 3 gives "1日3回セール".
			switch( salesType )
			{

			case AppDefine.SALE_TYPE.DAYLY :
				return string.Format( "1日{0}回セール", purchaseCountMax ) ;

			case AppDefine.SALE_TYPE.LIMITED :
				// A limited sale with no real end date reads as a total cap; one with an end date
				// reads as a cap within the period.
				if( isIndefinitePeriod )
				{
					return string.Format( "{0}回限定セール", purchaseCountMax ) ;
				}
				else
				{
					return string.Format( "期間中{0}回セール", purchaseCountMax ) ;
				}
			}

			// Normal sales, and any type not handled above, show the unlimited label.
			return "制限なし" ;
		}
	}


	/// <summary>
	/// 販売期間 開始日時
	/// </summary>
	/// <value>The valid from.</value>
	public DateTime validFrom
	{
		get ;
		private set ;
	}


	/// <summary>
	/// 販売期間 終了日時
	/// </summary>
	/// <value>The valid to.</value>
	public DateTime validTo
	{
		get ;
		private set ;
	}


	/// <summary>
	/// 販売期間内かどうか
	/// </summary>
	/// <value><c>true</c> if this instance is in schedule; otherwise, <c>false</c>.</value>
	public bool isInSchedule
	{
		get
		{
			return AppDateTime.IsWithIn( validFrom, validTo ) ;
		}
	}


	/// <summary>
	/// 説明文
	/// </summary>
	/// <value>The text.</value>
	public string text
	{
		get ;
		private set ;
	}

	/// <summary>
	/// 購入回数
	/// </summary>
	/// <value>The purchase count max.</value>
	public int purchaseCountMax
	{
		get ;
		private set ;
	}
}
