using UnityEngine;
using System.Collections.Generic;

public class MaintenanceData
{
	#region Title<TITLE>
	/// <summary>
	/// ステータス
	/// </summary>
	public int Status { get; private set; }
	/// <summary>
	/// コード
	/// </summary>
	public int Code { get; private set; }
	/// <summary>
	/// ステータスメッセージ
	/// </summary>
	public string Message { get; private set; }
	/// <summary>
	/// バッジ
	/// </summary>
	public string Badge { get; private set; }
	/// <summary>
	/// ダウンロード必要ファイル
	/// </summary>
	public string DownloadFiles { get; private set; }
	/// <summary>
	/// エラーの種類
	/// </summary>
	public string ErrorType { get; private set; }
	/// <summary>
	/// ダウンロードリトライの種類
	/// </summary>
	public string RetryType { get; private set; }
	/// <summary>
	/// メンテナンスタイトル
	/// </summary>
	public string Title { get; private set; }
	/// <summary>
	/// 運営レベル
	/// </summary>
	public string AdministrationLevel { get; private set; }
	/// <summary>
	/// メンテナンス告知文
	/// </summary>
	public string MaintenanceMessage { get; private set; }
	/// <summary>
	/// メンテナンス対象データ
	/// </summary>
	public string Module { get; private set; }
	/// <summary>
	/// メンテナンス開始日時
	/// </summary>
	public string ValidFrom { get; private set; }
	/// <summary>
	/// メンテナンス終了日時
	/// </summary>
	public string ValidTo { get; private set; }
	/// <summary>
	/// メンテナンス開始日時（表示用）
	/// </summary>
	public string ValidFromDisp { get; private set; }
	/// <summary>
	/// メンテナンス終了日時（表示用）
	/// </summary>
	public string ValidToDisp { get; private set; }
	/// <summary>
	/// 対象アプリバージョン（以上）
	/// </summary>
	public string AppVersionAbove { get; private set; }
	/// <summary>
	/// 対象アプリバージョン（以下）
	/// </summary>
	public string AppVersionBelow { get; private set; }
	/// <summary>
	/// 受入可否	true:受入可 false:受入不可（メンテナンス中）
	/// </summary>
	public bool IsAccepting { get; private set; }
	/// <summary>
	/// テキストマスタ
	/// </summary>
	public Dictionary<int, string> TextDic { get; private set; }
	/// <summary>
	/// テキストNo
	/// </summary>
	public int TextNo { get; private set; }
	/// <summary>
	/// テキスト値
	/// </summary>
	public string TextValue { get; private set; }

	/// <summary>
	/// ユーザID
	/// </summary>
	public int UserId { get; private set; }
	/// <summary>
	/// ユーザコード
	/// </summary>
	public string UserCode { get; private set; }
	/// <summary>
	/// ユーザ名
	/// </summary>
	public string Name { get; private set; }
	/// <summary>
	/// サポートID
	/// </summary>
	public string SuportId { get; private set; }
	/// <summary>
	/// 仮想通貨（Android）
	/// </summary>
	public int Android { get; private set; }
	/// <summary>
	/// 仮想通貨（iOS）
	/// </summary>
	public int Ios { get; private set; }
	/// <summary>
	/// 仮想通貨（その他）
	/// </summary>
	public int Other { get; private set; }
	/// <summary>
	/// 仮想通貨合計
	/// </summary>
	public int Total { get; private set; }

	private string stoneNum;
	/// <summary>
	/// Always reads the Android count from the shared cached instance, whatever object it is called
	/// on.
	/// </summary>
	public string StoneNum {
		get {
			stoneNum = Cache.maintenance.mtd.Android.ToString ();
			return stoneNum;
		}

	}
	#endregion

	/// <summary>
	/// Reads the server's common block. Every field except is_accepting is cast without a presence
	/// check, so a missing key fails the cast.
	/// </summary>
	public void UpdateData(AppData appData)
	{
		AppData editData = appData["common"];
		Status = (int)editData["status"];
		Code = (int)editData["code"];
		Badge = (string)editData["badge"];
		DownloadFiles = (string)editData["download_files"];
		ErrorType = (string)editData["error_type"];
		RetryType = (string)editData["retry_type"];

		// TextDic is rebuilt on every call, so text from an earlier response does not carry over.
		TextDic = new Dictionary<int, string> ();
		// When there are several maintenance entries, the scalar fields end up holding the last
		// entry's values, while TextDic gathers text from all of them.
		foreach (AppData item in editData["maintenance"].getArray) {
			Title = (string)item["title"];
			AdministrationLevel = (string)item["administration_level"];
			MaintenanceMessage = (string)item["maintenance_message"];
			Module = (string)item["module"];
			ValidFrom = (string)item["valid_from"];
			ValidTo = (string)item["valid_to"];
			ValidFromDisp = (string)item["valid_from_disp"];
			ValidToDisp = (string)item["valid_to_disp"];
			AppVersionAbove = (string)item["app_version_above"];
			AppVersionBelow = (string)item["app_version_below"];
			// A missing is_accepting counts as not accepting.
			IsAccepting = item.ContainsKey ("is_accepting") ? (bool)item ["is_accepting"] : false;

			//テキストマスタ
			if (item.ContainsKey ("text_master_list")) {
				foreach (AppData text in item["text_master_list"].getArray) {
					TextNo = (int)text ["text_no"];
					TextValue = (string)text ["text_value"];

					// A repeated text_no keeps the last value seen.
					if (!TextDic.ContainsKey (TextNo)) {
						TextDic.Add (TextNo, TextValue);
					} else {
						TextDic [TextNo] = TextValue;
					}
				}
			}

			//メンテナンス対象ユーザ情報
			if (IsAccepting && Cache.maintenance.mtd.Code == 203) {
				AppData user = item ["user_info"];
				UserId = (int)user ["user_id"];
				UserCode = (string)user ["user_code"];
				Name = (string)user ["name"];
				SuportId = (string)user ["suport_id"];
				AppData moneyNum = user ["virtual_money_num"];
				Android = (int)moneyNum ["android"];
				Ios = (int)moneyNum ["ios"];
				Other = (int)moneyNum ["other"];
			}
		}
	}
}
