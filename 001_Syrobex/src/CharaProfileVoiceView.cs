/*
 * Lists a character's profile voices and plays the one whose row is tapped, keeping at most one
 * row marked as playing. SetData stores the character and loads its voice list, and
 * ViewActionWillApper clears playVoiceId and rebuilds the rows. Each row reports taps to
 * OnPushedVoiceButton, which stops current voices, marks the tapped row and queues a download
 * whose callback plays the voice, clears the New flag, logs the play locally and invokes callback.
 * CallbackEndVoice undoes the playing state when the voice ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラボイスView.
/// キャラページのボイスのタブに表示されるプロフィールのボイスリスト.
/// </summary>
public class CharaProfileVoiceView : CharaProfileContentView
{
    //ボイスリスト画面のGmo
    [SerializeField] DataViewListScrollComponent itemDataViewList;

    /// <summary>
    /// This mask is switched off briefly while rows rebuild, so that leftover scroll contents are
    /// not drawn, and is then restored.
    /// </summary>
    [SerializeField] UnityEngine.UI.RectMask2D targetMask;

    //選択しているボイス画面のGmo
    CharaVoiceListView selView;

    //再生したキャラボイスのidを通知する
    public Action<int> callback;

    //キャラデータ
    MstCharaData mstCharaData;

    //再生中のボイス
    int playVoiceId;

    //キャラボイスのデータ郡
    List<MstVoiceData> list = new List<MstVoiceData>();

    /// <summary>
    /// 初回生成時呼び出し
    /// </summary>
    void Awake()
    {
        InitSetting();
    }

    /// <summary>
    /// 初期設定
    /// </summary>
    void InitSetting()
    {
        displayed = false;
        isReady = false;
        isDestory = false;
        isAutoInActive = true;
    }

    public override void SetData(MstCharaData data, bool isDebug = false)
    {
        //ボイスデータをキャラIDからもってく
        mstCharaData = data;
        // Replaces the list rather than merging into it, so the list reflects only the last
        // character passed in.
        list = Cache.mst.GetVoiceByCharaProfileVoice(data.charaId);
    }

    /// <summary>
    /// 表示アニメ前
    /// </summary>
    protected override void ViewActionWillApper()
    {
        // Zero is also the value CallbackEndVoice uses for "nothing playing", so rebuilt rows
        // start without a play icon unless a voice id is matched.
        playVoiceId = 0;
        MakeItemViewList(list);
        base.ViewActionWillApper();
    }

    /// <summary>
    /// 非表示アニメ後動作
    /// </summary>
    protected override void ViewActionWillDisappear()
    {
        ViewDidDisappear();
    }

    /// <summary>
    /// リストに表示する項目を生成します。
    /// </summary>
    protected void MakeItemViewList<T>(List<T> list) where T : class
    {
        //リストビューの数を調整
        if (itemDataViewList != null)
        {
            string path = "Prefabs/Common/Parts/CharaVoiceListView";
            itemDataViewList.InitData<T>(list, path, InitItemDataView);
        }

        //リスト表示子にスクロールの表示が残るためマスクを一旦切る
        if (targetMask != null && targetMask.enabled == true) {
            targetMask.enabled = false;
            CallbackWaitForFrame(() =>
            {
                targetMask.enabled = true;
            }, 2);
        }
    }

    /// <summary>
    /// リスト内の項目毎に初期化します。
    /// </summary>
    protected void InitItemDataView(PrefabBehaviour prefabComponent, object data)
    {
        CharaVoiceListView charaVoiceListView = prefabComponent as CharaVoiceListView;
        charaVoiceListView.SetData(data as MstVoiceData, OnPushedVoiceButton);
        // A rebuilt row that matches playVoiceId shows the play icon and becomes selView, so the
        // playing state survives a rebuild of the list.
        bool isPlaying = charaVoiceListView.mVoiceData.voiceId == playVoiceId;
        charaVoiceListView.ChangePlayStateIcon(isPlaying);
        if (isPlaying)
        {
            selView = charaVoiceListView;
        }

        charaVoiceListView.ViewWillApper();
    }

    void OnPushedVoiceButton(CharaVoiceListView view)
    {
        //一旦全部のボイスを止める
        ContentsBehaviour<AppAudioManager>.Instance.StopVoice();

        //もし選んでいるものがNullじゃないならtrue
        if (null != selView)
        {
            // The previous row goes back to its waiting icon before the new row is marked.
            selView.ChangePlayStateIcon(false);
        }

        //ボイスを再生
        selView = view;
        view.ChangePlayStateIcon(true);
        //再生セルの取得
        MstVoiceData voiceData = view.mVoiceData;
        // Recorded so that rows rebuilt in InitItemDataView can find the playing one.
        playVoiceId = voiceData.voiceId;

        //再生ボイスのキャラの音声パックを探して再生
        var download = new ResourceDownLoad((AccessKeeper _keeper) =>
        {
            //ボイスを再生して終了時にトラック表示リセット
            AppAudioManager.PlayVoice(mstCharaData, voiceData.resourceId, CallbackEndVoice);

            //ボイスを聞いたのでNewを外す
            UserCharaVoice userCharaVoice = Cache.user.GetUserCharaVoiceData(voiceData.voiceId);
            // The New flag is cleared and saved only when a user record exists and is still
            // flagged new.
            if( userCharaVoice != null && userCharaVoice.isNew)
            {
                userCharaVoice.isNew = false;
                Cache.user.UpdateCharaVoiceOne(userCharaVoice);
            }

            VoiceLog(voiceData);

            // 再生したボイスを登録する
            callback?.Invoke(voiceData.voiceId);
        });
        // Adds this character's voice file set to the download; AccessKeeperSet runs it, and the
        // callback given to ResourceDownLoad plays the voice when it is called.
        download.AddVoiceResource(mstCharaData.charaId, voiceData.fileSetId, false, AppCriAtom.BIND_TYPE.TEMP);

        ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(
            download,
            Access.LOADER_TYPE.DownloadProgress,
            Access.LOADER_TYPE.DownloadProgress);
    }

    /// <summary>
    /// ボイス再生終了した際の初期化
    /// </summary>
    void CallbackEndVoice()
    {
        //再生終了時に番号を空に
        playVoiceId = 0;

        // Clears the selection so a later tap doesn't reset a row that is no longer playing.
        if (null != selView)
        {
            selView.ChangePlayStateIcon(false);
            selView = null;
        }
    }

    /// <summary>
    /// 一覧画面で、キャラクターの再生ボタンを押した場合
    /// </summary>
    /// <param name="voiceData">再生するボイスする情報</param>
    void VoiceLog(MstVoiceData voiceData)
    {
        //ローカルにログを残す
        CharaVoicePlayData playData = new CharaVoicePlayData(voiceData.chara.charaId, voiceData.voiceId, AppDateTime.Now);
        // Each play is appended to local storage as a CharaVoicePlayData stamped with
        // AppDateTime.Now.
        AppKvsManager.local.AddCharaVoicePlayData(playData);
    }
}
