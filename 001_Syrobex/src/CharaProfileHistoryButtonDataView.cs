/*
 * Binds a year and a text to a scroll-list button. The button label shows the year, and pressing
 * it opens a message modal with that heading, the text and a single close button.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
///
/// スクロールView内に配置するBUTTONとデータをまとめるためのクラス
/// InitDataView()を実行することでデータの初期化が可能です。
///
/// </summary>
public class CharaProfileHistoryButtonDataView : PrefabBehaviour
{
	[SerializeField] private ButtonComponent buttonComponent;
	private int targetYear;
	private string targetText;

	public void InitDataView (int targetYear, string targetText, Action onBtnAction = null)
	{
		this.targetYear = targetYear;
		this.targetText = targetText;
		this.buttonComponent.BtnInit (OnBtn);
		// Year 0 shows the initial-setting heading instead of a number. OnBtn repeats the same
		// rule so the label and the modal title always match.
		string headingText = (targetYear == 0) ? "初期設定" : targetYear.ToString ();
		this.buttonComponent.txtName.SetLabel (headingText);
	}

	public void OnBtn ()
	{
		string title = (targetYear == 0) ? "初期設定" : targetYear.ToString ();
		string content = targetText;
		ModalMonoManager.OpenMessageModal (title, content, BTN_TYPE.CLOSE, null, new BtnOption ("閉じる", 1));
	}
}
