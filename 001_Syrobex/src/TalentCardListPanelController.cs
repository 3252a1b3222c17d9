/*
 * Lists talent cards and turns taps on them into actions chosen by the page state argument.
 * ViewActionPrep reads the arguments, assigns the tap and long-tap handlers, and then creates or
 * re-initializes a list data view that receives them: TalentListDataView for LIVE units and the
 * land list view for any other unit type. The handlers open card detail or the growth board,
 * change a unit member through the server, or set a favorite card. The ITutorial entry points wrap
 * the same lifecycle and, at steps 41, 71 and 72, mark one card for the player to tap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TalentCardListPanelController : PanelController, ITutorial
{
	[SerializeField]
	[DisplayNameAttribute("成長ボード背景親")]
	private Transform tranGrowthBoardParent;

	[SerializeField]
	[DisplayNameAttribute("リスト親")]
	private Transform tranListParent;

	[SerializeField]
	[DisplayNameAttribute("下線部テキスト")]
	private Text txtUnderLine;

	/// <summary>
	/// Stays LIVE unless a UNIT_TYPE argument is present; it selects both the list view type and
	/// the route OnBack takes.
	/// </summary>
	private AppDefine.UNIT_TYPE unitType = AppDefine.UNIT_TYPE.LIVE;

	private AppDefine.CARD_PAGE_STATE pageState;

	private TalentListDataView talentListDataView;

	private MeltaniaLandCardListDataView meltaniaLandCardListDataView;

	/// <summary>
	/// Assigned per page state in ViewActionPrep before the list view is built, because the view
	/// receives them when it is initialized. A state missing from the switch leaves them unchanged,
	/// which is null on the first preparation.
	/// </summary>
	private System.Action<CardListDataView> TapCardSelect;

	private System.Action<CardListDataView> LongTapCardSelect;

	private UserUnitPositionData posData;

	private UserUnitData userUnitData;

	/// <summary>
	/// Remembered by SelectFavorite so that the modal's yes callback knows which card to send.
	/// </summary>
	private CardListDataView selectedCardDataView;

	/// <summary>
	/// Read from the "Int32" argument; zero sends OnBack to LAND_UNIT_TOP, and any other value
	/// leads to a plain Back.
	/// </summary>
	private int attractionId;

	private GameObject growthBoardEffect;

	public void TutorialViewActionPrep()
	{
		// Card sort and filter are reset before preparation, so the tutorial list is built without
		// the player's own settings.
		AppKvsManager.user.ResetCardSortFilter();
		ViewActionPrep();
	}

	public void TutorialViewActionInstantiate()
	{
		ViewActionInstantiate();
	}

	public void TutorialViewActionWillApper()
	{
		ViewActionWillApper();
		PlayTutorialStep();
	}

	public void TutorialViewActionDidApper()
	{
		ViewActionDidApper();
	}

	public void TutorialViewActionWillDisappear()
	{
		ViewActionWillDisappear();
	}

	private void PlayTutorialStep()
	{
		// Only steps 41, 71 and 72 start a coroutine; other steps start nothing here.
		switch (TutorialManager.tutorialStep)
		{
		case 41:
			StartCoroutine(IEUnitEditStartStep());
			break;
		case 71:
		case 72:
			StartCoroutine(IETalentGrowthStartStep());
			break;
		}
	}

	private IEnumerator IEUnitEditStartStep()
	{
		ContentsBehaviour<TutorialManager>.Instance.ShowShadow(TutorialManager.SHADOW_TYPE.WHITE, null);
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 4102), new Vector2(0.4f, 0.45f)));
		// Picks the unselected card with the highest rarityId. The strict comparison keeps the
		// first of equal rarities, so rarities 2, 4, 4 select the second card.
		CardListDataView[] componentsInChildren = tranListParent.GetComponentsInChildren<CardListDataView>();
		int num = int.MinValue;
		CardListDataView cardView = null;
		CardListDataView[] array = componentsInChildren;
		foreach (CardListDataView cardListDataView in array)
		{
			if (!cardListDataView.myData.isSelectedCard)
			{
				if (cardView == null)
				{
					cardView = cardListDataView;
				}
				if (cardListDataView.myData != null && num < cardListDataView.myData.mstCard.rarityId)
				{
					num = cardListDataView.myData.mstCard.rarityId;
					cardView = cardListDataView;
				}
			}
		}
		GameObject gameObject = ContentsBehaviour<TutorialManager>.Instance.ShowMarker(cardView, TutorialManager.MARKER_TYPE.DOWNER_ARROW);
		// The marker's button may sit on the returned object or on one of its children.
		ButtonComponent btn = gameObject.GetComponent<ButtonComponent>();
		if (btn == null)
		{
			btn = gameObject.transform.GetComponentInChildren<ButtonComponent>();
		}
		btn.SetBtnInit(delegate
		{
			ContentsBehaviour<TutorialManager>.Instance.HideAll();
			TutorialChangeMemberSelect(cardView);
		});
	}

	private void TutorialChangeMemberSelect(CardListDataView selectCard)
	{
		if (CenterChangeAlertCheck(selectCard.myData))
		{
			int unitId = posData.unitId;
			int positionNo = posData.positionNo;
			int num = selectCard.myData.cardId;
			// Choosing the card already in this position sends item_id 0 instead of its id.
			if (posData.cardId == num)
			{
				num = 0;
			}
			List<Dictionary<string, int>> list = new List<Dictionary<string, int>>();
			// The whole position list of the unit is sent, and each position keeps its current
			// card except the target one. For example, positions 1 to 3 holding cards 10, 11 and
			// 12, with target 2 and chosen card 20, give (1,10), (2,20), (3,12).
			foreach (UserUnitPositionData value in Cache.user.unit[unitId].positionData.Values)
			{
				Dictionary<string, int> dictionary2 = new Dictionary<string, int>();
				if (value.positionNo == positionNo)
				{
					dictionary2.Add("position_no", positionNo);
					dictionary2.Add("item_id", num);
				}
				else
				{
					dictionary2.Add("position_no", value.positionNo);
					dictionary2.Add("item_id", value.cardId);
				}
				list.Add(dictionary2);
			}
			IDictionary<object, object> apiParam = new Dictionary<object, object>
			{
				{ "unit_id", unitId },
				{ "position", list },
				{ "step_no", 41 }
			};
			// Success goes back through OnBack; the failure handler Access.GiveupReboot is passed
			// only for this tutorial request.
			RequestApiAccess("tutorial/step/done", apiParam, SucsseceRequest, Access.GiveupReboot);
		}
	}

	private IEnumerator IETalentGrowthStartStep()
	{
		ContentsBehaviour<TutorialManager>.Instance.ShowShadow(TutorialManager.SHADOW_TYPE.WHITE, null);
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 10011), new Vector2(0.6f, 0.45f)));
		ContentsBehaviour<TutorialManager>.Instance.HideNavigation(true);
		CardListDataView[] componentsInChildren = tranListParent.GetComponentsInChildren<CardListDataView>();
		int num = int.MinValue;
		CardListDataView cardView = null;
		CardListDataView[] array = componentsInChildren;
		foreach (CardListDataView cardListDataView in array)
		{
			if (!cardListDataView.myData.isSelectedCard)
			{
				if (cardView == null)
				{
					cardView = cardListDataView;
				}
				if (cardListDataView.myData != null && num < cardListDataView.myData.mstCard.rarityId)
				{
					num = cardListDataView.myData.mstCard.rarityId;
					cardView = cardListDataView;
				}
			}
		}
		GameObject gameObject = ContentsBehaviour<TutorialManager>.Instance.ShowMarker(cardView, TutorialManager.MARKER_TYPE.DOWNER_ARROW);
		ButtonComponent btn = gameObject.GetComponent<ButtonComponent>();
		if (btn == null)
		{
			btn = gameObject.transform.GetComponentInChildren<ButtonComponent>();
		}
		// Unlike step 41, tapping the marker runs TapCardSelect, so the result depends on the
		// handler chosen for the page state in ViewActionPrep.
		btn.SetBtnInit(delegate
		{
			TapCardSelect(cardView);
		});
	}

	protected override void ViewActionPrep()
	{
		// Position and unit data are read only before the first display, so later preparations
		// keep the originals. The other three arguments are re-read every time and overwrite their
		// field only when present.
		if (!displayed)
		{
			posData = GetArgument<UserUnitPositionData>();
			userUnitData = GetArgument<UserUnitData>();
		}
		object argument = GetArgument("CARD_PAGE_STATE");
		if (argument != null)
		{
			pageState = (AppDefine.CARD_PAGE_STATE)argument;
		}
		argument = GetArgument("UNIT_TYPE");
		if (argument != null)
		{
			unitType = (AppDefine.UNIT_TYPE)argument;
		}
		argument = GetArgument("Int32");
		if (argument != null)
		{
			attractionId = (int)argument;
		}
		if (unitType == AppDefine.UNIT_TYPE.MELTANIALAND)
		{
			// The header controller is taken from the current scene to show the land title.
			HeaderController headerController = null;
			if (headerController == null)
			{
				AppScene appScene = AppSceneManager.CurrentScene<AppScene>();
				if (null != appScene)
				{
					headerController = appScene.headerCtrl;
				}
				headerController.UpdateHeader("タレント", AppDefine.HEADER_TYPE.LAND_PANEL, true);
			}
		}
		// The growth board background is hidden by default and is shown again only in the
		// MELTANIA_BOARD case.
		tranGrowthBoardParent.gameObject.SafeActive(false);
		// CARD_LIST and GALLERY open detail on both taps. UNIT_CHANGE and SEL_FAVORITE change the
		// member or set the favorite on tap and open detail on long tap. MELTANIA_BOARD opens the
		// growth board on both.
		switch (pageState)
		{
		case AppDefine.CARD_PAGE_STATE.CARD_LIST:
			TapCardSelect = CardDetail;
			LongTapCardSelect = CardDetail;
			txtUnderLine.SetLabel(AppTextData.GetText("Talent", 1101));
			break;
		case AppDefine.CARD_PAGE_STATE.UNIT_CHANGE:
			TapCardSelect = ChangeMemberSelect;
			LongTapCardSelect = CardDetail;
			txtUnderLine.SetLabel(AppTextData.GetText("Talent", 1102));
			break;
		case AppDefine.CARD_PAGE_STATE.MELTANIA_BOARD:
		{
			TapCardSelect = CardBoard;
			LongTapCardSelect = CardBoard;
			// The effect is created the first time this state is prepared and reused afterwards.
			if (growthBoardEffect == null)
			{
				Object obj = Object.Instantiate(UnityEngine.Resources.Load("Prefabs/Talent/Parts/GrowthBoard/GrowthBoardBackEffect"));
				GameObject obj2 = obj as GameObject;
				obj2.transform.SetParent(tranGrowthBoardParent);
				// After SetParent, which keeps world scale by default, the local scale is reset to
				// one.
				obj2.transform.localScale = new Vector3(1f, 1f, 1f);
				growthBoardEffect = obj2;
			}
			tranGrowthBoardParent.gameObject.SafeActive(true);
			txtUnderLine.SetLabel(AppTextData.GetText("Talent", 1103));
			break;
		}
		case AppDefine.CARD_PAGE_STATE.SEL_FAVORITE_CHARA:
			TapCardSelect = SelectFavorite;
			LongTapCardSelect = CardDetail;
			txtUnderLine.SetLabel(AppTextData.GetText("Talent", 1104));
			break;
		case AppDefine.CARD_PAGE_STATE.GALLERY:
			TapCardSelect = CardDetail;
			LongTapCardSelect = CardDetail;
			txtUnderLine.SetLabel(AppTextData.GetText("Talent", 1101));
			break;
		}
		CreateTalentListDataView();
		base.ViewActionPrep();
	}

	private void CreateTalentListDataView()
	{
		// The view loads asynchronously: a first call initializes it inside the load callback, and
		// later calls re-initialize the existing view with the current state and handlers.
		if (unitType == AppDefine.UNIT_TYPE.LIVE)
		{
			if (null == talentListDataView)
			{
				TalentListDataView.Load("Prefabs/Common/Parts/TalentListDataView", tranListParent, delegate(TalentListDataView dataView)
				{
					dataView.InitDataView(pageState, TapCardSelect, LongTapCardSelect, posData, userUnitData, unitType);
					talentListDataView = dataView;
					dataView.ViewWillApper();
				});
			}
			else
			{
				talentListDataView.InitDataView(pageState, TapCardSelect, LongTapCardSelect, posData, userUnitData, unitType);
			}
		}
		else if (null == meltaniaLandCardListDataView)
		{
			MeltaniaLandCardListDataView.Load("Prefabs/MeltaniaLand/Parts/MeltanialandCardListDataView", tranListParent, delegate(MeltaniaLandCardListDataView dataView)
			{
				dataView.InitDataView(pageState, TapCardSelect, LongTapCardSelect, posData, userUnitData, unitType);
				meltaniaLandCardListDataView = dataView;
				dataView.ViewWillApper();
			});
		}
		else
		{
			meltaniaLandCardListDataView.InitDataView(pageState, TapCardSelect, LongTapCardSelect, posData, userUnitData, unitType);
		}
	}

	protected override void ViewActionInstantiate()
	{
		// Only the live list view is refreshed here; the land list view is not.
		if (null != talentListDataView)
		{
			talentListDataView.ViewUpdate();
		}
		base.ViewActionInstantiate();
	}

	public void ChangeMemberSelect(CardListDataView selectCard)
	{
		selectCard.gameObject.SafeActive(true);
		if (CenterChangeAlertCheck(selectCard.myData))
		{
			int unitId = posData.unitId;
			int positionNo = posData.positionNo;
			int cardId = posData.cardId;
			IDictionary<object, object> apiParam = new Dictionary<object, object>();
			int num = selectCard.myData.cardId;
			// Same rule as in the tutorial: re-selecting the card already in the slot sends
			// item_id 0.
			if (cardId == num)
			{
				num = 0;
			}
			apiParam.Add("unit_id", unitId);
			apiParam.Add("item_id", num);
			apiParam.Add("position_no", positionNo);
			// Only the changed position is sent, and no failure handler is passed.
			RequestApiAccess("unit/edit/positionSingle", apiParam, SucsseceRequest);
		}
	}

	private void SelectFavorite(CardListDataView selectedCard)
	{
		selectedCardDataView = selectedCard;
		// A card that is already a favorite opens no modal, so the tap does nothing.
		if (!selectedCard.myData.isFavorate)
		{
			MstCardData mstCard = selectedCardDataView.myData.mstCard;
			string empty = string.Empty;
			empty = string.Format("<color=#FF0000>{0}</color>を", mstCard.cardName);
			empty += "\nお気に入りに設定しますか？";
			ModalMonoManager.OpenMessageModal("お気に入り設定", empty, BTN_TYPE.BOTH, new BtnOption("はい", 1, delegate
			{
				OnFavoriteModalDone();
			}), new BtnOption("いいえ", 2, null));
		}
	}

	private void OnFavoriteModalDone()
	{
		// The stored view is checked for null before its card id is sent; on success the page goes
		// back.
		if (!(null == selectedCardDataView))
		{
			IDictionary<object, object> apiParam = new Dictionary<object, object>
			{
				{ "card_item_id", selectedCardDataView.myData.cardId }
			};
			RequestApiAccess("user/edit/favorite", apiParam, delegate
			{
				Syrobex.PageManager.Back(true);
			});
		}
	}

	private bool CenterChangeAlertCheck(UserCardData selectCard)
	{
		// Blocks only for the main unit. For an empty slot, it blocks when the chosen card passes
		// unitCenterSetCheck. For an occupied slot, it blocks when the current card passes that
		// check and the chosen card is that same card. Returns true when the change may go ahead.
		if (userUnitData.unitId == Cache.user.param.mainUnitId)
		{
			if (posData.userCard == null)
			{
				if (selectCard.unitCenterSetCheck(userUnitData))
				{
					CenterChangeAlertModalCreate(AppTextData.GetText("Talent", 1201));
					return false;
				}
			}
			else if (posData.userCard.unitCenterSetCheck(userUnitData) && posData.cardId == selectCard.cardId)
			{
				CenterChangeAlertModalCreate(AppTextData.GetText("Talent", 1202));
				return false;
			}
		}
		return true;
	}

	private void CenterChangeAlertModalCreate(string strDispText)
	{
		ModalMonoManager.OpenMessageModal(string.Empty, strDispText, BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1, null));
	}

	private void SucsseceRequest(ServerAccess access, AppData data)
	{
		// Response data is ignored; any successful edit simply returns through OnBack.
		OnBack();
	}

	private void CardDetail(CardListDataView selectCard)
	{
		Syrobex.PageManager.AddOpen("TALENT_CARD_DETAIL", true, selectCard.myData);
	}

	private void CardBoard(CardListDataView selectCard)
	{
		// The growth board receives the card id, while card detail receives the whole card data.
		Syrobex.PageManager.AddOpen("TALENT_GROWTH_BOARD", true, selectCard.GetCardId());
	}

	protected override void ViewActionWillDisappear()
	{
		IDictionary<object, object> apiParam = new Dictionary<object, object>();
		// The badge clear request has no parameters and an empty callback, and the local badge
		// cache is cleared right away without waiting for the reply.
		RequestApiAccess("badge/clear/card", apiParam, delegate
		{
		});
		Cache.user.ClearCardBadge();
		base.ViewActionWillDisappear();
	}

	private void CardListChange()
	{
		Syrobex.PageManager.Open("TALENT_CARD_DATA", true, null, AppDefine.CARD_PAGE_STATE.CARD_LIST);
	}

	private void GrowthBoardChenge()
	{
		Syrobex.PageManager.AddOpen("TALENT_GROWTH_BOARD_DATA", true, null, AppDefine.CARD_PAGE_STATE.MELTANIA_BOARD);
	}

	public override void OnBack()
	{
		// LIVE units use the base back. Other unit types return with userUnitData: to
		// LAND_UNIT_TOP when attractionId is 0, and to the previous page otherwise.
		if (unitType == AppDefine.UNIT_TYPE.LIVE)
		{
			base.OnBack();
		}
		else if (attractionId == 0)
		{
			Syrobex.PageManager.Back("LAND_UNIT_TOP", true, userUnitData);
		}
		else
		{
			Syrobex.PageManager.Back(true, userUnitData);
		}
	}
}
