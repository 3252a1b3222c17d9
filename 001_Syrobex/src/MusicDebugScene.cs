/*
 * Music test scene. Awake sets a high frame rate and sets up the modal manager when it exists.
 * Start waits for the system, opens a loading message, prepares FileManager if needed, then checks
 * login. Login leads to GetTables, which downloads the resource master and then asks the server
 * for the table list. SuccessedGetMasterData stores those names, and AddPreloadResource reads
 * them. The list is therefore filled before IEStartAction preloads and closes the message.
 */
using UnityEngine;
using System.Collections;
using Syrobex;
using System;
using System.Collections.Generic;

/// <summary>
/// 楽曲テスト用シーン
/// </summary>
public class MusicDebugScene : AppScene
{
    #region variable

    /// <summary>
    /// Table names from the getTables response. The list starts empty, so AddPreloadResource adds
    /// nothing until that response arrives.
    /// </summary>
    List<String> targetTableList = new List<String>();

    #endregion

    #region method

    protected override void Awake()
    {
        base.Awake();
        SettingFPS(FPS_TYPE.HIGH);

        if (ContentsBehaviour<ModalMonoManager>.Instance != null)
        {
            if (vlModal != null)
            {
                ContentsBehaviour<ModalMonoManager>.Instance.Init(this.vlModal.camera, this.vlModal.canvas, this.vlModal.canvasTransform);
            }
        }
    }

    /// <summary>
    /// Waits for SyrobexSystem before touching any singleton. The modal manager is set up again
    /// here without the null checks used in Awake.
    /// </summary>
    IEnumerator Start()
    {
        while (!SyrobexSystem.IsInitialized) { yield return 0; }

        //シーン外で行われる通信をシーンに表示
        ContentsBehaviour<AccessMonoManager>.Instance.Init(this.vlModal.canvasTransform);
        ContentsBehaviour<ModalMonoManager>.Instance.Init(this.vlModal.camera, this.vlModal.canvas, this.vlModal.canvasTransform);

        //Retry用
        ModalMonoManager.OpenMessageModal(string.Empty, "読み込み中");

        if (!FileManager.Instance.isReady)
        {
            AppDebug.Log("InitIE", "Develop");
            yield return StartCoroutine(FileManager.Instance.InitIE(SyrobexSystem.Instance));
        }

        // StartLogin is handed to CheckLogin as its callback, so login starts only after that
        // check.
        LoginManager.CheckLogin(StartLogin);
    }

    void StartLogin()
    {
        // GetTables is the success callback. The bool callback that MainScene uses in this
        // position is null here.
        LoginManager.instance.LoginStart(Access.LOADER_TYPE.DownloadProgress, GetTables, null, false);
    }

    void GetTables()
    {
        // Runs after the resource master download finishes. Only then is the table list requested.
        ResourceDownLoad dlLoader = new ResourceDownLoad(delegate (AccessKeeper _keeper) {
            RequestApiAccess(
               "system/master/getTables",
               new Dictionary<object, object>(),
               SuccessedGetMasterData,
               null
               );
        }
        );
        dlLoader.downloadMessage = "システムデータのダウンロードを行います";
        dlLoader.isCantCancel = true;
        dlLoader.AddResourceMaster(true, true);//再更新を踏みたくない
        ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(dlLoader, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
    }

    void SuccessedGetMasterData(ServerAccess access, AppData appData)
    {
        // A new list is made on each response, so a repeated call replaces the names instead of
        // appending duplicates.
        targetTableList = new List<String>();

        foreach (AppData appData_ in appData["action"].getArray)
        {
            targetTableList.Add((string)appData_);
        }

        StartCoroutine(IEStartAction());
    }

    IEnumerator IEStartAction()
    {
        yield return StartCoroutine(ResourcePreLoad(false));
        // Closes every modal, including the loading message opened in Start.
        ContentsBehaviour<ModalMonoManager>.Instance.HideModalAll(null);
    }

    protected override void AddPreloadResource(ref ResourceDownLoad preDownloader)
    {
            // Each name becomes one DbJson entry. An empty list adds no downloads.
            foreach(var tableName in targetTableList)
            {
                preDownloader.AddDbJson(tableName);
            }
    }

    #endregion
}
