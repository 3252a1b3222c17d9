/*
 * Shows a mission cleared or failed panel and waits for the player. DisplaySugorokuMissionClear
 * sets animator flags, text and logo and enters OPEN. In OPEN, Update starts closing on a click
 * once the animator reaches the end state; in FINISH it waits for the close state, runs the end
 * callback once and may destroy itself. AnimPlayFirstSe and AnimPlayClearSe choose sound effects
 * from the cleared flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class SugorokuMissionClearView : PrefabBehaviour
{
	[SerializeField]
	private Animator dispAnimator = null;
	[SerializeField]
	private GameObject gmoCleared;
	[SerializeField]
	private GameObject gmoFailed;
	[SerializeField]
	private GameImageView eventLogo;
	[SerializeField]
	private Text txtMissioinText;
	[SerializeField]
	private bool autoDestory = false;
	private STATE state = STATE.NONE;
	private bool isCleared = false;

	System.Action endAction = null;

	private enum STATE
	{
		NONE,
		OPEN,
		FINISH,
	}

	private string endState = "end";
	private string closeState = "close";

	public void DisplaySugorokuMissionClear(MstEventData eventData, MstEventSugorokuLiveMissionData missionData, OtoStageResult resultData, SugorokuLiveResultApiData sugorokuResult,
		System.Action endAction)
	{
		this.endAction = endAction;
		// A missing API result counts as a failed mission.
		isCleared = sugorokuResult != null ? sugorokuResult.isMissionClear : false;
		dispAnimator.SetBool("isActive", true);
		dispAnimator.SetBool("isClear", isCleared);
		AppDebug.Log("DisplaySugorokuMissionClear:" + isCleared, "Develop");
		gmoCleared.SafeActive(isCleared);
		gmoFailed.SafeActive(!isCleared);
		state = STATE.OPEN;
		txtMissioinText.SetLabel(missionData != null ? missionData.description : "ミッション情報はありません。");
		if(eventLogo != null)
		{
			eventLogo.LoadImageName(string.Format(DEFINE_FILE.EVENT.EVENT_TOP_LOGO,eventData.eventId));
		}
	}

	public void AnimPlayFirstSe()
	{
		if(isCleared)
		{
			AppAudioManager.PlaySE(2010, Cache.CACHE_TYPE.PANEL);
		}
		else
		{
			AppAudioManager.PlaySE(2005, Cache.CACHE_TYPE.PANEL);
		}
	}

	public void AnimPlayClearSe()
	{
		if (isCleared)
		{
			AppAudioManager.PlaySE(12, Cache.CACHE_TYPE.PANEL);
		}
	}

	void Update()
	{
		switch(state)
		{
		case STATE.OPEN:
			// Clicks are ignored until layer 0 reaches the end state, and only the frame of the
			// press counts.
			if(dispAnimator.GetCurrentAnimatorStateInfo(0).IsName(endState) && Input.GetMouseButtonDown(0))
			{
				dispAnimator.SetBool("isActive", false);
				state = STATE.FINISH;
			}
			break;
		case STATE.FINISH:
			if(dispAnimator.GetCurrentAnimatorStateInfo(0).IsName(closeState))
			{
				if(endAction != null)
				{
					endAction();
				}
				// Going back to NONE stops further checks, so endAction runs only once.
				state = STATE.NONE;
				if(this.autoDestory)
				{
					Destroy(this.gameObject);
				}
			}
			break;
		}
	}
}
