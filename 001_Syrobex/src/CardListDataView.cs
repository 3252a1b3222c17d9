/*
 * Drives one card tile in a card list. InitCardListData, or InitUnitCardData for a formation slot,
 * stores the card, the tap callbacks and the display pattern, and then ViewUpdate sets the frame,
 * the parameter groups and the NEW icon to match. ViewUpdate ends by re-applying the stored event
 * index through CardInfoChange, which swaps between the normal info and the event-bonus panel for
 * that event. When the chosen event's bonus group has more than one entry, Update cycles through
 * them every three seconds and fades the text in and out through SetSpecificAlpha. Awake routes
 * taps and long holds on btnView to the stored callbacks, so nothing happens on a tap until an
 * Init call has set them.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/**
 * カードリスト用データ
 */
public class CardListDataView : CardBaseDataView
{
	[Space]
	[SerializeField]
	[DisplayName("編成中テキストグループ")]
	GameObject gmoUnitSetGroup;

	[SerializeField]
	[DisplayName("センター配置中グループ")]
	GameObject gmoUnitCenterSetGroup;

	[SerializeField]
	[DisplayName("はずすテキストグループ")]
	GameObject gmoRemoveTextGroup;

	[SerializeField]
	[DisplayName("お気に入り表示グループ")]
	GameObject gmoFavoriteTextGroup;

	[SerializeField]
	[DisplayName("newイメージ")]
	GameObject gmoNew;

	[DisplayName("ビューボタン")]
	public ButtonComponent btnView;

	/// <summary>
	/// Hidden by NoDataEscapeChange for missing or empty cards and shown for real ones;
	/// LIVE_RANKING hides them even for a card with data.
	/// </summary>
	[SerializeField]
	[DisplayName("データが無い場合の非表示物")]
	private List<GameObject> gmoNoDataEscapeList;

	/// <summary>
	/// Shown when ExpViewChange gets false and hidden when it gets true.
	/// </summary>
	[SerializeField]
	[DisplayName("経験値ゲージの場合の非表示物")]
	private List<GameObject> gmoExpEscapeList;

	[SerializeField]
	[DisplayName("お出迎え左アイコン")]
	private GameObject objSetLeftIcon;

	[SerializeField]
	[DisplayName("お出迎え右アイコン")]
	private GameObject objSetRightIcon;

	[SerializeField]
	[DisplayName("パラメータグループ")]
	private GameObject gmoParamGroup;

	[SerializeField]
	[DisplayName("特殊パラメータグループ")]
	private GameObject gmoSpecialParamGroup;

	[SerializeField]
	[DisplayName("特殊パラメータ名")]
	private Text txtSpecialParamName;

	[SerializeField]
	[DisplayName("特殊パラメータ")]
	private Text txtSpecialParam;

	[SerializeField]
	[DisplayName("特殊背景LOVE")]
	private Image imgSpecialLoveBack;

	[SerializeField]
	[DisplayName("特殊背景POWER")]
	private Image imgSpecialPowerBack;

	[SerializeField]
	[DisplayName("特殊背景COOL")]
	private Image imgSpecialCoolBack;

	[SerializeField]
	[DisplayName("オシャレ、出演数表示グループ")]
	private GameObject gmoFashonAppearanceGroup;

	/// <summary>
	/// Parent under which the CardExpView prefab is created on its first load.
	/// </summary>
	[SerializeField]
	[DisplayName("ExpDataView親")]
	private Transform expDataroot;

	/// <summary>
	/// Copied to btnView once in Awake, so changing it later does not affect the button.
	/// </summary>
	[SerializeField]
	[DisplayName("ロングタップ判定時間")]
	private float longTapDuration;

	// 表示切り替えてるやつ
	[SerializeField]
	[DisplayName("通常カード情報")]
	protected GameObject gmoNormalInfoGroup;

	[SerializeField]
	[DisplayName("イベント情報")]
	protected GameObject gmoEventInfoGroup;

