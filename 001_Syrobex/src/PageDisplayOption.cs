/// <summary>
/// ページ生成時に適応されるオプションクラス
/// </summary>
public class PageDisplayOption : DisplayOption
{
    public enum PageType
    {
        Main, // メイン系
        Sub, // サブ系
    }

    public PageType pageType;
    public int pageId; // マスタで管理しているIDで管理
    public string pageName;

    /// <summary>
    /// A page built without settings is a main page.
    /// </summary>
    public PageDisplayOption () : base ()
    {
        this.pageType = PageType.Main;
    }

    /// <summary>
    /// Copies the type, name and prefab path from the settings. pageId is left at 0.
    /// </summary>
    public PageDisplayOption (Syrobex.PageDisplayOptionSetting.PageOption option)
    {
        this.pageType = option.pageType;
        this.pageName = option.name;
        this._prefabPath = option.prefabPath;
    }
}
