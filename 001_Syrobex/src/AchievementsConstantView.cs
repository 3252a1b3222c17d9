/*
 * Shows a player's achievement list in tabs. It groups a flat list of achievement records by tab
 * type, or by birthday id for birthday records, orders each group and fills a scroll list for the
 * selected tab. SetData or UpdateData stores the records and calls CreateDataList. That method
 * rebuilds dicAchievementData, then either builds the birthday tabs or runs the handler of the
 * current ordinary tab. Each handler reports the seen new badges of the tab being left, moves the
 * selection and fills the list through CreateMissonDataView.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Per-group record list built by CreateDataList, with flags that summarise the group for the
/// receive badges and the receive-all button.
/// </summary>
public class AchievementConstansData
{
	public AchievementConstansData()
	{
		this.achievementDataList = new List<AchievementApiBaseData>();
		this.missonType = AppDefine.ACHIEVEMENT_TAB_TYPE.NORMAL;
		this.isActiveMisson = false;
		this.isNew = false;
		this.isReceive = false;
		this.receiveNum = 0;

		// Copies isNew while it is still false, so every group starts unchecked; setting isNew
		// later does not touch this flag, which DeleteNewBadge sets once the group's new ids are
		// reported.
		this.isNewBageChecked = this.isNew;
	}

	public List<AchievementApiBaseData> achievementDataList { get; set; }
	public AppDefine.ACHIEVEMENT_TAB_TYPE missonType { get; set; }
	public bool isActiveMisson { get; set; }
	public bool isNew { get; set; }
	public bool isReceive { get; set; }
	public int receiveNum { get; set; }
	/// <summary>
	/// Reads the first record, so the list must hold at least one entry whenever missonType is
	/// BIRTHDAY; for any other type it returns null.
	/// </summary>
	public MstCharaData birthdayCharaData { get { return this.missonType == AppDefine.ACHIEVEMENT_TAB_TYPE.BIRTHDAY ? achievementDataList[0].birthdayCharaData : null; } }
	public bool isNewBageChecked { get; set; }
}

public class AchievementsConstantView : PrefabBehaviour
{
	[SerializeField]
	[DisplayName("実績List空の背景")]
	private GameObject gmoNoDataListBg = null;

	[SerializeField]
	[DisplayName("実績リスト")]
	private DataViewListScrollComponent achieveListScroll = null;

	[SerializeField]
	[DisplayName("Constants小タブ親オブジェクト")]
	private GameObject gmoConstantsTab = null;

	[SerializeField]
	[DisplayName("Daily tab")]
	private ButtonComponent btnDaily;

	[SerializeField]
	[DisplayName("Normal tab")]
	private ButtonComponent btnNormal;

	[SerializeField]
	[DisplayName("limited tab")]
	private ButtonComponent btnlimited;

	[SerializeField]
	[DisplayName("Daily recieveバッジ")]
	private GameObject recieveBadgeDaily;

	[SerializeField]
	[DisplayName("Daily recieveNum")]
	private Text txtRecieveNumDaily;

	[SerializeField]
	[DisplayName("Normal recieveバッジ")]
	private GameObject recieveBadgeNormal;

	[SerializeField]
	[DisplayName("Normal recieveNum")]
	private Text txtRecieveNumNormal;

	[SerializeField]
	[DisplayName("Limited recieveバッジ")]
	private GameObject recieveBadgeLimited;

	[SerializeField]
	[DisplayName("Limited recieveNum")]
	private Text txtRecieveNumLimited;

	[SerializeField]
	[DisplayName("一括受け取りボタン")]
	private ButtonComponent btnRecieveAll;

	[SerializeField]
	[DisplayName("誕生日タブ親オブジェクト")]
	private Transform trnBirthDayTab = null;

	/// <summary>
	/// Groups keyed by the tab type as int for ordinary records and by birthdayId for birthday
	/// records; cleared and refilled on each CreateDataList.
	/// </summary>
	private Dictionary<int, AchievementConstansData> dicAchievementData = new Dictionary<int, AchievementConstansData>();

	private System.Action<AchievementApiBaseData> onBtnRecievePushed = null;
	private System.Action<AchievementApiBaseData> onBtnDetailPushed = null;
	private System.Action<int> changeCharaView = null;
	private System.Action<List<int>, bool> deleteNewBadge = null;


	private AppDefine.ACHIEVEMENT_CATEGORY_TYPE achievementCategoryNow;

	/// <summary>
	/// Set to 0, 1 or 2 by SetDailyTab, SetNormalTab and SetLimitedTab, and to the cast tab type by
	/// SetData and by UpdateData on a category change.
	/// </summary>
	public int achievementTabNow = 0;

	/// <summary>
	/// Key of the selected birthday group in dicAchievementData; 0 means none is chosen yet, and
	/// the SetTabBirthday load callback then selects the LEFT button.
	/// </summary>
	public int achievementBirthdayTabNow = 0;

	private Dictionary<int, AchievementsTabButton> dicBirthdayTab = new Dictionary<int, AchievementsTabButton>();

	private bool isChangeCategory = false;

	/// <summary>
	/// Becomes true on the first OnBirthDayTab call in the birthday category; until then the
	/// same-tab guard and the deselect step are skipped.
	/// </summary>
	private bool isBirthdayDieplayed = false;

	/// <summary>
	/// Set by UpdateData and cleared when the list initialises a row, so the redraw that follows an
	/// update is not dropped by the tab guards.
	/// </summary>
	private bool isUpdateData = false;

	private List<AchievementApiBaseData> achievementsAPIList = new List<AchievementApiBaseData>();

	/// <summary>
	/// Every receive badge starts hidden and the normal tab shows as selected until data arrives.
	/// </summary>
	void Awake()
	{
		this.recieveBadgeDaily.SafeActive(false);
		this.recieveBadgeNormal.SafeActive(false);
		this.recieveBadgeLimited.SafeActive(false);
		this.btnDaily.SetBtnInit(this.OnDailyTab);
		this.btnNormal.SetBtnInit(this.OnNormalTab);
		this.btnlimited.SetBtnInit(this.OnLimitedTab);
		this.btnDaily.State = false;
		this.btnNormal.State = true;
		this.btnlimited.State = false;
	}
	protected override void ViewActionWillDisappear()
	{
		// Reports the seen new badges of the current group before the view goes away, just as a
		// tab change does.
		this.DeleteNewBadge();
		base.ViewActionWillDisappear();
	}

	// 初期化
	public void SetData(AppDefine.ACHIEVEMENT_CATEGORY_TYPE achievementCategoryNow, AppDefine.ACHIEVEMENT_TAB_TYPE achievementTab, List<AchievementApiBaseData> achievementsAPIList, System.Action<AchievementApiBaseData> onBtnRecievePushed, System.Action<AchievementApiBaseData> onBtnDetailPushed, System.Action onBtnRecieveAll, System.Action<int> changeCharaView, System.Action<List<int>, bool> deleteNewBadge)
	{
		// A fresh SetData always starts with no birthday group chosen, while UpdateData keeps the
		// choice unless the category changes.
		this.achievementBirthdayTabNow = 0;

		this.achievementsAPIList.Clear();
		this.achievementCategoryNow = achievementCategoryNow;
		this.achievementTabNow = (int)achievementTab;
		this.achievementsAPIList = achievementsAPIList;
		this.onBtnRecievePushed = onBtnRecievePushed;
		this.onBtnDetailPushed = onBtnDetailPushed;
		this.deleteNewBadge = deleteNewBadge;
		this.changeCharaView = changeCharaView;

		this.btnRecieveAll.SetBtnInit(onBtnRecieveAll, isActive: true);

		this.CreateDataList();
	}

	public void UpdateData(AppDefine.ACHIEVEMENT_CATEGORY_TYPE achievementCategoryNow, AppDefine.ACHIEVEMENT_TAB_TYPE achievementTab, bool isChangeCategory, List<AchievementApiBaseData> achievementsAPIList)
	{
		// Marks the next tab call as a redraw, so it runs even when the chosen tab is already
		// selected.
		this.isUpdateData = true;
		this.isChangeCategory = isChangeCategory;
		if (isChangeCategory)
		{
			this.achievementBirthdayTabNow = 0;
		}
		// Only a category change moves the tab to the one passed in; otherwise the tab the user
		// picked stays selected.
		if (isChangeCategory)
		{
			this.achievementTabNow = (int)achievementTab;
		}
		this.achievementCategoryNow = achievementCategoryNow;
		this.achievementsAPIList = achievementsAPIList;
		this.CreateDataList();
	}

	// 各タブ選択時
	private void OnDailyTab()
	{
		// Ignores a tap on the tab already shown while displayed, unless an update or a category
		// change needs the list rebuilt.
		if (!this.isUpdateData && base.displayed && !this.isChangeCategory && this.achievementTabNow == 0)
		{
			return;
		}
		// Runs before SetDailyTab, so the ids reported belong to the tab being left; the other two
		// handlers keep the same order.
		this.DeleteNewBadge();
		this.SetDailyTab();
		this.CreateMissonDataView(this.achievementTabNow);
	}
	private void OnNormalTab()
	{
		if (!this.isUpdateData && base.displayed && !this.isChangeCategory && this.achievementTabNow == 1)
		{
			return;
		}
		this.DeleteNewBadge();
		this.SetNormalTab();
		this.CreateMissonDataView(this.achievementTabNow);

	}
	private void OnLimitedTab()
	{
		if (!this.isUpdateData && base.displayed && !this.isChangeCategory && this.achievementTabNow == 2)
		{
			return;
		}
		this.DeleteNewBadge();
		this.SetLimitedTab();
		this.CreateMissonDataView(this.achievementTabNow);
	}
	private void SetDailyTab()
	{
		this.achievementTabNow = 0;
		this.btnDaily.State = true;
		this.btnNormal.State = false;
		this.btnlimited.State = false;
	}
	private void SetNormalTab()
	{
		this.achievementTabNow = 1;
		this.btnDaily.State = false;
		this.btnNormal.State = true;
		this.btnlimited.State = false;
	}
	private void SetLimitedTab()
	{
		this.achievementTabNow = 2;
		this.btnDaily.State = false;
		this.btnNormal.State = false;
		this.btnlimited.State = true;
	}

	// List作成
	private void CreateMissonDataView(int achievementTabNow)
	{
		// A missing key means the tab has no records: the list is emptied, receive-all is turned
		// off and the empty background shows.
		if (this.dicAchievementData.ContainsKey(achievementTabNow))
		{
			this.gmoNoDataListBg.SafeActive(false);
			// Receive-all is on only when the group holds at least one cleared but unreceived
			// record.
			this.btnRecieveAll.State = this.dicAchievementData[achievementTabNow].isReceive ? true : false;
			if (null != this.achieveListScroll)
			{
				this.achieveListScroll.SetVertialcalScrollPosition(1f);
				this.achieveListScroll.InitData<AchievementApiBaseData>(this.dicAchievementData[achievementTabNow].achievementDataList, "Prefabs/Other/Parts/AchievementDataView", this.InitListView);
			}
		}
		else
		{
			if (this.achieveListScroll.dataCount > 0)
			{
				this.achieveListScroll.ResetData();
			}
			this.btnRecieveAll.State = false;
			this.gmoNoDataListBg.SafeActive(true);
		}
		// Clears the category-change flag once the list is drawn, so later taps on the same tab
		// are guarded again.
		if (this.isChangeCategory)
		{
			this.isChangeCategory = false;
		}
		this.SetBadge();
	}
	private void InitListView(PrefabBehaviour preb, object data)
	{
		AchievementDataView view = preb as AchievementDataView;
		view.SetAchievementData(data as AchievementApiBaseData, this.onBtnRecievePushed, this.onBtnDetailPushed);
		view.ViewWillApper();
		// Runs per row; when the tab has no group, no row is made and isUpdateData stays set until
		// a later fill.
		this.isUpdateData = false;
	}

	// 受け取り箇所のNewバッジ削除
	private void DeleteNewBadge()
	{
		// In the birthday category the group key is the selected birthday key, otherwise the
		// ordinary tab index.
		int indexKey = this.achievementCategoryNow == AppDefine.ACHIEVEMENT_CATEGORY_TYPE.BIRTHDAY ? this.achievementBirthdayTabNow : this.achievementTabNow;
		List<int> cearedIDs = new List<int>();
		// Reports a group at most once per rebuild: the check flag is set here, and only the new
		// groups made by CreateDataList start unchecked.
		if (this.dicAchievementData.ContainsKey(indexKey) && !this.dicAchievementData[indexKey].isNewBageChecked && this.dicAchievementData[indexKey].isNew)
		{
			this.dicAchievementData[indexKey].isNewBageChecked = true;

			foreach (AchievementApiBaseData data in dicAchievementData[indexKey].achievementDataList)
			{
				if (data.isNew)
				{
					cearedIDs.Add(data.achievementId);
				}
			}
			// The flag passed is true for the limited tab or the birthday category, and false for
			// the daily and normal tabs outside it.
			this.deleteNewBadge.Invoke(cearedIDs, this.achievementTabNow == (int)AppDefine.ACHIEVEMENT_TAB_TYPE.LIMITED || this.achievementCategoryNow == AppDefine.ACHIEVEMENT_CATEGORY_TYPE.BIRTHDAY ? true : false);
		}
	}

	// バッジのセット
	private void SetBadge()
	{
		// Only keys equal to the daily, normal or limited tab values drive a badge; birthday keys
		// fall to default unless they match one of those values.
		foreach (KeyValuePair<int, AchievementConstansData> data in this.dicAchievementData)
		{
			switch (data.Key)
			{
				case (int)AppDefine.ACHIEVEMENT_TAB_TYPE.DAILY:
					this.recieveBadgeDaily.SafeActive(data.Value.isReceive);
					this.txtRecieveNumDaily.SetLabel(data.Value.receiveNum);
					break;
				case (int)AppDefine.ACHIEVEMENT_TAB_TYPE.NORMAL:
					this.recieveBadgeNormal.SafeActive(data.Value.isReceive);
					this.txtRecieveNumNormal.SetLabel(data.Value.receiveNum);
					break;
				case (int)AppDefine.ACHIEVEMENT_TAB_TYPE.LIMITED:
					this.recieveBadgeLimited.SafeActive(data.Value.isReceive);
					this.txtRecieveNumLimited.SetLabel(data.Value.receiveNum);
					break;
				default:
					break;
			}
		}
	}

	// データ作成 並び替え（受取出来る→未達成→0止まり→受取済み）
	private void CreateDataList()
	{
		gmoConstantsTab.SafeActive(true);
		this.trnBirthDayTab.gameObject.SafeActive(false);

		this.dicAchievementData.Clear();
		if (this.achievementsAPIList != null && this.achievementsAPIList.Count > 0)
		{
			foreach (AchievementApiBaseData appBaseData in this.achievementsAPIList)
			{
				// Birthday records group by birthday id and the rest by tab type, so each birthday
				// gets its own group.
				int key = appBaseData.isBirthday ? appBaseData.limitedGroupData.birthdayId : (int)appBaseData.tabType;
				if (this.dicAchievementData.ContainsKey(key))
				{
					this.dicAchievementData[key].achievementDataList.Add(appBaseData);
					// A group is new when any of its records is new; a later record that is not
					// new does not clear it.
					if (appBaseData.isNew)
					{
						this.dicAchievementData[key].isNew = appBaseData.isNew;
					}
				}
				else
				{
					AchievementConstansData acd = new AchievementConstansData();
					acd.achievementDataList.Add(appBaseData);

					acd.isNew = appBaseData.isNew;
					this.dicAchievementData.Add(key, acd);
				}
			}

			foreach (KeyValuePair<int, AchievementConstansData> data in this.dicAchievementData)
			{
				List<AchievementApiBaseData> aBDList = data.Value.achievementDataList;
				// order by orderNo
				aBDList.Sort((x, y) => x.orderNo - y.orderNo);
				// セットするリスト
				List<AchievementApiBaseData> addRecieveList = new List<AchievementApiBaseData>();
				List<AchievementApiBaseData> addNotCompletedList = new List<AchievementApiBaseData>();
				List<AchievementApiBaseData> addNotCompletedStopList = new List<AchievementApiBaseData>();
				List<AchievementApiBaseData> addCompletedList = new List<AchievementApiBaseData>();
				// カテゴリーごとに分けます
				foreach (AchievementApiBaseData apiData in aBDList)
				{
					// Example: orderNo 1 uncleared with value 5, orderNo 2 cleared and received,
					// orderNo 3 cleared and unreceived, orderNo 4 uncleared with value 0 end as 3,
					// 1, 4, 2; inside each bucket the orderNo order is kept.
					if (apiData.isCleared)
					{
						if (apiData.isRecieved)
						{
							addCompletedList.Add(apiData);
						}
						else
						{
							addRecieveList.Add(apiData);
						}
					}
					else
					{
						if (apiData.value == 0)
						{
							addNotCompletedStopList.Add(apiData);
						}
						else
						{
							addNotCompletedList.Add(apiData);
						}
					}
				}
				// listにクリアし新しく入れる（受取出来るもの、達成してないもの、達成してない＋0スタート扱いのもの、受取済みのものの順）
				aBDList.Clear();
				aBDList.AddRange(addRecieveList);
				aBDList.AddRange(addNotCompletedList);
				aBDList.AddRange(addNotCompletedStopList);
				aBDList.AddRange(addCompletedList);

				data.Value.isReceive = addRecieveList.Count > 0 ? true : false;
				data.Value.receiveNum = addRecieveList.Count;

				// Each group was created holding one record and nothing is removed, so the list is
				// never empty here: aBDList[0] exists and isActiveMisson ends false.
				data.Value.isActiveMisson = aBDList.Count < 1 ? true : false;
				// The type comes from the first record after reordering; a limited birthday record
				// marks the group BIRTHDAY, which SetTabBirthday filters on.
				if (aBDList[0].tabType == AppDefine.ACHIEVEMENT_TAB_TYPE.LIMITED && aBDList[0].isBirthday)
				{
					data.Value.missonType = AppDefine.ACHIEVEMENT_TAB_TYPE.BIRTHDAY;
				}
				else
				{
					data.Value.missonType = aBDList[0].tabType;
				}
			}
		}

		// The birthday category builds one tab per birthday group and then shows one; otherwise
		// the current ordinary tab is redrawn, and any other value falls back to normal.
		if (this.achievementCategoryNow == AppDefine.ACHIEVEMENT_CATEGORY_TYPE.BIRTHDAY)
		{
			this.SetTabBirthday();
			this.OnBirthDayTab(this.achievementBirthdayTabNow);
		}
		else
		{
			switch (this.achievementTabNow)
			{
				case (int)AppDefine.ACHIEVEMENT_TAB_TYPE.DAILY:
					this.OnDailyTab();
					break;
				case (int)AppDefine.ACHIEVEMENT_TAB_TYPE.NORMAL:
					this.OnNormalTab();
					break;
				case (int)AppDefine.ACHIEVEMENT_TAB_TYPE.LIMITED:
					this.OnLimitedTab();
					break;
				default:
					this.OnNormalTab();
					break;
			}
		}
	}

	// 誕生日キャラのタブ選択時
	private void OnBirthDayTab(int achievementTabNow)
	{
		// Reports new badges for the birthday group being left before achievementBirthdayTabNow
		// changes.
		this.DeleteNewBadge();
		if (this.achievementCategoryNow == AppDefine.ACHIEVEMENT_CATEGORY_TYPE.BIRTHDAY)
		{
			if (this.isBirthdayDieplayed)
			{
				if (!this.isUpdateData)
				{
					// After the first display, a tap on the selected tab is ignored and a real
					// switch turns the old button off; update redraws skip both steps.
					if (this.achievementBirthdayTabNow == achievementTabNow && !this.isChangeCategory)
						return;
					if (!this.isChangeCategory)
					{
						this.dicBirthdayTab[this.achievementBirthdayTabNow].btnBirthday.State = false;
					}
				}
			}
			else
			{
				this.isBirthdayDieplayed = true;
			}
			this.achievementBirthdayTabNow = achievementTabNow;
		}
		// Tells the owner which birthday key is shown, then fills the list for that group.
		this.changeCharaView(achievementTabNow);
		this.CreateMissonDataView(achievementTabNow);
	}

	// 誕生日キャラ数分のタブ作成
	private void SetTabBirthday()
	{
		gmoConstantsTab.SafeActive(false);
		this.trnBirthDayTab.gameObject.SafeActive(true);
		// Old buttons are destroyed and the map emptied, so a rebuild leaves no duplicate tab for
		// the same key.
		if (this.dicBirthdayTab.Count > 0)
		{
			this.dicBirthdayTab.Clear();
			this.trnBirthDayTab.DestroyChildObject();
		}
		Dictionary<int, AchievementConstansData> copyDicAchievementData = new Dictionary<int, AchievementConstansData>();
		foreach (KeyValuePair<int, AchievementConstansData> tabData in this.dicAchievementData)
		{
			if (tabData.Value.missonType == AppDefine.ACHIEVEMENT_TAB_TYPE.BIRTHDAY)
			{
				copyDicAchievementData.Add(tabData.Key, tabData.Value);
			}
		}
		// Position by count: one group gives LEFT, and three give LEFT, CENTER, RIGHT; LEFT is
		// checked first, so a single button is never RIGHT.
		int numCount = 1;
		foreach (var kvp in copyDicAchievementData)
		{
			AchievementsTabButton.BUTTON_TYPE type = AchievementsTabButton.BUTTON_TYPE.CENTER;
			if (numCount == 1)
			{
				type = AchievementsTabButton.BUTTON_TYPE.LEFT;
			}
			else if (copyDicAchievementData.Count == numCount)
			{
				type = AchievementsTabButton.BUTTON_TYPE.RIGHT;
			}
			AchievementsConstantView.Load<AchievementsTabButton>("Prefabs/Other/Parts/AchievementTabButton", this.trnBirthDayTab, delegate (AchievementsTabButton button)
			{
				if (null != button)
				{
					button.SetData(kvp.Value, kvp.Key, type, this.OnBirthDayTab);
					button.ViewWillApper();
					// With no group chosen, the LEFT button takes the selection and its key;
					// otherwise only the button whose key matches is switched on.
					if (achievementBirthdayTabNow == 0)
					{
						if (type == AchievementsTabButton.BUTTON_TYPE.LEFT && achievementBirthdayTabNow == 0)
						{
							achievementBirthdayTabNow = kvp.Key;
							button.btnBirthday.State = true;
						}
					}
					else
					{
						if (achievementBirthdayTabNow == kvp.Key)
						{
							button.btnBirthday.State = true;
						}
						else
						{
							button.btnBirthday.State = false;
						}
					}
					this.dicBirthdayTab.Add(kvp.Key, button);
				}
			}, Cache.CACHE_TYPE.PANEL);
			numCount++;
		}
	}
	/// <summary>
	/// Turns input on all birthday buttons on or off together; the ordinary tab buttons are not
	/// touched.
	/// </summary>
	public void SetTabEnable(bool isEnable)
	{
		foreach (KeyValuePair<int, AchievementsTabButton> buttonData in this.dicBirthdayTab)
		{
			buttonData.Value.btnBirthday.enabled = isEnable;
		}
	}
}
