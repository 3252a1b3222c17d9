/*
 * Holds app-wide constants and shared static objects: a server date pattern, frame-rate values,
 * gacha wave colors, prebuilt AppError instances, status and code strings, category and
 * subcategory strings, and enums for stages, event skills and backgrounds. No method does work
 * here, so every value is set when its type initializes and callers only read it. SCREEN picks
 * size bounds by orientation. Because IS_VERTICAL is fixed to false, its getters return the
 * horizontal pairs. BG_TYPE, SCREEN and DEBUG sit inside DEFINE_APP, so outside code must qualify
 * them through it.
 */
using System;
using UnityEngine;

/// <summary>
/// APP内部 定義群
/// </summary>
public class DEFINE_APP
{
    /// <summary> サーバー日付時刻フォーマット </summary>
    public static readonly string FORMAT_SERVER_DATE_TIME = "yyyy-MM-dd HH:mm:ss";
    /// <summary>
    /// A mutable static shared by all callers; it starts true and keeps whatever value any code
    /// last wrote.
    /// </summary>
    public static bool bgDotFlg = true;
    /// <summary> フレームレート 半分に制限 </summary>
    public const int HALF_FPS = 30;
    /// <summary> フレームレート 半分設定の場合、通常に戻すため </summary>
    public const int DEFAULT_FPS = 60;
    /// <summary>
    /// Being const, these values are compiled into each referencing call site; the two are
    /// distinct, 1 and 2.
    /// </summary>
    public const int modalDisplayOpen = 1;
    public const int modalDisplayClose = 2;

    /// <summary> カラー定義 </summary>
    public class COLOR
    {
        /// <summary> コンストラクタ </summary>
        public COLOR()
        {
        }
        // ガシャ時ウェーブ色塗り
        public static readonly Color gashaAttrWaveRed1 = new Color32(0xE0, 0x2D, 0x43, 0xFF);
        /// <summary>
        /// Each Color32 is implicitly converted to a Unity Color by dividing every byte by 255, so
        /// an alpha of 0xFF becomes 1.0 and every color here is fully opaque.
        /// </summary>
        public static readonly Color gashaAttrWaveRed2 = new Color32(0xBA, 0x1C, 0x33, 0xFF);
        public static readonly Color gashaAttrWaveBlue1 = new Color32(0x00, 0xA8, 0xDB, 0xFF);
        public static readonly Color gashaAttrWaveBlue2 = new Color32(0x04, 0x73, 0xBF, 0xFF);
        public static readonly Color gashaAttrWaveYellow1 = new Color32(0xFF, 0x9A, 0x01, 0xFF);
        public static readonly Color gashaAttrWaveYellow2 = new Color32(0xD8, 0x72, 0x0B, 0xFF);
    }

    /// <summary> エラー定義 </summary>
    public class ERROR
    {
        /// <summary> ITC_APP:BatchFailed APIコード:1000</summary>
        public static AppError FE11101 = new AppError("FE11101", "システムエラー", "システムエラーが発生しました。", AppError.Type.RebootModal);
        /// <summary> ITC_APP:APIFailed APIコード:2002</summary>
        public static AppError FE11102 = new AppError("FE11102", "システムエラー", "システムエラーが発生しました。", AppError.Type.RebootModal);
        /// <summary> ITC_APP:NotFoundException APIコード:3001</summary>
        public static AppError FE11103 = new AppError("FE11103", "システムエラー", "システムエラーが発生しました。", AppError.Type.RebootModal);
        /// <summary> ITC_APP:HttpError APIコード:-1</summary>
        public static AppError FE11104 = new AppError("FE11104", "システムエラー", "システムエラーが発生しました。", AppError.Type.RebootModal);
        /// <summary> ITC_APP:不明なエラー APIコード:-1</summary>
        public static AppError FE11105 = new AppError("FE11105", "システムエラー", "システムエラーが発生しました。", AppError.Type.RebootModal);

