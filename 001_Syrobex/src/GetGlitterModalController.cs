/*
 * Shows a glitter-acquired message with its item icon, turns a foundation image, and closes after
 * a wait or a click. SetData loads the icon, sets the message and stores the close callback. When
 * the modal appears, the icon is sized and placed to the left of the text, and the Wait coroutine
 * runs until it hides the modal with that callback.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// グリッター獲得モーダル.
/// </summary>
public class GetGlitterModalController : ModalController
{
    [SerializeField]
    [DisplayName("アイコン")]
    private GameImageView iconImage;

    [SerializeField]
    [DisplayName("下地")]
    private GameObject gmoFoundation;

    /// <summary>
    /// 閉じた後に行うアクション.
    /// </summary>
    private System.Action doAction = null;

    [SerializeField]
    [DisplayName("待機秒数")]
    private float waitTime = 3f;

    [SerializeField]
    [DisplayName("表示オフセット")]
    private float offset = 10f;

    protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper();

        // The icon is a square twice the font size, and the text moves right by half its width.
        // Example: font 20 gives a 40 icon; preferred width 200 and offset 10 give left = 100 + 10
        // - 20 = 90, so the icon sits at x = -90.
        Vector2 size = Vector2.one * (this.txtMessage.fontSize * 2f);

        this.iconImage.SetSize(size);

        this.txtMessage.transform.AddLocalPositionX(this.iconImage.width / 2f);

        float left = this.txtMessage.preferredWidth / 2f + offset;
        left = left - this.iconImage.width / 2f;

        this.iconImage.cacheTransform.SetLocalPositionX(-left);

        // 時間経過は待つ.回す.タップで抜ける
        StartCoroutine(Wait(waitTime));
    }
    /// <summary>
    /// 待機
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    private IEnumerator Wait(float time)
    {
        float deltaTime = 0;

        // 時間経過は待つ
        while (deltaTime < time)
        {
            // 回す
            deltaTime += Time.deltaTime;
            // Lerp clamps its factor to 1, so the angle reaches 2.5 degrees after one second and
            // holds there for the rest of the wait.
            float z = Mathf.Lerp(0f, 2.5f, deltaTime);
            this.gmoFoundation.transform.SetLocalEulerAnglesZ(z);
            // タップで抜ける
            if (Input.GetMouseButtonDown (0)) 
            {
                // A press of the primary mouse button skips the rest of the wait; either way the
                // modal hides with doAction.
                break;
            }
            yield return null;
        }
        this.HideModal(this.doAction);
    }

    /// <summary>
    /// グリッター獲得モーダルのデータをセットする.
    /// </summary>
    /// <param name="data">MstItemData.</param>
    /// <param name="callback">Callback.</param>
    public void SetData(MstItemData data, System.Action callback = null)
    {
        if (data != null)
        {
            if (null != this.iconImage)
            {
                this.iconImage.LoadImageName(data.imageName);
            }

            this.txtMessage.SetLabel(AppTextData.GetText("Apartment", 1110, data.itemName));
        }

        // The callback is stored even when data is null, so the modal still runs it on close.
        this.doAction = callback;
    }
}
