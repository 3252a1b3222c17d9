/*
 * Loader scene setup. It disables screen touch if present and binds the modal and access managers
 * to this scene's modal layer.
 */
using UnityEngine;
using Syrobex;

public class MusicLoaderScene : AppScene
{
    protected override void Awake()
    {
        base.Awake();
        if (ContentsBehaviour<ScreenTouchManager>.Instance != null)
        {
            ContentsBehaviour<ScreenTouchManager>.Instance.enabled = false;
        }

        // There is no null check here, so the modal manager and vlModal must already exist.
        ContentsBehaviour<ModalMonoManager>.Instance.Init(this.vlModal.camera, this.vlModal.canvas, this.vlModal.canvasTransform);

        //シーン外で行われる通信をシーンに表示
        ContentsBehaviour<AccessMonoManager>.Instance.Init(this.vlModal.canvasTransform);
    }
}