	[SerializeField]
	[DisplayName("特攻イベントロゴ")]
	protected GameImageView imgEventLogo;

	[SerializeField]
	[DisplayName("特攻タイトル")]
	protected Text txtSpecificText;

	[SerializeField]
	[DisplayName("特攻値")]
	protected Text txtSpecificParam;

	[SerializeField]
	[DisplayName("特攻データなし")]
	protected GameObject gmoSpecificNodata;

	[SerializeField]
	[DisplayName("おしゃれ特効")]
	protected GameObject gmoLuckInfoGroup;

	[SerializeField]
	[DisplayName("おしゃれ特効背景")]
	protected Image imgLuckInfoGroup;

	[SerializeField]
	[DisplayName("おしゃれ特効テキスト")]
	protected Text txtLuckInfoGroup;

	// 所持者データ
	private UserCardData userCardData;			// 論理構造上 扱いやすそうでした・・・
	/// <summary>
	/// Setting this only stores the card; the display changes only after ViewUpdate or an Init
	/// call.
	/// </summary>
	public UserCardData myData { 
		get { return userCardData; } 
		set { userCardData = value; }
	}

	// 判定しやすいように追加
	public UserUnitPositionData posData { get; private set; }

	// 経験値ゲージ
	public CardExpDataView expDataView { get;  private set; }
	/// <summary>
	/// True while the exp gauge prefab load is pending, so repeated SpecialParamDisplay calls do
	/// not start a second load.
	/// </summary>
	private bool isExpLoading;

	// 特攻切り替え秒数
	private MstEventSpecificCard specificCardData;
	/// <summary>
	/// Bonus entries for this card keyed by event id, read in InitSpecificCardData; null when the
	/// last Init call had no card or no event list.
	/// </summary>
	private IDictionary<int, MstEventSpecificCard> specificCardDataList;
	/// <summary>
	/// Index into the current bonus group's boostList; Update wraps it to 0 after the last entry.
	/// </summary>
	private int spDispPattern;
	/// <summary>
	/// Seconds left on the current bonus page; Update counts it down and resets it to 3.0.
	/// </summary>
	private float dispTime = 3.0f;
	private const int MAX_DISP_TIME = 3;

	#region InitData
	private Action<UserUnitPositionData> unitCardSelectAction;
	private Action<CardListDataView> cardSelectAction;
	private Action<CardListDataView> longTapCardSelectAction;
	/// <summary>
	/// Chooses the branch of ViewUpdate that lays out the parameter area.
	/// </summary>
	private AppDefine.CARD_DISP_PATTERN pattern;
	private bool isDispNewFlag;

	private MstEventSpecificEffectBoost effectBoostData;
	/// <summary>
	/// 1-based index into eventDataList of the event whose bonus panel is shown; 0 or a value past
	/// the list shows the normal info instead.
	/// </summary>
	private int eventNum;

	private List<MstEventData> eventDataList = new List<MstEventData>();

	/// <summary>
	/// Sorts ascending by orderNo: for orderNo 5 and 8, 5 - 8 is negative, so 5 comes first.
	/// </summary>
	private static Comparison<MstEventData> ctu = (a, b) => {
		return a.orderNo - b.orderNo;
	};

	#endregion

	/// <summary>
	/// The long-tap duration is copied first, then both handlers are bound to the same button, so a
	/// tap reaches OnCardButton and a long hold reaches OnLongTapCardButton. The event panel starts
	/// hidden until CardInfoChange picks an event.
	/// </summary>
	void Awake() {
		if (null != btnView) {
			btnView.longTapDuration = longTapDuration;
			btnView.SetBtnInit(this.OnCardButton);
			btnView.SetBtnInit(this.OnLongTapCardButton, 1, ButtonComponent.Trigger.OnLongHold);
		}
		gmoEventInfoGroup.SafeActive(false);
	}

