/*
 * MstSpotTermData is a dated term for a spot that links to detail rows, and nextDetailTermData
 * picks among those rows the not-yet-ended detail that starts before the term ends.
 * MstSpotTermDetailData turns a weekday number and time-of-day strings into concrete start and end
 * times for the next matching day. Those times are recomputed when the day of month changes.
 */
using System;
using System.Collections.Generic;

public class MstSpotTermData
{
	public int mapSpotId { get; private set; }
	public int releaseTermDetailId { get; private set; }
	public DateTime validFrom { get; private set; }
	public DateTime validTo { get; private set; }

	public bool isInScedule{ get{ return AppDateTime.IsWithIn(validFrom, validTo); }}
	public bool isPastData{ get{ return AppDateTime.IsPast(validTo); }}

	public MstSpotTermDetailData nextDetailTermData { get{
			MstSpotTermDetailData res = null;
			List<MstSpotTermDetailData> mapTermDetail = Cache.mst.GetMapSpotTermDetails(releaseTermDetailId);
			if (mapTermDetail != null)
			{
				foreach (MstSpotTermDetailData detail in mapTermDetail) {
					// A detail qualifies only if its end is not past and its start is earlier than
					// this term's validTo.
					if (!AppDateTime.IsPast(detail.validTo)
					    && detail.validFrom < validTo)
					{
						// 検索した中で一番早く終るものを取ってくる
						if (res == null || detail.validTo < res.validTo)
						{
							res = detail;
						}
					}
				}
			}
			return res;
		}}

	public MstSpotTermData(AppData data)
	{
		mapSpotId = (int)data["map_spot_id"];
		releaseTermDetailId = (int)data["release_term_detail_id"];
		validFrom = (DateTime)data["valid_from"];
		validTo = (DateTime)data["valid_to"];
	}
}

public class MstSpotTermDetailData
{
	public int releaseTermDetailId { get; private set; }

	public bool isOpen{get{ return AppDateTime.IsWithIn(validFrom, validTo); }}

	private int dayOfWeek;
	private string timeFrom;
	private string timeTo;
	private DateTime _validFrom = DateTime.MinValue;
	private DateTime _validTo = DateTime.MinValue;
	private int lastCheckedDay = int.MinValue;

	private const string NEXT_DATE_FORMAT = "{0:D4}-{1:D2}-{2:D2} {3}";
	private const int WEEK_OF_ALL = 7;

	private void UpdateValidDate()
	{
		if (lastCheckedDay != AppDateTime.Now.Day)
		{
			DateTime validDate = AppDateTime.Now;
			// 7 means every day. Other values are matched against DayOfWeek, where Sunday is 0,
			// stepping forward one day at a time: on a Wednesday, value 5 lands on Friday.
			if (dayOfWeek != WEEK_OF_ALL)
			{
				while (true)
				{
					if (dayOfWeek == (int)validDate.DayOfWeek)
					{
						break;
					}
					validDate = validDate.AddDays(1);
				}
			}
			// The date text is the zero-padded year, month and day followed by the time string,
			// and DateTime.Parse turns it into a DateTime.
			string dateText = string.Format(NEXT_DATE_FORMAT, validDate.Year, validDate.Month, validDate.Day, timeFrom);
			_validFrom = DateTime.Parse(dateText);
			dateText = string.Format(NEXT_DATE_FORMAT, validDate.Year, validDate.Month, validDate.Day, timeTo);
			_validTo = DateTime.Parse(dateText);
			lastCheckedDay = AppDateTime.Now.Day;
			AppDebug.Log("update date:" + releaseTermDetailId + ":" + dayOfWeek + ":" + _validFrom + ":" + _validTo, "Develop");
		}
	}

	public MstSpotTermDetailData(AppData data)
	{
		releaseTermDetailId = (int)data["release_term_detail_id"];
		dayOfWeek = (int)data["day_of_week"];
		timeFrom = (string)data["time_from"];
		timeTo = (string)data["time_to"];
	}

	public DateTime validFrom
	{
		get { UpdateValidDate(); return CheckedNextDay(_validFrom); }
	}

	public DateTime validTo
	{
		get { UpdateValidDate(); return CheckedNextDay(_validTo); }
	}

	private DateTime CheckedNextDay(DateTime date)
	{
		// For every-day rows, once today's end time has passed, both bounds move to tomorrow: a
		// 10:00 to 12:00 window read at 13:00 returns the next day's window.
		if (dayOfWeek == WEEK_OF_ALL && AppDateTime.IsPast(_validTo))
		{
			return date.AddDays(1);
		}
		return date;
	}
}
