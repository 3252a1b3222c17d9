/*
 * A row for one rank's reward. It shows a profile marker or an item, plus an obtained mark when
 * the user has reached that rank.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharaRankRewardDataView : PrefabBehaviour {
    [SerializeField]
    [DisplayName("ランク")]
    private Text TextRank;
    [SerializeField]
    [DisplayName("獲得マーク")]
    private GameObject gmoGetMark;
    [SerializeField]
    [DisplayName("プロフ")]
    private GameObject gmoProf;
    [SerializeField]
    [DisplayName("表示アイテム")]
    private ItemDataView itemDataView;

    public void SetData( MstCharaRankData data )
    {
        this.TextRank.SetLabel( "ランク " + data.charaRank );

        // A profile reward shows the marker in place of the item view, and the item view is not
        // filled.
        if (data.rankUpReward.isGetProfile)
        {
            this.gmoProf.SafeActive( true );
            this.itemDataView.SafeActive( false );
        }
        else
        {
            this.gmoProf.SafeActive( false );
            this.itemDataView.SafeActive( true );
            this.itemDataView.InitItemData(data.rankUpReward, null);
        }


        // The obtained mark needs the user to have the character at a rank of at least this row's
        // rank. Otherwise it is hidden.
        if( null != Cache.user.GetUserChara( data.charaId ) && Cache.user.GetUserChara( data.charaId ).charaRank >= data.charaRank )
        {
            this.gmoGetMark.SafeActive( true );
        }
        else
        {
            this.gmoGetMark.SafeActive( false );
        }
    }
}
