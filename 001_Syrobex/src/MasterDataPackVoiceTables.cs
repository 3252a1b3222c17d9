/*
 * Answers voice queries over the master tables and holds the generic loaders that turn table files
 * into cached lists and dictionaries. GetListAll reads a table's JSON file, decrypting it when the
 * resource type is set to AES, and otherwise falls back to tutorial CSV data or an empty array.
 * GetMasterList and GetMasterData fill a caller-owned cache field through ref, so each table is
 * parsed on first use and kept afterwards. The voice queries read these cached tables and filter
 * rows, where an id of 0 in a row usually means it applies to every costume, time or other
 * setting. A static instance and a static table name registry are kept here as well.
 */
using System.Collections.Generic;    //List
using System.IO;                    //DirectoryInfo
using System.Text;                  //Encoding
using System;                       //Enum
using System.Linq;
using UnityEngine;


/// <summary>
/// マスタデータをすべて管理する奴
/// </summary>
public partial class MasterDataPack 
{
    /// <summary>
    /// voiceData is indexed by character and then by voice type; all types are merged into one new
    /// list.
    /// </summary>
    public List<MstVoiceData> GetAllVoiceList(int charaId, int costumeId = 0)
    {
        if(voiceData.ContainsKey(charaId))
        {
            var charaVoices = voiceData[charaId];
            var result = new List<MstVoiceData>();
            foreach (var typevoices in charaVoices.Values)
            {
                foreach(var voice in typevoices)
                {
                    // Argument 0 disables the costume filter and row costume 0 marks a shared
                    // voice; for example costumeId 5 keeps rows with costume 0 or 5 and drops
                    // costume 3.
                    if(costumeId == 0 || voice.costumeId == 0 || voice.costumeId == costumeId)
                    {
                        result.Add(voice);
                    }
                }
            }
            return result;
        }
        return new List<MstVoiceData>();
    }

    public List<MstVoiceData> GetVoiceListByTypeAll(int charaId,int voiceType)
    {
        //指定キャラのボイスが無ければ汎用のものを
        if (voiceData.ContainsKey(charaId) == false
            || voiceData[charaId].ContainsKey(voiceType) == false)
                charaId = 0;

        // After a fallback to character 0, the generic voices of that type are used; if those are
        // missing too, an empty list comes back.
        if (voiceData.ContainsKey(charaId) && voiceData[charaId].ContainsKey(voiceType))
        {
            return voiceData[charaId][voiceType];
        }
        return new List<MstVoiceData>();
    }

