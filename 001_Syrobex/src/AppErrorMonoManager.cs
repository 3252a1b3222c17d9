/*
 * Each frame, if no dialog is open, shows the first recorded AppError. Closing it removes that
 * error and clears showingError so the next one can appear, and RebootModal errors then reboot the
 * app.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// エラーメッセージを表示するダイアログのマネージャ
/// AppException が記録した AppError を一件ずつダイアログで知らせ、閉じたら記録から消す。
/// 種類が RebootModal ならそのままアプリを再起動する。
/// </summary>
public class AppErrorMonoManager : MonoBehaviour
{
	/// <summary> 表示中のエラー(無ければ null) </summary>
	private AppError showingError;

	private void Update()
	{
		if (showingError != null)
		{
			return;
		}
		List<AppError> errors = AppException.GetAppErrorList();
		if (errors.Count == 0)
		{
			return;
		}
		AppError error = errors[0];
		showingError = error;
		ModalMonoManager.OpenSystemMessageModal(error.title, error.message + "\n(" + error.code + ")", BTN_TYPE.CLOSE, null,
			new BtnOption("閉じる", 1, () => {
				AppException.RemoveAppError(error);
				showingError = null;
				if (error.type == AppError.Type.RebootModal)
				{
					AppManager.Reboot(string.Empty);
				}
			}));
	}
}
