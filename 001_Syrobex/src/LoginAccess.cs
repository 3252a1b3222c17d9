/*
 * A login call to the server API: maintenance handling is turned off and the API timeout is used.
 * When the response has an "action" entry with "auth_key", that key is saved into Access.AUTH_KEY
 * before the base class updates its data.
 */
using System;
using System.Collections.Generic;

public class LoginAccess : ServerAccess
{
	public LoginAccess(string apiName, IDictionary<object, object> argParams, Action<ServerAccess, AppData> accessSuccess, Action<Access> giveupCallback, Action<ServerAccess, AppData> statusError)
		: base(apiName, argParams, accessSuccess, giveupCallback, statusError, true, true)
	{
		isMaintenance = false;
	}

	protected override void BaseSetting()
	{
		base.BaseSetting();
		timeOut = Access.TIME_OUT_API;
	}

	protected override void UpdateData()
	{
		if (resultData.ContainsKey("action"))
		{
			AppData appData = resultData["action"];
			if (appData.ContainsKey("auth_key"))
			{
				Access.AUTH_KEY = (string)appData["auth_key"];
			}
		}
		base.UpdateData();
	}
}
