/*
 * Option modal for the adventure screen that sets text speed, BGM volume and voice volume. Awake
 * wires the buttons and indexes the text-speed toggles by their names, which must be integers. On
 * appear, SetAdvOption copies the stored options into the toggles and sliders, and the welcome
 * character's hero voices are downloaded for the sample button. The change handlers write back
 * into Cache.kvsOption and reapply audio volume. Update keeps replaying the sample text whenever
 * its typewriter stops, so the chosen speed can be seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AdvOptionModalController : ModalController {

    [SerializeField]
    [DisplayName("text speed group")]
    ToggleGroup textGroup = null;

    [SerializeField]
    [DisplayName("text speed left ボタン")]
    ButtonComponent btnTextSpeedLeft = null;

    [SerializeField]
    [DisplayName("text speed right ボタン")]
    ButtonComponent btnTextSpeedRight = null;

    [SerializeField]
    [DisplayName("text speed text")]
    UGUITypeWriterEffect TxtTextSpeed = null;

    [SerializeField]
    [DisplayName("text speed 1 ボタン")]
    ButtonComponent btnTextSpeed1 = null;

    [SerializeField]
    [DisplayName("text speed 2 ボタン")]
    ButtonComponent btnTextSpeed2 = null;

    [SerializeField]
    [DisplayName("text speed 3 ボタン")]
    ButtonComponent btnTextSpeed3 = null;

    [SerializeField]
    [DisplayName("text speed 4 ボタン")]
    ButtonComponent btnTextSpeed4 = null;

    [SerializeField]
    [DisplayName("text speed 5 ボタン")]
    ButtonComponent btnTextSpeed5 = null;

    [SerializeField]
    [DisplayName("BGM 音量値")]
    Text txtBgmVol = null;

    [SerializeField]
    [DisplayName("BGM 音量slider")]
    Slider bgmVolSlider = null;

    [SerializeField]
    [DisplayName("BGM 再生ボタン")]
    ButtonComponent btnPlayBgm = null;

    [SerializeField]
    [DisplayName("voice 音量値")]
    Text txtVoiceVol = null;

    [SerializeField]
    [DisplayName("voice 音量slider")]
    Slider voiceVolSlider = null;

    [SerializeField]
    [DisplayName("voice 再生ボタン")]
    ButtonComponent btnPlayVoice = null;

    [SerializeField]
    [DisplayName("デフォルトに戻すボタン")]
    ButtonComponent btnReset = null;
    /// <summary>
    /// Maps speed level (toggle name parsed as an int) to its toggle; levels must run 1..Count with
    /// no gaps, because left and right step by one.
    /// </summary>
    Dictionary<int, Toggle> dicToggleText = new Dictionary<int, Toggle>();

    /// <summary>
    /// Keeps a second sample voice from starting before the first one's completion callback runs.
    /// </summary>
    bool voicePlaying = false;
    protected override void Awake()
    {
        base.Awake();

        btnPlayBgm.SetBtnInit(OnBtnPlayBgm);
        btnPlayVoice.SetBtnInit(OnBtnPlayVoice);
        btnTextSpeedLeft.SetBtnInit(OnTextSpeedLeft);
        btnTextSpeedRight.SetBtnInit(OnTextSpeedRight);
        btnTextSpeed1.SetBtnInit(() => { });
        btnTextSpeed2.SetBtnInit(() => { });
        btnTextSpeed3.SetBtnInit(() => { });
        btnTextSpeed4.SetBtnInit(() => { });
        btnTextSpeed5.SetBtnInit(() => { });

        var toggles = textGroup.GetComponentsInChildren<Toggle>();
        foreach (var toggle in toggles)
        {
            AppDebug.Log("toggle.name:" + toggle.name, "Develop");
            // int.Parse throws on a toggle whose name is not an integer, and Add throws when two
            // toggles share a name.
            dicToggleText.Add(int.Parse(toggle.name), toggle);
        }
    }
    protected override void ViewActionWillApper()
    {
        SetAdvOption();

        int charaId = Cache.user.param.welcomeCharaId;
        // Fetches the welcome character's ADVHERO voices so that the voice sample button can play
        // one of them.
        var mstVoiceDatas = Cache.mst.GetVoiceListByType(charaId, DEFINE_VOICE_DATA_TYPE.ADVHERO, 0, 0);
        VoiceUtility.DownloadVoiceData(charaId, mstVoiceDatas, null, true);
        base.ViewActionWillApper();
    }

    /// <summary>
    /// オプションの値を反映
    /// </summary>
    public void SetAdvOption()
    {
        // The stored speed level must exist as a toggle key, otherwise the indexer throws.
        dicToggleText[Cache.kvsOption.textSpeed].isOn = true;

        //bgmValue
        bgmVolSlider.SetValue(Cache.kvsOption.bgmVolume * bgmVolSlider.maxValue);
        txtBgmVol.SetLabel(bgmVolSlider.value.ToString());
        voiceVolSlider.SetValue(Cache.kvsOption.voiceVolume * voiceVolSlider.maxValue);
        txtVoiceVol.SetLabel(voiceVolSlider.value.ToString());

    }

    public void OnBgmVolChanged()
    {
        txtBgmVol.SetLabel(bgmVolSlider.value.ToString());
        // Inverse of SetAdvOption: slider 30 of max 100 stores 0.3, then InitVolume is called so
        // the audio manager picks up the change.
        Cache.kvsOption.bgmVolume = bgmVolSlider.value / bgmVolSlider.maxValue;
        ContentsBehaviour<AppAudioManager>.Instance.InitVolume();
    }

    public void OnVoiceVolChanged()
    {
        txtVoiceVol.SetLabel(voiceVolSlider.value.ToString());
        // Same conversion as the BGM handler, applied to the voice slider.
        Cache.kvsOption.voiceVolume = voiceVolSlider.value / voiceVolSlider.maxValue;
        ContentsBehaviour<AppAudioManager>.Instance.InitVolume();
    }

    void OnBtnPlayBgm()
    {
        AppDebug.Log("OnBtnPlayBgm","Develop");
    }

    void OnBtnPlayVoice()
    {
        AppDebug.Log("OnBtnPlayVoice","Develop");
        if (!voicePlaying)
        {
            voicePlaying = true;
            // The completion callback clears the flag, letting the button start another sample.
            AppAudioManager.PlayRandomVoiceByType(Cache.user.param.welcomeChara, DEFINE_VOICE_DATA_TYPE.ADVHERO, () =>
            {
                voicePlaying = false;
            });
        }
    }

    public void OnTextSpeedChange()
    {
        //テキストスピードの変更
        Toggle activeToggle = textGroup.ActiveToggles().FirstOrDefault();
        // With no toggle on, the stored level stays as it was, but the sample still restarts at
        // the stored speed.
        if (null != activeToggle)
        {
            Cache.kvsOption.textSpeed = int.Parse(activeToggle.name);
        }

        //テキストスピードのサンプルに値を入れる
        TxtTextSpeed.charsPerSecond = Cache.kvsOption.GetCharasPerSeconds();
        PlaySampleText();
    }

    void OnTextSpeedLeft()
    {
        Toggle activeToggle = textGroup.ActiveToggles().FirstOrDefault();
        // Steps one level down, e.g. 3 to 2; at level 1 nothing changes. Turning the neighbour on
        // lets the toggle group switch the old toggle off.
        int speedValue = int.Parse(activeToggle.name);
        if (speedValue > 1)
        {
            dicToggleText[speedValue - 1].isOn = true;
            PlaySampleText();
        }
    }

    void OnTextSpeedRight()
    {
        Toggle activeToggle = textGroup.ActiveToggles().FirstOrDefault();
        int speedValue = int.Parse(activeToggle.name);
        // Steps one level up while below the toggle count, e.g. with 5 toggles 4 becomes 5 and 5
        // stays.
        if (speedValue < dicToggleText.Count)
        {
            dicToggleText[speedValue + 1].isOn = true;
            PlaySampleText();
        }
    }
    void Update()
    {
        //文字送りが終わったらテキストを送れるようにする
        if (TxtTextSpeed.isActive == false)
        {
            PlaySampleText();
        }
    }

    void PlaySampleText()
    {
        TxtTextSpeed.SetLabel(AppTextData.GetText("OtherPage", 1401));
    }
}
