/// <summary>
/// Reads a birthday-achievement row into a character ID and an optional costume ID, and resolves
/// the prefab path to show through Cache.mst. When the costume column is absent, costumeId is 0 and
/// the character's default prefab is used.
/// </summary>
public class MstAchievementBirthdayData
{
    public MstAchievementBirthdayData(AppData data)
    {
        appData = data;
        achievementBirthDayId = (int)appData["achievement_birthday_id"];
        charaId = (int)appData["chara_id"];

        // costume_id is optional in the row; 0 marks no costume.
        if (appData.ContainsKey("costume_id"))
        {
            costumeId = (int)appData["costume_id"];
        }
        else
        {
            costumeId = 0;
        }
    }
    public AppData appData { get; private set; }

    // 進捗誕生日ID
    public int achievementBirthDayId
    {
        get;
        private set;
    }

    // キャラID
    public int charaId
    {
        get;
        private set;
    }

    // 衣装ID
    public int costumeId
    {
        get;
        private set;
    }

   // キャラ情報
    public MstCharaData mCharaData
    {
        get
        {
            return Cache.mst.GetCharaData(charaId);
        }
    }

    public string charaCostumePrefabPath
    {
        get
        {
            // Falls back to the character's default prefab both when no costume is set and when
            // the cache has no entry for the ID, so an unknown costume ID still yields a path.
            if(costumeId == 0 || Cache.mst.GetCostumeData(costumeId) == null)
            {
                return mCharaData.defaultCharaPrefabPath;
            }  
            return Cache.mst.GetCostumeData(costumeId).charaPrefabPath;
        }
    }
}
