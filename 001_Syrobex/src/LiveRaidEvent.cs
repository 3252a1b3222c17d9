/*
 * Drives a raid-event top panel. It requests the event top, records newly released total-point
 * rewards and story releases, and then builds the view: the next total-point reward, a bottle
 * gauge sized from total points against that reward's threshold, drama progress and up to two
 * welcome SD characters. A non-null newRecievedTotalPtReward marks a pending reward-get sequence.
 * It changes the start trigger and how the bottles are generated, and it opens a reward modal
 * whose close clears it. createObjectNum and percentStage are computed before the gimmick handlers
 * reuse them. Update polls SD animations and runs a one-shot end callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

/// <summary>
/// Class raid event.
/// </summary>
public class LiveRaidEvent : LiveItemEventBase
{
	/// <summary>
	/// Upper bound for Time.fixedDeltaTime in ViewActionWillApper; a smaller current value is left
	/// as it is.
	/// </summary>
	private const float DEFAULT_FIXED_TIMESTEP = 0.03333334f;

	/// <summary>
	/// Number of bottle stages; CalcGimmickObjectNum starts at this minus one and yields stages 0
	/// to 4, which also index the mini bottle sprites.
	/// </summary>
	private const int BOTTOLE_PERCENT_STAGE = 5;

	/// <summary>
	/// Object count at a full rate; CalcGimmickObjectNum scales it in quarters, and it is the
	/// capacity given to the gimmick controller.
	/// </summary>
	private const int GIMMICK_OBJECT_MAX = 20;

	/// <summary>
	/// Both placeholders receive the event id.
	/// </summary>
	private const string ASSETBUNDLE_FILE_NAME = "event/{0}/raidevent{1}_gimmickobject";

	/// <summary>
	/// Main group id, then the chara id padded to four digits; for example, group 3 and chara 12
	/// give "3_0012".
	/// </summary>
	private const string AB_OBJECT_CONTENT_NAME = "{0}_{1:D4}";

	/// <summary>
	/// Slot 0 holds the left welcome card and slot 1 the right one.
	/// </summary>
	private const int WELCOME_CHARACTER_MAX = 2;

	/// <summary>
	/// Shown when the next reward's personal point requirement exceeds the user's event points; the
	/// number gets thousands separators.
	/// </summary>
	private const string UNLOCK_CONDITION_FORMAT = "個人pt{0:#,0}以上で獲得出来ます";

	/// <summary>
	/// Filled with the points still needed for the next story; 12345 shows as 12,345.
	/// </summary>
	private const string NEXT_DRAMA_FORMAT = "あと{0:#,0}pt";

	[Header("===== 以下、レイドイベント追加情報 =====")]
	[Space]
	[SerializeField]
	private ButtonComponent changeButton;

	[SerializeField]
	private LivelyGimmickController livelyGimmickController;

	[SerializeField]
	private RewardListBaseDataView totalRewardNextItemDataView;

	[SerializeField]
	private Text totalRewardNextPtText;

	[SerializeField]
	private ButtonComponent dramaButton;

	[SerializeField]
	private Text nextDramaRemnantPtText;

	[SerializeField]
	private Text nextStoryRelease;

	[SerializeField]
	private RectTransform[] welcomeCharacterParents;

	[SerializeField]
	private GameObject unlockCondtionObject;

	[SerializeField]
	private Text unlockConditionText;

	[SerializeField]
	private Text nowTotalEventPt;

	[SerializeField]
	private Animator scoreSwitchAnimator;

	[SerializeField]
	[DisplayName("イベント用SDアニメーター")]
	private RuntimeAnimatorController animCtrl;

	/// <summary>
	/// The イベントトップ画像のです.
	/// </summary>
	[SerializeField]
	private int eventTopImageNum = 0;

	/// <summary>
	/// The top image.
	/// </summary>
	[SerializeField]
	private Image topImage;

	/// <summary>
	/// The top image back.
	/// </summary>
	[SerializeField]
	private Image topImageBack;

	/// <summary>
	/// The mini bottle.
	/// </summary>
	[SerializeField]
	private LiveRaidEventMiniBottleController miniBottle;

	/// <summary>
	/// Allocated once by CreateWelcomSDCharacter; slots fill asynchronously and stay null when no
	/// card or view exists, so every loop skips nulls.
	/// </summary>
	private SDCharaView[] welcomeCharacters = null;

	/// <summary>
	/// True while the gimmick view is shown in place of the top images; OnClickChange toggles it.
	/// </summary>
	private bool showGimmick = false;

	/// <summary>
	/// Bottle count from CalcGimmickObjectNum, reused by OnShowLivelyGimmickObject and
	/// OnDeleteGimmickObject.
	/// </summary>
	private int createObjectNum = 0;

	private int percentStage = 0;

	/// <summary>
	/// Update polls for the animation end only while this is true.
	/// </summary>
	private bool isCharacterAnimation = false;

	/// <summary>
	/// Index of the top image currently shown; OnClickChange advances it up to eventTopImageNum -
	/// 1.
	/// </summary>
	private int topImageListIndex = 0;

	private GameImageView topImageBackGameImageView;

	/// <summary>
	/// OnEventStartSwitchImageAnimation reads entry level - 1, and OnSdCharacterMoveEnd uses the
	/// last two entries.
	/// </summary>
	private readonly string[] SD_ANIMATION_STATE_NAME =
	{
		"chara@newEvent_25",
		"chara@newEvent_50",
		"chara@newEvent_75",
		"chara@newEvent_100",
		"chara@newEvent_100_jump"
	};

	/// <summary>
	/// Null means no reward-get sequence is pending. A response carrying the reward ids key makes
	/// it non-null even when the array is empty.
	/// </summary>
	private List<MstEventTotalPtReward> newRecievedTotalPtReward = null;

	/// <summary>
	/// One-shot callback; Update runs it once and then clears it.
	/// </summary>
	private Action sdCharacterAnimationEndEvent;

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		// Once any loaded character's clip reaches its end, the characters return to idle with
		// polling switched off, so this block runs once per animation.
		if (isCharacterAnimation && IsSdCharacterAnimatiorEnd())
		{
			isCharacterAnimation = false;
			SdCharacterAnimatiorPlay("chara@Idle", false);
			if (sdCharacterAnimationEndEvent != null)
			{
				sdCharacterAnimationEndEvent();
				sdCharacterAnimationEndEvent = null;
			}
		}
	}

	/// <summary>
	/// Adds the preload resource.
	/// </summary>
	public override void AddPreloadResource(ref ResourceDownLoad preDownloader)
	{
		base.AddPreloadResource(ref preDownloader);
		// RegisterLivelyGimmickObjectAssetBundle also initialises the gimmick controller. It
		// returns an empty name when no asset bundle manager instance exists.
		preDownloader.AddAssetBundle(RegisterLivelyGimmickObjectAssetBundle(), Cache.ASSETBUNDLE_CACHE_TYPE.EVENT, true, Cache.CACHE_TYPE.PANEL);
	}

	/// <summary>
	/// Apis the access.
	/// </summary>
	/// <param name="mstEvent">Call master event list.</param>
	/// <param name="endAction">End event.</param>
	/// <param name="_errorAction">Error event.</param>
	public override void ApiAccess(MstEventData mstEvent, Action endAction, Action _errorAction)
	{
		// The endpoint is assigned before the base access is started.
		requestAPI = "event/005/top";
		base.ApiAccess(mstEvent, endAction, _errorAction);
	}

	/// <summary>
	/// Responses the event top successfully.
	/// </summary>
	/// <param name="access">Access.</param>
	/// <param name="data">Data.</param>
	protected override void ResponseSuccessEventTop(ServerAccess access, AppData data)
	{
		// The action block is read before base.ResponseSuccessEventTop runs.
		AppData actionData = data["action"];

		if (actionData.ContainsKey("released_story"))
		{
			dramaApiData.UpdateReleasedDramaData(actionData["released_story"]);
		}

		if (actionData.ContainsKey("released_total_point_reward_ids"))
		{
			// The list is reused and cleared, so it holds only this response's ids, each resolved
			// to its master reward row for this event.
			if (newRecievedTotalPtReward == null)
			{
				newRecievedTotalPtReward = new List<MstEventTotalPtReward>();
			}
			newRecievedTotalPtReward.Clear();
			foreach (AppData data2 in actionData["released_total_point_reward_ids"].getArray)
			{
				int releaseRewardId = (Int32)data2;
				newRecievedTotalPtReward.Add(Cache.mst.GetTotalPtRewardDataFromRewardId(mstEventData.eventId, releaseRewardId));
			}
		}

		base.ResponseSuccessEventTop(access, data);
	}

	/// <summary>
	/// Raids the view applied.
	/// </summary>
	protected override void ViewActionInstantiate()
	{
		if (topImageBackGameImageView == null)
		{
			topImageBackGameImageView = topImageBack.GetComponent<GameImageView>();
		}

		int nextTopImageIndex = 0;
		// The out index is the position of the next reward in the event's list; it also serves as
		// the count of rewards reached before it.
		MstEventTotalPtReward mNextTotalReward = Cache.mst.GetNextTotalPtRewardData(mstEventData.eventId, userEventData.totalEventPt, userEventData.eventPt, out nextTopImageIndex);

		// With no next reward, the bottle and reward view are skipped.
		if (mNextTotalReward == null)
		{
			UpdateDramaButton();
			base.ViewActionInstantiate();
			// Every reward is reached here, so the unreceived ones are all listed minus those received.
			List<MstEventTotalPtReward> allTotalRewards = Cache.mst.GetTotalPtRewardList(mstEventData.eventId);
			// With every reward reached, the badge gains the total count minus the received ones;
			// for example, 10 rewards with 7 received add 3.
			rewardBadge.Num += (allTotalRewards != null ? allTotalRewards.Count : 0) - userEventData.recievedTotalPointRewradIds.Count;
			scoreSwitchAnimator.Play(eAnimationState.Idle.ToString());
			return;
		}

		long prevTotalPt = 0;

		if (nextTopImageIndex > 0)
		{
			MstEventTotalPtReward mPrevTotalReward = Cache.mst.GetTotalPtRewardDataFromIndex(mstEventData.eventId, nextTopImageIndex - 1);

			if (mPrevTotalReward != null)
			{
				prevTotalPt = mPrevTotalReward.totalPoint;
			}
		}

		percentStage = 0;

		// For example, 600 total points against a 1000 threshold gives 10 objects at stage 2.
		createObjectNum = CalcGimmickObjectNum(mNextTotalReward.totalPoint, out percentStage);

		miniBottle.SetPercentImage(percentStage);

		if (newRecievedTotalPtReward != null)
		{
			// Storing the count here means a later visit without new rewards animates the bottles
			// only if the count has changed.
			AppKvsManager.local.EventRaitLastBottleAnim = createObjectNum;

			livelyGimmickController.SetItemGetAction();
		}

		DisplayTotalRewardView(mNextTotalReward);

		UpdateDramaButton();

		base.ViewActionInstantiate();

		// For example, a next index of 4 with 3 rewards received adds 1 to the badge.
		int unreceivedRewardNum = nextTopImageIndex - userEventData.recievedTotalPointRewradIds.Count;
		rewardBadge.Num += unreceivedRewardNum;

		scoreSwitchAnimator.Play(eAnimationState.Idle.ToString());
	}

	/// <summary>
	/// Views the action will apper.
	/// </summary>
	protected override void ViewActionWillApper()
	{
		// Only lowers the step; it is never raised.
		if (Time.fixedDeltaTime > DEFAULT_FIXED_TIMESTEP)
		{
			Time.fixedDeltaTime = DEFAULT_FIXED_TIMESTEP;
		}

		if (newRecievedTotalPtReward != null)
		{
			// A pending reward starts the panel on the gimmick view with the image index at its
			// last position.
			topImageListIndex = eventTopImageNum - 1;
			showGimmick = true;
			eventStartAnimationTrigger = "showTopItemGet";
		}
		else
		{
			eventStartAnimationTrigger = "showTopTrigger";
		}

		base.ViewActionWillApper();
	}

	/// <summary>
	/// Inits the data.
	/// </summary>
	protected override void InitData()
	{
		int eventId = mstEventData.eventId;

		showGimmick = false;
		topImageListIndex = 0;
		// Index 0 loads image number 1 of the event.
		topImageChara = string.Format(DEFINE_FILE.EVENT.EVENT_RAID_CHARA_FORMAT, eventId, topImageListIndex + 1);
		topImageCharaWhite = string.Format(DEFINE_FILE.EVENT.EVENT_RAID_CHARA_WHITE_FORMAT, eventId, topImageListIndex + 1);

		base.InitData();

		changeButton.SetBtnInit(OnClickChange, true);

		CreateWelcomSDCharacter();
	}

	/// <summary>
	/// Views the action did apper.
	/// </summary>
	protected override void ViewActionDidApper()
	{
		base.ViewActionDidApper();
	}

	/// <summary>
	/// Raises the click CMS event.
	/// </summary>
	private void OnClickChange()
	{
		// Cycles the top images and then the gimmick view. With eventTopImageNum 3: index 0 to 1
		// (FtB), 1 to 2 (BtF), then at 2 the gimmick is shown. The next click returns to index 0.
		// While the gimmick objects are still being created, clicks are ignored.
		if (showGimmick)
		{
			if (!livelyGimmickController.IsObjectCreateComplete())
			{
				return;
			}

			showGimmick = false;
			animator.SetTrigger("swapCharaImage");
			topImageListIndex = 0;
		}
		else
		{
			int limitIndex = eventTopImageNum - 1;

			if (topImageListIndex >= limitIndex)
			{
				showGimmick = true;
				animator.SetTrigger("swapLivelyGimmick");
				return;
			}

			// Even indices swap front to back and odd ones back to front, so the two image objects
			// alternate.
			string paramName = (topImageListIndex % 2 == 0 ? "swapTopImageFtB" : "swapTopImageBtF");
			animator.SetTrigger(paramName);

			++topImageListIndex;
		}
	}

	/// <summary>
	/// Raises the button drama event.
	/// </summary>
	private void OnButtonDrama()
	{
		LiveEventPanelController pCtrl = Syrobex.PageManager.GetCurrentPanel<LiveEventPanelController>();
		EventPageController pageCtrl = Syrobex.PageManager.GetCurrentPage<EventPageController>();

		// A missing or ended event shows a message whose close button navigates back, and the
		// drama page is not opened.
		if (mstEventData == null || !mstEventData.inSession)
		{
			ModalMonoManager.OpenMessageModal(string.Empty,
				AppTextData.GetText("Event", 1006),
				BTN_TYPE.CLOSE,
				null,
				new BtnOption("閉じる", BtnOption.STYLE.WHITE, pCtrl.OnBack),
				TextAnchor.MiddleCenter);
			return;
		}

		// The page drops to its background-only state before the drama page opens with the event
		// id and the released-story data.
		pageCtrl.SetAnimState(LivePageController.ANIM_PARAM.ONLY_BACKGROUND);
		PageManager.AddOpen("EVENT_RAID_DRAMA", false,
			mstEventData.eventId,
			dramaApiData
		);
	}

	/// <summary>
	/// Updates the drama button.
	/// </summary>
	private void UpdateDramaButton()
	{
		// Finds the latest released main story among this event's stories. If none is released, it
		// returns before the button is wired. If that story is the event's last, all stories are
		// shown as released. Otherwise the first story with a higher id gives the points still
		// needed.
		List<MstEventStory> storyList = Cache.mst.GetEventStoryList(mstEventData.eventId);

		if (storyList != null)
		{
			MstEventStory lastStoryData = storyList.Last();
			ReleasedMainStoryData currentMainStoryData = dramaApiData.releasedDramaDic.Values.Where(_ =>
				storyList.Any(story => story.mainStoryId == _.mainStoryId)).Where(_ => _.released).LastOrDefault();

			if (currentMainStoryData == null)
			{
				return;
			}

			bool isLastRelease = lastStoryData.mainStoryId == currentMainStoryData.mainStoryId;

			if (isLastRelease)
			{
				nextDramaRemnantPtText.rectTransform.parent.gameObject.SetActive(false);
				nextStoryRelease.SetLabel("全話解放済");
			}
			else
			{
				MstEventStory mNextStory = storyList.FirstOrDefault(story => story.mainStoryId > currentMainStoryData.mainStoryId);

				nextDramaRemnantPtText.SetLabel(string.Format(NEXT_DRAMA_FORMAT,
					mNextStory.eventPt - userEventData.eventPt));

				nextStoryRelease.SetLabel(mNextStory.mainStoryData.orderNo + "話解放まで");

				nextDramaRemnantPtText.rectTransform.parent.gameObject.SetActive(true);
			}

			dramaButton.BtnInit(OnButtonDrama);
		}
	}

	/// <summary>
	/// Calcs the rate object.
	/// </summary>
	/// <returns>The rate object.</returns>
	/// <param name="nextPoint">Next point.</param>
	/// <param name="stage">Stage.</param>
	private int CalcGimmickObjectNum(long nextPoint, out int stage)
	{
		// Steps down in quarters until the ratio is reached. For example, ratio 0.6: 1.0 to 0.75
		// (stage 3), then to 0.5 (stage 2), and it stops there and returns 10. A ratio of 1 or
		// more gives 20 at stage 4; one below 0.25 gives 0 at stage 0.
		double curPoint = (double)userEventData.totalEventPt / (double)nextPoint;
		float rate = 1.0f;
		stage = (BOTTOLE_PERCENT_STAGE - 1);

		while (curPoint < rate && rate > 0)
		{
			rate -= 0.25f;
			--stage;
		}

		return (int)(GIMMICK_OBJECT_MAX * rate);
	}

	/// <summary>
	/// Creates the welcom S.
	/// </summary>
	private void CreateWelcomSDCharacter()
	{
		// Characters are created only once per instance, even if InitData runs again.
		if (welcomeCharacters != null)
		{
			return;
		}

		welcomeCharacters = new SDCharaView[WELCOME_CHARACTER_MAX];

		for (int index = 0; index < WELCOME_CHARACTER_MAX; ++index)
		{
			// A missing card leaves its slot null.
			UserCardData data = (index == 0 ? Cache.user.param.welcomeLeftCard : Cache.user.param.welcomeRightCard);

			if (data == null)
			{
				continue;
			}

			CreateCharacter(index, data.sdCostumeResource, index == 0);
		}
	}

	/// <summary>
	/// Creates the character.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="sdPrefabPath">Sd prefab path.</param>
	/// <param name="isWelcomeLeft">If set to <c>true</c> is welcome left.</param>
	private void CreateCharacter(int index, string sdPrefabPath, bool isWelcomeLeft)
	{
		// Loads asynchronously; the slot is filled only when the callback receives a view, and the
		// left character is turned to face right.
		PrefabBehaviour.Load<SDCharaView>(sdPrefabPath, welcomeCharacterParents[index], (_view) =>
			{
				if (null != _view)
				{
					_view.InitSDChara(10, string.Empty, gameObject.layer, true);
					_view.ChangeAnimator(animCtrl);
					_view.ViewWillApper();

					if (isWelcomeLeft)
					{
						_view.TurnRight();
					}

					welcomeCharacters[index] = _view;
				}
			}, Cache.CACHE_TYPE.PANEL);
	}

	/// <summary>
	/// Gets the resource paths.
	/// </summary>
	/// <returns>The resource paths.</returns>
	/// <param name="charaIds">Chara identifiers.</param>
	private IEnumerable<string> GetResourcePaths(IEnumerable<int> charaIds)
	{
		// Deferred query: each enumeration repeats the master lookups. An unknown chara id yields
		// an empty path.
		IEnumerable<string> paths = charaIds.Select(_ =>
			{
				MstCharaData cData = Cache.mst.GetCharaData(_);

				if (cData == null)
				{
					return string.Empty;
				}

				return string.Format(AB_OBJECT_CONTENT_NAME, cData.mainGroupId, cData.charaId);

			});

		return paths;
	}

	/// <summary>
	/// Raids the total reward.
	/// </summary>
	/// <param name="mTotalReward">M total reward.</param>
	private void DisplayTotalRewardView(MstEventTotalPtReward mTotalReward)
	{
		// Remaining points are clamped at zero once the threshold has been passed.
		nowTotalEventPt.SetLabel(string.Format("{0:#,0}", userEventData.totalEventPt));

		long diff = mTotalReward.totalPoint - userEventData.totalEventPt;
		totalRewardNextPtText.SetLabel(string.Format("{0:#,0}", (diff < 0 ? 0 : diff)));

		// The notice is shown only while the personal point requirement is unmet.
		if (mTotalReward.personalPoint > userEventData.eventPt)
		{
			unlockCondtionObject.SafeActive(true);
			unlockConditionText.SetLabel(string.Format(UNLOCK_CONDITION_FORMAT, mTotalReward.personalPoint));
		}
		else
		{
			unlockCondtionObject.SafeActive(false);
		}

		MstEventRewardDetail rewardDetail = mTotalReward.GetRewardDetailData();

		// Only item rewards are displayed; any other type is logged, and the item view is left as
		// it was.
		switch (rewardDetail.rewardType)
		{
			// アイテム
			case AppDefine.REWARD_TYPE.GET_ITEM:
				MstItemData itemData = Cache.mst.item[rewardDetail.targetId];
				totalRewardNextItemDataView.SafeActive(true);
				totalRewardNextItemDataView.InitDataView(itemData, rewardDetail.num, true);
				break;
			default:
				AppDebug.Log("想定範囲外の報酬タイプが指定されました。", "Develop");
				break;
		}
	}

	/// <summary>
	/// SDCs the animatior play.
	/// </summary>
	/// <param name="stateName">State name.</param>
	private void SdCharacterAnimatiorPlay(string stateName, bool animCheck = true)
	{
		for (int index = 0, max = welcomeCharacters.Length; index < max; ++index)
		{
			if (welcomeCharacters[index] == null)
			{
				continue;
			}

			// Updating by zero applies the new state at once, so the next end check reads the new
			// clip rather than the old one.
			welcomeCharacters[index].animator.Play(stateName);
			welcomeCharacters[index].animator.Update(0.0f);
		}

		// A true value starts Update's polling; playing idle passes false to stop it.
		isCharacterAnimation = animCheck;
	}

	/// <summary>
	/// S the DCS animation end.
	/// </summary>
	/// <returns>The animation end.</returns>
	private bool IsSdCharacterAnimatiorEnd()
	{
		bool isEnd = false;

		for (int index = 0, max = welcomeCharacters.Length; index < max; ++index)
		{
			if (welcomeCharacters[index] == null)
			{
				continue;
			}

			// One finished character is enough for the whole group to count as ended.
			if (welcomeCharacters[index].animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
			{
				isEnd = true;
			}
		}

		return isEnd;
	}

	/// <summary>
	/// Show Total PT RewardList Modal
	/// </summary>
	private void ShowTotalPtRewardListModal(Action closeAction = null)
	{
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/GetItemListModal"), true, (ModalController modal) =>
			{
				GetItemListModalController ctrl = modal as GetItemListModalController;

				if (null != ctrl)
				{
					ctrl.title = "獲得報酬一覧";
					ctrl.SetData(newRecievedTotalPtReward, null);
					ctrl.SetCancelButton(new BtnOption("閉じる", BtnOption.STYLE.WHITE, delegate
					{
						// The caller's close action runs before the modal hides.
						if (closeAction != null)
						{
							closeAction();
						}

						ctrl.HideModal(null);
					}));
				}
			});
	}

	#region ライブリーギミック関連

	/// <summary>
	/// ライブリーギミックのアセットバンドルを登録
	/// </summary>
	private string RegisterLivelyGimmickObjectAssetBundle()
	{
		string abFileName = "";

		// Collects the character ids of the event cards that exist in the master card table and
		// removes duplicates. It then builds one content path per character and registers the
		// bundle only if its name is not yet known. The controller is initialised whenever a
		// manager exists, opening in a separate pattern when the event is in the START state.
		if (Syrobex.AssetBundleManager.instance != null)
		{
			//アセットバンドルに登録する予定のカードリストを保存
			List<int> ids = new List<int>();

			//イベントカードリストを取得
			List<MstEventSpecificCardGroup> mEventCardGroups = Cache.mst.GetEventSpecificCardGroupList(mstEventData.eventId);

			for (int index = 0, max = mEventCardGroups.Count; index < max; ++index)
			{
				List<MstEventSpecificCard> mEventCards = Cache.mst.GetEventSpecificCardList(mEventCardGroups[index]);

				for (int nCard = 0, mCountMax = mEventCards.Count; nCard < mCountMax; ++nCard)
				{
					if (!Cache.mst.card.ContainsKey(mEventCards[nCard].cardId))
					{
						continue;
					}

					MstCardData mCard = Cache.mst.card[mEventCards[nCard].cardId];
					ids.Add(mCard.charactorId);
				}
			}

			//絞る
			IEnumerable<int> distinct = ids.Distinct();
			IEnumerable<string> contentsPath = GetResourcePaths(distinct);
			abFileName = string.Format(ASSETBUNDLE_FILE_NAME, mstEventData.eventId, mstEventData.eventId);

			if (!Syrobex.AssetBundleManager.instance.IsRegistAssetData(abFileName))
			{
				//アセットバンドルデータ生成
				AssetData abData = new AssetData(Cache.ASSETBUNDLE_CACHE_TYPE.EVENT, false);

				abData.fileName = abFileName;
				abData.bundleName = abFileName;

				foreach (string path in contentsPath)
				{
					abData.AddContents(path);
				}

				Syrobex.AssetBundleManager.instance.RegistAssetData(abData);
			}

			bool isOpenPatern = (mstEventData.state == AppDefine.EVENT_STATUS.START);
			livelyGimmickController.InitializeGimmickController(contentsPath, GIMMICK_OBJECT_MAX, isOpenPatern);
		}

		return abFileName;
	}

	/// <summary>
	/// Raises the input lock event.
	/// </summary>
	private void OnInputLock()
	{
		AppManager.LockInput(false);
	}

	/// <summary>
	/// Raises the input unlock event.
	/// </summary>
	private void OnInputUnlock()
	{
		AppManager.LockInput(true);
	}

	/// <summary>
	/// Raises the lively gimmick initialize event.
	/// </summary>
	private void OnLivelyGimmickInitialize()
	{
		// Recomputes the same next reward, count and stage as ViewActionInstantiate; it does
		// nothing once objects exist or no next reward remains.
		if (livelyGimmickController.IsAlreadyCreateObject)
		{
			return;
		}

		int nextTopImageIndex = 0;
		MstEventTotalPtReward mNextTotalReward = Cache.mst.GetNextTotalPtRewardData(mstEventData.eventId, userEventData.totalEventPt, userEventData.eventPt, out nextTopImageIndex);

		if (mNextTotalReward == null)
		{
			return;
		}

		long prevTotalPt = 0;

		if (nextTopImageIndex > 0)
		{
			MstEventTotalPtReward mPrevTotalReward = Cache.mst.GetTotalPtRewardDataFromIndex(mstEventData.eventId, nextTopImageIndex - 1);

			if (mPrevTotalReward != null)
			{
				prevTotalPt = mPrevTotalReward.totalPoint;
			}
		}

		percentStage = 0;

		createObjectNum = CalcGimmickObjectNum(mNextTotalReward.totalPoint, out percentStage);

		//獲得報酬アナウンスが存在する場合は、ビン生成リクエストを行ってから無条件で報酬受け取り演出を表示（style書かれてなくても連続出るため）
		if (newRecievedTotalPtReward != null)
		{
			//ビンを生成（指定したビンの数だけランダムで生成、即表示）
			livelyGimmickController.RequestGenerateObject(GIMMICK_OBJECT_MAX, false);
		}
		else
		{
			//ビンを生成（指定したビンの数だけランダムで生成、演出あり）
			if (mstEventData.state == AppDefine.EVENT_STATUS.START)
			{
				// The bottle animation plays only when the count differs from the last one stored;
				// for example, stored 10 and now 15 switches from stage percentStage - 1 to
				// percentStage. The handler is subscribed each time this branch runs.
				if (createObjectNum > 0 && AppKvsManager.local.EventRaitLastBottleAnim != createObjectNum)
				{
					AppKvsManager.local.EventRaitLastBottleAnim = createObjectNum;
					livelyGimmickController.RequestSwitchPercentImageAnimation((percentStage - 1), percentStage);

					//SDアニメーターキャラ変更
					livelyGimmickController.EventStartSwitchImageAnimation += OnEventStartSwitchImageAnimation;
				}
				else
				{
					livelyGimmickController.SetPercentImageIndex(percentStage);
				}
			}
			else
			{
				//ビンを生成（指定したビンの数だけランダムで生成、即表示）
				if (createObjectNum > 0)
				{
					// Outside the START state, bottles are generated directly, and none are
					// generated for a zero count.
					livelyGimmickController.RequestGenerateObject(createObjectNum, false);
				}

				livelyGimmickController.SetPercentImageIndex(percentStage);
			}
		}
	}

	/// <summary>
	/// Raises the show lively gimmick object event.
	/// </summary>
	private void OnShowLivelyGimmickObject()
	{
		if (livelyGimmickController.IsAlreadyCreateObject)
		{
			return;
		}

		// Passes true where the other generation paths pass false.
		livelyGimmickController.RequestGenerateObject(createObjectNum, true);
	}

	/// <summary>
	/// Raises the top image swap start event.
	/// </summary>
	/// <param name="arg">Argument.</param>
	private void OnTopImageSwapAnimationStart(string arg)
	{
		int eventId = mstEventData.eventId;
		//back担当するオブジェクトがフロントになる場合は、事前に画像をコントロールしておく
		if (arg == "ftb")
		{
			// "ftb" loads the back image object before it comes to the front; any other argument
			// loads the front image.
			topImageBackGameImageView.LoadImageName(string.Format(DEFINE_FILE.EVENT.EVENT_RAID_CHARA_FORMAT, eventId, topImageListIndex + 1));
		}
		else
		{
			imgChara.LoadImageName(string.Format(DEFINE_FILE.EVENT.EVENT_RAID_CHARA_FORMAT, eventId, topImageListIndex + 1));
		}
	}

	/// <summary>
	/// Raises the delete lively gimmick bottle event.
	/// </summary>
	private void OnDeleteGimmickObject()
	{
		// Uses the count and stage stored by the last calculation.
		livelyGimmickController.DeleteGimmickObject(createObjectNum, percentStage);
	}

	/// <summary>
	/// Raises the event start switch image animation event.
	/// </summary>
	/// <param name="level">Level.</param>
	private void OnEventStartSwitchImageAnimation(int level)
	{
		AppManager.LockInput(false);							//3D入力をロック

		// Level 1 plays the first entry. Input is switched back in the end callback that Update
		// runs once the clip finishes.
		SdCharacterAnimatiorPlay(SD_ANIMATION_STATE_NAME[level - 1]);//アニメーション再生
		sdCharacterAnimationEndEvent = delegate
		{
			AppManager.LockInput(true);
		};
	}

	#endregion

	/// <summary>
	/// Animations the show top call back.
	/// </summary>
	protected override void AnimationShowTopCallBack()
	{
		base.AnimationShowTopCallBack();

		if (newRecievedTotalPtReward != null)
		{
			// On close, the list is dropped so later passes see no pending reward, and then the SD
			// move trigger fires.
			ShowTotalPtRewardListModal(delegate
				{
					newRecievedTotalPtReward.Clear();
					newRecievedTotalPtReward = null;
					animator.SetTrigger("sdCharaMove");
				});
		}

		scoreSwitchAnimator.Play("blink");
	}

	/// <summary>
	/// Raises the sd chara move end event.
	/// </summary>
	private void OnSdCharacterMoveEnd()
	{
		int sdAnimationStateCount = SD_ANIMATION_STATE_NAME.Length;
		string stateName = string.Empty;
		int characterCount = 0;

		//キャラが移動し終わったので、新規取得演出再生
		for (int index = 0, max = welcomeCharacters.Length; index < max; ++index)
		{
			if (welcomeCharacters[index] == null)
			{
				continue;
			}

			++characterCount;
		}

		// A single loaded character plays the last state; two (or none) play the second-to-last
		// one. When the animation ends, the characters are sent back.
		stateName = (characterCount == 1 ? SD_ANIMATION_STATE_NAME[sdAnimationStateCount - 1] : SD_ANIMATION_STATE_NAME[sdAnimationStateCount - 2]);
		SdCharacterAnimatiorPlay(stateName);

		sdCharacterAnimationEndEvent = delegate
		 {
			 //SD演出終了だからもとに戻す。
			 animator.SetTrigger("sdCharaBack");
		 };
	}

	/// <summary>
	/// Raises the request SD chara animation from state name event.
	/// </summary>
	/// <param name="stateName">State name.</param>
	private void OnRequestSDCharaAnimationFromStateName(string stateName)
	{
		// Plays without polling, so no end callback runs for this state.
		SdCharacterAnimatiorPlay(stateName, false);
	}
}
