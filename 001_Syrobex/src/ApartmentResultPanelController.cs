/*
 * Shows the result of a finished side story in the apartment. It clones the residents' SD
 * characters onto fixed slots, then walks through a fixed sequence of reward screens. SetData
 * splits the server reward into item, closeness, friendship and dormitory rank-up lists. Each
 * NextStep call moves step forward by one, and CheckStep then either opens the matching modal,
 * whose completion action calls NextStep again, or moves straight on when that step has nothing to
 * show. The sequence starts only when something calls NextStep from NONE, and IsFinish turns true
 * once the closeness-reward step has handed off.
 */
using System.Collections.Generic;
using UnityEngine;

public class ApartmentResultPanelController : PanelController
{
	/// <summary>
	/// Steps run in declaration order because NextStep increments the enum value, so inserting a
	/// member changes the sequence.
	/// </summary>
	private enum CHECK_STEP
	{
		NONE,
		ITEM,
		INTIMACY,
		FRIENDSHIP,
		RANKUP,
		CLOSENESS_REWARD,
		FINISH
	}

	/// <summary>
	/// Arguments handed to the panel; dormitoryData is looked up from the side story id and may be
	/// null, which ViewActionWillApper treats as a single-character story.
	/// </summary>
	public class ReciveData
	{
		public MstSideStoryDormitoryData dormitoryData;

		public MstSideStoryData sideStoryData;

		public MstSideStoryADVData advData;

		public ApartmentRoomView room;

		public AppData reward;

		public ClosenessRewardModalManager closenessManager;

		public ReciveData(MstSideStoryData _data, MstSideStoryADVData _advData, ApartmentRoomView _room, AppData _reward, ClosenessRewardModalManager manager)
		{
			sideStoryData = _data;
			dormitoryData = Cache.mst.GetSideStoryDormitory(_data.sideStoryId);
			advData = _advData;
			room = _room;
			reward = _reward;
			closenessManager = manager;
		}
	}

	public Transform[] evenCharaPosition;

	public Transform[] oddCharaPosition;

	public Transform[] pairCharaPosition;

	public ParticleSystem arrowParticle;

	public const string PREFAB_PATH = "Prefabs/Apartment/Pages/ApartmentResultPanel";

	public Syrobex.ParticleEffectManager effectManager;

	public GameObject prefabHaertEffect;

	private MstSideStoryData sideStoryData;

	private MstSideStoryDormitoryData dormitoryData;

	private ApartmentRoomView roomView;

	private List<SDCharaView> charaList = new List<SDCharaView>();

	private SDCharaView mainCharaView;

	private CHECK_STEP step;

	private List<GetItemData> getItemList = new List<GetItemData>();

	private List<GetItemData> getClosenessList = new List<GetItemData>();

	private List<UserCharaFriendship> getFriendShipList = new List<UserCharaFriendship>();

	private List<GetItemListApiData> rankUpRewardList = new List<GetItemListApiData>();

	private Syrobex.ParticleEffectManager.EffectData effect;

	private ReciveData reciveData;

	public bool IsFinish
	{
		get
		{
			return step == CHECK_STEP.FINISH;
		}
	}

	/// <summary>
	/// The body is empty and base is not called, so this panel does no per-frame work.
	/// </summary>
	protected override void Update()
	{
	}

	/// <summary>
	/// Rebuilds the reward lists from reward; a null argument returns at once and leaves the
	/// earlier fields as they were.
	/// </summary>
	public void SetData(ReciveData _reciveData)
	{
		reciveData = _reciveData;
		if (reciveData == null)
		{
			return;
		}
		sideStoryData = reciveData.sideStoryData;
		dormitoryData = reciveData.dormitoryData;
		roomView = reciveData.room;
		getItemList = new List<GetItemData>();
		getClosenessList = new List<GetItemData>();
		getFriendShipList = new List<UserCharaFriendship>();
		AppData reward = reciveData.reward;
		if (reward != null && reward.ContainsKey("sidestory"))
		{
			AppData appData = reward["sidestory"];
			GetItemListApiData getItemListApiData = new GetItemListApiData(appData[0], null);
			// Items flagged isSendMail are dropped here, so the item modal lists only items handed
			// over directly.
			foreach (GetItemData item in getItemListApiData.items)
			{
				if (!item.isSendMail)
				{
					getItemList.Add(item);
				}
			}
			getClosenessList = getItemListApiData.closeness;
			// Friendship entries already at the maximum before this story are dropped: pre 100
			// with max 100 is skipped, while pre 80 with max 100 is kept.
			foreach (UserCharaFriendship friendShip in getItemListApiData.friendShip)
			{
				if (friendShip.preFriendshipPoint < friendShip.maxFriendshipPoint)
				{
					getFriendShipList.Add(friendShip);
				}
			}
		}
		if (reward != null && reward.ContainsKey("dormitory_rank_up"))
		{
			AppData appData2 = reward["dormitory_rank_up"];
			// Each element of the rank-up array becomes one entry, but only the first entry's
			// items are shown later in ReceiveLoadModal.
			foreach (AppData getArray in appData2.getArray)
			{
				rankUpRewardList.Add(new GetItemListApiData(getArray, rankUpRewardList));
			}
		}
	}

