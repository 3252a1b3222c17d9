/*
 * Scene setup for the music game. After base Awake, it disables screen touch when that manager
 * exists, sets a high frame rate, and binds the modal manager to this scene's modal layer.
 */
using UnityEngine;
using Syrobex;

public class MusicGameScene : AppScene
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
    }
}