    /// <summary>
    /// Unlike GetAllVoiceList, argument 0 here is not a wildcard: costumeId 0 keeps only rows with
    /// costume 0, and gameTime 0 keeps only rows with time 0.
    /// </summary>
    public List<MstVoiceData> GetVoiceListByType(int charaId,int voiceType,int costumeId = 0,int gameTime = 0 , bool isScheduleCheck = false)
    {
        var result = new List<MstVoiceData>();
        var mstVoices = GetVoiceListByTypeAll(charaId,voiceType);
        foreach(var mstVoice in mstVoices)
        {
            //リンクしているスケジュールに問題があれば次へ
            if (isScheduleCheck)
            {
                // Only voices that are linked to a known schedule are checked; voices with
                // scheduleId 0 or an unknown schedule always pass.
                if (mstVoice.scheduleId > 0 && scheduleVocieData.ContainsKey(mstVoice.scheduleId))
                {
                    MstVoiceScheduleData voiceSchedule = scheduleVocieData[mstVoice.scheduleId];
                    // DateTime.Parse throws on a date string it cannot read, and that exception is
                    // not caught here.
                    if (AppDateTime.IsWithIn(DateTime.Parse(voiceSchedule.validFrom),DateTime.Parse(voiceSchedule.validTo)) == false)
                    {
                        continue;
                    }
                }
            }

            if(mstVoice.costumeId == 0 || mstVoice.costumeId == costumeId)
            {
                if(mstVoice.gameTimeId == 0 || mstVoice.gameTimeId == gameTime)
                {
                    result.Add(mstVoice);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// キャラクタープロフィールで聞けるだけのボイスを返す
    /// プロフィールで聞けるかどうかはVoice側のフラグで判定
    /// </summary>
    /// <param name="charaId">キャラマスタのid</param>
    public List<MstVoiceData> GetVoiceByCharaProfileVoice(int charaId)
    {
        // No costume filter and no fallback to character 0; only the registerAlbum flag decides.
        if (voiceData.ContainsKey(charaId))
        {
            var charaVoices = voiceData[charaId];
            var result = new List<MstVoiceData>();
            foreach (var typevoices in charaVoices.Values)
            {
                foreach (var voice in typevoices)
                {
                    if (voice.registerAlbum)
                    {
                        result.Add(voice);
                    }
                }
            }
            return result;
        }
        return new List<MstVoiceData>();
    }

    //資料系関連付け
    public IDictionary<int, MstVoiceScheduleData> scheduleVocieData { get { return this.GetMasterData<MstVoiceScheduleData>(ref _scheduleVocieData, "m_voice_schedule", "schedule_id"); } }

    //つぶやきボイス
    public IDictionary<int, List<MstVoiceMutterData>> mutterVocieData
    {
        get
        {
            // Built once on first access by grouping the rows by charaId in file order, since one
            // character has many rows and GetMasterData allows one row per key.
            if( _mutterVocieData == null )
            {
                AppData list = GetListAll("m_voice_mutter", false);
                _mutterVocieData = new Dictionary<int, List<MstVoiceMutterData>>();
                foreach(AppData data in list.getArray)
                {
                    var voiceMutter = new MstVoiceMutterData(data);
                    if (_mutterVocieData.ContainsKey(voiceMutter.charaId) == false)
                        _mutterVocieData.Add(voiceMutter.charaId, new List<MstVoiceMutterData>());
                    _mutterVocieData[voiceMutter.charaId].Add(voiceMutter);
                }
            }
            return _mutterVocieData;
        }
    }

    /// <summary>
    /// - 指定条件からつぶやきボイスリストを取得する
    /// </summary>
    /// <param name="charaId">- キャラIDで判定</param>
    /// <param name="costumeId">- 衣装IDで判定</param>
    /// <param name="motionId">- モーションIDで判定を取る</param>
    /// <param name="interiorId">- 装備しているインテリアIDで判定を取る</param>
    /// <param name="gameTimeId">- ゲーム時間で判定を取る</param>
    public List<MstVoiceMutterData> GetMutterVoiceList(int charaId, int costumeId, int motionId, int interiorId, int gameTimeId)
    {
        var result = new List<MstVoiceMutterData>();
        // Characters without rows yield an empty list; there is no fallback to generic voices.
        if (mutterVocieData.ContainsKey(charaId))
        {
            var mutterList = mutterVocieData[charaId];
            foreach (var mutter in mutterList)
            {
                if (CheckVoiceMutter(mutter, costumeId, motionId, interiorId, gameTimeId))
                    result.Add(mutter);
            }
        }
        return result;
    }

    /// <summary>
    /// - 条件からつぶやきボイスを一つ取得する
    /// </summary>
    public MstVoiceMutterData GetRandomMutterVoice(int charaId, int costumeId, int motionId, int interiorId, int gameTimeId)
    {
        var mutterList = GetMutterVoiceList(charaId,costumeId,motionId,interiorId,gameTimeId);
        return SystemUtility.GetRandomValueFromArray<MstVoiceMutterData>(mutterList);
    }

    /// <summary>
    /// - 取得条件からフィルタを通し、ヒットしているかどうかリターンします
    /// </summary>
    private bool CheckVoiceMutter(MstVoiceMutterData voiceMutter, int costumeId, int motionId, int interiorId, int gameTimeId)
    {
        // All four criteria must pass, and each passes when the request is 0, the row is 0, or
        // both match; for example request costume 2, interior 7, time 1 against row costume 0,
        // interior 7, time 3 fails on time.
        if (costumeId == 0 || voiceMutter.costumeId == 0 || costumeId == voiceMutter.costumeId)
            if (motionId == 0 || voiceMutter.motionId == 0 || motionId == voiceMutter.motionId)
                if (interiorId == 0 || voiceMutter.interiorItemId == 0 || interiorId == voiceMutter.interiorItemId)
                    if (gameTimeId == 0 || voiceMutter.gameTimeId == 0 || gameTimeId == voiceMutter.gameTimeId)
                        return true;
        return false;
    }


    //Room
    public IDictionary<int, MstVoiceCostumeData> costumeVocieData { get { return this.GetMasterData<MstVoiceCostumeData>(ref _costumeVocieData, "m_voice_costume", "id"); } }

    /// <summary>
    /// - 衣装別セリフを取得する
    /// </summary>
    /// <param name="charaId">キャラID</param>
    /// <param name="costumeId">再生したい時の衣装ID(※可変要素)</param>
    public List<MstVoiceCostumeData> GetVoiceCostume(int charaId, int costumeId)
    {
        // Scans the whole table on each call.
        var result = new List<MstVoiceCostumeData>();
        var basicResult = new List<MstVoiceCostumeData>();
        foreach (var type in costumeVocieData)
        {
            MstVoiceCostumeData voice = type.Value;
            if (charaId == voice.charaId)
            {
                if (costumeId != 0 && costumeId == voice.costumeId)
                {
                    result.Add(voice);
                }
                else if (voice.costumeId == 0)
                {
                    basicResult.Add(voice);
                }
            }
        }
        // Rows for the exact costume replace the basic rows; with costumeId 0 only the basic rows
        // (costume 0) can be found.
        return (result.Count > 0) ? result : basicResult;
    }


    //Birthday
    public IDictionary<int, MstVoiceFriendshipData> friendshipVoiceData { get { return this.GetMasterData<MstVoiceFriendshipData>(ref _friendshipVoiceData, "m_voice_friendship", "id"); } }

    public IEnumerable<MstVoiceFriendshipData> GetVoiceFriendShip(int charaId1,int charaId2)
    {
        // Where is deferred, so the filter runs again each time the result is enumerated.
        return friendshipVoiceData.Values.Where(data => HasChara(data, charaId1, charaId2));
    }

    private bool HasChara(MstVoiceFriendshipData data, int charaId1, int charaId2)
    {
        // The pair matches in either order.
        if (data.chara_id_1 == charaId1 && data.chara_id_2 == charaId2)
            return true;
        if (data.chara_id_1 == charaId2 && data.chara_id_2 == charaId1)
            return true;
        return false;
    }

    //------------------------------------------------------------------------
    //インスタンス
    public static MasterDataPack instance{ get{
            // Created on first access.
            if( _instance != null )
                return _instance;
            _instance = new MasterDataPack();
            return _instance;
        } }

    public static void Reset()
    {
        // Replaces the instance, so every cached table is read again on next use.
        _instance = null;
        _instance = new MasterDataPack();
    }

    /// <summary>
    /// - テーブル名のリスト 順番の信頼性は薄い
    /// </summary>
    private static List<string> tableNamesList = new List<string>();

    /// <summary>
    /// Duplicates are ignored; the list is static and survives Reset.
    /// </summary>
    public static void AddTableName(string name)
    {
        if(!tableNamesList.Contains(name))
        {
            tableNamesList.Add(name);
        }
    }

    public static List<string> GetTableNames()
    {
        // Returns the live list, not a copy.
        return tableNamesList;
    }

    //------------------------------------------------------------------------
    //私用

    /// <summary>
    /// マスタの配列をそのまま読み込んでリターンします
    /// </summary>
	private AppData GetListAll(string targetTableName,bool isArray = true)
	{
        // Files are named after the table with .json, under the directory for the current
        // dbResourceType.
        string name = string.Format("{0}.json", targetTableName);
        string filePath = Path.Combine(DEFINE_FILE.RESOURCE_DIRS[dbResourceType], name);

        byte[] dat = FileManager.LocalFileRead(DEFINE_FILE.TEMP_PATH, filePath, false);
        if (dat != null)
        {
            //復号するかどうか判定
            var code = DEFINE_FILE.CODE_TYPE.NONE;
            // Resource types without an entry are treated as unencrypted.
            if (DEFINE_FILE.RESOURCE_CODE_TYPE.ContainsKey(dbResourceType))
            {
                code = DEFINE_FILE.RESOURCE_CODE_TYPE[dbResourceType];
            }
            switch (code)
            {
                case DEFINE_FILE.CODE_TYPE.AES:
                    dat = UtilSecurity.DecryptionBytes(dat, APP_CONFIG.SECURITY.DECRYPTOR_TRANSFORM);
                    break;
            }

            //文字列にして連続使用
            var json = Encoding.UTF8.GetString(dat);
            //decode
            var list = MiniJsonData.MstDeserialize(json);
            return list;
        }
        //ファイルが無ければCSVから…
        var csv = DebugLogic.LoadCsvData(string.Format("TutorialData/{0}", targetTableName),isArray);
        // isArray only matters for this CSV fallback.
        if (csv != null)
            return csv;

        //それも無ければ仕方が無いので空の配列をリターン
        return TreeData.Array;
    }
    
	/// <summary>
	/// Any non-null list counts as loaded, even an empty one.
	/// </summary>
	public List<T1> GetMasterList<T1>(ref List<T1> result, string localMstName)
	{
		if (result != null)
			return result;
		
		result = new List<T1> ();
		
		AppData list = GetListAll (localMstName, false);
		
		foreach (AppData data in list.getArray) {
			// T1 needs a constructor that takes AppData, or Activator.CreateInstance throws.
			result.Add ((T1)System.Activator.CreateInstance (typeof(T1), data));
		}
		
		return result;
	}

    public IDictionary<int, T1> GetMasterData<T1>(ref IDictionary<int, T1> result,string localMstName, string keyName)
    {
        // An empty dictionary counts as not loaded, so a table with no valid rows is read again on
        // every call.
        if (result != null && 0 < result.Count)
            return result;

        result = new Dictionary<int, T1>();

        AppData list = GetListAll(localMstName, false);

        foreach(AppData data in list.getArray)
        {
            if(data.ContainsKey(keyName) == true)
            {
                // The key is read as a string and parsed; a non-numeric value throws outside the
                // try block.
                int key = int.Parse((string)data[keyName]);

                // Negative keys are skipped without a log entry, and for duplicate keys only the
                // first row is kept.
                if(key >= 0)
                {
                    if (result.ContainsKey(key) == false)
                    {
                        // A row whose constructor throws is logged and left out; the other rows
                        // still load.
                        try
                        {
                            result.Add(key, (T1)System.Activator.CreateInstance(typeof(T1), data));
                        }
                        catch (Exception e)
                        {
                            AppDebug.LogError(e.Message + "\n" + localMstName + " " + keyName + " " + key , "Develop");    
                        }
                    }
                    else
                    {
                        AppDebug.LogError("同じKeyの要素が存在します。" + localMstName + ":" + keyName + ":" + key , "Develop");
                    }
                }
            }
            else
            {
                AppDebug.LogError(string.Format("「{0}」に指定したキー「{1}」が存在しません", localMstName, keyName), "Develop");
            }
        }

        return result;
    }

	/// <summary>
	/// Unlike the int overload, a null check alone decides caching, rows with an empty key are
	/// skipped silently, and a duplicate key throws from Dictionary.Add.
	/// </summary>
	public IDictionary<string, T1> GetMasterData<T1>(ref IDictionary<string, T1> result,string localMstName, string keyName)
	{
        if (result != null)
			return result;
		
		result = new Dictionary<string, T1> ();
		
		AppData list = GetListAll (localMstName, false);
		
		foreach (AppData data in list.getArray) {
            if (data.ContainsKey(keyName) == true)
            {
                string key = (string)data[keyName];
                if(string.IsNullOrEmpty(key) == false)
                    result.Add(key, (T1)System.Activator.CreateInstance(typeof (T1), data));
            }
            else
            {
                AppDebug.LogError(string.Format("「{0}」に指定したキー「{1}」が存在しません", localMstName, keyName), "Develop");
            }
        }

		return result;
	}

    /// <summary>
    /// - JSONファイルだけで完結するものを呼び出す場合このメソッドを呼ぶこと
    /// </summary>
    public AppData GetMasterData(string localMstName)
    {
        return GetListAll(localMstName, false);
    }

    /// <summary>
    /// Turns an API table sent as a column list plus value rows into maps; for example columns [id,
    /// name] with row [1, a] give a record {id: 1, name: a}.
    /// </summary>
    public static AppData CreateKeyValueAppDataFromApi(AppData apiMaster)
    {
        //	リターンデータ
        AppData mst = TreeData.Array;
        {
            AppData columns = apiMaster["columns"];
            AppData data = apiMaster["data"];

            AppData columnsArray = columns.getArray;
            int NumAllColumns = columnsArray.Count.Value;

            foreach (AppData oneData in data.getArray)
            {
                int NumOneRecordItem = oneData.Count.Value;

                AppData oneRecord = TreeData.Map;

                // The j-th value of a row is named by the j-th column, so values are matched to
                // columns by position.
                for (int j = 0; j < NumOneRecordItem; j++)
                {
                    oneRecord[(string)columnsArray[j]] = oneData[j];
                }

                // Each record is assigned to index -1 of the result array.
                mst[-1] = oneRecord;
            }
        }

        return mst;
    }
}
