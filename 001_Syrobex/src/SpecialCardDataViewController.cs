/*
 * Fills one row of an event-limited card list from a MstEventSpecificCard: card image, attribute
 * icon, background by attribute, rarity stars, card name and event point bonus text. InitDataView
 * looks the card up in the master cache and sets every element in one pass.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpecialCardDataViewController : PrefabBehaviour
{
	/// <summary>
	/// Event point rates are stored as whole percentages where this value means no bonus; e.g.
	/// an event point percent of 150 (the card group's first value) is shown as a 50% increase.
	/// </summary>
	public const int PARCENT = 100;

    [SerializeField, DisplayName("リスト背景画像")]
    private Image imgListBack = null;

    [SerializeField, DisplayName("カード画像")]
    private CardImageView imgCard = null;

    [SerializeField, DisplayName("属性アイコン")]
    private GameImageView imgAttribute = null;

    [SerializeField, DisplayName("星リスト")]
    private List<GameObject> gmoStarList;

    [DisplayName("カード名"), SerializeField]
    private Text txCardName = null;

    [DisplayName("ステータス"), SerializeField]
    private Text txtStatus = null;

    [SerializeField, DisplayName("LOVE背景")]
    private Sprite sprLove = null;

    [SerializeField, DisplayName("POWER背景")]
    private Sprite sprPower = null;

    [SerializeField, DisplayName("COOL背景")]
    private Sprite sprCool = null;

    /// <summary>
    /// イベント限定カード取得モーダルの表示で必要な情報取得&入力
    /// </summary>
    public void InitDataView(MstEventSpecificCard specialCard)
    {
        // カードアイコル取得
        var card = Cache.mst.card[specialCard.cardId];
        this.imgCard.InitCardImage(card, 0);

        // 属性アイコン設定
        string strPath = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CARD_ATTR_ICON];
        // The card's main attribute selects a file name, which is inserted into the attribute icon
        // name format.
        string imgname = string.Format(strPath, DEFINE_FILE.ATTRIBUTE_FILE_NAME[(AppDefine.PARAM_ATTRIBUTE)card.mainAttribute]);
        this.imgAttribute.LoadImageName(imgname);

        // リスト背景設定
        switch ((AppDefine.PARAM_ATTRIBUTE)card.mainAttribute)
        {
            // Only these three attributes change the background; any other attribute leaves the
            // current sprite.
            case AppDefine.PARAM_ATTRIBUTE.RED:
                this.imgListBack.sprite = this.sprLove;
                break;

            case AppDefine.PARAM_ATTRIBUTE.YELLOW:
                this.imgListBack.sprite = this.sprPower;
                break;

            case AppDefine.PARAM_ATTRIBUTE.BLUE:
                this.imgListBack.sprite = this.sprCool;
                break;
        }

        // レア度によって星の数を決める
        int rarity = card.rarityId;
        // Stars are switched on in list order up to the rarity. For example, rarity 3 with five
        // stars shows the first three and hides two; a rarity above the star count shows all of
        // them.
        int max = 0;
        foreach(var item in this.gmoStarList)
        {
            if (max < rarity)
            {
                item.SafeActive(true);
            }
            else
            {
                item.SafeActive(false);
            }

            ++max;
        }

        // カード名設定
        this.txCardName.SetLabel(card.cardName);

        // ステータス文章設定
        this.txtStatus.SetLabel(string.Format("獲得イベントpt{0}%アップ", specialCard.mGroupData.valueList[0] - PARCENT));
    }
}
