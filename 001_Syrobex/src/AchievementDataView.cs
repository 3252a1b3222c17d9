/*
 * Displays one achievement row. SetAchievementData stores the data and the receive and detail
 * callbacks, then ViewUpdate fills in the reward item, the name, the item count, the progress
 * gauge and which buttons show. The buttons bound in Awake pass the stored data back to those
 * callbacks, and a long hold on the item opens an item info modal. For achievements on the limited
 * tab, the row also shows the time left until the group's end time, read from the master cache.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// AchievementDataView
/// </summary>
public class AchievementDataView : PrefabBehaviour {
	[SerializeField]
	[DisplayName("アイテム")]
	private ItemDataView itemData			= null;
	[SerializeField]
	[DisplayName("アイテム数")]
	private Text txtItemNum					= null;
	[SerializeField]
	[DisplayName("実績名")]
	private Text txtAchievementName			= null;
	[SerializeField]
	[DisplayName("受取ボタン")]
	private ButtonComponent BtnRecive		= null;
	[SerializeField]
	[DisplayName("詳細ボタン")]
	private ButtonComponent BtnDetail		= null;
	[SerializeField]
	[DisplayName("受取済み")]
	private GameObject gmoRecived			= null;
	[SerializeField]
	[DisplayName("達成度ゲージ")]
	private Image degreeImage				= null;
	[SerializeField]
	[DisplayName("達成度")]
	private Text txtDegree					= null;
	[SerializeField]
	[DisplayName("COMPLETE")]
	private GameObject gmoComplete			= null;
	[SerializeField]
	[DisplayName("達成バッジ")]
	private GameObject gmoCompleteBadge				= null;
	[SerializeField]
	[DisplayName("newバッジ")]
	private GameObject gmoNewBadge				= null;
	[SerializeField]
	[DisplayName("残り時間")]
	private Text txtTimeLeft				= null;
	[SerializeField]
	[DisplayName("アイテム詳細ボタン")]
	private ButtonComponent btnItem			= null;

	private AchievementApiBaseData			achievementData = null;
	System.Action<AchievementApiBaseData>	recieveAction	= null;
	System.Action<AchievementApiBaseData>	detailAction	= null;

	private void Awake() {
        // Buttons are bound once here, but their handlers read fields set later. A tap before
        // SetAchievementData calls no callback, and a long hold does nothing because
        // achievementData is still null.
        BtnRecive.SetBtnInit(new BtnOption("決定", 1, OnBtnRecive), true);
        BtnDetail.SetBtnInit(OnBtnDetail, true);
		gmoNewBadge.SafeActive(false);
		btnItem.SetBtnInit(OnLongHoldButton, ButtonComponent.Trigger.OnLongHold, true);
	}

    /// <summary>
    /// 実績を表示するViewにデータをセットする
    /// </summary>
    public void SetAchievementData(AchievementApiBaseData data, System.Action<AchievementApiBaseData> cbRecieve = null, System.Action<AchievementApiBaseData> cbDetail = null) {
		// A null argument returns at once and keeps the previous data and callbacks.
		if (data == null) return;

		recieveAction		= cbRecieve;
		detailAction		= cbDetail;
		achievementData		= data;
		ViewUpdate();
	}

    /// <summary>
    /// 実績データを元に表示を更新
    /// </summary>
    public override void ViewUpdate() {
		if (achievementData == null) return;

		if (null != itemData) {
			itemData.InitItemData(achievementData.item, null, null);
		}
        txtAchievementName.resizeTextForBestFit = true;
		txtAchievementName.SetLabel(achievementData.name, false);
        txtItemNum.SetLabel("x " + achievementData.itemNum);

		// ゲージ進捗
		float degree = 1;
		// Cleared achievements and a valueMax of 0 keep the gauge full at 1, which also avoids
		// dividing by zero. Otherwise the ratio is capped at 1: value 3 of 4 gives 0.75, and value
		// 6 of 4 gives 1.
		if (!achievementData.isCleared && achievementData.valueMax != 0) {
			degree = (float)achievementData.value / (float)achievementData.valueMax;
			if (degree > 1f)
			{
				degree = 1f;
			}
		}
		degreeImage.SetFillAmount(degree);
		// The counter shows the raw numbers even when the gauge is capped, so 6 of 4 reads "6/4".
		txtDegree.SetLabel(achievementData.value.ToString() + "/" + achievementData.valueMax.ToString());

		// There are three states. Cleared and received shows only the received marker. Cleared but
		// not received shows the receive button. Not cleared shows the detail button and the
		// counter.
		if (achievementData.isCleared) {
			txtDegree.SafeActive(false);
			gmoCompleteBadge.SafeActive(true);
			gmoComplete.SafeActive(true);
			if (achievementData.isRecieved) {
				BtnRecive.SafeActive(false);
				BtnDetail.SafeActive(false);
				gmoRecived.SafeActive(true);
			} else {
				BtnDetail.SafeActive(false);
				BtnRecive.SafeActive(true);
				gmoRecived.SafeActive(false);
			}
		} else {
			txtDegree.SafeActive(true);
			gmoCompleteBadge.SafeActive(false);
			gmoComplete.SafeActive(false);
			BtnDetail.SafeActive(true);
			BtnRecive.SafeActive(false);
			gmoRecived.SafeActive(false);
		}

		// new
		if (null != gmoNewBadge) {
			gmoNewBadge.SafeActive(achievementData.isNew);
		}

		// 期限付きの場合は残り時間を表示
		if (null != txtTimeLeft) {
			txtTimeLeft.gameObject.SafeActive(true);
			// The label is cleared on every update, so non-limited achievements and missing master
			// data leave it empty.
			txtTimeLeft.text = string.Empty;
			if (achievementData.tabType == AppDefine.ACHIEVEMENT_TAB_TYPE.LIMITED) {
				var limitedData = achievementData as AchievementLimitedApiData;
				var mstData = limitedData != null ? Cache.mst.GetAchievementLimitedGroupData(limitedData.achievementGroupId) : null;
				// This is the last step of ViewUpdate, so returning here skips nothing except the
				// time text.
				if (mstData == null) return;
				var theTimeLeft = mstData.end - AppDateTime.Now;
				// The label uses the largest whole unit, truncated by the int cast. Two days and
				// five hours gives "あと 2日", five hours thirty minutes gives "あと 5時間", and forty
				// minutes gives "あと 40分".
				var days = (int)theTimeLeft.TotalDays;
				if (0 < days) {
					txtTimeLeft.text = "あと " + days.ToString() + "日";
				} else {
					var hours = (int)theTimeLeft.TotalHours;
					if (0 < hours) {
						txtTimeLeft.text = "あと " + hours.ToString() + "時間";
					} else {
						var minutes = (int)theTimeLeft.TotalMinutes;
						txtTimeLeft.text = "あと " + minutes.ToString() + "分";
					}
				}
			}
		}
	}

	/// <summary>
	/// Sends the row's current data so the callback knows which achievement to receive.
	/// </summary>
	private void OnBtnRecive() {
		if (recieveAction != null) {
			recieveAction(achievementData);
		}
	}

	private void OnBtnDetail() {
		if (detailAction != null) {
			detailAction(achievementData);
		}
	}

	/// <summary>
	/// Long-hold handler for the item icon. It needs data to be set so it can name the item to
	/// show.
	/// </summary>
	private void OnLongHoldButton()
	{
		if (achievementData != null)
		{
			ModalMonoManager.OpenItemInfoModal(achievementData.item);
		}
	}
}
