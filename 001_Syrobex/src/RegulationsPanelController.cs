/*
 * Terms-of-service page: it sets the title with an "Android " prefix, downloads a text file and
 * shows its contents in the label. Prep calls ViewPreped only when the text arrives, so the panel
 * waits for the download. The ITutorial members forward to the lifecycle steps, and Update handles
 * the Android back button.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 利用規約ページ. 
/// </summary>
public class RegulationsPanelController : PanelController, ITutorial
{
    #region SERIALIZE(INSPECTOR)
    /// <summary>
    /// タイトル.
    /// </summary>
    [SerializeField, DisplayName("タイトル")]
    private UniText txtTitle = null;
    /// <summary>
    /// 規約内容.
    /// </summary>
    [SerializeField, DisplayName("規約内容")]
    private Text txtRegulation = null;
    #endregion // SERIALIZE(INSPECTOR)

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
        this.RequestRegulation();
    }

    /// <summary>
    /// 利用規約取得リクエスト.
    /// </summary>
    private void RequestRegulation()
    {
        // タイトルにプレフィクスつける
        if (txtTitle != null)
        {
			// The prefix is set before the text; when txtTitle is not assigned the title is
			// skipped.
			txtTitle.strPrefix = "Android ";
			txtTitle.text = AppTextData.GetText("OtherPage", 1102);
		}

        // ViewPreped is called only inside this callback, and no failure callback is supplied, so
        // the panel finishes prep only after a successful download.
        var access = new TextAccess(
            "terms/terms_of_service.txt",
            (string text) =>
            {
                txtRegulation.SetLabel(text);
                this.ViewPreped();
            });

        // The request starts here; its callback then runs RegulationsPanelController's ViewPreped.
        ContentsBehaviour<AccessMonoManager>.Instance.AccessSet(access, Access.LOADER_TYPE.Normal);
    }
    #endregion METHODS
}
