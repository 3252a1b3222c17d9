/*
 * Holds the voice master rows. Most classes derive from MstVoiceBaseData, which stores charaId and
 * resourceId through InitVoiceFile. From the character's resourcePrefix and the resource id it
 * builds file names, sheet names and asset bundle names. Each row constructor reads its columns,
 * then passes chara_id and resource to InitVoiceFile, so charaId becomes 0 when no character is
 * found. MstVoiceResourceData builds these names from a resource id and character given directly.
 * The friendship and schedule classes are plain rows that do not derive from the base class.
 */
using UnityEngine;

#region MstVoiceCostumeData
/// <summary>
/// 衣装ボイスマスターデータクラス
/// </summary>
public class MstVoiceCostumeData : MstVoiceBaseData
{
    public MstVoiceCostumeData(AppData appData)
    {
        voiceId = (int)appData["voice_id"];
        costumeId = (int)appData["costume_id"];
        text = (string)appData["text"];

        // chara_id goes through Cache.mst.GetCharaData, and a null result leaves charaId at 0.
        InitVoiceFile((int)appData["chara_id"], (int)appData["resource"]);
    }

    public int voiceId { get; private set; }
    public int costumeId { get; private set; }
    public string text { get; private set; }

    /// <summary>
    /// 対象キャラ
    /// </summary>
    public MstCharaData chara
    {
        // The character is looked up again on every access, whereas MstVoiceData caches it.
        get { return Cache.mst.GetCharaData(charaId); }
    }
    /// <summary>
    /// 音声ファイル名
    /// </summary>
    public string voiceFileName
    {
        // Returns an empty string when resourceId is 0 or no character is found.
        get{ return GetVoiceFileName(chara, resourceId); }        
    }
}
#endregion


#region MstVoiceData
/// <summary>
/// ボイスマスターデータクラス
/// </summary>
public class MstVoiceData : MstVoiceBaseData
{
    public MstVoiceData(AppData appData)
    {
        voiceId             = (int)appData["voice_id"];
        costumeId           = (int)appData["costume_id"];
        text                = (string)appData["text"];
        gameTimeId          = (int)appData["game_time_id"];
        voiceType           = (int)appData["type"];
        scheduleId          = (int)appData["schedule_id"];
        // Only the value 1 means true, and any other number means false.
        registerAlbum       = (int)appData["register_album"] == 1 ? true : false;

        InitVoiceFile((int)appData["chara_id"], (int)appData["resource"]);
    }

    public int voiceId{ get; private set; }
    public int costumeId{ get; private set; }
    public string text{ get; private set; }
    public int gameTimeId{ get; private set; }
    public int voiceType{ get; private set; }
    public int scheduleId{ get; private set; }
    public bool registerAlbum { get; private set; }

    MstCharaData _chara;
    /// <summary>
    /// 対象キャラ
    /// </summary>
    public MstCharaData chara
    {
        get
        {
            // The result is cached after the first hit, while a charaId missing from
            // Cache.mst.chara returns null and is looked up again next time.
            if (_chara == null && Cache.mst.chara.ContainsKey(charaId))
            {
                _chara = Cache.mst.chara[charaId];
            }
            return _chara;
        }
    }
    /// <summary>
    /// 音声ファイル名
    /// </summary>
    public string voiceFileName
    {
        get{ return GetVoiceFileName(chara, resourceId); }        
    }
}
#endregion


#region MstVoiceFriendshipData
/// <summary>
/// 2人の好感度ボイスマスターデータクラス
/// </summary>
public class MstVoiceFriendshipData
{
    public MstVoiceFriendshipData(AppData data)
    {
        id = (int)data["id"];
        chara_id_1 = (int)data["chara_id_1"];
        chara_id_2 = (int)data["chara_id_2"];
        friendship = (int)data["friendship"];
        resource_id_1 = (int)data["resource_id_1"];
        resource_id_2 = (int)data["resource_id_2"];

        // Both characters are resolved once, at construction, and stored in the properties.
        charaData1 = Cache.mst.GetCharaData(chara_id_1);
        charaData2 = Cache.mst.GetCharaData(chara_id_2);
    }