	/// <summary>
	/// The rotation runs only while the tile is shown and InitSpecificCardData has found a bonus
	/// entry (specificCardData non-null).
	/// </summary>
	void Update() {
		if (isShow && specificCardData != null) {
			if (specificCardData.mGroupData == null) {
				Debug.LogError("MGroupData_NULL");
			}
			if (specificCardData.mGroupData.boostList.Count > 1) {		// 特攻が一個だけの場合は切り替え表示させない
				dispTime -= Time.deltaTime;

				// Fades in during the first second of a page and out during the last; Mathf.Lerp
				// clamps t to 0..1. At dispTime 2.75 alpha is 1 - 0.75 = 0.25, it reaches 1 at
				// 2.0, and at dispTime 0.25 it falls back to 0.25.
				float lerpAlpha = 1.0f;
				if (dispTime > MAX_DISP_TIME - 1) {
					lerpAlpha = Mathf.Lerp(1.0f, 0.0f, dispTime - (MAX_DISP_TIME - 1));
				}
				if (dispTime < 1) {
					lerpAlpha = Mathf.Lerp(1.0f, 0.0f, 1.0f - dispTime);
				}
				SetSpecificAlpha(lerpAlpha);

				// On expiry the timer restarts at 3 seconds and the page index advances (with
				// three entries 0, 1, 2, 0 ...). The new text is written while alpha is near 0, so
				// it fades in over the next frames.
				if (dispTime < 0) {
					dispTime = 3.0f;
					spDispPattern++;
					// 最大ページで最初に戻る
					if (spDispPattern >= specificCardData.mGroupData.boostList.Count) {
						spDispPattern = 0;
					}

					MstEventSpecificCardGroup.BoostParam boost = specificCardData.mGroupData.boostList[spDispPattern];
					// An extra boost only applies when InitSpecificCardData found effect boost
					// data for the event; otherwise 0 keeps the plain value text.
					int effectBoost = effectBoostData != null ? effectBoostData.GetEffectBoost((int)boost.index) : 0; 
					UpdateSpecific(boost, effectBoost);
				}
			}
		}
	}

	/// <summary>
	/// 特攻アルファ値のセット
	/// </summary>
	private void SetSpecificAlpha(float alpha) {
		// Each text/image pair changes only when both of its members are assigned, and only the
		// alpha channel is replaced, so RGB is kept.
		if (txtSpecificParam != null && txtSpecificText != null) {
			var color = txtSpecificParam.color;
			color.a = alpha;
			txtSpecificParam.color = color;
			color = txtSpecificText.color;
			color.a = alpha;
			txtSpecificText.color = color;
		}

		if (imgLuckInfoGroup != null && txtLuckInfoGroup != null) {
			var color = imgLuckInfoGroup.color;
			color.a = alpha;
			imgLuckInfoGroup.color = color;
			color = txtLuckInfoGroup.color;
			color.a = alpha;
			txtLuckInfoGroup.color = color;
		}
	}

	/// <summary>
	/// 編成中に挿入されたユーザーカード情報のセット
	/// </summary>
	/// <param name="positionData">Position data.</param>
	/// <param name="unitCardAction">Unit card action.</param>
	/// <param name="longTapCardAction">Long tap card action.</param>
	public void InitUnitCardData(UserUnitPositionData positionData, List<MstEventData> activeEventList, Action<UserUnitPositionData> unitCardAction = null, 
		Action<CardListDataView> longTapCardAction = null, int eventNum = 0) {
		// Formation-slot variant: the card comes from positionData, taps are reported as the
		// position through UnitCardSelectActionCall, and the NEW icon is turned off.
		posData = positionData;
		unitCardSelectAction = unitCardAction;

		// interval_sqlで同時に出した時に表示位置を変えるためにソートをかける
		activeEventList.Sort(ctu);
		// List.Sort works in place, so the caller's list is reordered too, and this same list
		// object is kept.
		eventDataList = activeEventList;
		this.eventNum = eventNum;

		// InitCardListData assigns the event list and eventNum again along with every other field
		// and then refreshes the view.
		this.InitCardListData(positionData.userCard, this.UnitCardSelectActionCall, longTapCardAction, AppDefine.CARD_DISP_PATTERN.BASE, false, eventDataList, this.eventNum);
	}


