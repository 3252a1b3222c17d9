/*
 * Contact page: shows the user's code, copies it to the clipboard on request, and, after a
 * confirmation modal, opens the support page in the external browser. The ITutorial members
 * forward to the normal lifecycle steps, and the will-appear step also re-enables the header
 * buttons of the current AppScene. Button handlers are bound once in Awake, and Update checks the
 * Android back button every frame.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// お問い合わせページ. 
/// </summary>
public class ContactPanelController : PanelController, ITutorial
{
    #region SERIALIZE
    /// <summary>
    /// ユーザID.
    /// </summary>
    [SerializeField, DisplayName("ID")]
    private Text userId = null;
    /// <summary>
    /// コピーボタン.
    /// </summary>
    [SerializeField, DisplayName("コピーボタン")]
    private ButtonComponent btnCopy = null;

    /// <summary>
    /// お問い合わせボタン.
    /// </summary>
    [SerializeField, DisplayName("お問い合わせボタン")]
    private ButtonComponent btnContact = null;
    #endregion

    #region ITutorial
    public void TutorialViewActionPrep()
    {
        this.ViewActionPrep();
    }

    public void TutorialViewActionInstantiate()
    {
        this.ViewActionInstantiate();
    }

    public void TutorialViewActionWillApper()
    {
        this.ViewActionWillApper();

        // The header is only touched when CurrentScene returns a scene.
        var scene = AppSceneManager.CurrentScene<AppScene>();
        if (scene != null)
        {
            scene.headerCtrl.ActivateHeaderButtons(true);
        }
    }

    public void TutorialViewActionDidApper()
    {
        this.ViewActionDidApper();
    }

    public void TutorialViewActionWillDisappear()
    {
        this.ViewActionWillDisappear();
    }
    #endregion

    #region METHODS

    /// <summary>
    /// 起動時の処理.
    /// </summary>
    private void Awake()
    {
        // Binding in Awake rather than in a lifecycle step attaches each handler once per
        // instance.
        btnCopy.SetBtnInit(this.OnBtnCopyTapped);
        btnContact.SetBtnInit(this.OnBtnContactTapped);
    }
    
    /// <summary>
    /// 毎フレームの処理.
    /// </summary>
    protected override void Update()
    {
        this.OnAndroidBackButton();
    }

    /// <summary>
    /// ViewActionPrepセット.
    /// </summary>
    override protected void ViewActionPrep()
    {        
        // Prep finishes synchronously: no server request, the label is set from LoginManager and
        // ViewPreped is called right away.
        userId.SetLabel(LoginManager.instance.userCode);
        this.ViewPreped();
    }

    /// <summary>
    /// コピーボタン押下時の処理.
    /// </summary>
    private void OnBtnCopyTapped()
    {
        AppDebug.Log("OnBtnCopyTapped", "Develop");
        // Copies the label's current text, which is the user code set during prep.
        CopyToClipboard.SetCopyToClipboard(userId.text);
        ModalMonoManager.OpenMessageModal(
            string.Empty,
            "コピーしました。",
            BTN_TYPE.DONE,
            new BtnOption("決定"),
            null,
            TextAnchor.MiddleCenter);
    }

    /// <summary>
    /// お問い合わせボタン押下時の処理.
    /// </summary>
    private void OnBtnContactTapped()
    {
        // Only the button with id 1 carries a callback; the cancel button just closes the modal.
        ModalMonoManager.OpenMessageModal(
            string.Empty,
            "お問い合わせページをブラウザで開きます。",
            BTN_TYPE.BOTH,
            new BtnOption("開く", 1, OnContactModalDone),
            new BtnOption("キャンセル", 2),
            TextAnchor.MiddleCenter);
    }

    /// <summary>
    /// ブラウザ遷移モーダル処理.
    /// </summary>
    private void OnContactModalDone()
    {
        Application.OpenURL("http://support.example/contact/faq_list/1821");
    }
    #endregion // METHODS
}
