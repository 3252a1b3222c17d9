/*
 * Modal with standard buttons that, each time it is about to appear, loads a voiced character view
 * under gmoCharaRoot for displayCharaId. The load is asynchronous. Its callback destroys any
 * character view made earlier, so only the latest remains, then sets up the new view and tells it
 * to appear.
 */
using UnityEngine;

public class StoreReviewModalController : ButtonStandardModalController {
    #region SERIALIZE

    [SerializeField,DisplayName("キャラ配置root")] GameObject gmoCharaRoot;


    #endregion SERIALIZE

    #region Variable

    // 表示キャラ
    private CharaRandomVoiceView charaVoiceView;
    [SerializeField, DisplayName("表示キャラID")]
    private int displayCharaId = 102; 

    #endregion Variable

	protected override void ViewActionWillApper()
	{
		base.ViewActionWillApper();
        CreateCharacter(displayCharaId);
	}

    private void CreateCharacter(int charaId)
    {
        MstCharaData chara = Cache.mst.GetCharaData(charaId);
        // Nothing is loaded when the root is missing or the id has no master character data.
        if (gmoCharaRoot != null && chara != null)
        {
            PrefabBehaviour.Load<CharaRandomVoiceView>("Prefabs/Common/Parts/CharaRandomVoiceView", gmoCharaRoot.transform, (CharaRandomVoiceView _view) =>
            {
                if (_view != null)
                {
                    // Replacing on arrival keeps repeated appearances from stacking character
                    // views under the root.
                    if (charaVoiceView != null)
                    {
                        Destroy(charaVoiceView.gameObject);
                        charaVoiceView = null;
                    }
                    this.charaVoiceView = _view;
                    this.charaVoiceView.InitCharaWithVoiceType(chara, 1504, true);
                    this.charaVoiceView.ViewWillApper();
                }
            }, Cache.CACHE_TYPE.PANEL);
        }
    }
}