        /// <summary>
        /// FE11201 through FE11207 carry the same title and text as the FE111xx group, so only the
        /// code string tells them apart.
        /// </summary>
        public static AppError FE11201 = new AppError("FE11201", "システムエラー", "システムエラーが発生しました。", AppError.Type.RebootModal);
        public static AppError FE11202 = new AppError("FE11202", "システムエラー", "システムエラーが発生しました。", AppError.Type.RebootModal);
        public static AppError FE11203 = new AppError("FE11203", "システムエラー", "システムエラーが発生しました。", AppError.Type.RebootModal);
        public static AppError FE11204 = new AppError("FE11204", "システムエラー", "システムエラーが発生しました。", AppError.Type.RebootModal);
        public static AppError FE11205 = new AppError("FE11205", "システムエラー", "システムエラーが発生しました。", AppError.Type.RebootModal);
        public static AppError FE11206 = new AppError("FE11206", "システムエラー", "システムエラーが発生しました。", AppError.Type.RebootModal);
        public static AppError FE11207 = new AppError("FE11207", "システムエラー", "システムエラーが発生しました。", AppError.Type.RebootModal);

        /// <summary>
        /// FE12101 and FE31111 share the reinstall text; the \n escapes split it across lines in
        /// the message.
        /// </summary>
        public static AppError FE12101 = new AppError("FE12101", "システムエラー", "初期化に失敗しました。\nエラーが続く場合、\nお手数ですが空き容量をご確認の上、\n再インストールを試みてください。。", AppError.Type.RebootModal);
        public static AppError FE12201 = new AppError("FE12201", "システムエラー", "画面表示時にエラーが発生しました。", AppError.Type.RebootModal);

        /// <summary> FE21101：通信が行われませんでした </summary>
        public static AppError FE21101 = new AppError("FE21101", "通信エラー", "予期せぬエラーが発生しました。\n通信状況の良い場所で再度お試し下さい。", AppError.Type.RebootModal);
        /// <summary>
        /// FE21102 and FE21103 repeat FE21101's title and text, and FE21104 is the only entry
        /// titled エラー.
        /// </summary>
        public static AppError FE21102 = new AppError("FE21102", "通信エラー", "予期せぬエラーが発生しました。\n通信状況の良い場所で再度お試し下さい。", AppError.Type.RebootModal);
        public static AppError FE21103 = new AppError("FE21103", "通信エラー", "予期せぬエラーが発生しました。\n通信状況の良い場所で再度お試し下さい。", AppError.Type.RebootModal);
        public static AppError FE21104 = new AppError("FE21104", "エラー", "ユーザー情報が不正です。", AppError.Type.RebootModal);
        /// <summary>
        /// FE21105, FE21106 and FE21110 are the only errors in this class built with ResumeModal;
        /// every other one uses RebootModal.
        /// </summary>
        public static AppError FE21105 = new AppError("FE21105", "ダウンロードエラー", "ファイルダウンロードに失敗しました。", AppError.Type.ResumeModal);
        public static AppError FE21106 = new AppError("FE21106", "ダウンロードエラー", "ファイルダウンロードに失敗しました。", AppError.Type.ResumeModal);
        public static AppError FE21110 = new AppError("FE21110", "通信エラー", "予期せぬエラーが発生しました。", AppError.Type.ResumeModal);
        public static AppError FE21111 = new AppError("FE21111", "通信エラー", "予期せぬエラーが発生しました。", AppError.Type.RebootModal);

        /// <summary>
        /// FE31001 to FE31003 share FE12201's text, and each field's code string matches its field
        /// name.
        /// </summary>
        public static AppError FE31001 = new AppError("FE31001", "システムエラー", "画面表示時にエラーが発生しました。", AppError.Type.RebootModal);
        public static AppError FE31002 = new AppError("FE31002", "システムエラー", "画面表示時にエラーが発生しました。", AppError.Type.RebootModal);
        public static AppError FE31003 = new AppError("FE31003", "システムエラー", "画面表示時にエラーが発生しました。", AppError.Type.RebootModal);
        
