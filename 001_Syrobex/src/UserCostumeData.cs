/*
 * Holds one costume owned by the user, its item id and NEW-badge flag, read from and written back
 * to AppData. The master costume record is looked up from Cache on each access rather than stored.
 */
using UnityEngine;

/// <summary>
/// ユーザが所持しているコスチューム.
/// </summary>
public class UserCostumeData : BaseUserData
{
    //=========================================================================
    // constructor
    //=========================================================================
    public UserCostumeData()
    {
    }

    /// <summary>
    /// Creates an entry for a known id with the NEW badge off, for use without server data.
    /// </summary>
    public UserCostumeData(int id)
    {
        this.itemId = id;
        this.isNew = false;
    }

    public UserCostumeData(AppData appData)
    {
        UpdateData(appData);
    }

    //=========================================================================
    // property
    //=========================================================================
    public int itemId
    {
        get;
        private set;
    }

    /// <summary>
    /// NEW表示.
    /// </summary>
    public bool isNew
    {
        get;
        set;
    }

    public MstCostumeData cosData
    {
        // Looked up on every read, so it always reflects the current master cache.
        get { return Cache.mst.GetCostumeData(itemId); }
    }

    //=========================================================================
    // override
    //=========================================================================
    public override void UpdateData(AppData appData)
    {
        this.itemId = (int)appData["item_id"];
        appData.GetData(string.Empty, val => { this.isNew = (bool)val; });
    }

    public override AppData appData
    {
        get
        {
            TreeData appData = TreeData.Map;

            appData["item_id"] = this.itemId;
            appData["is_new"] = this.isNew;

            return appData;
        }
    }

}
