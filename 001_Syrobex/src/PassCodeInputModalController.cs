/*
 * Collects a transfer code and password for the caller. On decide, the modal passes itself to the
 * callback, which reads both values through the properties, and then runs the base decide
 * handling.
 */
using UnityEngine;
using UnityEngine.UI;

public class PassCodeInputModalController : ModalController
{
    /// <summary> パスコード </summary>
    [SerializeField, DisplayName("引き継ぎコード")] Text txtPassCode = null;

    /// <summary> パスワード </summary>
    [SerializeField, DisplayName("引き継ぎパスワード")] Text txtPassword = null;

    /// <summary> 警告文言 </summary>
    [SerializeField, DisplayName("注意文言")] Text txtWarning = null;

    /// <summary>
    /// Returns the field's text, or an empty string when the field is not assigned.
    /// </summary>
    public string passCode
    {
        get
        {
            if (null != txtPassCode)
            {
                return txtPassCode.text;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Returns the field's text, or an empty string when the field is not assigned.
    /// </summary>
    public string password
    {
        get
        {
            if (null != txtPassword)
            {
                return txtPassword.text;
            }
            return string.Empty;
        }
    }

    System.Action<PassCodeInputModalController> callback;

    public void SetData(System.Action<PassCodeInputModalController> cb)
    {
        // The callback is cleared after its first use in OnDecideButton, so each SetData allows at
        // most one call.
        callback = cb;
    }

    protected override void ViewActionWillApper()
    {
        var text = AppTextData.GetText("OtherPage", 1312);
        // The warning is replaced only when the text lookup returns something. Otherwise the
        // prefab's text remains.
        if (!string.IsNullOrEmpty(text))
        {
            txtWarning.SetLabel(text);
        }
        base.ViewActionWillApper();
    }

    public override void OnDecideButton()
    {
        if (null != callback)
        {
            callback(this);
            callback = null;
        }

        base.OnDecideButton();
    }
}
