/*
 * Runs the pause dialog for a live. InitPauseMenu fills the live data view, wires the OK and
 * cancel buttons, loads the three stored volumes into the sliders and starts the enter animation.
 * The slider handlers store volumes while the sliders move. Closing through OK, cancel or Escape
 * commits the values, plays the exit animation and calls the matching action after a short delay.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OtoPauseMenu : ModalController
{
    // ライブデータビュー.
    public LiveDataView liveDataView;

    // 音量操作.
    public Text musicVolumeText;
    public Slider musicVolumeSlider;
    public Text tapVolumeText;
    public Slider tapVolumeSlider;
    public Text voiceVolumeText;
    public Slider voiceVolumeSlider;
    public OtoTimingSlider timingSlider;
    [DisplayName("TAP音再生ボタン"), SerializeField]
    private ButtonComponent playTapButton = null;

    // ボタン情報.
    private Action okAction;
    private Action cancelAction;

    /// <summary>
    ///  設定画面アイテムの初期化 .
    /// </summary>
    /// <param name="playingStage">Playing stage.</param>
    public void InitPauseMenu(MstLiveData playingStage, Action actionOk, Action actionCancel)
    {

        // The TAP button previews the tap sound at the current setting.
        playTapButton.SetBtnInit(OnButtonPlayTap);

        gameObject.SetActive(true);
        enabled = true;

        // ライブデータビューの初期化.
        if (playingStage != null && liveDataView != null)
        {
            liveDataView.InitLiveDataView(playingStage, null);
        }

        // OKボタンの押下時の処理をセット.
        okAction = actionOk;
        if (decideButton != null)
        {
            decideButton.SetBtnInit(actionOk);
            // A button with no action is disabled rather than left clickable.
            bool state = ((actionOk != null) ? true : false);
            decideButton.State = state;
            decideButton.enabled = state;
        }

        // CANCELボタンの押下時の処理をセット.
        cancelAction = actionCancel;
        if (cancelButton != null)
        {
            cancelButton.SetBtnInit(actionCancel);
            bool state = ((actionCancel != null) ? true : false);
            cancelButton.State = state;
            cancelButton.enabled = state;
        }

        // TAP音量の初期化.
        if (this.tapVolumeSlider)
        {
            // Stored volumes range from 0 to 1 and are scaled to the slider range; for example,
            // 0.8 on a slider with maxValue 100 shows 80. The label shows only the integer part.
            this.tapVolumeSlider.value = Cache.kvsOption.musicSeVolume * this.tapVolumeSlider.maxValue;
            this.tapVolumeText.SetLabel((int)this.tapVolumeSlider.value);
        }

        // 音楽音量の初期化.
        if (this.musicVolumeSlider)
        {
            this.musicVolumeSlider.value = Cache.kvsOption.musicVolume * this.musicVolumeSlider.maxValue;
            this.musicVolumeText.SetLabel((int)this.musicVolumeSlider.value);
        }

        // 音声音量の初期化.
        if (this.voiceVolumeSlider)
        {
            this.voiceVolumeSlider.value = Cache.kvsOption.musicVoiceVolume * this.voiceVolumeSlider.maxValue;
            this.voiceVolumeText.SetLabel((int)this.voiceVolumeSlider.value);
        }


        // 表示タイミング値の初期化
        if (this.timingSlider != null)
        {
            this.timingSlider.InitValue();
        }

        // ２フレーム待ってから入場アニメーション開始.
        this.CallbackWaitForFrame(() => { animatorModal.SetInteger("ModalFlg", 1); }, 2);
    }

    /// <summary>
    /// OKボタン押下.
    /// </summary>
    public void OnPushOk()
    {
        // Disabling the component stops Update, so Escape cannot close the menu a second time.
        enabled = false;
        AppDebug.Log("OnPushOk", "Develop");
        animatorModal.SetInteger("ModalFlg", 2);

        // Values are committed before the callback runs, so the callback sees the new volumes.
        this.CommitValue();

        // The delay lets the exit animation play before the action runs.
        this.CallbackWaitForSeconds(this.okAction, 0.25f);
    }

    /// <summary>
    /// キャンセルボタン押下.
    /// </summary>
    public void OnPushCancel()
    {
        enabled = false;
        AppDebug.Log("OnPushCancel", "Develop");
        animatorModal.SetInteger("ModalFlg", 2);
        // Cancel also keeps slider changes, because it commits the same way OK does.
        this.CommitValue();
        this.CallbackWaitForSeconds(this.cancelAction, 0.25f);
    }

    /// <summary>
    /// 値の反映.
    /// </summary>
    private void CommitValue()
    {
        // TAP音量.
        if (this.tapVolumeSlider)
        {
            // This reverses the mapping in InitPauseMenu: a value of 80 on a slider of 100 stores
            // 0.8.
            Cache.kvsOption.musicSeVolume = this.tapVolumeSlider.value / this.tapVolumeSlider.maxValue;
        }

        // CRI音楽音量.
        if (this.musicVolumeSlider)
        {
            Cache.kvsOption.musicVolume = this.musicVolumeSlider.value / this.musicVolumeSlider.maxValue;
        }

        // CRI音声音量.
        if (this.voiceVolumeSlider)
        {
            Cache.kvsOption.musicVoiceVolume = this.voiceVolumeSlider.value / this.voiceVolumeSlider.maxValue;
        }
    }

    /// <summary>
    /// アニメーションが終了しました.
    /// </summary>
    public override void AnimExited()
    {

    }

    /// <summary>
    /// A slider callback that stores the music volume as soon as the slider moves and refreshes the
    /// label. The SE and voice handlers below do the same for their values.
    /// </summary>
    public void ChangeMusicVolume()
    {
        Cache.kvsOption.musicVolume = this.musicVolumeSlider.value / this.musicVolumeSlider.maxValue;
        this.musicVolumeText.SetLabel((int)this.musicVolumeSlider.value);
    }

    public void ChangeSeVolume()
    {
        Cache.kvsOption.musicSeVolume = this.tapVolumeSlider.value / this.tapVolumeSlider.maxValue;
        this.tapVolumeText.SetLabel((int)this.tapVolumeSlider.value);
    }

    public void ChangeVoiceVolume()
    {
        Cache.kvsOption.musicVoiceVolume = this.voiceVolumeSlider.value / this.voiceVolumeSlider.maxValue;
        this.voiceVolumeText.SetLabel((int)this.voiceVolumeSlider.value);
    }

    private void OnButtonPlayTap()
    {
        // The game config's tap volume is updated first, so the preview plays at the slider's
        // current level.
        OtoGameRunner.Instance.Game.Conf.TapVolume = Cache.kvsOption.musicSeVolume;
        OtoGameRunner.Instance.Game.PlayMarkerSound(OtoJudge.QUALITY.GREAT, OtoInput.TYPE.PRESS);
    }
    private void Update()
    {
        // Escape behaves like OK.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnPushOk();
        }
    }
}
