/*
 * Drives the header bar: rank, experience gauge, paid stones, action points with overflow or
 * recovery timer, the land-only AP counter, the clock and the battery gauge. HeaderDataSetting
 * must run first; it caches the player data and draws everything once. After that, Update redraws
 * each section only when its source value differs from the last value drawn, which is kept in the
 * old* fields. The battery is polled on a timer instead.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///
/// ヘッダー表示のクラス。
/// HeaderDataSetting()を実行することでデータの初期化が可能です。
///
/// </summary>
public class HeaderDataView : PrefabBehaviour
{
	/// <summary>1分</summary>
	private const int ONE_MINUTE = 60;
	/** ランクText */
	[SerializeField]
	[DisplayName ("ランクText")]
	private Text txtRank;
	/** 経験値バー */
	[SerializeField]
	[DisplayName ("経験値バー")]
	private PlayerExpGaugeView playerExpGauge;
	/** ActP回復時間Text */
	[SerializeField]
	[DisplayName ("ActP回復時間Text")]
	private Text txtActionPtRepairTime;
	/** ActP回復時間Obj */
	[SerializeField]
	[DisplayName ("ActP回復時間Obj")]
	private GameObject gmoActionPtRepairTime;
	/** 溢れたActP数Text */
	[SerializeField]
	[DisplayName ("溢れたActP数Text")]
	private Text txtActionPtOver;
	/** 溢れたActP数Obj */
	[SerializeField]
	[DisplayName ("溢れたActP数Obj")]
	private GameObject gmoActionPtOver;
	/** 現在時間Text */
	[SerializeField]
	[DisplayName ("現在時間Text")]
	private Text txtNowTime;
	/** 課金石Text */
	[SerializeField]
	[DisplayName ("課金石Text")]
	private Text txtStone;
	/** ActPt表示物 */
	[SerializeField]
	[DisplayName ("ActPt表示物")]
	private ListCountView actionPtCounter;
	/** ツキノランド専用AP表示物 */
	[SerializeField]
	[DisplayName ("ツキノランド専用AP表示物")]
	private ListCountView meltaniaApCounter;
	/** 溢れたツキノランド専用AP数Text */
	[SerializeField]
	[DisplayName ("溢れたツキノランド専用AP数Text")]
	private Text txtmeltaniaApOver;

	/** バッテリーゲージ */
	[SerializeField]
	[DisplayName ("バッテリーゲージ")]
	private Image imgBatteryGauge;
	/** バッテリー色(通常) */
	[SerializeField]
	[DisplayName ("バッテリー色(通常)")]
	private Color colorBatteryNormal = Color.white;
	/** バッテリー色(注意) */
	[SerializeField]
	[DisplayName ("バッテリー色(注意)")]
	private Color colorBatteryMid = Color.yellow;
	/** バッテリー色(危険) */
	[SerializeField]
	[DisplayName ("バッテリー色(危険)")]
	private Color colorBatteryLow = Color.red;
	/** バッテリーチェック間隔 */
	[SerializeField]
	[DisplayName ("バッテリーチェック間隔")]
	private float BATTERY_CHECK_INTERVAL = 1.0f;
	/** 充電中マーク */
	[SerializeField]
	[DisplayName ("充電中マーク")]
	private Image imgBatteryCharge;
	/** 戻るボタン裏黒背景(Long) */
	[SerializeField]
	[DisplayName ("戻るボタン裏黒背景(Long)")]
	private GameObject gmoReturnBlackLong;

	/** プレイヤーデータ */
	private UserParamData userParamData;
	/** ツキノランドデータ */
	private UserItemDataBase userMeltaniaApItemData;
	/** ツキノランドアイテム数上限 */
	private const int MELTANIA_AP_VIEW_MAX_NUM = 99;
	/** 経過時間 */
	private float deltaTime = 0.0f;
	/** 表示ActP */
	private int oldActionPt = -1;
	/** 表示分 */
	private int oldNowTimeMinute = -1;
	/** 表示秒 */
	private int oldActionPtSecond = -1;
	/** 表示ツキノランドAP */
	private int oldTsuknoAp = -1;


	/// <summary>各種情報更新</summary>
	public void Update ()
	{
		// Until HeaderDataSetting has cached the player data, nothing is drawn.
		if (userParamData == null) {
			return;
		}
		//現在時間部分
		if (this.oldNowTimeMinute != AppDateTime.Now.Minute) {
			// Comparing only the minute redraws the clock about once a minute rather than every
			// frame.
			NowTimeSetting ();
		}
		//ActP部分
		if (this.oldActionPt != userParamData.nowActionPt) {
			ActionPtSetting ();
		}
		//ActP回復時間部分
		if (this.oldActionPtSecond != userParamData.actPtRepairSecondsAll) {
			ActionPtRepairTimeSetting ();
		}
		//ツキノランドAP部分
		if (userMeltaniaApItemData != null && this.oldTsuknoAp != userMeltaniaApItemData.itemCount) {
			// A null item reference skips this section until MeltaniaApSetting finds the item
			// again through HeaderDataSetting.
			MeltaniaApSetting ();
		}
		//バッテリー部分
		deltaTime += Time.deltaTime;
		// Frame time accumulates, so the battery is read roughly every BATTERY_CHECK_INTERVAL
		// seconds. Resetting to 0 discards any excess time instead of carrying it over.
		if (deltaTime > BATTERY_CHECK_INTERVAL) {
			deltaTime = 0.0f;
			this.BatteryCheck ();
		}
	}

	/// <summary>データ設定</summary>
	public void HeaderDataSetting ()
	{
		// The player data object is taken from the cache once; later calls and Update keep reading
		// that same reference.
		if (userParamData == null) {
			userParamData = Cache.user.param;
		}
		txtRank.SetLabel (userParamData.rank);
		if (null != playerExpGauge && userParamData.isActive) {
			playerExpGauge.InitPlayerExpgauge (userParamData);
		}
		//トークン用
		txtStone.SetLabel (userParamData.stone);

		ActionPtRepairTimeSetting ();
		NowTimeSetting ();
		ActionPtSetting ();
		BatteryCheck ();
		MeltaniaApSetting ();
	}

	/// <summary>ActP回復時間の更新</summary>
	private void ActionPtRepairTimeSetting ()
	{
		txtActionPtRepairTime.SetLabel (string.Format ("{0:D2}:{1:D2}", userParamData.actPtRepairSecondsOne / ONE_MINUTE, userParamData.actPtRepairSecondsAll % ONE_MINUTE));
		// Recording the drawn value lets Update skip redrawing until actPtRepairSecondsAll
		// changes.
		this.oldActionPtSecond = userParamData.actPtRepairSecondsAll;
	}

	/// <summary>現在時間の更新</summary>
	private void NowTimeSetting ()
	{
		txtNowTime.SetLabel (string.Format ("{0:D2}:{1:D2}", AppDateTime.Now.Hour, AppDateTime.Now.Minute));
		this.oldNowTimeMinute = AppDateTime.Now.Minute;
	}

	/// <summary>ActPの更新</summary>
	private void ActionPtSetting ()
	{
		if (actionPtCounter != null) {
			actionPtCounter.InitListView (userParamData.nowActionPt);
		}
		// Overflow above the maximum, floored at 0. For example, 120 current with 100 max shows
		// "+20", and 80 with 100 shows "+0".
		int actionPtOver = userParamData.nowActionPt - userParamData.actionPtMax;
		if (actionPtOver < 0) {
			actionPtOver = 0;
		}
		txtActionPtOver.SetLabel (string.Format ("+{0:D}", actionPtOver));
		// Both objects are hidden first, then exactly one is shown: the overflow badge at or above
		// the maximum, the recovery timer below it.
		gmoActionPtOver.SetActive (false);
		gmoActionPtRepairTime.SetActive (false);
		if (userParamData.nowActionPt >= userParamData.actionPtMax) {
			gmoActionPtOver.SetActive (true);
		} else {
			gmoActionPtRepairTime.SetActive (true);
		}
		this.oldActionPt = userParamData.nowActionPt;
	}

	/// <summary>ツキノランド専用ActPの更新</summary>
	private void MeltaniaApSetting ()
	{
		//アイテム取得
		userMeltaniaApItemData = Cache.user.GetConsumableItem (AppDefine.MELTANIA_TICKET_ITEM_ID);
		// When the item isn't held, this returns before updating oldTsuknoAp and leaves the
		// reference null, so Update skips the section.
		if (userMeltaniaApItemData == null) {
			return;
		}
		if (meltaniaApCounter != null) {
			meltaniaApCounter.InitListView (userMeltaniaApItemData.itemCount);
		}
		// Count above the distribution maximum, clamped to 0..99. For example, 150 held with a
		// maximum of 30 gives 120, which is shown as "+99".
		int num = userMeltaniaApItemData.itemCount - Cache.mst.parkPlayTicketDistributeMaxNum;
		if (num < 0) {
			num = 0;
		}
		if (num > MELTANIA_AP_VIEW_MAX_NUM) {
			num = MELTANIA_AP_VIEW_MAX_NUM;
		}

		txtmeltaniaApOver.SetLabel (string.Format ("+{0:D}", num));
		this.oldTsuknoAp = userMeltaniaApItemData.itemCount;
	}

	/// <summary>バッテリーチェック</summary>
	private void BatteryCheck ()
	{
		if (null == imgBatteryGauge) {
			return;
		}
		// The reading is divided by 100 and used directly as the fill amount, so it is treated as
		// a percentage.
		float battery = BatteryManager.GetBatteryInfo () / 100.0f;
		imgBatteryGauge.fillAmount = battery;

		// Above 30% the gauge uses the normal colour, above 20% up to 30% the caution colour, and
		// 20% or less the danger colour. For example, 25 gives 0.25, which is the caution colour.
		if (battery > 0.3f) {
			imgBatteryGauge.color = colorBatteryNormal;
		} else if (battery > 0.2f) {
			imgBatteryGauge.color = colorBatteryMid;
		} else {
			imgBatteryGauge.color = colorBatteryLow;
		}

		// The charging mark is shown only when the plugged status is greater than 0.
		imgBatteryCharge.SafeActive (BatteryManager.GetPluggedStatus () > 0);
	}

}
