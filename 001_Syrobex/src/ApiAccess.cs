using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// An access to a named API. All constructors forward to ServerAccess. Only the overload that takes
/// isShowNotice sets the loader type explicitly.
/// </summary>
public class ApiAccess : ServerAccess
{
	public ApiAccess( string apiName ) : 
		base( apiName, null, null, null,  null, true, true )
	{
	}
	public ApiAccess( string apiName, IDictionary<object, object> argParams ) :
		base( apiName, argParams, null, null,  null, true, true )
	{
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="ApiAccess"/> class.
	/// </summary>
	/// <param name="apiName">Api name.</param>
	/// <param name="argParams">Argument parameters.</param>
	/// <param name="accessSuccess">Success callback.</param>
	/// <param name="isShowNotice">If set to <c>true</c> is show notice for error.</param>
	/// <param name="giveupCallback">Callback when chose to back to previous page after ErrorResult has occurred</param>
	/// <param name="statusError">Callback for Error Status</param>
	public ApiAccess( string apiName, IDictionary<object, object> argParams, 
		Action<ServerAccess, AppData> accessSuccess, bool isShowNotice, 
		Action<Access> giveupCallback = null, Action<ServerAccess, AppData> statusError = null ) :
		base( apiName, argParams, accessSuccess, giveupCallback,  statusError, isShowNotice, true )
	{
		// Only this overload sets the loader type here.
		SetLoaderType( LOADER_TYPE.Normal );
	}

	public ApiAccess( string apiName, IDictionary<object, object> argParams, 
		Action<ServerAccess, AppData> accessSuccess ) :
		base( apiName, argParams, accessSuccess, null,  null, true, true )
	{
	}

	public ApiAccess( string apiName, IDictionary<object, object> argParams, 
		Action<ServerAccess, AppData> accessSuccess, Action<Access> giveupCallback ) :
		base( apiName, argParams, accessSuccess, giveupCallback,  null, true, true )
	{
	}
	
	public ApiAccess( string apiName, IDictionary<object, object> argParams, 
		Action<ServerAccess, AppData> accessSuccess, Action<Access> giveupCallback, Action<ServerAccess, AppData> statusError ) :
		base( apiName, argParams, accessSuccess, giveupCallback,  statusError, true, true )
	{
	}

	public override string strDisplayStatus
	{
		get { return "通信中";	}
	}

	/// <summary>
	/// Runs from the Access constructor, so the API timeout of 30 seconds and the API base path are
	/// set before any ServerAccess or ApiAccess constructor body runs.
	/// </summary>
	protected override void BaseSetting()
	{
		base.BaseSetting();
		timeOut = TIME_OUT_API;
		serverPath = PATH_API_BASE;
	}
}
