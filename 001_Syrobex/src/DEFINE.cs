/*
 * Shared constants and small types: date and duration format strings in Japanese and English, tab
 * positions, fade kinds as integer codes, audio categories, dialog button layouts, and a message
 * interface for animator state exits.
 */
using UnityEngine;






public static class DEFINE_FORAT

{
    /// <summary>
    /// HH gives the 24-hour clock, 00 to 23.
    /// </summary>
    public const string DATE_YMDHM = "yyyy年MM月dd日HH時mm分";

    public const string DATE_YMD = "yyyy年MM月dd日";

    public const string DATE_MDHM_JP = "MM月dd日HH時mm分";

    public const string DATE_MDHM_EN = "MM/dd HH:mm";

    public const string DATE_HM = "HH時mm分";



    /// <summary>
    /// Templates for string.Format; string.Format(DATE_DAY, 3) gives "3日".
    /// </summary>
    public const string DATE_YEAR = "{0}年";

    public const string DATE_MONTH = "{0}ヶ月";

    public const string DATE_DAY = "{0}日";

    public const string DATE_HOUR = "{0}時間";

    public const string DATE_MINUTE = "{0}分";
}


public enum GashaStepTabState
{
    TAB_LEFT = 0,	TAB_CENTER,	TAB_RIGHT,
}



public static class FadeNames

{

    public const int None = 0;

    public const int Simple = 1;

    public const int Circle = 2;

    public const int Tips = 3;

    public const int Chat = 4;

}




public enum AUDIO_TYPE

{

    SE = 0,

    BGM,

    VOICE,

    MUSIC,

}




public enum BTN_TYPE

{

    NONE, CLOSE, DONE, BOTH, THREE,

    /// <summary>
    /// These aliases equal CLOSE (1), so a switch cannot list them as separate cases.
    /// </summary>
    CANCEL = CLOSE,
    ONLY_CLOSE = CLOSE,

}



public interface IAnimatorMessage : UnityEngine.EventSystems.IEventSystemHandler

{

    /// <summary>
    /// Extending IEventSystemHandler lets ExecuteEvents deliver this call to components.
    /// </summary>
    void OnRecieveStateExit(AnimatorStateInfo stateInfo);

}
