/*
 * Sound settings page with BGM, SE and voice volume sliders, their number labels, test buttons and
 * a reset button. Volumes are stored in Cache.kvsOption as fractions of each slider's maxValue:
 * SetSoundOption scales them up to slider positions, and the change handlers divide back down,
 * store the result and have AppAudioManager re-read volumes.
 */
using UnityEngine;
using Syrobex;
using static AppDefine;
using UnityEngine.UI;

public class SoundOptionView : PrefabBehaviour {
    [SerializeField, DisplayName("BGM 音量値")] Text txtBgmVol;
    [SerializeField, DisplayName("BGM 音量slider")] Slider bgmVolSlider;
    [SerializeField, DisplayName("BGM 再生ボタン")] ButtonComponent btnPlayBgm;
    [SerializeField, DisplayName("SE 音量値")] Text txtSeVol;
    [SerializeField, DisplayName("SE 音量slider")] Slider seVolSlider;
    [SerializeField, DisplayName("SE 再生ボタン")] ButtonComponent btnPlaySe;
    [SerializeField, DisplayName("voice 音量値")] Text txtVoiceVol;
    [SerializeField, DisplayName("voice 音量slider")] Slider voiceVolSlider;
    [SerializeField, DisplayName("voice 再生ボタン")] ButtonComponent btnPlayVoice;
    [SerializeField, DisplayName("デフォルトに戻すボタン")] ButtonComponent btnReset;
    /// <summary>
    /// Set while a test voice plays and cleared by the playback's completion callback, so repeated
    /// taps do not start overlapping voices.
    /// </summary>
    bool voicePlaying = false;

    void Awake() {
        btnReset.SetBtnInit(ResetOptions);
        btnPlayBgm.SetBtnInit(OnBtnPlayBgm);
        btnPlaySe.SetBtnInit(OnBtnPlaySe);
        btnPlayVoice.SetBtnInit(OnBtnPlayVoice);
    }

    public void SetSoundOption() {
        // Example: bgmVolume 0.8 with maxValue 10 puts the slider at 8 and the label reads 8.
        bgmVolSlider.SetValue(Cache.kvsOption.bgmVolume * bgmVolSlider.maxValue);
        txtBgmVol.SetLabel(bgmVolSlider.value.ToString());
        seVolSlider.SetValue(Cache.kvsOption.seVolume * seVolSlider.maxValue);
        txtSeVol.SetLabel(seVolSlider.value.ToString());
        voiceVolSlider.SetValue(Cache.kvsOption.voiceVolume * voiceVolSlider.maxValue);
        txtVoiceVol.SetLabel(voiceVolSlider.value.ToString());
    }

    public void OnBgmVolChanged() {
        txtBgmVol.SetLabel(bgmVolSlider.value.ToString());
        // Inverse of SetSoundOption: slider 8 of 10 is stored as 0.8, then InitVolume applies the
        // new level.
        Cache.kvsOption.bgmVolume = bgmVolSlider.value / bgmVolSlider.maxValue;
        ContentsBehaviour<AppAudioManager>.Instance.InitVolume();
    }

    public void OnSeVolChanged() {
        txtSeVol.SetLabel(seVolSlider.value.ToString());
        Cache.kvsOption.seVolume = seVolSlider.value / seVolSlider.maxValue;
        ContentsBehaviour<AppAudioManager>.Instance.InitVolume();
    }

    public void OnVoiceVolChanged() {
        txtVoiceVol.SetLabel(voiceVolSlider.value.ToString());
        Cache.kvsOption.voiceVolume = voiceVolSlider.value / voiceVolSlider.maxValue;
        ContentsBehaviour<AppAudioManager>.Instance.InitVolume();
    }

    void OnBtnPlayBgm() {
        AppDebug.Log("OnBtnPlayBgm", "Develop");
    }

    void OnBtnPlaySe() {
        AppDebug.Log("OnBtnPlaySe", "Develop");
        ContentsBehaviour<AppAudioManager>.Instance.PlaySe(1, Cache.CACHE_TYPE.PANEL);
    }

    void OnBtnPlayVoice() {
        AppDebug.Log("OnBtnPlayVoice", "Develop");
        if(false == voicePlaying) {
            voicePlaying = true;
            // Any voice already playing is stopped before a random voice of the welcome character
            // is requested.
            ContentsBehaviour<AppAudioManager>.Instance.StopVoice();
            AppAudioManager.PlayRandomVoiceByType(Cache.user.param.welcomeChara, 5201, () => voicePlaying = false);
        }
    }

    /// <summary>
    /// Restores the defaults in the cache first, then re-reads them so the sliders and labels
    /// match.
    /// </summary>
    public void ResetOptions() {
        Cache.kvsOption.ResetSound();
        SetSoundOption();
    }
}
