/*
 * Builds, or hands off, the list of resources the story scenes need. CreateDownloadList seeds the
 * image list from the story, chapter, work, character-group and still masters, collects every
 * nonzero scene ID, then fetches the scenario texts one by one. Each scenario is parsed into
 * sequence records keyed by scene. After the last one, the private CreateDownloadList scans those
 * records for costume bundles, voices, BGM, SE and images, and then the completion callback runs.
 * resourceList exposes the five lists under fixed keys. DownloadFromListText instead hands a bulk
 * drama download to the access manager and sets the user's downloaded flag on completion.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MiniJSON;

/// <summary>
/// リソースダウンロードクラス
/// </summary>
public class DramaResourceDownloader : MonoBehaviour
{
    /// <summary>終了コールバック</summary>
    private Action callback;

    /// <summary>キャンセルコールバック</summary>
    private Action cancelCallback;

    /// <summary>シーンIDリスト</summary>
    private List<int> sceneIds = new List<int>();
    /// <summary>シナリオシートデータ</summary>
    private IDictionary<int, IDictionary<int, MstAdvSequenceData>> senarioSequenceData = new Dictionary<int, IDictionary<int, MstAdvSequenceData>>();

    //リソースリスト
    private List<string> imageList = new List<string>();
    /// <summary>
    /// Voice cue sheet paths in the form voice/{prefix}_voice_{NNN}.acb.
    /// </summary>
    private List<string> voiceList = new List<string>();
    /// <summary>
    /// BGM paths in the form bgm/{name}.acb, including the default adventure BGM that is always
    /// added.
    /// </summary>
    private List<string> bgmList = new List<string>();
    /// <summary>
    /// SE paths in the form se/se_{NNN}.acb.
    /// </summary>
    private List<string> seList = new List<string>();
    /// <summary>
    /// Character prefab paths taken from the costume master for each actor found in the scenarios.
    /// </summary>
    private List<string> assetBundleList = new List<string>();
    
    #region Property

    /// <summary>リソースリスト</summary>
    public Dictionary<string, List<string>> resourceList { get; private set; }

    #endregion

    #region Function

    /// <summary>
    /// Clears only the scenario map; the five lists keep their entries and sceneIds is left as is.
    /// A new dictionary wraps the same list objects, so resourceList shows every later addition.
    /// </summary>
    private void Initialize()
    {
        senarioSequenceData.Clear();
        resourceList = new Dictionary<string, List<string>>();
        resourceList.Add("image", imageList);
        resourceList.Add("voice", voiceList);
        resourceList.Add("bgm", bgmList);
        resourceList.Add("se", seList);
        resourceList.Add("assetBundle", assetBundleList);
    }

    /// <summary>
    /// リスト記載の全リソースをDLさせる
    /// </summary>
    /// <param name="callback">完了コールバック</param>
    /// <param name="cancelCallback">キャンセルコールバック</param>
    public void DownloadFromListText(Action callback, Action cancelCallback)
    {
        this.callback = callback;
        this.cancelCallback = cancelCallback;

        // On completion the stored callback runs first, then the user's drama-downloaded flag is
        // set.
        ResourceDownLoad load = new ResourceDownLoad((AccessKeeper kp) => {this.callback(); AppKvsManager.user.isDramaDownloaded = true;});
        load.downloadMessage = "ドラマ閲覧に必要な全てのリソースを一括DLします。\n\n" +
                                "キャンセルした場合、閲覧の際に必要なリソースを\n" +
                                "DLしてドラマを閲覧します（1話あたり0~10MBほど）。\n" +
                                "後ほど一括DLすることも可能です\n";
        
        // The resources come from AddDramaResource on the loader, not from the lists built by
        // CreateDownloadList.
        load.AddDramaResource();
        load.SetCancelCallback(this.cancelCallback);
        // The request runs through the access manager; completion comes back through the lambda
        // given to the loader above.
        ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(load,
                                Access.LOADER_TYPE.Download, Access.LOADER_TYPE.DownloadProgress);
    }

    /// <summary>
    /// ダウンロードリスト作成
    /// </summary>
    /// <param name="callback">完了コールバック</param>
    /// <param name="cancelCallback">キャンセルコールバック</param>
    public void CreateDownloadList(Action callback, Action cancelCallback)
    {
        // Both callbacks are stored, but only callback is invoked in this path, after the last
        // scenario has been processed.
        this.callback = callback;
        this.cancelCallback = cancelCallback;

        //変数初期化
        Initialize();

        //--------------------------------------
        // MstMainStory から画像を取り出す
        //--------------------------------------
        //デフォルト背景画像
        imageList.Add("drama/story_bg.png");
        //script取得するScenarioIdを取り出して、webからのDLリストに突っ込む
        foreach (MstMainStoryData mst in Cache.mst.MainStoryData.Values)
        {
           // Stories with sceneId 0 are skipped. A scene shared by several stories is queued once
           // per story, and SetScequenceData merges the repeated responses.
           if (mst.sceneId != 0)
            {
                sceneIds.Add(mst.sceneId);
            }
        }

        //固定ページ分のイメージを追加
        foreach (MstMainStoryChapterData mst in Cache.mst.MainStoryChapterData.Values)
        {
            //章一覧とイベント章一覧は固定
            if ((mst.workId == 1000) || (mst.workId == 2000))
            {
                continue;
            }

            // Each image is added once; the Contains checks keep the list free of duplicates
            // across all masters.
            if (!imageList.Contains(mst.bgResource))
            {
                imageList.Add(mst.bgResource);
            }

            if (!imageList.Contains(mst.iconResource))
            {
                imageList.Add(mst.iconResource);
            }
        }

        foreach (MstMainStoryWorkData mst in Cache.mst.MainStoryWorkData.Values)
        {
            if (!imageList.Contains(mst.bgResource))
            {
                imageList.Add(mst.bgResource);
            }

            if (!imageList.Contains(mst.logoResource))
            {
                imageList.Add(mst.logoResource);
            }

            if (!imageList.Contains(mst.teamResource))
            {
                imageList.Add(mst.teamResource);
            }
        }

        foreach (MstCharaGroupData mst in Cache.mst.charaGroup.Values)
        {
            if (mst.profileFlg == 1)
            {
                // Only groups with profileFlg 1 contribute. The button image is skipped for
                // groupIds 4004 and 2001, while their logo and name images are still added.
                if (!imageList.Contains(mst.btnResource) && mst.groupId != 4004 && mst.groupId != 2001)
                {
                    imageList.Add(mst.btnResource);
                }

                if (!imageList.Contains(mst.logoWhiteResource))
                {
                    imageList.Add(mst.logoWhiteResource);
                }

                if (!imageList.Contains(mst.nameImgResource))
                {
                    imageList.Add(mst.nameImgResource);
                }
            }
        }

        // Still data is grouped in lists, and each still's list image name is collected.
        foreach (List<MstMainStoryStillData> stillDataList in Cache.mst.stillData.Values)
        {
            foreach (MstMainStoryStillData stillData in stillDataList)
            {
                if (!imageList.Contains(stillData.stillListImageName))
                {
                    imageList.Add(stillData.stillListImageName);
                }
            }
        }

        // Starts the scenario fetch chain; the list is finished and callback invoked only when the
        // last response is handled. With no queued scene ID no request is made and callback is not
        // invoked.
        RequestScenario();
    }

    /// <summary>
    /// シナリオリクエスト
    /// </summary>
    private void RequestScenario()
    {
        // Scenarios are fetched one at a time, the ID at the front of sceneIds; each completion
        // removes its ID and requests the next one.
        if (ContentsBehaviour<AccessMonoManager>.Instance != null && sceneIds != null && sceneIds.Count > 0)
        {
            // The ID is captured for the response handler, which treats the response as belonging
            // to the front of the queue. This holds because the next request is sent only from the
            // handler.
            int id = sceneIds[0];
            string name = string.Format("scenario_{0}.txt", id);
            ResourceAccess access = new ResourceAccess(DEFINE_FILE.RESOURCE_TYPE.SCENARIO, name,
                (ResourceAccess _access, byte[] _data) =>
                {
                    SetScequenceData(id, _data);
                    if (sceneIds.Count > 0)
                    {
                        sceneIds.RemoveAt(0);
                    }
                    // This only sends the next request; the response comes back later, and the
                    // finished ID has already been removed above.
                    RequestScenario();
                    // True only when this response was for the last scenario, so the final list
                    // build and the callback run once.
                    if (sceneIds.Count == 0)
                    {
                        CreateDownloadList();
                        callback();
                    }
                },
                Access.GiveupReboot,
                Access.ErrorModalTypeRetryCancel
            );
            ContentsBehaviour<AccessMonoManager>.Instance.AccessSet(access, Access.LOADER_TYPE.DownloadProgress);
        }
    }

    /// <summary>
    /// シナリオデータ登録
    /// </summary>
    /// <param name="sceneId">シーンID</param>
    /// <param name="data">シナリオデータ</param>
    private void SetScequenceData(int sceneId, byte[] data)
    {
        // The scenario text is decoded as UTF-8 and converted from CSV into a tree. An array
        // yields one record per row, and a single node yields one record.
        string convertCSV = Encoding.UTF8.GetString(data);
        TreeData csv = AdvUtil.ConvertCSVToTreeData(convertCSV, false);
        IDictionary<int, MstAdvSequenceData> treeData = new Dictionary<int, MstAdvSequenceData>();
        if (csv.isArray)
        {
            foreach (TreeData td in csv.getArray)
            {
                MstAdvSequenceData mstData = new MstAdvSequenceData(td);
                // Within one file a repeated sequenceNo is logged and the later row dropped.
                if (!treeData.ContainsKey(mstData.sequenceNo))
                {
                    treeData.Add(mstData.sequenceNo, mstData);
                }
                else
                {
                    AppDebug.LogError("sequenceData.sequenceNo " + mstData.sequenceNo, "Develop");
                }
            }
        }
        else
        {
            MstAdvSequenceData mstData = new MstAdvSequenceData(csv);
            treeData.Add(mstData.sequenceNo, mstData);
        }

        // If the scene was already loaded, its existing records are kept and the new ones are
        // appended after them.
        if (senarioSequenceData.ContainsKey(sceneId))
        {
            IDictionary<int, MstAdvSequenceData> data2 = senarioSequenceData[sceneId];
            if (data2 == null || data2.Count <= 0)
            {
                senarioSequenceData[sceneId] = treeData;
            }
            else
            {
                // Appended records are renumbered after the existing ones and chained. With 3
                // existing records, two new ones become sequenceNo 4 and 5 with nextSequence 5 and
                // 6. Records whose sceneId is 0 or less are not appended.
                int sequenceNo = data2.Count + 1;
                foreach (KeyValuePair<int, MstAdvSequenceData> item in treeData)
                {
                    if (item.Value.sceneId > 0)
                    {
                        item.Value.sceneId = sceneId;
                        item.Value.sequenceNo = sequenceNo;
                        item.Value.nextSequence = sequenceNo + 1;
                        senarioSequenceData[sceneId].Add(item.Value.sequenceNo, item.Value);
                        sequenceNo++;
                    }
                }
            }
        }
        else
        {
            senarioSequenceData.Add(sceneId, treeData);
        }
    }

    /// <summary>
    /// DLリスト作成
    /// </summary>
    private void CreateDownloadList()
    {
        // Scans every sequence record of every scene. Each resource type is decided per record, so
        // one record can add to several lists.
        foreach (var tmp0 in senarioSequenceData.Values)
        {
            foreach (var data in tmp0)
            {
                //アセットバンドル作成
                MstAdvSequenceData _saveData = data.Value;

                // A record whose actor has costume data adds that costume's prefab path once.
                MstCostumeData costumeData = Cache.mst.GetCostumeData(_saveData.charaActorId);
                if (costumeData != null)
                {
                    string bundle_name = costumeData.charaPrefabPath;
                    if (!assetBundleList.Contains(bundle_name))
                    {
                        assetBundleList.Add(bundle_name);
                    }
                }

                //ボイス作成
                int voicedId;
                // A numeric voice name with an actor resolves through the voice resource data to a
                // file set. The file ID is formatted with three digits, e.g. 7 gives
                // voice/{prefix}_voice_007.acb. A chara with no master data adds nothing.
                if (!string.IsNullOrEmpty(_saveData.voiceName) &&
                    _saveData.charaActor != null && int.TryParse(_saveData.voiceName, out voicedId))
                {
                    MstVoiceResourceData resourceData = new MstVoiceResourceData(voicedId, _saveData.charaActor);

                    MstCharaData mstCharaData = Cache.mst.GetCharaData(_saveData.charaId);
                    if (mstCharaData != null)
                    {
                        int fileId = AppDefine.VOICE_FILE_TYPE.GetUseFileId(resourceData.fileSetId);
                        string acb_name = string.Format("voice/{0}_voice_{1:D3}.acb", mstCharaData.resourcePrefix, fileId);
                        if (!voiceList.Contains(acb_name))
                        {
                            voiceList.Add(acb_name);
                        }
                    }
                }

                // A voice command can list several voices as parameters c1 to cN, where N is the
                // parameter count.
                if (_saveData.commandName == "voice")
                {
                    //複数回再生
                    var paramData = _saveData.parameterData;
                    // With no count, no parameters are read.
                    int count = paramData.Count.HasValue ? paramData.Count.Value : 0;
                    for (int j = 0; j < count; j++)
                    {
                        string key = "c" + (j + 1);
                        if (paramData.ContainsKey(key))
                        {
                            string info = (string)paramData[key];
                            // Each entry is "charaId:voiceId", e.g. "12:345". Entries without
                            // exactly one colon are skipped, and int.Parse throws on a non-numeric
                            // part.
                            string[] tmp1 = info.Split(':');
                            if (tmp1.Length == 2)
                            {
                                //コロンで区切られている前半がキャラID、後半が音声ID
                                int charaId = int.Parse(tmp1[0]);
                                int voiceId1 = int.Parse(tmp1[1]);
                                // Unknown chara IDs are skipped.
                                if (Cache.mst.chara.ContainsKey(charaId))
                                {
                                    MstVoiceResourceData resourceData = new MstVoiceResourceData(voiceId1, Cache.mst.chara[charaId]);

                                    // The file name uses the prefix of the charaId given in the
                                    // parameter.
                                    MstCharaData mstCharaData = Cache.mst.GetCharaData(charaId);
                                    if (mstCharaData != null)
                                    {
                                        int fileId = AppDefine.VOICE_FILE_TYPE.GetUseFileId(resourceData.fileSetId);
                                        string acb_name = string.Format("voice/{0}_voice_{1:D3}.acb", mstCharaData.resourcePrefix, fileId);
                                        if (!voiceList.Contains(acb_name))
                                        {
                                            voiceList.Add(acb_name);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //BGM作成
                if (_saveData.commandName == "bgm")
                {
                    string bgmName = string.Empty;
                    // A bgm parameter takes precedence over bgm_id. With neither, bgmName stays
                    // empty and nothing is added.
                    if (_saveData.parameterData.ContainsKey("bgm"))
                    {
                        bgmName = string.Format("adv_{0}.adb", (string)_saveData.parameterData["bgm"]);
                    }
                    else if (_saveData.parameterData.ContainsKey("bgm_id"))
                    {
                        int bgmId = (int)_saveData.parameterData["bgm_id"];
                        bgmName = string.Format(DEFINE_ADVENTURE.ADV_BGM, bgmId);
                    }
                    string acb_name = string.Format("bgm/{0}.acb", bgmName);
                    if (!string.IsNullOrEmpty(bgmName) && !bgmList.Contains(acb_name))
                    {
                        bgmList.Add(acb_name);
                    }
                }

                //SE作成
                if (_saveData.commandName == "se")
                {
                    // -1 marks no SE. An id parameter is read after name, so it wins when both are
                    // present, and any negative sheet ID is skipped.
                    int seId = -1;
                    if (_saveData.parameterData.ContainsKey("name"))
                    {
                        seId = DEFINE_FILE.GetSeSheetId((string)_saveData.parameterData["name"]);
                    }

                    if (_saveData.parameterData.ContainsKey("id"))
                    {
                        seId = DEFINE_FILE.GetSeSheetId((int)_saveData.parameterData["id"]);
                    }

                    if (seId >= 0)
                    {
                        // E.g. sheet ID 5 gives se/se_005.acb.
                        string acb_name = string.Format("se/se_{0:D3}.acb", seId);
                        if (!seList.Contains(acb_name))
                        {
                            seList.Add(acb_name);
                        }
                    }
                }

                // Image names that are empty or "0" are ignored.
                if (!string.IsNullOrEmpty(_saveData.imageName) && _saveData.imageName != "0")
                {
                    if (!imageList.Contains(_saveData.imageName))
                    {
                        imageList.Add(_saveData.imageName);
                    }
                }
            }
        }

        foreach (var tmp0 in senarioSequenceData.Values)
        {
            foreach (var data in tmp0)
            {
                MstAdvSequenceData _saveData = data.Value;

                if (!string.IsNullOrEmpty(_saveData.imageName) && _saveData.imageName != "0")
                {
                    if (!imageList.Contains(_saveData.imageName))
                    {
                        imageList.Add(_saveData.imageName);
                    }
                }
            }
        }

        //BGMは必ず追加
        string tempBgmName = string.Format(DEFINE_ADVENTURE.ADV_BGM, DEFINE_BGM.ADVENTUER_DEFAULT);
        // Formatted the same way as bgm_id entries, so it matches an entry already added from a
        // scenario and is not duplicated.
        string tmpAcb_name = string.Format("bgm/{0}.acb", tempBgmName);
        if (!bgmList.Contains(tmpAcb_name))
        {
            bgmList.Add(tmpAcb_name);
        }
    }

    #endregion
}
