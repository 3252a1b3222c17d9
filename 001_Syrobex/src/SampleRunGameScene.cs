/*
 * Sample run scene. Awake sets up touch, frame rate and modal layer, and loads four settings
 * objects. Start does its setup only while FileManager is not ready: it prepares files, audio and
 * the access display, then logs in with empty callbacks if needed.
 */
using UnityEngine;
using System.Collections;
using Syrobex;

public class SampleRunGameScene : AppScene
{
    protected override void Awake()
    {
        base.Awake();
        if (ContentsBehaviour<ScreenTouchManager>.Instance != null)
        {
            ContentsBehaviour<ScreenTouchManager>.Instance.enabled = false;
        }
        SettingFPS(FPS_TYPE.HIGH);

        if (ContentsBehaviour<ModalMonoManager>.Instance != null)
        {
            if (vlModal != null)
            {
                ContentsBehaviour<ModalMonoManager>.Instance.Init(this.vlModal.camera, this.vlModal.canvas, this.vlModal.canvasTransform);
            }
        }

        // These load in Awake, so the settings exist before Start runs.
        SyrobexScriptableObject<MotionSetting>.LoadInstance();
        SyrobexScriptableObject<ResidentSetting>.LoadInstance();
        SyrobexScriptableObject<SubTutorialSetting>.LoadInstance();
        SyrobexScriptableObject<StudioMotionSetting>.LoadInstance();
    }

    /// <summary>
    /// Unlike the other scenes, this does not wait for SyrobexSystem.IsInitialized.
    /// </summary>
    IEnumerator Start()
    {
        // If FileManager is already ready, none of the steps below run and Start ends at once.
        if (!FileManager.Instance.isReady)
        {
            AppDebug.Log("InitIE", "Develop");
            yield return StartCoroutine(FileManager.Instance.InitIE(SyrobexSystem.Instance));

            //音関連のセッティング
            ContentsBehaviour<AppManager>.Instance.InitAudio();

            //シーン外で行われる通信をシーンに表示
            ContentsBehaviour<AccessMonoManager>.Instance.Init(this.vlModal.canvasTransform);

            if (!LoginManager.isLogined) {
                // Both callbacks are empty, and the last argument is true, while MainScene passes
                // false.
                LoginManager.instance.LoginStart(
                    Access.LOADER_TYPE.DownloadClearProgress,
                    () => {
                    },
                    (_failed) =>
                    {
                    },
                    true
                );
            }
        }
    }
}
