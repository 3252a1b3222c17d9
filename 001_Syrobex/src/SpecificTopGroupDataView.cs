/*
 * Adds a scroll list of card images above the bonus text and sizes the scroll view to the number
 * of card rows. Event groups take their cards from the master list, while park data uses the keys
 * of cardGroupData as card ids. Ids missing from the card master are skipped. After the list and
 * size are set, the base InitSpecialDataView fills the text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpecificTopGroupDataView : SpecificGroupDataView
{

    /// <summary>
    /// Cards per row: 7 for event groups and 6 for the park layout.
    /// </summary>
    private const int CARD_MAX = 7;
    private const int MELTANIALAND_CARD_MAX = 6;

    /// <summary>リスト管理スクロールビュー</summary>
    [SerializeField]
    [DisplayName("カード一覧管理")]
    private DataViewListScrollComponent dataView;

    /// <summary>特攻情報</summary>
    [SerializeField]
    [DisplayName("特効表示")]
    private GameObject gmoSpecific;

    /// <summary>スクロールビューエリアの管理オブジェクト</summary>
    [SerializeField]
    [DisplayName("スクロールビュー")]
    private GameObject gmoScrollView;

    /// <summary>リストタップ時の判定オブジェクト</summary>
    [SerializeField]
    [DisplayName("リストタップ範囲")]
    private GameObject gmoButtonImage;

    /// <summary>リストの縦幅</summary>
    [SerializeField]
    [DisplayName("レイアウトエレメント")]
    private LayoutElement layoutElement;

    public void InitSpecialTopDataView(MstEventSpecificCardGroup specificGroup, List<MstEventSpecificCard> cardList)
    {
        List<MstEventSpecificCard> mCardList = Cache.mst.GetEventSpecificCardList(specificGroup);
        if (mCardList == null)
        {
            Debug.LogError("NULL");
            return;
        }

        if (null != dataView)
        {
            List<MstCardData> mList = new List<MstCardData>();
            foreach (MstEventSpecificCard mCard in mCardList)
            {
                if (Cache.mst.card.ContainsKey(mCard.cardId))
                {
                    mList.Add(Cache.mst.card[mCard.cardId]);
                }
            }

            dataView.InitData(mList, "Prefabs/Event/Parts/CardImageDataView", EventSpecificCardListDataSetting);
        }

        // Rows are counted from mCardList, including cards skipped because they are not in the
        // card master.
        AdjustmentScrollView(mCardList.Count, CARD_MAX);
        this.InitSpecialDataView(specificGroup, cardList);

    }

    private void EventSpecificCardListDataSetting(PrefabBehaviour prefabComponent, object data)
    {
        var pData = (data as MstCardData);
        var pView = (prefabComponent as CardImageView);
        // Each card image is set up with 0 as the second argument.
        pView.InitCardImage(pData, 0);
        pView.ViewWillApper();
    }

    /// <summary>ドリームパーク用の特攻表示</summary>
    public void InitSpecialTopDataView(MstParkSpecificData specificGroupData, int attractionId)
    {
        IDictionary<int, List<MstParkSpecificCardGroupData>>  cardGroupDataData = specificGroupData.cardGroupData;
        if (cardGroupDataData == null)
        {
            Debug.LogError("NULL");
            return;
        }

        if (null != dataView)
        {
            var dataList = new List<MstCardData>();
            foreach (var pair in cardGroupDataData)
            {
                if (Cache.mst.card.ContainsKey(pair.Key))
                {
                    dataList.Add(Cache.mst.card[pair.Key]);
                }
            }

            dataView.InitData(dataList, "Prefabs/Event/Parts/CardImageDataView", EventSpecificCardListDataSetting);
        }

        AdjustmentScrollView(cardGroupDataData.Count, MELTANIALAND_CARD_MAX);
        this.InitSpecialDataView(specificGroupData, attractionId);
    }

    /// <summary>サイズ調整</summary>
    private void AdjustmentScrollView(int cardNum, int cardMax)
    {
        RectTransform scrollRt = gmoScrollView.GetComponent<RectTransform>();
        float baseHeight = scrollRt.rect.height;
        // Integer division rounds the row count up: 7 cards with 7 per row give 1 row, 8 give 2,
        // and 0 give 1 since -1/7 is 0.
        int lineCount = ((cardNum - 1) / cardMax) + 1;

        Vector2 size = scrollRt.sizeDelta;
        // The height is the starting height times the row count, and the layout minimum adds 50 to
        // it.
        scrollRt.sizeDelta = new Vector2(size.x, lineCount * baseHeight);   // スクロールビューの高さ
        layoutElement.minHeight = scrollRt.sizeDelta.y + 50;
        
        // 位置調整
        Vector2 pos = scrollRt.anchoredPosition;
        // The view moves down half a row height per extra row, so a height of 100 with 3 rows
        // moves it down 100.
        scrollRt.anchoredPosition = new Vector2(pos.x, pos.y - (baseHeight / 2) * (lineCount - 1));

        // The tap area takes the layout's minimum width and the new minimum height.
        gmoButtonImage.GetComponent<RectTransform>().sizeDelta = new Vector2(layoutElement.minWidth, layoutElement.minHeight);
    }
}
