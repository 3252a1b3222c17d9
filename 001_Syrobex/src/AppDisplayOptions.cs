/// <summary>
/// 画面初期化時のオプション定義群
/// </summary>
public static class AppDisplayOptions
{
    /// <summary> パネル生成情報 </summary>
    public struct PanelMakeSet
    {
        public int panelId;
        public AppData appData;
        /// <summary>
        /// Copies both arguments into the fields. Being a struct, each assignment or pass copies
        /// the pair.
        /// </summary>
        public PanelMakeSet(int panelId, AppData appData)
        {
            this.panelId = panelId;
            this.appData = appData;
        }
    }
}
