/*
 * Stores which glitter a user has set for a dormitory room and converts between the object and
 * AppData maps. UpdateData assigns only the keys present in the response and leaves the other
 * properties unchanged. appData writes the glitter, dormitory, room and start date, but not
 * charaId.
 */
using UnityEngine;
using System;

/// <summary>
/// ユーザークリスタルグリッター
/// </summary>
public class UserGlitterData : BaseUserData
{
	/// <summary>
	/// 保存データのキー
	/// </summary>
	public static class KEY {
		/// <summary>
		/// The same key string is written literally in appData and read in UpdateData.
		/// </summary>
		public const string GLITTER_NO = "glitter_no";
	}

	//=========================================================================
	// constructor
	//=========================================================================
	public UserGlitterData()
	{
		this.glitterNo = 0;
		this.roomNo = 0;
		this.apartmentNo = 0;
	}

	/// <summary>
	/// Starts with glitter number 0 for the given room and dormitory.
	/// </summary>
	public UserGlitterData( int room_no, int apartment_no)
	{
		glitterNo = 0;
		roomNo = room_no;
		apartmentNo = apartment_no;
	}



	//=========================================================================
	// property
	//=========================================================================
	/// <summary>
	/// グリッターNo
	/// </summary>
	public int glitterNo
	{
		get;
		set;
	}


	/// <summary>
	/// 寮No
	/// </summary>
	public int apartmentNo
	{
		get;
		set;
	}

	/// <summary>
	/// 部屋No
	/// </summary>
	public int roomNo
	{
		get;
		set;
	}
	
	/// <summary>
	/// キャラID
	/// 
	/// Version5.15より使われてないが、念のためマップは残しておく。
	/// </summary>
	public int charaId
	{
		get;
		set;
	}

	/// <summary>
	/// 開始日
	/// Version5.15より使われてないが、念のためマップは残しておく。
	/// </summary>
	public DateTime validFrom
	{
		get;
		set;
	}

	//=========================================================================
	// override
	//=========================================================================
	public override AppData appData
	{
		get
		{
			TreeData appData = TreeData.Map;
			appData["glitter_no"] = glitterNo;
			// apartmentNo is exchanged under the dormitory_no key in both directions.
			appData["dormitory_no"] = apartmentNo;
			appData["room_no"] = roomNo;
			// The start date goes out as a string in the server date-time format, while UpdateData
			// reads valid_from back as a DateTime value.
			appData["valid_from"] = validFrom.ToString( DEFINE_APP.FORMAT_SERVER_DATE_TIME );
			return appData;
		}
	}

	public override void UpdateData(AppData appData)
	{
		appData.GetData("glitter_no",	val => { this.glitterNo = (int)val; });
		appData.GetData("dormitory_no",	val => { this.apartmentNo = (int)val; });
		appData.GetData("room_no",	val => { this.roomNo = (int)val; });
		appData.GetData("chara_id",	val => { this.charaId = (int)val; });
		appData.GetData("valid_from",	val => { this.validFrom = (DateTime)val; });

	}
}