        /// <summary>
        /// Within the FE311xx group, FE31101 uses the general system-error text, FE31102 to FE31110
        /// use the screen-display text and FE31111 uses the reinstall text.
        /// </summary>
        public static AppError FE31101 = new AppError("FE31101", "システムエラー", "システムエラーが発生しました。", AppError.Type.RebootModal);
        public static AppError FE31102 = new AppError("FE31102", "システムエラー", "画面表示時にエラーが発生しました。", AppError.Type.RebootModal);
        public static AppError FE31103 = new AppError("FE31103", "システムエラー", "画面表示時にエラーが発生しました。", AppError.Type.RebootModal);
        public static AppError FE31104 = new AppError("FE31104", "システムエラー", "画面表示時にエラーが発生しました。", AppError.Type.RebootModal);
        public static AppError FE31105 = new AppError("FE31105", "システムエラー", "画面表示時にエラーが発生しました。", AppError.Type.RebootModal);
        public static AppError FE31106 = new AppError("FE31106", "システムエラー", "画面表示時にエラーが発生しました。", AppError.Type.RebootModal);
        public static AppError FE31107 = new AppError("FE31107", "システムエラー", "画面表示時にエラーが発生しました。", AppError.Type.RebootModal);
        public static AppError FE31108 = new AppError("FE31108", "システムエラー", "画面表示時にエラーが発生しました。", AppError.Type.RebootModal);
        public static AppError FE31109 = new AppError("FE31109", "システムエラー", "画面表示時にエラーが発生しました。", AppError.Type.RebootModal);
        public static AppError FE31110 = new AppError("FE31110", "システムエラー", "画面表示時にエラーが発生しました。", AppError.Type.RebootModal);
        public static AppError FE31111 = new AppError("FE31111", "システムエラー", "初期化に失敗しました。\nエラーが続く場合、\nお手数ですが空き容量をご確認の上、\n再インストールを試みてください。", AppError.Type.RebootModal);
    }

    /// <summary> ステータス定義 </summary>
    public class STATUS
    {
        /// <summary>
        /// Stored as strings, so a comparison must use a string such as "230", not the number 230.
        /// </summary>
        public static readonly string BAN = "230";
        public static readonly string UUID_MATCH = "240";
    }

    /// <summary> コード定義 </summary>
    public class CODE
    {
        /// <summary>
        /// Unlike the int codes, BAN and UUID_MATCH below are strings and differ from the
        /// same-named STATUS values, so the class a caller names decides which value it compares.
        /// </summary>
        public const int PURCHASE_ALREADY_USED = 120105;
        public const int PURCHASE_END_TRANSACTION = 120004;
        public const int PURCHASE_IOS_APPSTORE_ACCESS_FAILURE = 120201;
        public const int PURCHASE_IOS_APPSTORE_RESPONSE_INVALID = 120202;
        public const int PURCHASE_IOS_APPSTORE_NOT_AVAILABLE = 120206;
        public const int ERROR_EXCEPTION = 11;
        public static readonly string BAN = "4004";
        public static readonly string UUID_MATCH = "4005";
    }

    /// <summary>
    /// Category and subcategory strings are declared in pairs sharing a suffix, such as
    /// CATEGORY_LOGIN with SUBCATEGORY_LOGIN; CATEGORY_SPEND has three subcategories.
    /// </summary>
    public class METAPS
    {
        /// <summary>
        /// "JPY" is the ISO 4217 code for Japanese yen.
        /// </summary>
        public static readonly string CURRENCY = "JPY";

        /// <summary>
        /// カテゴリ：ログイン
        /// サブカテゴリ：ログイン完了
        /// </summary>
        public static readonly string CATEGORY_LOGIN = "login";
        public static readonly string SUBCATEGORY_LOGIN = "logined";

        /// <summary>
        /// カテゴリ：チュートリアル
        /// サブカテゴリ：ステップ
        /// </summary>
        public static readonly string CATEGORY_TUTORIAL = "tutorial";
        public static readonly string SUBCATEGORY_TUTORIAL = "step";

        /// <summary>
        /// カテゴリ：楽曲DL
        /// サブカテゴリ：楽曲ID
        /// </summary>
        public static readonly string CATEGORY_DOWNLOAD_MUSIC = "download_music";
        public static readonly string SUBCATEGORY_DOWNLOAD_MUSIC = "music_id";

