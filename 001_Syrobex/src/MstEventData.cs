/*
 * Wraps one event row of AppData and reads its fields on every access. The five schedule
 * timestamps drive state, which steps through NOT_ACTIVE, OPEN, START, END, RESULT and CLOSE as
 * AppDateTime.Now passes each one; inSession and isEventLiveActive derive from that state. The
 * event type selects the asset bundle path, the top page name and the live features that apply.
 * Some flags also consult Cache.mst for per-event or global master data.
 */
using System;
using System.Collections.Generic;

public class MstEventData
{
	private const string PREFAB_PATH_FORMAT_LIVE_ITEM = "Event/{0}/LiveItemEvent{1}";

	private const string PREFAB_PATH_FORMAT_GROWTH = "Event/{0}/GrowthEvent{1}";

	private const string PREFAB_PATH_FORMAT_BOX = "Event/{0}/BoxEvent{1}";

	public AppData appData
	{
		get;
		private set;
	}

	public int eventId => (int)appData["event_id"];

	public AppDefine.EVENT_TYPE eventType
	{
		get
		{
			int value = (int)appData["event_type"];
			return (AppDefine.EVENT_TYPE)value;
		}
	}

	public bool ptBoost => eventType == AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT;

	public string name => (string)appData["name"];

	public string resource => (string)appData["resource"];

	public int mstBgmId
	{
		get
		{
			int result = 0;
			// The resource string is parsed as the BGM id. TryParse leaves 0 when it is not a
			// whole number, so "12" gives 12 while "abc" or null gives 0.
			int.TryParse(resource, out result);
			return result;
		}
	}

	public DateTime openFrom => (DateTime)appData["open_from"];

	public DateTime startFrom => (DateTime)appData["start_from"];

	public DateTime endFrom => (DateTime)appData["end_from"];

	public DateTime resultFrom => (DateTime)appData["result_from"];

	public DateTime closeFrom => (DateTime)appData["close_from"];

	public int orderNo => (int)appData["order_no"];

	/// <summary>
	/// Each bundle format receives eventId as both of its arguments. Any type without a case here
	/// gets an empty string.
	/// </summary>
	public string assetBundleFileName => eventType switch
	{
		AppDefine.EVENT_TYPE.GROWTH_EVENT => string.Format(DEFINE_FILE.ASSET_BUNDLE.GROWTH_EVENT_CONTENS_PATH, eventId, eventId), 
		AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT => string.Format(DEFINE_FILE.ASSET_BUNDLE.LIVE_ITEM_EVENT_CONTENS_PATH, eventId, eventId), 
		AppDefine.EVENT_TYPE.SUGOROKU_EVENT => string.Format(DEFINE_FILE.ASSET_BUNDLE.SUGOROKU_EVENT_MAP_PATH, eventId, eventId), 
		AppDefine.EVENT_TYPE.BOX_EVENT => string.Format(DEFINE_FILE.ASSET_BUNDLE.BOX_EVENT_CONTENS_PATH, eventId, eventId), 
		AppDefine.EVENT_TYPE.RAID_EVENT => string.Format(DEFINE_FILE.ASSET_BUNDLE.RAID_EVENT_CONTENS_PATH, eventId, eventId), 
		_ => string.Empty, 
	};

	public AppDefine.EVENT_STATUS state
	{
		get
		{
			DateTime now = AppDateTime.Now;
			AppDefine.EVENT_STATUS result = AppDefine.EVENT_STATUS.NOT_ACTIVE;
			// During the tutorial, every event reports NOT_ACTIVE whatever the time.
			if (TutorialManager.isTutorial)
			{
				return result;
			}
			// A later stage is reached only after all earlier timestamps have passed, so the dates
			// must ascend. For example, a time past endFrom but before resultFrom gives END.
			if (now >= openFrom)
			{
				result = AppDefine.EVENT_STATUS.OPEN;
				if (now >= startFrom)
				{
					result = AppDefine.EVENT_STATUS.START;
					if (now >= endFrom)
					{
						result = AppDefine.EVENT_STATUS.END;
						if (now >= resultFrom)
						{
							result = AppDefine.EVENT_STATUS.RESULT;
							if (now >= closeFrom)
							{
								result = AppDefine.EVENT_STATUS.CLOSE;
							}
						}
					}
				}
			}
			return result;
		}
	}

