/*
 * Shows one random tip in the loading screen's text when it starts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MusicLoader : ContentsBehaviour
{
    [SerializeField]
    [DisplayName("tips text")]
    private Text txtTips;

    public MusicLoader()
    {
    }

    private void Start()
    {
        // Range excludes 100, so tip ids 31 and 32 each get half the draws; if no tip is found,
        // the text stays unchanged.
        int num = UnityEngine.Random.Range(0, 100);
        int tipsId = (num >= 50) ? 31 : 32;
        MstTipsData tipsDataRandom = Cache.mst.GetTipsDataRandom(tipsId);
        if (tipsDataRandom != null)
        {
            string label = tipsDataRandom.text;
            this.txtTips.SetLabel(label);
        }
    }
}
