/*
 * One reward slot in the live result grid, revealed by animation and tappable. InitRewardData
 * chooses which drop marker and bonus icon show and stores the data and tap callback; OnPushed
 * forwards the stored data, which may be null, to that callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LiveResultGetItemDataView : GetItemDataView
{
	[SerializeField]
	private Animator openAnimator;

	[SerializeField]
	private Image sprtOpenReason;

	[SerializeField]
	private ButtonComponent pushButton;

	private Action<GetItemData> pushAction;

	private GetItemData mRewardData;

	[SerializeField]
	private GameObject gmoTappedDrop;

	[SerializeField]
	private GameObject gmoClearedDrop;

	[SerializeField]
	private GameObject gmoBonusIcon;

	private void Awake()
	{
		this.pushButton.SetBtnInit(new Action(this.OnPushed), true);
	}

	private void OnPushed()
	{
		if (this.pushAction != null)
		{
			this.pushAction(this.mRewardData);
		}
	}

	public void InitRewardData(GetItemData rewardData, bool isClearedDrop, bool isBonus = false, Action<GetItemData> _pushActioin = null)
	{
		this.mRewardData = rewardData;
		this.pushAction = _pushActioin;
		this.gmoBonusIcon.SafeActive(isBonus);
		this.gmoTappedDrop.SafeActive(!isClearedDrop);
		this.gmoClearedDrop.SafeActive(isClearedDrop);
		// A null reward still sets the markers and callback but skips the base initialisation,
		// leaving an empty slot.
		if (rewardData != null)
		{
			base.InitRewardData(rewardData);
		}
	}

	public void OpenItemImmidiate()
	{
		// Lets already obtained slots appear opened without the reveal; the result view calls this
		// from StartEffect.
		this.openAnimator.SetBool("Skip", true);
	}

	public void OpenItem(Sprite sprite)
	{
		this.sprtOpenReason.sprite = sprite;
		this.openAnimator.SetBool("isOpen", true);
	}

	public void AnimPlaySe()
	{
		AppAudioManager.PlaySE(DEFINE_SE.GET_ITEM, Cache.CACHE_TYPE.PANEL);
	}

	public void SetSpeed(float val)
	{
		this.openAnimator.speed = val;
	}
}
