/*
 * Shows the unlock missions of a main story and can play their clear animation. SetData stores the
 * story id, missions, per-mission user data and mode, and sets the title. In normal mode
 * ViewActionPrep, when a previous story exists, asks the "story/mission" API for that story's
 * missions and calls the base prep only in the response callback. ViewActionWillApper picks a
 * caution text and loads one view per mission. In release-animation mode, AnimOpened starts a
 * coroutine that plays clear effects one by one and then the completion animation, cancel is
 * blocked while isPlayingAnim is set, and endAction receives isCompleted when the modal
 * disappears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Drama 解放ミッション コントローラ
/// </summary>
public class DramaReleaseMissionModalController :ModalController
{
	[SerializeField]
	private Text txtDramaTitle;
	[SerializeField]
	private Transform trnListParent;
	[SerializeField]
	private Animator completeEffectAnimator;
	[SerializeField]
	private DramaReleaseMissionAnimListener animListener;
	[SerializeField]
	private Text txtCaution;

	[SerializeField]
	private string strFormatStoryName = "{0}{1}章{2}話\n「{3}」";
	[SerializeField]
	private float releaseEffectInterval = 0.25f;

	private int mainStoryId;
	private bool isPlayReleaseAnim;

	private Action<bool> endAction;
	private bool isPlayingAnim;
	private bool isCompleted;
	private bool isAllClearedPreMission;
	private List<MstMainStoryReleaseMissionData> missionList;
	/// <summary>
	/// Keyed by mission number; a mission with no entry gets a default record in
	/// ViewActionWillApper.
	/// </summary>
	private Dictionary<int, SpDramaReleaseMissionData> userData;

	/// <summary>
	/// Maps each user record to its loaded view; PlayReleaseAnim iterates it.
	/// </summary>
	private Dictionary<SpDramaReleaseMissionData, DramaReleaseMissionView> createViewDict = new Dictionary<SpDramaReleaseMissionData, DramaReleaseMissionView>();

	public void SetData(int _mainStoryId, List<MstMainStoryReleaseMissionData> _missionList, Dictionary<int, SpDramaReleaseMissionData> _userData, bool playReleaseAnim = false, Action<bool> endPlay = null)
	{
		mainStoryId = _mainStoryId;
		endAction = endPlay;
		isPlayReleaseAnim = playReleaseAnim;
		missionList = _missionList;
		userData = _userData;
		// Reset on each SetData; only PlayReleaseAnim sets it to true.
		isCompleted = false;
		var mainStory = Cache.mst.GetMainStoryData(mainStoryId);
		if (mainStory != null && mainStory.chapterData != null)
		{
			MstMainStoryWorkData workData = Cache.mst.GetMainStoryWorkData(mainStory.chapterData.workId);
			var storyName = mainStory.title.Replace("\n", string.Empty);
			txtDramaTitle.SetLabel(string.Format(strFormatStoryName, workData.mainStoryWorkName, mainStory.chapterData.chapterNo, mainStory.orderNo, storyName));
		}
	}

	protected override void ViewActionPrep()
	{
		// Release-animation mode skips the API check and treats previous missions as cleared.
		if (isPlayReleaseAnim)
		{
			isAllClearedPreMission = true;
			base.ViewActionPrep();
			return;
		}
		var mainStory = Cache.mst.GetMainStoryData(mainStoryId);
		//前のドラマミッション
		if (mainStory != null && mainStory.conditionMainStoryId != 0)
		{
			IDictionary<object, object> data = new Dictionary<object, object>()
			{
				{"main_story_id", mainStory.conditionMainStoryId }
			};
			ApiAccessRapper apiRap = new ApiAccessRapper();
			apiRap.RequestApiAccess("story/mission", data, (_success, _data) =>
			{
				isAllClearedPreMission = true;
				// If the response has no mission list, the flag stays true; otherwise any
				// uncleared mission turns it false.
				if(_data["action"].ContainsKey("release_mission_list"))
				{
					foreach (AppData missionData in _data["action"]["release_mission_list"])
					{
						SpDramaReleaseMissionData missionObj = new SpDramaReleaseMissionData(missionData);
						isAllClearedPreMission &= missionObj.isCleard;
					}
				}

				// Base prep runs only inside the API callback, so the modal's next steps wait for
				// the response.
				base.ViewActionPrep();
			});
		}
		else
		{
			isAllClearedPreMission = true;
			base.ViewActionPrep();
		}
	}

	protected override void ViewActionWillApper()
	{
		base.ViewActionWillApper();

		if (isAllClearedPreMission)
		{
			bool isAllCompleted = true;
			// An empty userData counts as all completed.
			foreach (var missionUserData in userData.Values)
			{
				isAllCompleted &= missionUserData.isCleard;
			}

			// The "view the previous drama" note appears only outside release mode when every user
			// record is cleared.
			if (isAllCompleted && !isPlayReleaseAnim)
			{
				txtCaution.SetLabel("※ひとつ前のドラマを閲覧するとドラマが解放されます。");
			}
			else
			{
				txtCaution.SetLabel("※アイテムはプレゼントBOXへ送られます。");
			}
		}
		else
		{
			txtCaution.SetLabel("※ひとつ前のドラマのミッションを全てクリアするとカウントが始まります。");
		}

		createViewDict = new Dictionary<SpDramaReleaseMissionData, DramaReleaseMissionView>();
		foreach (var mission in missionList)
		{
			PrefabBehaviour.Load<DramaReleaseMissionView>("Prefabs/Drama/Parts/DramaReleaseMissionView", trnListParent, (_view) =>
			{
				SpDramaReleaseMissionData userData = null;
				if (this.userData.ContainsKey(mission.missionNo))
				{
					userData = this.userData[mission.missionNo];
				}
				else
				{
					// A mission without a user record gets a fresh default record built from its
					// own story id and mission number.
					userData = new SpDramaReleaseMissionData(mission.mainStoryId, mission.missionNo, 0, false, false);
				}
				_view.ViewWillApper();
				_view.SetData(mission, userData, OnPushLivePlay, isPlayReleaseAnim, isAllClearedPreMission);

				// Entries appear only as load callbacks run, so PlayReleaseAnim sees only views
				// already loaded.
				createViewDict.Add(userData, _view);
			});
		}
	}

	private void OnPushLivePlay(MstMainStoryReleaseMissionData missionData)
	{
		HideModal(()=>
		{
			// 対象ライブがないことはないかもだけど保険
			var targetLive = missionData.targetLive;
			// When the mission has no target live, the last live in the target music's live list
			// is used; if none is found, targetLive stays null and is still passed to the page.
			if (targetLive == null)
			{
				var targetLiveMusic = missionData.targetMusic;
				if (targetLiveMusic != null)
				{
					var liveList = Cache.mst.GetLiveList(targetLiveMusic.musicId);
					if (liveList != null && liveList.Count > 0)
					{
						targetLive = liveList[liveList.Count - 1];
					}
				}
			}

			Syrobex.PageManager.NewOpen("LIVE_MUSIC_SELECT", true, new object[] { targetLive });
		});
	}

	public override void AnimOpened()
	{
		base.AnimOpened();

		if (isPlayReleaseAnim)
		{
			StartCoroutine(PlayReleaseAnim());
		}
	}

	/// <summary>
	/// 開始時に コルーチン生成 Anim Play
	/// </summary>
	private IEnumerator	PlayReleaseAnim()
	{
		AppDebug.Log("Start PlayReleaseAnim", "Develop");
		isPlayingAnim = true;

		bool isAllReceived = true;
		bool playedEffect = false;
		
		// The first wait is half the interval: 0.25 s becomes 0.125 s.
		yield return new WaitForSeconds(releaseEffectInterval * 0.5f);
		
		foreach (var kv in createViewDict)
		{
			AppDebug.Log(kv.Key.strReleaseText + ":" + kv.Key.isReceived + ":" + kv.Key.isReceivedBefore, "Develop");

			// Only missions received now but not before play a clear effect, each followed by one
			// full interval.
			if (kv.Key.isReceived && !kv.Key.isReceivedBefore)
			{
				playedEffect = true;
				kv.Value.PlayClearEffect();
				yield return new WaitForSeconds(releaseEffectInterval);
			}

			isAllReceived &= kv.Key.isReceived;
		}

		// Completion plays only when every record is received and at least one effect played here;
		// if all were already received, nothing plays and isCompleted stays false.
		if (isAllReceived && playedEffect)
		{
			AppDebug.Log("play complete", "Develop");
			isCompleted = true;
			// The listener's end event calls AnimEndReleaseEffect, which clears isPlayingAnim.
			animListener.InitAction(AnimEndReleaseEffect);
			completeEffectAnimator.SetTrigger("play_effect");
		}

		// isPlayingAnim stays true only when the completion animation started and is waiting for
		// its end event.
		isPlayingAnim = isCompleted;
	}

	public override void OnCancelButton()
	{
		// Cancel is ignored only in release mode while an animation is playing.
		if (!isPlayReleaseAnim || !isPlayingAnim)
		{
			base.OnCancelButton();
		}
	}

	public void AnimEndReleaseEffect()
	{
		isPlayingAnim = false;
	}

	protected override void ViewActionWillDisappear()
	{
		base.ViewActionWillDisappear();

		if (endAction != null)
		{
			// Reports whether the completion animation was started.
			endAction(isCompleted);
		}
	}
}
