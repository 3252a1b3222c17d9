/*
 * Run game scene setup. It turns off screen touch when present, sets a high frame rate, and binds
 * the modal manager when it and vlModal exist.
 */
using UnityEngine;
using Syrobex;

public class RunGameScene : AppScene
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
