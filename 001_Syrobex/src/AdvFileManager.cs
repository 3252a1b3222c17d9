/*
 * Downloads the scenario text for a list of scene ids, parses each file into sequence rows keyed
 * by sequence number, then queues the assets those rows reference and reports the finished table.
 * Init resets the table, and RequestScenario fetches the files one at a time, with
 * SetScequenceData parsing each response before the next request. Once the id list is used up,
 * ResoursceDownLoad builds one ResourceDownLoad batch of prefabs, voices, BGM, SE and images.
 * Success passes the table to the caller's callback, and an error shows a modal whose close button
 * runs the error callback. The optional convertAction can redirect a file's rows to another scene
 * id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class AdvFileManager : ContentsBehaviour
{
    /// <summary>
    /// Maps scene id to sequence number to row; the same instance is reused across Init calls and
    /// cleared rather than replaced.
    /// </summary>
    IDictionary<int, IDictionary<int, MstAdvSequenceData>> senarioSequenceData = null;

    Action<IDictionary<int, IDictionary<int, MstAdvSequenceData>>> successedCallback = null;
    Action errorCallback = null;
    Action cancelCallback = null;

    /// <summary>
    /// Given a file's parsed rows, returns the scene id to store them under; when null, the
    /// requested id is used.
    /// </summary>
    public Func<IDictionary<int, MstAdvSequenceData>, int> convertAction = null;

    string[] addDLImagePath;

    public void Init(List<int> sceneIds, Action<IDictionary<int, IDictionary<int, MstAdvSequenceData>>> callback, Action errorCallback, Action cancelCallback, string[] _addDLImagePath = null)
    {
        this.successedCallback = callback;
        this.errorCallback = errorCallback;
        this.cancelCallback = cancelCallback;

        addDLImagePath = _addDLImagePath;

        if (senarioSequenceData == null)
        {
            senarioSequenceData = new Dictionary<int, IDictionary<int, MstAdvSequenceData>>();
        }
        else
        {
            senarioSequenceData.Clear();
        }

        // RequestScenario consumes the list passed in, so the caller's list ends up empty.
        RequestScenario(sceneIds, ResoursceDownLoad);
    }

    void RequestScenario(List<int> sceneIds, Action callback)
    {
        // Each round takes the head id and recurses from its response, so downloads run strictly
        // one after another. When the list is empty or null, or the access manager is missing, the
        // callback fires at once.
        if (ContentsBehaviour<AccessMonoManager>.Instance != null && sceneIds != null && 0 < sceneIds.Count)
        {
            var sceneId = sceneIds[0];
            var fileName = string.Format("scenario_{0}.txt", sceneId);
            sceneIds.RemoveAt(0);

            var access = new ResourceAccess(DEFINE_FILE.RESOURCE_TYPE.SCENARIO, fileName, (_access, _data) =>
            {
                SetScequenceData(sceneId, _data);
                RequestScenario(sceneIds, callback);
            }, Access.GiveupReboot, Access.ErrorModalTypeRetryCancel);
            ContentsBehaviour<AccessMonoManager>.Instance.AccessSet(access, Access.LOADER_TYPE.DownloadProgress);
        }
        else if (callback != null)
        {
            callback();
        }
    }

    void SetScequenceData(int sceneId, byte[] data)
    {
        var message = Encoding.UTF8.GetString(data);
        AppDebug.Log("ResponseSuccessScenario: " + message, "Develop");

        // The file is read as UTF-8 CSV; a file with a single row comes back as a non-array tree.
        TreeData scenarioList = AdvUtil.ConvertCSVToTreeData(message, false);
        IDictionary<int, MstAdvSequenceData> sequenceList = new Dictionary<int, MstAdvSequenceData>();

        if (scenarioList.isArray)
        {
            foreach (AppData l in scenarioList.getArray)
            {
                var sequenceData = new MstAdvSequenceData(l);
                // Rows with a repeated sequence number are logged and dropped, so the first one is
                // kept.
                if (!sequenceList.ContainsKey(sequenceData.sequenceNo))
                {
                    sequenceList.Add(sequenceData.sequenceNo, sequenceData);
                }
                else
                {
                    AppDebug.LogError("sequenceData.sequenceNo " + sequenceData.sequenceNo, "Develop");
                }
            }
        }
        else
        {
            var sequenceData = new MstAdvSequenceData(scenarioList);
            sequenceList.Add(sequenceData.sequenceNo, sequenceData);
        }

        if (convertAction != null)
        {
            // Lets one file's rows be stored under, or merged into, a different scene's entry.
            sceneId = convertAction(sequenceList);
        }

        // When the target scene already has rows, the new ones are appended after them rather than
        // replacing them.
        if (senarioSequenceData.ContainsKey(sceneId))
        {
            var sequenceDic = senarioSequenceData[sceneId];
            if (null == sequenceDic || 0 >= sequenceDic.Count)
            {
                senarioSequenceData[sceneId] = sequenceList;
            }
            else
            {
                // Appended rows are renumbered from Count+1 and chained to the next number. For
                // example, with 5 existing rows, three new rows become 6, 7 and 8, with next set
                // to 7, 8 and 9. Rows with sceneId 0 or less are left out. The existing keys must
                // not already include Count+1 onward, since Dictionary.Add throws on a clash.
                int startNo = (sequenceDic.Count + 1);
                foreach (var l in sequenceList)
                {
                    var sequenceData = l.Value;
                    if (0 < sequenceData.sceneId)
                    {
                        sequenceData.sceneId = sceneId;
                        sequenceData.sequenceNo = startNo;
                        sequenceData.nextSequence = startNo + 1;
                        senarioSequenceData[sceneId].Add(sequenceData.sequenceNo, sequenceData);
                        startNo++;
                    }
                }
            }
        }
        else
        {
            senarioSequenceData.Add(sceneId, sequenceList);
        }
    }

    void ResoursceDownLoad()
    {
        // One batch collects every asset, and the cancel callback lets the user abort the
        // download.
        var downLoadList = new ResourceDownLoad(ResourceDownLoadSuccess, ResponceError);
        downLoadList.SetCancelCallback(cancelCallback);

        foreach (var sequenceList in senarioSequenceData.Values)
        {
            foreach (var l in sequenceList)
            {
                var seqenceData = l.Value;

                //キャラのプレハブのロード
                var costumeData = Cache.mst.GetCostumeData(seqenceData.charaActorId);
                if (null != costumeData)
                {
                    //ロードリストに追加
                    var prefab = costumeData.charaPrefabPath;
                    downLoadList.AddUnityAsset(prefab, false, Cache.CACHE_TYPE.PANEL);
                }

                int voiceNo;
                // A numeric voiceName with a resolved actor queues that actor's voice file set.
                if (!string.IsNullOrEmpty(seqenceData.voiceName) && seqenceData.charaActor != null && int.TryParse(seqenceData.voiceName, out voiceNo))
                {
                    var val = new MstVoiceResourceData(voiceNo, seqenceData.charaActor);
                    downLoadList.AddVoiceResource(seqenceData.charaId, val.fileSetId, true, AppCriAtom.BIND_TYPE.ADVENTURE);
                }

                if (seqenceData.commandName == "voice")
                {
                    var param = seqenceData.parameterData;
                    // The voice command lists speakers as c1 to cN, N being the parameter count,
                    // each written as charaId:voiceId. For example, c1 = 3:105 queues voice 105
                    // for chara 3 if chara 3 is in the master data. Values not in exactly two
                    // parts are skipped, and non-numeric parts make int.Parse throw.
                    int count = ((param.Count == null) ? 0 : param.Count.Value);

                    for (int i = 0; i < count; i++)
                    {
                        var key = "c" + (i + 1);
                        if (param.ContainsKey(key))
                        {
                            var data = (string)param[key];
                            var dataArray = data.Split(':');
                            if (dataArray.Length == 2)
                            {
                                var charaId = int.Parse(dataArray[0]);
                                var voiceId = int.Parse(dataArray[1]);
                                if (Cache.mst.chara.ContainsKey(charaId))
                                {
                                    var val = new MstVoiceResourceData(voiceId, Cache.mst.chara[charaId]);
                                    downLoadList.AddVoiceResource(charaId, val.fileSetId, true, AppCriAtom.BIND_TYPE.ADVENTURE);
                                }
                            }
                        }
                    }
                }

                if (seqenceData.commandName == "bgm")
                {
                    // The file name comes from a bgm name or, failing that, a numeric bgm_id
                    // formatted through ADV_BGM.
                    string bgmfileName = string.Empty;
                    if (seqenceData.parameterData.ContainsKey("bgm"))
                    {
                        bgmfileName = string.Format("adv_{0}.adb", (string)seqenceData.parameterData["bgm"]);
                    }
                    else if (seqenceData.parameterData.ContainsKey("bgm_id"))
                    {
                        int bgmId = (int)seqenceData.parameterData["bgm_id"];
                        bgmfileName = string.Format(DEFINE_ADVENTURE.ADV_BGM, bgmId);
                    }
                    downLoadList.AddAcb("bgm/" + bgmfileName + ".acb", AppCriAtom.BIND_TYPE.ADVENTURE, true);
                }

                if (seqenceData.commandName == "se")
                {
                    int seId = -1;
                    if (seqenceData.parameterData.ContainsKey("name"))
                    {
                        seId = DEFINE_FILE.GetSeSheetId((string)seqenceData.parameterData["name"]);
                    }
                    // id is checked after name, so when both are present id wins; a negative sheet
                    // id queues nothing.
                    if (seqenceData.parameterData.ContainsKey("id"))
                    {
                        seId = DEFINE_FILE.GetSeSheetId((int)seqenceData.parameterData["id"]);
                    }

                    if (seId >= 0)
                    {
                        // The sheet id is zero-padded to three digits, so 7 gives se/se_007.acb.
                        downLoadList.AddAcb(string.Format("se/se_{0:D3}.acb", seId), AppCriAtom.BIND_TYPE.ADVENTURE, false);
                    }
                }

                // An empty image name or the literal 0 means no image.
                if (!string.IsNullOrEmpty(seqenceData.imageName) && seqenceData.imageName != "0")
                {
                    downLoadList.AddImage(seqenceData.imageName, false, false, Cache.CACHE_TYPE.PANEL);
                }
            }
        }

        foreach (var list in senarioSequenceData.Values)
        {
            foreach (var l in list)
            {
                if (!string.IsNullOrEmpty(l.Value.imageName) && l.Value.imageName != "0")
                {
                    downLoadList.AddImage(l.Value.imageName, false, false, Cache.CACHE_TYPE.PANEL);
                }
            }
        }

        // Extra image paths given to Init are queued unchanged.
        if (addDLImagePath != null)
        {
            for (int i = 0; i < addDLImagePath.Length; i++)
            {
                downLoadList.AddImage(addDLImagePath[i], false, false, Cache.CACHE_TYPE.PANEL);
            }
        }

        // The default adventure BGM is always queued, even when no row names a BGM.
        var defaultBgmId = string.Format(DEFINE_ADVENTURE.ADV_BGM, DEFINE_BGM.ADVENTUER_DEFAULT);
        downLoadList.AddAcb("bgm/" + defaultBgmId + ".acb", AppCriAtom.BIND_TYPE.ADVENTURE, false);

        // Starts the batch; ResourceDownLoadSuccess or ResponceError follows.
        ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(downLoadList, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
    }

    public void ResourceDownLoadSuccess(AccessKeeper accessKeeper)
    {
        RegisterVoiceFile();

        if (successedCallback != null)
        {
            // The caller receives the same dictionary instance this manager keeps, so a later Init
            // clears the caller's copy too.
            successedCallback(senarioSequenceData);
        }
    }

    void RegisterVoiceFile()
    {
    }

    void ResponceError(Access access)
    {
        ViewErrorModal(DEFINE_MESSAGE.STORY.DOWN_LOAD_ERROR_MESSAGE);
    }

    void ViewErrorModal(string message)
    {
        // The single close button runs ExecCallBack, so the error callback fires only after the
        // user dismisses the modal.
        var openCallback = new BtnOption("閉じる", 1, ExecCallBack);

        ModalMonoManager.OpenMessageModal(string.Empty, message, BTN_TYPE.CLOSE, null, openCallback, TextAnchor.MiddleCenter);
    }

    void ExecCallBack()
    {
        if (errorCallback != null)
        {
            errorCallback();
        }
    }
}
