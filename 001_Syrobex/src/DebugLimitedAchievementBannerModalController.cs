/*
 * Debug modal for viewing, overwriting or clearing the stored time of the last limited-achievement
 * check in AppKvsManager.user. On appearance it binds both buttons, splits the stored DateTime
 * into six input fields and shows it formatted. The change button rebuilds a DateTime from the
 * fields and saves it, and the delete button calls the store's removal method.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DebugLimitedAchievementBannerModalController : ModalController
{
	ApiAccessRapper apiAccess = new ApiAccessRapper();

	[SerializeField]
	[DisplayName("年")]
	InputField yearInputField = default;

	[SerializeField]
	[DisplayName("月")]
	InputField monthInputField = default;

	[SerializeField]
	[DisplayName("日")]
	InputField dayInputField = default;

	[SerializeField]
	[DisplayName("時")]
	InputField hourInputField = default;

	[SerializeField]
	[DisplayName("分")]
	InputField minuteInputField = default;

	[SerializeField]
	[DisplayName("秒")]
	InputField secondsInputField = default;

	[SerializeField]
	[DisplayName("変更ボタン")]
	ButtonComponent btnChangeTime = default;

	[SerializeField]
	[DisplayName("履歴削除ボタン")]
	ButtonComponent btnDeleteHistory = default;

	[SerializeField]
	[DisplayName("表示テキスト")]
	Text txtDisplay = default;
	
	protected override void ViewActionWillApper()
	{
		btnChangeTime.SetBtnInit(OnChangeTimeButton);
		btnDeleteHistory.SetBtnInit(OnDeleteHistoryButton);

		var data = AppKvsManager.user.lastCheckedLimitedAchievement;
		yearInputField.text = data.Year.ToString();
		// Fields other than the year are padded to two digits, e.g. month 7 shows as 07.
		monthInputField.text = data.Month.ToString("D2");
		dayInputField.text = data.Day.ToString("D2");
		hourInputField.text = data.Hour.ToString("D2");
		minuteInputField.text = data.Minute.ToString("D2");
		secondsInputField.text = data.Second.ToString("D2");
		txtDisplay.SetLabel($"保存されている時間：{data.ToString("yyyy-MM-dd HH:mm:ss")}");
		
		base.ViewActionWillApper();
	}

	void OnChangeTimeButton()
	{
		// int.Parse throws on empty or non-numeric text, and the DateTime constructor throws on
		// out-of-range parts such as month 13 or day 31 in a 30-day month; either way the
		// assignment below never runs.
		var dateTime = new DateTime(
			year: int.Parse(yearInputField.text),
			month: int.Parse(monthInputField.text),
			day: int.Parse(dayInputField.text),
			hour: int.Parse(hourInputField.text),
			minute: int.Parse(minuteInputField.text),
			second: int.Parse(secondsInputField.text));
		
		//データの更新
		AppKvsManager.user.lastCheckedLimitedAchievement = dateTime;
		txtDisplay.SetLabel($"保存しました：{AppKvsManager.user.lastCheckedLimitedAchievement.ToString("yyyy-MM-dd HH:mm:ss")}");
	}

	void OnDeleteHistoryButton()
	{
		AppKvsManager.user.RemoveAchievementLimitedBannerData();
		txtDisplay.SetLabel("削除しました");
	}
}
