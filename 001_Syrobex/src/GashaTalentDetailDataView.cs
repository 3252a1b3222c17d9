/*
 * Shows one gasha card's detail page: parameters at their maximums, a stand image, an attribute
 * icon, the level and an SD character whose costume can be switched. InitView fills the static
 * parts and builds costume buttons for cards of NORMAL_MAX_RARITY. The owning modal calls
 * CreateSDChara and DeleteSDChara to move the SD model between views. isCreateSd is true from
 * CreateSDChara until the SD load callback finishes, and costume clicks are ignored during that
 * window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GashaTalentDetailDataView : CardDetailDataView {
//-------------------------- Member -------------------------------
    [SerializeField]
    private GameImageView standImage;
    [SerializeField]
	private ButtonComponent btnAfterArousal;
    [SerializeField, DisplayName("コスチューム切り替えボタンRoot")]
	private Transform trnCosChangeButton;

    [SerializeField, DisplayName("属性アイコン(TOP)")]
    protected Image imgTopAttributeIcon;

	[SerializeField, DisplayName("SDCharaの変更Shader名")]
    private string      sdShaderName;

    private MstCardData mCardData				= null;
	private int			showingAwakeningCnt     = 0;
    private MstCostumeData			showCostumeData;

	private IDictionary<int, MstCardAwakingCostumeData> awakingCostumeDict;
	private List<CardCostumeChangeButton> costumeChangeButtonList = new List<CardCostumeChangeButton>();
	private bool isCreateSd = false;
//-------------------------- Methods -------------------------------
	public void InitView(int itemId) {

		mCardData	= Cache.mst.GetCardData(itemId);

        CardDataGashaInitDisplay(mCardData, 0);

		// Each colour parameter uses Talent text 1903, formatted with the card's maximum value.
		txtRedParam.SetLabel( AppTextData.GetText( "Talent", 1903, mCardData.maxRedValue));
		txtYellowParam.SetLabel( AppTextData.GetText( "Talent", 1903, mCardData.maxYellowValue));
		txtBlueParam.SetLabel( AppTextData.GetText( "Talent", 1903, mCardData.maxBlueValue));

		// スタンド画像をの反映
		var imageName = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CARD_STAND];
		// The stand image name is formatted from the card's main attribute and rarity.
		standImage.LoadImageName( string.Format(imageName, mCardData.mainAttribute, mCardData.rarityId));
        SetLevel();

		//属性の設定
		switch(mCardData.mainAttribute){
        // mainAttribute values other than 1, 2 or 3 leave the top attribute icon unchanged.
        case 1:
            imgTopAttributeIcon.SetImage(this.sprRed);
            break;
        case 2:
            imgTopAttributeIcon.SetImage(this.sprYellow);
            break;
        case 3:
            imgTopAttributeIcon.SetImage(this.sprBlue);
           break;
        }

        showCostumeData = Cache.mst.GetCostumeData(mCardData.costumeId);
        IDictionary<int, MstCardExtraRarityCostumeData> extra = Cache.mst.GetExtraRarityCostumeData(mCardData.costumeId);
        gmoSub4ExtraCrownRoot.SafeActive(extra != null && extra.Count > 0);

        // Costume buttons exist only at NORMAL_MAX_RARITY; other rarities hide their root.
        if (mCardData.rarityId != AppDefine.NORMAL_MAX_RARITY) {
            if (trnCosChangeButton != null) trnCosChangeButton.gameObject.SafeActive(false);
        }
        else {
            CreateCardCostumeChangeButton();
        }
	}

	/// <summary>
	/// SDキャラの生成
	/// </summary>
	public void CreateSDChara() {
        isCreateSd = true;
		// Removes any current model before loading, so repeated calls don't stack SD characters
		// under rectSDCharaPos.
		DeleteSDChara();
        string sortingLayer = UtilUnitySettingReader.GetSortingLayerName(UtilUnitySettingReader.SortingLayers.OutingView);
        InitSDChara(showCostumeData, rectSDCharaPos.transform, 10, sortingLayer, gameObject.layer);
	}

	/// <summary>
	/// SDキャラの破棄
	/// </summary>
	public void DeleteSDChara() {
		// Does nothing when no SD view is held, so it can be called repeatedly.
		if(sdCharaView != null){
            sdCharaView.ViewWillDestroy();
            sdCharaView = null;
            rectSDCharaPos.transform.DestroyChildren();
		}
	}

	private void SetLevel() {
		int lv = mCardData.GetLastMaxLv();
        // Current and maximum both show the last max level, so level 80 appears as 80/80.
        txtNo.SetLabel(string.Format("{0}/{1}", lv, lv));
	}

    protected override void InitSDChara(MstCostumeData costumeData, Transform parent, int order = 10, string sortingLayer = "", int layer = -1) {
        if (costumeData == null) {
            // With no costume there is nothing to load, so the busy flag is released here instead
            // of in the callback.
            isCreateSd = false;
            return;
        }
        objSDLoader.SafeActive(true);
        PrefabBehaviour.Load<SDCharaView>(costumeData.sdCharaPrefabPath, parent, delegate (SDCharaView view) {
            if (null != view) {
                sdCharaView = view;
                sdCharaView.InitSDChara(order, sortingLayer, layer, false);
                sdCharaView.ViewWillApper();

				this.sdCharaView.LoadShader(this.sdShaderName);

                sdCharaView.ActivateTapAnim(3);
            }
            // The flag and loader are reset even when the load returns null, so the costume
            // buttons become usable again.
            isCreateSd = false;
            objSDLoader.SafeActive(false);
        });
    }

	/// <summary>
	/// カードのコスチュームボタンを生成する
	/// </summary>
	private void CreateCardCostumeChangeButton() {
		if(trnCosChangeButton == null){
			return;
		}

		// Earlier buttons are destroyed so that a repeated call rebuilds the strip from scratch.
		if(costumeChangeButtonList.Count > 0)
		{
			foreach(CardCostumeChangeButton cosChange in costumeChangeButtonList){
				GameObject.Destroy(cosChange.gameObject);
			}
			costumeChangeButtonList.Clear();
		}

		Dictionary<int, int> dicData = new Dictionary<int, int>();
		foreach(KeyValuePair<int, MstCardAwakingCostumeData> kvp in Cache.mst.GetAwakingCostumeData(mCardData.cardId)){
			// Keys are awakening counts mapped to costume ids; Dictionary.Add throws on a repeated
			// count.
			dicData.Add(kvp.Value.awakeningCount, kvp.Value.costumeId);
		}
        IDictionary<int, MstCardExtraRarityCostumeData> extra = Cache.mst.GetExtraRarityCostumeData(mCardData.cardId); 
        if (extra != null) {
            foreach (KeyValuePair<int, MstCardExtraRarityCostumeData> kvp in extra) {
                // Every extra entry is stored under key 2 with its own key as the costume id,
                // matching the costumeNo == 2 crown check in OnCosChangeButton.
                dicData.Add(2, kvp.Key);
            }
        }

		// dicData[index] is looked up by key, so the keys must run from 0 to Count-1; with three
		// entries the buttons are LEFT, CENTER, RIGHT.
		for(int i = 0; i < dicData.Count; i++){
			CardCostumeChangeButton.BUTTON_TYPE buttonType = CardCostumeChangeButton.BUTTON_TYPE.CENTER;

			if(i == 0){
				buttonType = CardCostumeChangeButton.BUTTON_TYPE.LEFT;
			}
			else if(dicData.Count-1 == i){
				buttonType = CardCostumeChangeButton.BUTTON_TYPE.RIGHT;
			}

			// The callback captures a per-iteration copy of i, so each button keeps its own index.
			int index = i;
			PrefabBehaviour.Load<CardCostumeChangeButton>("Prefabs/Card/CardCostumeChangeButton",trnCosChangeButton,delegate (CardCostumeChangeButton button) {
				if(button != null){
					button.SetData(index, dicData[index], buttonType, OnCosChangeButton);
					button.ViewWillApper();
					// Only the LEFT button, index 0, starts selected, matching costume 0 shown by
					// InitView.
					button.buttonComponent.State = (buttonType == CardCostumeChangeButton.BUTTON_TYPE.LEFT) ? true : false;
					costumeChangeButtonList.Add(button);
				}
			});
		}
	}
	
	/// <summary>
	/// SDむき出し状態のコスチュームボタンコールバック
	/// </summary>
	/// <param name="targetCostumeId">Target costume identifier.</param>
	/// <param name="costumeNo">Costume no.</param>
	private void OnCosChangeButton(int targetCostumeId, int costumeNo){
		// Ignored while an SD load is pending, so a quick second tap can't start overlapping
		// loads.
		if(isCreateSd){
			return;
		}
		CardDataGashaInitDisplay(this.mCardData, costumeNo);
		showCostumeData = Cache.mst.GetCostumeData(targetCostumeId);
		CreateSDChara();
        gmoSub4ExtraCrownRoot.SafeActive(costumeNo == 2);
		SetLevel();
		foreach (CardCostumeChangeButton button in costumeChangeButtonList) {
			// Highlights only the button whose costumeNo matches the tapped one.
			button.buttonComponent.State = (button.costumeNo == costumeNo) ? true : false;
		}
	}
}
