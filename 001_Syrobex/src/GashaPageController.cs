/*
 * Defines a page whose three background effect objects are shown in fixed combinations chosen
 * through SetBackGroundEffect. The page preloads no resources and adds nothing to the base
 * appearance step. GashaPageDisplayOption carries no data of its own.
 */
using Syrobex;
using UnityEngine;

public class GashaPageDisplayOption : PageDisplayOption
{
    public GashaPageDisplayOption()
    {

    }

    public GashaPageDisplayOption(AppData appData)
    {

    }
}

public class GashaPageController : PageController
{
    [SerializeField]
    private Animator bgAnimator;

    [SerializeField]
    private GameObject commonEffect;

    [SerializeField]
    private GameObject topEffect;

    [SerializeField]
    private GameObject resultEffect;

    protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper();
    }

    #region リソースファイル
    protected override void AddPreloadResource(ref ResourceDownLoad downloader)
    {
        // なし
    }
    #endregion

    /// <summary>
    /// TOP shows the common and top effects, RESULT shows the common and result effects, and EFFECT
    /// hides all three. Each case sets all three objects, so the last call decides what is visible.
    /// </summary>
    public void SetBackGroundEffect(EFFECT_TYPE effectType)
    {
        switch (effectType)
        {
            case EFFECT_TYPE.TOP:
                UtilComponent.SetActive(this.commonEffect, true);
                UtilComponent.SetActive(this.topEffect, true);
                UtilComponent.SetActive(this.resultEffect, false);
                break;
            case EFFECT_TYPE.EFFECT:
                UtilComponent.SetActive(this.commonEffect, false);
                UtilComponent.SetActive(this.topEffect, false);
                UtilComponent.SetActive(this.resultEffect, false);
                break;
            case EFFECT_TYPE.RESULT:
                UtilComponent.SetActive(this.commonEffect, true);
                UtilComponent.SetActive(this.topEffect, false);
                UtilComponent.SetActive(this.resultEffect, true);
                break;
        }
    }

    public enum EFFECT_TYPE
    {
        TOP,
        EFFECT,
        RESULT,     
    }
}
