/*
 * Describes one resource file: its name, revision, type, must-download flag, size and hash. It is
 * built either from a server row or from a name and version. UpdateData refreshes it from a row,
 * and the version and size can also be set directly.
 */
using UnityEngine;

/// <summary>
/// リソースファイルデータクラス
/// </summary>
public class ResourceFileData
{
    public string md5Value;

    #region Properties
    public string fileName { get; private set; }
    public DEFINE_FILE.RESOURCE_TYPE resourceType { get; private set; }
    public int version { get; private set; }
    public bool isMustDownload { get; private set; }
    public int fileSize { get; private set; }
    #endregion
    #region Constructor
    public ResourceFileData(AppData appData)
    {
        // Building from a row always reads encrypted_hash_value into md5Value.
        UpdateData(appData, true);
    }

    public ResourceFileData(string _fileName, int _version)
    {
        fileName = _fileName;
        version = _version;
    }

    #endregion

    public void UpdateData(AppData appData, bool useMd5Value = false)
    {
        fileName = (string)appData["file_name"];
        version = (int)appData["revision"];
        // Optional columns that are missing leave the earlier value, which on first use is the
        // default.
        if(appData.ContainsKey("file_type")){
            resourceType = (DEFINE_FILE.RESOURCE_TYPE)(int)appData["file_type"];
        }
        if(appData.ContainsKey("dl_point")){
            // A dl_point of 1 marks the file as a must-download, and any other value clears the
            // flag.
            isMustDownload = (int)appData["dl_point"] == 1;
        }
        // When useMd5Value is false, md5Value is set to null, so this call drops any hash read
        // before.
        if (useMd5Value)
        {
            md5Value = (string)appData["encrypted_hash_value"];
        }
        else
        {
            md5Value = null;
        }
        if (appData.ContainsKey("file_size"))
        {
            fileSize = (int)appData["file_size"];
        }
        
    }

    public void UpdateVersion(int _version)
    {
        version = _version;
    }

    public void UpdateFileSize(int size)
    {
        fileSize = size;
    }

}
