/*
 * Shows one song's jacket, title, group, singer, credits and description, plus a tag sprite for
 * solo, duet or group songs, and passes taps to an optional callback. Init stores the data, fills
 * the texts through SetMusicData, loads the jacket and wires the button. The other public methods
 * toggle the NEW, lock and complete markers, or swap in a placeholder title and the default jacket
 * for a song that has never been cleared.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 楽曲情報表示用View
/// </summary>
public class MusicDataView : PrefabBehaviour
{
    /// <summary>
    /// ジャケット画像
    /// </summary>
    [SerializeField]
    private GameImageView jacketImage;

    /// <summary>
    /// 楽曲名が1Byteで空白だった場合に改行に変える処理をするかどうか
    /// </summary>
    [SerializeField]
    [Tooltip("半角スペース関連の処理を使うか否か")]
    private bool useNameOneByteReturn;

    /// <summary>
    /// 表示するMusicName
    /// </summary>
    [SerializeField]
    private Text musicName;

    /// <summary>
    /// 表示するAritst
    /// </summary>
    [SerializeField]
    private Text bandName;

    /// <summary>
    /// 表示するコメント
    /// </summary>
    [SerializeField]
    private Text description;

    /// <summary>
    /// 歌唱者の名前
    /// </summary>
    [SerializeField]
    private Text singerName;

    /// <summary>
    /// 作詞者の名前
    /// </summary>
    [SerializeField]
    private Text lyricistName;

    /// <summary>
    /// 作曲(1行に綴られる場合は作詞作曲)
    /// </summary>
    [SerializeField]
    private Text composerName;

    /// <summary>
    /// NEWアイコン
    /// </summary>
    [SerializeField]
    private GameObject gmoNew;

    /// <summary>
    /// クリック用のボタン
    /// </summary>
    public ButtonComponent btnComp;

    /// <summary>
    /// 決められた楽曲情報
    /// </summary>
    public MstLiveMusicData mstMusicData { get; private set; }

    /// <summary>
    /// 選択された時に呼ばれる
    /// </summary>
    System.Action<MusicDataView> selectAction = null;

    /// <summary>
    /// 未クリア時の楽曲名とジャケット表示切り替え
    /// </summary>
    /// <param name="clearCount"></param>
    public void CheckClearCount(int clearCount)
    {
        // Only a count of exactly 0 changes anything; any other count leaves the labels set by
        // Init.
        if(clearCount == 0)
        {
            musicName.SetLabel(AppTextData.GetText("Live",1020));

            // 標準デフォルトのジャケットを表示
            jacketImage.SetTexture(defaultJacketImage);

        }
    }

    /// <summary>
    /// 楽曲切り替え
    /// </summary>
    /// <remarks>
    ///     決められたMstLiveDataないのMstLiveMusicDataの表示処理。
    ///     ちなみにこれはRANDOM以外の時しか使えません。
    /// </remarks>
    /// <param name="mstMusicData"></param>
    public void Init(MstLiveMusicData mstMusicData, System.Action<MusicDataView> selectAction=null)
    {
        this.mstMusicData = mstMusicData;
        SetMusicData(this.mstMusicData);
        LoadJacketImage(this.mstMusicData);

        // グループ構成タグ画像がある場合
        if (tagImage != null)
        {
            // -1 means the composition type has no tag, and in that case the tag image is hidden.
            int imageIndex = -1;

            switch (this.mstMusicData.groupCompositionType)
            {
                case AppDefine.GROUP_COMPOSITION_FILTER_BIT.SOLO:        // ソロ
                    imageIndex = 0;
                    break;

                case AppDefine.GROUP_COMPOSITION_FILTER_BIT.DUET:        // デュエット
                    imageIndex = 1;
                    break;

                case AppDefine.GROUP_COMPOSITION_FILTER_BIT.GROUP:       // グループ
                    imageIndex = 2;
                    break;
            }

            if (imageIndex != -1)
            {
                tagImage.gameObject.SafeActive(true);
                // tagSpList needs at least three entries, ordered solo, duet, group.
                tagImage.sprite = tagSpList[imageIndex];
            }
            else
            {
                tagImage.gameObject.SafeActive(false);
            }
        }

        if(btnComp != null)
        {
            // The button is bound before selectAction is stored, but the callback is read only
            // when a tap happens.
            btnComp.BtnInit(OnPushMusicDataView);
        }

        // A null argument removes any callback left from a previous Init.
        this.selectAction = selectAction;
    }

    /// <summary>
    /// 鍵をかける。
    /// </summary>
    /// <param name="isLocked">true:ロックをかける false:解除</param>
    public void DisplayLockedIcon(bool isLocked)
    {
        if (lockedObjects != null)
        {
            foreach (var obj in lockedObjects)
            {
                obj.SafeActive(isLocked);
            }
        }
    }

    /// <summary>
    /// ジャケット画像の読み込み
    /// </summary>
    /// <param name="musicData">jacketImageResource</param>
    private void LoadJacketImage(MstLiveMusicData musicData)
    {
        if(jacketImage == null){return;}
        // Turns on the image view's texture cache before loading the jacket.
        jacketImage.useTexture2DCash = true;
        jacketImage.LoadImageName(musicData.jacketImageResource);
    }

    /// <summary>
    /// MusicDataを渡してMusicDataViewを更新
    /// </summary>
    /// <param name="musicData"></param>
    private void SetMusicData(MstLiveMusicData musicData)
    {
        // 楽曲名
        if (useNameOneByteReturn)
        {
            // Each flag decides, for its own label, whether the half-width space handling is used.
            musicName.SetLabel(musicData.musicName, isMusicNameOneByteReturn);
            bandName.SetLabel(musicData.groupName, isBandNameOneByteReturn);
        }
        else
        {
            musicName.SetLabel(musicData.musicName);
            bandName.SetLabel(musicData.groupName);
        }

        // 歌唱
        singerName.SetLabel(AppTextData.GetText("Live", 1021, musicData.singerName));

        // 説明文
        description.SetLabel(musicData.musicDescription);

        // 作曲と作詞（同じ時はなし）
        if (musicData.lyricistName == musicData.composerName)
        {
            // When lyricist and composer are the same, one combined credit line is shown and the
            // lyricist label is hidden.
            composerName.SetLabel(AppTextData.GetText("Live", 1024, musicData.composerName));

            if (lyricistName != null)
            {
                lyricistName.gameObject.SetActive(false);
            }
        }
        else
        {
            // 作曲・作詞
            composerName.SetLabel(AppTextData.GetText("Live", 1023, musicData.composerName));
            // Different names get separate composer and lyricist lines, and the lyricist label is
            // shown again.
            lyricistName.SetLabel(AppTextData.GetText("Live", 1022, musicData.lyricistName));

            if (lyricistName != null)
            {
                lyricistName.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// ランダム用
    /// </summary>
    /// <param name="musicData"></param>
    private void SetRandomData(MstLiveMusicData musicData)
    {
        // For random data, only the jacket is loaded; the texts are left unchanged.
        LoadJacketImage(musicData);
    }

#region ManualUI

    public void ActivateDataView(bool isActive)
    {
    }

    public void OnPushMusicDataView()
    {
        if (selectAction != null)
        {
            // The view passes itself, so the callback can read mstMusicData from it.
            selectAction(this);
        }
    }

    /// <summary>
    /// 新曲アイコンの表示・削除処理
    /// </summary>
    /// <param name="isNew"></param>
    public void SetNew(bool isNew)
    {
        if (null != gmoNew)
        {
            gmoNew.SetActive(isNew);
        }
    }

    [SerializeField]
    private Texture2D defaultJacketImage;

    /// <summary>
    /// タグ用画像
    /// </summary>
    [SerializeField]
    private Image tagImage;

    /// <summary>
    /// タグ用の画像リスト
    /// </summary>
    [SerializeField]
    private List<Sprite> tagSpList;

    /// <summary>
    /// 全Liveミッション達成時
    /// </summary>
    [SerializeField]
    [DisplayName("全Liveミッション達成時")]
    GameObject gmoComplete;

    /// <summary>
    /// 被せ物・ロックアイコンなど両方
    /// </summary>
    [SerializeField]
    private GameObject[] lockedObjects;

    /// <summary>
    /// 楽曲名の半角スペース自動改行処理を使うか否か
    /// </summary>
    [SerializeField]
    [Tooltip("半角スペース自動改行\nture ON false OFF")]
    bool isMusicNameOneByteReturn = true;

    /// <summary>
    /// バンド名の半角スペース自動改行処理を使うか否か
    /// </summary>
    [SerializeField]
    [Tooltip("半角スペース自動改行\nture ON false OFF")]
    bool isBandNameOneByteReturn = true;

    /// <summary>
    /// 全達成時の表示切り替え
    /// </summary>
    /// <param name="isComplete"></param>
    public void SetComplete(bool isComplete)
    {
        // Shows the complete marker only when every live mission is achieved.
        gmoComplete.SafeActive(isComplete);
    }

#endregion
}
