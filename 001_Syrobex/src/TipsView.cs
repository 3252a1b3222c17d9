/*
 * Shows tips picked at random from master data, with a button that moves on to another tip.
 * InitView records the tips type and the current panel name, and swaps gmoUsa for a limited-time
 * prefab when the master April Fool flag changes. FadeOut resolves the type, picks a tip and
 * starts the fade animation, and FadeIn clears that animator flag. The Next button switches to the
 * type 0 list and fires the Next trigger, and ChangeNextTips then picks a tip that differs from
 * the current one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Syrobex;

public class TipsView : PrefabBehaviour
{
    [SerializeField, DisplayName("フェードアニメーション")]
    private Animator fadeAnime;

    [SerializeField, DisplayName("tips text")]
    private Text txtTips;

    [SerializeField, DisplayName("TIPS次へ")]
    private ButtonComponent btnNextTips;

    [SerializeField, DisplayName("ツキウサ")]
    private GameObject gmoUsa;

    [SerializeField, DisplayName("期間限定表示物親オブジェクト")]
    private Transform trnLimited;

    private int tipsType;

    private MstTipsData tips;

    private List<MstTipsData> tipsList;

    /// <summary>
    /// Holds the last applied flag and starts false, so InitView changes the display only when the
    /// master flag differs from it.
    /// </summary>
    private bool isAprilFool;

    /// <summary>
    /// 現在表示中のパネル名
    /// </summary>
    private string panelName = string.Empty;

    public void InitView(int _param, PageController pageCtrl = null, PanelController panelCtrl = null)
    {
        if (this.btnNextTips != null)
        {
            this.btnNextTips.BtnInit(OnNextTips);
        }
        tipsType = _param;
        // Comparing with the cached flag keeps the limited prefab from being loaded again on each
        // InitView while the flag stays true.
        if(isAprilFool != Cache.mst.isAprilFool)
        {
            if (Cache.mst.isAprilFool)
            {
                gmoUsa.SafeActive(false);
                trnLimited.gameObject.SafeActive(true);
                string prefabName = "Prefabs/Common/Parts/TipsAplir";
                Load<PrefabBehaviour>(prefabName, trnLimited, (PrefabBehaviour view) =>
                {
                    view.ViewWillApper(null);
                }, Cache.CACHE_TYPE.PANEL, null);
            }
            else
            {
                gmoUsa.SafeActive(true);
                trnLimited.gameObject.SafeActive(false);
            }
        }
        isAprilFool = Cache.mst.isAprilFool;

        // Without a panel controller the name stays empty, and GetTypeByPageName maps an empty
        // name to 0.
        this.panelName = (null != panelCtrl) ? panelCtrl.panelDispOpt.panelName : string.Empty;
    }

    public void FadeIn()
    {
        this.gameObject.SafeActive(true);
        if( null != this.fadeAnime ) this.fadeAnime.SetBool("FadeOut", false);
    }

    public void FadeOut()
    {
        this.gameObject.SafeActive(true);
        // A type of 0 is replaced using the panel name and stored, so later FadeOut calls keep
        // that type until InitView sets it again.
        if (tipsType == 0)
        {
            tipsType = GetTypeByPageName(panelName);
        }
        tipsList = Cache.mst.GetTipsList(tipsType);
        // With an empty list, tips keeps the tip from an earlier call, or stays null so the
        // fallback text with the type is shown.
        if (0 < tipsList.Count)
        {
            tipsList.ShuffleFast();
            tips = tipsList[0];
        }
        this.txtTips.SetLabel(tips != null ? tips.text : "No TipsData type : " + tipsType);
        if( null != this.fadeAnime ) this.fadeAnime.SetBool("FadeOut", true);
    }
    private void OnNextTips()
    {
        // After Next, tips come from the type 0 list. When tipsType is already 0, the list from
        // FadeOut is kept.
        if (tipsType != 0)
        {
            tipsList = Cache.mst.GetTipsList(0);
        }
        if (null != this.fadeAnime ) this.fadeAnime.SetTrigger("Next");
    }

    private void ChangeNextTips()
    {
        // With one or no entries, the current tip is kept. Otherwise the first shuffled entry
        // whose id differs from the current tip is taken, so the same tip does not show twice in a
        // row.
        if (1 < tipsList.Count)
        {
            tipsList.ShuffleFast();
            foreach (var tip in tipsList)
            {
                if (tips == null || tip.id != tips.id)
                {
                    tips = tip;
                    break;
                }
            }
        }
        this.txtTips.SetLabel(tips != null ? tips.text : "No TipsData type");
    }

    /// <summary>
    /// pageName から TipsType を取得
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private int GetTypeByPageName(string name)
    {
        // The checks run in order and the first substring match wins. HOME_TALENT_LIST gives 12
        // because HOME is tested before TALENT, and APARTMENT_PROFILE gives 108, the same as
        // CHARA_PROFILE. A name that matches nothing, including an empty one, gives 0.
        int tipsType = 0;
        if (name.Contains("HOME"))
        {
            if (name.Equals("HOME_TALENT_LIST"))
            {
                tipsType = 12;
            }
            else
            {
                tipsType = 11;
            }
        }
        else if (name.Contains("APARTMENT"))
        {
            if (name.Equals("APARTMENT_OUTING"))
            {
                tipsType = 22;
            }
            else if (name.Equals("APARTMENT_PROFILE"))
            {
                tipsType = 108;
            }
            else
            {
                tipsType = 21;
            }
        }
        else if (name.Contains("LIVE"))
        {
            tipsType = 31;
        }
        else if (name.Contains("GASHA"))
        {
            tipsType = 41;
        }
        else if (name.Contains("TALENT"))
        {
            tipsType = 51;
        }
        else if (name.Contains("DRAMA"))
        {
            tipsType = 61;
        }
        else if (name.Contains("OPTION"))
        {
            tipsType = 101;
        }
        else if (name.Contains("ITEM"))
        {
            tipsType = 102;
        }
        else if (name.Contains("SHOP_TOP"))
        {
            tipsType = 103;
        }
        else if (name.Contains("ACHIEVEMENTS"))
        {
            tipsType = 104;
        }
        else if (name.Contains("COMMU"))
        {
            tipsType = 105;
        }
        else if (name.Contains("FRIEND"))
        {
            tipsType = 106;
        }
        else if (name.Contains("GALLERY"))
        {
            tipsType = 107;
        }
        else if (name.Contains("CHARA_PROFILE"))
        {
            tipsType = 108;
        }
        else if (name.Contains("PASS_CODE"))
        {
            tipsType = 109;
        }
        else if (name.Contains("REGULATION"))
        {
            tipsType = 110;
        }
        else if (name.Contains("HELP"))
        {
            tipsType = 111;
        }
        else if (name.Contains("USER_PROFILE"))
        {
            tipsType = 71;
        }
        return tipsType;
    }

    public void FadeEnd()
    {
    }
}