        /// <summary>
        /// カテゴリ：消費
        /// サブカテゴリ：理由
        /// </summary>
        public static readonly string CATEGORY_SPEND = "spend_stone";
        public static readonly string SUBCATEGORY_SPEND_CARD_INCREMENT = "card_increment"; //カード増設
        public static readonly string SUBCATEGORY_SPEND_CURE_HP = "cure_hp"; //体力回復
        public static readonly string SUBCATEGORY_SPEND_GACHA = "gacha"; //ガシャ
    }
    public class LIVE
    {
        /// <summary>
        /// TUTORIAL is 0, so default(STAGE_KIND), as an unset field holds it, equals TUTORIAL.
        /// </summary>
        public enum STAGE_KIND
        {
            TUTORIAL = 0,
            NORMAL = 1,
            TUNING = 2,
        }
    }

    /// <summary> イベント情報 </summary>
    public class EVENT
    {
        /// <summary> コンストラクタ </summary>
        public EVENT()
        {
        }

        /// <summary>
        /// Numbering starts at 1, so default(EVENT_SKILL_TYPE), which is 0, matches no named
        /// member.
        /// </summary>
        public enum EVENT_SKILL_TYPE {
    
            GET_ITEM_COUNT_UP = 1,      //! スキル種別 アイテム獲得量UP
            GET_EVENT_POINT_UP = 2,     //! スキル種別 イベントポイント獲得量UP
            SCORE_UP            = 3     //! スキル種別 スコアUP
        }
    }


/// <summary>
/// Declared inside DEFINE_APP, so outside code writes DEFINE_APP.BG_TYPE; NONE is 0 and therefore
/// the default value.
/// </summary>
public enum BG_TYPE
{
    NONE = 0,
    STRIPE_GRAY = 1,
    STRIPE_PURPLE = 2,
    STRIPE_BULE = 3,
    DAILY_EVENT = 4		//! デイリーイベント専用
}
/// <summary>
/// Each size is a width and height pair, and the horizontal bounds are the vertical ones with the
/// axes swapped.
/// </summary>
public static class SCREEN
{
    /// <summary> 縦画面のときの標準サイズ Min値</summary>
    private static Vector2 CONTENT_VERTICAL_MIN = new Vector2(640.0f, 960.0f);
    /// <summary> 縦画面のときの標準サイズ Max値</summary>
    private static Vector2 CONTENT_VERTICAL_MAX = new Vector2(720.0f, 1136.0f);

    private static Vector2 CONTENT_HORIZONTAL_MIN = new Vector2(960.0f, 640.0f);
    private static Vector2 CONTENT_HORIZONTAL_MAX = new Vector2(1136.0f, 720.0f);

    /// <summary>
    /// With IS_VERTICAL false, this returns CONTENT_HORIZONTAL_MIN, that is 960 by 640.
    /// </summary>
    public static Vector2 CONTENT_MIN {
        get{
            return (IS_VERTICAL) ? CONTENT_VERTICAL_MIN : CONTENT_HORIZONTAL_MIN;
        }
    }

    /// <summary>
    /// With IS_VERTICAL false, this returns CONTENT_HORIZONTAL_MAX, that is 1136 by 720.
    /// </summary>
    public static Vector2 CONTENT_MAX {
        get{
            return (IS_VERTICAL) ? CONTENT_VERTICAL_MAX : CONTENT_HORIZONTAL_MAX;
        }
    }

    /// <summary>
    /// Declared after the getters that read it, but they run only when called, after the type has
    /// initialized, so the order does no harm.
    /// </summary>
    public static readonly bool IS_VERTICAL = false;

    /// <summary> 最大縦横サイズ比 </summary>
    public static float MAX_ASPECT_RATE = 2.1666667f;
}

/// <summary>
/// Also nested in DEFINE_APP; its const strings are compiled into each caller.
/// </summary>
public static class DEBUG
{
    public const string LOG_FILE_CURRENT="current";
    public const string LOG_FILE_ACCESS = "access";
    public const string LOG_FILE_DL_FILE = "dl_file";
}
}