    public int id { get; private set; }
    public int chara_id_1 { get; private set; }
    public MstCharaData charaData1 { get; private set; }
    public int chara_id_2 { get; private set; }
    public MstCharaData charaData2 { get; private set; }
    public int friendship { get; private set; }
    public int resource_id_1 { get; private set; }
    public int resource_id_2 { get; private set; }
}
#endregion


#region MstVoiceMutterData
/// <summary>
/// モバゲ民つぶやきマスターデータクラス
/// </summary>
public class MstVoiceMutterData : MstVoiceBaseData
{
    public MstVoiceMutterData(AppData appData)
    {
        voiceId             = (int)appData["id"];
        interiorItemId      = (int)appData["interior_item_id"];
        motionId            = (int)appData["motion_id"];
        text                = (string)appData["text"];
        gameTimeId          = (int)appData["game_time_id"];
        // only_tap is cast directly to bool, while the other flags in this file are read as ints
        // compared with 1.
        onlyTap             = (bool)appData["only_tap"];

        InitVoiceFile((int)appData["chara_id"], (int)appData["resource"]);
    }

    public int voiceId { get; private set; }
    public int costumeId { get; private set; }
    public int interiorItemId { get; private set; }
    public int motionId { get; private set; }
    public bool onlyTap { get; private set; }
    public int gameTimeId { get; private set; }
    public string text { get; private set; }

    MstCharaData _chara;
    /// <summary>
    /// 対象キャラ
    /// </summary>
    public MstCharaData chara
    {
        get
        {
            if (_chara == null && Cache.mst.chara.ContainsKey(charaId))
            {
                _chara = Cache.mst.chara[charaId];
            }
            return _chara;
        }
    }
    /// <summary>
    /// 音声ファイル名
    /// </summary>
    public string voiceFileName
    {
        get{ return GetVoiceFileName(chara, resourceId); }
    }
}
#endregion


#region MstVoiceResourceData
/// <summary>
/// 音声データ取得用クラス
/// </summary>
public class MstVoiceResourceData : MstVoiceBaseData
{
    /// <summary>
    /// When chara is left null, voiceFileName returns an empty string.
    /// </summary>
    public MstVoiceResourceData(int _resourceId, MstCharaData chara = null)
    {
        UpdateVoiceResource(_resourceId, chara);
    }

    /// <summary>
    /// 対象キャラ
    /// </summary>
    public MstCharaData charaData{ get; private set; }

    /// <summary>
    /// 音声ファイル名
    /// </summary>
    public string voiceFileName
    {
        get { return GetVoiceFileName(charaData, resourceId); }
    }

    /// <summary>
    /// 音声データを更新
    /// </summary>
    public void UpdateVoiceResource(int _resourceId, MstCharaData chara = null)
    {
        // The update runs only when the resource id or the character changes. A first call with
        // (0, null) matches the starting values and does nothing.
        if (resourceId != _resourceId || charaData != chara)
        {
            charaData = chara;
            // InitVoiceFile sets charaId from charaData, or 0 when it is null, and stores the new
            // resource id.
            InitVoiceFile(charaData, _resourceId);
        }
    }
}
#endregion

#region MstVoiceScheduleData
public class MstVoiceScheduleData
{
    public MstVoiceScheduleData(AppData appData)
    {
        scheduleId  = (int)appData["schedule_id"];
        // The validity bounds are kept as the raw strings from the row, and nothing here parses
        // them.
        validFrom   = (string)appData["valid_from"];
        validTo     = (string)appData["valid_to"];
    }

    #region プロパティ
    /// <summary>
    /// スケジュールID（枝番）
    /// </summary>
    public int scheduleId{ get; private set; }
    /// <summary>
    /// ボイス有効開始日時
    /// </summary>
    public string validFrom { get; private set; }
    /// <summary>
    /// ボイス有効終了日時
    /// </summary>
    public string validTo { get; private set; }
    #endregion
}
#endregion

