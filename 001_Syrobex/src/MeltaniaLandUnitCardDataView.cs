/*
 * Shows one slot of a park unit either as a card or as an SD character on a stand, along with a
 * bonus panel for the run game attraction. Both SetData overloads reset the view, choose which of
 * the two display objects is active, fill the base card display and read the bonus from master
 * data into specificData, which InitSpecificData turns into a logo and labels. SD characters load
 * lazily through CreateSdChara, guarded by isCreateSd, and are removed with DeleteSdChara;
 * ChangeCardViewType flips between the two displays.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Unit card data view.
/// </summary>
public class MeltaniaLandUnitCardDataView : CardListDataView
{
	public enum CARD_VIEW_TYPE
	{
		CARD = 1,
		SD = 2,
	}
	/// <summary>
	/// Null for an empty slot or when master data returns no bonus; the unit view reads it to sum
	/// its total.
	/// </summary>
	public MeltaniaLandUnitCardSpecificData specificData { get; private set; }

	/// <summary>
	/// カードのビュータイプ
	/// </summary>
	private CARD_VIEW_TYPE cardViewType = CARD_VIEW_TYPE.SD;

	/// <summary>
	/// カード表示オブジェクト
	/// </summary>
	[SpaceAttribute]
	[SerializeField]
	[DisplayName("カード表示オブジェクト")]
	private GameObject gmoCard;
	/// <summary>
	/// SDキャラ表示オブジェクト
	/// </summary>
	[SerializeField]
	[DisplayName("SDキャラ表示オブジェクト")]
	private GameObject gmoSdChara;
	/// <summary>
	/// SDステージ画像
	/// </summary>
	[SerializeField]
	[DisplayName("SDステージ画像")]
	private GameImageView standImage;
	/// <summary>
	/// SDキャラ親
	/// </summary>
	[SerializeField]
	[DisplayName("SDキャラ親")]
	private Transform trnSdCharaView;
	/// <summary>
	/// ロード中画像
	/// </summary>
	[SerializeField]
	[DisplayName("ロード中画像")]
	private GameObject gmoLoadingImage;
	/// <summary>
	/// SD表示中背景画像
	/// </summary>
	[SerializeField]
	[DisplayName("SD表示中bg")]
	private Image imgSdBackground;
	/// <summary>
	/// SD表示中背景画像色
	/// </summary>
	[SerializeField]
	[DisplayName("SD表示中bg色")]
	private List<Color> bgColorList;

	/// <summary>
	/// SDキャラ
	/// </summary>
	private SDCharaView sdCharaView;

	private UserCardData uCardData;
	private UserUnitPositionData uPositionData;

	/// <summary>
	/// True while an SD prefab load is in flight, so repeated CreateSdChara calls start only one
	/// load.
	/// </summary>
	public bool isCreateSd;

	/// <summary>
	/// カードSD独自の情報をサーバーデータから準備する
	/// </summary>
	/// <param name="cardPositionData"></param>
	/// <param name="cardViewType"></param>
	/// <param name="isSpecificInfoView"></param>
	/// <param name="buttonAction"></param>
	/// <param name="cardDetailSelectAction"></param>
	public void SetData(UserUnitPositionData cardPositionData,
						CARD_VIEW_TYPE cardViewType,
						bool isSpecificInfoView,
						Action<UserUnitPositionData> buttonAction,
						Action<CardListDataView> cardDetailSelectAction = null)
	{
		// Clearing the old SD character and bonus first keeps a reused view from showing the
		// previous card's character or values.
		DeleteSdChara();
		specificData = null;

		this.uPositionData = cardPositionData;
		this.uCardData = null != cardPositionData ? cardPositionData.userCard : null;
		this.cardViewType = cardViewType;
		//
		gmoCard.SafeActive (null == this.uCardData || cardViewType == CARD_VIEW_TYPE.CARD);
		gmoSdChara.SafeActive (null != this.uCardData && cardViewType == CARD_VIEW_TYPE.SD);

		// カードの表示構成を設定(カード未設定の時はunknownカードにする)
		// イベント情報はnullで処理してはじくようにしている
		InitUnitCardData (cardPositionData,
			new List<MstEventData>(),
			buttonAction,
			cardDetailSelectAction);

		ChangeCardInfo(isSpecificInfoView);

		if (uCardData != null)
		{
			standImage.LoadImageName(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CARD_STAND],
				uCardData.mstCard.mainAttribute, uCardData.mstCard.rarityId));

			// bgColorList is indexed by the card's main attribute, so it needs an entry for every
			// attribute value a card can have.
			imgSdBackground.color = bgColorList[uCardData.mstCard.mainAttribute];

			// パーク特効によってテキストを変える
			var specificId = Cache.user.param.tsuikinoLandDailySpecificId;
			specificData = Cache.mst.GetParkTotalSpecificNum(uCardData, specificId, AppDefine.MELTANIALAND_ATRACTION_ID.RUNGAME);
		}
		// An empty slot shows no bonus (not the bonus of the card it held before).
		InitSpecificData();
	}

	/// <summary>
	/// ガチャSD用表示設定
	/// </summary>
	/// <param name="userCardData"></param>
	/// <param name="cardAction"></param>
	/// <param name="longTapCardAction"></param>
	/// <param name="cardDispPattern"></param>
	/// <param name="isDispNewFlg"></param>
	public void SetData(UserCardData userCardData,
						Action<CardListDataView> cardAction = null,
						Action<CardListDataView> longTapCardAction = null,
						AppDefine.CARD_DISP_PATTERN cardDispPattern = AppDefine.CARD_DISP_PATTERN.BASE,
						bool isDispNewFlg = true)
	{
		DeleteSdChara();
		specificData = null;

		this.uCardData = userCardData;
		// This overload always uses the card display, so the SD object stays hidden.
		this.cardViewType = CARD_VIEW_TYPE.CARD;

		//
		gmoCard.SafeActive (null == this.uCardData || cardViewType == CARD_VIEW_TYPE.CARD);
		gmoSdChara.SafeActive (null != this.uCardData && cardViewType == CARD_VIEW_TYPE.SD);

		// カード情報の設定
		InitCardListData (userCardData,
			cardAction,
			longTapCardAction,
			cardDispPattern,
			isDispNewFlg);

		// パーク特効によってテキストを変える
		var specificId = Cache.user.param.tsuikinoLandDailySpecificId;
		specificData = Cache.mst.GetParkTotalSpecificNum(uCardData, specificId, AppDefine.MELTANIALAND_ATRACTION_ID.RUNGAME);
		InitSpecificData();
	}

	/// <summary>
	/// SD表示対象のカードの場合に表示を有効にする
	/// ※毎度毎度作っていては、staticなスクロールの時間がかかりすぎるので
	/// 表示面積比が一定数を超えたら、生成するように設定する
	/// </summary>
	/// <param name="callback"></param>
	public void CreateSdChara(Action callback = null)
	{
		// Does nothing for an empty slot, when a character already exists, or while a load is
		// running.
		if (null == uCardData || null != sdCharaView || isCreateSd) {
			return;
		}
		string lay = UtilUnitySettingReader.GetSortingLayerName(UtilUnitySettingReader.SortingLayers.Default);
		InitSdChara(posData.userCard.costumeData, trnSdCharaView, 10, lay, -1, callback);
	}
	private void InitSdChara(MstCostumeData costumeData, Transform parent, int order = 10, string sortingLayer = "", int layer = -1,System.Action callBack = null)
	{
		if (null == costumeData)
		{
			return;
		}
		// Set before the asynchronous load starts and cleared in its callback whether or not a
		// prefab came back.
		isCreateSd = true;
		gmoLoadingImage.SafeActive (true);

		PrefabBehaviour.Load<SDCharaView>(costumeData.sdCharaPrefabPath, parent, (sdco) =>
			{
				if (null != sdco)
				{
					sdCharaView = sdco;
					// 位置を決める
					sdCharaView.InitSDChara(order, sortingLayer, layer, true);
					// Slots in the first half face right and the rest face left; for example, if
					// maxCardNumInUnit/2 came to 2, positions 1 and 2 face right and 3 upward face
					// left.
					if(uPositionData.positionNo <= AppDefine.maxCardNumInUnit/2){
						sdCharaView.TurnRight(true);
					}else{
						sdCharaView.TurnLeft(true);
					}
					sdCharaView.ViewWillApper();
					sdCharaView.Scale = 0.55f;
				}

				isCreateSd = false;
				gmoLoadingImage.SafeActive (false);

				if (null != callBack) {
					callBack();
				}
			}
		);
	}

	/// <summary>
	/// SDキャラを削除
	/// </summary>
	public void DeleteSdChara()
	{
		if (null != sdCharaView)
		{
			sdCharaView.ViewWillDestroy();
			// Clearing the reference is what lets CreateSdChara load a new character later.
			sdCharaView = null;
			UtilComponent.DestroyChildren(trnSdCharaView.transform);
		}
	}

	/// <summary>
	/// カードとsdキャラの切り替え
	/// </summary>
	public void ChangeCardViewType(bool isInCenterUnit) {
		// An empty slot keeps its card display and never switches.
		if (null == uCardData) {
			return;
		}


		if (cardViewType == CARD_VIEW_TYPE.SD) {
			gmoSdChara.SafeActive (false);
			gmoCard.SafeActive (true);
			cardViewType = CARD_VIEW_TYPE.CARD;
		} else {
			gmoSdChara.SafeActive (true);
			gmoCard.SafeActive (false);
			cardViewType = CARD_VIEW_TYPE.SD;

			// Only the centered unit plays the tap animation; if its character is not loaded yet,
			// it is created first and animated in the load callback.
			if (isInCenterUnit) {
				// 切り替えした場合で最初から表示してあった場合
				if (null != sdCharaView) {
					sdCharaView.ActivateTapAnim(3);
				} else if (!isCreateSd) {
					CreateSdChara (()=>{
						sdCharaView.ActivateTapAnim(3);
					});
				}
			}
		}
	}
	private void InitSpecificData ()
	{
		// With bonus data the logo and labels are shown and the no-data object hidden; without it
		// the reverse, and the boost group is hidden as well.
		if (null != specificData) {
			if (null != imgEventLogo) {
				imgEventLogo.gameObject.SafeActive (true);
			}
			if (null != txtSpecificParam) {
				txtSpecificParam.gameObject.SafeActive (true);
			}
			if (null != txtSpecificText) {
				txtSpecificText.gameObject.SafeActive (true);
			}
			gmoSpecificNodata.SafeActive (false);

			imgEventLogo.LoadImageName (string.Format (DEFINE_FILE.MELTANIALAND.UNIT.UNIT_ATTRACTION_LOGO, specificData.attractionId));
			SetTextSpecificData (specificData);
		} else {
			if (null != imgEventLogo) {
				imgEventLogo.gameObject.SafeActive (false);
			}
			if (null != txtSpecificParam) {
				txtSpecificParam.gameObject.SafeActive (false);
			}
			if (null != txtSpecificText) {
				txtSpecificText.gameObject.SafeActive (false);
			}
			gmoSpecificNodata.SafeActive (true);
			gmoLuckInfoGroup.SafeActive(false);
		}
	}

	private void SetTextSpecificData (MeltaniaLandUnitCardSpecificData data) 
	{
		txtSpecificText.SetLabel(data.specificName);
		var text = string.Empty;
		// Example: total 10 and boost 5 give "10%+5%UP" and show the boost group; total 10 and
		// boost 0 give "10%UP".
		if (data.effectBoostNum > 0) {
			text = "{0}%+{1}%UP";
			gmoLuckInfoGroup.SafeActive(true);
			txtSpecificParam.SetLabel (string.Format (text, data.totalSpecificNum, data.effectBoostNum));
		} else {
			text = "{0}%UP";
			gmoLuckInfoGroup.SafeActive(false);
			txtSpecificParam.SetLabel (string.Format (text, data.totalSpecificNum));
		}
	}

	/// <summary>
	/// Changes the card info.
	/// </summary>
	/// <param name="isSpecificInfoView">If set to <c>true</c> is eventinfo view !!特効表示</param>
	public void ChangeCardInfo(bool isSpecificInfoView)
	{
		// Exactly one of the normal and event info groups is active after this call.
		if (isSpecificInfoView) {
			gmoNormalInfoGroup.SafeActive (false);
			gmoEventInfoGroup.SafeActive (true);
		} else {
			gmoNormalInfoGroup.SafeActive (true);
			gmoEventInfoGroup.SafeActive (false);
		}
	}
}
