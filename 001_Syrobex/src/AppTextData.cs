/*
 * Resolves display text for a named text asset through Cache.mst and loads text assets by name.
 * FLAG holds the asset names, and each alias class inherits its constants, so FILENAME.Home and
 * FLAG.Home are the same string "Home". GetText returns the looked-up string, while SetText writes
 * into the caller's variable only when the lookup finds text. LoadText turns an asset name into a
 * load path and skips names that are already loaded.
 */
using UnityEngine;
using Syrobex;

public static class AppTextData {
    /// <summary>
    /// The asset name replaces {0}, so "Home" gives the path "TextData/HomeTextData".
    /// </summary>
    public const string AssetPathFormat = "TextData/{0}TextData";

    #region AssetName
    /// <summary>
    /// GetText / SetText のテキストアセット名（AssetPathFormat の {0}）。
    /// 呼び出し側は FLAG / Flag / Type / FILE_TYPE / FILENAME / GROUP_NAME / PAGE_NAME / FLAGMENT_ID と書くが同じ一覧。
    /// </summary>
    public class FLAG {
        public const string Common = "Common", COMMON = Common, Home = "Home", Live = "Live", GASHA = "Gasha", ERROR = "Error", DRAMA = "Drama";
        public const string Apartment = "Apartment", APARTMENT = Apartment, Friend = "Friend", FRIEND = Friend, Event = "Event", EVENT = Event;
        public const string Tutorial = "Tutorial", TUTORIAL = Tutorial, OtherPage = "OtherPage", OTHER_PAGE = OtherPage, Meltanialand = "Meltanialand", MELTANIALAND = Meltanialand;
    }
    /// <summary>
    /// Constants declared in FLAG can be read through any of these empty subclasses, which is why
    /// every alias resolves to the same values.
    /// </summary>
    public class Flag : FLAG { }
    public class Type : FLAG { }
    public class FILE_TYPE : FLAG { }
    public class FILENAME : FLAG { }
    public class GROUP_NAME : FLAG { }
    public class PAGE_NAME : FLAG { }
    public class FLAGMENT_ID : FLAG { }

    /// <summary>
    /// "Friend" のテキスト番号。NO_IDENTITY: 検索したユーザーがいない（StudioPanelController の ID 検索と同じ文言）
    /// </summary>
    public enum FRIEND { NO_IDENTITY = 1053 }
    #endregion

    #region Getter
    /// <summary>
    /// This is an extension method on string, so a call can read "Home".GetText(5) as well as
    /// AppTextData.GetText("Home", 5).
    /// </summary>
    public static string GetText(this string assetName, int no, params object[] args)
    {
        return Cache.mst.GetText(assetName, no, args);
    }
    #endregion
    #region Setter
    public static void SetText(ref string text, string assetName, int no, params object[] args)
    {
        string _text = Cache.mst.GetText(assetName, no, args);
        // A null or empty lookup result leaves the caller's text as it was, so that text serves as
        // the fallback.
        if(!string.IsNullOrEmpty(_text)) text = _text;
    }
    #endregion
    #region Load
    private static void LoadText(string assetName)
    {
        // The guard keeps an asset that is already loaded from being loaded a second time under
        // the same name.
        if(!TextData.IsLoaded(assetName)){
            string path = string.Format(AssetPathFormat, assetName);
            TextData.Load(path, assetName);

        }
    }
    #endregion
    #region LoadAll
    public static void LoadAllText()
    {
    }
    #endregion
    #region Caching
    public static string GetAssetBundleName(string assetName){
        //キャッシュは使わない
        return string.Empty;
    }
    #endregion
}
