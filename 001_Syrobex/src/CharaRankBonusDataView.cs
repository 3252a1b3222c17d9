/*
 * A row showing one rank's three attribute bonuses, with a mark when the user has reached that
 * rank.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharaRankBonusDataView : PrefabBehaviour {
    [SerializeField]
    [DisplayName("現在ランク")]
    private Text txtCurrentRank;
    [SerializeField]
    [DisplayName("love")]
    private Text txtLovePt;
    [SerializeField]
    [DisplayName("power")]
    private Text txtPowerPt;
    [SerializeField]
    [DisplayName("cool")]
    private Text txtCoolPt;
    [SerializeField]
    [DisplayName("達成")]
    private GameObject gmoGet;

    public void SetData( CharaRankBonusData data )
    {
        this.txtCurrentRank.SetLabel( data.rank );
        this.txtLovePt.SetLabel( data.GetStatusStr( data.plusLove ) );
        this.txtPowerPt.SetLabel( data.GetStatusStr( data.plusPower ) );
        this.txtCoolPt.SetLabel( data.GetStatusStr( data.plusCool ) );

        // The mark shows only if the user has the character and its rank is at least this row's
        // rank. For example, a rank of 5 marks the rows for ranks 1 to 5.
        if (Cache.user.GetUserChara(data.charaId) != null && Cache.user.GetUserChara(data.charaId).charaRank >= data.charaRank)
        {
            this.gmoGet.SafeActive(true);
        }
        else
        {
            this.gmoGet.SafeActive(false);
        }
    }
}
