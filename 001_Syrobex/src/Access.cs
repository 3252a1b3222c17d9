/*
 * Provides the abstract base for one network fetch that Unity coroutines drive. Sending sets up an
 * attempt and returns false when no request is needed, either because CheckData() says so or
 * because a local or preloaded copy was found; otherwise it creates a WWW request. Requesting then
 * polls that request until it finishes or times out. It decodes the bytes (AES decryption, on a
 * worker thread), optionally writes the raw download to local storage, and runs Deployment.
 * AccessEnd disposes the request and, once per attempt, dispatches to OnSuccess, OnError or the
 * cancel and giveup path.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;
using Syrobex;

public abstract class Access
{
	/// <summary>
	/// isLogined treats any non-empty value as logged in.
	/// </summary>
	public static string AUTH_KEY = string.Empty;

	public Access()
	{
		BaseSetting();
	}

	public Access( System.Action<Access> giveupCallback )
	{
		BaseSetting();
		// Assigned after BaseSetting because BaseSetting clears giveupCallback to null.
		this.giveupCallback = giveupCallback;
	}

	/// <summary>
	/// Uses entry 10001 of the "Common" text table when that table is loaded and the entry is
	/// non-empty; otherwise it falls back to the built-in literal.
	/// </summary>
	public string networkErrorTitle
	{
		get
		{
			if(Syrobex.TextData.IsLoaded("Common"))
			{
				var text = AppTextData.GetText("Common", 10001);
				if(!string.IsNullOrEmpty(text))
					return text;
			}
			return "通信エラー";
		}
	}

	/// <summary>
	/// Same lookup with entry 10002; SetError copies it into errorMessage for every error except a
	/// timeout.
	/// </summary>
	protected string networkErrorMessage
	{
		get
		{
			if(Syrobex.TextData.IsLoaded("Common"))
			{
				var text = AppTextData.GetText("Common", 10002);
				if(!string.IsNullOrEmpty(text))
					return text;
			}
			return "通信エラーが発生しました。";
		}
	}

	private string _token = null;
	public string fileName { get; protected set; }
	public bool isAutoRetry;
	public string cancelBtnName = "諦める";
	public float timeOut { get; protected set; }
	protected string serverPath { get; set; }
	protected string localPath { get; set; }
	protected virtual string serverUrl { get { return Path.Combine(serverPath, fileName); } }
	protected string localUrl { get { return Path.Combine(localPath, fileName); } }
	/// <summary>
	/// When true, a successful download is written under localPath, and IsInLocal may serve that
	/// copy instead of the network.
	/// </summary>
	protected bool isCash { get; set; }
	protected int writeVersion { get; set; }
	/// <summary>
	/// Chooses whether local bytes are decoded on the worker thread; IsInLocal clears it on a
	/// preload-cache hit.
	/// </summary>
	public bool isThreadReadLocalBytes { get; set; }
	public bool isAddGCCount { get; set; }
	public bool isMemoryCash { get; set; }
	public Cache.CACHE_TYPE cacheType { get; set; }

	protected bool isDeleteCash { get; set; }
	public int retryCount { get; protected set; }
	/// <summary>
	/// Incremented by every Sending and reset only by BaseSetting; ErrorModalTypeRetry compares it
	/// with retryCount.
	/// </summary>
	public int tryCount { get; private set; }
	/// <summary>
	/// Fetched once and cached; if Util returns an empty string, the next read asks again.
	/// </summary>
	public string token { get { if( !string.IsNullOrEmpty(_token) ) return _token; _token = Util.GetTokenToken(); return _token; } }

	public System.Action<Access> errorCallback { get; set;	}
	public System.Action<Access> giveupCallback	{ get; set; }

	public Access.LOADER_TYPE loaderType { get; private set; }
	public DEFINE_FILE.CODE_TYPE codeType { get; protected set; }
	public WWW www { get; private set; }
	private byte[] _result = null;

	public bool isOnlyDownLoad { get; set; }

	/// <summary>
	/// Assigning null only clears the field, which OnDestroy uses; a non-null value is also
	/// registered in Cache under fileName when isMemoryCash is set.
	/// </summary>
	public byte[] result
	{
		get { return _result; }
		set
		{
			_result = value;
			if( value == null )
				return;

			if( isMemoryCash )
			{
				Cache.AddPreLoadResource( fileName, _result, cacheType );
			}
		}
	}

	/// <summary>
	/// Delivers the decoded bytes only through callback, possibly after this method returns, so
	/// callers wait on a flag set inside the callback. AES is the only codeType that transforms
	/// data; any other type passes the input through unchanged.
	/// </summary>
	private void GetBytes( byte[] bytes, Action<byte[]> callback, bool isUseThread = false )
	{
		// Download-only accesses without memory caching skip decoding: the callback gets null, so
		// result stays empty and the callers waiting for it go on.
		if( isOnlyDownLoad && !isMemoryCash )
		{
			callback.Invoke( null );
			return;
		}

		switch( codeType )
		{
		case DEFINE_FILE.CODE_TYPE.AES:
			{
				byte[] decryptBytes = null;
				var _fileName = Path.GetFileName( fileName );

				// In threaded mode, decryption runs as the work delegate and callback runs in the
				// completion delegate; otherwise callback runs before GetBytes returns.
				if( isUseThread )
				{
					AppMgrs.thread.RequestWork(
						() => {
							decryptBytes = UtilSecurity.DecryptionBytes( bytes, UtilSecurity.MakeDecryptorTransform( _fileName ) );
						},
						( ThreadMonoManager.Job job ) => {
							callback.Invoke( decryptBytes );
						},
						isUseThread );
				}
				else
				{
					callback.Invoke( UtilSecurity.DecryptionBytes( bytes, UtilSecurity.MakeDecryptorTransform( _fileName ) ) );
				}
			}
			return;
		}

		callback.Invoke( bytes );
	}

	/// <summary>
	/// Returns 0 before any request and after AccessEnd, because Dispose nulls www and isAccessEnd
	/// is set.
	/// </summary>
	public float progress
	{
		get
		{
			if(www != null && !isAccessEnd)
				return www.progress;
			return 0;
		}
	}

	public enum LOADER_TYPE
	{
		Normal,
		Download,
		DownloadProgress,
		DownloadClearProgress,
		DownloadMusic,
		Clear,
		None,
		BackGound,
		Movie,
		Transfar,
		Null,
	}

	public virtual string strDisplayStatus
	{
		get { return "{0}データをDL中";	}
	}

	public Status status { get; protected set; }

	public void Dispose()
	{
		if(www != null)
		{
			www.Dispose();
			www = null;
		}
	}

	public virtual void OnDestroy()
	{
		result = null;
	}

	/// <summary>
	/// Makes AccessEnd dispatch at most once per attempt; Sending resets it.
	/// </summary>
	private bool isAccessEnd;
	private float startTime;
	private float doingTime
	{
		get { return Time.realtimeSinceStartup - startTime; }
	}

	/// <summary>
	/// A timeOut of 0 disables the check. Example: timeOut 30 with a start at 100 s gives false at
	/// 130 s and true at 131 s.
	/// </summary>
	public bool isTimeOut
	{
		get { return timeOut != 0 && 0 < doingTime - timeOut; }
	}

	public string errorMessage { get; protected set; }

	/// <summary>
	/// msg goes only to the log; the user-facing errorMessage is the generic network text, or a
	/// separate timeout text.
	/// </summary>
	protected void SetError( Status error, string msg = "" )
	{
		status =error;

		errorMessage = networkErrorMessage;
		if( status == Status.ErrorTimeOut )
			errorMessage = "通信がタイムアウトしました。";
		
		string strLog =
			"["+ error + "]\t" + fileName + "\n" + msg;
		AppDebug.LogError( strLog, "Async" );
	}

	/// <summary>
	/// Runs from the base constructors, so an override executes before the subclass constructor
	/// body; overrides call base first and then replace timeOut or serverPath, which this method
	/// leaves unset.
	/// </summary>
	protected virtual void BaseSetting()
	{
		status = Status.Standby;
		tryCount = 0;
		retryCount = 0;

		timeOut = 0;
		localPath = string.Empty;

		isCash = false;
		isMemoryCash = false;
		isDeleteCash = false;
		giveupCallback = null;
		errorCallback = null;
		codeType = DEFINE_FILE.CODE_TYPE.NONE;
		isInLocal = false;
		isOnlyDownLoad = false;
		isReadFileBackground = true;
		isPostProcess = false;
		isThreadReadLocalBytes = true;
		isAddGCCount = true;
	}
	/// <summary>
	/// fileName serves as the URL tail, local file name, preload cache key and log label.
	/// </summary>
	protected void Init( string url )
	{
		fileName = url;
	}

	public void SetLoaderType( LOADER_TYPE loaderType )
	{
		this.loaderType = loaderType;
	}

	public void Ready()
	{
		status = Status.IsReady;
	}

	public void Success()
	{
		status = Status.Success;
	}

	/// <summary>
	/// Appends the fractional seconds since DateTime.MinValue, so successive calls produce
	/// different query strings.
	/// </summary>
	protected virtual string GetWWWUrl()
	{
		var span=DateTime.Now - DateTime.MinValue;
		return serverUrl + "?t=" + span.TotalSeconds;
	}
	protected virtual WWW GetWWW( string url )
	{
		return new WWW( url );
	}

	public void Retry()
	{
		Sending();
	}

	/// <summary>
	/// Clears retryCount after waiting t seconds, before retrying.
	/// </summary>
	public IEnumerator WaitAutoRetry( float t )
	{
		yield return new WaitForSeconds( t );
		retryCount = 0;
		Retry();
	}

	/// <summary>
	/// Returns true only when a new www was created and Requesting should be run; false means
	/// CheckData() handled the access or local data was used.
	/// </summary>
	public virtual bool Sending()
	{
		isAccessEnd = false;
		tryCount++;
		status = Status.Doing;
		if( CheckData() )
			return false;

		// IsInLocal can already fill _result from the preload cache, in which case ReadLocalFile
		// returns at its first check.
		if( IsInLocal() )
		{
			if( ReadLocalFile() )
				return false;
		}

		// Cleared so an HTTP code from the previous attempt does not remain.
		statusCode = 0;
		startTime = Time.realtimeSinceStartup;

		www = GetWWW( GetWWWUrl() );
		AppDebug.Log( "[AccessStart] " + fileName + " \n [URL]" + www.url, "Async" );
		return true;
	}

	public virtual IEnumerator Requesting()
	{
		if(www == null)
			yield break;

		while( !www.isDone )
		{
			// On timeout, the request ends through AccessEnd with ErrorTimeOut, and Deployment is
			// skipped.
			if(isTimeOut)
			{
				SetError(Status.ErrorTimeOut, doingTime.ToString());
				AccessEnd();
				yield break;
			}
			yield return null;
		}
		status = Status.SetResult;
		DebugLog( www );

		if( string.IsNullOrEmpty( www.error ) )
		{
			// The default accepts all bytes; an override that rejects them leads to ErrorResult
			// with result null.
			if( CheckData( www.bytes ) )
			{
				const bool isUseThread = true;
				byte[] wwwBytes = www.bytes;
				bool getBytesDone = false;
				GetBytes( wwwBytes, (_bytes) => {
					result = _bytes;
					getBytesDone = true;
				}, isUseThread );

				while( !getBytesDone )
					yield return null;


				// Stores the raw, undecoded download together with writeVersion, so later local
				// reads decode it again through GetBytes.
				if( isCash )
				{
					var isTreadDoing = true;
					FileManager.Instance.LocalFileWrite( localPath, fileName, writeVersion, wwwBytes,
						null, false, () => {
						isTreadDoing = false;
					} );
					while( isTreadDoing )
						yield return null;
				}
				// The default Deployment sets Success; overrides decide the status that AccessEnd
				// reads.
				yield return Deployment();
			}
			else
			{
				result = null;
				SetError( Status.ErrorResult, string.Empty );
			}
		}
		else
		{
			SetError( Status.ErrorWww, www.error );
			if( www.responseHeaders.ContainsKey( "STATUS" ) )
			{
				// For example, "HTTP/1.1 404 Not Found" yields the second token "404"; a single
				// token is used as it is. If parsing fails, statusCode stays 0.
				var array = www.responseHeaders["STATUS"].Split(' ');
				string statusCode;
				if( 1 < array.Length )
					statusCode = array[1];
				else
					statusCode = array[0];
				var statusCodeInt = 0;
				if( int.TryParse( statusCode, out statusCodeInt ) )
				{
					this.statusCode = statusCodeInt;
				}
			}
			else if( !string.IsNullOrEmpty( www.error ) )
			{
				// Parses the first three characters of the error text; for example, "500 Internal
				// Server Error" gives 500.
				var statusCode = www.error.Substring( 0, 3 );
				var statusCodeInt = 0;
				if( int.TryParse( statusCode, out statusCodeInt ) )
				{
					this.statusCode = statusCodeInt;
				}
			}
		}
		AccessEnd();
	}

	public virtual IEnumerator Deployment()
	{
		status = Status.Success;
		yield return null;
	}

	public virtual IEnumerator PostProcessing()
	{
		yield break;
	}
	public bool isReadFileBackgroundDoing = false;
	/// <summary>
	/// Works only with memory caching and returns early on a preload-cache hit. Otherwise it marks
	/// Success before decoding, and isReadFileBackgroundDoing stays true until the decode callback
	/// runs.
	/// </summary>
	public virtual void ReadFileBackground()
	{
		if( !isMemoryCash )
			return;

		if( CheckPreLoadData() )
			return;
		status = Status.Success;
		isReadFileBackgroundDoing = true;
		var _result = FileManager.LocalFileRead( localPath, fileName, false );
		if( _result != null )
		{
			GetBytes( _result, (_bytes) => {
				result = _bytes;
				isReadFileBackgroundDoing = false;
			}, isThreadReadLocalBytes );
		}
	}

	public bool isInLocal { get; private set; }

	public bool isReadFileBackground { get; set; }

	/// <summary>
	/// Checks run in this order: a sticky earlier true, caching off or deletion requested, version,
	/// preload cache (which also forces synchronous decoding later), then file presence. Each
	/// answer passes through SetIsInLocal, which marks Success when it is true.
	/// </summary>
	public bool IsInLocal()
	{
		if( isInLocal )
			return SetIsInLocal( true );

		if( !isCash )
			return SetIsInLocal( false );
		
		if( isDeleteCash )
			return SetIsInLocal( false );

		if( !CheckLocalVersion())
			return SetIsInLocal( false );
		
		if( CheckPreLoadData() )
		{
			isThreadReadLocalBytes = false;
			return SetIsInLocal( true );
		}

		if( AppMgrs.file.LocalFileIsIn( localPath, fileName ) )
			return SetIsInLocal( true );
		
		return SetIsInLocal( false );
	}

	/// <summary>
	/// Returns true when data was already present or decoding has started; result is set only when
	/// the callback runs. A missing or rejected file returns false, so Sending goes to the network.
	/// </summary>
	public virtual bool ReadLocalFile()
	{
		if( _result != null )
			return true;
		var readFile = FileManager.LocalFileRead( localPath, fileName, false );
		if(readFile == null)
			return SetIsInLocal( false );

		var readFileCheck = CheckData( readFile );
		if(!readFileCheck)
			return SetIsInLocal( false );

		isReadFileBackgroundDoing = true;
		GetBytes( readFile, 
			( _bytes ) => {
				isReadFileBackgroundDoing = false;
				result = _bytes;
				SetIsInLocal( true );
			},
			isThreadReadLocalBytes );

		return true;
	}

	/// <summary>
	/// Does not override a Cancel status, so a cancelled access stays cancelled even when data is
	/// found.
	/// </summary>
	private bool SetIsInLocal( bool isLocal )
	{
		isInLocal = isLocal;
		if( isInLocal && status != Status.Cancel )
			status = Status.Success;
		return isInLocal;
	}

	protected virtual bool CheckLocalVersion()
	{
		return true;
	}
	/// <summary>
	/// Writes _result directly rather than through the setter, so the bytes are not registered in
	/// Cache a second time.
	/// </summary>
	protected virtual bool CheckPreLoadData()
	{
		if(Cache.ContainsPreLoadResource( fileName ))
		{
			_result = Cache.GetPreLoadResource( fileName );
			return true;
		}
		return false;
	}

	protected virtual bool CheckData()
	{
		return false;
	}
	protected virtual bool CheckData( byte[] bytes, string text = null )
	{
		return true;
	}

	/// <summary>
	/// Dispose runs on every call, including repeated ones. An error with no errorCallback falls
	/// through to AccessCancel, which fires giveupCallback unless the status is already Cancel.
	/// </summary>
	public void AccessEnd()
	{
		Dispose();

		if(isAccessEnd)
			return;

		isAccessEnd = true;

		if( status == Status.Success)
		{
			OnSuccess();
		}
		else if(errorCallback != null && status != Status.Cancel)
		{
			OnError();
		}
		else
		{
			AccessCancel( );
		}
	}

	private void ResetMemory()
	{
		if(AppManager.Instance != null &&
			result == null)
		{
			AppManager.Instance.MemoryGCCollect( true );
		}
	}
	/// <summary>
	/// Returns early when the status is already Cancel. Passing false suppresses OnCancel, which
	/// ErrorModalTypeCancel uses to run its own callback.
	/// </summary>
	public void AccessCancel( bool isKickCallback = true )
	{
		if(status.Equals( Status.Cancel ))
			return;
		status = Status.Cancel;
		statusCode = 0;

		if( isKickCallback )
			OnCancel();
	}

	protected virtual void OnSuccess()
	{
	}
	protected virtual void OnCancel()
	{
		if( giveupCallback != null )
			giveupCallback.Invoke( this );
	}
	protected virtual void OnError()
	{
		if( errorCallback != null )
			errorCallback.Invoke( this );
	}
	/// <summary>
	/// Once tryCount exceeds retryCount, this switches to the retry-or-cancel modal. With the
	/// default retryCount of 0, the first failure (tryCount 1) already goes there.
	/// </summary>
	public static void ErrorModalTypeRetry(Access access)
	{
		if(access.tryCount > access.retryCount)
		{
			ErrorModalTypeRetryCancel(access);
			return;
		}
		ModalMonoManager.OpenSystemMessageModal(
			string.Empty, access.errorMessage,
			BTN_TYPE.CLOSE, null,
			new BtnOption("リトライ", 1, () => {

			access.Retry();
		}));
	}

	public static void ErrorModalTypeRetryCancel(Access access)
	{
		ModalMonoManager.OpenSystemMessageModal(
			access.networkErrorTitle, access.errorMessage,
			BTN_TYPE.BOTH,
			new BtnOption("リトライ", 1, () => {
			access.Retry();
		}), new BtnOption(access.cancelBtnName, 2, () => {
			access.AccessCancel();
		}));
	}

	/// <summary>
	/// With a giveupCallback argument, the access is cancelled without its own giveupCallback, and
	/// the argument runs instead.
	/// </summary>
	public static void ErrorModalTypeCancel(Access access, Action giveupCallback = null )
	{
		ModalMonoManager.OpenSystemMessageModal(
			"エラー", access.errorMessage,
			BTN_TYPE.CLOSE, null,
			new BtnOption("閉じる", 1, () => {
				if(giveupCallback != null)
				{
					access.AccessCancel( false );
					giveupCallback();
				}
				else
					access.AccessCancel();
			})
		);
	}

	public static void ErrorCancel(Access access)
	{
		access.AccessCancel();
	}

	public static void GiveupReboot(Access access)
	{
		AppManager.Reboot( string.Empty );
	}

	public static void GiveupNothing(Access access)
	{
	}

	/// <summary>
	/// Logs only for a finished request, and only when the "Async" category is enabled at Log
	/// level.
	/// </summary>
	protected void DebugLog( WWW www )
	{
		if( www == null || !www.isDone )
			return;
		if( !AppDebug.IsLog( "Async", AppDebug.LogLevel.Log ) )
			return;
		string log = "[AcccessEnd] ";
		if( www == null )
		{
			log += "\nnull";
		}
		else
		{
			string responseHeaders = string.Empty;
			if( www.responseHeaders != null )
			{
				foreach( KeyValuePair<string, string> kvp in www.responseHeaders )
				{
					responseHeaders += string.Format( "{0}\t\t\t: {1}\n", kvp.Key, kvp.Value );
				}
			}
			log += string.Format( "{0}\n[URL]{1}\n[time]\n{2}\n\n[header]\n{3}\n\n[error]\n{4}",
				fileName, www.url, doingTime, responseHeaders, www.error );
		}
		AppDebug.Log( log, "Async" );
	}
	/// <summary>
	/// Timeouts are in seconds, measured with realtimeSinceStartup through isTimeOut.
	/// </summary>
	public readonly static int RETRY_COUNT_API = 5;
	public readonly static float TIME_OUT_API = 30;
	public readonly static float TIME_OUT_RESOURCE = 1200f;
	public static bool isLogined { get { return !string.IsNullOrEmpty( AUTH_KEY ); } }
	public static APP_CONFIG.ServerPathSetting serverPathSetting { get { return APP_CONFIG.currentServerPathSetting; } }
	public static string PATH_API_BASE { get { return serverPathSetting.apiPathBase; } }
	/// <summary>
	/// A ServerAccess gets the SSL base when fileName is listed in DEFINE_API.SSL_LIST, and the
	/// plain base otherwise. A ResourceAccess gets the versioned root when version is above 0. Any
	/// other access gets null.
	/// </summary>
	public static string GetServerPath(Access access, int version = 0)
	{
		if(access is ServerAccess)
		{
			if(Array.IndexOf( DEFINE_API.SSL_LIST, access.fileName ) >= 0)
			{
				return serverPathSetting.apiPathSSLBase;
			}
			else
			{
				return serverPathSetting.apiPathBase;
			}
		}
		else if(access is ResourceAccess)
		{
			if(version > 0)
			{
				return string.Format( serverPathSetting.resourcePathRoot, version );
			}
			else
			{
				return string.Format( serverPathSetting.resourcePathNoVersion );
			}
		}
		return null;
	}
	public enum SERVER_STATUS
	{
		/// <summary>
		/// Members that share a number are aliases and compare equal.
		/// </summary>
		INIT = 0,
		SUCCESS = 200,
		MAINTENANCE = 210,
		FORCE_UPDATE = 211,
		NO_AUTH = 220,
		BAN = 230,
		NG = 400,
		ERROR = 500,
		// Names that ServerAccess reads: the banned account, a rejected request, the API server's own failure.
		NON_USER = BAN,
		PARAMETER_ERROR = NG,
		API_SERVER_ERROR = 501,
	}
	public enum SERVER_CODE
	{
		NOERROR = 0,
		INVALID_ENVIRONMENT = 1,
		MAINTENANCE_ALL = 201,
		MAINTENANCE_MODULE = 202,
		MAINTENANCE_BACK = 203,
		STRING_EMPTY = 3001,
		STRING_NGWORD_CONTAINS = 3002,
		STRING_OVER_MAX_LENGTH = 3003,
		AUTH_UUID_INVALID = 100101,
		AUTH_STORE_AUTHKEY_FAILURE = 100102,
		AUTH_AUTHENTICATE_FAILURE = 100103,
		AUTH_BANNED = 100104,

		TRANSFER_CODE_VALIDATION_ERROR = 100201,
		TRANSFER_CODE_INSERT_FAILURE = 100202,
		TRANSFER_CODE_REGISTRATION_FAILURE = 100203,
		TRANSFER_PASSWORD_SET_FAILURE = 100204,
		USER_DATA_NOTFOUND = 101102,
		USER_UPDATE_LOCKED_DATA_NOTFOUND = 101201,
		USER_UPDATE_FAILURE = 101202,
		USER_UPDATE_NAME_LENGTH_TOO_LONG = 101203,
		USER_UPDATE_COMMENT_LENGTH_TOO_LONG = 101204,
		USER_UPDATE_AP_LIMIT_OVER = 101205,
		SUPORT_USER_INFO_NOTFOUND = 101401,
		SUPORT_TEXT_MASTER_NOTFOUND = 101402,
		GROWTH_BOARD_LACK_OF_ITEM = 106100,
		GROWTH_BOARD_ALREADY_RELEASED = 106101,
		AVATAR_ITEM_NOTFOUND = 107002,
		AVATAR_BODY_EMPTY = 107003,
		AVATAR_BODY_DUPLICATE = 107004,
		AVATAR_ITEM_COUNT_OVER = 107005,
		LIVE_RANKING_GET_FAILD = 108005,
		LIVE_ITEM_IN_BOX_ALREADY_REFRESHED = 108300,
		LIVE_INVALID_TOKEN = 108610,
		LIVE_SPOT_CAN_NOT_PLAY = 108802,
		LIVE_SCORE_OVER_LIMIT_VALUE = 108999,
		LIVE_UNIT_UPDATE_FAILURE = 108930,
		LIVE_UNIT_POSITION_UPDATE_FAILURE = 108931,
		LIVE_UNIT_BREAK_UP_FAILURE = 108932,
		LIVE_UNIT_MAIN_UPDATE_FAILURE = 108933,
		LIVE_UNIT_DUPLICATE_ITEM_ID = 108934,
		LIVE_UNIT_DISABLED_ITEM_ID = 108935,
		LIVE_UNIT_MAIN_ID_NOT_FOUND = 108936,
		LIVE_UNIT_CENTER_UPDATE_FAILURE = 108937,
		LIVE_UNIT_DUPLICATE_POSITION_NO = 108938,
		LIVE_UNIT_POSITION_NUMBER_ERROR = 108940,
		DORMITORY_ROOM_CHARA_DUPLICATE = 109007,
		DORMITORY_ROOM_DUPLICATE = 109008,
		DORMITORY_ROOM_CHARA_INVALID = 109009,
		DORMITORY_CHARA_NOTFOUND = 109301,
		DORMITORY_CHARA_DUPLICATE = 109302,
		OUTING_DATA_NOTFOUND = 110001,
		OUTING_ALREADY_GO_OUT = 110002,
		OUTING_CHARA_NOTFOUND = 110003,
		OUTING_TIME_SHORTENING_FAILURE = 110009,
		GLITTER_NO_OUTING = 111001,
		GLITTER_NOT_FOUND = 111002,
		MAINSTORY_PREVIOUS_STORY_UNREAD = 112008,
		SIDESTORY_CLOSED = 113005,
		SIDESTORY_NOT_RELEASED = 113006,
		PURCHASE_PRODUCT_NOTFOUND = 120001,
		PURCHASE_TRANSACTION_START_FAILURE = 120001,
		PURCHASE_TRANSACTION_DATA_NOTFOUND = 120001,
		PURCHASE_TRANSACTION_NOT_AVAILABLE = 120002,
		PURCHASE_ERRORCODE_UNKNOWN = 120003,
		PURCHASE_RECEIPT_JSON_EMPTY = 120101,
		PURCHASE_RECEIPT_JSON_DECODE_FAILURE = 120102,
		PURCHASE_RECEIPT_DATA_CONVERT_FAILURE = 120103,
		PURCHASE_RECEIPT_UNSUPPORTED = 120104,
		PURCHASE_RECEIPT_USED = 120105,
		PURCHASE_IOS_APPSTORE_ACCESS_FAILURE = 120201,
		PURCHASE_IOS_APPSTORE_RESPONSE_INVALID = 120202,
		PURCHASE_IOS_RECEIPT_CHECK_FAILURE = 120203,
		PURCHASE_IOS_RECEIPT_JSON_INVALID = 120204,
		PURCHASE_IOS_RECEIPT_INVALID = 120205,
		PURCHASE_IOS_APPSTORE_NOT_AVAILABLE = 120206,
		PURCHASE_ANDROID_SIGNATURE_EMPTY = 120301,
		PURCHASE_ANDROID_RECEIPT_VERIFY_FAILURE = 120302,
		FRIEND_ID_INVALID = 121001,
		FRIEND_STATUS_INVALID = 121002,
		FRIEND_ALREADY_FRIEND = 121003,
		FRIEND_ALREADY_SEND_REQUEST = 121004,
		FRIEND_REQUEST_NOTFOUND = 121005,
		FRIEND_SLOT_OVER = 121006,
		FRIEND_SLOT_OVER_OP = 121007,
		SCROUNGE_NOT_RELEASED = 122011,
		SCROUNGE_YET_EFFECTIVE = 122012,
		SCROUNGE_SHARING_ITEM_SHORTAGE = 122021,
		HOME_USER_LOGIN_BONUS_ALREADY_RECEIVED = 127005,
		EVENT_CLOSED = 131001,
		PARK_RECOVERY_TICKET_NUM_OVER = 161002,
	}

	/// <summary>
	/// The usual sequence is Standby, IsReady (Ready), Doing (Sending), SetResult (request
	/// finished), then Success or an Error value; Cancel comes from AccessCancel.
	/// </summary>
	public enum Status
	{
		Standby,
		IsReady,
		Doing,
		Cancel,
		SetResult,
		Success,
		ErrorSystem,
		ErrorTimeOut,
		ErrorWww,
		ErrorResult,
	}
	
	public enum HTTP_STATUC_CODE
	{
		Forbidden = 403,
		FileNotFound = 404,
		InternalServerError = 500,
	}

	/// <summary>
	/// Stays 0 when no code was parsed; Sending and AccessCancel reset it.
	/// </summary>
	public int statusCode { get; private set; }
	public bool isPostProcess { get; protected set; }
}
