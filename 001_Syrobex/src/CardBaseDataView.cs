/*
 * Fills a card panel's UI from card master data and, optionally, a user's owned-card record, which
 * is first turned into labels and then handed to the master-data overload. The awakening count
 * passed in is stored in mAwakingCnt and drives the rarity star sprites, the attribute ring, which
 * of the awakened name texts shows, and whether the awakened crown shows. The main attribute picks
 * the icon, ring, name-initial colours and gradient colours. The frame colour and the
 * fashionable-max effect are set through separate calls.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CardBaseDataView : PrefabBehaviour {

	[SerializeField]
	[DisplayName("カード名")]
	protected Text txtCardName;

	[SerializeField]
	[DisplayName("番号")]
	protected Text txtNo;

	[SerializeField]
	[DisplayName("Love値")]
	protected Text txtRedParam;

	[SerializeField]
	[DisplayName("Power値")]
	protected Text txtYellowParam;

	[SerializeField]
	[DisplayName("Cool値")]
	protected Text txtBlueParam;

	[SerializeField]
	[DisplayName("オシャレ")]
	protected Text txtFashonableParam;

	[SerializeField]
	[DisplayName("出演数")]
	public Text txtMatureParam;

	[SerializeField]
	[DisplayName("属性アイコン")]
	protected Image imgAttribute;

	[SerializeField]
	[DisplayName("Loveアイコン")]
	protected Sprite sprRed;

	[SerializeField]
	[DisplayName("Powerアイコン")]
	protected Sprite sprYellow;

	[SerializeField]
	[DisplayName("Coolアイコン")]
	protected Sprite sprBlue;

	[SerializeField]
	[DisplayName("属性リング")]
	private Image imgAttributeRing;

	[SerializeField]
	[DisplayName("Loveリング")]
	protected Sprite sprRedRing;

	[SerializeField]
	[DisplayName("Powerリング")]
	protected Sprite sprYellowRing;

	[SerializeField]
	[DisplayName("Coolリング")]
	protected Sprite sprBlueRing;

	[SerializeField]
	[DisplayName("覚醒リング")]
	protected Sprite sprArousalRing;

	[SerializeField]
	[DisplayName("通常星")]
	public Sprite sprStar;

	[SerializeField]
	[DisplayName("カードイメージビュー")]
	public CardImageView cardImageView;

	[SerializeField]
	[DisplayName("キャラ名")]
	protected Text txtCharaName;

	[SerializeField]
	[DisplayName("レアリティ星ルート")]
	protected GameObject gmoRarityGroup;

	[SerializeField]
	[DisplayName("レアリティ星")]
	protected List<Image> imgRarityList;

	[SerializeField]
	[DisplayName("レアリティサブリスト")]
	protected List<Image> imgRaritySubList;

	/// <summary>
	/// Sprites for awakened stars, read by the same index as the star list, so it needs at least
	/// AppDefine.NORMAL_MAX_RARITY entries when a card is awakened.
	/// </summary>
	[SerializeField]
	[DisplayName("覚醒星リソース")]
	protected List<Sprite> sprRarityList;

	[SerializeField]
	[DisplayName("星４SR王冠ルート")]
	protected GameObject gmoExtraCrownRoot;

	[SerializeField]
	[DisplayName("星４SR王冠リソース")]
	protected GameObject gmoExtraCrownGray;
	
	[SerializeField]
	[DisplayName("星４SR覚醒後王冠リソース")]
	protected GameObject gmoExtraCrown;
	
	[SerializeField]
	[DisplayName("サブ星４SR王冠ルート")]
	protected GameObject gmoSub4ExtraCrownRoot;

	[SerializeField]
	[DisplayName("フレーム")]
	protected GameImageView imgFrame;

	[SerializeField]
	[DisplayName("サブフレーム")]
	protected Image imgSubFrame;

	[SerializeField]
	[DisplayName("パラメータ背景スプライト")]
	[Tooltip("属性定義と同じ順番で設定 0=なし 1=赤 2=黄 3=青 4=なし")]
	protected Sprite[] paramBackSpriteArray;

	[SerializeField]
	[DisplayName("パラメータ背景")]
	protected Image paramBackImage;

	[SerializeField]
	[DisplayName("カードキャラ名前")]
	protected Text txtCardCharaName;

	[SerializeField]
	[DisplayName("覚醒カードキャラ名前")]
	protected Text txtArousalCardCharaName;

	[SerializeField]
	[DisplayName("text gradation")]
	private UiEffect.Gradient3ColorsHorizontal textGradation;

	[SerializeField]
	[DisplayName("星４SR覚醒Coolカードキャラ名前")]
	protected Text txtSrArousalCoolCardCharaName;

	[SerializeField]
	[DisplayName("星４SR覚醒Powerカードキャラ名前")]
	protected Text txtSrArousalPowerCardCharaName;

	[SerializeField]
	[DisplayName("星４SR覚醒Loveカードキャラ名前")]
	protected Text txtSrArousalLoveCardCharaName;

	[SerializeField]
	[DisplayName("おしゃれMAXエフェクト")]
	protected FashonableMaxView fashonableMax;

    /// <summary>
    /// Each attribute has a left, middle and right HTML colour string, parsed in SetAwakeTextColor
    /// and applied to the three stops of the name gradient.
    /// </summary>
    protected const string coolLeftColor = "#00c5ff";
    protected const string coolMidColor = "#007bff";
    protected const string coolRightColor = "#eeb6f8";

    protected const string loveLeftColor = "#ff3fe5";
    protected const string loveMidColor = "#ff3f5f";
    protected const string loveRightColor = "#b280ff";

    protected const string powerLeftColor = "#ffcf22";
    protected const string powerMidColor = "#ff7422";
    protected const string powerRightColor = "#ff7df8";

    protected bool isAwaked
    {
		get { return mAwakingCnt > 0; }
	}

	/// <summary>
	/// Set at the start of each InitBaseCardData call, so isAwaked always reflects the most recent
	/// initialisation.
	/// </summary>
	protected int mAwakingCnt = 0;

	public virtual void InitBaseCardData(
		MstCardData mstCard,
		int awakingCnt = 0,
		bool isCardImageChange = true)
	{
		mAwakingCnt = awakingCnt;

		uGUITextExtension.SetLabel(txtCharaName,mstCard.charaData.charaName);

		var itemData = Cache.mst.GetItemData(mstCard.cardId);
		// The card name is looked up through the item table by card id and wrapped in a shared
		// text-table format before it is shown.
		uGUITextExtension.SetLabel(txtCardName,AppTextData.GetText("Common", 1004, itemData.itemName));

		if(cardImageView != null &&
		   mstCard != null)
		{
			// The user-card overload passes false here when isLastPanelArousal is set, so the
			// current card image is kept instead of reloaded.
			if(isCardImageChange)
			{
				cardImageView.InitCardImage(mstCard, mAwakingCnt);
			}
		}

		// The sub star list is only updated when the main list has entries, and it gets the same
		// rarity and awakening state.
		if(imgRarityList.Count > 0)
		{
			RarityStarSetting(mstCard.rarityId,isAwaked,imgRarityList);
			
			if(imgRaritySubList.Count != 0)
			{
				RarityStarSetting(mstCard.rarityId,isAwaked,imgRaritySubList);
			}
		}

		switch(mstCard.mainAttribute)
		{
			case (int)AppDefine.PARAM_ATTRIBUTE.RED:
				{
					uGUIImageExtension.SetImage(imgAttribute, sprRed);
					uGUIImageExtension.SetImage(imgAttributeRing, sprRedRing);
				}
				break;

			case (int)AppDefine.PARAM_ATTRIBUTE.YELLOW:
				{
					uGUIImageExtension.SetImage(imgAttribute, sprYellow);
					uGUIImageExtension.SetImage(imgAttributeRing, sprYellowRing);
				}
				break;

			case (int)AppDefine.PARAM_ATTRIBUTE.BLUE:
				{
					uGUIImageExtension.SetImage(imgAttribute, sprBlue);
					uGUIImageExtension.SetImage(imgAttributeRing, sprBlueRing);
				}
				break;
		}

		// This runs after the attribute switch on purpose, so a max-normal-rarity awakened card
		// replaces the attribute ring with the awakened ring.
		if(mstCard.rarityId == AppDefine.NORMAL_MAX_RARITY && awakingCnt > 0)
		{
			uGUIImageExtension.SetImage(imgAttributeRing,sprArousalRing);
		}

        // Family and first name each get a coloured initial through InitialSetColor and are joined
        // by two spaces.
        string cardcharaName = InitialSetColor(mstCard.charaData.charaNameEnFamily, (AppDefine.PARAM_ATTRIBUTE)mstCard.mainAttribute) + "  " +
                               InitialSetColor(mstCard.charaData.charaNameEnFirst, (AppDefine.PARAM_ATTRIBUTE)mstCard.mainAttribute);

        uGUITextExtension.SetLabel(txtCardCharaName, cardcharaName);

        // All awakened name texts are hidden first, so a view initialised before with a different
        // awakening count shows none left over.
        GameObjectExtension.SafeActive(txtArousalCardCharaName, false);
        GameObjectExtension.SafeActive(txtSrArousalCoolCardCharaName, false);
        GameObjectExtension.SafeActive(txtSrArousalLoveCardCharaName, false);
        GameObjectExtension.SafeActive(txtSrArousalPowerCardCharaName, false);

        if (null != txtArousalCardCharaName)
        {
            // The awakened name is plain text with no colour markup, unlike the front name built
            // above.
            string arousalCharaName = mstCard.charaData.charaNameEnFamily + "  " + mstCard.charaData.charaNameEnFirst;

            if (awakingCnt == 1)
            {
                GameObjectExtension.SafeActive(txtArousalCardCharaName, true);
                uGUITextExtension.SetLabel(txtArousalCardCharaName, arousalCharaName);
                // Resizing the rect to the text's preferred size makes it fit the new name, which
                // lets the gradient span the full text.
                txtArousalCardCharaName.rectTransform.sizeDelta = new Vector2(txtArousalCardCharaName.preferredWidth, txtArousalCardCharaName.preferredHeight);
                SetAwakeTextColor(mstCard.mainAttribute);
            }
            else if (awakingCnt == 2)
            {
                // At awakening count 2, exactly one of the three per-attribute name texts is
                // shown. An attribute outside these cases leaves all three hidden.
                switch ((AppDefine.PARAM_ATTRIBUTE)mstCard.mainAttribute)
                {
                    case AppDefine.PARAM_ATTRIBUTE.BLUE:

                        GameObjectExtension.SafeActive(txtSrArousalCoolCardCharaName, true);
                        GameObjectExtension.SafeActive(txtSrArousalLoveCardCharaName, false);
                        GameObjectExtension.SafeActive(txtSrArousalPowerCardCharaName, false);

                        uGUITextExtension.SetLabel(txtSrArousalCoolCardCharaName, arousalCharaName);
                        txtSrArousalCoolCardCharaName.rectTransform.sizeDelta = new Vector2(txtSrArousalCoolCardCharaName.preferredWidth, txtSrArousalCoolCardCharaName.preferredHeight);
                        break;

                    case AppDefine.PARAM_ATTRIBUTE.RED:

                        GameObjectExtension.SafeActive(txtSrArousalCoolCardCharaName, false);
                        GameObjectExtension.SafeActive(txtSrArousalLoveCardCharaName, true);
                        GameObjectExtension.SafeActive(txtSrArousalPowerCardCharaName, false);

                        uGUITextExtension.SetLabel(txtSrArousalLoveCardCharaName, arousalCharaName);
                        txtSrArousalLoveCardCharaName.rectTransform.sizeDelta = new Vector2(txtSrArousalLoveCardCharaName.preferredWidth, txtSrArousalLoveCardCharaName.preferredHeight);
                        break;

                    case AppDefine.PARAM_ATTRIBUTE.YELLOW:

                        GameObjectExtension.SafeActive(txtSrArousalCoolCardCharaName, false);
                        GameObjectExtension.SafeActive(txtSrArousalLoveCardCharaName, false);
                        GameObjectExtension.SafeActive(txtSrArousalPowerCardCharaName, true);

                        uGUITextExtension.SetLabel(txtSrArousalPowerCardCharaName, arousalCharaName);
                        txtSrArousalPowerCardCharaName.rectTransform.sizeDelta = new Vector2(txtSrArousalPowerCardCharaName.preferredWidth, txtSrArousalPowerCardCharaName.preferredHeight);
                        break;
                }
            }
        }

		GameObjectExtension.SafeActive(gmoExtraCrownRoot,mstCard.isExtraRarity);
		GameObjectExtension.SafeActive(gmoExtraCrownGray,mstCard.isExtraRarity);
		// The coloured crown is shown only at awakening count 2. Crown root and gray crown follow
		// the master data's extra-rarity flag.
		GameObjectExtension.SafeActive(gmoExtraCrown,awakingCnt == 2);

	}

	/// <summary>
	/// ユーザカードデータのセット
	/// </summary>
	public void InitBaseCardData(
		UserCardData userCardData,
		bool isLastPanelArousal = false)
	{

		//　MstData上のカードデータ
		var mstCard = Cache.mst.card[userCardData.cardId];

		// Item and master card are both looked up by the user's card id.
		var itemData = Cache.mst.GetItemData(userCardData.cardId);
		uGUITextExtension.SetLabel(txtCardName,AppTextData.GetText("Common", 1004, itemData.itemName));
		uGUITextExtension.SetLabel(txtNo,AppTextData.GetText("Talent", 1901, userCardData.lv));

		// The five parameters share one number format from the text table, entry 1006.
		uGUITextExtension.SetLabel(txtRedParam,   AppTextData.GetText("Common", 1006, userCardData.redParam));
		uGUITextExtension.SetLabel(txtYellowParam,AppTextData.GetText("Common", 1006, userCardData.yellowParam));
		uGUITextExtension.SetLabel(txtBlueParam,  AppTextData.GetText("Common", 1006, userCardData.blueParam));
		uGUITextExtension.SetLabel(txtFashonableParam, AppTextData.GetText("Common", 1006, userCardData.luckParam));
		uGUITextExtension.SetLabel(txtMatureParam,AppTextData.GetText("Common", 1006, userCardData.matureParam));

		// These two crown states are set again by the master-data call at the end of this method,
		// so the final visibility of gmoExtraCrown and gmoExtraCrownGray comes from that later
		// call.
		GameObjectExtension.SafeActive(gmoExtraCrown,userCardData.isSetExtraRarity);
		GameObjectExtension.SafeActive(gmoExtraCrownGray,!userCardData.isSetExtraRarity);

		if(gmoSub4ExtraCrownRoot != null)
		{
			GameObjectExtension.SafeActive(gmoSub4ExtraCrownRoot,userCardData.isSetExtraRarity);
		}

		// The user's costume number is passed as the awakening count, so the costume drives every
		// awakened visual.
		InitBaseCardData(mstCard, userCardData.costumeNo, !isLastPanelArousal);
	}

	/// <summary>
	/// Sets the star images for one star list. When not awakened, every star is hidden and the
	/// first rarityId stars are shown with the normal sprite; for example, rarityId 3 on a
	/// five-image list shows indices 0–2 and hides 3–4. When awakened, the first NORMAL_MAX_RARITY
	/// stars are shown with their matching awakened sprites, and any stars beyond those keep their
	/// previous state.
	/// </summary>
	public void RarityStarSetting(int rarityId, bool isAwaked,List<Image> imgRarityStarList)
	{
		if(isAwaked == false)
		{	
			for(int i = 0; i < imgRarityStarList.Count; i++)
			{
				imgRarityStarList[i].gameObject.SetActive(false);
			}

			for(int i = 0; i < rarityId; i++)
			{
				imgRarityStarList[i].gameObject.SetActive(true);
				uGUIImageExtension.SetImage(imgRarityStarList[i],sprStar);
			}
		}
		else
		{
			for(int i = 0; i < AppDefine.NORMAL_MAX_RARITY; i++)
			{
				imgRarityStarList[i].gameObject.SetActive(true);
				uGUIImageExtension.SetImage(imgRarityStarList[i],sprRarityList[i]);
			}
		}
	}

	/// <summary>
	/// カードサムネイルを削除
	/// </summary>
	public virtual void ResetImage()
	{
		// Passes true to the image view's reset, which clears the card thumbnail.
		cardImageView.ResetImage(true);
	}

	/// <summary>
	/// Tints the sub frame by main attribute, sets the parameter background sprite and loads the
	/// frame image chosen by the awakening count. A null card only applies the no-data colour to
	/// the sub frame and returns before touching the background or frame.
	/// </summary>
	protected void ChangeFrameColor(MstCardData mstCardData, int awakingCount = 0)
	{
		if (mstCardData == null)
		{
			if (null != imgSubFrame)
			{
				uGUIImageExtension.SetColor(imgSubFrame, AppDefine.CARD_GALLERY_NO_DATA_COLOR);
			}
			return;
		}

		// The colour comes from a dictionary keyed by attribute, so every main attribute value
		// used must have an entry.
		var color = AppDefine.CARD_ATTRIBUTE_COLOR_DICT[(AppDefine.PARAM_ATTRIBUTE)mstCardData.mainAttribute];
		if (null != imgSubFrame)
		{
			uGUIImageExtension.SetColor(imgSubFrame, color);
		}

		paramBackImage.sprite = paramBackSpriteArray[mstCardData.mainAttribute];
		imgFrame.LoadImageName (mstCardData.GetCardListBackGroundFrameImage(awakingCount));
	}
    /// <summary>
    /// Does nothing when no effect view is assigned, and hides the effect when no user card is
    /// given. Otherwise the effect view decides its own state from the card.
    /// </summary>
    public void SetFashonableMaxFrame(UserCardData userCardData = null)
    {
        if (fashonableMax == null) { return; }
        if (userCardData == null) { fashonableMax.gameObject.SetActive(false); return; }
        fashonableMax.Initialize(userCardData);
    }

    public void SetActiveFashonableMax(bool isActive)
    {
        // Only an effect already flagged as at max can be toggled, so this call cannot show it for
        // a card that is not at max.
        if (fashonableMax == null || !fashonableMax.isFashonableMax)
        {
            return;
        }
        fashonableMax.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Wraps the first character in the attribute's initial colour and the rest in its name colour,
    /// both through AppDefine.FORMAT_TEXT_COLOR; for example, "Abc" becomes a coloured "A" followed
    /// by a differently coloured "bc". checkString needs at least one character, because
    /// Substring(0, 1) throws on an empty string.
    /// </summary>
    protected string InitialSetColor(string checkString, AppDefine.PARAM_ATTRIBUTE attribute)
    {
        string tempString = string.Empty;
        tempString += string.Format(AppDefine.FORMAT_TEXT_COLOR, AppDefine.CARD_CHARA_NAME_INITIAL_COLOR[attribute], checkString.Substring(0, 1));
        tempString += string.Format(AppDefine.FORMAT_TEXT_COLOR, AppDefine.CARD_CHARA_NAME_COLOR[attribute], checkString.Substring(1));

        return tempString;
    }

    /// <summary>
    /// Does nothing when no gradient component is assigned. Otherwise it writes three colours
    /// chosen by attribute into the gradient; an attribute outside the three cases keeps the red,
    /// yellow and blue defaults.
    /// </summary>
    protected void SetAwakeTextColor(int mainAttribute)
    {
        if(null != textGradation)
        {
            Color colorLeft = Color.red;
            Color colorMid = Color.yellow;
            Color colorRight = Color.blue;

            switch((AppDefine.PARAM_ATTRIBUTE)mainAttribute)
            {
                case AppDefine.PARAM_ATTRIBUTE.BLUE:
                    
                    // The parse writes straight into the local colour through its out parameter,
                    // replacing the default set above.
                    ColorUtility.TryParseHtmlString(coolLeftColor, out colorLeft);
                    ColorUtility.TryParseHtmlString(coolMidColor, out colorMid);
                    ColorUtility.TryParseHtmlString(coolRightColor, out colorRight);
                    break;

                case AppDefine.PARAM_ATTRIBUTE.RED:

                    ColorUtility.TryParseHtmlString(loveLeftColor, out colorLeft);
                    ColorUtility.TryParseHtmlString(loveMidColor, out colorMid);
                    ColorUtility.TryParseHtmlString(loveRightColor, out colorRight);
                    break;

                case AppDefine.PARAM_ATTRIBUTE.YELLOW:

                    ColorUtility.TryParseHtmlString(powerLeftColor, out colorLeft);
                    ColorUtility.TryParseHtmlString(powerMidColor, out colorMid);
                    ColorUtility.TryParseHtmlString(powerRightColor, out colorRight);
                    break;
            }

            textGradation.colorLeft = colorLeft;
            textGradation.colorMid = colorMid;
            textGradation.colorRight = colorRight;
        }
    }
}
