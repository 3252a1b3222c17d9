/*
 * Device-local settings kept as one SQLite KVS tree under "local" in LocalSqlite and accessed
 * through the AppKvsBase getters and setters. Most properties map one KEY constant to an int, bool
 * or string that is saved at once. File revisions work differently: they live in one map that
 * SetRevision and RemoveRevision can change without saving, tracked by isChangeRevisionValue until
 * SaveRevisionValue writes it. GetDefaultData supplies fallbacks, so many keys read as 0, an empty
 * map or an empty array before anything is stored.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// LocalDB用KVS
/// </summary>
public class AppKvsLocal : AppKvsBase
{
	public AppKvsLocal()
		: base(LocalSqlite.instance, "local", string.Empty, false)
	{
	}

	/// <summary>
	/// 読み込み済みか（kvsData があるか）
	/// </summary>
	public bool isReady { get { return kvsData != null; } }

	/// <summary>
	/// Key names inside the "local" tree; renaming one orphans the value already saved under the
	/// old name.
	/// </summary>
	public static class KEY
	{
		public const string SIGNUPED = "SIGNUPED";
		public const string FILE_REVISION = "FILE_REVISION";
		public const string READ_INFO_TOPIC = "READ_INFO_TOPIC";
		public const string READ_INFO_WITH_TYPE = "READ_INFO_WITH_TYPE";
		public const string LAST_SELECTED_LIVE_SPOT = "LAST_SELECTED_LIVE_SPOT";
		public const string LIVE_AP_BOOST = "LIVE_AP_BOOST";
		public const string LIVE_EVENT_ITEM_BOOST = "LIVE_EVENT_ITEM_BOOST";
		public const string LIVE_AP_BOOST_EVENT_ID = "LIVE_AP_BOOST_EVENT_ID";
		public const string LIVE_EVENT_ITEM_BOOST_EVENT_ID = "LIVE_EVENT_ITEM_BOOST_EVENT_ID";
	    public const string LIVE_AP_BOOST_EVENT_ID_LIST = "LIVE_AP_BOOST_EVENT_ID_LIST";
		public const string LIVE_EVENT_ITEM_BOOST_EVENT_ID_LIST = "LIVE_EVENT_ITEM_BOOST_EVENT_ID_LIST";
		public const string LIVE_AP_BOOST_REDISP = "LIVE_AP_BOOST_REDISP";
		public const string LIVE_EVENT_ITEM_BOOST_REDISP = "LIVE_EVENT_ITEM_BOOST_REDISP";
		public const string LAST_SPECIAL_AREA_CNT = "LAST_SPECIAL_AREA_CNT";
		public const string LAST_NORMAL_AREA_CNT_LIVE = "LAST_NORMAL_AREA_CNT_LIVE";
		public const string LAST_NORMAL_AREA_CNT_OUTING = "LAST_NORMAL_AREA_CNT_OUTING";
		public const string EVENT_GROWTH_LAST_ID = "EVENT_GROWTH_LAST_ID";
		public const string EVENT_GROWTH_TOP_CHARA = "EVENT_GROWTH_TOP_CHARA";
		public const string EVENT_GROWTH_TOP_SD = "EVENT_GROWTH_TOP_SD";
		public const string EVENT_RAID_LAST_BOTTLE_ANIM = "EVENT_RAID_LAST_BOTTLE_ANIM";
		public const string USER_BIRTH_DAY = "USER_BIRTH_DAY";
		public const string SAVED_ZIP_DATA = "SAVED_ZIP_DATA";
		public const string CHARA_VOICE_PLAY_LOG = "CHARA_VOICE_PLAY_LOG";
	}

	/// <summary>
	/// These defaults win over the def argument of the getters: with nothing stored,
	/// GetInt(KEY.SIGNUPED, int.MinValue) returns 0, not int.MinValue.
	/// </summary>
	protected override TreeData GetDefaultData()
	{
		TreeData defaultData = base.GetDefaultData();
		defaultData[KEY.SIGNUPED] = (TreeData)0;
		defaultData[KEY.FILE_REVISION] = TreeData.Map;
		// Gives the DateTime.Parse calls in IsViewInfoTopic and SetViewInfoTopic a date string
		// even before anything is stored.
		defaultData[KEY.READ_INFO_TOPIC] = (TreeData)DateTime.MinValue.ToString("yyyy/MM/dd");
		defaultData[KEY.READ_INFO_WITH_TYPE] = TreeData.Map;
		defaultData[KEY.SAVED_ZIP_DATA] = TreeData.Map;

		defaultData[KEY.EVENT_GROWTH_LAST_ID] = (TreeData)0;
		defaultData[KEY.LAST_SPECIAL_AREA_CNT] = (TreeData)0;
		defaultData[KEY.LAST_NORMAL_AREA_CNT_LIVE] = (TreeData)0;
		defaultData[KEY.LAST_NORMAL_AREA_CNT_OUTING] = (TreeData)0;
		defaultData[KEY.EVENT_GROWTH_TOP_CHARA] = (TreeData)0;
		defaultData[KEY.EVENT_GROWTH_TOP_SD] = (TreeData)0;
		defaultData[KEY.EVENT_RAID_LAST_BOTTLE_ANIM] = (TreeData)0;
		defaultData[KEY.LIVE_AP_BOOST_EVENT_ID] = (TreeData)0;
		defaultData[KEY.LIVE_EVENT_ITEM_BOOST_EVENT_ID] = (TreeData)0;
	    // Empty arrays here make the ID-list getters take their single-ID fallback until a list is
	    // saved.
	    defaultData[KEY.LIVE_AP_BOOST_EVENT_ID_LIST] = TreeData.Array;
		defaultData[KEY.LIVE_EVENT_ITEM_BOOST_EVENT_ID_LIST] = TreeData.Array;
		defaultData[KEY.CHARA_VOICE_PLAY_LOG] = TreeData.Array;

		return defaultData;
	}

	/// <summary>
	/// 登録済みユーザか
	/// </summary>
	public int signuped
	{
		get { return GetInt(KEY.SIGNUPED, int.MinValue); }
		set { SetInt(KEY.SIGNUPED, value, true); }
	}

	/// <summary>
	/// リビジョン取得バリュー
	/// </summary>
	private TreeData revisionValue
	{
		get { return GetTreeData(KEY.FILE_REVISION, null); }
	}

	/// <summary>
	/// リビジョンを更新
	/// </summary>
	public void SetRevision(string fileName, int version, bool save = true)
	{
		// Version 0 is skipped because GetRevision already reports 0 for a missing file, and an
		// unchanged version skips the write.
		if (version == 0)
		{
			return;
		}

		if (version == GetRevision(fileName))
		{
			return;
		}

		revisionValue[fileName] = (TreeData)version;

		if (save)
		{
			SetTreeData(KEY.FILE_REVISION, revisionValue, true);
		}
		else
		{
			// With save false the change stays in memory until SaveRevisionValue runs; for example
			// SetRevision("a", 3, false) followed by SaveRevisionValue writes revision 3.
			isChangeRevisionValue = true;
		}
	}

	/// <summary>
	/// 保存しているリビジョン全てをバリューで取得
	/// </summary>
	public TreeData GetAllRevisionData()
	{
		return revisionValue;
	}

	/// <summary>
	/// リビジョンを取得 存在しなければ0
	/// </summary>
	public int GetRevision(string fileName)
	{
		if (revisionValue.ContainsKey(fileName))
		{
			return (int)revisionValue[fileName];
		}
		return 0;
	}

	/// <summary>
	/// リビジョンを非保存：消す
	/// </summary>
	public void RemoveRevision(string fileName)
	{
		// Marks the map dirty but does not save; a later SaveRevisionValue persists the removal.
		if (revisionValue.ContainsKey(fileName))
		{
			revisionValue.RemoveKey(fileName);
			isChangeRevisionValue = true;
		}
	}

	/// <summary>
	/// リビジョンを非保存：全て消す
	/// </summary>
	public void RemoveAllRevision()
	{
		// Drops FILE_REVISION from memory only, so revisionValue then reads the default empty map;
		// isChangeRevisionValue is left unchanged.
		RemoveKey(KEY.FILE_REVISION);
		AppDebug.Log("RemoveAllRevision", "Develop");
		AppDataDump.DumpData(revisionValue, null, "Develop");
	}

	/// <summary>
	/// Set when the revision map changed without being written; cleared by SaveRevisionValue.
	/// </summary>
	private bool isChangeRevisionValue = false;

	/// <summary>
	/// リビジョンを保存
	/// </summary>
	public bool  SaveRevisionValue()
	{
		// Returns true whether or not it wrote, and ignores the result of SetTreeData.
		if (isChangeRevisionValue == false)
		{
			return true;
		}
		AppDebug.Log("SaveLocalRevision", "Develop");
		SetTreeData(KEY.FILE_REVISION, revisionValue, true);
		isChangeRevisionValue = false;
		return true;
	}

	/// <summary>
	/// 最新のお知らせを見たかどうか
	/// </summary>
	public bool IsViewInfoTopic()
	{
		return AppDateTime.IsFuture(DateTime.Parse(GetString(KEY.READ_INFO_TOPIC, null)));
	}
	
	/// <summary>
	/// 最新のお知らせを見たのを保存し、保存しているのよりあたらしいら保存
	/// </summary>
	public void SetViewInfoTopic(DateTime readDateTime)
	{
		// The date is stored at day precision and parses back to midnight, so a later reading on
		// the same day passes the check and rewrites the same date.
		DateTime past  = DateTime.Parse(GetString(KEY.READ_INFO_TOPIC, null));
		// Writes only when readDateTime is later than the stored date.
		if (past < readDateTime)
		{
			SetString(KEY.READ_INFO_TOPIC, readDateTime.ToString("yyyy/MM/dd"), true);
		}
	}

	/// <summary>
	/// 最新のお知らせを見たかどうか
	/// </summary>
	public bool IsViewInfoTopic(int infoType)
	{
		AppData readAppData = GetAppData(KEY.READ_INFO_WITH_TYPE);
		AppDataDump.DumpData(readAppData, null, "Develop");
		// Types never marked as read return true; the key is the type number as a string.
		if (readAppData.ContainsKey(infoType.ToString()))
		{
			string pastDate = (string)readAppData[infoType.ToString()];
			AppDebug.Log(infoType + ":" + pastDate + ", now=" + AppDateTime.Now, "Develop");
			return AppDateTime.IsFuture(DateTime.Parse(pastDate));
		}
		return true;
	}

	/// <summary>
	/// 最新のお知らせを見たのを保存し、保存しているのよりあたらしいら保存
	/// </summary>
	public void SetViewInfoTopic(int infoType, DateTime readDateTime)
	{
		// Unlike the version without a type, this overwrites the stored date even when the new one
		// is older.
		AppData readAppData = GetAppData(KEY.READ_INFO_WITH_TYPE);
		readAppData[infoType.ToString()] = (TreeData)readDateTime.ToString("yyyy/MM/dd");
		SetValue(KEY.READ_INFO_WITH_TYPE, readAppData, true);
	}

	/// <summary>
	/// 前回最後に選択してオカネライブスポット
	/// </summary>
	public MstMapSpotData lastPlayedSpot
	{
		get
		{
			// 0 means nothing stored; master spot data is checked first, then LIVE_RANDOM_ID
			// yields a freshly chosen random spot on each read, and any other id gives null.
			int id = GetInt(KEY.LAST_SELECTED_LIVE_SPOT, 0);

			if (Cache.mst.spotData.ContainsKey(id))
			{
				return Cache.mst.spotData[id];
			}
			else if (id == AppDefine.LIVE_RANDOM_ID)
			{
				return MstMapSpotData.GetRandomSpotData();
			}
			else
			{
				return null;
			}
		}
		set
		{
			if (value == null)
			{
				// Storing 0 makes the getter return null unless master data holds a spot with id
				// 0.
				SetInt(KEY.LAST_SELECTED_LIVE_SPOT, 0, true);
			}
			else
			{
				SetInt(KEY.LAST_SELECTED_LIVE_SPOT, value.spotId, true);
			}
		}
	}

	/// <summary>
	/// 前回チェックした時のAP獲得量アップイベントID
	/// </summary>
	public int lastCheckedApBoostEventId
	{
		get { return GetInt(KEY.LIVE_AP_BOOST_EVENT_ID, 0); }
		set { SetInt(KEY.LIVE_AP_BOOST_EVENT_ID, value, true); }
	}

	public void AddCharaVoicePlayData(CharaVoicePlayData voicePlayData)
	{
		TreeData treeData = GetTreeData(KEY.CHARA_VOICE_PLAY_LOG, null);
		if(treeData == null)
		{
			treeData = TreeData.Array;
		}

		// Assigning to index -1 is how this code adds an element to a TreeData array; the whole
		// log is then saved on each call.
		treeData[-1] = voicePlayData.GetNewTreeData();
		SetTreeData(KEY.CHARA_VOICE_PLAY_LOG, treeData, true );
		AppDataDump.DumpData(treeData, null, "Develop");
	}

	public List<CharaVoicePlayData> GetCharaVoicePlayData()
	{
		TreeData treeData = GetAppData(KEY.CHARA_VOICE_PLAY_LOG);

		List<CharaVoicePlayData> result = new List<CharaVoicePlayData>();
		// With nothing stored, GetAppData returns the default empty array, so the result is an
		// empty list.
		foreach(TreeData data in treeData)
		{
			CharaVoicePlayData voicePlayData = new CharaVoicePlayData(data);
			result.Add(voicePlayData);
		}
		return result;
	}

	public void RemoveCharaVoicePlayData()
	{
		SetTreeData(KEY.CHARA_VOICE_PLAY_LOG, TreeData.Array, true);
	}

	/// <summary>
	/// 前回チェックした時点で開催中のAP獲得量アップイベントIDリストを取得
	/// </summary>
	public List<int> lastCheckedApBoostActiveEventIds
	{
		get
		{
			List<int>	resultList = new List<int>();
			AppData appData = GetAppData(KEY.LIVE_AP_BOOST_EVENT_ID_LIST);
			// An empty or missing list falls back to the single ID, so with nothing stored the
			// result is [0], taken from the default of LIVE_AP_BOOST_EVENT_ID.
			if(appData != null && appData.isArray && appData.Count > 0 )
			{
				foreach( AppData value in appData)
				{
					resultList.Add((int)value);
				}
			}
			else
			{
				// プロパティにない場合はlastCheckedApBoostEventIdを参照
				resultList.Add( lastCheckedApBoostEventId);
			}
			return resultList;
		}
		set
		{
			// Builds a new array in list order; saving an empty list makes the getter fall back to
			// the single ID again.
			TreeData valueData =  TreeData.Array;
			foreach( int v in value)
			{
				valueData[-1] = (TreeData)v; 
			}
			SetTreeData(KEY.LIVE_AP_BOOST_EVENT_ID_LIST, valueData, true);
		}

	}

	/// <summary>
	/// 前回チェックした時のイベントアイテム獲得量アップイベントID
	/// </summary>
	public int lastCheckedEventItemBoostEventId
	{
		get { return GetInt(KEY.LIVE_EVENT_ITEM_BOOST_EVENT_ID, 0); }
		set { SetInt(KEY.LIVE_EVENT_ITEM_BOOST_EVENT_ID, value, true); }
	}

	/// <summary>
	/// 前回チェックした時点で開催中のイベントアイテムアップイベントIDリストを取得
	/// </summary>
	public List<int> lastCheckedEventItemBoostActiveEventIds
	{
		get
		{
			List<int>	resultList = new List<int>();
			AppData appData = GetAppData(KEY.LIVE_EVENT_ITEM_BOOST_EVENT_ID_LIST);
			if(appData != null && appData.isArray && appData.Count > 0 )
			{
				foreach( AppData value in appData)
				{
					resultList.Add((int)value);
				}
			}
			else
			{
				// Same fallback as the AP boost list, using the single event item boost ID.
				resultList.Add( lastCheckedEventItemBoostEventId);
			}
			return resultList;
		}
		set
		{
			TreeData valueData =  TreeData.Array;
			foreach( int v in value)
			{
				valueData[-1] = (TreeData)v; 
			}
			SetTreeData(KEY.LIVE_EVENT_ITEM_BOOST_EVENT_ID_LIST, valueData, true);
		}
		
	}

	/// <summary>
	/// AP獲得量
	/// </summary>
	public int LiveApBoost
	{
		get
		{
			// LIVE_AP_BOOST has no entry in the defaults, so def 1 applies; stored values of 0 or
			// below read as 1, so 0 or -2 give 1 and 3 stays 3.
			int result = GetInt(KEY.LIVE_AP_BOOST, 1);
			if (0 >= result)
			{
				result = 1;
			}

			return result;
		}
		set { SetInt(KEY.LIVE_AP_BOOST, value, true); }
	}

	/// <summary>
	/// イベントアイテム獲得量
	/// </summary>
	public int LiveEventItemBoost
	{
		get
		{
			// Same clamp as LiveApBoost: no default entry, and zero or negative values read as 1.
			int result = GetInt(KEY.LIVE_EVENT_ITEM_BOOST, 1);
			if (0 >= result)
			{
				result = 1;
			}

			return result;
		}
		set { SetInt(KEY.LIVE_EVENT_ITEM_BOOST, value, true); }
	}

	/// <summary>
	/// AP獲得量 再表示抑止
	/// </summary>
	public bool LiveApBoostNotRedisp
	{
		// A missing key reads as false, so the popup is not suppressed until SetBool stores true.
		get { return GetBool(KEY.LIVE_AP_BOOST_REDISP, false); }
		set { SetBool(KEY.LIVE_AP_BOOST_REDISP, value, true); }
	}

	/// <summary>
	/// イベントアイテム獲得量 再表示抑止
	/// </summary>
	public bool LiveEventItemBoostNotRedisp
	{
		get { return GetBool(KEY.LIVE_EVENT_ITEM_BOOST_REDISP, false); }
		set { SetBool(KEY.LIVE_EVENT_ITEM_BOOST_REDISP, value, true); }
	}

	/// <summary>
	/// 解放されている特殊エリアの数
	/// </summary>
	public int LastReleasableSpecialAreaCount
	{
		// The defaults hold 0 for this key, so the int.MinValue fallback applies only if that
		// default entry is removed.
		get { return GetInt(KEY.LAST_SPECIAL_AREA_CNT, int.MinValue); }
		set { SetInt(KEY.LAST_SPECIAL_AREA_CNT, value, true); }
	}

	/// <summary>
	/// 解放されているライブ通常エリアの数（制限あり）
	/// </summary>
	public int LastLimitedNormalLiveAreaCount
	{
		get { return GetInt(KEY.LAST_NORMAL_AREA_CNT_LIVE, int.MinValue); }
		set { SetInt(KEY.LAST_NORMAL_AREA_CNT_LIVE, value, true); }
	}
	
	/// <summary>
	/// お出かけ可能な通常エリアの数（制限あり）
	/// </summary>
	public int LastLimitedNormalOutingAreaCount
	{
		get { return GetInt(KEY.LAST_NORMAL_AREA_CNT_OUTING, int.MinValue); }
		set { SetInt(KEY.LAST_NORMAL_AREA_CNT_OUTING, value, true); }
	}

	/// <summary>
	/// 前回取得したイベント育成ガシャの終了済み最終ID
	/// </summary>
	public int LastGrowthEventId
	{
		get { return GetInt(KEY.EVENT_GROWTH_LAST_ID, int.MinValue); }
		set { SetInt(KEY.EVENT_GROWTH_LAST_ID, value, true); }
	}

	/// <summary>
	/// イベント育成ガシャの集計期間内に最大投票数を記録したキャラクター
	/// </summary>
	public int EventGrowthTopChara
	{
		get { return GetInt(KEY.EVENT_GROWTH_TOP_CHARA, int.MinValue); }
		set { SetInt(KEY.EVENT_GROWTH_TOP_CHARA, value, true); }
	}

	/// <summary>
	/// イベント育成ガシャの集計期間内に最大投票数を記録したSD
	/// </summary>
	public int EventGrowthTopSd
	{
		get { return GetInt(KEY.EVENT_GROWTH_TOP_SD, int.MinValue); }
		set { SetInt(KEY.EVENT_GROWTH_TOP_SD, value, true); }
	}

	/// <summary>
	/// ユーザの生年月日
	/// </summary>
	public DateTime UserBirthDay
	{
		get
		{
			// With no stored value the string parses to year 2600; when parsing fails,
			// TryParseExact sets birthday to DateTime.MinValue, which is returned after the error
			// log.
			string datetimeString = GetString(KEY.USER_BIRTH_DAY, "26001231");
			DateTime birthday = new DateTime(2600, 12, 31);

			if (DateTime.TryParseExact(datetimeString, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out birthday) == false)
			{
				AppDebug.LogError("Error ParseExact User Birth Day " + datetimeString, "Develop");
			}

			return birthday;
		}
		set
		{
			SetString(KEY.USER_BIRTH_DAY, value.ToString("yyyyMMdd"), true);
		}
	}

	/// <summary>
	/// ユーザの年齢を取得
	/// </summary>
	public int UserAge
	{
		get
		{
			var birthday = UserBirthDay;
			// Subtracts one when this year's birthday has not come yet: born in month 6 on day 15
			// and checked in month 6 on day 14, twenty years later, gives 20 - 1 = 19. With no
			// stored birthday the year is 2600, so the age is negative.
			var age = AppDateTime.Now.Year - birthday.Year;
			if ((AppDateTime.Now.Month < birthday.Month) || ((AppDateTime.Now.Month == birthday.Month) && (AppDateTime.Now.Day < birthday.Day)))
			{
				age = age - 1;
			}
			return age;
		}
	}

	/// <summary>
	/// 一時的に保存したzipファイルの名前を記録
	/// </summary>
	public void SetSavedZipData(string fileName)
	{
		TreeData appData = GetAppData(KEY.SAVED_ZIP_DATA);
		// Only the file name key matters; CheckSavedZipData tests for the key and ignores the
		// stored 1.
		appData[fileName] = (TreeData)1;
		SetTreeData(KEY.SAVED_ZIP_DATA, appData, true);
	}

	/// <summary>
	/// 対象のzipファイルが保存されているか確認
	/// </summary>
	/// <returns>保存されていない場合にfalseが返る</returns>
	public bool CheckSavedZipData(string fileName)
	{
		AppData appData = GetAppData(KEY.SAVED_ZIP_DATA);
		return appData.ContainsKey(fileName);
	}

	/// <summary>
	/// 前回取得したレイドの攻撃アニメ番号
	/// </summary>
	public int EventRaitLastBottleAnim
	{
		// The defaults hold 0, so an unset value reads as 0 rather than int.MinValue.
		get { return GetInt(KEY.EVENT_RAID_LAST_BOTTLE_ANIM, int.MinValue); }
		set { SetInt(KEY.EVENT_RAID_LAST_BOTTLE_ANIM, value, true); }
	}
}
