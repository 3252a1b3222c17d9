/*
 * Shows one card on the gacha result screen. InitGashaResultCard sets the card image, attribute
 * icon, rarity stars, status badge and rarity-dependent flash objects. It also stores the item and
 * a long-hold callback. ShowEffect and the AnimationCheck* methods later drive the animator from
 * that stored item. AnimationCheckOsyareMax must run before AnimationCheckOsyareMaxLoop, because
 * it sets the flag the loop check reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GashaResultCardDataView : PrefabBehaviour
{
	public Animator myAnimator;

	[SerializeField]
	private ButtonComponent btnCard;

	[SerializeField]
	private CardImageView cardBase;

	[SerializeField]
	private GameImageView iconImage;

	[SerializeField]
	private List<GameObject> rarityList;

	[SerializeField]
	private GameObject objNew;

	[SerializeField]
	private GameObject objNewEffect;

	[SerializeField]
	private GameObject objMax;

	[SerializeField]
	private GameObject objOsyareUp;

	[SerializeField]
	private GameObject objItemGet;

	[SerializeField]
	private GameObject flashNormal;

	[SerializeField]
	private GameObject flashRare;

	[SerializeField]
	private GameObject objRare4burstEffect;

	[SerializeField]
	private GameObject objRare4CardLineEffect;

	[SerializeField]
	private GameObject objRare4ExtraCardFrameEffect;

	[SerializeField]
	private GameObject objRare4ExtraCardRarityIcon;

	[SerializeField]
	private FashonableMaxView fashonableMax;

	private GetGashaItem gashaItem;

	/// <summary>
	/// Set only when the max-luck trigger fired, so the loop trigger follows only a started max
	/// effect.
	/// </summary>
	private bool isOsyareMaxLoop;

	/// <summary>
	/// May be null; OnLongHoldCard then does nothing.
	/// </summary>
	private Action<UserCardData> longHoldAction;

	public void InitGashaResultCard(GetGashaItem gashaItem, Action<UserCardData> longHoldAction)
	{
		this.gashaItem = gashaItem;
		this.longHoldAction = longHoldAction;
		// The card button forwards to OnLongHoldCard, which hands the item's userCardData to
		// longHoldAction.
		btnCard.BtnInit(OnLongHoldCard);
		cardBase.InitCardImage(gashaItem.mstCardData, 0);
		if (gashaItem.mstCardData != null)
		{
			iconImage.LoadImageName(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CARD_ATTR_ICON], gashaItem.mstCardData.mainAttribute));
		}
		// Activates the first rareId star objects. For rareId 4 these are entries 0–3, so
		// rarityList needs at least rareId entries.
		for (int i = 0; i < gashaItem.rareId; i++)
		{
			UtilComponent.SetActive(rarityList[i], true);
		}
		if (gashaItem.gashaResponseParamState == AppDefine.GASHA_RESPONSE_PARAM_STATE.NEW)
		{
			GameObjectExtension.SafeActive(objNew, true);
			GameObjectExtension.SafeActive(objNewEffect, true);
			// A new card that was sent by mail and is already in the user's card cache loses its
			// NEW badge and effect again.
			if (gashaItem.isSendMail && Cache.user.card.ContainsKey(gashaItem.cardID))
			{
				GameObjectExtension.SafeActive(objNew, false);
				GameObjectExtension.SafeActive(objNewEffect, false);
			}
		}
		else if (gashaItem.gashaResponseParamState == AppDefine.GASHA_RESPONSE_PARAM_STATE.ITEM)
		{
			UtilComponent.SetActive(objItemGet, true);
		}
		else
		{
			UtilComponent.SetActive(objOsyareUp, true);
		}
		if (gashaItem.rareId == 4)
		{
			GameObjectExtension.SafeActive(flashRare, true);
			GameObjectExtension.SafeActive(objRare4burstEffect, true);
		}
		else
		{
			GameObjectExtension.SafeActive(flashNormal, true);
		}
		// Both extra-rarity objects need non-null master data flagged isExtraRarity; otherwise
		// they are explicitly switched off.
		GameObjectExtension.SafeActive(objRare4ExtraCardFrameEffect, gashaItem.mstCardData != null && gashaItem.mstCardData.isExtraRarity);
		GameObjectExtension.SafeActive(objRare4ExtraCardRarityIcon, gashaItem.mstCardData != null && gashaItem.mstCardData.isExtraRarity);
	}

	public void ShowEffect()
	{
		myAnimator.SetTrigger("flash");
		// Rarity 4 also turns on the card line effect alongside the "flash" trigger.
		if (gashaItem.rareId == 4)
		{
			GameObjectExtension.SafeActive(objRare4CardLineEffect, true);
		}
	}

	public void AnimationCheckOsyareMax()
	{
		// Needs fashonableMax assigned and a max-luck card; otherwise neither the trigger nor the
		// loop flag is set.
		if (null != fashonableMax && gashaItem.userCardData.isMaxLuck)
		{
			myAnimator.SetTrigger("osyareMaxTrigger");
			isOsyareMaxLoop = true;
		}
	}

	public void AnimationFashonableMaxEffect()
	{
		// Uses fashonableMax without a null check, unlike AnimationCheckOsyareMax.
		fashonableMax.Initialize(gashaItem.userCardData);
	}

	public void AnimationCheckOsyareMaxLoop()
	{
		if (isOsyareMaxLoop)
		{
			myAnimator.SetTrigger("isOsyareMaxLoop");
		}
	}

	private void OnLongHoldCard()
	{
		if (longHoldAction != null)
		{
			longHoldAction(gashaItem.userCardData);
		}
	}
}
