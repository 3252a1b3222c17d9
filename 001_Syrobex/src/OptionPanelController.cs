/*
 * Options screen with live, sound and general tabs, each backed by its own view. Before showing,
 * it queues voice resources for the user's left and right welcome characters when set, plus one
 * live SE cue sheet per index below Cache.mst.liveSeCount. The live and general views are
 * initialised at instantiation, each showing starts on the live tab, and ChangeOption toggles the
 * views and tab button states and tells the newly shown view to load its settings.
 */
using UnityEngine;
using UnityEngine.UI;
using Syrobex;
using static AppDefine;


public class OptionPanelController : PanelController {
    const string LIVE_OPTION = "LiveOption";
    const string SOUND_OPTION = "SoundOption";
    const string GENERAL_OPTION = "GeneralOption";

    [SerializeField, DisplayName("music tab")] ButtonComponent btnLiveTab;
    [SerializeField, DisplayName("sound tab")] ButtonComponent btnSoundTab;
    [SerializeField, DisplayName("general tab")] ButtonComponent btnGeneralTab;
    [SerializeField, DisplayName("live option view")] LiveOptionView liveOptionView;
    [SerializeField, DisplayName("sound option view")] SoundOptionView soundOptionView;
    [SerializeField, DisplayName("general option view")] GeneralOptionView generalOptionView;

    void Awake() {
        btnLiveTab.SetBtnInit(OnBtnLiveTab);
        btnSoundTab.SetBtnInit(OnBtnSoundTab);
        btnGeneralTab.SetBtnInit(OnBtnGeneralTab);
    }

    protected override void AddPreloadResource(ref ResourceDownLoad downloader) {
        if (null != Cache.user.param.welcomeLeftChara) {
            // Both characters are queued with the same argument 52 and TEMP binding; a null
            // character is skipped.
            downloader.AddVoiceResource(Cache.user.param.welcomeLeftChara.charaId, 52, true, AppCriAtom.BIND_TYPE.TEMP);
        }
        if (null != Cache.user.param.welcomeRightChara) {
            downloader.AddVoiceResource(Cache.user.param.welcomeRightChara.charaId, 52, true, AppCriAtom.BIND_TYPE.TEMP);
        }
        for (var i = 0; i < Cache.mst.liveSeCount; i++) {
            // Example: with liveSeCount 3, indices 0, 1 and 2 each give a file name that is
            // formatted into the cue sheet path.
            var path = string.Format(DEFINE_FILE.FORMAT.CRI_LIVE_SE_ACB_PATH, DEFINE_FILE.MUSIC.GetLiveSeFileName(i));
            downloader.AddAcb(path, AppCriAtom.BIND_TYPE.NONE, false);
        }
    }

    protected override void ViewActionInstantiate() {
        AppDebug.Log("ViewActionPrep:" + generalOptionView, "Develop");
        if(null != liveOptionView) {
            liveOptionView.InitLiveOptionView();
        }
        AppDebug.Log("generalOptionView:" + generalOptionView, "Develop");
        if(null != generalOptionView) {
            generalOptionView.InitGeneralOptionView();
        }
        base.ViewActionInstantiate();
    }

    /// <summary>
    /// Switching here means a reopened panel never keeps the last tab chosen.
    /// </summary>
    protected override void ViewActionWillApper() {
        ChangeOption(LIVE_OPTION);
        base.ViewActionWillApper();
    }

    void OnBtnLiveTab() {
        ChangeOption(LIVE_OPTION);
    }

    void OnBtnSoundTab() {
        ChangeOption(SOUND_OPTION);
    }

    void OnBtnGeneralTab() {
        ChangeOption(GENERAL_OPTION);
    }

    void ChangeOption(string optionName) {
        AppDebug.Log("ChangeOption:" + optionName, "Develop");
        // Live settings are unset before every switch, including a switch back to the live tab,
        // which then sets them again with false; a name matching none of the constants does only
        // this unset.
        if(null != liveOptionView) {
            liveOptionView.UnSetLiveOption();
        }
        if (optionName == LIVE_OPTION) {
            liveOptionView.SafeActive(true);
            soundOptionView.SafeActive(false);
            generalOptionView.SafeActive(false);
            btnLiveTab.State = true;
            btnSoundTab.State = false;
            btnGeneralTab.State = false;
            if(null != liveOptionView) {
                liveOptionView.SetLiveOption(false);
            }
        } else if (optionName == SOUND_OPTION) {
            liveOptionView.SafeActive(false);
            soundOptionView.SafeActive(true);
            generalOptionView.SafeActive(false);
            btnLiveTab.State = false;
            btnSoundTab.State = true;
            btnGeneralTab.State = false;
            if(null != soundOptionView) {
                soundOptionView.SetSoundOption();
            }
        } else if(optionName == GENERAL_OPTION) {
            liveOptionView.SafeActive(false);
            soundOptionView.SafeActive(false);
            generalOptionView.SafeActive(true);
            btnLiveTab.State = false;
            btnSoundTab.State = false;
            btnGeneralTab.State = true;
            if(null != generalOptionView) {
                generalOptionView.SetGeneralOption();
            }
        }
    }
}
