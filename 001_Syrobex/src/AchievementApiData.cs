/*
 * Wraps one achievement entry from an AppData response and joins it with master data in Cache.mst.
 * The abstract base constructor reads the fields every kind shares: group, tab type from
 * term_type, limited and birthday links, progress and flags. Each subclass then reads its own id
 * and answers the display properties by looking that id up in its own master table. Reward and
 * item take two hops: master entry to reward id, then reward to item targetId. The base
 * constructor runs before a subclass body, so it must not use the abstract properties, whose ids
 * are still 0 then.
 */
using UnityEngine;
public abstract class AchievementApiBaseData
{
	public AppData appData = null;
	//--------------------------------------------------
	// 共通
	//--------------------------------------------------
	public AppDefine.ACHIEVEMENT_TAB_TYPE tabType { get; private set; }
	public int valueMax = 0;
	public int value = 0;
	public bool isCleared = false;
	public bool isRecieved = false;
	protected bool _isNew = false;
	protected string _title;
	protected string _text;
	public bool isNew{ get { return _isNew; } }
	protected MstItemData _item = null;
	//--------------------------------------------------
	// 期間限定用
	//--------------------------------------------------
	public bool isLimited = false;
	/// <summary>
	/// Set only when the tab type is LIMITED and the master has a limited group for this group id,
	/// so it can be null while isLimited is true.
	/// </summary>
	public MstAchievementLimitedGroupData limitedGroupData = null;
	//--------------------------------------------------
	// 誕生日用
	//--------------------------------------------------
	public bool isBirthday = false;
	/// <summary>
	/// Both birthday fields are filled only when limitedGroupData marks a birthday mission and stay
	/// null otherwise.
	/// </summary>
	public MstAchievementBirthdayData achievementBirthdayData = null;
	public MstCharaData birthdayCharaData = null;
#region 抽象プロパティ
	abstract public int achievementId { get; }
	abstract public string text { get; }
	abstract public string name { get; }
	abstract public string itemNum { get; }
	abstract public string pageName { get; }
	abstract public object tranParam { get; }
	abstract public MstAchievementRewardData achievementRewardData { get; }
	abstract public MstItemData item { get; }
	abstract public int orderNo { get; }
	#endregion
	public AchievementApiBaseData(AppData data)
	{
		appData = data;

		// Stays -1 when GetData supplies nothing, because the local is only assigned inside the
		// callback.
		int achievementGroupId = -1;
		appData.GetData("achievement_group_id", val => achievementGroupId = (int)val);

		// A group master entry seeds isLimited; the LIMITED check below can only raise it to true,
		// never clear it.
		if(Cache.mst.GetAchievementGroupData (achievementGroupId) != null)
		{
			var data2 = Cache.mst.GetAchievementGroupData (achievementGroupId);
			isLimited = data2.isLimited;
		}
		//--------------------------------------------------
		// term_typeを取得してタブタイプを決定
		//--------------------------------------------------
		var termTypeString = string.Empty;
		appData.GetData("term_type", val => termTypeString = (string)val);
		tabType = AppDefine.ACHIEVEMENT_TAB_TYPE.NORMAL;
		int tabLength = AppDefine.ACHIEVEMENT_TAB_NAME.Length;
		// The loop does not break, so with two equal tab names the later index would win; the
		// matching index i goes to ConvertEnumVaule, pairing the name array with the enum by
		// index.
		for(int i = 0 ; i < tabLength; i ++)
		{
			if(termTypeString == AppDefine.ACHIEVEMENT_TAB_NAME[i])
			{
				tabType = SystemUtility.ConvertEnumVaule<AppDefine.ACHIEVEMENT_TAB_TYPE>(i);
			}
		}
		// Birthday data is looked up only for LIMITED tabs that have a limited group entry, and
		// the birthday table is read by indexer with birthdayId.
		if(tabType == AppDefine.ACHIEVEMENT_TAB_TYPE.LIMITED && Cache.mst.GetAchievementLimitedGroupData(achievementGroupId) != null)
		{
			isLimited = true;
			limitedGroupData = Cache.mst.GetAchievementLimitedGroupData(achievementGroupId);
			isBirthday = limitedGroupData.isBirthDayMission;
			if(isBirthday)
			{
				achievementBirthdayData = Cache.mst.achievementBirthdayData[limitedGroupData.birthdayId];
				birthdayCharaData = Cache.mst.GetCharaData(achievementBirthdayData.charaId);
			}
		}
		// These keep their initial values (0 and false) unless GetData passes a value.
		appData.GetData("value_max", val => valueMax = (int)val);
		appData.GetData("value", val => value = (int)val);
		appData.GetData("is_cleared", val => isCleared = (bool)val);
		appData.GetData("is_received", val => isRecieved = (bool)val);
		appData.GetData("is_new", val => _isNew = (bool)val);
	}
}
public class AchievementApiData : AchievementApiBaseData
{
	public int achievementGroupId = 0;
	public int _achievementId = 0;
	/// <summary>
	/// The group id is read again into a public field, because the base keeps its copy in a local;
	/// the achievement id read here drives every lookup below.
	/// </summary>
	public AchievementApiData(AppData data) : base(data)
	{
		appData = data;
		appData.GetData("achievement_group_id", val => achievementGroupId = (int)val);
		appData.GetData("achievement_id", val => _achievementId = (int)val);
		appData.GetData("title", val => _title = (string)val);
		appData.GetData("text", val => _text = (string)val);
	}
#region 抽象プロパティの実装
	override public int achievementId
	{
		get { return _achievementId; }
	}
	override public string text
	{
		// Each display property goes through achievementData, so every access is a fresh Cache.mst
		// lookup.
		get { return achievementData != null ? achievementData.text : string.Empty; }
	}
	override public string name
	{
		get { return achievementData != null ? achievementData.title : string.Empty; }
	}
	override public string itemNum
	{
		// The count is formatted as text, so a missing reward shows as "0".
		get { return (achievementRewardData != null ? achievementRewardData.num : 0).ToString(); }
	}
	override public string pageName
	{
		get { return achievementData != null ? achievementData.pageName : string.Empty; }
	}
	override public object tranParam
	{
		// Only the limited variant returns a transition parameter.
		get { return null; }
	}
	override public int orderNo
	{
		get { return achievementData != null ? achievementData.orderNo : 0; }
	}
#endregion
	public MstAchievementData achievementData
	{
		// An unknown id gives null, so the properties above fall back to their empty values.
		get { return Cache.mst.GetAchievementData(achievementId); }
	}
	override public MstAchievementRewardData achievementRewardData
	{
		// A missing master entry looks up reward id 0, as in the limited variant.
		get { return Cache.mst.GetAchievementRewardData(achievementData != null ? achievementData.achievementRewardId : 0); }
	}
	override public MstItemData item
	{
		get
		{
			// The local holds the reward so it is looked up once; with no reward, item id 0 is
			// requested.
			var achievementRewardData = this.achievementRewardData;
			return Cache.mst.GetItemData(achievementRewardData != null ? achievementRewardData.targetId : 0);
		}
	}
}
public class AchievementBeginnerApiData : AchievementApiBaseData
{
	public int _achievementId = 0;
	/// <summary>
	/// Takes the id from achievement_beginner_id and keeps no group id of its own.
	/// </summary>
	public AchievementBeginnerApiData(AppData data) : base(data)
	{
		appData = data;
		appData.GetData("achievement_beginner_id", val => _achievementId = (int)val);
	}
#region 抽象プロパティの実装
	override public int achievementId
	{
		get { return _achievementId; }
	}
	override public string text
	{
		get { return achievementData != null ? achievementData.text : string.Empty; }
	}
	override public string name
	{
		get { return achievementData != null ? achievementData.title : string.Empty; }
	}
	override public string itemNum
	{
		get { return (achievementRewardData != null ? achievementRewardData.num : 0).ToString(); }
	}
	override public string pageName
	{
		get { return achievementData != null ? achievementData.pageName : string.Empty; }
	}
	override public object tranParam
	{
		get { return null; }
	}
	override public int orderNo
	{
		get { return achievementData != null ? achievementData.orderNo : 0; }
	}
	#endregion
	/// <summary>
	/// Resolved in the beginner master table, not the one AchievementApiData uses.
	/// </summary>
	public MstAchievementBeginnerData achievementData
	{
		get { return Cache.mst.GetAchievementBeginnerData(achievementId); }
	}
	override public MstAchievementRewardData achievementRewardData
	{
		get { return Cache.mst.GetAchievementRewardData(achievementData != null ? achievementData.achievementRewardId : 0); }
	}
	override public MstItemData item
	{
		get
		{
			var achievementRewardData = this.achievementRewardData;
			return Cache.mst.GetItemData(achievementRewardData != null ? achievementRewardData.targetId : 0);
		}
	}
}
public class AchievementLimitedApiData : AchievementApiBaseData
{
	public int achievementGroupId = 0;
	public int _achievementId = 0;
	/// <summary>
	/// Forces isLimited to true after the base constructor, whatever the group master or tab type
	/// said; limitedGroupData and the birthday fields still depend on the base's LIMITED check.
	/// </summary>
	public AchievementLimitedApiData(AppData data) : base(data)
	{
		appData = data;
		appData.GetData("achievement_group_id", val => achievementGroupId = (int)val);
		appData.GetData("achievement_id", val => _achievementId = (int)val);
		isLimited = true;
	}
#region 抽象プロパティの実装
	override public int achievementId
	{
		get { return _achievementId; }
	}
	override public string text
	{
		get { return achievementData != null ? achievementData.text : string.Empty; }
	}
	override public string name
	{
		get { return achievementData != null ? achievementData.title : string.Empty; }
	}
	override public string itemNum
	{
		get { return (achievementRewardData != null ? achievementRewardData.num : 0).ToString(); }
	}
	override public string pageName
	{
		get { return achievementData != null ? achievementData.pageName : string.Empty; }
	}
	override public object tranParam
	{
		// Comes from the limited master entry, or null when that entry is missing.
		get { return achievementData != null ? achievementData.tranParam : null; }
	}
	override public int orderNo
	{
		get { return achievementData != null ? achievementData.orderNo : 0; }
	}
	#endregion
	/// <summary>
	/// Resolved in the limited master table by the same achievement_id key that AchievementApiData
	/// resolves in its own table.
	/// </summary>
	public MstAchievementLimitedData achievementData
	{
		get { return Cache.mst.GetAchievementLimitedData(achievementId); }
	}
	override public MstAchievementRewardData achievementRewardData
	{
		get { return Cache.mst.GetAchievementRewardData(achievementData != null ? achievementData.achievementRewardId : 0); }
	}
	override public MstItemData item
	{
		get
		{
			var achievementRewardData = this.achievementRewardData;
			return Cache.mst.GetItemData(achievementRewardData != null ? achievementRewardData.targetId : 0);
		}
	}
}
