/*
 * Coroutine-driven debug access for encrypted chart JSON. GetMusicResource tries the server, then
 * a local temp path, then a JsonAccess load, and parses the decrypted text into an event sequence.
 * It then downloads the song's ACB, and only after that does it report the sequence and the audio
 * file name. UploadMusicScore encrypts each JSON and posts them one at a time, and the list
 * methods fetch several charts from the server. getScore and getMusicCallback are instance state
 * shared between coroutines and callbacks, so overlapping calls on one component overwrite each
 * other's values.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;

public class DebugTestMusicAccess : MonoBehaviour
{

    private OtoEventData.EventSequence getScore;
    private System.Action<OtoEventData.EventSequence, AudioClip, string> getMusicCallback;

    public void GetMusicPlayResource(MstLiveMusicData music, MstLiveData liveData, System.Action<OtoEventData.EventSequence, AudioClip, string> callback)
    {
        StartCoroutine(this.GetMusicResource(music, liveData, callback));
    }
    
    private IEnumerator GetMusicResource(MstLiveMusicData music, MstLiveData liveData, System.Action<OtoEventData.EventSequence, AudioClip, string> callback)
    {
        // The download delegate and SuccessGetAudioClip read the callback from this field, not
        // from the parameter.
        this.getMusicCallback = callback;
        string file_path = "midi/";
        string serverPath = Path.Combine("https://dev-assets.example/assets", file_path);
        string localPath = Path.Combine(DEFINE_FILE.TEMP_PATH, file_path);
        string file_name = liveData.jsonFileName;
        
        Debug.Log("loacal:" + localPath + file_name);

        Debug.Log("server:" + serverPath + file_name + "?" + Time.time);
        // Path.Combine with "midi/" leaves a trailing slash, so the file name is appended
        // directly. The "?" plus Time.time makes the URL differ from one request time to another.
        WWW www = new WWW(serverPath + file_name + "?" + Time.time);
        yield return www;
        // WWW reports success as a null or empty error string, and the same test is used for every
        // request here.
        if (www.error == null || www.error.Length == 0)
        {
            AppDebug.Log("From.ServerFile", "Develop");
            string decodString = UtilSecurity.DecryptionString(www.text, APP_CONFIG.SECURITY.DECRYPTOR_TRANSFORM);
            this.getScore = OtoJsonContainer.ExtractEventSequenceFromMiniJson(decodString);
        }
        else
        {
            // ファイルが見つからない
            AppDebug.LogError("error:" + www.error, "Develop");
            www = new WWW(localPath + file_name + "?" + Time.time);
            yield return www;
            if (www.error == null || www.error.Length == 0)
            {
                AppDebug.Log("From.LocalFile", "Develop");
                string decodString = UtilSecurity.DecryptionString(www.text, APP_CONFIG.SECURITY.DECRYPTOR_TRANSFORM);
                this.getScore = OtoJsonContainer.ExtractEventSequenceFromMiniJson(decodString);
            }
            else
            {
                Debug.LogError(www.error);

                bool isGetData = false;

                // Last fallback: the loader's callback sets isGetData, and the loop below yields
                // one frame at a time until it does. The coroutine therefore does not move on to
                // the audio download without a sequence from this path.
                JsonAccess jsonAccess = new JsonAccess(liveData.jsonFileName, delegate (JsonAccess _access, OtoEventData.EventSequence sequence)
                {
                    this.getScore = sequence;
                    isGetData = true;
                });

                AppMgrs.access.AccessSet(jsonAccess, Access.LOADER_TYPE.Normal);

                while (!isGetData)
                {
                    yield return null;
                }
            }
        }

        // Runs after the ACB download finishes. The clip argument is always null here, and the
        // audio file name is passed in its place.
        ResourceDownLoad dl = new ResourceDownLoad(delegate (AccessKeeper _keeper)
        {
            this.getMusicCallback(this.getScore, null, music.audioFileName);
        });

        dl.AddAcb(string.Format(DEFINE_FILE.FORMAT.CRI_LIVE_BGM_ACB_PATH, music.audioFileName), AppCriAtom.BIND_TYPE.TEMP);
        AppMgrs.access.AccessKeeperSet(dl, Access.LOADER_TYPE.Normal, Access.LOADER_TYPE.DownloadProgress);
    }


    /// <summary>
    /// Passes the clip together with an empty name, the opposite shape of the ACB path's result.
    /// </summary>
    private void SuccessGetAudioClip(AudioAccess access, AudioClip getclip)
    {
        this.getMusicCallback(this.getScore, getclip, String.Empty);
    }

    private void FaildGetAudioClip(Access access)
    {
        
    }


    public void UploadMusicScore(MstLiveMusicData musicData, List<string> jsonList, System.Action<bool, string> callback)
    {
        StartCoroutine(this.UplocadScore(musicData, jsonList, callback));
    }

    private IEnumerator UplocadScore(MstLiveMusicData musicData, List<string> jsonList, System.Action<bool, string> callback)
    {
        // Uploads run one after another: each access is started, and the loop yields until one of
        // its three callbacks clears isConnecting. The second and third callbacks also clear
        // isAllSuccessed, which never turns back to true, so a single failure makes the final
        // result false. An empty list reports true.
        bool isAllSuccessed = true;
        for (int i = 0; i < jsonList.Count; ++i)
        {

            bool isConnecting = true;
            // musicId 12 and i = 0 give "plt_music_json_0012_01.json"; the index is 1-based and
            // padded to two digits.
            string file_name = "plt_music_json_" + musicData.musicId.ToString("D4") + "_" + (i + 1).ToString("D2") + ".json";
            string decodeData = UtilSecurity.EncryptionString(jsonList[i], APP_CONFIG.SECURITY.ENCRYPTOR_TRANSFORM);
            Dictionary<object, object> requestParams = new Dictionary<object, object>();
            requestParams.Add("name", file_name);
            requestParams.Add("data", decodeData);

            ApiAccess access = new ApiAccess("tools/midi/uploader/index", requestParams,delegate (ServerAccess _acc,AppData data)
            {
                isConnecting = false;
            }, delegate (Access _acc)
            {
                isConnecting = false;
                isAllSuccessed = false;
            }, delegate (ServerAccess _acc,AppData _data)
            {
                isConnecting = false;
                isAllSuccessed = false;
            });
            ContentsBehaviour<AccessMonoManager>.Instance.AccessSet(access, Access.LOADER_TYPE.Normal);
            while (isConnecting)
            {
                yield return null;
            }
        }
        // The message string is always empty, whether the uploads succeeded or not.
        callback(isAllSuccessed,string.Empty);
    }

    protected Dictionary<string, string> CreateHeaderInfo()
    {
        WWWForm form = new WWWForm();
        // Starts from WWWForm's default headers. The auth key is added only when non-empty, while
        // the version and OS string are always added.
        Dictionary<string, string> header = form.headers;
        string authKey = Access.AUTH_KEY;
        if (!string.IsNullOrEmpty(authKey))
        {
            header.Add("X-AuthKey", authKey);
        }
        header.Add("X-AppVersion", Syrobex.ApplicationSetting.Version);

        header.Add("platform-version", SystemInfo.operatingSystem);
        return header;
    }

    /// <summary>
    /// サーバー上からJsonデータを受け取る
    /// </summary>
    /// <param name="liveDataList"></param>
    /// <param name="endAction"></param>
    public void GetJsonSequenceList(List<MstLiveData> liveDataList, System.Action<List<OtoEventData.EventSequence>> endAction)
    {
        StartCoroutine(this.GetJsonSequenceListCoroutine(liveDataList, endAction));
    }

    private IEnumerator GetJsonSequenceListCoroutine(List<MstLiveData> liveDataList, System.Action<List<OtoEventData.EventSequence>> endAction)
    {
        string file_path = "midi/";
        string serverPath = Path.Combine("https://dev-assets.example/assets", file_path);

        List<OtoEventData.EventSequence> seqList = new List<OtoEventData.EventSequence>();

        foreach (MstLiveData liveData in liveDataList)
        {
            string file_name = liveData.jsonFileName;

            Debug.Log("server:" + serverPath + file_name + "?" + Time.time);
            WWW www = new WWW(serverPath + file_name + "?" + Time.time);
            yield return www;
            // A failed download is skipped without a placeholder, so seqList can be shorter than
            // liveDataList and its indices need not match.
            if (www.error == null || www.error.Length == 0)
            {
                AppDebug.Log("From.ServerFile", "Develop");
                string decodString = UtilSecurity.DecryptionString(www.text, APP_CONFIG.SECURITY.DECRYPTOR_TRANSFORM);
                OtoEventData.EventSequence sequence = OtoJsonContainer.ExtractEventSequenceFromMiniJson(decodString);
                seqList.Add(sequence);
            }
        }

        if(endAction != null)
        {
            endAction(seqList);
        }
    }



    /// <summary>
    /// jsonを一括でローカルに保存する処理
    /// </summary>
    /// <param name="liveDataList"></param>
    /// <param name="endAction"></param>
    public void SaveJsonFlatFile(List<MstLiveData> liveDataList, System.Action endAction)
    {
        StartCoroutine(this.SaveJsonFlatFiles(liveDataList, endAction));
    }

    private IEnumerator SaveJsonFlatFiles(List<MstLiveData> liveDataList, System.Action endAction)
    {
        string file_path = "midi/";
        string serverPath = Path.Combine("https://dev-assets.example/assets", file_path);

        foreach (MstLiveData liveData in liveDataList)
        {
            string file_name = liveData.jsonFileName;

            Debug.Log("server:" + serverPath + file_name + "?" + Time.time);
            WWW www = new WWW(serverPath + file_name + "?" + Time.time);
            yield return www;
            // Each successful download is parsed into getScore, replacing the previous one, so
            // only the last successful sequence remains. endAction runs even when every download
            // fails.
            if (www.error == null || www.error.Length == 0)
            {
                AppDebug.Log("From.ServerFile", "Develop");
                string decodString = UtilSecurity.DecryptionString(www.text, APP_CONFIG.SECURITY.DECRYPTOR_TRANSFORM);
                this.getScore = OtoJsonContainer.ExtractEventSequenceFromMiniJson(decodString);
            }
        }
        if (endAction != null)
        {
            endAction();
        }
    }
}
