using UnityEngine;
using Syrobex;

public static class AppTextData {
    public const string AssetPathFormat = "TextData/{0}TextData";

    #region Getter
    public static string GetText(string assetName, int no, params object[] args)
    {
        return Cache.mst.GetText(assetName, no, args);
    }
    #endregion
    #region Setter
    public static void SetText(ref string text, string assetName, int no, params object[] args)
    {
        string _text = Cache.mst.GetText(assetName, no, args);
        // The caller's text is left as it is when the lookup gives null or empty, so it acts as
        // the fallback.
        if(!string.IsNullOrEmpty(_text)) text = _text;
    }
    #endregion
    #region Load
    private static void LoadText(string assetName)
    {
        // Each asset name is loaded only once.
        if(!TextData.IsLoaded(assetName)){
            // For example, "Menu" gives "TextData/MenuTextData".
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