	protected override void ViewActionPrep()
	{
		// SetData must run before ViewActionWillApper, which reads dormitoryData and roomView.
		SetData(GetArgument<ReciveData>());
		ViewPreped();
	}

	protected override void ViewActionWillApper()
	{
		ViewDidApper();
		// Shared rooms show every partner of the group that is found as a resident, so each layout
		// array needs at least as many slots as there are residents.
		if (roomView is ApartmentShareRoomView)
		{
			List<Resident> list = new List<Resident>();
			List<MstSideStoryPartnerGroupData> sideStoryPartnerList = Cache.mst.GetSideStoryPartnerList(dormitoryData.partnerGroupId, 0);
			foreach (MstSideStoryPartnerGroupData item in sideStoryPartnerList)
			{
				Resident resident = ContentsBehaviour<ApartmentManager>.Instance.GetResident(item.charaId, false);
				if (resident != null)
				{
					list.Add(resident);
				}
			}
			int count = list.Count;
			// Even counts alternate facing starting with left (0 left, 1 right, 2 left, 3 right).
			// Odd counts use their own slots, with index 0 and every odd index facing left, so
			// three residents face left, left, right.
			if (count % 2 == 0)
			{
				for (int i = 0; i < count; i++)
				{
					Clone(list[i], evenCharaPosition[i], i % 2 == 0);
				}
			}
			else
			{
				for (int j = 0; j < count; j++)
				{
					Clone(list[j], oddCharaPosition[j], j == 0 || j % 2 != 0);
				}
			}
		}
		else if (dormitoryData == null)
		{
			// With no dormitory record the single character comes from the story's closeness data,
			// and the early return below means the arrow particle is not started on this path.
			MstSideStoryClosenessData storyClosenessData = Cache.mst.GetStoryClosenessData(sideStoryData.sideStoryId);
			if (storyClosenessData != null)
			{
				Resident resident2 = ContentsBehaviour<ApartmentManager>.Instance.GetResident(storyClosenessData.charaId, true);
				if (resident2 != null)
				{
					mainCharaView = Clone(resident2, pairCharaPosition[0], true);
				}
			}
			return;
		}
		else
		{
			// The main character goes on the first pair slot facing left, and the first listed
			// partner goes on the second slot facing right.
			Resident resident3 = ContentsBehaviour<ApartmentManager>.Instance.GetResident(dormitoryData.charaId, true);
			if (resident3 != null)
			{
				mainCharaView = Clone(resident3, pairCharaPosition[0], true);
			}
			List<MstSideStoryPartnerGroupData> sideStoryPartnerList2 = Cache.mst.GetSideStoryPartnerList(dormitoryData.partnerGroupId, dormitoryData.charaId);
			if (sideStoryPartnerList2.Count > 0)
			{
				Resident resident4 = ContentsBehaviour<ApartmentManager>.Instance.GetResident(sideStoryPartnerList2[0].charaId, true);
				if (resident4 != null)
				{
					Clone(resident4, pairCharaPosition[1], false);
				}
			}
		}
		if (null != arrowParticle)
		{
			arrowParticle.gameObject.SetActive(true);
			arrowParticle.Play();
		}
	}

	/// <summary>
	/// Completion handler for every modal opened in CheckStep: it gives the loaded modal the
	/// current step's data and passes NextStep as its completion action, which is what keeps the
	/// sequence moving.
	/// </summary>
	private void ReceiveLoadModal(ModalController modal)
	{
		if (modal is SideStoryResultItemModalController)
		{
			SideStoryResultItemModalController sideStoryResultItemModalController = modal as SideStoryResultItemModalController;
			sideStoryResultItemModalController.SetData(getItemList, NextStep);
		}
		else if (modal is SideStoryResultParamModalController)
		{
			SideStoryResultParamModalController sideStoryResultParamModalController = modal as SideStoryResultParamModalController;
			if (null != sideStoryResultParamModalController)
			{
				// The param modal is shared by the INTIMACY and FRIENDSHIP steps, and the current
				// step picks which parameter it shows.
				AppDefine.ITEM_TYPE type = AppDefine.ITEM_TYPE.CHARA_CLOSENESS;
				if (step == CHECK_STEP.FRIENDSHIP)
				{
					type = AppDefine.ITEM_TYPE.CHARA_FRIENDSHIP;
				}
				sideStoryResultParamModalController.SetData(dormitoryData, type, NextStep);
			}
		}
		else if (modal is GetItemListModalController)
		{
			GetItemListModalController getItemListModalController = modal as GetItemListModalController;
			getItemListModalController.title = "寮Lvアップ報酬";
			if (rankUpRewardList.Count > 0)
			{
				getItemListModalController.SetData(rankUpRewardList[0].items, NextStep, false);
			}
		}
	}

