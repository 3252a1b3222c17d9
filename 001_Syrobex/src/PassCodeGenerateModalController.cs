/*
 * Shows the account transfer ID and lets the player set a transfer password. SetData stores the
 * ID, and on appearing the modal shows it with the decide button enabled and the copy button
 * hidden. Decide checks that the password is 4 to 8 characters long, then sends it to the
 * "transfer/password" API. When the server reports update_result as true, the decide button is
 * swapped for a copy button, the input is disabled and the warning text changes. Copy places a
 * text built from the ID and password on the clipboard.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 決定ボタンが置き換え(コピーボタン)になるだけ
/// </summary>
public class PassCodeGenerateModalController : ModalController
{
    /// <summary> パスコード </summary>
    [SerializeField, DisplayName("引き継ぎID")] Text txtPassCode = null;

    /// <summary> パスワード </summary>
    [SerializeField, DisplayName("引き継ぎパスワード")] Text txtPassword = null;
    [SerializeField]
    InputField inputPassword = null;

    /// <summary> 警告文言 </summary>
    [SerializeField, DisplayName("ワーニング")] Text txtWarning = null;

    /// <summary> コピーボタン </summary>
    [SerializeField, DisplayName("コピーボタン")] ButtonComponent btnCopy = null;

    [SerializeField, DisplayName("ルートキャンバス")]
    private CanvasGroup rootCanvas;

    string passCode = string.Empty;
    string password = string.Empty;

    protected override void Awake()
    {
        base.Awake();
        btnCopy.SetBtnInit(OnBtnCopy);
    }

    public void SetData(string code)
    {
        passCode = code;
    }

    protected override void ViewActionWillApper()
    {
        //引き継ぎID代入
        if (null != txtPassCode)
        {
            txtPassCode.SetLabel(passCode);
        }

        // Decide is reset to enabled and copy hidden each time the modal appears, so copying is
        // possible only after a successful update.
        decideButton.State = true;
        btnCopy.SafeActive(false);

        txtWarning.text = AppTextData.GetText("OtherPage", 1308);
        base.ViewActionWillApper();
    }

    public override void OnDecideButton()
    {
        AppDebug.Log("OnDecideButton", "Develop");

        // Example: "abc" (3 characters) is rejected, while "abcd1234" (8 characters) is sent.
        password = txtPassword.text;
        if(password.Length < 4 || password.Length > 8)
        {
            // Raycasts on this modal are blocked while the message modal is open. The close
            // button's action restores them.
            rootCanvas.blocksRaycasts = false;
            ModalMonoManager.OpenMessageModal(AppTextData.GetText("OtherPage", 1306), AppTextData.GetText("OtherPage", 1307),
                BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1, () => { rootCanvas.blocksRaycasts = true; }));
        }
        else
        {
            IDictionary<object, object> sendData = new Dictionary<object, object>();
            sendData.Add("transfer_password", password);

            ApiAccessRapper access = new ApiAccessRapper();
            access.RequestApiAccess("transfer/password", sendData, ResponseSuccessPassword, true, null, ResponseErroredPassword, Access.LOADER_TYPE.Normal);
        }
    }

    void ResponseSuccessPassword(ServerAccess access = null, AppData data = null)
    {
        // If update_result is missing or false, nothing changes and the player can submit again.
        AppData actionData = data["action"];
        if(actionData.ContainsKey("update_result") && (bool)actionData["update_result"])
        {
            btnCopy.SafeActive(true);
            decideButton.SafeActive(false);
            if(inputPassword != null)
            {
                inputPassword.enabled = false;
            }
            txtWarning.SetLabel(AppTextData.GetText("OtherPage", 1309));
        }
    }

    void ResponseErroredPassword(ServerAccess access = null, AppData data = null)
    {
        // On error the access is cancelled, this modal is closed, and only then is the error
        // message shown.
        access.AccessCancel(false);
        ContentsBehaviour<ModalMonoManager>.Instance.HideModal(this, null);
        ModalMonoManager.OpenMessageModal("エラー", "パスワードの発行に失敗しました", BTN_TYPE.CLOSE, null, null);
    }

    void OnBtnCopy()
    {
        AppDebug.Log("OnBtnCopy", "Develop");
        // The password copied is the last one submitted on decide.
        string inputText = AppTextData.GetText("OtherPage", 1310, passCode, password);
        CopyToClipboard.SetCopyToClipboard(inputText);
        // Input to this modal is blocked until the confirmation's decide action restores it.
        rootCanvas.blocksRaycasts = false;
        ModalMonoManager.OpenMessageModal(AppTextData.GetText("OtherPage", 1306), AppTextData.GetText("OtherPage", 1305),
            BTN_TYPE.DONE, new BtnOption("決定", 1, () => { rootCanvas.blocksRaycasts = true; }));
    }
}