	/// <summary>
	/// Rebuilds the tile from the stored fields. A missing or empty card hides the name, the frame
	/// and the no-data objects, turns off the click effect, resets the image and drops the long-tap
	/// callback, so long holds do nothing until the next Init call.
	/// </summary>
	public override void ViewUpdate() {
		// The NEW icon needs both the flag from the Init call and a card whose isNew is set.
		NewDisplaySetting(isDispNewFlag && userCardData != null && userCardData.isNew);

		if (userCardData == null || userCardData.isEmpty) {
			txtCardName.gameObject.SetActive(false);
			this.btnView.ChangeButtonClickEffect(false);
			imgFrame.SafeActive(false);
			this.longTapCardSelectAction = null;
			if (cardImageView != null) {
				cardImageView.ResetImage(true);
			}
			NoDataEscapeChange(false);
		} else {
			imgFrame.SafeActive(true);
			txtCardName.gameObject.SetActive(true);
			InitBaseCardData(userCardData);
			NoDataEscapeChange(true);
		}

		if (userCardData == null || userCardData.isEmpty) {
			ChangeFrameColor(null, 0);
			SetFashonableMaxFrame(null);
		} else {
			ChangeFrameColor(userCardData.mstCard, userCardData.costumeNo);
			SetFashonableMaxFrame(userCardData);
		}

		// Each pattern lays out the parameter area; patterns not listed leave it unchanged.
		switch (pattern) {
			case AppDefine.CARD_DISP_PATTERN.BASE:
				DefaultParamDisplay();
				break;
			case AppDefine.CARD_DISP_PATTERN.FASHIONABLE:		// 魅力図鑑風
			case AppDefine.CARD_DISP_PATTERN.APPEARANCE:		// 成長図鑑風
			case AppDefine.CARD_DISP_PATTERN.INTIMACY:			// 好感度図鑑風
				SpecialParamDisplay(pattern);
				break;
			// This branch reads userCardData.isEmpty and userCardData.mstCard.orderNo directly, so
			// GALLERY expects a card object with its mstCard even for empty slots; an empty slot
			// keeps its number label and sub frame, but its button is disabled.
			case AppDefine.CARD_DISP_PATTERN.GALLERY: {			// 通常パラメータ or 特殊パラメータ
					if(userCardData.isEmpty) {	// なかったとき(図鑑用)
						txtNo.SafeActive(true);
						imgSubFrame.SafeActive(true);
						this.btnView.enabled = false;
					} else {
						DefaultParamDisplay();
						txtCardName.gameObject.SetActive(true);
						this.btnView.ChangeButtonClickEffect(true);
						this.btnView.enabled = true;
					}
					txtNo.SetLabel(AppTextData.GetText("Talent", 1902, userCardData.mstCard.orderNo));
				}
				break;
			case AppDefine.CARD_DISP_PATTERN.LIVE_RESULT:
				SpecialParamDisplay(pattern);
				txtNo.SafeActive(false);
				imgSubFrame.SafeActive(true);
				gmoRarityGroup.SafeActive(false);
				break;
			case AppDefine.CARD_DISP_PATTERN.LIVE_RANKING:
				SpecialParamDisplay(pattern);
				txtNo.SafeActive(false);
				imgSubFrame.SafeActive(false);
				break;
		}
		// Runs last so the normal/event panel matches the card that was just set.
		OnCardInfoChange();
	}

	/// <summary>
	/// 編成中に挿入時にユーザーカード情報を返す
	/// </summary>
	private void UnitCardSelectActionCall(CardListDataView cardListDataView) {
		// This is only set as the select action by InitUnitCardData. unitCardSelectAction may be
		// null, in which case nothing is invoked.
		if (this.unitCardSelectAction != null) {
			this.unitCardSelectAction(cardListDataView.posData);
		}
	}

