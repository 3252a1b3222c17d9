/*
 * Drives one mission panel in the grid. Either Initialize overload fills in the title, reward
 * count and item view, and sets the cover and the received flag. SetActive then hides the panel
 * whenever it counts as received. StartReciveAnimation calls AppManager.LockInput(false), fires
 * the "Recive" trigger and stores a callback. OnAnimationFinish runs that callback after 0.2 s and
 * then calls LockInput(true).
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MissionReward : PrefabBehaviour
{
	[SerializeField]
	private Text txtTitle;

	[SerializeField]
	private Text txtNum;

	[SerializeField]
	private ItemDataView itemView;

	[SerializeField]
	private ButtonComponent btnHint;

	[SerializeField]
	private GameObject objCover;

	[SerializeField]
	private Animator animator;

	/// <summary>
	/// Received state. SetActive hides the panel whenever this is true.
	/// </summary>
	public bool isRecived;

	private Action animationFinished;

	public int missionId { get; private set; }

	public void Initialize(PanelMissionData data, bool isCurrentLevel, Action onClick)
	{
		txtTitle.text = data.missionData.title;
		txtNum.text = data.missionData.rewardData.num.ToString();
		itemView.InitItemData(data.missionData.rewardData.itemData);
		btnHint.BtnInit(new BtnOption("決定", 1, onClick));
		objCover.SetActive(!isCurrentLevel);
		missionId = data.panelMissionId;
		isRecived = data.isReceived;
	}

	/// <summary>
	/// Master-data overload with no hint button. A panel on a level above the player's is covered
	/// and counts as not received. A panel on a lower level counts as received, so SetActive hides
	/// it.
	/// </summary>
	public void Initialize(MstPanelMissionData data, bool isAboveCurrentLevel)
	{
		txtTitle.text = data.title;
		txtNum.text = data.rewardData.num.ToString();
		itemView.InitItemData(data.rewardData.itemData);
		objCover.SetActive(isAboveCurrentLevel);
		missionId = data.panelMissionId;
		isRecived = !isAboveCurrentLevel;
	}

	public void SetActive()
	{
		base.gameObject.SetActive(!isRecived);
	}

	public void StartReciveAnimation(Action callback)
	{
		AppManager.LockInput(false);
		animator.SetTrigger("Recive");
		animationFinished = callback;
	}

	public void PlaySe()
	{
		ContentsBehaviour<AppAudioManager>.Instance.PlaySe(23, Cache.CACHE_TYPE.PANEL, true);
	}

	/// <summary>
	/// LockInput(true) comes after the stored callback, so anything the callback starts runs before
	/// that call.
	/// </summary>
	public void OnAnimationFinish()
	{
		CallbackWaitForSeconds(delegate
		{
			if (animationFinished != null)
			{
				animationFinished();
			}
			AppManager.LockInput(true);
		}, 0.2f);
	}
}
