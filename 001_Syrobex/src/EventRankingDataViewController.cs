/*
 * Fills one row of the event ranking. It first hides every frame and crown. Ranks of 3 or less get
 * the top-3 frame, a crown at index rank − 1, and also the own-user frame when the row is the
 * current user. Other ranks get either the own-user frame or the normal frame. It then sets the
 * texts and shows the favorite card, or hides it when the card is not in master data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EventRankingDataViewController : PrefabBehaviour
{
    [DisplayName("通常リスト")]
    [SerializeField]
    private GameObject gmoNormalList;

    [SerializeField]
    [DisplayName("3位以内リスト")]
    private GameObject gmoTop3List;

    [SerializeField]
    [DisplayName("自分のリスト")]
    private GameObject gmoMyList;

    [SerializeField]
    [DisplayName("冠アイコン")]
    private List<GameObject> gmoClounList;

    [SerializeField]
    [DisplayName("ランキング番")]
    private Text txtRanking;

    [SerializeField]
    [DisplayName("お気に入りカード")]
    private CardImageView imgFavoriteCard;

    [SerializeField]
    [DisplayName("ユーザーランク")]
    private Text txtUserRank;

    [SerializeField]
    [DisplayName("ユーザー名")]
    private Text txtUserName;

    [SerializeField]
    [DisplayName("累計ポイント")]
    private Text txtTotalPt;

    const int TOP3 = 3;

    public void InitDataView(EventRanking eventRankData)
    {
        gmoNormalList.SafeActive(false);
        gmoTop3List.SafeActive(false);
        gmoMyList.SafeActive(false);
        // Resetting every object first means only the ones chosen below are active after the call.
        for (int i = 0; i < gmoClounList.Count; i++)
        {
            gmoClounList[i].SafeActive(false);
        }

        //Tpp3以内なら
        if(TOP3 >= eventRankData.rank)
        {
            gmoTop3List.SafeActive(true);
            // Inside the top 3 the own-user frame is added on top of the top-3 frame, while below
            // it the own-user frame replaces the normal one.
            if(eventRankData.userId == Cache.user.param.userId)
            {
                gmoMyList.SafeActive(true);
            }

            // A rank of 2 turns on gmoClounList[1]; a rank of 0 or below still takes the top-3
            // branch but matches no crown.
            for(int i = 0; i < gmoClounList.Count;i++)
            {
                if(i + 1 == eventRankData.rank)
                {
                    gmoClounList[i].SafeActive(true);
                }
            }
        }
        else if(eventRankData.userId == Cache.user.param.userId)
        {
            gmoMyList.SafeActive(true);
        }
        else
        {
            gmoNormalList.SafeActive(true);
        }

        // The rank is passed as the format argument of common text 1006; the total points at 334
        // use the same text id.
        txtRanking.SetLabel(AppTextData.GetText(AppTextData.GROUP_NAME.COMMON, 1006, eventRankData.rank));
        txtUserRank.SetLabel(eventRankData.userRank);
        txtUserName.SetLabel(eventRankData.userName);
        txtTotalPt.SetLabel(AppTextData.GetText(AppTextData.GROUP_NAME.COMMON, 1006, eventRankData.evetnPt));

        // A favorite card id that is not in the master data hides the card image.
        if (!Cache.mst.card.ContainsKey(eventRankData.favoriteCardId))
        {
            imgFavoriteCard.gameObject.SafeActive(false);
            return;
        }
        imgFavoriteCard.gameObject.SafeActive(true);
        var card = Cache.mst.card[eventRankData.favoriteCardId];
        // The card image is drawn with the awakening count looked up from the favorite card id and
        // costume id.
        imgFavoriteCard.InitCardImage(card, Cache.mst.GetCostumeIdAwakingCount(eventRankData.favoriteCardId, eventRankData.costumeId));
    }
}