	/// <summary>
	/// カードリストで利用するデータのセット
	/// </summary>
	public void InitCardListData(UserCardData userCardData, Action<CardListDataView> cardAction = null,
	        Action<CardListDataView> longTapCardAction = null, AppDefine.CARD_DISP_PATTERN cardDispPattern = AppDefine.CARD_DISP_PATTERN.BASE, bool isDispNewFlg = true,
		List<MstEventData> activeEventList = null, int eventNum = 0) {

		// Every per-card field is overwritten on each call, so one tile can be re-initialised for
		// a different card.
		this.userCardData = userCardData;
		this.cardSelectAction = cardAction;
		this.longTapCardSelectAction = longTapCardAction;
		this.pattern = cardDispPattern;
		this.isDispNewFlag = isDispNewFlg;
		this.eventNum = eventNum;
		eventDataList = activeEventList;

		// specificCardDataList is only replaced when both the card and the event list are present.
		// Otherwise it is cleared.
		specificCardDataList = null;
		if(userCardData != null && activeEventList != null) {
			eventDataList = activeEventList;
			// The lookup uses the card id and extraRarity; InitSpecificCardData later picks one
			// entry by event id.
			specificCardDataList = Cache.mst.GetEventSpecificCardData(eventDataList, userCardData.cardId, userCardData.extraRarity);
		}

		// Alpha goes back to full and all six status markers are cleared before ViewUpdate, so the
		// tile keeps no leftover fade or markers; markers have to be set again with SetIcon after
		// this call.
		SetSpecificAlpha(1.0f);
		AllIconNotActive();
		ViewUpdate();
	}

	/// <summary>
	/// データが無い場合に非表示にして、データがある場合に表示する処理
	/// </summary>
	/// <param name="isActive"></param>
	private void NoDataEscapeChange(bool isActive) {
		for(int i = 0; i < gmoNoDataEscapeList.Count; ++i) {
			gmoNoDataEscapeList[i].SetActive(isActive);
		}
	}

	/// <summary>
	/// 主属性ごとの背景セット(特殊パラメータ表示時)
	/// </summary>
	private void SpecialParamAttributeBackSetting() {
		// Shows the background that matches the card's main attribute. SpecialParamDisplay hides
		// all three first, so an attribute other than RED, YELLOW or BLUE leaves none visible.
		switch((AppDefine.PARAM_ATTRIBUTE)userCardData.mstCard.mainAttribute) {
			case AppDefine.PARAM_ATTRIBUTE.RED:
				imgSpecialLoveBack.SafeActive(true);
				break;
			case AppDefine.PARAM_ATTRIBUTE.YELLOW:
				imgSpecialPowerBack.SafeActive(true);
				break;
			case AppDefine.PARAM_ATTRIBUTE.BLUE:
				imgSpecialCoolBack.SafeActive(true);
				break;
		}
	}

	/// <summary>
	/// 親が経験値ゲージの場合に、表示物を一部見えなくする
	/// </summary>
	public void ExpViewChange(bool isExpView) {
		// gmoExpEscapeList items are shown for false and hidden for true.
		for(int i = 0; i < gmoExpEscapeList.Count; ++i) {
			gmoExpEscapeList[i].SetActive(false == isExpView);
		}
	}

	#region CallAction
	/**
	 * ボタンアクションを呼ぶ
	 */
	public void OnCardButton() {
		if (this.cardSelectAction != null) {
			this.cardSelectAction(this);
		}
	}

	/**
	 * 長押し用でボタンアクションを呼ぶ
	 */
	public void OnLongTapCardButton() {
		if(this.longTapCardSelectAction != null) {
			this.longTapCardSelectAction(this);
		}
	}
	#endregion
	/// <summary>
	/// 表示パターン:パラメータ、Lv、オシャレ数、出演数の大枠表示 ※ギャラリー、詳細表示、編成中一覧用
	/// </summary>
	private void DefaultParamDisplay() {

		// The sub frame depends only on whether userCardData is null, so an empty card object
		// still shows it.
		gmoParamGroup.SafeActive(true);
		gmoSpecialParamGroup.SafeActive(false);

		imgSubFrame.SafeActive(null != userCardData);
	}

