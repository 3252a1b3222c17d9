/*
 * Fills one row of the event ranking list from an EventRanking. InitDataView first hides all three
 * row backgrounds and every crown icon. For ranks of 3 or lower it then shows the top-3 background
 * and the crown at index rank − 1. It picks the own-row or the normal background, writes the
 * texts, and shows the favorite card image or clears it when the card id has no master data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>イベントランキングデータビュー</summary>
public class EventRankingDataView : PrefabBehaviour
{
    [DisplayName("通常リスト")][SerializeField] GameObject gmoNormalList = null;
    [DisplayName("3位以内リスト")][SerializeField] GameObject gmoTop3List = null;
    [DisplayName("自分のリスト")][SerializeField] GameObject gmoMyList = null;

    [DisplayName("冠アイコン")][SerializeField] List<GameObject> gmoClounList = null;
    [DisplayName("ランキング番")][SerializeField] Text txtRanking = null;
    [DisplayName("お気に入りカード")][SerializeField] CardImageView imgFavoriteCard = null;
    [DisplayName("ユーザーランク")][SerializeField] Text txtUserRank = null;
    [DisplayName("ユーザー名")][SerializeField] Text txtUserName = null;
    [DisplayName("累計ポイント")][SerializeField] Text txtTotalPt = null;

    const int TOP3 = 3;
    
    
    /// <summary>ランキングビュー初期化</summary>
    public void InitDataView(EventRanking eventRankData, bool isMyRank = false, int eventPtFontSize = 22)
    {
        gmoNormalList.SafeActive(false);
        gmoTop3List.SafeActive(false);
        gmoMyList.SafeActive(false);
        // Everything is reset first because pooled rows are reused for different ranks.
        for (int i = 0; i < gmoClounList.Count; i++)
        {
            gmoClounList[i].SafeActive(false);
        }

        // The test also passes for rank 0 or below; such rows get the top-3 background but no
        // crown, because i + 1 is always at least 1.
        if (TOP3 >= eventRankData.rank)
        {
            gmoTop3List.SafeActive(true);
            for (int i = 0; i < gmoClounList.Count; i++)
            {
                // For example, rank 2 lights only gmoClounList[1].
                if (i + 1 == eventRankData.rank)
                {
                    gmoClounList[i].SafeActive(true);
                }
            }
        }

        // The own-row and normal backgrounds are exclusive, but either one can be shown together
        // with the top-3 background.
        if (isMyRank)
        {
            gmoMyList.SafeActive(true);
        }
        else { gmoNormalList.SafeActive(true); }


        // Text 1006 formats both the rank and the points below.
        txtRanking.SetLabel(AppTextData.GetText(AppTextData.Flag.COMMON, 1006, eventRankData.rank));
        txtUserRank.SetLabel(eventRankData.userRank);
        txtUserName.SetLabel(eventRankData.userName);
        txtTotalPt.SetLabel(AppTextData.GetText(AppTextData.Flag.COMMON, 1006, eventRankData.evetnPt));
        // Font size is applied on every call so that the caller can shrink the points for raid
        // events.
        txtTotalPt.fontSize = eventPtFontSize;

        MstCardData mstCard = Cache.mst.GetCardData(eventRankData.favoriteCardId);
        if(mstCard == null)
        {
            imgFavoriteCard.ResetImage();
        }
        else
        {
            // The costume id is turned into an awakening count for this card before the image is
            // drawn.
            imgFavoriteCard.InitCardImage(mstCard, Cache.mst.GetCostumeIdAwakingCount(eventRankData.favoriteCardId, eventRankData.costumeId));
        }
    }
}
