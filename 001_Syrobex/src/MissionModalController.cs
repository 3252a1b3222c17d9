/*
 * Shows a live's missions grouped by type in a modal, in one of two modes chosen by whether
 * newClearedMssionNos is null. With a list (result mode), ViewActionWillApper builds the groups at
 * once from the cleared ids already supplied, locks the difficulty buttons and plays a stamp
 * effect for each newly cleared mission. With null (browse mode), it asks the server for the
 * achieved missions of the selected difficulty and builds the groups from the reply. The
 * list-based SetData fills userLiveList and stageGroupList, which difficulty switching needs.
 * isSkiped and isAllEnd are shared by the effect coroutine and OnCancelButton to speed up the
 * effects and then allow closing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using static AppDefine;

public class MissionModalController : ModalController
{
 
    [SerializeField]
    Transform groupObjRoot;

    [SerializeField]
    float effectStartWait = 1.0F;

    [SerializeField]
    float effectInterval = 0.6F;

    [SerializeField]
    Text txtMusicInfo;

	[SerializeField]
	GameObject gmoDifficulty;

	[SerializeField]
	ButtonComponent btnEasy;

	[SerializeField]
	ButtonComponent btnNormal;

	[SerializeField]
	ButtonComponent btnHard;

	[SerializeField]
	ButtonComponent btnExpert;

	[SerializeField]
	ButtonComponent btnCarnivalHard;

	[SerializeField]
	ButtonComponent btnCarnivalExpert;

	[SerializeField]
	GameObject[] gmoCarnivalItems;

	[SerializeField]
	GameObject[] gmoNoralItems;

    public MstLiveData mstLiveData{ get; private set; }
    public UserLiveData userLiveData{ get; private set; }

    /// <summary>
    /// Rebuilt by SetData(int) on every CreateMissionView, and each list is sorted by orderNo.
    /// </summary>
    public Dictionary<AppDefine.MISSION_TYPE, List<MstLiveMissionData>> missionListByType{ get; private set; }
    /// <summary>
    /// Keyed by missionNo, and used by GetMission to resolve newly cleared numbers.
    /// </summary>
    public Dictionary<int, MstLiveMissionData> missionByNo{ get; private set; }
    public List<int> clearedMssionIds { get; set; }
    /// <summary>
    /// Null selects browse mode in ViewActionWillApper. Any list, even an empty one, selects result
    /// mode.
    /// </summary>
    public List<int> newClearedMssionNos { get; private set; }
    public Action endEffectAction { get; private set; }
    public Action closeAction { get; private set; }

    /// <summary>新規クリアしたミッションのリスト</summary>
    private List<MstLiveMissionData> newClearedList;
    /// <summary>Missionで使われるGreadやCombo等の基本的なミッションのタイプのリスト。順設定</summary>
    private List<MISSION_TYPE> displayMissionTypes = new List<MISSION_TYPE> {
        AppDefine.MISSION_TYPE.GRADE,
        AppDefine.MISSION_TYPE.COMBO,
        AppDefine.MISSION_TYPE.PLAY_COUNT
    };
    /// <summary>Missionのタイプ毎のMissionGroupViewのリスト。リストをローディングする時に使われる。</summary>
    private Dictionary<AppDefine.MISSION_TYPE, MissionGroupView> missionGroupData = new Dictionary<AppDefine.MISSION_TYPE, MissionGroupView>();
    /// <summary>CancelボタンでEffectを終了させる場合はtrueにする</summary>
    private bool isSkiped = false;
    /// <summary>全てのEffectを表示完了したらtrueになる</summary>
    private bool isAllEnd = false;
    /// <summary>
    /// Set only by the list-based SetData. SwitchMissionInfo iterates it, so browse mode needs that
    /// overload called first.
    /// </summary>
    private List<UserLiveData> userLiveList = null;
    /// <summary>
    /// Holds one live per difficulty for the current music: the one whose liveId is nearest the
    /// live passed to SetData(UserLiveData). Difficulty buttons only switch to entries found here.
    /// </summary>
    private Dictionary<AppDefine.LIVE_DIFFICULTY,MstLiveData> stageGroupList = null;

    /// <summary>
    /// Returns null for numbers missing from the current live's missions, so those numbers are
    /// dropped from the effect list.
    /// </summary>
    private MstLiveMissionData GetMission (int no) {
        if(missionByNo.ContainsKey(no)) {
            return missionByNo[no];
        }
        return null;
    }

    /// <summary>
    /// Sorts the caller's list in place by ascending liveId, then picks the first entry of the
    /// requested difficulty. If none matches, the last entry (the highest liveId) is used and its
    /// difficulty adopted. The chosen entry goes to SetData(UserLiveData) without newly cleared
    /// numbers, so the modal opens in browse mode.
    /// </summary>
    public void SetData(List<UserLiveData> userLiveList,AppDefine.LIVE_DIFFICULTY difficuty = AppDefine.LIVE_DIFFICULTY.NONE)
	{
		userLiveList.Sort((a , b) => a.liveId - b.liveId);
		AppDebug.Log("SetData:" + userLiveList.Count + ":" + difficuty);
		this.userLiveList = userLiveList;
		foreach (UserLiveData data in userLiveList)
		{
			AppDebug.Log("Check:" + data.mstLive.difficulty);
			if (data.mstLive.difficulty == difficuty)
			{
				this.userLiveData = data;
				break;
			}
		}
		if (userLiveData == null &&  userLiveList.Count > 0)
		{
			this.userLiveData = userLiveList[userLiveList.Count - 1];
			difficuty = userLiveData.mstLive.difficulty;
		}
		if (difficuty != AppDefine.LIVE_DIFFICULTY.NONE)
		{
			SetData(userLiveData);
		}
	}

    /// <summary>
    /// 指定のデータを使用核する
    /// </summary>
    /// <param name="_userLiveData">UserLiveData.</param>
    /// <param name="_clearedMssionIds">Already cleared mission no list</param>
    /// <param name="_newClearMissionNos">New mission no list</param>
    public void SetData(UserLiveData _userLiveData, List<int> _clearedMssionIds = null, List<int> _newClearMissionNos = null, Action _endEffectAction = null, Action _closeAction = null)
    {
        // A null live leaves every field as it was.
        if(_userLiveData == null) {
            return;
        }

        userLiveData = _userLiveData;
        mstLiveData = _userLiveData.mstLive;
        clearedMssionIds = _clearedMssionIds;
        newClearedMssionNos = _newClearMissionNos;
        endEffectAction = _endEffectAction;
        closeAction = _closeAction;

		// Carnival-only objects are shown only for carnival lives, and normal objects only for the
		// others.
		foreach (var obj in gmoCarnivalItems)
		{
			obj.SafeActive(mstLiveData.isCarnivalMode);
		}
		foreach (var obj in gmoNoralItems)
		{
			obj.SafeActive(!mstLiveData.isCarnivalMode);
		}

		int baseMissionLiveId = _userLiveData.liveId;

		var dic = Cache.mst.liveDataByMusicId[mstLiveData.musicId];
		stageGroupList = new Dictionary<LIVE_DIFFICULTY, MstLiveData>();
		// For each difficulty, this keeps the live whose liveId is closest to the base. Distances
		// are compared squared, and on a tie the later entry wins. Example: with base 105 and HARD
		// lives 100 then 110, both give 25, so 110 is kept. With 100 then 104, 1 <= 25, so 104 is
		// kept.
		foreach (var a in dic)
		{
			if(!stageGroupList.ContainsKey(a.difficulty))
			{
				stageGroupList.Add(a.difficulty,a);
			}
			else if(Mathf.Pow( a.liveId - baseMissionLiveId , 2 ) <= Mathf.Pow(stageGroupList[a.difficulty].liveId - baseMissionLiveId , 2 ) )
			{
				stageGroupList[a.difficulty] = a;
			}
		}
    }

	/// <summary>
	/// Enters result mode without a user record. The empty newly-cleared list makes
	/// ViewActionWillApper build the groups and lock the buttons. With no stamps to play, the
	/// coroutine only waits before setting isAllEnd. stageGroupList is not rebuilt here.
	/// </summary>
	public void SetData(MstLiveData _mstLive)
	{
		AppDebug.Log("!!!!!! SetData(MstLiveData ...)");
        mstLiveData = _mstLive;
        userLiveData = null;
        clearedMssionIds = new List<int>();
        endEffectAction = null;
        newClearedMssionNos = new List<int>();
        SetData(mstLiveData.liveId);

    }

    /// <summary>
    /// Button handlers are wired before the base instantiation runs.
    /// </summary>
    override  protected void ViewActionInstantiate()
    {
        btnEasy.SetBtnInit(OnPushEasy);
        btnNormal.SetBtnInit(OnPushNormal);
        btnHard.SetBtnInit(OnPushHard);
        btnExpert.SetBtnInit(OnPushExpert);
        btnCarnivalHard.SetBtnInit(OnPushCHard);
        btnCarnivalExpert.SetBtnInit(OnPushCExpert);
        base.ViewActionInstantiate();
    }

    override  protected void ViewActionWillApper()
    {
        base.ViewActionWillApper();
        if (newClearedMssionNos != null) {
            CheckDifficultyButtonState(mstLiveData);
            CreateMissionView();
            // Raycasts are turned off so that a difficulty press cannot start a server request and
            // rebuild the groups while stamps are playing.
            btnEasy.SetRaycastTarget(false);
            btnNormal.SetRaycastTarget(false);
            btnHard.SetRaycastTarget(false);
            btnExpert.SetRaycastTarget(false);
            btnCarnivalHard.SetRaycastTarget(false);
            btnCarnivalExpert.SetRaycastTarget(false);
        } else {
            // In browse mode the current difficulty triggers a request, and the groups appear only
            // in SuccessedGetMission.
            SwitchMissionInfo(mstLiveData.difficulty);  // デフォルト
        }

    }

    /// <summary>
    /// Reads the cached mission master for liveId. Dictionary.Add throws if two missions share a
    /// missionNo.
    /// </summary>
    private void SetData(int liveId){
        missionListByType = new Dictionary<AppDefine.MISSION_TYPE, List<MstLiveMissionData>>();
        missionByNo = new Dictionary<int, MstLiveMissionData>();

        List<MstLiveMissionData> missionList = Cache.mst.GetMissionData(liveId);
        foreach(var mission in missionList) {
            if(!missionListByType.ContainsKey(mission.missionType)) {
                missionListByType.Add(mission.missionType, new List<MstLiveMissionData>());
            }
            missionListByType[mission.missionType].Add(mission);
            missionByNo.Add(mission.missionNo, mission);
        }

        // Sorting after grouping gives each type's list ascending orderNo, which is the order the
        // group views receive.
        foreach(var missionList2 in missionListByType.Values) {
            missionList2.Sort((x,y)=>x.orderNo-y.orderNo);
        }
    }

	public void DisplayDifficultButton(bool isActive)
	{
		gmoDifficulty.SafeActive(isActive);
	}

    /// <summary>
    /// Replies without an "action" node are ignored, which leaves the previous groups on screen.
    /// Master data in the reply is stored before CreateMissionView, so its SetData(int) reads the
    /// refreshed missions.
    /// </summary>
    private void SuccessedGetMission(ServerAccess access, AppData data) {
        if(!data.ContainsKey("action")) {
            return;
        }

        var reAction = data["action"];

        SetClearedMissionNos(reAction);
        if (reAction.ContainsKey ("master_data")) {
            Cache.mst.SetLiveApiMasterData(reAction["master_data"]);
        }

        CreateMissionView();
    }

    private void SetClearedMissionNos(AppData missionNos)
    {
        var nos = new List<int>();

        // Each element of mission_nos is cast to int. The new list replaces the previous one
        // rather than merging with it.
        foreach(AppData no in missionNos["mission_nos"].getArray) {
            nos.Add((int)no);
        }

        clearedMssionIds = nos;
    }

    /// <summary>
    /// Marks the modal as finished so that a failed request still lets the cancel button close it.
    /// </summary>
    private void ResponceGiveUpGetMission(Access access)
    {
        isAllEnd = true;
    }

    /// <summary>
    /// Rebuilds everything for the current mstLiveData: the mission tables, the title, and one
    /// group view per type in displayMissionTypes order. Types outside that list get no view.
    /// </summary>
    private void CreateMissionView()
    {
        SetData(mstLiveData.liveId);

        missionGroupData.Clear();

        txtMusicInfo.SetLabel(mstLiveData.music.musicName);
        groupObjRoot.DestroyChildren();

        // The foreach variable is captured per iteration, so each load callback gets its own type.
        foreach(var missinType in displayMissionTypes) {
            if(missionListByType.ContainsKey(missinType)==false) continue;

            PrefabBehaviour.Load<MissionGroupView>("Prefabs/Live/Parts/MissionGroupView",
                                groupObjRoot,
                                (MissionGroupView _view)=> {
                                    // The view is registered in missionGroupData only inside the
                                    // load callback. The coroutine looks views up there and skips
                                    // types that have none.
                                    _view.ViewWillApper();
                                    _view.InitMissionGroupView(missinType, missionListByType[missinType], clearedMssionIds, mstLiveData, userLiveData);
                                    missionGroupData.Add(missinType, _view);
                                }
                                , Cache.CACHE_TYPE.PANEL
                                );
        }

        // Clear mission control
        if (newClearedMssionNos != null) {
           
            // Both flags are reset for the new effect run so that an earlier skip does not carry
            // over.
            isAllEnd = false;
            isSkiped = false;

            if (newClearedList == null) {
                newClearedList = new List<MstLiveMissionData>();
            }else{
                newClearedList.Clear();
            }

            foreach(var no in newClearedMssionNos) {
                MstLiveMissionData mission = GetMission (no);
                if(mission != null){
                    newClearedList.Add(mission);
                }
            }

            // Orders by the numeric MISSION_TYPE value, then by orderNo within a type, so stamps
            // play group by group in master order.
            newClearedList.Sort((x,y)=>{
                if (x.missionType == y.missionType) {
                    return x.orderNo-y.orderNo;
                }else{
                    return (int)x.missionType - (int)y.missionType;
                }
            });

            StartCoroutine(IEMissionClearEffect(newClearedList, endEffectAction));
        }else{
            // Browse mode has nothing to animate, so cancel can close immediately.
            isAllEnd = true;
        }
    }

    /// <summary>
    /// 新しくクリアしたミッションのエフェクトを表示する
    /// </summary>
    /// <param name="newCleareMissionList">Newly cleared missions.</param>
    private IEnumerator IEMissionClearEffect(List<MstLiveMissionData> newCleareMissionList, Action endAction)
    {
        // The start wait always runs, even after a skip. Example with the default values, 3
        // missions and no skip: 1.0 s, then each stamp followed by 0.6 s (1.8 s), one frame,
        // endAction, and another 0.6 s. Closing becomes possible after about 3.4 s.
        yield return new WaitForSeconds(effectStartWait);

        foreach (MstLiveMissionData mission in newCleareMissionList) {
            MissionGroupView groupView;
            if (!missionGroupData.TryGetValue(mission.missionType, out groupView)) continue;
            groupView.PushStamp(mission);

            // After a skip, the remaining stamps are pushed in the same frame.
            if(isSkiped == false) {
                yield return new WaitForSeconds(effectInterval);
            }
        }

        yield return null; //最後にnullをreturn

        // endAction runs one frame after the last stamp, before the final interval.
        if(endAction != null) {
            endAction();
        }

        // isAllEnd is set only after one more interval, so a cancel press during this wait does
        // not close the modal yet.
        yield return new WaitForSeconds(effectInterval);
        isAllEnd = true;
    }

	/// <summary>
	/// A press while the effects are playing only sets isSkiped. The modal is hidden, and then
	/// closeAction is called, only once isAllEnd is true, so closing takes a press after the
	/// effects have finished.
	/// </summary>
	override public void OnCancelButton()
	{
		if (!isSkiped)
		{
			isSkiped = true;
		}
        if(isAllEnd){
            ContentsBehaviour<ModalMonoManager>.Instance.HideModal(this,null);
            if (closeAction != null) {
                closeAction();
            }
        }
    }
		
	private void SwitchMissionInfo(AppDefine.LIVE_DIFFICULTY difficuty)
	{
		// Presses are ignored while another server access is in progress, so requests from this
		// modal do not overlap.
		if (ContentsBehaviour<AccessMonoManager>.Instance.isProcess)
		{
			return;
		}
		// userLiveData becomes null when userLiveList has no entry for this difficulty, and the
		// group views then receive null.
		userLiveData = null;
		foreach (UserLiveData data in userLiveList)
		{
			if (data.mstLive.difficulty == difficuty)
			{
				this.userLiveData = data;
				break;
			}
		}
		// A difficulty absent from stageGroupList goes no further, though userLiveData has already
		// been updated.
		if(stageGroupList.ContainsKey(difficuty))
		{
			SwitchMissionInfo(stageGroupList[difficuty]);
		}
	}

	/// <summary>
	/// Highlights the button and sends the live_id request. A reply goes to SuccessedGetMission,
	/// and a given-up request only sets isAllEnd.
	/// </summary>
	private void SwitchMissionInfo(MstLiveData mstLive) {
        mstLiveData = mstLive;
		CheckDifficultyButtonState(mstLive);

       	var param = new Dictionary<object,object> {
			{"live_id",   mstLive.liveId},
        };
        var access = new ApiAccess("live/mission/getAchived", param, SuccessedGetMission, ResponceGiveUpGetMission);
        ContentsBehaviour<AccessMonoManager>.Instance.AccessSet(access);
    }

	/// <summary>
	/// Clears every button, then lights only the one matching the live's difficulty. Any other
	/// value, such as NONE, leaves all of them off.
	/// </summary>
	private void CheckDifficultyButtonState(MstLiveData mstLive)
	{
		ResetButtons();
		switch(mstLive.difficulty)
		{
		case AppDefine.LIVE_DIFFICULTY.EASY:
			btnEasy.State  = true; break;
		case AppDefine.LIVE_DIFFICULTY.NORMAL:
			btnNormal.State = true; break;
		case AppDefine.LIVE_DIFFICULTY.HARD:
			btnHard.State = true; break;
		case AppDefine.LIVE_DIFFICULTY.EXPERT:
			btnExpert.State = true; break;
		case AppDefine.LIVE_DIFFICULTY.C_HARD:
			btnCarnivalHard.State = true; break;
		case AppDefine.LIVE_DIFFICULTY.C_EXPERT:
			btnCarnivalExpert.State = true; break;
		}
	}

	/// <summary>
	/// Each handler switches to a fixed difficulty through SwitchMissionInfo.
	/// </summary>
	private void OnPushEasy()
	{
		SwitchMissionInfo(AppDefine.LIVE_DIFFICULTY.EASY);
	}

	private void OnPushNormal()
	{
		SwitchMissionInfo(AppDefine.LIVE_DIFFICULTY.NORMAL);
	}

	private void OnPushHard()
	{
		SwitchMissionInfo(AppDefine.LIVE_DIFFICULTY.HARD);
	}

	private void OnPushExpert()
	{
		SwitchMissionInfo(AppDefine.LIVE_DIFFICULTY.EXPERT);
	}

	private void OnPushCHard()
	{
		SwitchMissionInfo(AppDefine.LIVE_DIFFICULTY.C_HARD);
	}

	private void OnPushCExpert()
	{
		SwitchMissionInfo(AppDefine.LIVE_DIFFICULTY.C_EXPERT);
	}

	private void ResetButtons()
	{
		btnEasy.State = false;
		btnNormal.State = false;
		btnHard.State = false;
		btnExpert.State = false;
		btnCarnivalHard.State = false;
		btnCarnivalExpert.State = false;
	}
}
