/*
 * Shows a max-luck plate and its effect objects on a card whose isMaxLuck is set, and otherwise
 * hides the whole object, recording the outcome in isFashonableMax. Whenever the object is
 * enabled, OnEnable fires one animator trigger chosen by the serialized animation type, so
 * activating the object in Initialize also starts the effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class FashonableMaxView : MonoBehaviour
{
	#region Enum

	private enum ANIMATION_TYPE
	{
		CARD,
		GASHA,
		LARGE,
	}

	#endregion

	#region Field

	[SerializeField, DisplayName("エフェクトアニメーター")]
	private Animator animator;

	[SerializeField, DisplayName("エフェクトオブジェクト")]
	private List<GameObject> effectRoots;

	[SerializeField, DisplayName("おしゃれMAXプレート")]
	private GameObject objFashonableMax;

	[SerializeField, DisplayName("アニメーションタイプ")]
	private ANIMATION_TYPE type;

	private const string TRIGER_CARD = "Card";
	private const string TRIGER_LARGE = "Large";
	private const string TRIGER_GASHA = "Gasha";

	#endregion
	#region Property

	public bool isFashonableMax { get; private set; }

	#endregion

	#region Public Method

	public void Initialize(UserCardData cardData)
	{
		// Cards without max luck hide the whole object; isFashonableMax is then cleared.
		if( !cardData.isMaxLuck )
		{
			isFashonableMax = false;
			gameObject.SetActive(false);
			return;
		}

		// isMaxLuck is true at this point, so this always turns the plate and every effect root
		// on.
		SetActive( cardData.isMaxLuck );
		gameObject.SetActive(true);
		isFashonableMax = true;
	}

	void OnEnable()
	{
		// The type is set in the inspector; CARD, LARGE and GASHA each map to the trigger constant
		// of the same name.
		switch (type)
		{
		case ANIMATION_TYPE.CARD: PlayCardAnimation();		break;
		case ANIMATION_TYPE.LARGE: PlayLargeAnimation();	break;
		case ANIMATION_TYPE.GASHA: PlayGashaAnimation();	break;
		default: break;
		}
	}

	#endregion

	#region Private Method

	private void SetActive( bool isActive )
	{
		foreach( GameObject go in effectRoots )
		{
			go.SafeActive( isActive );
		}

		objFashonableMax.SafeActive(isActive);
	}

	private void PlayCardAnimation()
	{
		this.animator.SetTrigger(TRIGER_CARD);
	}

	private void PlayLargeAnimation()
	{
		this.animator.SetTrigger(TRIGER_LARGE);
	}

	private void PlayGashaAnimation()
	{
		this.animator.SetTrigger(TRIGER_GASHA);
	}

	#endregion
}