#region MstVoiceBaseData
/// <summary>
/// ボイスマスターデータ継承用スーパークラス
/// </summary>
public class MstVoiceBaseData
{
    #region プロパティ
    /// <summary>
    /// キャラID
    /// </summary>
    public int charaId { get; private set; }
    /// <summary>
    /// ボイスリソースID
    /// </summary>
    public int resourceId { get; private set; }
    /// <summary>
    /// リソースがまとまっている単位のID
    /// </summary>
    public int fileSetId{ get{ return GetFileSetId(resourceId); } }

    #endregion
    #region メソッド

    /// <summary>
    /// リソースがまとまっている単位のIDを取得
    /// </summary>
    public static int GetFileSetId(int resource)
    {
        // Ids in the 300000 range are grouped per ten thousand, and others per hundred thousand
        // times 10. For example, 312345 gives 31, 112345 gives 10, and 2050 gives 0.
        int idx = resource / 100000;
        if (idx == 3)
        {
            return resource / 10000;
        }
        else
        {
            return idx * 10;
        }
    }

    /// <summary>
    /// アセットバンドルファイル名の取得
    /// </summary>
    public static string GetAssetBundleFileName(MstCharaData chara, int fileSetId)
    {
        if (chara == null) return string.Empty;

        // The format takes the character prefix and the file set id. A null character gives an
        // empty name.
        return string.Format(DEFINE_FILE.ASSET_BUNDLE.VOICE_ASSET_PATH, chara.resourcePrefix, fileSetId);
    }

    /// <summary>
    /// ボイスシート名の取得
    /// </summary>
    public string GetVoiceSheetName(MstCharaData chara, int voiceResource)
    {
        if (voiceResource == 0 || chara == null) return string.Empty;

        // D3 pads the set id to three digits, so with prefix "p", resource 312345 gives
        // "p_voice_031" and 112345 gives "p_voice_010".
        return string.Format("{0}_voice_{1:D3}", chara.resourcePrefix, GetFileSetId(voiceResource));
    }

    /// <summary>
    /// ファイル名の取得
    /// </summary>
    public string GetVoiceFileName(MstCharaData chara, int voiceResource)
    {
        if (voiceResource == 0 || chara == null) return string.Empty;
        // D6 pads the resource id to six digits, so with prefix "p", resource 12345 gives
        // "p_012345".
        return string.Format("{0}_{1:D6}", chara.resourcePrefix, voiceResource);
    }



    /// <summary>
    /// ボイスファイル情報の初期化(charaIdから)
    /// </summary>
    public void InitVoiceFile(int _charaId, int voiceResource)
    {
        InitVoiceFile(Cache.mst.GetCharaData(_charaId), voiceResource);
    }

    /// <summary>
    /// ボイスファイル情報の初期化(キャラマスターから)
    /// </summary>
    public void InitVoiceFile(MstCharaData chara, int voiceResource)
    {
        // A null character stores charaId 0, and the name builders then treat the record as having
        // no character.
        charaId = chara != null ? chara.charaId : 0;
        resourceId = voiceResource;
    }


    /// <summary>
    /// AssetBundle登録
    /// </summary>
    void RegistVoiceAssetData(MstCharaData chara, int fileSetId, int voiceResource)
    {
        // Registers the voice bundle under the VOICE cache type. The bundle name is the same as
        // the file name, and its content is this one voice file name. A null character gives empty
        // names.
        Syrobex.AssetData assetData = new Syrobex.AssetData(Cache.ASSETBUNDLE_CACHE_TYPE.VOICE, true);
        assetData.fileName = GetAssetBundleFileName(chara, fileSetId);
        assetData.bundleName = assetData.fileName;
        assetData.AddContents(GetVoiceFileName(chara, voiceResource));
        Syrobex.AssetBundleManager.instance.RegistAssetData(assetData);
    }
    #endregion
}
#endregion
