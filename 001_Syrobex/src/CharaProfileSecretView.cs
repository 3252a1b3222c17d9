/*
 * Shows a character's secret profiles as a scrollable list and, when one is read, swaps the list
 * for a detail pane with title, body and optional voice playback. SetData builds the backing list
 * from master entries released by default plus the user's own secret profiles for that character,
 * and starts voice downloads for them. ViewActionWillApper then resets to the list pane and
 * creates one CharaSecretListView per entry. Each row calls back into ReadBtnTapped or
 * ReleaseCondiBtnTapped, and ReadBtnTapped stores the selection and voice that OnVoiceBtnTapped
 * and PlayVoice use later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラ秘密View.
/// 秘密のリストと文章から構成される.表示している文章の要素が鳴る.
/// </summary>
public class CharaProfileSecretView : CharaProfileContentView
{
    //解放条件を含めたリスト画面のGmo
    [SerializeField] DataViewListScrollComponent itemDataViewList;

    [SerializeField]
    [DisplayName("秘密リストview")]
    GameObject secretListView;

    [SerializeField]
    [DisplayName("詳細内容")]
    GameObject detailView;

    [SerializeField]
    [DisplayName("詳細タイトル")]
    Text txtTitle;

    [SerializeField]
    [DisplayName("詳細コンテンツ")]
    Text txtContent;

    [SerializeField]
    [DisplayName("詳細のボイスボタン")]
    ButtonComponent btnVoice;

    //表示されているデータ
    MstCharaProfileData selectedData;

    MstVoiceData profileVoice;

    //読まれたプロフィールを通知する
    public Action<MstCharaProfileData> callback;

    //秘密キャラプロフィールのデータ郡
    private List<UserCharaProfile> list = new List<UserCharaProfile>();

    /// <summary>
    /// Reads activeInHierarchy, so this is also false while any parent of the detail pane is
    /// inactive.
    /// </summary>
    public bool showingDetail {
        get {
            return detailView.activeInHierarchy;
        }
    }

    /// <summary>
    /// Keeps the two panes mutually exclusive: one is shown and the other hidden.
    /// </summary>
    public void showDetailView(bool showDetail)
    {
        detailView.SafeActive(showDetail);
        secretListView.SafeActive(!showDetail);
    }

    /// <summary>
    /// Starts on the list pane and wires the voice button before any data arrives.
    /// </summary>
    void Awake()
    {
        InitSetting();
        showDetailView(false);

        btnVoice.SetBtnInit(OnVoiceBtnTapped);
    }

    void InitSetting()
    {
        displayed = false;
        isReady = false;
        isDestory = false;
        isAutoInActive = true;
    }

    public override void SetData(MstCharaData data, bool isDebug = false)
    {
        // Cleared first so that repeated calls, for example for another character, don't pile up
        // rows.
        list.Clear();
        //リリースされているマスターのキャラプロフィールデータを作成し追加
        //その後拡張ユーザーデータリストと統合、リスト作成
        foreach (KeyValuePair<int, MstCharaProfileData> item in Cache.mst.charaProfile)
        {
            // A master entry is used only if it is released by default, belongs to this character
            // and has the Secret type; each match is wrapped in a new UserCharaProfile.
            if (item.Value.isDefaultReleased
                && item.Value.charaId == data.charaId
                && item.Value.type == (int)CharaProfileContentType.Secret)
            {
                UserCharaProfile charaProfile = new UserCharaProfile(item.Value);
                list.Add(charaProfile);
            }
        }

        // User-held profiles with the same character and Secret type are appended after the master
        // ones; user entries without profileData are skipped.
        foreach (KeyValuePair<int, UserCharaProfile> item in Cache.user.charaProfile)
        {
            if (item.Value.profileData != null
                && item.Value.profileData.charaId == data.charaId
                && item.Value.profileData.type == (int)CharaProfileContentType.Secret)
            {
                list.Add(item.Value);
            }
        }

        //今回に渡すリストに存在する秘密プロフィールのボイスデータ郡をダウンロード
        var queue = new Dictionary<int, List<MstVoiceBaseData>>();
        // Voices are grouped by character id so each character gets one download call, and
        // profiles whose voiceId has no voice data add nothing. Every entry was already filtered
        // to data.charaId, so the dictionary ends up with at most one key.
        foreach (var item in list)
        {
            if( item.profileData != null)
            {
                var voice = Cache.mst.GetVoiceData(item.profileData.voiceId);
                if( voice != null)
                {
                    if (!queue.ContainsKey(item.profileData.charaId))
                    {
                        queue.Add(item.profileData.charaId, new List<MstVoiceBaseData>());
                    }
                    queue[item.profileData.charaId].Add(voice);
                }
            }
        }
        foreach (var item in queue)
        {
            VoiceUtility.DownloadVoiceData(item.Key, item.Value);
        }  
    }

    /// <summary>
    /// Rebuilds the rows from the list prepared by SetData, so SetData must run before the view
    /// appears.
    /// </summary>
    protected override void ViewActionWillApper()
    {
        showDetailView(false);

        MakeItemViewList(list);
        base.ViewActionWillApper();
    }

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
            // Each row is created from this prefab path and then passed to InitItemDataView
            // together with its UserCharaProfile.
            string path = "Prefabs/Common/Parts/CharaSecretListView";
            itemDataViewList.InitData<T>(list, path, InitItemDataView);
        }
    }

    //リスト内の項目毎に初期化
    protected void InitItemDataView(PrefabBehaviour prefabComponent, object data)
    {
        //プロフィール詳細のリスト初期化
        CharaSecretListView charaSecretListView = prefabComponent as CharaSecretListView;
        // The prefab must carry a CharaSecretListView; the row reports read taps and
        // release-condition taps back to this view.
        charaSecretListView.SetData(data as UserCharaProfile, ReadBtnTapped, ReleaseCondiBtnTapped);

        charaSecretListView.ViewWillApper();
    }

    //読むボタン押下時
    void ReadBtnTapped(MstCharaProfileData data)
    {
        // Stored so that PlayVoice can look up the character by selectedData.charaId.
        selectedData = data;

        showDetailView(true);

        txtTitle.SetLabel(data.title);
        txtContent.SetLabel(data.content);

        //ボイスの再生準備
        profileVoice = Cache.mst.GetVoiceData(selectedData.voiceId);
        // The voice button appears only when the profile has voice data, and it starts in its
        // not-playing state.
        btnVoice.SafeActive(profileVoice != null);
        btnVoice.State = false;

        // Reading clears the New flag on the user's record and saves it; profiles that have no
        // user record skip this step.
        UserCharaProfile userCharaProfile = Cache.user.GetUserProfileData(data.profileId);
        if (userCharaProfile != null)
        {
            userCharaProfile.isNew = false;
            Cache.user.UpdateCharaProfileOne(userCharaProfile);
        }
        // 読まれたプロフィールを登録する
        callback?.Invoke(data);
    }

    /// <summary>
    /// 秘密ボイスボタン押下時の動作を設定
    /// </summary>
    void OnVoiceBtnTapped()
    {
        // Ignores taps when the selected profile has no voice.
        if (profileVoice == null)
        {
            return;
        }
        //全てのボイスを止める
        ContentsBehaviour<AppAudioManager>.Instance.StopVoice();

        // Other voices are stopped first, and playback is deferred through CallbackWaitForFrame
        // with a count of 1.
        CallbackWaitForFrame(PlayVoice, 1);
    }

    void PlayVoice()
    {
        if (profileVoice == null)
        {
            return;
        }

        // The button shows the playing state until the completion callback passed to PlayVoice
        // resets it.
        btnVoice.State = true;
        //音声を再生して終了時のコールバックを渡す
        AppAudioManager.PlayVoice(Cache.mst.chara[selectedData.charaId], profileVoice,
            () =>
            {
                //終了時の動作を設定
                btnVoice.State = false;
            });
    }

    private void ReleaseCondiBtnTapped(UserCharaProfile data)
    {
        if (data != null)
        {
            // The modal receives the row's profile after it opens; if the controller is not a
            // CharaProfileReleasConditonModalController, no data is set.
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Chara/CharaProfileReleaseConditonModal"), true, (ctrl) => {
                var modalCtrl = ctrl as CharaProfileReleasConditonModalController;
                if (null != modalCtrl)
                {
                    modalCtrl.SetData(data);
                }
            });
        }
    }
}
