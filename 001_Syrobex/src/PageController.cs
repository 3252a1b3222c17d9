/*
 * Base for page controllers. It makes a page fill the canvas, tells the current scene's header
 * about the new page, queues voice resources for preloading and keeps the active panel controller.
 * Initialize sets its own flag and layout before handing over to the base Initialize, and
 * cacheType files pages under the PAGE cache.
 */
using UnityEngine;

/// <summary>
/// Contents/Page/配下にあるスクリプトの基底クラス
/// </summary>
public abstract class PageController : ControllerBase
{
    public Transform panelParent;
    protected PanelController panelCtrl;
    [SerializeField]
    public BackGroundOption backGroundOption;

    /// <summary>
    /// Returns null when the held display option is not a PageDisplayOption.
    /// </summary>
    public PageDisplayOption pageDispOpt { get { return prefabDispOpt as PageDisplayOption; } }

    protected override Cache.CACHE_TYPE cacheType { get { return Cache.CACHE_TYPE.PAGE; } }
    public int firstPanelId { get; protected set; }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize()
    {
        //非表示アクションは自分で回す
        isAutoInActive = false;

        //オブジェクトの表示
        base.ViewActionPrep();

        //自身の縦横をキャンパスのサイズと一致させる
        transform.GetComponent<RectTransform>().Stretched();

        //パネルをページいっぱいに広げる
        panelParent.GetComponent<RectTransform>().Stretched();

        //PageHeaderのパネルが新しくなったと伝える
        var scene = AppSceneManager.CurrentScene<AppScene>();
        // If either the scene or its header is missing, the header is not told and setup
        // continues.
        if (scene != null && scene.headerCtrl != null)
        {
            scene.headerCtrl.ChangedScenePage();
        }

        // The base step runs last, after the flag, the stretching and the header notice are in
        // place.
        base.Initialize();
    }

    /// <summary>
    /// プリロードするリソースを追加する
    /// </summary>
    /// <param name="downloader"></param>
    protected override void AddPreloadResource(ref ResourceDownLoad downloader)
    {
        MstCardData _card = null;
        int charaId = 0;
        // Each welcome card, left and right, is checked level by level. Each present card queues
        // two voice entries for its character with TEMP binding, and a missing card or user param
        // queues nothing.
        if(Cache.user.param != null)
        {
            if (Cache.user.param.welcomeLeftCard != null)
            {
                _card = Cache.user.param.welcomeLeftCard.mstCard;
                if (_card != null)
                {
                    charaId = _card.charactorId;
                    downloader.AddVoiceResource(charaId, 13, true, AppCriAtom.BIND_TYPE.TEMP);
                    downloader.AddVoiceResource(charaId, 15, true, AppCriAtom.BIND_TYPE.TEMP);
                }
            }

            if (Cache.user.param.welcomeRightCard != null)
            {
                _card = Cache.user.param.welcomeRightCard.mstCard;
                if (_card != null)
                {
                    charaId = _card.charactorId;
                    downloader.AddVoiceResource(charaId, 13, true, AppCriAtom.BIND_TYPE.TEMP);
                    downloader.AddVoiceResource(charaId, 15, true, AppCriAtom.BIND_TYPE.TEMP);
                }
            }
        }
    }

    /// <summary>
    /// パネルの変更があった時に呼ぶ
    /// </summary>
    public virtual void UpdatePanel(PanelController ctrl)
    {
        // Only stores the reference. Subclasses overriding this can react to the change.
        panelCtrl = ctrl;
    }

}
