public abstract class BreakDataBase
{
    protected TreeData treeData;

    protected abstract string saveKey { get; }

    public BreakDataBase()
    {
        // Missing saved data falls back to an empty map, so treeData is never null after
        // construction.
        treeData = AppKvsManager.user.GetBreakData(saveKey);
        if (treeData == null)
        {
            treeData = TreeData.Map;
        }
    }

    public bool hasBreakData
    {
        get
        {
            // Because of the constructor fallback, this is always true.
            return treeData != null;
        }
    }

    public void Save()
    {
        AppKvsManager.user.SaveBreakData(saveKey, treeData);
    }

    public void Reset()
    {
        treeData = TreeData.Map;
        Save();
    }

    protected int GetInt(string key)
    {
        // A missing key reads as 0, or as an empty string for strings, so absent and zero look the
        // same to callers.
        return treeData.ContainsKey(key) ? (int)treeData[key] : 0;
    }

    protected float GetFloat(string key)
    {
        return treeData.ContainsKey(key) ? (float)treeData[key] : 0;
    }

    protected long GetLong(string key)
    {
        return treeData.ContainsKey(key) ? (long)treeData[key] : 0;
    }

    protected string GetString(string key)
    {
        return treeData.ContainsKey(key) ? (string)treeData[key] : string.Empty;
    }

    protected AppData GetAppData(string key)
    {
        return treeData.ContainsKey(key) ? treeData[key] : null;
    }

    protected void SetValue(string key, object value)
    {
        // Values are stored as their string form, and value must not be null.
        treeData[key] = (TreeData)value.ToString();
    }

    protected void SetAppData(string key, AppData appData)
    {
        treeData[key] = appData;
    }
}
