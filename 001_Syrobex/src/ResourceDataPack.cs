/*
 * Tracks every listed download file by name and compares the versions announced by the
 * c_resource.json and c_master.json entries with the versions last applied through
 * InitResourceFile. InitResourceFile merges a table of file rows into that map and skips manifests
 * and iOS asset paths. On resource passes it also rebuilds the must-download list and groups voice
 * files by sound; on master passes it resets MasterDataPack. The reset methods zero the applied or
 * announced versions, so needDownloadResourceMaster turns true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class ResourceDataPack : DataPack
{
	private static ResourceDataPack _instance = null;
	/// <summary>
	/// ダウンロード済みリソースバージョン
	/// </summary>
	private int dlResourceVersion;
	/// <summary>
	/// ダウンロード済みマスターバージョン
	/// </summary>
	private int dlMasterVersion;

	public static ResourceDataPack instance
	{
		get
		{
			if (_instance != null)
			{
				return _instance;
			}
			_instance = new ResourceDataPack();
			return _instance;
		}
	}

	/// <summary>
	/// Dropping the singleton makes the next read of instance start empty, with every version at 0.
	/// </summary>
	public static void Reset()
	{
		_instance = null;
	}
	
	// 今回のリソースバージョン
	public int resourceVersion {
        get {
            // A missing entry reads as 0, the same value the partial reset writes.
            if (_resourceFileData.ContainsKey("c_resource.json")) {
                return _resourceFileData["c_resource.json"].version;
            }
            return 0;
        }
	}

	// 今回のマスターバージョン
	public int masterVersion {
        get {
            if (_resourceFileData.ContainsKey("c_master.json")) {
                return _resourceFileData["c_master.json"].version;
            }
            return 0;
        }
	}

	public void SetMasterResourceVersion(string fileName, int version)
	{
        AppDebug.Log("SetMasterResourceVersion:" + fileName + ":" + version, "Develop");
        ResourceFileData data;
		if (_resourceFileData.ContainsKey(fileName)) {
            // 上書き
            data = _resourceFileData[fileName];
            data.UpdateVersion(version);
		}
		else {
            // 未登録のリソースバージョン
            data = new ResourceFileData(fileName, version);
            _resourceFileData.Add(data.fileName, data);
		}
	}

	public void SetMasterResourceSize(string fileName, int size)
	{
        AppDebug.Log("SetMasterResourceSize:" + fileName + ":" + size, "Develop");
        // Sizes for names not yet registered are ignored.
        if (_resourceFileData.ContainsKey(fileName)) {
            _resourceFileData[fileName].UpdateFileSize(size);
        }
	}
	
	public bool needDownloadResourceMaster {
        get {
            // Either mismatch is enough: an announced resource version of 12 against an applied 11
            // gives true even when the master versions agree.
            return resourceVersion != dlResourceVersion || masterVersion != dlMasterVersion;
        }
	}

    private IDictionary<string, ResourceFileData> _resourceFileData = new Dictionary<string, ResourceFileData>();
    private List<ResourceFileData> _fileMustList = new List<ResourceFileData>();
    public List<ResourceFileData> fileMustList {
        get { return _fileMustList; }
    }
    /// <summary>
    /// Maps a sound name to its voice asset paths. ResetResourceDataPack does not clear it; only
    /// Reset, by replacing the instance, starts it empty.
    /// </summary>
    private Dictionary<string, List<string>> _voiceList = new Dictionary<string, List<string>>();
    public Dictionary<string, List<string>> voiceAssetData {
        get { return _voiceList; }
    }

	public void InitResourceFile(int version, AppData mstData, bool isResource)
	{
		if (isResource) {
			// Only resource passes rebuild the must-download list; master passes leave it
			// untouched.
			_fileMustList.Clear ();
		}
        AppDebug.Log("InitResourceFile:" + isResource + ":" + mstData.Count, "Develop");
		foreach (AppData tableRow in mstData.getArray) {
			if (tableRow == null || !tableRow.ContainsKey ("file_name")) {
				continue;
			}
			var fileName = (string)tableRow ["file_name"];
			if (fileName.Contains("unity3d.manifest"))
				continue;
			if (fileName.Contains ("unity_asset/iOS"))
				continue;
			// Known files are updated in place, so entries set earlier by SetMasterResourceVersion
			// stay the same object.
			if (_resourceFileData.ContainsKey (fileName)) {
				_resourceFileData [fileName].UpdateData (tableRow, false);
			} else {
				_resourceFileData.Add (fileName, new ResourceFileData (tableRow));
			}

            // 必要なデータだけを残しておく
			var data = _resourceFileData[fileName];
			if (isResource) {
				//ボイスの場合は、セグメントファイルが壊れる為同時にDLしないようにする
				if (Path.GetExtension (fileName) == ".acb") {
					AddVoiceList (data);
				}

                // The Contains check keeps a repeated file name from being listed twice.
                if(data.isMustDownload && !_fileMustList.Contains(data)) {
					_fileMustList.Add (data);
				}
            }
		}

        // Reached only after every row is processed, so a row that throws leaves the applied
        // version unchanged.
        if(isResource){
			dlResourceVersion = version;
		}else{
			dlMasterVersion = version;
			// Resource(dl)データ読み込みでDL済みマスターデータ(sqlite)を使って取得しているのでここでリセット
			MasterDataPack.Reset();
		}
    }

	private void AddVoiceList(ResourceFileData mst){
		// Example: sound/acb/voice/chara01/a.acb gives voice/chara01/a.acb as the asset path and
		// chara01, the folder just below voice, as its group key.
		if (mst.fileName.Contains ("acb/voice")) {
			int tagPos = mst.fileName.IndexOf ("voice/");
			if (tagPos > 0) {
				string voiceAssetFileName = mst.fileName.Substring (tagPos, mst.fileName.Length - tagPos);
				string soundName = Path.GetFileNameWithoutExtension (Path.GetDirectoryName(voiceAssetFileName));
				//DownLoad必須のサウンドはvoice以下の1階層下のディレクトリを取得する
				if (!_voiceList.ContainsKey (soundName)) {
					_voiceList.Add (soundName, new List<string> ());
				}
				if (!_voiceList [soundName].Contains (voiceAssetFileName)) {
					_voiceList [soundName].Add (voiceAssetFileName);
				}
			}
		}
	}

	public bool CheckResourceFile(string fileName){
		return _resourceFileData.ContainsKey (fileName);
	}

	public ResourceFileData GetResourceFileOne(string fileName){
		if (_resourceFileData.ContainsKey (fileName)) {
			return _resourceFileData [fileName];
		}
		return null;
	}

	public void ResetResourceDataPack(bool resetAllResource = true)
	{
		// The applied resource version always drops to 0. A partial reset instead zeroes the two
		// announced versions, so with an applied master version of 5 the check compares 0 with 5
		// and asks for a download.
		dlResourceVersion = 0;
        if(resetAllResource) {
            Cache.kvsLocal.RemoveAllRevision();
            _resourceFileData.Clear();
			_fileMustList.Clear();
        }
        else {
            if (_resourceFileData.ContainsKey("c_resource.json")) {
                _resourceFileData["c_resource.json"].UpdateVersion(0);
            }
            if (_resourceFileData.ContainsKey("c_master.json")) {
                _resourceFileData["c_master.json"].UpdateVersion(0);
            }
        }
	}
	public void ResetMasterVersion(){
		dlMasterVersion = 0;
	}
	
	public void ResetResourceVersion(){
		dlResourceVersion = 0;
	}

	public void DeleteMd5Value()
	{
        if (_resourceFileData == null) {
            return;
        }
        // Clears the stored hash on every entry; the must-download list holds these same objects.
        foreach (var data in _resourceFileData.Values) {
			data.md5Value = null;
		}
	}
}
