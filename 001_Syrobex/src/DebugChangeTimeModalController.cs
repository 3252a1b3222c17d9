/*
 * A debug modal for moving the server clock. On opening, it fills six input fields and a label
 * from AppDateTime.Now. The change button joins the fields into one datetime string and posts it
 * to tools/time/offset, while the other button calls the same endpoint with no parameters. Both
 * requests share one response handler, which shows the server_time returned under common,
 * refreshes the current-time label and reveals the change message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// デバッグ、時刻変更モーダルコントローラー.
/// </summary>
public class DebugChangeTimeModalController : ModalController {
	/// <summary>年入力フィールド</summary>
	[SerializeField][DisplayName("年")]
	private InputField yearInputField;
	/// <summary>月入力フィールド</summary>
	[SerializeField][DisplayName("月")]
	private InputField monthInputField;
	/// <summary>日入力フィールド</summary>
	[SerializeField][DisplayName("日")]
	private InputField dayInputField;
	/// <summary>時入力フィールド</summary>
	[SerializeField][DisplayName("時")]
	private InputField hourInputField;
	/// <summary>分入力フィールド</summary>
	[SerializeField][DisplayName("分")]
	private InputField minuteInputField;
	/// <summary>秒入力フィールド</summary>
	[SerializeField][DisplayName("秒")]
	private InputField secondsInputField;
	/// <summary>時刻変更ボタン</summary>
	[SerializeField][DisplayName("変更ボタン")]
	private ButtonComponent btnChangeTime;
	/// <summary>現在時刻に変更ボタン</summary>
	[SerializeField][DisplayName("現在時刻変更ボタン")]
	private ButtonComponent btnCurrentTime;
	/// <summary>変更テキストオブジェクト</summary>
	[SerializeField][DisplayName("変更テキストのオブジェクト")]
	private GameObject objChangeText;
	/// <summary>変更テキスト</summary>
	[SerializeField][DisplayName("変更時間テキスト")]
	private Text txtChangeTime;
	/// <summary>現在時刻テキスト</summary>
	[SerializeField][DisplayName("現在時間テキスト")]
	private Text txtCurrentTime;

	/// <summary>アクセスクラス</summary>
	private ApiAccessRapper apiAccess = new ApiAccessRapper();


	/// <summary>
	/// ビュー表示の開始時に呼ばれます.
	/// </summary>
	protected override void ViewActionWillApper()
	{
		btnChangeTime.SetBtnInit( OnChangeTimeButton );
		btnCurrentTime.SetBtnInit( OnCurrentTimeButton );

		// 初期化時刻に現在のサーバー時間を入れておく.
		yearInputField.text		= AppDateTime.Now.Year.ToString();
		// Every field except the year is padded to two digits, so a month of 3 shows as "03",
		// matching the yyyy-MM-dd HH:mm:ss layout that the change button rebuilds.
		monthInputField.text	= AppDateTime.Now.Month.ToString( "D2" );
		dayInputField.text		= AppDateTime.Now.Day.ToString( "D2" );
		hourInputField.text		= AppDateTime.Now.Hour.ToString( "D2" );
		minuteInputField.text	= AppDateTime.Now.Minute.ToString( "D2" );
		secondsInputField.text	= AppDateTime.Now.Second.ToString( "D2" );

		txtCurrentTime.SetLabel( string.Format( "サーバー時間：{0}", AppDateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss" ) ) );
		base.ViewActionWillApper();
	}

	// ------------------------------------------------------------------------------
	// ボタンイベント
	// ------------------------------------------------------------------------------
	/// <summary>
	/// 時刻変更ボタン.
	/// </summary>
	private void OnChangeTimeButton() {
		// The fields are joined exactly as typed, with no validation or padding: entering 3 in the
		// month field sends "-3-" rather than "-03-".
		var param = new System.Collections.Generic.Dictionary<object, object> {
			{ "datetime", yearInputField.text + "-" + monthInputField.text + "-" + dayInputField.text + " " + hourInputField.text + ":" + minuteInputField.text + ":" + secondsInputField.text },
		};
		apiAccess.RequestApiAccess( "tools/time/offset", param, ResponseSuccessChangeTime );
	}
	/// <summary>
	/// 時刻変更APIリクエスト完了時.
	/// APIでの時刻変更完了.
	/// </summary>
	/// <param name="access">ServerAccess情報</param>
	/// <param name="data">返却データ</param>
	private void ResponseSuccessChangeTime( ServerAccess access, AppData data ) {
		AppData				common	= data["common"];
		// The cast expects common.server_time to already be a DateTime in the parsed response; any
		// other type throws here before a label is updated.
		DateTime			serverTime	= (DateTime)common["server_time"];

		txtChangeTime.SetLabel( string.Format( "{0}に変更しました！", serverTime.ToString( "yyyy-MM-dd HH:mm:ss" ) ) );
		txtCurrentTime.SetLabel( string.Format( "サーバー時間：{0}", AppDateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss" ) ) );
		objChangeText.gameObject.SetActive( true );
	}

	/// <summary>
	/// 現在時刻に変更ボタン.
	/// </summary>
	private void OnCurrentTimeButton() {
		// Passing null instead of a dictionary sends no datetime at all, and the result is shown
		// by the same handler that a normal change uses.
		apiAccess.RequestApiAccess( "tools/time/offset", null, ResponseSuccessChangeTime );
	}
}
