/*
 * Modal that, before appearing, shows a random tip fetched with the argument 31; when none is
 * found, the label keeps its current text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicModalController : ModalController 
{
    [SerializeField,DisplayName("tips text")] Text txtTips;

    protected override void ViewActionWillApper()
    {

        var tipsData = Cache.mst.GetTipsDataRandom(31);
        if(tipsData != null){
            var text = tipsData.text;
            txtTips.SetLabel (text);
        }

        base.ViewActionWillApper();
    }
}
