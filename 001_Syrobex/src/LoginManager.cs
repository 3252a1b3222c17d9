/*
 * Logs the player in against the server and keeps the account identifiers in the keychain.
 * LoginStart stores the callbacks, then takes one of two paths. With no stored uuid or user id, it
 * registers: it fetches a nonce, signs it, creates the user, saves the returned ids and logs in.
 * Otherwise it logs in with the stored uuid. Server errors go through ApiStatusError, which
 * decides between success, ban, re-registration or failure. The static CheckLogin runs before this
 * and asks whether to keep or discard keychain data left from earlier play.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;

using UnityEngine;


public class LoginManager : ContentsBehaviour
{
	static LoginManager _instance = null;

	public static bool isLogined = false;

	//UUIDがあったかなかったかの判断に使う
	public static bool IsNewUser { get; private set; }

	private int errorCount = 0;
	private Access.LOADER_TYPE loaderType;

	/// <summary> ログイン成功したのでトップ画面開いてね</summary>
	System.Action loginSuccess;

	/// <summary> ログイン失敗したpopup表示してね</summary>
	System.Action<bool> loginError;
	
	/// <summary> インゲームで使うユーザのid</summary>
	private string __userId;

	/// <summary>
	/// LoginStart overwrites this, and its parameter defaults to false.
	/// </summary>
	private bool isErrorThrough = true;

	public static LoginManager instance
	{
		get 
		{
			// The instance is created on first access on a new GameObject; Reset destroys it, so
			// the next access builds a fresh one with empty state.
			if (_instance == null) 
			{
				GameObject obj = new GameObject("loginManager");
				_instance = obj.AddComponent<LoginManager>();
			}
			return _instance;
		}
	}

	public static void Reset()
	{
		isLogined = false;
		if (_instance != null) 
		{
			Destroy(_instance.gameObject);
			_instance = null;
		}
	}

	/// <summary>
	/// UserId を返す
	/// </summary>
	public string userId
	{
		get
		{
			// Caches the first non-empty keychain value for the life of this instance.
			if (string.IsNullOrEmpty(__userId))
			{
				//初回起動時にuuidについているユーザIDを保存しておく
				__userId = GetUserid();
			}
			return __userId;
		}
	}

	public string userCode
	{
		get
		{
			// Unlike userId, this reads the keychain on every access.
			return GetUserCode();
		}
	}

	public void ReleaseAction()
	{
		loginSuccess = null;
		loginError = null;
	}

	/// <summary>
	/// ログインする。
	/// </summary>
	public static void CheckLogin(System.Action calback)
	{
		// Once logged in, the callback runs at once and the keychain is not checked.
		if(isLogined) 
		{
			if(null != calback) 
			{
				calback();
			}
			return;
		}

		bool hadAccountData = KeyChainAccess.CheckOnlyKeyChain(APP_CONFIG.SECURITY.KEY_UUID);
		
		// With stored data, the callback is deferred until the player picks a button: the first
		// re-saves the three keys, the second deletes them.
		if(hadAccountData)
		{
			ModalMonoManager.OpenSystemMessageModal("継続確認","以前この端末でプレイしていたデータが存在します。\n復元しますか？", BTN_TYPE.BOTH
				, new BtnOption("復元する",(int)CRIWAREAudioManager.ADX2_CUE_ID.SE_UI_DECESION,()=>{ReSaveUserInfo();if(null != calback) {calback();}})
				, new BtnOption("最初から始める",(int)CRIWAREAudioManager.ADX2_CUE_ID.SE_UI_CANCEL,() => { DeleteUserInfo();if(null != calback) {calback();}}));
		}
		else
		{
			if(null != calback) 
			{
				calback();
			}
		}
	}

	public void LoginStart(Access.LOADER_TYPE loaderType, Action loginSuccess, Action<bool> loginError, bool isErrorThrough = false)
	{
		// The error counter and callbacks are per login attempt, so a new LoginStart restarts the
		// five-error allowance.
		errorCount = 0;
		this.loginSuccess = loginSuccess;
		this.loginError = loginError;
		this.isErrorThrough = isErrorThrough;
		this.loaderType = loaderType;
		string uuid = GetUuid();

		// A missing uuid or a missing user id is enough to register as a new user.
		if(string.IsNullOrEmpty(uuid) || string.IsNullOrEmpty(GetUserid()))
		{
			IsNewUser = true;
			CreateUser();
			return;
		}
		IsNewUser = false;
		ApiLoginServer(uuid);
	}
	
	private void CreateUser()
	{
		var api = new ApiAccess("registration/nonce/", new Dictionary<object, object>()
			, SuccessedNonce, ApiGiveupLogin, ApiStatusError);
		api.IsMaintenance = false;
		ContentsBehaviour<AccessMonoManager>.Instance.AccessSet(api, loaderType);
	}
	private void SuccessedNonce(ServerAccess _access, AppData appData)
	{
		// The nonce comes back under action, and UtilSecurity signs it; createUser receives both.
		string nonce = (string)appData["action"]["nonce"];

		string signature = UtilSecurity.GetNonceSecretValue(nonce);
		
		IDictionary<object,object> param = new Dictionary<object, object>()
		{
			{"nonce", nonce},
			{"signature", signature}
		};

		var api = new ApiAccess("registration/createUser/", param
			, SuccessedCreateUser, ApiGiveupLogin, ApiStatusError);
		api.IsMaintenance = false;
		ContentsBehaviour<AccessMonoManager>.Instance.AccessSet(api, loaderType);
	}
	private void SuccessedCreateUser(ServerAccess _access, AppData appData)
	{
		//UUIDをセーブ
		string uuid = (string)appData["action"]["uuid"];

		//ユーザーIDをセーブ
		string userId = (string)appData["action"]["user_id"];
		//ユーザーコードをセーブ
		string userCode = (string)appData["action"]["user_code"];
		// All three identifiers are saved before login, so a later LoginStart takes the
		// stored-uuid path.
		SaveValue(APP_CONFIG.SECURITY.KEY_UUID, uuid);
		SaveValue(APP_CONFIG.SECURITY.KEY_USERID, userId);
		SaveValue(APP_CONFIG.SECURITY.KEY_USERCODE, userCode);
		
		Cache.kvsLocal.signuped = 1;

		ApiLoginServer(uuid);
	}

	/// <summary>
	/// LoginStart always passes a stored uuid, and SuccessedCreateUser passes the uuid it just
	/// saved.
	/// </summary>
	private void ApiLoginServer(string uuid="-1")
	{
		IDictionary<object,object> param = new Dictionary<object, object>()
		{
			{"uuid", uuid},
		};

		var api = new LoginAccess("auth/login/", param
			, ApiSuccessLoginServer, ApiGiveupLogin, ApiStatusError);
		
		// With isErrorThrough, the access uses Access.ErrorCancel as its error callback.
		if(isErrorThrough)
		{
			api.errorCallback = Access.ErrorCancel;
		}
		api.isErrorThrough = isErrorThrough;
		ContentsBehaviour<AccessMonoManager>.Instance.AccessSet(api, loaderType);
	}

	public void ApiSuccessLoginServer(ServerAccess access, AppData appData)
	{
		AppDebug.Log("SuccessedLogin","Develop");
		// isLogined and maintenance data are set before loginSuccess runs, so the callback sees a
		// logged-in state.
		isLogined = true;
		Cache.maintenance.mtd.UpdateData(appData);
		SuccessCallback();
	}
	public void ApiStatusError(ServerAccess access, AppData appData)
	{
		errorCount++;

		// The sixth status error in one attempt cancels with true and reports to neither callback.
		// Errors one through five reach the checks below.
		if(errorCount > 5)
		{
			access.AccessCancel(true);	//retryのカウンタ側調整
			return;
		}
		
		// Uses the server's own status when a result body exists, otherwise the access status.
		var status = access.serverResult != null?access.serverResult.status:((int)access.status);

		Cache.maintenance.mtd.UpdateData(appData);
		
		// Error code 203 is treated as a successful login.
		if(access.serverResult != null && access.serverResult.errorCode == 203)
		{
			access.AccessCancel();		//retryのカウンタ側調整
			SuccessCallback();
			return;
		}

		// Status 230 reports failure with true, which loginError receives as isBan.
		if(status == 230)
		{
			access.AccessCancel();		//retryのカウンタ側調整
			ErrorCallback(true);
			return;
		}

		// On AUTH_UUID_INVALID, the access is cancelled with false and registration starts over.
		// errorCount is not reset, so these cycles count toward the limit.
		if((string)appData["common"]["message"] == "AUTH_UUID_INVALID")
		{
			access.AccessCancel(false);		//retryのカウンタ側調整
			CreateUser();
			return;
		}
		
		AppDebug.Log("ErrorCallback","Develop");
		access.AccessCancel();		//retryのカウンタ側調整
		ErrorCallback(false);
	}
	public void ApiGiveupLogin(Access access)
	{
		// Giving up on any login step reboots the app.
		AppManager.Reboot();
	}
	private void SuccessCallback()
	{
		if (loginSuccess != null)
		{
			loginSuccess();
		}
	}
	private void ErrorCallback(bool isBan = false)
	{
		AppDebug.Log("ErrorCallback", "Develop");
		if (loginError != null)
		{
			loginError(isBan);
		}
	}

	static public string GetUserCode()
	{
		return GetValue(APP_CONFIG.SECURITY.KEY_USERCODE);
	}

	static public string GetUserid()
	{
		return GetValue(APP_CONFIG.SECURITY.KEY_USERID);
	}

	static public string GetUuid()
	{
		return GetValue(APP_CONFIG.SECURITY.KEY_UUID);
	}
	


	//プラットフォーム別の値取得
	static private string GetValue(string key)
	{
		// Only the key is logged, never the value.
		string value = KeyChainAccess.BindGetKeyChainUser(key);		
		AppDebug.Log("GetValue:" + key,"Develop");

		return value;
	}
	
	/// <summary>
	/// 取得値を保存する
	/// </summary>
	private void SaveValue(string key, string saveText)
	{
		KeyChainAccess.BindSetKeyChainUser(key, saveText);//uuid保存		
		return;
	}
	
	/// <summary>
	/// 独自UUIDを生成し文字列として返す。(Concatenate([現在の時間を"yyyy-MM-dd hh:mm:ss.fff"フォーマットに変換した値] + ":" + 
	/// 新しく生成されたGUID + Reverse(新しく生成されたGUID))。
	/// </summary>
	private string GetNewUUID()
	{	
		// Hashes the time-plus-GUID text with the reversed GUID using SHA-512. Any exception
		// returns an empty string.
		AppDebug.Log("GetNewUUID", "Develop");
		DateTime now = new DateTime();
		now = DateTime.Now;
		string nowTime = now.ToString("yyyy-MM-dd hh:mm:ss.fff");
		
		Guid g = Guid.NewGuid();
		string guid = g.ToString();
		string unitId = nowTime + ":" + guid;
		
		char[] charArray = guid.ToCharArray();
		Array.Reverse(charArray);
		string reverseguid = new string(charArray);
		
		try 
		{
			//文字列をバイト配列に変換
			byte[] bs = System.Text.Encoding.UTF8.GetBytes(unitId + reverseguid);
			
			//ハッシュ値を求める
			SHA512 sha512 = SHA512.Create();
			byte[] bytes = sha512.ComputeHash(bs);
			
			//ハッシュ値を16進数値の文字列に変換
			StringBuilder result = new StringBuilder();
			// SHA-512 yields 64 bytes, and X2 turns each into two upper-case hex digits, giving
			// 128 characters.
			foreach (byte b in bytes) {
				result.Append(b.ToString("X2"));
			}
			return result.ToString();
		} 
		catch
		{
			return string.Empty;
		}
	}

	static public void ReSaveUserInfo()
	{
		KeyChainAccess.ReSaveKeyChain(APP_CONFIG.SECURITY.KEY_UUID);
		KeyChainAccess.ReSaveKeyChain(APP_CONFIG.SECURITY.KEY_USERCODE);
		KeyChainAccess.ReSaveKeyChain(APP_CONFIG.SECURITY.KEY_USERID);
	}

	static public void DeleteUserInfo()
	{
		// Clearing isLogined makes the next CheckLogin run the keychain check again.
		isLogined = false;
		KeyChainAccess.BindDeleteKeyChainUser(APP_CONFIG.SECURITY.KEY_UUID);
		KeyChainAccess.BindDeleteKeyChainUser(APP_CONFIG.SECURITY.KEY_USERCODE);
		KeyChainAccess.BindDeleteKeyChainUser(APP_CONFIG.SECURITY.KEY_USERID);
	}
	
	/// <summary>
	/// 作ったユーザー情報を保存
	/// </summary>
	public void SaveUserInfo(AppData appData)
	{
		//UUIDをセーブ
		var uuid = (string)appData["uuid"];
		
		//ユーザーIDをセーブ
		var userId = (string)appData["user_id"];
		
		//ユーザーコードをセーブ
		var userCode = (string)appData["user_code"];

		// Unlike SuccessedCreateUser, the identifiers here are read from the top level of appData,
		// not from under action.
		SaveValue(APP_CONFIG.SECURITY.KEY_UUID, uuid);
		SaveValue(APP_CONFIG.SECURITY.KEY_USERID, userId);
		SaveValue(APP_CONFIG.SECURITY.KEY_USERCODE, userCode);
	}
}
