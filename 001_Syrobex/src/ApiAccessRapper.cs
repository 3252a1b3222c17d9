/*
 * Wraps API calls so a caller can poll isRun while one is in flight. Both overloads go through
 * Request. Request wraps the success, give-up and, when given, status-error callbacks so each
 * clears isRun before calling the caller's callback, then hands the access to AccessMonoManager.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// API呼び出しのラッパー
/// ApiAccess を作って AccessMonoManager に渡し、応答(成功・諦め・ステータスエラー)が
/// 返るまで isRun を立てておく。
/// </summary>
public class ApiAccessRapper
{
	/// <summary> 通信中 </summary>
	public bool isRun { get; private set; }

	public void RequestApiAccess(string url, IDictionary<object, object> requestParams,
		Action<ServerAccess, AppData> successed, bool isShowNotice = true, Action<Access> giveuped = null,
		Action<ServerAccess, AppData> statusError = null, Access.LOADER_TYPE loaderType = Access.LOADER_TYPE.Normal)
	{
		var access = new ApiAccess(url, requestParams, successed, isShowNotice, giveuped, statusError);
		Request(access, successed, giveuped, statusError, loaderType);
	}

	/// <summary>
	/// 作成済みの ApiAccess を送る。コールバックは渡したものに置き換わる
	/// </summary>
	public void RequestApiAccess(ApiAccess access, Action<ServerAccess, AppData> successed,
		Action<Access> giveuped = null, Action<ServerAccess, AppData> statusError = null)
	{
		Request(access, successed, giveuped, statusError, access.loaderType);
	}

	private void Request(ApiAccess access, Action<ServerAccess, AppData> successed, Action<Access> giveuped,
		Action<ServerAccess, AppData> statusError, Access.LOADER_TYPE loaderType)
	{
		isRun = true;
		// Replaces any callbacks already on the access; the caller's callback runs after isRun is
		// cleared, so it can start another request.
		access.accessSuccess = (_access, _data) => {
			isRun = false;
			if (successed != null)
			{
				successed(_access, _data);
			}
		};
		access.giveupCallback = (_access) => {
			isRun = false;
			if (giveuped != null)
			{
				giveuped(_access);
			}
		};
		// ステータスエラーは呼び出し側が指定した時だけ専用処理にする(無ければ既定のダイアログ)
		if (statusError != null)
		{
			// Without a statusError argument the access keeps its own handler, and this wrapper
			// does not clear isRun on a status error.
			access.statusError = (_access, _data) => {
				isRun = false;
				statusError(_access, _data);
			};
		}
		AccessMonoManager.Instance.AccessSet(access, loaderType);
	}
}
