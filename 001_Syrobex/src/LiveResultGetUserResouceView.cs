/*
 * Runs the player side of a live result: the player experience gauge, user rank-up reward modals,
 * a grid of dropped item slots and a chain of extra reward modals. InitResultGetUserResource
 * orders the dropped items by responseParam, splits them into modal lists and grid slots, and pads
 * the grid with empty slots. StartEffect starts a state machine in Update that goes from
 * TRANSITION through EXP_GAUGE, RANK_UP_BONUS and ITEM_TRANSITION to END, each stage advancing
 * through callbacks into SetNewState, which never moves backward. After that, IEPlayGetAddedItem
 * can fill the empty slots, and taps open item info or call the get-all callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LiveResultGetUserResouceView : PrefabBehaviour
{
	[SerializeField]
	private PlayerExpGaugeView playerExpGauge;

	[SerializeField]
	private Text txtGetExp;

	[SerializeField]
	private Transform getItemRoot;

	/// <summary>
	/// Slot i sits at column i % rowCount and row i / rowCount, with rows going downward by y.
	/// </summary>
	[SerializeField]
	private Vector2 getItemGridSize = new Vector2(80f, 80f);

	[SerializeField]
	private int rowCount = 5;

	/// <summary>
	/// Delay Update waits after a state change before acting on the new state; a skip bypasses it.
	/// </summary>
	[SerializeField]
	private float animIntervalTime = 0.5f;

	/// <summary>
	/// Time accumulated toward animIntervalTime; reset whenever Update acts on a state.
	/// </summary>
	private float nowTime;

	[SerializeField]
	private GameObject osyareUpItem;

	[SerializeField]
	private GameObject objDropBoost;

	[SerializeField]
	private Text txtDropRate;

	[SerializeField]
	private ObjectTransitioner openTransitioner;

	[SerializeField]
	private Sprite reasonClear;

	[SerializeField]
	private Sprite reasonRankC;

	[SerializeField]
	private Sprite reasonRankB;

	[SerializeField]
	private Sprite reasonRankA;

	[SerializeField]
	private Sprite reasonRankS;

	[SerializeField]
	private Sprite reasonRankSS;

	[SerializeField]
	private Sprite reasonRankSSS;

	[SerializeField]
	private Sprite reasonOsyare;

	[SerializeField]
	private Sprite reasonFullCombo;

	[SerializeField]
	private Sprite reasonPerfectCombo;

	[SerializeField]
	private float itemOpenIntervalTime = 0.5f;

	[SerializeField]
	private float itemOpenEndTime = 1f;

	[SerializeField]
	private Sprite clearSprite;

	/// <summary>
	/// Obtained slots open immediately at StartEffect; drop slots open one by one with a reason
	/// sprite; slots without data stay closed until IEPlayGetAddedItem fills them.
	/// </summary>
	private List<LiveResultGetItemDataView> liveAlreadyGetItemList;

	private List<LiveResultGetItemDataView> liveDropTsukiusaItemList;

	private List<LiveResultGetItemDataView> liveNotGetItemList;

	/// <summary>
	/// These three lists hold responseParam 10 items, responseParam 0 items and itemRewardDataList,
	/// and are shown as successive modals after the grid opens, in this order.
	/// </summary>
	private List<GetItemData> getScoreSSItemList;

	private List<GetItemData> getSubCostumeList;

	private List<GetItemData> itemRewardList;

	[SerializeField]
	private LiveResultGetUserResouceView.STATE state;

	/// <summary>
	/// Last state Update acted on; a difference from state means a change is pending.
	/// </summary>
	private LiveResultGetUserResouceView.STATE preState;

	/// <summary>
	/// Makes Update act at once and shortens the gauge and item reveals; cleared when the rank-up
	/// modals finish.
	/// </summary>
	private bool isSkiped;

	private LiveResultApiData liveApiResult;

	private OtoStageResult liveStageResult;

	private Action endAllAction;

	/// <summary>
	/// Guards the one-shot work of RANK_UP_BONUS and ITEM_TRANSITION; SetNewState resets it on each
	/// accepted change.
	/// </summary>
	private bool isFirstLoaded;

	private Action pushedGetAllReward;

	public LiveResultGetItemDataView firstNotGetItem
	{
		get
		{
			// Null when every slot received an item.
			return this.liveNotGetItemList.FirstOrDefault<LiveResultGetItemDataView>();
		}
	}

	public bool isEndDisplay
	{
		get
		{
			return this.state == LiveResultGetUserResouceView.STATE.END || this.state == LiveResultGetUserResouceView.STATE.BONUS_END;
		}
	}

	/// <summary>
	/// Index of the next user rank-up reward to show; reset on each init.
	/// </summary>
	private int nowRankUpIdx;

	public void InitResultGetUserResource(UserLiveData userLiveData, LiveResultApiData apiResult, OtoStageResult stageResult)
	{
		this.liveApiResult = apiResult;
		this.liveStageResult = stageResult;
		if (this.playerExpGauge != null)
		{
			this.playerExpGauge.InitPlayerExpgauge(apiResult.beforeUserParam);
		}
		this.txtGetExp.SetLabel(apiResult.getUserExp);
		// The subtraction comparer orders by responseParam ascending; slot order follows it, and
		// the bonus dictionary is built afterward so its indexes match the sorted list.
		apiResult.getItemData.items.Sort((GetItemData x, GetItemData y) => x.responseParam - y.responseParam);
		Dictionary<int, GetItemData> dictionary = new Dictionary<int, GetItemData>();
		if (apiResult.bonusItemDataList.Count > 0)
		{
			dictionary = this.GetBonusItemDict(apiResult.getItemData, apiResult.bonusItemDataList);
		}
		// Empty slots are added for getItemList entries beyond the number of responseParam 2
		// items; for example 5 entries and 2 such items add 3 empty slots after the filled ones.
		int count = this.liveStageResult.getItemList.Count;
		this.liveAlreadyGetItemList = new List<LiveResultGetItemDataView>();
		this.liveDropTsukiusaItemList = new List<LiveResultGetItemDataView>();
		this.liveNotGetItemList = new List<LiveResultGetItemDataView>();
		this.getSubCostumeList = new List<GetItemData>();
		this.getScoreSSItemList = new List<GetItemData>();
		this.itemRewardList = new List<GetItemData>();
		this.osyareUpItem.SafeActive(apiResult.luckUpPoint > 0);
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < apiResult.getItemData.items.Count; i++)
		{
			GetItemData getItemData = apiResult.getItemData.items[i];
			// responseParam 0 and 10 go to modal lists and take no slot; other positive values
			// take the next slot; zero-or-below other than 0 is dropped.
			if (getItemData.responseParam == 0)
			{
				this.getSubCostumeList.Add(getItemData);
			}
			else if (getItemData.responseParam == 10)
			{
				this.getScoreSSItemList.Add(getItemData);
			}
			else if (getItemData.responseParam > 0)
			{
				// Looks up by i, the index in the sorted list that GetBonusItemDict keys on, while
				// num counts grid slots only.
				GetItemData bonusItem = (!dictionary.ContainsKey(i)) ? null : dictionary[i];
				this.CreateGetItemData(num, getItemData, bonusItem);
				num++;
				if (getItemData.responseParam == 2)
				{
					num2++;
				}
			}
		}
		for (int j = num2; j < count; j++)
		{
			this.CreateGetItemData(num, null, null);
			num++;
		}
		List<GetItemData> itemRewardDataList = apiResult.itemRewardDataList;
		if (itemRewardDataList != null && itemRewardDataList.Count > 0)
		{
			foreach (GetItemData getItemData2 in apiResult.itemRewardDataList)
			{
				this.itemRewardList.Add(getItemData2);
			}
		}
		if (this.openTransitioner != null)
		{
			this.openTransitioner.gameObject.SetActive(false);
		}
		// The drop boost marker shows only for a rate above 1.
		this.objDropBoost.SafeActive(apiResult.itemBootedRate > 1);
		this.txtDropRate.SetLabel(apiResult.itemBootedRate);
		this.nowRankUpIdx = 0;
		this.isFirstLoaded = false;
		this.state = LiveResultGetUserResouceView.STATE.NONE;
	}

	private void CreateGetItemData(int i, GetItemData getItem, GetItemData bonusItem = null)
	{
		PrefabBehaviour.Load<LiveResultGetItemDataView>("Prefabs/Live/Parts/LiveGetItemDataView", this.getItemRoot, delegate(LiveResultGetItemDataView itemView)
		{
			itemView.ViewWillApper(null);
			bool flag = true;
			// Empty slots and responseParam 2 items are marked as not cleared drops; every other
			// item as a cleared drop.
			if (getItem == null || getItem.responseParam == 2)
			{
				flag = false;
			}
			itemView.InitRewardData(getItem, flag, bonusItem != null, new Action<GetItemData>(this.OnPushedItemSelect));
			float num = (float)(i % this.rowCount);
			float num2 = -(float)(i / this.rowCount);
			itemView.rectTransform.anchoredPosition = new Vector2(num * this.getItemGridSize.x, num2 * this.getItemGridSize.y);
			// Filled responseParam 2 slots go to the drop list revealed in IEPlayItemGetEffect,
			// other filled slots to the list opened immediately, and empty slots wait for
			// IEPlayGetAddedItem.
			if (getItem != null)
			{
				if (flag)
				{
					this.liveAlreadyGetItemList.Add(itemView);
				}
				else
				{
					this.liveDropTsukiusaItemList.Add(itemView);
				}
			}
			else
			{
				this.liveNotGetItemList.Add(itemView);
			}
		}, Cache.CACHE_TYPE.PANEL, null);
	}

	public void StartEffect(Action endAction, Action _pushedGetAllReward)
	{
		this.endAllAction = endAction;
		this.pushedGetAllReward = _pushedGetAllReward;
		if (this.openTransitioner != null)
		{
			this.openTransitioner.gameObject.SetActive(true);
			// MainTransitionEnd moves the state machine to EXP_GAUGE when the opening move ends.
			this.openTransitioner.SetMoveActive(new Action(this.MainTransitionEnd), false);
		}
		foreach (LiveResultGetItemDataView liveResultGetItemDataView in this.liveAlreadyGetItemList)
		{
			liveResultGetItemDataView.OpenItemImmidiate();
		}
		this.isSkiped = false;
		this.state = LiveResultGetUserResouceView.STATE.TRANSITION;
	}

	public void HideEffect()
	{
		if (this.openTransitioner != null)
		{
			this.openTransitioner.SetMoveUnActive(null, false);
		}
	}

	public void HideResultGetUserResource()
	{
	}

	private void Update()
	{
		// Acts only when a state change is pending or a skip was requested; while skipped this
		// runs every frame.
		if (this.state != this.preState || this.isSkiped)
		{
			// The wait counts up each frame until it exceeds animIntervalTime, 0.5 seconds by
			// default.
			if (this.nowTime <= this.animIntervalTime && !this.isSkiped)
			{
				this.nowTime += Time.deltaTime;
				return;
			}
			this.nowTime = 0f;
			this.preState = this.state;
			switch (this.state)
			{
			case LiveResultGetUserResouceView.STATE.EXP_GAUGE:
				if (this.playerExpGauge != null)
				{
					UserParamData beforeUserParam = this.liveApiResult.beforeUserParam;
					AppAudioManager.PlayLoopSE(11);
					// The gauge is given UserRankUpped for rank-ups and UserExpGaugeEnd for its
					// end, which moves on to RANK_UP_BONUS.
					this.playerExpGauge.SetGaugeMove(beforeUserParam.rank, beforeUserParam.exp, this.liveApiResult.getUserExp, new Action(this.UserRankUpped), new Action(this.UserExpGaugeEnd));
					// On skip the gauge jumps to its end and the state advances at once.
					if (this.isSkiped)
					{
						this.playerExpGauge.SkipGauge();
						this.UserExpGaugeEnd();
					}
				}
				else
				{
					this.UserExpGaugeEnd();
				}
				break;
			case LiveResultGetUserResouceView.STATE.RANK_UP_BONUS:
				// Keeps the modal chain from restarting while a skip makes this case run every
				// frame.
				if (!this.isFirstLoaded)
				{
					this.isFirstLoaded = true;
					this.DisplayRankUpModal();
				}
				break;
			case LiveResultGetUserResouceView.STATE.ITEM_TRANSITION:
				if (!this.isFirstLoaded)
				{
					this.isFirstLoaded = true;
					base.StartCoroutine(this.IEPlayItemGetEffect());
				}
				break;
			case LiveResultGetUserResouceView.STATE.END:
				// endAllAction is cleared and the component disabled so the end callback fires
				// once.
				if (this.endAllAction != null)
				{
					this.endAllAction();
					this.endAllAction = null;
					base.enabled = false;
				}
				break;
			}
		}
	}

	private void MainTransitionEnd()
	{
		this.SetNewState(LiveResultGetUserResouceView.STATE.EXP_GAUGE);
		// Pre-fills the wait so Update acts on EXP_GAUGE after one more frame instead of a full
		// interval.
		this.nowTime = this.animIntervalTime;
	}

	private void UserRankUpped()
	{
		AppAudioManager.PlaySE(DEFINE_SE.RANK_UP, Cache.CACHE_TYPE.PANEL);
	}

	private void UserExpGaugeEnd()
	{
		AppAudioManager.StopLoopSE(true);
		this.SetNewState(LiveResultGetUserResouceView.STATE.RANK_UP_BONUS);
	}

	/// <summary>
	/// Shows userRankUpRewards one modal at a time, each modal's close callback calling this method
	/// again; when nowRankUpIdx reaches the count it moves to ITEM_TRANSITION.
	/// </summary>
	private void DisplayRankUpModal()
	{
		int num = (this.liveApiResult.userRankUpRewards != null) ? this.liveApiResult.userRankUpRewards.Count : 0;
		if (num > this.nowRankUpIdx)
		{
			AppAudioManager.PlayRandomVoiceByType(Cache.user.param.welcomeChara, AppDefine.VOICE_TYPE.USER_RANK_UP, null, 0, 0);
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/GetItemListModal"), true, delegate(ModalController modal2)
			{
				GetItemListModalController getItemListModalController = modal2 as GetItemListModalController;
				if (null != getItemListModalController)
				{
					getItemListModalController.title = AppTextData.GetText("Common", 9101, new object[0]);
					getItemListModalController.SetData(this.liveApiResult.userRankUpRewards[this.nowRankUpIdx].items, delegate
					{
						this.DisplayRankUpModal();
					}, false);
				}
			});
			this.nowRankUpIdx++;
		}
		else
		{
			// Clears the skip so item reveals start at normal pace unless skipped again.
			this.isSkiped = false;
			this.SetNewState(LiveResultGetUserResouceView.STATE.ITEM_TRANSITION);
		}
	}

	private IEnumerator IEPlayItemGetEffect()
	{
		// Each obtained card at or above the display rarity gets an effect modal, waited on one by
		// one before the grid reveal.
		foreach (GetItemData item in this.liveApiResult.getItemData.items)
		{
			if (item.itemType == AppDefine.ITEM_TYPE.CARD)
			{
				MstCardData mCard = Cache.mst.GetCardData(item.itemId);
				if (mCard != null && mCard.rarityId >= AppDefine.DISP_EFFECT_RARITY)
				{
					bool endModal = false;
					ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/GetCardEffectModal"), true, delegate(ModalController modal)
					{
						GetCardEffectModal getCardEffectModal = modal as GetCardEffectModal;
						if (null != getCardEffectModal)
						{
							getCardEffectModal.SetData(mCard, delegate
							{
								endModal = true;
							});
						}
					});
					while (!endModal)
					{
						yield return null;
					}
				}
			}
		}
		int i = 0;
		while (i < this.liveDropTsukiusaItemList.Count)
		{
			Sprite reason = null;
			// Reasons go by slot position in bands: first gradeDropCnt slots show the score rank,
			// then fullComboDropCnt, perfectComboDropCnt and luckDropCnt slots, then clear; counts
			// 2, 1, 0, 1 give rank, rank, combo, luck, then clear from slot 4.
			if (i < this.liveApiResult.gradeDropCnt)
			{
				switch (this.liveApiResult.scoreRank)
				{
				case AppDefine.LIVE_RANK.C:
					reason = this.reasonRankC;
					break;
				case AppDefine.LIVE_RANK.B:
					reason = this.reasonRankB;
					break;
				case AppDefine.LIVE_RANK.A:
					reason = this.reasonRankA;
					break;
				case AppDefine.LIVE_RANK.S:
				case AppDefine.LIVE_RANK.SS:
				case AppDefine.LIVE_RANK.SSS:
					reason = this.reasonRankS;
					break;
				}
			}
			else if (i < this.liveApiResult.gradeDropCnt + this.liveApiResult.fullComboDropCnt)
			{
				// A full combo slot shows the perfect combo sprite when the stage was a perfect
				// combo.
				reason = ((!this.liveStageResult.IsPerfectCombo) ? this.reasonFullCombo : this.reasonPerfectCombo);
			}
			else if (i < this.liveApiResult.gradeDropCnt + this.liveApiResult.fullComboDropCnt + this.liveApiResult.perfectComboDropCnt)
			{
				reason = this.reasonPerfectCombo;
			}
			else if (i < this.liveApiResult.gradeDropCnt + this.liveApiResult.fullComboDropCnt + this.liveApiResult.perfectComboDropCnt + this.liveApiResult.luckDropCnt)
			{
				reason = this.reasonOsyare;
			}
			else
			{
				reason = this.reasonClear;
			}
			this.liveDropTsukiusaItemList[i].OpenItem(reason);
			// When skipped, remaining slots open one per frame at 1.5x speed; speeds go back to 1
			// after the end wait.
			if (!this.isSkiped)
			{
				yield return new WaitForSeconds(this.itemOpenIntervalTime);
			}
			else
			{
				this.liveDropTsukiusaItemList[i].SetSpeed(1.5f);
				yield return null;
			}
			i++;
		}
		if (this.liveDropTsukiusaItemList.Count > 0)
		{
			yield return new WaitForSeconds(this.itemOpenEndTime);
		}
		foreach (LiveResultGetItemDataView liveResultGetItemDataView in this.liveDropTsukiusaItemList)
		{
			liveResultGetItemDataView.SetSpeed(1f);
		}
		// Starts the modal chain: score bonus, sub-costume, then item rewards, each opening a
		// modal whose close calls the next step, or calling it directly when its list is empty;
		// the last step sets END.
		this.DispScoreSSItemList();
		yield break;
	}

	private void DispScoreSSItemList()
	{
		if (this.getScoreSSItemList.Count > 0)
		{
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/GetItemListModal"), true, delegate(ModalController modal2)
			{
				GetItemListModalController getItemListModalController = modal2 as GetItemListModalController;
				if (null != getItemListModalController)
				{
					getItemListModalController.title = string.Format("{0}ランク獲得によるボーナスです", this.liveApiResult.scoreRank);
					getItemListModalController.SetData(this.getScoreSSItemList, new Action(this.DispSubCostumeItemList), false);
				}
			});
		}
		else
		{
			this.DispSubCostumeItemList();
		}
	}

	private void DispSubCostumeItemList()
	{
		if (this.getSubCostumeList.Count > 0)
		{
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/GetItemListModal"), true, delegate(ModalController modal2)
			{
				GetItemListModalController getItemListModalController = modal2 as GetItemListModalController;
				if (null != getItemListModalController)
				{
					getItemListModalController.title = AppTextData.GetText("Live", 1300, new object[0]);
					getItemListModalController.SetData(this.getSubCostumeList, new Action(this.DispItemRewardList), false);
				}
			});
		}
		else
		{
			this.DispItemRewardList();
		}
	}

	private void DispItemRewardList()
	{
		if (this.itemRewardList.Count > 0)
		{
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/GetItemListModal"), true, delegate(ModalController modal2)
			{
				GetItemListModalController getItemListModalController = modal2 as GetItemListModalController;
				if (null != getItemListModalController)
				{
					getItemListModalController.title = "オシャレ到達によるアイテム報酬です";
					getItemListModalController.SetData(this.itemRewardList, new Action(this.EndDisplay), false);
				}
			});
		}
		else
		{
			this.EndDisplay();
		}
	}

	private void EndDisplay()
	{
		this.SetNewState(LiveResultGetUserResouceView.STATE.END);
	}

	private void SetNewState(LiveResultGetUserResouceView.STATE newState)
	{
		// States only move forward by enum order, so a late callback cannot send the view back; an
		// equal state is accepted and resets isFirstLoaded.
		if (this.state <= newState)
		{
			this.state = newState;
			this.isFirstLoaded = false;
		}
	}

	public void SkipView()
	{
		this.isSkiped = true;
	}

	private void OnPushedItemSelect(GetItemData rewardData)
	{
		// Before the end any tap only skips; afterwards an empty slot calls the get-all callback
		// and a filled slot opens item info.
		if (this.state != LiveResultGetUserResouceView.STATE.END && this.state != LiveResultGetUserResouceView.STATE.BONUS_END)
		{
			this.SkipView();
		}
		else if (rewardData == null)
		{
			if (this.pushedGetAllReward != null)
			{
				this.pushedGetAllReward();
			}
		}
		else
		{
			ModalMonoManager.OpenItemInfoModal(rewardData, null);
		}
	}

	/// <summary>
	/// Sets BONUS directly, then fills empty slots in order from getItemData, revealing each with
	/// the clear sprite after an interval, then sets BONUS_END and calls endAction; items beyond
	/// the empty slot count are not shown.
	/// </summary>
	public IEnumerator IEPlayGetAddedItem(GetItemListApiData getItemData, List<GetItemData> bonusList, Action endAction)
	{
		this.state = LiveResultGetUserResouceView.STATE.BONUS;
		Sprite reason = this.clearSprite;
		Dictionary<int, GetItemData> bonusDataDict = this.GetBonusItemDict(getItemData, bonusList);
		for (int i = 0; i < this.liveNotGetItemList.Count; i++)
		{
			if (getItemData.items.Count > i)
			{
				LiveResultGetItemDataView getItemView = this.liveNotGetItemList[i];
				getItemView.InitRewardData(getItemData.items[i], false, bonusDataDict.ContainsKey(i), new Action<GetItemData>(this.OnPushedItemSelect));
				getItemView.OpenItem(reason);
				yield return new WaitForSeconds(this.itemOpenIntervalTime);
			}
		}
		yield return new WaitForSeconds(this.itemOpenIntervalTime);
		this.state = LiveResultGetUserResouceView.STATE.BONUS_END;
		if (endAction != null)
		{
			endAction();
		}
		yield break;
	}

	/// <summary>
	/// Maps each bonus to the first entry with the same itemId and getCount not yet claimed, so two
	/// identical bonuses mark two different entries; a bonus without a match is left out.
	/// </summary>
	private Dictionary<int, GetItemData> GetBonusItemDict(GetItemListApiData getItemData, List<GetItemData> bonusList)
	{
		Dictionary<int, GetItemData> dictionary = new Dictionary<int, GetItemData>();
		foreach (GetItemData x in bonusList)
		{
			for (int j = 0; j < getItemData.items.Count; j++)
			{
				GetItemData y = getItemData.items[j];
				if (x.itemId == y.itemId && x.getCount == y.getCount && !dictionary.ContainsKey(j))
				{
					dictionary.Add(j, x);
					break;
				}
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Order matters: SetNewState compares values, so states only advance toward BONUS_END.
	/// </summary>
	public enum STATE
	{
		NONE,
		TRANSITION,
		EXP_GAUGE,
		RANK_UP_BONUS,
		ITEM_TRANSITION,
		END,
		BONUS,
		BONUS_END
	}
}
