/*
 * Shows a notice that a song difficulty is unlocked. It fills the song panel and a message built
 * from the song and difficulty names, then runs a caller-supplied action after the modal's own
 * cancel handling.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LiveReleaseModalController : ModalController
{
    [SerializeField]
    private MusicDataView musicDataView;
    [SerializeField]
    private Text txtReleaseLive;

    //閉じた後の処理
    private Action closeAction = null;


    /// <summary>
    /// 解放した楽曲のデータを設定
    /// </summary>
    /// <param name="liveData">Live data.</param>
    public void SetData(MstLiveData liveData,Action _closeAction)
    {
        closeAction = _closeAction;
        if(musicDataView != null) {
            musicDataView.Init(liveData.music);
        }
        // difficultyId is used as an index into AppDefine.difficultyNames.
        txtReleaseLive.SetLabel(string.Format("{0}の{1}が解放されました！",liveData.music.musicName,AppDefine.difficultyNames[liveData.difficultyId]));
    }

    /// <summary>
    /// 閉じた後の処理の注入
    /// </summary>
    public override void OnCancelButton()
    {
        // The base cancel runs first, then the stored close action if one was given.
        base.OnCancelButton();
        if(closeAction != null)
        {
            closeAction();
        }
    }

}
