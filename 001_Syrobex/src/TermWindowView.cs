/*
 * Fills an event period window with a title and start and end times, each formatted from Event
 * text entries using month, day, hour and minute. Year and seconds are not passed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 
/// 期間があるイベント開催の期間Windowクラス
/// SetDataを行なったオブジェクトの表示をOnにすると表示されます
/// 
/// </summary>

public class TermWindowView : PrefabBehaviour
{
	[SerializeField]
	[DisplayName ("対象期間名")]
	private Text termNameText;
	[SerializeField]
	[DisplayName ("開始日時")]
	private Text startTimeText;
	[SerializeField]
	[DisplayName ("終了日時")]
	private Text endTimeText;
	public void SetData (string title, DateTime start, DateTime end)
	{
		termNameText.SetLabel (title);
		startTimeText.SetLabel (AppTextData.GetText ("Event", 1003, start.Month, start.Day, start.Hour, start.Minute));
		endTimeText.SetLabel (AppTextData.GetText ("Event", 1004, end.Month, end.Day, end.Hour, end.Minute));
	}
}
