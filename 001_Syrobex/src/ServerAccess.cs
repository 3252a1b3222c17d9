/*
 * Sends one API request to the game server and turns the reply into callbacks, dialogs, retries or
 * reboots. GetWWW posts an encrypted JSON body whose root holds a common part (device, user, cheat
 * data and the retry token) and an action part (the caller's parameters plus cmd). Deployment
 * decrypts the reply, parses it on a worker thread and wraps it in ServerResult, whose status
 * chooses OnSuccess or OnError. OnSuccess refreshes cached user, version and clock data, shows
 * notices, then calls accessSuccess. OnError checks force update, then maintenance, then shows
 * notices before a reboot, a statusError callback or the retry/cancel dialogs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using Syrobex;

/// <summary>
/// Each instance is one request: the constructor fixes the command, parameters and callbacks, and
/// each send and reply replace serverResult and resultData.
/// </summary>
public class ServerAccess : Access {
	
	/************
	 * 実装用 変数 
	 ************/
	
	public System.Action<ServerAccess, AppData> accessSuccess;		// アクセス成功
	/// <summary>
	/// Runs instead of the default retry/cancel handling when a reply has a non-200 status, and is
	/// also called from the maintenance paths with the parsed resultData.
	/// </summary>
	public System.Action<ServerAccess, AppData> statusError;		// ステータスエラー専用コールバック（問答無用でリトライ）
	/// <summary>
	/// The caller's action parameters, copied into the action part on each send; may be null, and
	/// must not already hold a "cmd" key, since that key is added afterwards with Dictionary.Add,
	/// which throws on a duplicate.
	/// </summary>
	protected IDictionary<object, object> requestParams = null;		// 送信パラメーター
	/// <summary>
	/// When true, a status that CheckErrorReboot marks as a forced reboot still reaches statusError
	/// or DoneStatusErrorDefault instead of the cancel dialog.
	/// </summary>
	public bool isErrorThrough = false;		// ステータスエラーも即通過させる
	
	/// <summary>
	/// Last fallback format in GetErrorMessage; it uses only placeholder {1}, so the text shows the
	/// error code and not the server message passed as {0}.
	/// </summary>
	const string APP_SERVER_ERROR_BASE = "通信エラーが発生しました。\n（エラーコード：{1}）";
	
	private static System.Action<Access> processBeforeErrorCancelCallback = null;
	private static System.Action skipErrorCheckVersionCallback = null;
	// TransactionID
	private string retryToken = string.Empty;
	
	/// <summary>
	/// サーバーと通信するためのコンストラクタ
	/// </summary>
	/// <param name="apiName">Api内クラス名。</param>
	/// <param name="argParams">Post引数。</param>
	/// <param name="accessSuccess">成功時に呼ばれるコールバック。</param>
	/// <param name="giveupCallback">通信を諦めた時に呼ばれるコールバック。</param>
	/// <param name="statusError">ステータスエラー時に呼ばれるコールバック。</param>
	/// <param name="isShowNotice">通信後にnoticeを表示するかどうか</param>
	/// <param name="checkVersion">通信中にバージョンを更新するかどうか</param>
	public ServerAccess(string apiName, IDictionary<object, object> argParams, System.Action<ServerAccess, AppData> accessSuccess, System.Action<Access> giveupCallback, System.Action<ServerAccess, AppData> statusError, bool isShowNotice = true, bool checkVersion = true) {
		this.fileName = apiName;
		this.requestParams = argParams;
		this.accessSuccess = accessSuccess;
		this.isShowNotice = isShowNotice;
		this.checkVersion = checkVersion;
		this.statusError = statusError;
		this.giveupCallback = giveupCallback;
		// The token is created once here, so every request body this instance builds carries the
		// same retry_token value.
		retryToken = GetRetryToken("ret_token");	// データアクセスレベルではハードコードする
		serverPath = GetServerPath(this, 0);
	}
	
	/// <summary>
	/// 通信結果のデータ（root階層）
	/// </summary>
	/// <value>The result data.</value>
	public AppData resultData{ get; private set; }
	/// <summary>
	/// 通信結果のcommonパートのデータ
	/// </summary>
	/// <value>The common.</value>
	public AppData commonResultData { get{ return (resultData == null)? null : (resultData.ContainsKey("common")? resultData["common"] : null); } }
	/// <summary>
	/// 通信後に届いたnoticeデータを表示する
	/// </summary>
	/// <value><c>true</c> if is show notice; otherwise, <c>false</c>.</value>
	public bool isShowNotice { get; set; }
	/// <summary>
	/// 通信中にResourceVersionを更新する
	/// </summary>
	/// <value><c>true</c> if check version; otherwise, <c>false</c>.</value>
	public bool checkVersion { get; set; }
	/// <summary>
	/// 送信するデバイス区分
	/// </summary>
	/// <value>The name of the string device.</value>
	protected string deviceKbn { get{ return "android";} }

	/// <summary>
	/// Defaults to true, so CheckErrorMaintenance shows its dialog; when false it only stores
	/// reboot data, calls statusError and cancels.
	/// </summary>
	protected bool isMaintenance = true;
	public bool IsMaintenance {
		get { return isMaintenance; }
		set { isMaintenance = value; }
	}
	
	/// <summary>
	/// Set to the chosen maintenance item's message when a maintenance status arrives while
	/// isMaintenance is true; empty if no item supplied one.
	/// </summary>
	public string maintenanceMessage = string.Empty;

	/// <summary>
	/// サーバーアクセス共通の初期設定
	/// </summary>
	protected override void BaseSetting() {
		base.BaseSetting();
		// Runs after base.BaseSetting so the API retry count, timeout and retry/cancel dialog
		// replace whatever the base set.
		retryCount = RETRY_COUNT_API;
		timeOut = TIME_OUT_API;
		errorCallback = ErrorModalTypeRetryCancel;
	}
	
	protected override WWW GetWWW(string url) {
		// A fresh empty result with isResponse false is installed before each send, so when no
		// reply gets parsed OnError falls back to the base handling instead of reading an earlier
		// reply.
		serverResult = new ServerResult();
		Dictionary<string, string> headers = CreateHeaderInfo();
		IDictionary<object, object> rootParam = MakeRequestParamsData();
		string sendData;				// 送信JSON
		byte[] bodyRaw;					// 送信用ByteData
		try {
			sendData = MiniJSON.Json.Serialize(rootParam);
			AppDebug.Log("requestParam:\n" + sendData, "Async");
			// Body作成
			bodyRaw = UtilSecurity.EncryptionBytes(Encoding.UTF8.GetBytes(sendData));
		}catch(System.Exception) {
			// Any serialization or encryption failure is reported as FE21101; the caught exception
			// is not passed on.
			throw new AppException(DEFINE_APP.ERROR.FE21101);
		}
		
		// The body is the encrypted UTF-8 bytes of the JSON, posted with the headers built above.
		return new WWW(url, bodyRaw, headers);
	}
	
	/// <summary>
	/// ヘッダー情報設定
	/// </summary>
	/// <returns></returns>
	protected Dictionary<string, string> CreateHeaderInfo() {
		// 通常URL送信方法
		var newForm = new WWWForm();
		// Starts from the default headers that WWWForm supplies and adds the app's own to them.
		Dictionary<string,string> headers = newForm.headers;
		// 認証情報
		string authKey = AUTH_KEY;
		// The auth header is sent only when a key is configured.
		if(string.IsNullOrEmpty(authKey) == false) {
			headers.Add("X-AuthKey", authKey);
		}
		// アプリバージョン情報
		headers.Add("X-AppVersion", ApplicationSetting.Version);
		// プラットフォーム情報
		headers.Add("platform-version", SystemInfo.operatingSystem);
		
		return headers;
	}
	
	/// <summary>
	/// 送信するパラメータを作成する
	/// </summary>
	/// <returns>The request parameters.</returns>
	protected IDictionary<object, object> MakeRequestParamsData() {
		// Builds {common: {...}, action: {...}}; each optional common key is added only when its
		// value is non-empty, so absent keys mean unset.
		IDictionary<object, object> rootParam = new Dictionary<object, object>();
		
		// commonパラメーター作成
		IDictionary<object, object> commonParam =  new Dictionary<object, object>() {
			{ "mst_diff_last_update_mst_revision", "mst_diff_last_update_mst_revision"},
			{ "device_kbn", deviceKbn },
		};
		// ユーザーIdが更新されていればここで記録する
		string userId = LoginManager.instance.userId;
		if(string.IsNullOrEmpty(userId) == false) {
			commonParam.Add("user_id", userId);
		}
		string advertismentId = AdvertisementManager.GetIDFAValue();
		if(string.IsNullOrEmpty(advertismentId) == false) {
			commonParam.Add("advertisement_id", advertismentId);
		}
		string platformUserId = AdvertisementManager.GetPlatformUserId();
		if(string.IsNullOrEmpty(platformUserId) == false) {
			commonParam.Add("platform_user_id", platformUserId);
		}
		// Carries the per-instance token created in the constructor.
		if(string.IsNullOrEmpty(retryToken) == false) {
			commonParam.Add("retry_token", retryToken);
		}
		// チートチェック
		List<AppDefine.CHEAT_TYPE> cheatData = Cache.sysinfo.GetCheatInfo();
		// Detected cheat types go out as their integer enum values, e.g. two detections become a
		// two-element int list; with none the key is left out.
		if(cheatData.Count > 0) {
			List<int> chtList = new List<int>();
			foreach(AppDefine.CHEAT_TYPE type in cheatData) {
				chtList.Add((int)type);
			}
			commonParam.Add("cheat_detection", chtList);
		}
		// Jailbreak
		if(CheatCheckManager.isJailBroken) {
			commonParam.Add("jail_break", true);
		}
		
		// アクションパラメーター作成
		IDictionary<object, object> actionParam = new Dictionary<object, object>();
		// The caller's dictionary is copied, so adding cmd below never changes it; a null
		// dictionary gives an action part holding only cmd.
		if(requestParams != null) {
			foreach(var item in requestParams) {
				actionParam.Add(item.Key, item.Value);
			}
		}
		
		// actionに送信先を指定する
		actionParam.Add("cmd", fileName);
		
		// rootパラメーターにcommonとactionを結合させる
		rootParam.Add("common", commonParam);
		rootParam.Add("action", actionParam);

		return rootParam;
	}

	/// <summary>
	/// リトライ用変数送信
	/// </summary>
	/// <param name="keyCode"></param>
	/// <returns></returns>
	public string GetRetryToken(string keyCode) {
		AppDebug.Log("GetOriginalToken", "Develop");
		// Uses local time with a 12-hour hour field, e.g. 3:14:07.250 pm gives
		// "ret_token:03:14:07.250".
		var timeNow = System.DateTime.Now;
		string originalTokenStr = timeNow.ToString("hh:mm:ss.fff");
		return keyCode + ":" + originalTokenStr;
	}

	/// <summary>
	/// サーバーから受け取ったAppData
	/// </summary>

	public ServerResult serverResult{ get; private set; }
	/// <summary>
	/// サーバーから受け取ったAppDataのデータチェック
	/// </summary>
	/// <returns></returns>
	protected override bool CheckData(){
		return base.CheckData();
	}

	/// <summary>
	/// Null bytes report false. Otherwise the reply is decrypted and decoded, then parsed on a
	/// worker thread while the coroutine waits each frame; a decryption or decoding failure is only
	/// logged, leaving data empty so nothing is parsed, yet the callback still receives true.
	/// </summary>
	protected IEnumerator ConvertReciveData(byte[] bytes, System.Action<bool> callback) {
		bool isSuccessDesirialize = false;
		if(bytes != null) {
			// SecurityAccess設定
			byte[] decryption = null;
			string data = string.Empty;
			try {
				decryption = UtilSecurity.DecryptionBytes(bytes);
				data = Encoding.UTF8.GetString(decryption);
			} catch(System.Exception e) {
				string message = e.Message + "\nbytes Length " + bytes.Length + "\ndecryption Length " + (decryption == null? 0 : decryption.Length);
				AppDebug.LogError(message, "Async");
			}
			// サーバーデータ解析
			AppMgrs.thread.RequestWork(delegate() {
				if(string.IsNullOrEmpty(data) == false) {
					resultData = MiniJsonData.Deserialize(data);
				}
			}, delegate(ThreadMonoManager.Job job){
				isSuccessDesirialize = true;
			} ,true);
			yield return new WaitUntil(delegate() {
				return isSuccessDesirialize;
			});
			// If resultData is null or lacks common.status, ServerResult keeps isResponse false,
			// which OnError uses to choose the base handling.
			serverResult = new ServerResult(resultData);
			LogDump(resultData);
			callback(true);
		} else {
			callback(false);
		}
	}

	/// <summary>
	/// サーバーから受け取ったデータの解析
	/// </summary>
	public override IEnumerator Deployment () {
		bool isSuccessConvert = false;
		// 正常ルートに来た場合はデータを解析してresultDataに代入する
		// データ解析は重いのでスレッド化させているので
		yield return AppManager.Instance.StartCoroutine(ConvertReciveData(result, (bool flg)=>{
			isSuccessConvert = flg;
		}));
		
		if(isSuccessConvert) {
			// ステータス200系なら正常
			if(serverResult.isOk) {
				status = Status.Success;
			} else {
				// それ以外だとエラーリザルト
				status = Status.ErrorResult;
			}
		} else {
			// 解析もえらーならエラーにする
			status = Status.ErrorResult;
		}
		yield return null;
	}
	
	/// <summary>
	/// 成功正常
	/// </summary>
	protected override void OnSuccess() {
		// Caches are updated from common before notices and the success callback run, so the
		// callback sees the new user data, versions and clock.
		UpdateData();
		if(isShowNotice) {
			Action callback =  ()=>{
				CheckVersionMaster();
			};
			// The success step is handed to ShowNotice as its callback.
			ShowNotice(callback);
		} else {
			CheckVersionMaster();
		}
	}
	
	/// <summary>
	/// サーバーレベルマスターのチェック
	/// </summary>
	private void CheckVersionMaster() {
		// Goes straight to the success callback; no master data download takes place on this path.
		SendSuccessAction();
	}
	/// <summary>
	/// サーバーレベルマスターのチェック
	/// </summary>
	private void CheckMasterVersion() {
		ResourceDownLoad keeper = new ResourceDownLoad((AccessKeeper _keeper)=> {
			SendSuccessAction();
		}, giveupCallback);
		IList<string> tableNames = MasterDataPack.GetTableNames();
		foreach(var tableName in tableNames) {
			keeper.AddDbJson(tableName);
		}
		AccessMonoManager.Instance.AccessKeeperSet(keeper, this.loaderType, LOADER_TYPE.DownloadProgress);
	}
	/// <summary>
	/// サーバーアクセス成功時のアクションを送信する
	/// </summary>
	private void SendSuccessAction() {
		try {
			// An exception from the caller's success callback is caught: with a giveupCallback the
			// FE21111 dialog opens and closing it calls giveupCallback; without one it is rethrown
			// wrapped in FE21111.
			accessSuccess(this, resultData);
		} catch(System.Exception e) {
			Debug.LogError("[FE21111]\n" + e.Message + " \n " + e.StackTrace);
			if(giveupCallback != null) {
				AppError error = DEFINE_APP.ERROR.FE21111;
				ModalMonoManager.OpenSystemMessageModal(error.title, error.message, BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 2, delegate () {
					giveupCallback(this);
				}), TextAnchor.MiddleCenter);
			} else {
				throw new AppException(DEFINE_APP.ERROR.FE21111, e);
			}
		}
	}

	/// <summary>
	/// エラー処理
	/// </summary>
	protected override void OnError() {
		// resultにレスポンスがなかったら(CANCELボタンを固定しているので) リトライダイアログを設置
		if(serverResult.isResponse == false) {
			// No parsed reply with a status (no bytes, undecodable data, or no common.status) goes
			// to the base error handling.
			base.OnError();
			return;
		}
		// バージョンエラー(Forceアップデート)
		if(CheckErrorVertion()) {
			return;
		}
		// メンテナンスエラー
		if(CheckErrorMaintenance()) {
			return;
		}

		// Only SERVER_STATUS.ERROR avoids a forced reboot; every other status sets it.
		serverResult.isForceReboot = CheckErrorReboot(serverResult.status);

		// Runs as ShowNotice's callback, once any notices in the reply have been handed over.
		Action callback = delegate() {
			errorMessage = GetErrorMessage();
			// isErrorThrough lets a forced-reboot status skip this cancel dialog and reach
			// statusError or the default handling.
			if(serverResult.isForceReboot && !isErrorThrough) {
				// リロードはリトライはない規約に変更になったので、リトライはさせない
				serverResult.isRetry = false;
				ErrorModalTypeCancel(this);
				return;
			}
			// ステータスエラーコールバックが設定されていたら専用関数をコールバック
			if(statusError != null) {
				statusError(this, resultData);
				return;
			}
			DoneStatusErrorDefault();
		};
		ShowNotice(callback);
	}
	/// <summary>
	/// Serverアクセスのステータスエラーの処理
	/// </summary>
	public void DoneStatusErrorDefault() {
		// Public so a statusError callback can fall back to this default; isRetry comes from
		// retry_type and is true when the server omits it.
		if(serverResult.isRetry) {
			if(isAutoRetry) {
				// Automatic retry waits one second in a coroutine on AccessMonoManager instead of
				// asking the user.
				AccessMonoManager.Instance.StartCoroutine(WaitAutoRetry(1f));
			} else {
				ErrorModalTypeRetryCancel(this);
			}	
		} else {
			// Not retryable: the cancel dialog is shown, and when error_type was 1 its callback
			// reboots the app.
			ErrorModalTypeCancel(this, () => {
				if(serverResult.isReboot) {
					GiveupReboot(this);
				}
			});
		}
	}
	
	/// <summary>
	/// Apiエラー時にバージョンのチェック
	/// </summary>
	/// <returns>The error vertion.</returns>
	private bool CheckErrorVertion() {
		// Matches a FORCE_UPDATE status sent by the server or one set by ServerResult after
		// comparing force_update with the app version.
		if(serverResult.IsStatus(SERVER_STATUS.FORCE_UPDATE)) {
			string message = "アプリが更新されました\nストアからアップデートしてください";
			AppData dialogData = TreeData.Map;
			dialogData["title"] = (AppData)(TreeData)"アプリ更新";
			dialogData["message"] = (AppData)(TreeData)message;
			dialogData["button_type"] = (AppData)(TreeData)2;	// DEFINE.BTN_TYPE OK
			dialogData["auto_hidden"] = (AppData)(TreeData)false;
			
			// The dialog's button only opens the store page; it neither retries nor cancels the
			// access, and returning true ends OnError.
			ModalMonoManager.OpenMessageModal(dialogData, new BtnOption("更新", 1, delegate() {
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
			}), null);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Apiエラー時にメンテナンスのチェック
	/// </summary>
	/// <returns>The error vertion.</returns>
	private bool CheckErrorMaintenance() {
		if(serverResult.IsStatus(SERVER_STATUS.MAINTENANCE)) {
			bool reboot = true;
			string message = string.Empty;
			string title = "メンテナンスのお知らせ";
			// With no maintenance list, message stays empty and reboot stays true.
			if(serverResult.maintenance != null) {
				// 対象のモジュールがあるか  無かったら再起動なし
				string[] fileNameStatic = fileName.Split('/');
				// The module is the part of fileName before the first '/', e.g. "stoneShop/list"
				// gives "stoneShop"; a name without '/' is used whole.
				string moduleName = fileNameStatic[0];
				
				// The first common (empty module) or matching item supplies message and title; a
				// match clears reboot, but any common item sets it again and stops the scan. For
				// "stoneShop/list" with items [stoneShop: A, common: B], item 1 gives A and reboot
				// false, item 2 keeps A but sets reboot true and breaks.
				foreach(AppData item in serverResult.maintenance.getArray) {
					string module = string.Empty;
					item.GetData("module", (AppData val)=>{
						module = (string)val;
					});
					// Once a message is found later candidates are skipped; a candidate with an
					// empty message lets a later one fill it.
					if(string.IsNullOrEmpty(message)) {
						if(string.IsNullOrEmpty(module) || module == moduleName) {
							item.GetData("message", (AppData val)=>{
								message = (string)val;
							});
							item.GetData("title", (AppData val)=>{
								string settingTitle = (string)val;
								if(!string.IsNullOrEmpty(settingTitle)) {
									title = settingTitle;
								}
							});
							if(module == moduleName) {
								reboot = false;
							}
						}
					}
					if(string.IsNullOrEmpty(module)) {
						// 共通モジュールは必ずメンテナンス再起動
						reboot = true;
						break;
					}
				}
			}
			if(isMaintenance) {
				maintenanceMessage = message;
				
				// ガチャ時のメンテナンス
				if(fileName == "stoneShop/list" && reboot == false) {
					if(statusError != null) {
						statusError(this, resultData);
					}
					AccessCancel(false);
					
				} else {
					// The close button does the work: when only this module is down giveupCallback
					// is replaced with a return to HOME_TOP before the cancel, then the app either
					// reboots into MAINTENANCE_TOP or statusError runs.
					ModalMonoManager.OpenSystemMessageModal(title, message, BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1, delegate () {
						if(reboot == false) {
							giveupCallback = delegate(Access access) {
								// エラー時は必ずホームに戻す
								PageManager.ForceOpen("HOME_TOP", true);
							};
						}
						// 通信をキャンセル
						AccessCancel(false);
						
					if(reboot) {
						// 画面再起動 その後はOnErrorから
						AppManager.Reboot("MAINTENANCE_TOP", new MaintenancePanelController.Data(title, message));
					} else {
							if(statusError != null) {
								statusError(this, resultData);
							}
					}
					}), TextAnchor.MiddleCenter);
				}
			} else {
				// With isMaintenance false no dialog appears; the maintenance screen data is only
				// stored through SetRebootData, then statusError runs and the access is cancelled.
				AppManager.SetRebootData("MAINTENANCE_TOP", new MaintenancePanelController.Data(title, message));
				if(statusError != null) {
					statusError(this, resultData);
				}
				AccessCancel(false);
			}
			// Returns true for any maintenance status, so OnError stops whichever branch ran.
			return true;
		}
		return false;
	}
	

	/// <summary>
	/// Only SERVER_STATUS.ERROR returns false; the listed cases and every other status, including
	/// unknown ones, return true.
	/// </summary>
	private bool CheckErrorReboot(int status) {
		switch(status) {
			case (int)SERVER_STATUS.ERROR:
				return false;
			case (int)SERVER_STATUS.NON_USER:
				return true;
			case (int)SERVER_STATUS.PARAMETER_ERROR:
				return true;
			case (int)SERVER_STATUS.API_SERVER_ERROR:
				return true;
			default:
				return true;
		}
	}
	
	/// <summary>
	/// 通信をキャンセルする
	/// </summary>
	protected override void OnCancel() {
		AppDebug.Log("OnCancel", "Develop");
		// A forced reboot flagged in OnError takes priority over any giveupCallback.
		if(serverResult.isForceReboot) {
			GiveupReboot(this);
			return;
		}
		if(giveupCallback != null) {
			giveupCallback(this);
		} else {
			// Used when no giveupCallback was given.
			GiveupNothing(this);
		}
	}
	
	/// <summary>
	/// サーバーデータから届いたnoticeを表示する
	/// </summary>
	/// <param name="callback">Callback.</param>
	/// <param name="tagList">Tag list.</param>
	/// <param name="tagIsShowList">If set to <c>true</c> tag is show list.</param>
	public void ShowNotice(Action callback, List<string> tagList = null, bool tagIsShowList = false ){
		// common.notice
		AppData commonData = commonResultData;
		// Looks only at common.notice; with no reply, no common part or no notice key the callback
		// runs at once.
		if(commonResultData != null) {
			if(commonData.ContainsKey("notice")) {
				AppData noticeData = commonData["notice"];
				ShowNotice(noticeData, callback, tagList, tagIsShowList);
				return;
			}
		}
		if(callback != null) {
			callback();
		}
	}
	/// <summary>
	/// noticeを表示する
	/// </summary>
	/// <param name="notice">Notice data.</param>
	/// <param name="callback">Callback.</param>
	/// <param name="tagList">Tag list.</param>
	/// <param name="tagIsShowList">If set to <c>true</c> tag is show list.</param>
	public static void ShowNotice(AppData notice, Action callback, List<string> tagList = null, bool tagIsShowList = false) {
		// A null tagList becomes an empty list before reaching ModalHandler.
		if(tagList == null) {
			tagList = new List<string>();
		}
		// Only an array notice is shown, queued in a ModalHandler that is given the callback; null
		// or any other value runs the callback directly.
		if(notice != null && notice.isArray) {
			// 前指定のタグを格納
			if(tagList == null) {
				tagList = new List<string>();
			}
			ModalHandler handler = new ModalHandler(callback);
			handler.AddServerNotice(notice, tagList, tagIsShowList);
			handler.NextModal();
		} else if(callback != null) {
			callback();
		}
	}
	
	/// <summary>
	/// データのアップデート
	/// </summary>
	protected virtual void UpdateData() {
		// common
		AppData common = serverResult.common;
		// With no common part nothing is updated, the app clock included.
		if(common == null) {
			return;
		}

		// userData
		if(common.ContainsKey("user_data")) {
			Cache.user.UpdateUserData(common["user_data"]);
		}

		TutorialManager.SetTutorialStep(common);

		// バージョンチェック
		if(checkVersion) {
			// Versions are read only when checkVersion is set; each one found updates
			// ResourceDataPack and its stored KVS copy together, keeping them equal.
			int tmpVersion = 0;
			if(common.ContainsKey("resource_version")) {
				tmpVersion = (int)common["resource_version"];
				ResourceDataPack.instance.SetMasterResourceVersion("c_resource.json", tmpVersion);
				AppDebug.Log("update.resource_version:" + ResourceDataPack.instance.resourceVersion, "Develop");
				// KVSを更新する
				AppKvsManager.user.maintenanceResourceVersion = tmpVersion;
			}
			if(common.ContainsKey("master_version")) {
				tmpVersion = (int)common["master_version"];
				ResourceDataPack.instance.SetMasterResourceVersion("c_master.json", tmpVersion);
				AppDebug.Log("update.master_version:" + ResourceDataPack.instance.masterVersion, "Develop");
				// KVSを更新する
				AppKvsManager.user.maintenanceMasterVersion = tmpVersion;
			}
			// File sizes are recorded even when no version key came with them.
			if(common.ContainsKey("resource_file_size")) {
				ResourceDataPack.instance.SetMasterResourceSize("c_resource.json", (int)common["resource_file_size"]);
			}
			if(common.ContainsKey("master_file_size")) {
				ResourceDataPack.instance.SetMasterResourceSize("c_master.json", (int)common["master_file_size"]);
			}
		}

		// Each time this method gets past the common check the app clock is reset, from
		// server_time when present and otherwise from the device's local time.
		if(common.ContainsKey("server_time")) {
			// サーバーのされた時間に更新する
			AppDateTime.ResetAppDateTime((System.DateTime)common["server_time"]);
		} else {
			// 更新されない場合、サーバー時間が止まる問題を直す
			AppDateTime.ResetAppDateTime(System.DateTime.Now);
		}
	}
	
	// サーバーエラー連動のメッセージ
	public string GetErrorMessage() {
		// An empty server message gives the generic text whatever the status or code.
		if(string.IsNullOrEmpty(serverResult.message)) {
			return "通信エラーが発生しました。";
		}
		// メッセージが設定されている場合は差し替える場合があります。
		switch(serverResult.status) {
			// With a server message present, NON_USER gets a fixed account message in place of it.
			case (int)SERVER_STATUS.NON_USER:
				return "このアカウントは現在ご利用になれません";
			default:
				break;
		}
		// エラーコードによって表示されるメッセージを変更させる
		string message = AppTextData.GetText("Error", serverResult.errorCode);
		if(string.IsNullOrEmpty(message)) {
			message = AppTextData.GetText("Error", 0, serverResult.message, serverResult.errorCode);
			if(string.IsNullOrEmpty(message)) {
				return string.Format(APP_SERVER_ERROR_BASE, serverResult.message, serverResult.errorCode);
			}
		}
		return message;
	}
	
	private static void LogDump(AppData appData, string tag = null) {
		// データ量を圧迫するので必ず判断する
		if(appData != null && AppDebug.IsLog("AppData", AppDebug.LogLevel.Log)) {
			// Dumps common, common.user_data and action separately, and the whole tree only when a
			// tag is given.
			if(appData.ContainsKey("common")) {
				AppDataDump.DumpData(appData["common"], "common", "Develop");
				if(appData["common"].ContainsKey("user_data")) {
					AppDataDump.DumpData(appData["common"]["user_data"], "user_data", "Develop");
				}
			}
			if(appData.ContainsKey("action")) {
				AppDataDump.DumpData(appData["action"], "action", "Develop");
			}
			if(string.IsNullOrEmpty(tag) == false) {
				AppDataDump.DumpData(appData, tag, "Develop");
			}
		}
	}
	
	
	/// <summary>
	/// オブジェクト破棄
	/// </summary>
	public override void OnDestroy(){
		// After base cleanup the last reply is dropped, so serverResult and resultData read as
		// null afterwards.
		base.OnDestroy();
		serverResult = null;
		resultData = null;
	}
	
	/// <summary>
	/// Server result.
	/// </summary>
	public class ServerResult {
		public AppData data { get; private set; }
		public AppData common { get; private set; }
		public AppData maintenance { get; private set; }
		public bool isOk { get; private set; }
		public bool isResponse { get; private set; }
		/// <summary>
		/// isRetry, isReboot and isForceReboot stay settable so OnError can adjust them after
		/// parsing.
		/// </summary>
		public bool isRetry { get; set; }
		public bool isReboot { get; set; }
		public bool isForceReboot { get; set; }
		public string message { get; private set; }
		public int status { get; private set; }
		public int errorCode { get; private set; }
		
		/// <summary>
		/// Empty result with isResponse false and status INIT, used before a reply has been parsed.
		/// </summary>
		public ServerResult() {
			Init();
		}
		
		/// <summary>
		/// Each missing level (null data, no common, no common.status) is logged and parsing stops,
		/// leaving isResponse false and status INIT.
		/// </summary>
		public ServerResult(AppData data) {
			Init();
			this.data = data;
			AppDataDump.DumpData(data, "ServerResult", "Develop");
			if(data == null) {
				AppDebug.LogError("api result is null", "Async");
				return;
			}
			if(!data.ContainsKey("common")) {
				AppDebug.LogError("api result don't have common parameter!", "Async");
				return;
			}
			common = data["common"];
			if(!common.ContainsKey("status")) {
				AppDebug.LogError("api result don't have common.status parameter!", "Async");
				return;
			}
			isResponse = true;
			status = (int)data["common"]["status"];
			if(common.ContainsKey("error_type")) {
				// error_type 1 means reboot after the error; any other value, or none, leaves it
				// false.
				isReboot = (int)common["error_type"] == 1;
			}
			if(common.ContainsKey("retry_type")) {
				// retry_type 1 allows retry and any other value forbids it; without the key the
				// default true from Init stays.
				isRetry = (int)common["retry_type"] == 1;
			}
			if(common.ContainsKey("message")) {
				message = (string)common["message"];
			}
			errorCode = 0;
			if(common.ContainsKey("code")) {
				int useCode = 0;
				// code is read as a string; a value that does not parse as an int leaves errorCode
				// at 0.
				if(int.TryParse((string)common["code"], out useCode)) {
					errorCode = useCode;
				}
			}
			// Applicationのバージョンがチェック対象
			if(common.ContainsKey("force_update")) {
				// 文字列を10進数計算にして判定、アプリ強制バージョンが現在のバージョンより大きければ強制バージョンに修正する
				string version = (string)common["force_update"];
				string[] commas = version.Split('.');
				// Versions pack as major*1000000 + minor*1000 + patch, e.g. "1.2.3" gives 1002003;
				// a value above VersionValue overrides status with FORCE_UPDATE. Fewer than three
				// parts are ignored, and a non-numeric part makes int.Parse throw.
				if(commas.Length >= 3) {
					int first = int.Parse(commas[0]);
					int second = int.Parse(commas[1]);
					int third = int.Parse(commas[2]);
					int useNumber = first * 1000 * 1000 + second * 1000 + third;
					if(useNumber > ApplicationSetting.VersionValue) {
						status = (int)SERVER_STATUS.FORCE_UPDATE;
					}
				}
			}
			if(common.ContainsKey("maintenance")) {
				maintenance = common["maintenance"];
			}
			// Computed last so a force_update override also prevents success.
			isOk = status.Equals(200);
		}
		
		private void Init() {
			isOk = false;
			isResponse = false;
			// Retry is allowed unless the reply says otherwise.
			isRetry = true;
			isReboot = false;
			message = string.Empty;
			isForceReboot = false;
			status = (int)SERVER_STATUS.INIT;
			errorCode = 0;
		}
		public bool IsStatus(SERVER_STATUS _status) {
			return status == (int)_status;
		}
	}
}