	/// <summary>
	/// 表示パターン:特殊パラメータの大枠表示 ※図鑑用・サイン入り額縁用
	/// </summary>
	private void SpecialParamDisplay(AppDefine.CARD_DISP_PATTERN dispPattern) {
		
		// Hides all the special backgrounds and any loaded exp gauge first, and each pattern then
		// turns on what it needs. FASHIONABLE and APPEARANCE differ only in their label and in
		// whether luckParam or matureParam is shown.
		gmoParamGroup.SafeActive(false);
		gmoSpecialParamGroup.SafeActive(true);

		imgSpecialLoveBack.SafeActive(false);
		imgSpecialPowerBack.SafeActive(false);
		imgSpecialCoolBack.SafeActive(false);
		if(null != expDataView) {
			expDataView.gameObject.SafeActive(false);
		}

		switch(dispPattern) {
			// 魅力の場合
			case AppDefine.CARD_DISP_PATTERN.FASHIONABLE:
				gmoFashonAppearanceGroup.SafeActive(true);
				txtSpecialParamName.SetLabel(AppTextData.GetText("Talent", 1701));
				txtSpecialParam.SetLabel(userCardData.luckParam);
				SpecialParamAttributeBackSetting();
				break;

			// 成長の場合
			case AppDefine.CARD_DISP_PATTERN.APPEARANCE:
				gmoFashonAppearanceGroup.SafeActive(true);
				txtSpecialParamName.SetLabel(AppTextData.GetText("Talent", 1702));
				txtSpecialParam.SetLabel(userCardData.matureParam);
				SpecialParamAttributeBackSetting();
				break;

			// 好感度の場合
			case AppDefine.CARD_DISP_PATTERN.INTIMACY:
				gmoFashonAppearanceGroup.SafeActive(false);

				// 経験値ゲージ表示
				if(null == expDataView && !isExpLoading) {
					// The gauge prefab is loaded only once per tile. The callback reads
					// this.userCardData when it runs, so a card set before loading finishes is the
					// one shown, but with the pattern of the call that started the load. Calls
					// made during the load change nothing on the gauge.
					isExpLoading = true;
					PrefabBehaviour.Load<CardExpDataView>("Prefabs/Live/Parts/CardExpView", expDataroot, (CardExpDataView _view) => {
						this.isExpLoading = false;
						this.expDataView = _view;
						this.expDataView.InitCardExpDataView(this.userCardData, dispPattern);
						this.expDataView.ViewWillApper();
					}, Cache.CACHE_TYPE.PANEL);
				} else if(null != expDataView) {
					// Once loaded, the same gauge view is shown again and re-initialised with the
					// current card.
					this.expDataView.gameObject.SafeActive(true);
					this.expDataView.InitCardExpDataView(this.userCardData, dispPattern);
				}
				break;

			// ライブリザルトの場合
			case AppDefine.CARD_DISP_PATTERN.LIVE_RESULT:
				gmoFashonAppearanceGroup.SafeActive(false);

				// 経験値ゲージ表示
				if(null == this.expDataView && !isExpLoading) {
					// Same single lazy load as the INTIMACY case, set up with LIVE_RESULT.
					isExpLoading = true;
					PrefabBehaviour.Load<CardExpDataView>("Prefabs/Live/Parts/CardExpView", expDataroot, (CardExpDataView _view) => {
						this.isExpLoading = false;
						this.expDataView = _view;
						this.expDataView.InitCardExpDataView(this.userCardData, dispPattern);
						this.expDataView.ViewWillApper();
					}, Cache.CACHE_TYPE.PANEL);
				} else if(null != this.expDataView) {
					this.expDataView.gameObject.SafeActive(true);
					this.expDataView.InitCardExpDataView(this.userCardData, dispPattern);
				}
				break;

			// Hides the no-data objects, overriding the NoDataEscapeChange(true) that ViewUpdate
			// applied to a card with data.
			case AppDefine.CARD_DISP_PATTERN.LIVE_RANKING:
				NoDataEscapeChange(false);
				break;
		}
	}

