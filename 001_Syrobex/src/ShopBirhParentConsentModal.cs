/*
 * Consent window with a terms button. Pressing the button fetches the terms-of-service text, opens
 * a message modal showing it with a close button, and hides this window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プライバシー・ポリシー承認ウィンドウ
/// </summary>
public class ShopBirhParentConsentModal : ModalController
{
    /// <summary>
    /// 利用規約ボタン
    /// </summary>
    [SerializeField]
    private ButtonComponent btnTerms;

    static System.Action okAction;
    /// <summary>
    /// 初期化
    /// </summary>
    protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper();

        btnTerms.SetBtnInit(OnPushedTermsButton);
    }

    /// <summary>
    /// 利用規約を押した時のアクション
    /// </summary>
    void OnPushedTermsButton()
    {
        // The callback runs when the text arrives. The message modal is opened first, and then
        // this modal is hidden.
        var access = new TextAccess("terms/terms_of_service.txt", text =>
        {
            // テキスト表示モーダル
            ModalMonoManager.OpenMessageModal(AppTextData.GetText("Common", 9001), text,
             BTN_TYPE.CLOSE,
             null,
             new BtnOption("閉じる", BtnOption.BTNTAG.MIDDLE, () => { }),
             TextAnchor.UpperLeft);

            HideModal();
        }, null);

        // The text fetch starts only when it is registered here with the normal loader.
        ContentsBehaviour<AccessMonoManager>.Instance.AccessSet(access, Access.LOADER_TYPE.Normal);
    }
}
