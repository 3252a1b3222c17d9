/*
 * Shows the card side of a live result: labels for gained experience and closeness points, one
 * card view per unit position, and an optional friendship view. InitCardResource builds these
 * views and hides both transitioners. StartEffect then plays the opening transition, whose end
 * callback plays the card transition, whose end callback starts each card's gauge and the
 * coroutine that waits for them. That coroutine honours SkipView, flashes intimacy, shows
 * apartment rank-up reward modals one after another and sets isEndDisplay. It then plays a
 * level-up voice, one at a time, for each card collected by the gauge callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LiveResultCardResourceView : PrefabBehaviour
{
	[SerializeField]
	private Text txtGetExp;

	[SerializeField]
	private Text txtGetMaturePt;

	[SerializeField]
	private Transform cardmRoot;

	[SerializeField]
	private Transform friendShipRoot;

	[SerializeField]
	private ObjectTransitioner openTransitioner;

	[SerializeField]
	private ObjectTransitioner cardTransitioner;

	/// <summary>
	/// Horizontal step between card slots; only x is used, so slot n sits at n * 150 with the
	/// default value.
	/// </summary>
	[SerializeField]
	private Vector2 cardGridSize = new Vector2(150f, 0f);

	private LiveResultApiData resultApiData;

	/// <summary>
	/// Only views for occupied positions are added, in the order their load callbacks run;
	/// EndCardAppear pairs entry i with afterCardList[i] by index.
	/// </summary>
	private List<CardListDataView> instancedCardExpViews;

	/// <summary>
	/// Set by SkipView, then read and cleared once per frame in IEWaitCardExpMoving, so one skip
	/// request is applied to the gauges in a single pass.
	/// </summary>
	private bool isSkipView;

	public bool isEndDisplay
	{
		get;
		private set;
	}

	/// <summary>
	/// Filled by CardLevelUpEnd as gauges report level-ups; read after the modals to play one voice
	/// per entry.
	/// </summary>
	private List<UserCardData> levelUpedVoiceCardList = new List<UserCardData>();

	private const float RANKUP_SE_INTERVAL = 0.1f;

	/// <summary>
	/// Starts at float.MinValue so the first rank-up sound always passes the interval check.
	/// </summary>
	private float preRankupPlayedTime = float.MinValue;

	/// <summary>
	/// Must run before StartEffect: it resets the skip flag and the voice list and creates
	/// instancedCardExpViews, which EndCardAppear and the coroutine iterate.
	/// </summary>
	public void InitCardResource(LiveResultApiData apiResult, UserUnitData usrUnitData)
	{
		this.isSkipView = false;
		this.resultApiData = apiResult;
		this.levelUpedVoiceCardList = new List<UserCardData>();
		this.txtGetExp.SetLabel(this.resultApiData.getCardExp);
		this.txtGetMaturePt.SetLabel(this.resultApiData.addClosenessPt);
		this.instancedCardExpViews = new List<CardListDataView>();
		int num = 0;
		foreach (KeyValuePair<int, UserUnitPositionData> keyValuePair in ((IEnumerable<KeyValuePair<int, UserUnitPositionData>>)usrUnitData.positionData))
		{
			UserUnitPositionData value = keyValuePair.Value;
			UserCardData userCard = value.userCard;
			// Copied per iteration because num keeps changing; a lambda capturing num itself would
			// read its latest value rather than this slot's index.
			int cardIndex = num;
			PrefabBehaviour.Load<CardListDataView>("Prefabs/Card/CardListView", this.cardmRoot, delegate(CardListDataView itemView)
			{
				itemView.ViewWillApper(null);
				if (userCard != null)
				{
					// The view starts from the card's state before the live, so the gauge can
					// later animate up to the after value.
					itemView.InitCardListData(this.resultApiData.GetBeforeUserCard(userCard.cardId), null, null, AppDefine.CARD_DISP_PATTERN.LIVE_RESULT, false, null, 0);
					itemView.ExpViewChange(true);
					this.instancedCardExpViews.Add(itemView);
				}
				else
				{
					itemView.InitCardListData(null, null, null, AppDefine.CARD_DISP_PATTERN.BASE, false, null, 0);
				}
				// For example the third position (cardIndex 2) is placed at x = 300 with the
				// default grid size.
				itemView.rectTransform.anchoredPosition = new Vector2((float)cardIndex * this.cardGridSize.x, 0f);
				if (this.cardTransitioner != null)
				{
					this.cardTransitioner.rightObjects.Add(itemView.gameObject);
				}
			}, Cache.CACHE_TYPE.PANEL, null);
			num++;
		}
		// The friendship view is created only when exactly two entries exist, which become the two
		// arguments of SetData.
		if (this.resultApiData.getItemData.friendShip.Count == 2)
		{
			PrefabBehaviour.Load<FriendshipView>("Prefabs/Common/Parts/FriendshipView", this.friendShipRoot, delegate(FriendshipView friendShipView)
			{
				friendShipView.SetData(this.resultApiData.getItemData.friendShip[0], this.resultApiData.getItemData.friendShip[1], true, true);
				friendShipView.EffectOn();
				friendShipView.ViewWillApper(null);
			}, Cache.CACHE_TYPE.PANEL, null);
		}
		// Both transitioners start hidden; StartEffect and EndApepar enable them in turn.
		if (this.openTransitioner != null)
		{
			this.openTransitioner.gameObject.SetActive(false);
		}
		if (this.cardTransitioner != null)
		{
			this.cardTransitioner.gameObject.SetActive(false);
		}
		this.isEndDisplay = false;
	}

	public void StartEffect()
	{
		if (this.openTransitioner != null)
		{
			this.openTransitioner.gameObject.SetActive(true);
			// EndApepar runs when the opening move finishes; without an opening transitioner the
			// card stage starts at once.
			this.openTransitioner.SetMoveActive(new Action(this.EndApepar), false);
		}
		else
		{
			this.EndApepar();
		}
	}

	private void EndApepar()
	{
		if (this.cardTransitioner != null)
		{
			this.cardTransitioner.gameObject.SetActive(true);
			this.cardTransitioner.SetMoveActive(new Action(this.EndCardAppear), false);
		}
	}

	private void EndCardAppear()
	{
		for (int i = 0; i < this.instancedCardExpViews.Count; i++)
		{
			// Views beyond the length of afterCardList get no gauge animation.
			if (this.resultApiData.afterCardList.Count > i)
			{
				CardListDataView cardListDataView = this.instancedCardExpViews[i];
				if (null != cardListDataView)
				{
					UserCardData userCardData = this.resultApiData.afterCardList[i];
					if (userCardData != null)
					{
						// CardLevelUp and CardLevelUpEnd are handed to the gauge as its level-up
						// callbacks.
						cardListDataView.expDataView.MoveCardGauge(userCardData, this.resultApiData.GetBeforeUserCard(userCardData.cardId), new Action(this.CardLevelUp), new Action<UserCardData>(this.CardLevelUpEnd));
					}
				}
			}
		}
		base.StartCoroutine(this.IEWaitCardExpMoving());
	}

	private void CardLevelUp()
	{
		float timeSinceLevelLoad = Time.timeSinceLevelLoad;
		// Throttles the sound: level-ups from several cards within 0.1 seconds of level time
		// produce one rank-up sound.
		if (timeSinceLevelLoad >= this.preRankupPlayedTime + RANKUP_SE_INTERVAL)
		{
			AppAudioManager.PlaySE(DEFINE_SE.RANK_UP, Cache.CACHE_TYPE.PANEL);
			this.preRankupPlayedTime = timeSinceLevelLoad;
		}
	}

	private void CardLevelUpEnd(UserCardData cardData)
	{
		AppDebug.Log("AddLevelUpCard:" + cardData.mstCard.cardName, "Develop");
		this.levelUpedVoiceCardList.Add(cardData);
	}

	private IEnumerator IEWaitCardExpMoving()
	{
		bool isGaugeMoving = true;
		// Loop sound 11 runs while gauges move and is stopped after the loop.
		AppAudioManager.PlayLoopSE(11);
		while (isGaugeMoving)
		{
			// Recomputed every frame: the loop ends only on a frame where no view reports
			// isMoving.
			isGaugeMoving = false;
			for (int i = 0; i < this.instancedCardExpViews.Count; i++)
			{
				CardListDataView cardListDataView = this.instancedCardExpViews[i];
				if (cardListDataView.expDataView.isMoving)
				{
					isGaugeMoving = true;
				}
				if (this.isSkipView)
				{
					cardListDataView.SkipExpGauge();
				}
			}
			// Cleared after the pass so each SkipView call skips once.
			this.isSkipView = false;
			yield return null;
		}
		AppAudioManager.StopLoopSE(false);
		for (int j = 0; j < this.instancedCardExpViews.Count; j++)
		{
			CardListDataView cardListDataView2 = this.instancedCardExpViews[j];
			cardListDataView2.expDataView.FlashIntimacy();
		}
		AppAudioManager.PlaySE(DEFINE_SE.RANK_UP, Cache.CACHE_TYPE.PANEL);
		// Waits for every apartment reward modal to close before marking the display done.
		yield return this.DisplayApartmentLvUpModal();
		this.isEndDisplay = true;
		AppDebug.Log("StartVoiceCheck", "Develop");
		foreach (UserCardData card in this.levelUpedVoiceCardList)
		{
			bool isPlaying = true;
			AppAudioManager.PlayRandomVoiceByType(card.mstCard.charaData, AppDefine.VOICE_TYPE.CARD_LEVEL_UP, delegate
			{
				isPlaying = false;
			}, card.costumeId, 0);
			// isPlaying is cleared by the voice callback; waiting on it keeps the level-up voices
			// from overlapping.
			while (isPlaying)
			{
				yield return null;
			}
			yield return null;
		}
		yield break;
	}

	private IEnumerator DisplayApartmentLvUpModal()
	{
		int index = 0;
		// A null reward list counts as zero, so no modal opens.
		int count = (this.resultApiData.apartmentRankUpRewards != null) ? this.resultApiData.apartmentRankUpRewards.Count : 0;
		while (count > index)
		{
			bool isExit = false;
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/GetItemListModal"), true, delegate(ModalController ctrl)
			{
				GetItemListModalController getItemListModalController = ctrl as GetItemListModalController;
				if (null != getItemListModalController)
				{
					getItemListModalController.title = AppTextData.GetText("Common", 9102, new object[0]);
					getItemListModalController.SetData(this.resultApiData.apartmentRankUpRewards[index].items, delegate
					{
						isExit = true;
					}, false);
				}
			});
			// index is read inside the modal callback and advances only after the close callback
			// sets isExit, so each modal shows its own reward entry.
			while (!isExit)
			{
				yield return null;
			}
			index++;
			yield return null;
		}
		yield break;
	}

	public void SkipView()
	{
		this.isSkipView = true;
	}
}