	/// <summary>
	/// 編成中のセンター表示の配置
	/// </summary>
	public void UnitCenterDisp() {
		// Only turns the centre marker on; AllIconNotActive or SetIcon(CENTER_SET, false) turn it
		// off.
		gmoUnitCenterSetGroup.SetActive(true);
	}

	/// <summary>
	/// NEWアイコンの切り替え
	/// </summary>
	public void NewDisplaySetting(bool isActive) {
		gmoNew.SetActive(isActive);
	}

	/// <summary>
	/// newアイコンのtransform返却
	/// </summary>
	public Transform GetNewTransform() {
		return gmoNew.transform;
	}

	/// <summary>
	/// 全てのアイコンを消す
	/// </summary>
	private void AllIconNotActive() {
		// Resets every marker that SetIcon can turn on.
		gmoRemoveTextGroup.SafeActive(false);
		gmoUnitSetGroup.SafeActive(false);
		gmoUnitCenterSetGroup.SafeActive(false);
		gmoFavoriteTextGroup.SafeActive(false);
		objSetLeftIcon.SafeActive(false);
		objSetRightIcon.SafeActive(false);
	}

	/// <summary>
	/// 登録済みアイコンの切り替え
	/// </summary>
	public void SetIcon(AppDefine.ICON_DISP_PATTERN iconPattern, bool isSet) {
		// Changes only the marker for iconPattern; the others keep their state, and patterns not
		// listed do nothing.
		switch(iconPattern) {
			// 外す
			case AppDefine.ICON_DISP_PATTERN.RELEACE:
				gmoRemoveTextGroup.SafeActive(isSet);
				break;
			// 編成中
			case AppDefine.ICON_DISP_PATTERN.SET:
				gmoUnitSetGroup.SafeActive(isSet);
				break;
			// センターで編成中
			case AppDefine.ICON_DISP_PATTERN.CENTER_SET:
				gmoUnitCenterSetGroup.SafeActive(isSet);
				break;
			// お気に入り登録
			case AppDefine.ICON_DISP_PATTERN.FAVORITE:
				gmoFavoriteTextGroup.SafeActive(isSet);
				break;
			// お出迎え左に登録
			case AppDefine.ICON_DISP_PATTERN.WELCOME_LEFT:
				objSetLeftIcon.SafeActive(isSet);
				break;
			// お出迎え右に登録
			case AppDefine.ICON_DISP_PATTERN.WELCOME_RIGHT:
				objSetRightIcon.SafeActive(isSet);
				break;
		}
	}

	/// <summary>
	/// 外部参照用
	/// </summary>
	public int GetCardId() {
		// Needs an initialised card, because userCardData is read here with no null check.
		return userCardData.cardId;
	}

	/// <summary>
	/// 経験値ゲージ飛ばす
	/// </summary>
	public void SkipExpGauge() {
		// Does nothing until the gauge prefab has finished loading.
		if (expDataView != null) {
			expDataView.SkipGauge();
		}
	}

	/// <summary>
	/// num is a 1-based event index: with three events, num 2 shows the bonus panel for
	/// eventDataList[1], while 0 or 4 shows the normal info. The value is stored so that ViewUpdate
	/// re-applies it through OnCardInfoChange.
	/// </summary>
	public void CardInfoChange(int num = 0) {
		int idx = num - 1;
		if (num <= 0 || idx >= eventDataList.Count) {
			gmoNormalInfoGroup.SafeActive(true);
			gmoEventInfoGroup.SafeActive(false);
		} else {
			gmoNormalInfoGroup.SafeActive(false);
			gmoEventInfoGroup.SafeActive(true);
			// Loading the bonus data also restarts the page rotation at the first entry.
			InitSpecificCardData(idx);
		}
		this.eventNum = num;
	}

