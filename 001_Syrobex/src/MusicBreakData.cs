/*
 * Keeps an interrupted rhythm game resumable by storing its state through BreakDataBase under the
 * key music_break. Numbers go in with SetValue and come back with GetInt. Objects are stored as
 * their AppData and rebuilt on each read, with null returned when the saved data is missing or
 * null. eventData keeps only the event ID and looks the event up again in the master cache.
 * Setting stageResultInfo also calls Save.
 */
using System.Collections.Generic;

/// <summary>
/// リズムゲームが途中で終わったとき（アプリの終了など）に、続きから戻るための情報。
/// すべて端末に保存する：状態・ユニット・トークンなどの値、ライブとイベントの ID（マスターから引き直す）、
/// ユーザーのライブ・スポット・ボーナス・ドロップ・イベント情報の元のデータ、結果、
/// リザルト API のパラメータと応答、リザルト前のユーザーとカードの値。
/// </summary>
public class MusicBreakData : BreakDataBase
{
	private static MusicBreakData _instance;

	/// <summary>
	/// Created on first access; every later call returns the same object.
	/// </summary>
	public static MusicBreakData instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MusicBreakData();
			}
			return _instance;
		}
	}

	protected override string saveKey { get { return "music_break"; } }

	public DEFINE_APP.LIVE.STAGE_KIND stageKind
	{
		get { return (DEFINE_APP.LIVE.STAGE_KIND)GetInt("stage_kind"); }
		set { SetValue("stage_kind", (int)value); }
	}

	public int missionType
	{
		get { return GetInt("mission_type"); }
		set { SetValue("mission_type", value); }
	}

	/// <summary>イベント。ID を保存し、マスターから引き直す</summary>
	public MstEventData eventData
	{
		get { return Cache.mst.GetEventData(GetInt("event_id")); }
		// A null event is saved as ID 0, so the getter then asks the master cache for event 0.
		set { SetValue("event_id", value != null ? value.eventId : 0); }
	}

	public UserLiveData playedUserLive
	{
		get
		{
			AppData data = GetAppData("played_user_live");
			return data != null && !data.isNull ? new UserLiveData(data) : null;
		}
		set { SetAppData("played_user_live", value != null ? value.appData : null); }
	}

	public MstMapSpotData playedSpot
	{
		get
		{
			AppData data = GetAppData("played_spot");
			return data != null && !data.isNull ? new MstMapSpotData(data) : null;
		}
		set { SetAppData("played_spot", value != null ? value.appData : null); }
	}

	public LiveBonusGroupApiData bonusData
	{
		get
		{
			AppData data = GetAppData("bonus_data");
			return data != null && !data.isNull ? new LiveBonusGroupApiData(data) : null;
		}
		set { SetAppData("bonus_data", value != null ? value.appData : null); }
	}

	public List<LiveDropApiData> dropItemList
	{
		get
		{
			AppData data = GetAppData("drop_item_list");
			if (data == null || data.isNull)
			{
				return null;
			}
			List<LiveDropApiData> list = new List<LiveDropApiData>();
			foreach (AppData item in data)
			{
				list.Add(new LiveDropApiData(item));
			}
			return list;
		}
		set
		{
			// Null clears the saved list; otherwise each drop is appended to a new array in list
			// order, so the getter rebuilds them in that order.
			TreeData data = null;
			if (value != null)
			{
				data = TreeData.Array;
				foreach (LiveDropApiData item in value)
				{
					data.AddArray(item.getData);
				}
			}
			SetAppData("drop_item_list", data);
		}
	}

	public MstEventLiveInfo eventLiveInfo
	{
		get
		{
			AppData data = GetAppData("event_live_info");
			return data != null && !data.isNull ? new MstEventLiveInfo(data) : null;
		}
		// Saved through GetSaveAppData instead of appData, unlike the other object properties.
		set { SetAppData("event_live_info", value != null ? value.GetSaveAppData() : null); }
	}

	/// <summary>
	/// ゲームの結果。保存した内容から毎回作り直す。
	/// </summary>
	public OtoStageResult stageResultInfo
	{
		get
		{
			AppData data = GetAppData("stage_result");
			if (data == null)
			{
				return null;
			}
			OtoStageResult result = new OtoStageResult();
			// A fresh result is built and loaded on every read, so changes to the returned object
			// are not saved unless it is assigned back.
			result.LoadAppData(data);
			return result;
		}
		set
		{
			SetAppData("stage_result", value.GetAppData());
			Save();
		}
	}
}
