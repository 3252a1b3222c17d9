/*
 * Shows one row of the secret profile list: the title and either the released or the not-released
 * layout, plus voice and New markers when released. SetData stores the profile and two callbacks
 * from the owning list. The Read button looks up the master profile again and passes it to the
 * read callback, and the release-condition button passes the stored UserCharaProfile to its
 * callback. The buttons are wired in Awake but act only once SetData has supplied callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラプロフィールの内、秘密プロフィールのリストView.
/// キャラ秘密プロフィールのリストの一つの項目. 
/// 解放状況によって項目内容が内開示されてないかされているかで変わる.
/// </summary>
public class CharaSecretListView : PrefabBehaviour
{
    //プロフィールのタイトル
    [SerializeField]
    [DisplayName("タイトル")]
    Text titleText;

    [SerializeField]
    [DisplayName("解放された時に表示する項目")]
    GameObject gmoRealeasd;

    [SerializeField]
    [DisplayName("解放されてない時に表示する項目")]
    GameObject gmoNotReleased;

    [SerializeField]
    [DisplayName("ボイス画像")]
    GameObject gmoVoice;

    //読むボタン
    [SerializeField]
    [DisplayName("読むボタン")]
    ButtonComponent btnRead;

    //解放条件ボタン
    [SerializeField]
    [DisplayName("解放条件ボタン")]
    ButtonComponent btnReleaseCondi;

    [SerializeField]
    [DisplayName("New")]
    GameObject gmoNew;

    //読むボタンを押した時の動作
    Action<MstCharaProfileData> callBackRead;

    //解放条件ボタン押下時の動作
    Action<UserCharaProfile> callBackReleaseConditon;

    //キャラプロフィール
    UserCharaProfile profileData;


    /// <summary>
    /// Start this instance.
    /// </summary>
    void Awake()
    {
        btnRead.SetBtnInit(OnBtnReadTapped);
        btnReleaseCondi.SetBtnInit(OnBtnReleaseCondiTapped);
    }

    /// <summary>
    /// 初期化、データ反映
    /// </summary>
    /// <param name="profile">Profile.</param>
    /// <param name="cbRead">Call back read.</param>
    /// <param name="cbReleaseCondition">Call back release conditon.</param>
    public void SetData(UserCharaProfile profile,Action<MstCharaProfileData> cbRead, Action<UserCharaProfile> cbReleaseCondition)
    {
        // A null profile leaves the row, its data and its callbacks as they were.
        if (profile == null)
        {
            return;
        }
        //対象プロフィールデータ
        this.profileData = profile;

        //各コールバック
        callBackRead = cbRead;
        callBackReleaseConditon = cbReleaseCondition;

        bool flg = false;

        // The title comes from this master data, found by profileId, in both branches.
        MstCharaProfileData mstCharaProfile = Cache.mst.GetCharaProfileById(profile.profileId);

        //解放されているか
        if (profileData != null && profileData.isReleased == true)
        {
            gmoRealeasd.SafeActive(true);
            gmoNotReleased.SafeActive(false);
            titleText.SetLabel(mstCharaProfile.title);

            if(null != gmoVoice)
            {
                // The voice marker shows only when the master profile's voiceId resolves to voice
                // data.
                gmoVoice.SafeActive(!(Cache.mst.GetVoiceData(mstCharaProfile.voiceId) == null));
            }

            flg = false;
            if (profile != null)
            {
                flg = profile.isNew;
            }
            gmoNew.SafeActive(flg);
        }
        else
        {
            // Unreleased rows still show the title but hide the released layout; the New marker is
            // left as it was.
            titleText.SetLabel(mstCharaProfile.title);

            gmoRealeasd.SafeActive(false);
            gmoNotReleased.SafeActive(true);
        }
    }

    /// <summary>
    /// 読むボタン押下
    /// </summary>
    void OnBtnReadTapped()
    {
        if (callBackRead != null)
        {
            // Master data is fetched when the button is tapped, and the New marker is hidden here
            // because the owner clears the stored flag.
            MstCharaProfileData data = Cache.mst.GetCharaProfileById(profileData.profileId);
            callBackRead(data);

            if(null != gmoNew)
            {
                gmoNew.SafeActive(false);
            }
        }
    }

    /// <summary>
    /// 解放条件ボタン押下
    /// </summary>
    void OnBtnReleaseCondiTapped()
    {
        if (callBackReleaseConditon != null)
        {
            AppDebug.Log("OnBtnReleaseCondiTapped", "Develop");
            callBackReleaseConditon(profileData);
        }
    }

    /// <summary>
    /// Only the title colour changes.
    /// </summary>
    public void SetThemeColor(Color col)
    {
        titleText.color = col;
    }
}