	private void OnCardInfoChange() {
		CardInfoChange(this.eventNum);
	}

	/// <summary>
	/// 特攻表示名と値の表示
	/// </summary>
	private void UpdateSpecific(MstEventSpecificCardGroup.BoostParam param, int effectBoost = 0) {
		// A null param clears both labels. With a positive effect boost the luck group is shown
		// and the label joins the base value to the boost text from mstEventSpecificName. For
		// Value00 the base is the raw value with a percent sign, joined by a plus: value 20 gives
		// "20%+" followed by the boost text. Other indexes put valueText and the boost text
		// directly together.
		if(param == null) {
			txtSpecificText.SetLabel(String.Empty);
			txtSpecificParam.SetLabel(String.Empty);
		} else {
			txtSpecificText.SetLabel(param.title);
			if (effectBoost > 0) {
				var boost = param.valueText;
				var key = "{0}+{1}";
				if(param.index == MstEventSpecificCardGroup.ValueIndex.Value00) {
					boost = string.Format("{0}%", param.value);
				} else {
					key = "{0}{1}";
				}
				gmoLuckInfoGroup.SafeActive(true);
				txtSpecificParam.SetLabel(string.Format(key, boost, param.mstEventSpecificName.GetValue((int)param.index, effectBoost)));
			} else {
				gmoLuckInfoGroup.SafeActive(false);
				txtSpecificParam.SetLabel(param.valueText);
			}
			
		}
	}

	/// <summary>
	/// num is the 0-based event index. The bonus entry is looked up by that event's id; if there is
	/// none, the no-data placeholder is shown and the luck group is hidden.
	/// </summary>
	private void InitSpecificCardData(int num) {
		// 特効がない場合
		if(specificCardDataList == null) {
			specificCardData = null;
		} else {
			var eventId = eventDataList[num].eventId;
			specificCardData = specificCardDataList.ContainsKey(eventId) ? specificCardDataList[eventId] : null;
		}

		// データのない場合表示切替
		if(specificCardData != null) {
			if(imgEventLogo != null) {
				imgEventLogo.gameObject.SafeActive(true);
			}
			if(txtSpecificParam != null) {
				txtSpecificParam.gameObject.SafeActive(true);
			}
			if(txtSpecificText != null) {
				txtSpecificText.gameObject.SafeActive(true);
			}
			gmoSpecificNodata.SafeActive(false);

			// ロゴのロード
			imgEventLogo.LoadImageName(string.Format(DEFINE_FILE.EVENT.EVENT_LOGO, specificCardData.eventId));
			// The rotation restarts at page 0 with a full 3-second timer.
			spDispPattern = 0;
			dispTime = 3.0f;
			// The effect boost depends on the event's type and on the luckParam of the user card
			// that Cache.user returns for this card id.
			var luckParam = Cache.user.GetUserCard(specificCardData.cardId).luckParam;
			effectBoostData = Cache.mst.GetEventSpecificEffectBoost((int)eventDataList[num].eventType, luckParam);
			MstEventSpecificCardGroup.BoostParam boost = specificCardData.mGroupData.GetBoostParam(0);
			int effectBoost = effectBoostData != null ? effectBoostData.GetEffectBoost((int)boost.index) : 0;
			UpdateSpecific(boost, effectBoost);

		}else{
			if(imgEventLogo != null) {
				imgEventLogo.gameObject.SafeActive(false);
			}
			if(txtSpecificParam != null) {
				txtSpecificParam.gameObject.SafeActive(false);
			}
			if(txtSpecificText != null) {
				txtSpecificText.gameObject.SafeActive(false);
			}
			gmoSpecificNodata.SafeActive(true);
			gmoLuckInfoGroup.SafeActive(false);
		}

		// With a single bonus entry Update never changes alpha, so this leaves the text fully
		// visible; with more entries Update fades it in again from the next frame.
		SetSpecificAlpha(1.0f);
	}
}
