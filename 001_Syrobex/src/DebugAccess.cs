/*
 * When the view prepares, sends a login request with fixed common and action parameters through
 * ApiAccess and marks the view prepared only from the success callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugAccess : PrefabBehaviour
{
    protected override void ViewActionPrep()
    {
        StartAccess();
    }

    public void StartAccess()
    {
        var url = "203.0.113.10:12080/auth/login/index";
        var parameters = new Dictionary<object, object>() {
            {"common", new Dictionary<object, object>() {
                    { "user_id", "1000000000"},
                    { "token", "YOUR_TOKEN"}
            }},
            {"action", new Dictionary<object, object>() {
                    { "reset_flg", "0"},
                    { "uuid", "10"}
            }},
        };
        var access = new ApiAccess(url, parameters, ApiAccessSuccess);
        access.Sending();
    }

    private void ApiAccessSuccess(ServerAccess access, AppData success)
    {
        // This is logged at error level on the Develop channel. No failure callback is passed
        // above, so ViewPreped is reached here only on success.
        AppDebug.LogError("ApiAccess Success", "Develop");
        this.ViewPreped();
    }

}