	public bool inSession
	{
		get
		{
			AppDefine.EVENT_STATUS status = state;
			// Returns true for every status except NOT_ACTIVE, OPEN and CLOSE, so START, END and
			// RESULT count as in session.
			if (status != AppDefine.EVENT_STATUS.NOT_ACTIVE && status != AppDefine.EVENT_STATUS.OPEN)
			{
				return status != AppDefine.EVENT_STATUS.CLOSE;
			}
			return false;
		}
	}

	public string advTitleBgResource => string.Format(DEFINE_FILE.EVENT.EVENT_DRAMA_IMAGE_PATH, eventId);

	public bool isEventLiveActive => state == AppDefine.EVENT_STATUS.START;

	public bool isLiveConsumeEventItem
	{
		get
		{
			// Only live-item events can consume event items. If there is no macaron row for this
			// event, the result is false rather than an error.
			if (eventType == AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT)
			{
				MstEventMacaron eventMacaron = Cache.mst.GetEventMacaron(eventId);
				if (eventMacaron != null)
				{
					return eventMacaron.isCollectEventItem;
				}
			}
			return false;
		}
	}

	public bool isUseApBoost
	{
		get
		{
			// Growth, box and raid events follow the global AP boost flag, and live-item events
			// follow the macaron boost flag. Every other type returns false.
			switch (eventType)
			{
			case AppDefine.EVENT_TYPE.GROWTH_EVENT:
			case AppDefine.EVENT_TYPE.BOX_EVENT:
			case AppDefine.EVENT_TYPE.RAID_EVENT:
				return Cache.mst.isBoostableAp;
			case AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT:
				return Cache.mst.isBoostableMacaron;
			default:
				return false;
			}
		}
	}

	public bool isDisplayLiveRanking
	{
		get
		{
			switch (eventType)
			{
			case AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT:
			case AppDefine.EVENT_TYPE.BOX_EVENT:
			case AppDefine.EVENT_TYPE.RAID_EVENT:
				return true;
			default:
				return false;
			}
		}
	}

	public bool isDisplayLiveMission
	{
		get
		{
			switch (eventType)
			{
			case AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT:
			case AppDefine.EVENT_TYPE.GROWTH_EVENT:
			case AppDefine.EVENT_TYPE.BOX_EVENT:
			case AppDefine.EVENT_TYPE.RAID_EVENT:
				return true;
			default:
				return false;
			}
		}
	}

	public bool isDisplaySpecific
	{
		get
		{
			IDictionary<int, List<MstEventSpecificCard>> eventSpecificCardData = Cache.mst.GetEventSpecificCardData(eventId);
			// A null card map and an empty one are treated alike: specific cards are shown only
			// when the map has at least one entry.
			if (eventSpecificCardData != null && eventSpecificCardData.Count > 0)
			{
				return true;
			}
			return false;
		}
	}

	public MstEventData(AppData appData)
	{
		this.appData = appData;
	}

	public string GetTopPageName()
	{
		// Sugoroku events have their own top page, and types without an event page fall back to
		// HOME_TOP.
		switch (eventType)
		{
		case AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT:
		case AppDefine.EVENT_TYPE.GROWTH_EVENT:
		case AppDefine.EVENT_TYPE.BOX_EVENT:
		case AppDefine.EVENT_TYPE.RAID_EVENT:
			return "EVENT_TOP";
		case AppDefine.EVENT_TYPE.SUGOROKU_EVENT:
			return "SUGOROKU_TOP";
		default:
			return "HOME_TOP";
		}
	}
}
