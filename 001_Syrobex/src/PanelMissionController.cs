/*
 * Runs the panel mission screen. Initialize fetches panelMission/top, and the response drives the
 * grid of MissionReward panels, the complete-reward button, the cover, the messages, the tab
 * states and the manager voice. The level shown (currentLevel) can differ from the player's level
 * (response.currentLevel). The tabs call Refresh, which either re-fetches for the player's level
 * or builds panels from master data for any other level. Missions received in the response are
 * queued as steps: each step animates one panel away and then opens a reward modal, and closing
 * that modal runs the next step. After the last step on a completed level, the complete animation
 * plays. LockInput(false) is called as these sequences start and LockInput(true) as they end.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PanelMissionController : PrefabBehaviour
{
	[SerializeField]
	private ButtonComponent btnBeginner;

	[SerializeField]
	private ButtonComponent btnNormal;

	[SerializeField]
	private ButtonComponent btnHard;

	[SerializeField]
	private GameImageView completeRewardView;

	[SerializeField]
	private GridLayoutGroup layoutGroup;

	[SerializeField]
	private Text txtPanelMissionMessage;

	[SerializeField]
	private Text txtNotReleaseMessage;

	[SerializeField]
	private ButtonComponent btnCompleteReward;

	[SerializeField]
	private Text txtCompleteButtonText;

	[SerializeField]
	private GameObject objCover;

	[SerializeField]
	private Animator animator;

	[SerializeField]
	private GameObject objMissionCompleteParent;

	private const int BEGINNER = 1;

	private const int NORMAL = 2;

	private const int HARD = 3;

	private const string BEGINNER_TEXT = "初級";

	private const string NORMAL_TEXT = "中級";

	private const string HARD_TEXT = "上級";

	/// <summary>
	/// Maps levels 1 to 3 to display labels. It is filled in Awake and read by GetLevel.
	/// </summary>
	private Dictionary<int, string> levelDict;

	private const int MANAGER_ID = 101;

	public System.Action missionTopApiSucceed = delegate
	{
	};

	/// <summary>
	/// Last top-API result. Most setters read it, so it has to be set before they run.
	/// </summary>
	private PanelMissionApiData response;

	/// <summary>
	/// Level whose tab is shown. It may differ from response.currentLevel, the player's level.
	/// </summary>
	private int currentLevel = 0;

	private ApiAccessRapper accessRapper;

	private CharaRandomVoiceView managerVoiceView;

	private MstCharaData manager;

	private int voiceType;

	/// <summary>
	/// Passed to the outing modal. Once set to true, it stays true.
	/// </summary>
	private bool isShowCompleteOuting;

	private List<MissionReward> rewards = new List<MissionReward>();

	private Queue<System.Action> reciveModalQueue = new Queue<System.Action>();

	/// <summary>
	/// Panel positions as the grid first laid them out. Once these are recorded, later builds place
	/// each panel at the slot with its index while the grid is disabled, so hidden panels leave
	/// gaps and the rest do not shift.
	/// </summary>
	private List<Vector2> gridPositions = new List<Vector2>();

	private void Awake()
	{
		managerVoiceView = Object.FindObjectOfType<CharaRandomVoiceView>();
		manager = Cache.mst.GetCharaData(101);
		levelDict = new Dictionary<int, string> { 
		{
			1,
			"初級"
		} };
		levelDict.Add(2, "中級");
		levelDict.Add(3, "上級");
		btnCompleteReward.BtnInit(new BtnOption("決定", 1, OnClickCompleteReward));
		btnBeginner.BtnInit(new BtnOption("決定", 1, OnClickBeginner));
		btnNormal.BtnInit(new BtnOption("決定", 1, OnClickNormal));
		btnHard.BtnInit(new BtnOption("決定", 1, OnClickHard));
		accessRapper = new ApiAccessRapper();
	}

	public override void Initialize()
	{
		// Emptying gridPositions makes the next SetPanel treat the build as a first layout and
		// record the positions again.
		Clear();
		gridPositions.Clear();
		AccessPanelMissionTopApi(true);
		base.Initialize();
	}

	private void SetPanel()
	{
		// True when no positions are recorded yet. The grid then places the panels, and
		// SetRewardActive reads where they landed one frame later. Otherwise each panel goes to
		// its recorded slot as it loads.
		bool isFirst = !gridPositions.Any();
		for (int i = 0; i < response.missionDatas.Count; i++)
		{
			Load<MissionReward>("Prefabs/Other/Parts/MissionReward", layoutGroup.transform, delegate(MissionReward reward)
			{
				OnCreateReward(reward, response.missionDatas[i], response.currentLevel == currentLevel, isFirst, i);
			}, Cache.CACHE_TYPE.PANEL);
		}
		if (isFirst)
		{
			CallbackWaitForFrame(delegate
			{
				SetRewardActive();
			});
		}
		else
		{
			PlayManagerVoice();
		}
	}

	private void OnCreateReward(MissionReward reward, PanelMissionData missionData, bool isCurrentLevel, bool isFirst, int count)
	{
		reward.Initialize(missionData, isCurrentLevel, delegate
		{
			OnClickHint(missionData);
		});
		rewards.Add(reward);
		reward.ViewWillApper();
		if (!isFirst)
		{
			reward.transform.localPosition = gridPositions[count];
			reward.SetActive();
		}
	}

	private void SetUpgradeMissionPanel(List<MstPanelMissionData> missionDatas)
	{
		for (int i = 0; i < missionDatas.Count; i++)
		{
			Load<MissionReward>("Prefabs/Other/Parts/MissionReward", layoutGroup.transform, delegate(MissionReward reward)
			{
				// Passes whether the shown level is above the player's level, which sets the cover
				// and received state. gridPositions must already hold a slot for each index.
				reward.Initialize(missionDatas[i], response.currentLevel < currentLevel);
				reward.transform.localPosition = gridPositions[i];
				reward.SetActive();
				rewards.Add(reward);
			}, Cache.CACHE_TYPE.PANEL);
		}
	}

	/// <summary>
	/// Records each panel's position and then shows every panel except those whose id is in
	/// reciveItemDatas. Those panels are left visible so the queued receive animation can play on
	/// them. Disabling the grid afterwards freezes the recorded positions.
	/// </summary>
	private void SetRewardActive()
	{
		rewards.ForEach(delegate(MissionReward r)
		{
			gridPositions.Add(r.transform.localPosition);
			if (response.reciveItemDatas.Count == 0)
			{
				r.SetActive();
			}
			else
			{
				if (response.reciveItemDatas.Any((KeyValuePair<int, GetItemData> recive) => r.missionId == recive.Key))
				{
					return;
				}
				r.SetActive();
			}
		});
		layoutGroup.enabled = false;
		PlayManagerVoice();
	}

	private void SetCompleteReward()
	{
		// The image name is built from the shown level, so each level loads its own
		// complete-reward image.
		string imageName = string.Format(DEFINE_FILE.PANEL_MISSION.PANEL_MISSION_COMPLETE, currentLevel);
		completeRewardView.LoadImageName(imageName);
	}

	/// <summary>
	/// For a level below the player's, the complete parts and the cover are shown and the button is
	/// disabled. For the player's own level they follow isCompleted and isReceived, and the button
	/// is enabled only while the cover is off.
	/// </summary>
	private void SetCompleteActive()
	{
		if (response.currentLevel > currentLevel)
		{
			objMissionCompleteParent.SetActive(true);
			btnCompleteReward.gameObject.SetActive(true);
			objCover.SetActive(true);
			btnCompleteReward.enabled = false;
			return;
		}
		objMissionCompleteParent.SetActive(response.isCompleted && response.currentLevel == currentLevel);
		btnCompleteReward.gameObject.SetActive(response.isCompleted && response.currentLevel == currentLevel);
		objCover.SetActive(response.isReceived && response.currentLevel == currentLevel);
		btnCompleteReward.enabled = !objCover.activeSelf;
	}

	/// <summary>
	/// Later checks override earlier ones, and a completed level 3 overrides all of them. Example:
	/// shown level 2, player at 2, completed and not received gives 1308, then 1310 at the third
	/// check, and the last check does not match.
	/// </summary>
	private void SetManagerMessage()
	{
		voiceType = 1308;
		if (currentLevel > response.currentLevel)
		{
			voiceType = 1311;
		}
		if (currentLevel < response.currentLevel || (currentLevel == response.currentLevel && response.isReceived))
		{
			voiceType = 1309;
		}
		if (currentLevel == response.currentLevel && response.isCompleted && !response.isReceived)
		{
			voiceType = 1310;
		}
		if (response.isCompleted && response.currentLevel == 3)
		{
			voiceType = 1309;
		}
	}

	private string GetLevel(int level)
	{
		if (levelDict.ContainsKey(level))
		{
			return levelDict[level];
		}
		// For a level outside 1 to 3, it logs and returns an empty string.
		AppDebug.Log(level + "に対応するレベルが存在しません", "Develop");
		return string.Empty;
	}

	private void SetCompleteButtonText()
	{
		if (response.currentLevel > currentLevel)
		{
			txtCompleteButtonText.text = "コンプリート報酬受取済み";
		}
		else
		{
			txtCompleteButtonText.text = ((!response.isReceived) ? "コンプリート報酬を受取る" : "コンプリート報酬受取済み");
		}
	}

	private void SetPanelMisionMessage()
	{
		if (response.currentLevel > currentLevel)
		{
			txtPanelMissionMessage.text = "パネルミッションコンプリート達成！！";
			return;
		}
		if (response.currentLevel < currentLevel)
		{
			txtPanelMissionMessage.text = string.Format("パネルミッション{0}", GetLevel(currentLevel));
			return;
		}
		txtPanelMissionMessage.text = ((!response.isCompleted) ? "パネルを押して詳細を確認してね！" : "パネルミッションコンプリート達成！！");
	}

	private void SetNotReleaseMessage()
	{
		Transform transform = txtNotReleaseMessage.transform.parent;
		transform.gameObject.SetActive(response.currentLevel < currentLevel);
		// This guard keeps GetLevel from being asked for level 0.
		if (transform.gameObject.activeSelf && currentLevel > 1)
		{
			txtNotReleaseMessage.text = string.Format("パネルミッション{0}のコンプリート報酬受取で解放", GetLevel(currentLevel - 1));
		}
	}

	private void SetMissionData()
	{
		SetCompleteReward();
		SetPanel();
		SetManagerMessage();
		SetCompleteButtonText();
		SetNotReleaseMessage();
		SetTabState();
		// In this case the message and complete parts are not set here. OnCompleteAnimationFinish
		// and SetMissionCompletePanelActive set them after the complete animation.
		if (response.currentLevel == currentLevel && response.isCompleted && !response.isPanelMissionAllReceived)
		{
			return;
		}
		SetPanelMisionMessage();
		SetCompleteActive();
	}

	private void PlayManagerVoice()
	{
		// voiceType is read when the 0.3 s delay ends, so a SetManagerMessage call during the
		// delay changes which voice plays.
		CallbackWaitForSeconds(delegate
		{
			if (managerVoiceView != null)
			{
				managerVoiceView.PlayVoice(manager, voiceType);
			}
		}, 0.3f);
	}

	/// <summary>
	/// For the player's own level, it re-fetches the top API, and SuccessPanelMissionTop sets
	/// currentLevel and the tabs again when the response arrives. For any other level, it clears
	/// the panels, builds them from master data for that group level and reuses the last response
	/// for the messages and states.
	/// </summary>
	private void Refresh(int level)
	{
		if (response.currentLevel == level)
		{
			AccessPanelMissionTopApi(false);
		}
		else
		{
			currentLevel = level;
			Clear();
			List<MstPanelMissionData> missionDatas = Cache.mst.panelMissionData.Values.Where((MstPanelMissionData d) => d.panelMissionGroupLevel == currentLevel).ToList();
			SetUpgradeMissionPanel(missionDatas);
			SetManagerMessage();
			SetCompleteReward();
			SetCompleteActive();
			SetNotReleaseMessage();
			SetCompleteButtonText();
			SetPanelMisionMessage();
			PlayManagerVoice();
		}
		SetTabState();
	}

	private void SetTabState()
	{
		btnBeginner.State = ((currentLevel == 1) ? true : false);
		btnNormal.State = ((currentLevel == 2) ? true : false);
		btnHard.State = ((currentLevel == 3) ? true : false);
	}

	/// <summary>
	/// Destroys the panel objects but keeps gridPositions, so the next build reuses the recorded
	/// slots.
	/// </summary>
	private void Clear()
	{
		foreach (MissionReward item in rewards)
		{
			Object.Destroy(item.gameObject);
		}
		rewards.Clear();
	}

	/// <summary>
	/// Animates the panel whose id matches the key, hides it and then passes the pair to the
	/// callback. If no panel has that id, the callback does not run and no further queued step
	/// starts.
	/// </summary>
	private void ClearPanel(KeyValuePair<int, GetItemData> reciveItemKvp, System.Action<KeyValuePair<int, GetItemData>> callback)
	{
		MissionReward missionReward = rewards.FirstOrDefault((MissionReward r) => r.missionId == reciveItemKvp.Key);
		if (missionReward != null)
		{
			StartDeletePanelAnimation(missionReward, delegate
			{
				missionReward.gameObject.SetActive(false);
				callback(reciveItemKvp);
			});
		}
	}

	private void OnClickBeginner()
	{
		Refresh(1);
	}

	private void OnClickNormal()
	{
		Refresh(2);
	}

	private void OnClickHard()
	{
		Refresh(3);
	}

	private void OnClickCompleteReward()
	{
		// Type 1 claims the reward through the API, and type 2 opens the exchange list. Any other
		// value does nothing.
		if (response.groupData.rewardReceiveType == 1)
		{
			AccessCompleteRewardApi();
		}
		else if (response.groupData.rewardReceiveType == 2)
		{
			Syrobex.PageManager.Open("MISSION_EXCHANGE_LIST", true, response.groupData);
		}
	}

	private void OnClickHint(PanelMissionData data)
	{
		ShowHintModal(data);
	}

	private void OnClickChangePage(string pageName, params object[] args)
	{
		// When the user is on an outing, the outing destination opens the monitor modal instead of
		// changing page.
		if (pageName == "APARTMENT_OUTING")
		{
			ChangeOutingPage();
		}
		else
		{
			Syrobex.PageManager.Open(pageName, true, args);
		}
	}

	private void ChangeOutingPage()
	{
		if (Cache.user.IsOuting())
		{
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Apartment/OutingMonitorModal"), isShadow: true, delegate(ModalController ctrl)
			{
				OutingMonitorModalController outingMonitorModalController = ctrl as OutingMonitorModalController;
				if (null != outingMonitorModalController)
				{
					outingMonitorModalController.SetData(OnOutingDialogShortcutDecide, OnOutingDialogCompleteDecide, ChangeOutingPage, isShowCompleteOuting);
				}
			});
			UserOutingData userOutingData = Cache.user.GetUserOutingData();
			if (userOutingData.IsComplete && !isShowCompleteOuting)
			{
				isShowCompleteOuting = true;
			}
		}
		else
		{
			Syrobex.PageManager.Open("OUTING_TOP", true);
		}
	}

	private void OnOutingDialogShortcutDecide(int useAp)
	{
		// Passing ChangeOutingPage as the follow-up reruns the outing check after a shortcut.
		ContentsBehaviour<ApartmentManager>.Instance.RequestShortTimeOuting(useAp, ChangeOutingPage);
	}

	private void OnOutingDialogCompleteDecide()
	{
		ContentsBehaviour<ApartmentManager>.Instance.RequestCompleteOuting();
	}

	private void ShowHintModal(PanelMissionData data)
	{
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Other/PanelMissionHintModal"), isShadow: true, delegate(ModalController ctrl)
		{
			PanelMissionHintModal panelMissionHintModal = ctrl as PanelMissionHintModal;
			panelMissionHintModal.SetData(data, data.missionData.hint, data.missionData.GetPageTitle(), delegate
			{
				OnClickChangePage(data.missionData.GetPageName(), data.missionData.GetArgs());
			}, data.missionData.GetIconId());
		});
	}

	private void ShowRewardModal(KeyValuePair<int, GetItemData> reciveItemKvp)
	{
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Other/PanelMissionReciveModal"), isShadow: true, delegate(ModalController ctrl)
		{
			PanelMissionReciveModal panelMissionReciveModal = ctrl as PanelMissionReciveModal;
			MstPanelMissionData panelMissionData = Cache.mst.GetPanelMissionData(reciveItemKvp.Key);
			// The current step has already been dequeued, so an empty queue when the modal opens
			// marks this reward as the final one.
			panelMissionReciveModal.SetData(itemData: reciveItemKvp.Value, title: "パネルミッションクリア報酬獲得", msg: panelMissionData.title, isLast: reciveModalQueue.Count == 0, callback: delegate
			{
				// After the final modal on a completed level, the complete animation starts.
				// Otherwise the next queued step runs.
				if (reciveModalQueue.Count == 0 && response.isCompleted)
				{
					StartCompleteAnimation();
				}
				if (reciveModalQueue.Count > 0)
				{
					System.Action action = reciveModalQueue.Dequeue();
					action();
				}
			});
		});
	}

	private void ShowCompleteRewardModal(PanelMissionApiData reward)
	{
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Other/PanelMissionReciveModal"), isShadow: true, delegate(ModalController ctrl)
		{
			PanelMissionReciveModal panelMissionReciveModal = ctrl as PanelMissionReciveModal;
			// The reward item is looked up by the shown level.
			panelMissionReciveModal.SetData(reward.completeItemDatas[currentLevel], "パネルミッションコンプリート報酬獲得", string.Empty, isLast: true, delegate
			{
				txtCompleteButtonText.text = "コンプリート報酬受取済み";
				objCover.SetActive(true);
				// Clearing the positions and re-enabling the grid makes the rebuild in Refresh lay
				// out the panels and record their positions again.
				gridPositions.Clear();
				layoutGroup.enabled = true;
				Refresh(currentLevel);
			});
		});
	}

	/// <summary>
	/// isPrep selects the first-load handler, which also enables the grid and fires
	/// missionTopApiSucceed.
	/// </summary>
	private void AccessPanelMissionTopApi(bool isPrep)
	{
		ApiAccess api = new ApiAccess("panelMission/top");
		if (isPrep)
		{
			accessRapper.RequestApiAccess(api, SuccessPanelMissionTopPrep);
		}
		else
		{
			accessRapper.RequestApiAccess(api, SuccessPanelMissionTop);
		}
	}

	private void SuccessPanelMissionTopPrep(ServerAccess access = null, AppData data = null)
	{
		layoutGroup.enabled = true;
		missionTopApiSucceed();
		SuccessPanelMissionTop(access, data);
		SetTabState();
	}

	private void SuccessPanelMissionTop(ServerAccess access = null, AppData data = null)
	{
		Clear();
		// The payload is read from the "action" key.
		AppData appData = data["action"];
		response = new PanelMissionApiData(appData);
		// Resets the shown level to the player's level.
		currentLevel = response.currentLevel;
		SetMissionData();
		foreach (KeyValuePair<int, GetItemData> missionData in response.reciveItemDatas)
		{
			reciveModalQueue.Enqueue(delegate
			{
				ClearPanel(missionData, ShowRewardModal);
			});
		}
		// The 0.5 s delay below starts the first queued step, and each step's modal starts the
		// next one.
		if (reciveModalQueue.Count > 0)
		{
			AppManager.LockInput(false);
		}
		CallbackWaitForSeconds(delegate
		{
			if (reciveModalQueue.Count > 0)
			{
				System.Action action = reciveModalQueue.Dequeue();
				action();
			}
		}, 0.5f);
	}

	private void AccessCompleteRewardApi()
	{
		IDictionary<object, object> dictionary = new Dictionary<object, object>();
		// Only the first reward entry's listNo is sent, so rewardDatas must be non-empty or First
		// throws.
		dictionary.Add("list_no", response.groupData.rewardDatas.First().listNo);
		ApiAccess api = new ApiAccess("panelMission/complete/receive", dictionary);
		accessRapper.RequestApiAccess(api, SuccessCompleteReward, null, ErrorCompleteReward);
	}

	private void SuccessCompleteReward(ServerAccess access = null, AppData data = null)
	{
		AppData appData = data["action"];
		PanelMissionApiData reward = new PanelMissionApiData(appData);
		ShowCompleteRewardModal(reward);
	}

	private void ErrorCompleteReward(ServerAccess access = null, AppData data = null)
	{
		access.AccessCancel(false);
		ModalMonoManager.OpenMessageModal(string.Empty, "報酬の受け取りに失敗しました。", BTN_TYPE.DONE, new BtnOption("閉じる"));
	}

	private void StartDeletePanelAnimation(MissionReward missionReward, System.Action callback)
	{
		missionReward.StartReciveAnimation(callback);
	}

	/// <summary>
	/// The matching LockInput(true) is in OnCompleteAnimationFinish.
	/// </summary>
	private void StartCompleteAnimation()
	{
		AppManager.LockInput(false);
		CallbackWaitForSeconds(delegate
		{
			animator.SetTrigger("Complete");
		}, 0.2f);
	}

	public void PlaySe()
	{
		ContentsBehaviour<AppAudioManager>.Instance.PlaySe(20, Cache.CACHE_TYPE.PANEL, true);
	}

	public void SetMissionCompletePanelActive()
	{
		objMissionCompleteParent.SetActive(true);
	}

	/// <summary>
	/// Restores the message, shows the button and removes the cover. It then calls LockInput(true)
	/// after 0.1 s, which balances StartCompleteAnimation.
	/// </summary>
	public void OnCompleteAnimationFinish()
	{
		SetPanelMisionMessage();
		btnCompleteReward.gameObject.SetActive(true);
		objCover.SetActive(false);
		CallbackWaitForSeconds(delegate
		{
			AppManager.LockInput(true);
		}, 0.1f);
	}
}
