using UnityEngine;
using System;

public class MstSideStoryScheduleData {
	
	public MstSideStoryScheduleData(AppData appData){
		// Unlike the shop schedule, the period values are stored as DateTime already and are not
		// parsed from strings.
		this.appData = appData;
	}

	public AppData appData{get;protected set;}


	/// <summary>
	/// スケジュールid
	/// </summary>
	/// <value>The schedule identifier.</value>
	public int scheduleId{
		get{
			return (int)appData["schedule_id"];
		}
	}


	/// <summary>
	/// 公開開始日時
	/// </summary>
	/// <value>The valid from.</value>
	public DateTime validFrom{
		get{
			return (DateTime)appData["valid_from"];
		}
	}


	/// <summary>
	/// 公開終了日時
	/// </summary>
	/// <value>The valid to.</value>
	public DateTime validTo{
		get{
			return (DateTime)appData["valid_to"];
		}
	}


	/// <summary>
	/// 配信期間中Booleanプロパティ
	/// </summary>
	/// <value><c>true</c> if this instance is within; otherwise, <c>false</c>.</value>
	public bool isWithin{
		get{
			// Checked against AppDateTime on each access, so the result changes as time passes.
			return AppDateTime.IsWithIn(validFrom,validTo);
		}
	}

}