	private void OnClose()
	{
		ViewWillDestroy(null);
	}

	/// <summary>
	/// With no argument the check falls to the default branch and tests the item list.
	/// </summary>
	private bool IsExistReward(AppDefine.ITEM_TYPE type = AppDefine.ITEM_TYPE.NONE)
	{
		switch (type)
		{
		case AppDefine.ITEM_TYPE.CHARA_CLOSENESS:
			return 0 < getClosenessList.Count;
		case AppDefine.ITEM_TYPE.CHARA_FRIENDSHIP:
			return 0 < getFriendShipList.Count;
		default:
			return 0 < getItemList.Count;
		}
	}

	/// <summary>
	/// Has one branch per step that can open a screen; NONE and FINISH match no branch and do
	/// nothing, which is where the chain stops.
	/// </summary>
	private void CheckStep()
	{
		if (step == CHECK_STEP.ITEM)
		{
			if (IsExistReward())
			{
				DisplayOption option = new DisplayOption("Prefabs/Modal/Apartment/SideStoryResultItemModal");
				ModalMonoManager.Open(option, false, ReceiveLoadModal);
			}
			else
			{
				NextStep();
			}
		}
		else if (step == CHECK_STEP.INTIMACY)
		{
			if (IsExistReward(AppDefine.ITEM_TYPE.CHARA_CLOSENESS))
			{
				DisplayOption option2 = new DisplayOption("Prefabs/Modal/Apartment/SideStoryResultParamModal");
				ModalMonoManager.Open(option2, false, ReceiveLoadModal);
				if (null != mainCharaView)
				{
					// The heart effect stays on the main character while the closeness modal is
					// open. It is stopped when the FRIENDSHIP step starts, whether or not
					// friendship rewards exist.
					effect = effectManager.CreateEffect(prefabHaertEffect, mainCharaView.transform, Vector3.zero, Quaternion.identity, 0, -1);
				}
			}
			else
			{
				NextStep();
			}
		}
		else if (step == CHECK_STEP.FRIENDSHIP)
		{
			if (effect != null)
			{
				effect.Stop();
			}
			if (IsExistReward(AppDefine.ITEM_TYPE.CHARA_FRIENDSHIP))
			{
				DisplayOption option3 = new DisplayOption("Prefabs/Modal/Apartment/SideStoryResultParamModal");
				ModalMonoManager.Open(option3, false, ReceiveLoadModal);
			}
			else
			{
				NextStep();
			}
		}
		else if (step == CHECK_STEP.RANKUP)
		{
			if (rankUpRewardList.Count > 0)
			{
				DisplayOption option4 = new DisplayOption("Prefabs/Modal/Common/GetItemListModal");
				ModalMonoManager.Open(option4, false, ReceiveLoadModal);
			}
			else
			{
				NextStep();
			}
		}
		else if (step == CHECK_STEP.CLOSENESS_REWARD)
		{
			// The manager's closed callback is set to NextStep, so closing its modal moves step to
			// FINISH.
			if (reciveData.closenessManager != null)
			{
				reciveData.closenessManager.closed = NextStep;
				reciveData.closenessManager.OpenModal();
			}
			else
			{
				NextStep();
			}
		}
	}

	/// <summary>
	/// Increments before acting, so the first call moves from NONE to ITEM.
	/// </summary>
	public void NextStep()
	{
		step++;
		CheckStep();
	}

	/// <summary>
	/// Clones the resident's SD character under parent on the UI sorting layer and returns the
	/// clone, or null when cloning fails; every clone is kept in charaList.
	/// </summary>
	private SDCharaView Clone(Resident resident, Transform parent, bool isLeft)
	{
		// Read from the source before cloning and copied onto the clone so both use the same sort
		// order base.
		int sortOrderBase = resident.sdChara.sortOrderBase;
		SDCharaView sDCharaView = resident.sdChara.Clone(parent, false);
		if (null != sDCharaView)
		{
			((PrefabBehaviour)sDCharaView).ViewWillDisappear(null);
			sDCharaView.sortOrderBase = sortOrderBase;
			sDCharaView.SortingLayerSetting(UtilUnitySettingReader.GetSortingLayerName(UtilUnitySettingReader.SortingLayers.UI), "Main");
			((PrefabBehaviour)sDCharaView).ViewWillApper(null);
			charaList.Add(sDCharaView);
			// A Resident wrapping the clone drives its motion: in shared rooms it always idles,
			// and elsewhere it takes the source resident's state.
			Resident resident2 = new Resident(sDCharaView, resident);
			if (roomView is ApartmentShareRoomView)
			{
				resident2.ChangeMotion("Idle");
			}
			else
			{
				resident2.ChangeState(resident.State);
			}
			if (isLeft)
			{
				sDCharaView.TurnLeft(false);
			}
			else
			{
				sDCharaView.TurnRight(false);
			}
		}
		return sDCharaView;
	}
}
