/*
 * Renders one stage node of a growth-event map: an episode label, a lock state, mission icons, a
 * stage button and a drama button. stageNo is set in the inspector. SetData compares it with the
 * user's current stage to decide locking. It takes the episode number from the event story whose
 * eventPt equals stageNo, and it colors mission icons from the user's missions for this stage. The
 * drama button is wired once in Awake. The stage button is wired only in SetData, for a nonzero
 * stage that has a stage action. Both buttons pass stageNo to their callbacks.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// イベント成長期ステージビュー.
/// </summary>
public class EventGrowthStageView : PrefabBehaviour
{
	/// <summary>ステージ番号</summary>
	[SerializeField, DisplayName("ステージ番号")]
	private int stageNo = 0;

	/// <summary>マップ、宝箱等のステージ開始のボタン</summary>
	[SerializeField, DisplayName("ステージボタン")]
	private ButtonComponent stageButton = null;

	/// <summary>ドラマチェックのボタン</summary>
	[SerializeField, DisplayName("ドラマボタン")]
	private ButtonComponent dramaButton = null;

	/// <summary>ミッションの表示</summary>
	[SerializeField, DisplayName("ミッション")]
	private GameObject gmoMission = null;

	/// <summary>ミッションアイコン</summary>
	[SerializeField, DisplayName("ミッションアイコン")]
	private Image[] missionArray = null;

	/// <summary>ミッション達成時アイコンのスプライト</summary>
	[SerializeField, DisplayName("ミッション達成時アイコン")]
	private Sprite missionOnSprite = null;

	/// <summary>ミッション未達成時アイコンのスプライト</summary>
	[SerializeField, DisplayName("ミッション未達成時アイコン")]
	private Sprite missionOffSprite = null;

	/// <summary>ステージ未解放アイコン</summary>
	[SerializeField, DisplayName("未解放アイコン")]
	private GameObject gmoLock = null;

	/// <summary>
	/// Applied to every image in lockedColorImageList while the stage is locked; unlocked stages
	/// use white.
	/// </summary>
	[SerializeField, DisplayName("未開放の時に変わる色")]
	private Color unplayableColor = Color.gray;				// 未解放時の色

	/// <summary>未解放時に色を変えるオブジェクト</summary>
	[SerializeField, DisplayName("未解放時に色が変わるオブジェクト")]
	private Image[] lockedColorImageList = null;

	/// <summary>キャラ位置</summary>
	[DisplayName("キャラ位置")]
	public Transform rootCharaPos = null;

	/// <summary>アニメーションコンポーネント</summary>
	[SerializeField, DisplayName("アニメーション")]
	private new Animation cacheAnimation = null;


	/// <summary>イベント情報</summary>
	MstEventData mstEventData = null;

	/// <summary>ユーザ成長イベント情報</summary>
	UserEventGrowthData userEventGrowthData = null;

	/// <summary>ステージアクション</summary>
	Action<int> stageAction;

	/// <summary>ドラマアクション</summary>
	Action<int> dramaAction;

	/// <summary>最大ミッション数</summary>
	int maxMission = 0;

	/// <summary>
	/// 起動時にコンポーネント設定を行う.
	/// </summary>
	void Awake()
	{
		dramaButton.SetBtnInit(OnDramaButton);

		// The icon count is fixed here, and SetData always loops over exactly this many icons.
		maxMission = missionArray.Length;

		if(null != cacheAnimation)
		{
			// The animation stays off until SetData finds the stage unlocked.
			cacheAnimation.enabled = false;
		}
	}

	/// <summary>
	/// プレハブが生成された時の処理.
	/// </summary>
	protected override void ViewActionPrep()
	{
		ViewPreped();
	}


	/// <summary>
	/// Prefabから復元された際のインスタンス生成時.
	/// </summary>
	protected override void ViewActionInstantiate()
	{
		ViewInstantiated();
	}


	/// <summary>
	/// 画面表示の直前の処理.
	/// </summary>
	protected override void ViewActionWillApper()
	{
		ViewDidApper();
	}

	/// <summary>
	/// データの設定.
	/// </summary>
	public void SetData(MstEventData mstData, UserEventGrowthData userData, Action<int> _stageAction, Action<int> _dramaAction = null)
	{
		mstEventData			= mstData;
		userEventGrowthData	= userData;
		stageAction			= _stageAction;
		dramaAction			= _dramaAction;

		// ステージ別
		Action onClick			= null;
		MstMainStoryData mainStory = null;
		List<MstEventStory> list = Cache.mst.GetEventStoryList(mstEventData.eventId);
		if (null != list)
		{
			foreach (MstEventStory d in list)
			{
				if (this.stageNo != d.eventPt)
				{
					continue;
				}

				mainStory = d.mainStoryData;
				break;
			}
		}
		// Without a matching story the stage number is used, e.g. stage 3 shows "3話".
		int orderNo = null != mainStory ? mainStory.orderNo : this.stageNo;
		dramaButton.SetLabel(string.Format("{0}話", orderNo));
		// Stage 0 hides the missions and never gets a stage click handler.
		if (0 == this.stageNo)
		{
			gmoMission.SafeActive(false);
		}
		else
		{
			gmoMission.SafeActive(true);

			// ステージアクションがセットされている場合のみボタンにメソッドをセットする
			if (stageAction != null)
			{
				onClick = this.OnStageButton;
			}
		}

		// ステージがアンロックされている場合
		bool isStageLocked	= true;
		// A stage is unlocked when it comes before the user's stage, or equals it while the user's
		// stage is not locked. For example, with user stage 4 locked, stages 1 to 3 are unlocked
		// and stages 4 and up are locked.
		if((stageNo == userEventGrowthData.stageNo && !userEventGrowthData.isLock) || stageNo < userEventGrowthData.stageNo)
		{
			isStageLocked = false;
		}

		// 未解放アイコン
		gmoLock.SafeActive(isStageLocked);
		if(null != lockedColorImageList)
		{
			Color	color	= isStageLocked ? unplayableColor : Color.white;
			foreach(Image img in lockedColorImageList)
			{
				if(null != img)
				{
					img.color	= color;
				}
			}
		}


		// ほかのステージなど操作を受け付けない状態のときはアクションをセットしない
		if (onClick != null)
		{
			// When onClick is null, the button keeps whatever handler it already had.
			stageButton.SetBtnInit(onClick);
		}

		if(null != cacheAnimation && isStageLocked == false)
		{
			cacheAnimation.enabled	= true;
			cacheAnimation.Play();
		}

		// 成長期ミッション
		bool isDramaUnlock = true;
		// This local array shadows the field, so the icons are reached through this.missionArray.
		UserEventGrowthMissionData[] missionArray =userEventGrowthData.GetMissionArray(stageNo);
		if (null != missionArray)
		{
			int setCount = missionArray.Length;
			for (int ii = 0; ii < maxMission; ii++)
			{
				// An icon is on only if a mission exists at that index and is cleared. Any other
				// icon turns the drama button off. For example, 3 icons and 2 cleared missions
				// leave the third icon off and the drama disabled. A null mission array leaves the
				// icons untouched and the drama enabled.
				if (ii < setCount && true == missionArray[ii].isCleared)
				{
					this.missionArray[ii].SetImage(missionOnSprite);
				}
				else
				{
					this.missionArray[ii].SetImage(missionOffSprite);
					isDramaUnlock = false;
				}
			}
		}

		// ドラマボタンが活性化しているかどうか設定
		if(null != dramaButton)	dramaButton.State = isDramaUnlock;
	}


	/// <summary>
	/// ステージアクション
	/// </summary>
	void OnStageButton()
	{
		if (stageAction != null)
		{
			// Passes this node's inspector stage number.
			stageAction(stageNo);
		}
	}

	/// <summary>
	/// ドラマアクション
	/// </summary>
	void OnDramaButton()
	{
		if (dramaAction != null)
		{
			// Passes this node's inspector stage number.
			dramaAction(stageNo);
		}
	}
}
