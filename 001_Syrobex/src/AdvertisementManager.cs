/*
 * Wraps the Adjust SDK and Android device settings in static methods. Init reads the Android
 * device ID right away, then asks Adjust for the Google advertising ID and stores it when the
 * callback arrives. The getters return these stored values, and the other methods send Adjust
 * events using tokens held in constants.
 */
using UnityEngine;

public class AdvertisementManager
{
    private const string PURCHASE_ID = "PURCHASE_EVENT_TOKEN";
    private const string TUTORIAL_COMP_ID = "TUTORIAL_COMPLETE_EVENT_TOKEN";

    private static string idfaVal = string.Empty;
    private static string platformUserId = string.Empty;

    private static bool isInited = false;

    /// <summary>
    /// SDK初期化
    /// </summary>
    public static void Init(System.Action endAction)
    {
        // A repeat call skips both lookups and runs the callback at once.
        if (isInited)
        {
            if (endAction != null) endAction();
            return;
        }

        // The flag is set before the lookup finishes, so a second call made meanwhile gets its
        // callback while idfaVal is still empty.
        isInited = true;

        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject resolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
        platformUserId = secure.CallStatic<string>("getString", resolver, "android_id");

        com.adjust.sdk.Adjust.getGoogleAdId(delegate (string _val)
        {
            idfaVal = _val;

            // endAction waits for the advertising ID, not just for Init to return.
            if (endAction != null) endAction.Invoke();

            AppDebug.Log("adjust.getGoogleAdId:" + idfaVal, "Develop");
        });
    }

    /// <summary>
    /// 課金イベント送信
    /// </summary>
    public static void SetPurchaseEvent(int num, int price, string isoCurrencyCode)
    {
        com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent(PURCHASE_ID);

        // A null or empty currency code falls back to "JPY"; num is never sent.
        if (string.IsNullOrEmpty(isoCurrencyCode)) isoCurrencyCode = "JPY";

        adjustEvent.setRevenue(price, isoCurrencyCode);
        com.adjust.sdk.Adjust.trackEvent(adjustEvent);
    }

    /// <summary>
    /// チュートリアル完了
    /// </summary>
    public static void SetTutorialComplete()
    {
        com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent(TUTORIAL_COMP_ID);
        com.adjust.sdk.Adjust.trackEvent(adjustEvent);
    }

    /// <summary>
    /// 取得したIDFA値取得
    /// </summary>
    public static string GetIDFAValue()
    {
        // Stays empty until Init's Adjust callback has run.
        return idfaVal;
    }

    /// <summary>
    /// プラットフォームユーザID（この端末固有番号）
    /// </summary>
    public static string GetPlatformUserId()
    {
        return platformUserId;
    }

}
