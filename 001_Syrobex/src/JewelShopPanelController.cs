/*
 * Jewel shop panel that shows a guide character with random voices above the shop list. The
 * character whose id is managerId has its prefab and jewel-shop voices preloaded;
 * ViewActionInstantiate loads the voice view, then starts the list with the base instantiate step
 * as its completion callback, so that step runs only after the lineup reply. A random voice plays
 * 0.3 seconds after the panel appears.
 */
using UnityEngine;

public class JewelShopPanelController : PanelController
{
    [SerializeField]
    private JewelShopList listViewer;

    [SerializeField, DisplayName("キャラroot")]
    Transform charaRoot = null;

    /// <summary>
    /// 管理番号
    /// </summary>
    private const int managerId = 102;

    CharaRandomVoiceView charaVoiceView = null;

    #region Unity
    void Awake()
    {
    }
    #endregion

    protected override void AddPreloadResource(ref ResourceDownLoad downloader)
    {
        MstCharaData chara = Cache.mst.GetCharaData(managerId);
        downloader.AddUnityAsset(chara.defaultCharaPrefabPath, true, Cache.CACHE_TYPE.PANEL);
        downloader.AddVoiceListByVoiceType(chara.charaId, AppDefine.VOICE_TYPE.JEWEL_SHOP, true);
    }

    protected override void ViewActionInstantiate()
    {
        var chara = Cache.mst.GetCharaData(managerId);
        if (chara != null)
        {
            CharaRandomVoiceView.Load("Prefabs/Common/Parts/CharaRandomVoiceView", charaRoot.transform, (CharaRandomVoiceView _view) =>
            {
                if (null != _view)
                {
                    // A view from an earlier load is destroyed first so only one character stays
                    // under charaRoot.
                    if (null != charaVoiceView)
                    {
                        Destroy(charaVoiceView.gameObject);
                        charaVoiceView = null;
                    }
                    charaVoiceView = _view;
                    charaVoiceView.InitCharaWithVoiceType(chara, AppDefine.VOICE_TYPE.JEWEL_SHOP, true);
                    charaVoiceView.ViewWillApper();
                }
            }, Cache.CACHE_TYPE.PANEL);
        }
        listViewer.Init(base.ViewActionInstantiate);
    }

    protected override void ViewActionDidApper()
    {
        base.ViewActionDidApper();
        this.CallbackWaitForSeconds(() => {
            charaVoiceView.PlayRandomVoice();
        }, 0.3f);

    }
}
