/*
 * Runs the screen shown after a live as a state machine driven by the next button. It gets the
 * result in one of two ways: it posts the play data to a result endpoint, or it replays a saved
 * response. The response is parsed into resultApiData. The screen then steps through score,
 * missions, unlocks, rewards, card experience and closeness, and ends with a final salvage call
 * and a page change. The state field decides what each press does, and SetState copies that state
 * into the animator. MusicBreakData keeps the request, the before-snapshots and the response, so a
 * panel prepared again after the result call succeeded shows the saved response instead of sending
 * again. The Tutorial methods, reached through ITutorial, reuse the same views with scripted steps
 * and tutorial step requests.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Syrobex;

/// <summary>
/// ViewActionWillApper dereferences resultApiData and afterUserLiveData. Only SuccessedResultApi
/// assigns them, so the appear setup must not run before a result has been parsed.
/// </summary>
public class LiveResultPanelController : PanelController, ITutorial
{
	[SerializeField] private Animator myAnimator;
	/// <summary>
	/// This is the current step of the result sequence. Both next-button handlers switch on it, and
	/// SetState also writes it to the animator as an integer.
	/// </summary>
	[SerializeField] private STATE state;

	/// <summary>
	/// This is the parent transform for the score-rank prefab that ViewActionWillApper loads from a
	/// path given in the response.
	/// </summary>
	[SerializeField] private Transform tranRankGmoRoot;
	//プレイ曲の楽曲情報
	[SerializeField] private LiveDataView playedLiveDataView;

	[SerializeField, DisplayName("Liveプレイ結果View")] private LiveResultScoreView liveResultView;
	[SerializeField, DisplayName("ユーザ獲得物表示View")] private LiveResultGetUserResouceView getUserRecourceView;
	[SerializeField, DisplayName("カード経験値表示View")] private LiveResultCardResourceView getCardResourceView;

	//センターカード
	[SerializeField] private CardImageView leftCenterCardImage;
	[SerializeField] private CardImageView rightCenterCardImage;
	/// <summary>
	/// It is shown only when MusicBreakData reports auto play; the visibility is set in
	/// SuccessedResultApi.
	/// </summary>
	[SerializeField] private GameObject gmoAutoPlay;

	//カーニバル振動エフェクト
	[SerializeField] private GameObject gmoCarnival;

	[SerializeField] private ButtonComponent btnNext;

	/// <summary>
	/// Name of the animator integer parameter that SetState writes the state enum value into.
	/// </summary>
	private string animKeyDsiplayState = "displayState";

	/// <summary>
	/// These hold the result context. InitResultData or InitResultFromBreakData fills them, and
	/// they are later used to build the request and to choose the next page.
	/// </summary>
	private MstLiveData mstLiveData;
	/// <summary>
	/// These are before-values for the result. SetPreData takes them, or they are restored from
	/// MusicBreakData. They are handed to LiveResultApiData so it can compare before and after, for
	/// example through GetBeforeUserCard.
	/// </summary>
	private UserParamData preUserParamData;
	private List<UserCardData> preUserCardList;
	private UserLiveData afterUserLiveData;
	/// <summary>
	/// This is the play data from the game launcher or from break data. MakeResultRequestParam
	/// reads score, judgement counts, combo flags and drop indexes from it.
	/// </summary>
	private OtoStageResult stageResult;
	/// <summary>
	/// This is the parsed response. It stays null until SuccessedResultApi runs, which is why
	/// AddPreloadResource and PlayResultSe check it before use.
	/// </summary>
	private LiveResultApiData resultApiData;
	private MstMapSpotData mstSpotData;
	private MstEventData mstEventData;

	//チュートリアル進行フラグ
	private bool tutorialChangedItem;
	//チュートリアル進行フラグ
	private bool isTutorialInited;
	//チュートリアル進行フラグ
	private bool skipTutorialResult;

	/// <summary>
	/// Presses closer together than this many real seconds are dropped by the debounce checks in
	/// both next-button handlers.
	/// </summary>
	[SerializeField] private float nextButtonInterval = 0.7f;
	/// <summary>
	/// float.MinValue makes the first press always pass, because MinValue plus 0.7 is still far
	/// below any realtimeSinceStartup.
	/// </summary>
	private float preButtonPushedTime = float.MinValue;
	/// <summary>
	/// Index into the list that is being shown modal by modal. The live-release and sp-drama
	/// sequences share it, and each resets it to 0 when it starts.
	/// </summary>
	private int nowIdx;
	/// <summary>
	/// Becomes true once the paid salvage call succeeds, and RequestLastApi then skips its own
	/// purchase-0 salvage. ViewActionPrep clears it.
	/// </summary>
	private bool isSendAfterApi;

	//チュートリアルメソッド
	private void TutorialInitialize()
	{
		// TutorialCheckResultAccess calls itself after restoring data, so this guard makes the
		// result context load only once.
		if (!isTutorialInited)
		{
			InitResultData();

			isTutorialInited = true;
		}
	}

    public void TutorialViewActionPrep()
    {
		// Tutorial counterpart of ViewActionPrep. Every branch of the check is meant to end in
		// ViewPreped, either through SuccessedResultApi or after the step 57 request.
		TutorialCheckResultAccess();
	}

	public void TutorialViewActionInstantiate()
    {
		ViewActionInstantiate();
    }

	public void TutorialViewActionWillApper()
    {
		// In the skipped-result path resultApiData was never assigned. The normal appear setup
		// dereferences it, so that setup is bypassed here.
		if (skipTutorialResult)
        {
			ViewDidApper();
        }
        else
        {
			ViewActionWillApper();
        }
    }

	public void TutorialViewActionDidApper()
    {
		// Binds the tutorial handler to the same next button that Awake bound to OnPushNextButton,
		// so tutorial presses follow the scripted switch.
		btnNext.SetBtnInit(() => OnTutorialPushNextButton());
		if (skipTutorialResult)
        {
			ViewActionDidApper();

			// With the result skipped, the screen fades out and moves straight to the home page.
			StartCoroutine(ITutorialSkipResult());
		}
		else
        {
			ViewActionDidApper();
		}
	}

	private IEnumerator ITutorialSkipResult()
    {
		// The fader may be null. In that case the page change below happens without any fade.
		FadeBase fader = ContentsBehaviour<PageManager>.Instance.CreateFade(1, 0);
		AppDebug.Log("Create.Fader", AppDebug.Category.Develop);

		if (fader != null)
        {
			fader.SetParamator(1f, Color.black);
			fader.FadeOut();
        }

		// This is an if, not a loop, so at most one frame is spent on the fade before the wait on
		// PageManager starts.
		if (fader != null && fader.IsFading)
        {
			yield return null;
        }
		// Polls every frame until PageManager reports no process running, then opens the next
		// page.
		while (PageManager.IsProcess())
        {
			yield return null;
        }

		AppDebug.Log("End.PageProcess", AppDebug.Category.Develop);

		TutorialExecMoveNext();

		// Fades back in after HOME_TOP has been requested.
		if (fader != null)
		{
			fader.FadeIn();
		}
	}

	public void TutorialViewActionWillDisappear()
    {
		ViewActionWillDisappear();
    }

	//リザルト表示要求チェック
	private void TutorialCheckResultAccess()
    {
		// This is reset on each pass, so the user-resource step shows the rabbit explanation until
		// the conversion response sets the flag.
		tutorialChangedItem = false;

		// If MusicInterface holds no live data, it is restored from MusicBreakData after a
		// talent/top request, and then this check runs again.
		if (!MusicInterface.Instance.isSetData)
        {
			RequestApiAccess("talent/top", null, (ServerAccess _access, AppData _data) =>
			{
				//データ復元
				MusicInterface.Instance.LoadFromBreakData(MusicBreakData.instance);
				// TutorialInitialize reads the launcher's result, so stageResult is overwritten
				// with the stored result right after.
				TutorialInitialize();
				stageResult = MusicBreakData.instance.stageResultInfo;

				AppDebug.Log("itemCount=" + stageResult.getItemList.Count, AppDebug.Category.Develop);

				// The check runs again now that MusicInterface holds the restored data.
				TutorialCheckResultAccess();
			});
        }
        else
        {
			//まとめてやれる部分は同時にやる
			TutorialInitialize();

            // Above step 55 the tutorial result was already sent. The saved response is shown if
            // one exists; otherwise step 57 is marked done and the result view is skipped. At step
            // 55 or below the result still has to be sent.
            if (TutorialManager.tutorialStep > 55)
			{
				// The before-snapshots are rebuilt from current data, the same way as SetPreData
				// but without writing MusicBreakData. The saved common user_data is applied before
				// the saved response is shown.
				if (AppKvsManager.user.liveResultData.Count > 0)
				{
					//ライブリザルトAPIをリクエスト
					preUserParamData = new UserParamData(Cache.user.param.appData);
					preUserCardList = new List<UserCardData>();
					foreach (UserCardData info in MusicInterface.Instance.unitData.unitCardData.Values)
					{
						preUserCardList.Add(new UserCardData(info.appData));
					}

					//ローディングを表示させない
					AppScene scene = AppSceneManager.CurrentScene<AppScene>();
					if (null != scene)
					{
						scene.isLockShowToast = true;
					}

					state = STATE.EXEC_API;

					//ユーザーデータは先に更新してしまう
					Cache.user.UpdateUserData(AppKvsManager.user.liveResultData["common"]["user_data"]);

					// SuccessedResultApi is passed a null access, and it does not read that
					// argument.
					SuccessedResultApi(null, AppKvsManager.user.liveResultData);
				}
				else
				{
					// The callback sets skipTutorialResult, so both appear methods take the
					// fade-to-home path.
					ContentsBehaviour<TutorialManager>.Instance.RequestStepDone(57, () =>
					{
						skipTutorialResult = true;
						ViewPreped();
					});
				}
			}
			else
			{
				// The default isTutorialApi=true sends the result as tutorial step 55.
				TutorialRequestResultApi();
            }
        }
    }

	//リザルトAPIリクエスト
	private void TutorialRequestResultApi(bool isTutorialApi = true)
	{
		//ローディングを表示させない
		AppScene scene = AppSceneManager.CurrentScene<AppScene>();
		// Sets isLockShowToast on the current scene while the request runs; ViewActionWillApper
		// later calls ToastShow.
		if (null != scene)
		{
			scene.isLockShowToast = true;
		}
					
		// In EXEC_API the first next press starts the stage result display.
		state = STATE.EXEC_API;

		//ドロップアイテムのIndex取得
		List<int> dropItemIndexs = new List<int>();
		// Every drop is claimed, whatever the play collected: with 3 drops the list is [0, 1, 2].
		for (int i = 0; i < MusicInterface.Instance.dropItems.Count; ++i)
		{
			dropItemIndexs.Add(i);
		}

		//入手アイテムにキューブが入ってくるように調整
		if (stageResult != null)
        {
			// Aligns the stored result's item data with those indexes and writes it back to
			// MusicBreakData.
			stageResult.SetTutorialItemData(dropItemIndexs);
			MusicBreakData.instance.stageResultInfo = stageResult;
		}

		//数値チェック用に保存
		SetPreData();

		IDictionary<object, object> param = MakeResultRequestParam();
		// The indexer replaces the list that MakeResultRequestParam already added under this key;
		// Add would throw on the existing key.
		param["drop_item_indexs"] = dropItemIndexs;
		// With isTutorialApi the parameters go to tutorial/step/done with step_no 55; otherwise
		// the same parameters go to live/result. Both responses are saved and shown through
		// TutorialSuccessedResultApi.
		if (isTutorialApi)
        {
			param.Add("step_no", 55);
			RequestApiAccess("tutorial/step/done", param, (ServerAccess _access, AppData _appData) =>
			{
				TutorialSuccessedResultApi(_access, _appData);
			});
		}
        else
        {
			RequestApiAccess("live/result", param, (ServerAccess _access, AppData _appData) =>
			{
				TutorialSuccessedResultApi(_access, _appData);
			});
		}
	}

	//リザルト結果が到着
	private void TutorialSuccessedResultApi(ServerAccess access, AppData appData)
	{
		//リザルトデータをセット
		AppKvsManager.user.liveResultData = appData;

		//リザルトを表示
		SuccessedResultApi(access, appData);
	}

	//次への進行ボタン押下
	private void OnTutorialPushNextButton()
	{
		// This is the tutorial version of OnPushNextButton. It debounces only in EXEC_API (through
		// OnPushNextButton) and in DISP_USER_RESOURCE. After card experience it plays the closing
		// message instead of events, closeness and salvage.
		switch (state)
		{
			case STATE.EXEC_API:
				OnPushNextButton();
				break;

			case STATE.DISP_STAGE_RESULT:
				if (liveResultView.isEndDisplay)
				{
					SetState(STATE.DISP_MISISON_CLEARED, true);

					//ミッション情報の表示
					DisplayLiveMissionInfo();
				}
				else
				{
					//未表示分を表示去せる
					liveResultView.SkipView();
				}
				break;

			case STATE.DISP_MISISON_CLEARED:
				// Nothing happens here. The chain of mission, release and sp-drama modals sets
				// DISP_MISISON_END by itself.
				break;

			// The get-all button gets an empty handler. In the tutorial, conversion is driven by
			// the rabbit explanation below instead.
			case STATE.DISP_MISISON_END:
				//ユーザー獲得リソース表示
				DisplayUserResource(OnTutorialPushedGetAllRewardButton);

				break;

			case STATE.DISP_USER_RESOURCE:
				//連打防止チェック
				float currntRealTime = Time.realtimeSinceStartup;
				if (currntRealTime < preButtonPushedTime + nextButtonInterval)
				{
					return;
				}

				//押された時刻を記録
				preButtonPushedTime = currntRealTime;
				
				if (getUserRecourceView.isEndDisplay)
				{
					// Before the conversion response, tutorialChangedItem is false and a press
					// starts the rabbit explanation. After the response, the same press moves on
					// to card experience.
					if (tutorialChangedItem)
                    {
						//ユーザー獲得リソース->エフェクト非表示
						getUserRecourceView.HideEffect();

						DisplayCardExp();
					}
                    else
                    {
						//ウサギ変換説明
						StartCoroutine(IPlayTutorialRainbowRabbitText());
					}
				}
				else
				{
					//演出中だけSkip
					getUserRecourceView.SkipView();
				}
				break;

			case STATE.DISP_CARD_RESOUCE:
				if (getCardResourceView.isEndDisplay)
				{
					// END has no case in this switch, so later presses do nothing while the
					// closing message plays.
					StartCoroutine(IPlayTutorialMoveToApartment());
					SetState(STATE.END, true);
				}
				break;
		}
	}

	//全部受け取るボタンがおされた
	private void OnTutorialPushedGetAllRewardButton()
	{
	}

	//うさぎテキスト
	private IEnumerator IPlayTutorialRainbowRabbitText()
    {
		AppDebug.Log("IPlayTutorialRainbowRabbitText", AppDebug.Category.Develop);

		// Plays three navigation messages in order, each awaited through yield return
		// StartCoroutine. NaviDisplayFront is called between the second and the third.
		yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText(AppTextData.Type.TUTORIAL, 8102), new Vector2(0.7f, 0.5f)));

		yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText(AppTextData.Type.TUTORIAL, 8111), new Vector2(0.7f, 0.5f)));

		ContentsBehaviour<TutorialManager>.Instance.NaviDisplayFront();

		yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText(AppTextData.Type.TUTORIAL, 8112), new Vector2(0.7f, 0.5f)));

		AppDebug.Log("IPlayTutorialRainbowRabbitText", AppDebug.Category.Develop);

		// When ShowMarker returns null, a fixed message is shown and the step is still requested,
		// so the tutorial goes on either way.
		GameObject obj = ContentsBehaviour<TutorialManager>.Instance.ShowMarker(getUserRecourceView.firstNotGetItem, TutorialManager.MARKER_TYPE.DOWNER_ARROW, 80f, true);
		if (obj == null)
		{
			string str = "と思ったら虹ウサをゲットしていませんでしたね。\n次は頑張りましょう！";
			//次ボタン表示
			yield return StartCoroutine(PlayTutorialNaviMessage(str, new Vector2(0.7f, 0.5f)));

			//つき進行リクエスト
			TutorialRequestChangeTsukiusaToItem();
		}
		else
        {
			// Moving the marked object to the last sibling makes it draw above its siblings in the
			// UI, so it can be tapped.
			obj.transform.SetAsLastSibling();

			bool buttonPushed = false;
			// The button is taken from the object or, if it has none, from its children. Its
			// handler only sets a local flag, and the loop below checks that flag every frame.
			ButtonComponent button = obj.GetComponent<ButtonComponent>();
			if (button == null)
            {
				button = obj.transform.GetComponentInChildren<ButtonComponent>();
			}

			AppDebug.Log("result.TargetButton:" + button, AppDebug.Category.Develop);

			button.SetBtnInit(() => {
				buttonPushed = true;
			});

			while (buttonPushed == false)
            {
				yield return null;
            }

			AppDebug.Log("result.TargetButton:" + Cache.user.param.stone + ":" + resultApiData.consumeRequestItemStoneCnt, AppDebug.Category.Develop);

			//つき進行リクエスト
			TutorialRequestChangeTsukiusaToItem();
		}
	}

	//アイテム変換
	private void TutorialRequestChangeTsukiusaToItem()
	{
		//既に進捗済み
		if (TutorialManager.tutorialStep > 57)
        {
			return;
        }

		AppDebug.Log("TutorialRequestChangeTsukiusaToItem", AppDebug.Category.Develop);

		// The request sends purchase 1 with step_no 57. The response carries the converted items
		// under action.
		IDictionary<object, object> param = new Dictionary<object, object>
		{
			{ "purchase", 1 },
			{ "step_no", 57 },
		};
		RequestApiAccess("tutorial/step/done", param, (ServerAccess _access, AppData _appData) =>
		{
			TutorialSuccessedChangeTsukiusaToItem(_access, _appData);
		});
	}

	//取り出し
	private void TutorialSuccessedChangeTsukiusaToItem(ServerAccess access, AppData appData)
	{
		//データ初期化
		AppKvsManager.user.livePrepareData = TreeData.Map;
		// Replaces the saved prepare and result data, which TutorialCheckResultAccess checks by
		// Count before replaying a result.
		AppKvsManager.user.liveResultData = TreeData.Map;

		//すでにアイテムにとき変わっている
		tutorialChangedItem = true;

		// Reads get_items and, when present, every drop_item_bonus entry. Unlike
		// SuccessedChangeTsukiusaToItem, bonus entries here are not filtered by boostNum.
		AppData actionData = appData["action"];
		//通常の報酬を取得
		GetItemListApiData getItemData = new GetItemListApiData(actionData["get_items"]);

		List<GetItemData> dropBounsData = new List<GetItemData>();
		if (actionData.ContainsKey("drop_item_bonus"))
		{
			foreach (AppData itemData in actionData["drop_item_bonus"])
			{
				dropBounsData.Add(new GetItemData(itemData));
			}
		}

		//表示幕吐いておく
		ContentsBehaviour<TutorialManager>.Instance.HideAll();

		//10->９等へ変換を表示
		StartCoroutine(getUserRecourceView.IEPlayGetAddedItem(getItemData, dropBounsData, () =>
		{
			//ナヴィでテキスト表示するだけで表示要求は無い
			ContentsBehaviour<TutorialManager>.Instance.ShowNavigation(AppTextData.GetText(AppTextData.Type.TUTORIAL, 8201), new Vector2(0.4f, 0.35f), () =>
			{
				// After the navigation closes, DISP_USER_RESOURCE is set. The next press, now with
				// tutorialChangedItem true, goes to card experience.
				ContentsBehaviour<TutorialManager>.Instance.HideAll();

				state = STATE.DISP_USER_RESOURCE;
			});
		}));
	}

	//チュートリアル移動
	private IEnumerator IPlayTutorialMoveToApartment()
    {
		// Shows the closing navigation message, then the same home transition that the
		// skipped-result path uses.
		yield return StartCoroutine(PlayTutorialNaviMessage(AppTextData.GetText(AppTextData.Type.TUTORIAL, 8301), new Vector2(0.7f, 0.4f)));

		ContentsBehaviour<TutorialManager>.Instance.HideAll();

		TutorialExecMoveNext();
	}

	//次の画面へ進行
	private void TutorialExecMoveNext()
	{
		//チュートリアルを正常終了
		PageManager.Open(PageNames.HOME_TOP);
	}

	//初期化部はここで一旦切っておくと調整しやすい

	private void Awake()
	{
		// Default binding. TutorialViewActionDidApper later binds the tutorial handler to the same
		// button.
		btnNext.SetBtnInit(() => OnPushNextButton());
	}

	/// <summary>
	/// Empty override. The panel advances only through button presses, AnimOpenEnd and callbacks.
	/// </summary>
	protected override void Update()
	{
	}

	protected override void ViewActionPrep()
	{
		// Reset on each preparation, so RequestLastApi sends its free salvage unless a paid
		// salvage succeeds during this showing.
		isSendAfterApi = false;

		//リザルトAPIが実行されたらリザルトを表示できなくても仕方ないとしていく
		if (MusicBreakData.instance.breakState == MusicBreakData.BREAK_STATE.RESULT_API_END)
		{
			InitResultFromBreakData();

			//リザルト表示
			AppDebug.Log("SuccessedResultApi", AppDebug.Category.Develop);
			
			//ローディングを表示させない
			AppScene scene = AppSceneManager.CurrentScene<AppScene>();
			if (null != scene)
			{
				scene.isLockShowToast = true;
			}

			state = STATE.EXEC_API;
			// Uses the same parse-and-show path as a live response, with a null access.
			SuccessedResultApi(null, MusicBreakData.instance.resultAppData);
		}
		else
		{
			// Otherwise the context is loaded from the game and the result is sent now.
			InitResultData();
			RequestResultApi();
		}
	}

	protected override void AddPreloadResource(ref ResourceDownLoad downloader)
	{
		UserUnitData unitData = MusicInterface.Instance.unitData;
		// Voice 22 is queued for both center characters, but only outside the tutorial and only
		// when unit data exists.
		if (unitData != null && !TutorialManager.isTutorial)
		{
			//ボイス
			downloader.AddVoiceResource(unitData.leftCenterUnitData.mstCard.charactorId, 22, true, AppCriAtom.BIND_TYPE.TEMP);
			downloader.AddVoiceResource(unitData.rightCenterUnitData.mstCard.charactorId, 22, true, AppCriAtom.BIND_TYPE.TEMP);
		}

		// Item resources need the parsed response. Before SuccessedResultApi it is null, so only
		// the voices above are queued.
		if (resultApiData != null)
		{
			//獲得アイテムのアイコン
			foreach (GetItemData data in resultApiData.getItemData.items)
			{
				downloader.AddItemIcon(data.item);

				// For a card reward, outside the tutorial, the card character's voice 52 is also
				// queued, provided the card master data is found.
				if (!TutorialManager.isTutorial && data.itemType == AppDefine.ITEM_TYPE.CARD)
				{
					MstCardData card = Cache.mst.GetCardData(data.itemId);
					if (null != card)
					{
						downloader.AddVoiceResource(card.charactorId, 52, false, AppCriAtom.BIND_TYPE.TEMP);
					}
				}
			}

			if (resultApiData.userRankUpRewards != null)
			{
				foreach (GetItemListApiData data in resultApiData.userRankUpRewards)
				{
					foreach (GetItemData itemData in data.items)
					{
						downloader.AddItemIcon(itemData.item);
					}
				}
			}

			if (resultApiData.apartmentRankUpRewards != null)
			{
				foreach (GetItemListApiData data in resultApiData.apartmentRankUpRewards)
				{
					foreach (GetItemData itemData in data.items)
					{
						downloader.AddItemIcon(itemData.item);
					}
				}
			}

			//パフェ画像ボイスの対象者 レベルがあがっていたらロード
			if (resultApiData.afterCardList != null)
  			{
				foreach (UserCardData data in resultApiData.afterCardList)
				{
					//前のレベルを取得
					UserCardData beforeData = resultApiData.GetBeforeUserCard(data.cardId);

					//チュートリアル上ではてんたく乗っ取りは行われない
					if (!TutorialManager.isTutorial)
                    {
						//カードレベルが上がった場合のみ更新
						if (beforeData == null || data.lv > beforeData.lv)
						{
							// A card is queued when it has no before-snapshot or its level went
							// up: level 10 to 12 queues voice 22, level 12 to 12 does not.
							downloader.AddVoiceResource(data.mstCard.charactorId, 22, true, AppCriAtom.BIND_TYPE.TEMP);
						}
					}
				}
			}
		}
	}

	//ＢＧＭの再生
	protected override void PlayBGM()
	{
		//楽曲選択と同じ
		ContentsBehaviour<AppAudioManager>.Instance.PlayBgm(bgmId, null, Cache.CACHE_TYPE.PAGE);

		//DL中は再生させない
		if (Cache.isDbDownloadEnd)
		{
			//ボリューム調整
			ContentsBehaviour<AppAudioManager>.Instance.FadeInBgm(0.5f, null);
		}
	}





	//リザルトの初期化処理（主に変数の初期化）

	//ライブリザルトの初期化
	private void InitResultData()
	{
		//ライブリザルトの情報を設定
		stageResult = OtoGameLauncher.Instance.StageResult;
		// The live, spot and event master data come from MusicInterface; stageResult, set just
		// above, comes from the game launcher.
		mstLiveData = MusicInterface.Instance.mstLiveData;
		mstSpotData = MusicInterface.Instance.mstMapSpotData;
		mstEventData = MusicInterface.Instance.eventData;
	}

	//中断データからライブリザルトの初期化
	private void InitResultFromBreakData()
	{
		AppDebug.Log("InitResultFromBreakData", AppDebug.Category.Develop);

		// This is the resume path. The result and the before-snapshots come from MusicBreakData,
		// so comparisons use the values stored before the first send.
		stageResult = MusicBreakData.instance.stageResultInfo;

		mstLiveData = MusicInterface.Instance.mstLiveData;
		mstSpotData = MusicInterface.Instance.mstMapSpotData;
		mstEventData = MusicInterface.Instance.eventData;

		preUserParamData = MusicBreakData.instance.preUserParam;
		preUserCardList = MusicBreakData.instance.preCardList;

		//念の為に表示前に更新
		if (MusicBreakData.instance.resultAppData.ContainsKey("common"))
		{
			// This runs only when the stored response has a common section. The user data then
			// matches the response before anything is shown.
			Cache.user.UpdateUserData(MusicBreakData.instance.resultAppData["common"]["user_data"]);
		}
	}

	//センターカード画像の設定
	private void InitCenterCardImage()
	{
		//ライブ情報からカード情報を取得
		UserUnitData unitData = MusicInterface.Instance.unitData;

		//左右のカード設定
		if (null != leftCenterCardImage)
		{
			// Each side is skipped when its image view or its unit position is null.
			UserUnitPositionData position = unitData.leftCenterUnitData;
			if (null != position)
			{
				leftCenterCardImage.InitCardImage(position.userCard.mstCard, position.userCard.costumeNo);
			}
		}

		if (null != rightCenterCardImage)
		{
			UserUnitPositionData position = unitData.rightCenterUnitData;
			if (null != position)
			{
				rightCenterCardImage.InitCardImage(position.userCard.mstCard, position.userCard.costumeNo);
			}
		}
	}

	//背景画像設定
	private void InitBakcGroundImage()
    {
		//背景を画像表示に
		if (MusicInterface.Instance.mstMapSpotData != null)
        {
			// The background changes, and is blurred, only when the live has spot data.
			ContentsBehaviour<PageManager>.Instance.ChangeBackGround(MusicInterface.Instance.mstMapSpotData.MusicBGImageResource, false, null);

			//背景をぼかす
			ContentsBehaviour<PageManager>.Instance.backGroundBlurEffect = true;
		}
	}







	//リザルト受け取り処理

	//リザルトAPIリクエスト
	private void RequestResultApi()
	{
		//ローディングを表示させない
		AppScene scene = AppSceneManager.CurrentScene<AppScene>();
		// Sets isLockShowToast on the current scene while the request runs; ViewActionWillApper
		// later calls ToastShow.
		if (null != scene)
		{			
			scene.isLockShowToast = true;
		}

        state = STATE.EXEC_API;

		//数値チェック用に保存
		SetPreData();

		IDictionary<object, object> param = MakeResultRequestParam();

		// The break state and the payload are stored before sending. If the request is
		// interrupted, MusicBreakData still holds RESULT_API_START and the exact parameters.
		MusicBreakData.instance.breakState = MusicBreakData.BREAK_STATE.RESULT_API_START;
		MusicBreakData.instance.resultSendParam = param;

		// The endpoint depends on the event type: sugoroku uses event/002, growth uses event/003,
		// and all others use live/result. The salvage endpoints are chosen the same way.
		string apiPath = "live/result";
		switch (MusicInterface.Instance.eventType)
        {
			case AppDefine.EVENT_TYPE.SUGOROKU_EVENT:
				apiPath = "event/002/live/result";
				break;

			case AppDefine.EVENT_TYPE.GROWTH_EVENT:
				apiPath = "event/003/live/result";
				break;
        }

        //リザルト結果のリクエストを要求
        RequestApiAccess(apiPath, param, (ServerAccess _access, AppData _appData) =>
		{
			//レスポンス結果が来た
			SuccessedResultApi(_access, _appData);
		},
		null,
		(ServerAccess _access, AppData _appData) =>
		{
			//アプリを再起動
			Access.ErrorModalTypeCancel(_access, () =>
			{
				// The last callback shows an error modal through Access.ErrorModalTypeCancel, and
				// that modal's callback reboots the app.
				AppManager.Reboot();
			});
		});
	}

	//数値計算用のデータを保管
	private void SetPreData()
    {
		//数値計算に利用する情報を保管
		preUserParamData = new UserParamData(Cache.user.param.appData);
		// These are snapshots of the user's params and of each unit card, rebuilt from their
		// appData. They serve as the before-values for the result.
		preUserCardList = new List<UserCardData>();
		foreach (UserCardData info in MusicInterface.Instance.unitData.unitCardData.Values)
		{
			preUserCardList.Add(new UserCardData(info.appData));
		}

		//念の為保持しておく
		MusicBreakData.instance.preUserParam = Cache.user.param;
		MusicBreakData.instance.preCardList = preUserCardList;
	}

	private IDictionary<object, object> MakeResultRequestParam()
	{
		// Needs mstLiveData, mstSpotData, stageResult and MusicInterface unit data to be set,
		// since each of them is dereferenced. The boolean flags are sent as 1 or 0.
		IDictionary<object, object> param = new Dictionary<object, object>();

		//ライブID
		param.Add("live_id", mstLiveData.liveId);

		//スポットID
		param.Add("spot_id", mstSpotData.spotId);

		//ユニットID
		param.Add("unit_id", MusicInterface.Instance.unitData.unitId);

		//スコア
		param.Add("score", stageResult.Score);

		//maxコンボ
		param.Add("combo", stageResult.NumMaxCombo);

		//PERFECT以上になされた回数
		param.Add("perfect", stageResult.NumGreatPerformance);

		//GOOD以上になされた回数
		param.Add("good", stageResult.NumGoodPerformance);

		//BAD以上になされた回数
		param.Add("bad", stageResult.NumBadPerformance);

		//MISS 以上になされた回数
		param.Add("miss", stageResult.NumMissed);

		//フルコンボか否か
		param.Add("is_full_combo", stageResult.IsFullCombo ? 1 : 0);

		//パーフェクトコンボか否か
		param.Add("is_perfect_combo", stageResult.IsPerfectCombo ? 1 : 0);

		// The live token from MusicInterface is sent together with the score values.
		param.Add("token", MusicInterface.Instance.liveToken);

		// Drop indexes are stored as ObscuredInt. The int loop variable converts each one to a
		// plain int for the payload.
		List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> items = stageResult.getItemList;
		List<int> dropItemIndexs = new List<int>();
		foreach(int id in items)
        {
			dropItemIndexs.Add(id);
        }
		param.Add("drop_item_indexs", dropItemIndexs);

		//イベント情報
		MstEventData eventData = MusicInterface.Instance.eventData;

        //イベント中の場合
        if (eventData != null)
        {
			// event_id is added only when there is event data. event_token_item_num below is
			// always sent, even when it is 0.
			param.Add("event_id", eventData.eventId);
		}

		//イベントアイテムの数
		param.Add("event_token_item_num", stageResult.NumEventItem);

		return param;
	}

	//リザルト結果が到着
	private void SuccessedResultApi(ServerAccess access, AppData appData)
	{
		//レスポンスを解析し、リザルトを表示する
		AppData action = appData["action"];

		//リザルト時マスターチェック
		if (action.ContainsKey("master_data"))
		{
			//リザルトAPIは完了していて、マスタデータを反映したらデータが不正になる
			Cache.mst.SetLiveApiMasterData(action["master_data"]);
		}

		//アイテム情報をアップデートしておく
		if (action.ContainsKey("event_item"))
		{
			// The master data and the event items are both applied before LiveResultApiData is
			// built below.
			Cache.user.UpdateEventItem(action["event_item"]);
		}

		//リザルトで利用するapiデータのパース
		resultApiData = new LiveResultApiData(action, preUserParamData, preUserCardList);

		//プレイしたライブ情報
		afterUserLiveData = new UserLiveData(action["live_data"]);

		//オート出ない場合は非表示
		gmoAutoPlay.SafeActive(MusicBreakData.instance.isAutoPlay);

		//非カーニバルは非表示
		gmoCarnival.SafeActive(mstLiveData.isCarnivalMode);

		//センターのカード画像設定
		InitCenterCardImage();

		//リザルト情報を保留しておく
		MusicBreakData.instance.breakState = MusicBreakData.BREAK_STATE.RESULT_API_END;
		// Marks the result as received and saves the response. ViewActionPrep replays that
		// response on a later preparation instead of sending again.
		MusicBreakData.instance.SaveResultApiData(appData);

		//リザルトのリクエスト
		ViewPreped();
	}

	/// <summary>
	/// Everything here reads resultApiData and afterUserLiveData, so it depends on
	/// SuccessedResultApi having run.
	/// </summary>
	protected override void ViewActionWillApper()
	{
		//背景
		InitBakcGroundImage();

		base.ViewActionWillApper();

		//スコアランクパーツ
		PrefabBehaviour.Load<PrefabBehaviour>(resultApiData.scoreRankPrefabPath, tranRankGmoRoot, (PrefabBehaviour rankObj) =>
		{
			// The rank prefab path comes from the response, so the rank graphic can only be loaded
			// at this point.
			rankObj.ViewWillApper();
		});

		//プレイした曲情報
		if (playedLiveDataView != null)
		{
			playedLiveDataView.InitLiveDataView(afterUserLiveData, resultApiData.userEventData.mstEvent);
		}

		// The three views get their data now, but each starts its effect only when the state
		// machine reaches it.
		getUserRecourceView.InitResultGetUserResource(afterUserLiveData, resultApiData, stageResult);
        liveResultView.InitResultLiveResult(stageResult, resultApiData, afterUserLiveData,MusicInterface.Instance.unitData, true);
		getCardResourceView.InitCardResource(resultApiData, MusicInterface.Instance.unitData);

		//トースト表示
		AppScene scene = AppSceneManager.CurrentScene<AppScene>();
		if (null != scene)
		{
			// Shows toasts now that the result views are set up; the request paths had set
			// isLockShowToast.
			scene.ToastShow();
		}
	}



	//アニメ出現終了後
	public void AnimOpenEnd()
	{
		// Goes through the same debounce and switch as the button. In EXEC_API it starts the stage
		// result display.
		OnPushNextButton();
	}

	//次への進行ボタン押下
	private void OnPushNextButton()
	{
		//連打防止チェック
		float currntRealTime = Time.realtimeSinceStartup;
		// Presses closer together than nextButtonInterval are dropped. With 0.7, a press at 10.0
		// is taken, one at 10.5 is ignored and one at 10.8 is taken. Ignored presses do not move
		// the reference time.
		if (currntRealTime < preButtonPushedTime + nextButtonInterval)
		{
			return;
		}

		//押された時刻を記録
		preButtonPushedTime = currntRealTime;

		// Each case moves one step forward. NONE, WAIT_USER_OPERATION and END have no case, so
		// presses do nothing in those states.
		switch (state)
		{
			case STATE.EXEC_API:
				DisplayStageResult();
				break;

			case STATE.DISP_STAGE_RESULT:
				PushedInStageResult();
				break;

			case STATE.DISP_MISISON_CLEARED:
				// Missions are advanced by modal callbacks, not by this button.
				break;

			case STATE.DISP_MISISON_END:
				//ユーザー獲得リソース表示
				DisplayUserResource(OnPushedGetAllRewardButton);

				break;

			case STATE.DISP_USER_RESOURCE:
				PushedInDisplayUserResource();
				break;

			case STATE.DISP_CARD_RESOUCE:
				if (getCardResourceView.isEndDisplay)
				{
                    // After card experience only one follow-up runs. Event items come first if any
                    // were collected; otherwise sugoroku points if clearPt is positive; otherwise
                    // the state goes straight to DISP_CLOSENESS_RESULT.
                    if(0 < stageResult.NumEventItem)
                    {
						CheckEventItem(() =>
						{
							DispReleasedEventScenario(() =>
							{
								SetState(STATE.DISP_CLOSENESS_RESULT, true);
							});
						});
					}
					else if (0 < resultApiData.sugorokuResult.clearPt)
                    {
						CheckSugorokuEventCollect(() =>
						{
							SetState(STATE.DISP_CLOSENESS_RESULT, true);
						});
					}
                    else
                    {
						//絆レベルを表示
						SetState(STATE.DISP_CLOSENESS_RESULT, true);
					}

					
				}
				else
				{
					//演出skip
					getCardResourceView.SkipView();
				}
				break;

			case STATE.DISP_CLOSENESS_RESULT:
				//絆表示
				if (resultApiData.closenessManager == null)
				{
					//ラストAPIを始める
					RequestLastApi();
				}
				else
				{
					// When closeness data exists, its modal opens and RequestLastApi becomes its
					// closed callback. Otherwise the last API starts at once.
					resultApiData.closenessManager.OpenModal();
					resultApiData.closenessManager.closed = RequestLastApi;
				}
				break;
		}
	}


	//状態更新
	private void SetState(STATE newState, bool playSe = false)
	{
		//保存
		state = newState;

		//必要に応じてSE演出
		if (playSe)
		{
			// The DONE sound plays only when playSe is true. DisplayStageResult sets its state
			// without it.
			AppAudioManager.PlaySE(DEFINE_SE.DONE, Cache.CACHE_TYPE.PANEL);
		}

		//animator更新
		if (myAnimator != null)
		{
			// The animator receives the raw enum value, so WAIT_USER_OPERATION arrives as 98 and
			// END as 99.
			myAnimator.SetInteger(animKeyDsiplayState, (int)state);
		}
	}

	//ライブリザルト演出
	private void DisplayStageResult()
	{
		//SE
		PlayResultSe();

		// The voice is deferred by 1.0 through CallbackWaitForSeconds, while the sound effect
		// plays right away.
		CallbackWaitForSeconds(() => PlayResultVoice(), 1.0f);

		//Result表示
		liveResultView.gameObject.SetActive(true);
		//->演出開始
		liveResultView.StartEffect();

		// From this state the next press either skips the animation or, once isEndDisplay is true,
		// moves on to missions.
		SetState(STATE.DISP_STAGE_RESULT);
	}

	//リザルトのSE再生
	private void PlayResultSe()
	{
		if (resultApiData != null)
		{
			// Only S and A ranks play sound effect 47; other ranks, or a null response, play
			// nothing.
			switch (resultApiData.scoreRank)
			{
				case AppDefine.LIVE_RANK.S:
				case AppDefine.LIVE_RANK.A:
					ContentsBehaviour<AppAudioManager>.Instance.PlaySe(47, Cache.CACHE_TYPE.PANEL, true);
					break;
			}
		}
	}

	//リザルトボイスの再生
	private void PlayResultVoice()
	{
		// Dereferences resultApiData. It is scheduled only from DisplayStageResult, which runs
		// after a result was parsed.
		MusicInterface.Instance.unitData.PlayLiveResultVoice(resultApiData.scoreRank);
	}





	//ライブリザルトの演出中に次が押された
	private void PushedInStageResult()
	{
		// A press during the animation skips to its end. A press after isEndDisplay moves to
		// missions with the DONE sound.
		if (liveResultView.isEndDisplay)
		{
			SetState(STATE.DISP_MISISON_CLEARED, true);

			//ミッション情報の表示
			DisplayLiveMissionInfo();
		}
		else
		{
			//未表示分を表示去せる
			liveResultView.SkipView();
		}
	}

	//ミッション情報の表示
	private void DisplayLiveMissionInfo()
	{
		//達成ミッションのIDリストを生成
		List<int> cleareMissionList = resultApiData.clearedMissionIds;

		//演出対象リストを生成
		List<int> newCleareMissionList = resultApiData.newClearedMissionIds;

		//演出対象が達成済みミッションに含まれる場合は削除する
		foreach (int missionId in newCleareMissionList)
		{
			// Missions that appear in both lists are dropped from the cleared list, so each is
			// shown once: cleared [1, 2, 3] with new [2] gives cleared [1, 3].
			if (cleareMissionList.Contains(missionId))
			{
				cleareMissionList.Remove(missionId);
			}
		}

		//まず通常ミッションの初回達成を演出付きで表示
		if (newCleareMissionList.Count > 0)
		{
			// Only new clears open the mission modal, which continues with
			// StartDisplayReleasedLiveInfo. Without new clears that step starts directly.
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Live/MissionModal"), true, (modal) =>
			{
				if (modal as MissionModalController != null)
				{
					(modal as MissionModalController).SetData(afterUserLiveData, cleareMissionList, newCleareMissionList, null, StartDisplayReleasedLiveInfo);
				}
			});
		}
		else
		{
			//次のミッション演出に
			StartDisplayReleasedLiveInfo();
		}
	}

	//楽曲解放演出開始
	private void StartDisplayReleasedLiveInfo()
	{
		//ダイアログカウント
		nowIdx = 0;

		//楽曲の開放があるかチェック
		if (resultApiData.releasedLiveIds.Count > 0)
		{
			//もしあるなら楽曲解放演出開始
			CallbackWaitForSeconds(() => DisplayReleasedLiveInfo(), 0.5f);
		}
		else
		{
			//なければ特別スキット解放演出確認
			StartDisplaySpDramaMissionInfo();
		}
	}

	//楽曲アンロック演出
	private void DisplayReleasedLiveInfo()
	{
		// Opens one modal per released live, and each modal's callback calls back here, so nowIdx
		// walks the list. With 2 ids, modals open for index 0 and 1; the third call finds nowIdx
		// equal to the count and moves on to sp-drama.
		if (resultApiData.releasedLiveIds.Count > nowIdx)
		{
			MstLiveData data = Cache.mst.GetLiveData(resultApiData.releasedLiveIds[nowIdx]);

			//次のデータ準備
			nowIdx++;

			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Live/LiveReleaseModal"), true, (modal) =>
			{
				if (modal as LiveReleaseModalController != null)
				{
					(modal as LiveReleaseModalController).SetData(data, () =>
					{
					//再チェック
					DisplayReleasedLiveInfo();
					});
				}
			});

		}
		else
		{
			//ダイアログカウントリセット
			nowIdx = 0;
			//スキット解放確認へ
			StartDisplaySpDramaMissionInfo();
		}
	}

	//スキット解放演出開始
	private void StartDisplaySpDramaMissionInfo()
	{
		//ダイアログカウント
		nowIdx = 0;

		//解放するスキットがあるかチェック
		if (resultApiData.releasedSpDramaMissionList.Count > 0)
		{
			//もしあるならスキット解放演出開始
			CallbackWaitForSeconds(() => DisplaySpDramaMissionInfo(), 0.5f);
		}
		else
		{
			//なければ演出終了
			EndMissionDisplay();
		}
	}

	//スキット解放演出
	private void DisplaySpDramaMissionInfo()
	{
		// Walks the sp-drama missions the same way. An entry that is not newly cleared, either not
		// cleared or cleared before, is passed over by an immediate recursive call without a
		// modal.
		if (resultApiData.releasedSpDramaMissionList.Count > nowIdx)
		{
			SpDramaReleaseMissionData missionData = resultApiData.releasedSpDramaMissionList[nowIdx];
			nowIdx++;

			//ミッションを達成していたらモーダル表示
			if (missionData.isCleard && !missionData.isCleardBefore)
			{
				ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Live/SpDramaReleaseModal"), true, (modal) =>
				{
					if (modal as LiveSpDramaReleaseModal != null)
					{
						//データ設定
						(modal as LiveSpDramaReleaseModal).SetData(missionData, () =>
						{
							//再チェック
							DisplaySpDramaMissionInfo();
						});
					}
				});
			}
			else
            {
				//未達成だった場合は開放済みだった場合
				DisplaySpDramaMissionInfo();
			}
		}
		else
		{
			//演出終了
			EndMissionDisplay();
		}
	}

	//ミッション演出終了
	private void EndMissionDisplay()
	{
		// In DISP_MISISON_END the next press starts the user resource display.
		SetState(STATE.DISP_MISISON_END, true);
	}


	//ユーザー獲得リソース演出中に発生した「次へ」操作の処理
	private void PushedInDisplayUserResource()
	{
		// After the animation has ended, a press hides its effect and moves to card experience.
		// Before that, a press skips the animation.
		if (getUserRecourceView.isEndDisplay)
		{
			//ユーザー獲得リソース->エフェクト非表示
			getUserRecourceView.HideEffect();

			//経験値獲得格納ボタン開始
			DisplayCardExp();
		}
		else
		{
			//演出中だけSkip
			getUserRecourceView.SkipView();
		}
	}

	//経験値表示
	private void DisplayCardExp()
	{
		//経験値演出->有効化
		getCardResourceView.gameObject.SetActive(true);
		//->演出開始
		getCardResourceView.StartEffect();

		// From here, once the card animation ends, the next press goes to events, sugoroku or
		// closeness.
		SetState(STATE.DISP_CARD_RESOUCE, true);
	}



	//ユーザー獲得リソース演出開始
	private void DisplayUserResource(Action actGetAllReward)
	{
		//ライブリザルト->エフェクト非表示
		liveResultView.HideEffect();

		//ユーザー獲得リソース->有効化
		getUserRecourceView.gameObject.SetActive(true);
		//->演出開始
		getUserRecourceView.StartEffect(null, actGetAllReward);

		// actGetAllReward is passed to the view's StartEffect. The normal path passes
		// OnPushedGetAllRewardButton, and the tutorial passes an empty handler.
		SetState(STATE.DISP_USER_RESOURCE, true);
	}




	//イベントアイテム獲得確認
	private void CheckEventItem(Action CloseModalAction)
	{
		//イベント中ならモーダル表示
		MstEventLiveInfo liveInfo = MusicInterface.Instance.eventLiveInfo;
		if (liveInfo != null)
		{
			// The event is looked up by the live info's event id. The modal path runs only when
			// both the event and its item exist.
			MstEventData eventData = Cache.mst.eventData[liveInfo.eventId];
			MstItemData eventItem = Cache.mst.GetEventItemData(eventData);
			if (eventData != null && eventItem != null)
            {
				//イベントライブ開催中か
				bool isActive = eventData.isEventLiveActive;
				// Box events test inSession instead of isEventLiveActive.
				if (eventData.eventType == AppDefine.EVENT_TYPE.BOX_EVENT)
				{
					isActive = eventData.inSession;
				}

				if (isActive)
				{
					//モーダル表示
					ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventItemResultGetModal"), true, (modal) =>
					{
						EventItemGetModalController ctrl = modal as EventItemGetModalController;
						if (null != ctrl)
						{
							// Live-item events pass the user's event data and a fixed 100. Other
							// events pass the event, the held item and boostPercent.
							if (eventData.eventType == AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT)
							{
								ctrl.SetLiveData(Cache.user.GetUserEventData(eventData.eventId), resultApiData.consumeTimes, stageResult, resultApiData.scoreRank, 100);
							}
							else
							{
								ctrl.SetLiveData(eventData, Cache.user.GetEventItem(eventItem.itemId), resultApiData.consumeTimes, stageResult, resultApiData.scoreRank, resultApiData.boostPercent);
							}

							// Cancel runs the caller's continuation first, then hides the modal.
							ctrl.SetCancelButton(new BtnOption("キャンセル", BtnOption.ButtonType.CANCEL, () =>
							{
								CloseModalAction.Invoke();
								ctrl.HideModal();
							}));
						}
					});
				}
				else
				{
					// An inactive event shows a message modal, and its close button runs the
					// continuation.
					ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText(AppTextData.Type.EVENT, 1006), BTN_TYPE.CLOSE, null, new BtnOption("閉じる", BtnOption.ButtonType.CANCEL, CloseModalAction));
				}
			}
            else
            {
				// If the event or its item is missing, the continuation runs immediately.
				CloseModalAction.Invoke();
			}
		}
		else
        {
			// Without event live info, the continuation runs immediately.
			CloseModalAction.Invoke();
		}
	}

	//赤ちゃんアイテムゲームの獲得ポイント確認
	private void CheckSugorokuEventCollect(Action CloseModalAction)
	{
		MstEventData eventData = MusicInterface.Instance.eventData;
		// Points are shown only while the event is in session. Otherwise the same not-active
		// message as in CheckEventItem is shown.
		if (eventData != null && eventData.inSession)
		{
			int missionType = MusicInterface.Instance.missionType;
			AppDebug.Log("CheckEventCollect:" + missionType + ":" + MusicInterface.Instance.mstLiveData.liveId, AppDebug.Category.Develop);

			MstEventSugorokuLiveMissionData mission = null;
			// The mission is picked by MusicInterface.missionType from the missions for this live.
			// A missing key leaves it null, and the flow goes straight to the point modal.
			IDictionary<int, MstEventSugorokuLiveMissionData> missionDict = Cache.mst.GetSugorokuLiveMissionDictionary(MusicInterface.Instance.mstLiveData.liveId);
			if (missionDict.ContainsKey(missionType))
			{
				mission = missionDict[missionType];
			}

			if (mission != null)
            {
				//ミッション達成演出
				PrefabBehaviour.Load<SugorokuMissionClearView>("Prefabs/Event/Sugoroku/SugorokuMissionClearView", this.transform, (_view) =>
				{
					if (_view != null)
					{
						_view.ViewWillApper();
						_view.DisplaySugorokuMissionClear(eventData, mission, stageResult, resultApiData.sugorokuResult, () =>
						{
							//ポイント確認
							OpenSugorokuEventPointModal(eventData, CloseModalAction);
						});
					}
					else
                    {
						// If the view fails to load, the continuation runs directly and the point
						// modal is skipped.
						CloseModalAction.Invoke();
					}
				});
			}
			else
			{
				//ポイント確認
				OpenSugorokuEventPointModal(eventData, CloseModalAction);
			}
		}
		else
        {
			ModalMonoManager.OpenMessageModal(string.Empty, AppTextData.GetText(AppTextData.Type.EVENT, 1006), BTN_TYPE.CLOSE, null, new BtnOption("閉じる", BtnOption.ButtonType.CANCEL, CloseModalAction));
		}
	}

	//イベントコレクションアイテムポイント確認
	private void OpenSugorokuEventPointModal(MstEventData eventData, Action CloseModalAction)
	{
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventCollectResultGetModal"), true, (modal) =>
		{
			EventCollectGetModalController ctrl = modal as EventCollectGetModalController;
			if (null != ctrl)
			{
				// Shows the response's sugoroku result for this event. Cancel continues, then
				// hides the modal.
				ctrl.SetData(eventData.eventId, resultApiData.sugorokuResult);
				ctrl.SetCancelButton(new BtnOption("キャンセル", BtnOption.ButtonType.CANCEL, () =>
				{
					CloseModalAction.Invoke();
					ctrl.HideModal();
				}));
			}
		});
	}

	//ユーザー獲得物を全部受け取るボタンがおされた
	private void OnPushedGetAllRewardButton()
	{
		// This acts only in DISP_USER_RESOURCE after the resource animation has finished. At any
		// other time the press is ignored.
		AppDebug.Log("OnPushedGetAllRewardButton", AppDebug.Category.Develop);

		//全受取ボタンは無視
		if (state == STATE.DISP_USER_RESOURCE && getUserRecourceView.isEndDisplay)
		{

			//操作停止
			state = STATE.WAIT_USER_OPERATION;

			//モーダル表示
			StoneConsumptionModalController.OpenModal(AppDefine.STONE_MODAL_PATTERN.LIVE_CHANGE_ITEM, resultApiData.consumeRequestItemStoneCnt, new BtnOption("OK", BtnOption.ButtonType.OK, () =>
			{
				//アイテムへ変換を要求
				RequestChangeTsukiusaToItem();
			}), new BtnOption("キャンセル", BtnOption.ButtonType.CANCEL, () =>
			{
				//キャンセル
				CanceldGetAll();
			}), (AppData)TreeData.Map);
		}
	}

	//キャンセルされた
	private void CanceldGetAll()
	{
		// Cancelling the stone modal only restores DISP_USER_RESOURCE, which makes the next button
		// work again.
		AppDebug.Log("CanceledGetItem", AppDebug.Category.Develop);

		//状態を戻す
		state = STATE.DISP_USER_RESOURCE;
	}

	//アイテムへ変換を要求
	private void RequestChangeTsukiusaToItem()
	{
		//保留も削除
		MusicBreakData.instance.Reset();

		// The saved break data is cleared before the stone check, whichever branch follows.
		AppDebug.Log("RequestChangeTsukiusaToItem", AppDebug.Category.Develop);

		// Stones are checked locally before sending. With 5 stones and a cost of 10, the shortage
		// message is shown and the state restored; with 10 or more, the paid salvage (purchase 1)
		// is sent.
		if (Cache.user.param.stone >= resultApiData.consumeRequestItemStoneCnt)
		{
			string apiPath = "live/salvage";
			switch (MusicInterface.Instance.eventType)
			{
				case AppDefine.EVENT_TYPE.SUGOROKU_EVENT:
					apiPath = "event/002/live/salvage";
					break;

				case AppDefine.EVENT_TYPE.GROWTH_EVENT:
					apiPath = "event/003/live/salvage";
					break;
			}

			IDictionary<object, object> param = new Dictionary<object, object>
            {
                { "purchase", 1 }
            };
            RequestApiAccess(apiPath, param, (ServerAccess access, AppData appData) =>
            {
                //取り出し
                SuccessedChangeTsukiusaToItem(access, appData);
            });
		}
		else
		{
			//操作再開
			state = STATE.DISP_USER_RESOURCE;

			//不足していたらモーダル表示
			ModalMonoManager.OpenMessageModal(string.Empty, "アイテムが足りません", BTN_TYPE.CLOSE);
		}
	}

	//取り出し
	private void SuccessedChangeTsukiusaToItem(ServerAccess access, AppData appData)
	{
		// Marks the paid salvage as done, so RequestLastApi will not send the purchase-0 call.
		isSendAfterApi = true;

		//ドロップデータの差し替え
		AppData actionData = appData["action"];
		//通常の報酬を取得
		GetItemListApiData getItemData = new GetItemListApiData(actionData["get_items"]);

		List<GetItemData> dropBounsData = new List<GetItemData>();
		// Only bonus entries with boostNum above 0 are passed to the view.
		if (actionData.ContainsKey("drop_item_bonus"))
		{
			foreach (AppData itemData in actionData["drop_item_bonus"])
			{
				GetItemData data = new GetItemData(itemData);

				//ドロップボーナスを取りこぼさないように
				if (data.boostNum > 0)
                {
					dropBounsData.Add(data);
				}
			}
		}

		// The state returns to DISP_USER_RESOURCE only after the added-item animation finishes.
		// Until then WAIT_USER_OPERATION keeps the button inert.
		StartCoroutine(getUserRecourceView.IEPlayGetAddedItem(getItemData, dropBounsData, () =>
		{
			//操作再開
			state = STATE.DISP_USER_RESOURCE;
		}));
	}

	//解放されるストーリーがあれば再生する
	private void DispReleasedEventScenario(Action endAction)
    {
		// Without event master data there is nothing to unlock, so the continuation runs right
		// away.
		if (mstEventData == null)
        {
			if (endAction != null)
            {
				endAction();
			}
			return;
		}

		List<MstMainStoryData> storyList = new List<MstMainStoryData>();
		if (resultApiData.getMainStoryIds != null)
        {
			// Keeps only story ids that exist in master data and belong to this event; ids unknown
			// to either lookup are dropped.
			foreach (int id in resultApiData.getMainStoryIds)
            {
				MstMainStoryData data = Cache.mst.GetMainStoryData(id);
				if (data != null)
                {
					//イベントストーリーならOK
					MstEventStory mstStory = Cache.mst.GetEventStory(mstEventData.eventId, data.mainStoryId);

					//イベントストーリーのみ追加
					if (mstStory != null)
                    {
						storyList.Add(data);
					}
                }
            }
        }

		// Starts the dialog chain at index 0. An empty list goes straight to endAction.
		OpenReleasedStoryDialog(storyList, 0, endAction);
	}

	//ストーリー開放のダイアログを開く
	private void OpenReleasedStoryDialog(List<MstMainStoryData> storyList, int nowIdx, Action endAction)
	{
		// The index parameter shadows the nowIdx field. Each dialog's close button recurses with
		// index + 1, and the chain ends at the list length.
		if (storyList == null || nowIdx >= storyList.Count)
        {
			if (endAction != null)
            {
				endAction();
			}
			return;
        }

		//モーダル表示
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventGetScenarioModal"), true, (modal) =>
		{
			EventGetScenarioModalController ctrl = modal as EventGetScenarioModalController;
			// If the modal is not an EventGetScenarioModalController, the chain skips that story
			// and goes on to the next one.
			if (null != ctrl)
			{
				ctrl.title = "ストーリーを解放しました！";
				ctrl.SetData(mstEventData.eventId, storyList[nowIdx]);

				ctrl.SetCancelButton(new BtnOption("閉じる", BtnOption.ButtonType.CANCEL, () =>
				{
					//ダイアログを閉じる
					ctrl.HideModal();
					OpenReleasedStoryDialog(storyList, nowIdx + 1, endAction);
				}));
			}
			else
			{
				//ダイアログを開いていない場合もお進め
				OpenReleasedStoryDialog(storyList, nowIdx + 1, endAction);
			}
		});
	}

	private void RequestLastApi()
	{
		// END is set first, so no further press is handled while the final call and the page
		// change run.
		SetState(STATE.END, true);

		//すでにアイテムへとき進行済みの際は実行しない
		if (!isSendAfterApi)
		{
			// If no paid salvage happened during this showing, a free one (purchase 0) is sent and
			// the page changes on success. Otherwise the page changes directly.
			string apiPath = "live/salvage";
			switch (MusicInterface.Instance.eventType)
			{
				case AppDefine.EVENT_TYPE.SUGOROKU_EVENT:
					apiPath = "event/002/live/salvage";
					break;

				case AppDefine.EVENT_TYPE.GROWTH_EVENT:
					apiPath = "event/003/live/salvage";
					break;
			}

			IDictionary<object, object> param = new Dictionary<object, object>
			{
				{ "purchase", 0 }
			};

			RequestApiAccess(apiPath, param, (ServerAccess _access, AppData _appData) =>
			{
				ExecLastStep();

			});
		}
		else
		{
			ExecLastStep();
		}
	}

	private void ExecLastStep()
	{
		//フェードイン期間
		PageManager.FadeData fadeData = new PageManager.FadeData();

		// Non-event lives return to music select. Rank A or above, by enum order, gets a
		// SIMPLE_FADE with 32; other ranks use a default FadeData.
		if (MusicInterface.Instance.eventType == AppDefine.EVENT_TYPE.NONE)
		{
			//Fade演出
			if (resultApiData != null && resultApiData.scoreRank >= AppDefine.LIVE_RANK.A)
			{
				fadeData = PageManager.CreateFadeData(FadeBase.TYPE.SIMPLE_FADE, 32);
			}

			//楽曲選択画面に戻る
			PageManager.NewOpen(PageNames.LIVE_MUSIC_SELECT, fadeData, mstSpotData);
		}
        else
        {
			//イベント時は通常の遷移とは異なる
			MstEventData data = MusicInterface.Instance.eventData;
			// A finished event returns home; a running event branches on its type.
			if (!data.inSession)
			{
				//イベントが終わる時はここで終了することはほぼ無い
				PageManager.NewOpen(PageNames.HOME_TOP, true);
			}
			else
			{
				switch (MusicInterface.Instance.eventType)
				{
					//リザルト
					case AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT:
						//専用リザルトに
						MoveToEventResult();
						break;

					//メインストーリー
					case AppDefine.EVENT_TYPE.SUGOROKU_EVENT:
						//リザルト->ミッション達成確認へ
						PageManager.NewOpen(PageNames.SUGOROKU_TOP, true, data);
						break;

					//新規育成イベント
					case AppDefine.EVENT_TYPE.GROWTH_EVENT:
						//育成ステージ情報を確認する
						UserEventGrowthData userGrowthData = Cache.user.GetEventGrowthData(resultApiData.eventId);
						// Growth event: no growth data, or a completed mission for the played
						// stage, leads to music select. Otherwise the event live result page
						// opens.
						if (userGrowthData == null || userGrowthData.CheckMissionComplete(resultApiData.playedGrowthStageNo))
						{
							//楽曲選択へ移行
							PageManager.NewOpen(PageNames.LIVE_MUSIC_SELECT, true, mstEventData, true);
						}
						else
						{

							//戻る時専用画面へ
							fadeData = PageManager.CreateFadeData(FadeBase.TYPE.FADE_INOUT_COLOR, 0);
							PageManager.NewOpen(PageNames.EVENT_LIVE_RESULT, fadeData, data, MusicInterface.Instance.unitData, resultApiData, mstSpotData, mstLiveData);
						}
						break;

					case AppDefine.EVENT_TYPE.BOX_EVENT:

						// Box event: music select while the event live is active, otherwise the
						// event's top page.
						if (data.isEventLiveActive)
						{
							//楽曲選択画面へ
							PageManager.NewOpen(PageNames.LIVE_MUSIC_SELECT, true, data, true);
						}
						else
						{
							//闇ボックスメイン画面へ
							PageManager.NewOpen(data.GetTopPageName(), true, data);
						}
						break;
					//ワールドイベント
					case AppDefine.EVENT_TYPE.RAID_EVENT:
						//リザルトに
						MoveToEventResult();

						break;
					default:
						PageManager.NewOpen(data.GetTopPageName(), true, data);
						break;
				}
			}
		}

		//通常通り終了出来た場合はデータを削除しておく
		MusicBreakData.instance.breakState = MusicBreakData.BREAK_STATE.NONE;
		// Runs after the page-open calls, which already got unit data and the other values. With
		// breakState back to NONE, a later ViewActionPrep sends a new result instead of replaying
		// this one.
		MusicInterface.ResetMusicInterface();
		OtoGameLauncher.ResetOtoGameLauncher();
	}

	private void MoveToEventResult()
    {
		PageManager.FadeData fadeData = new PageManager.FadeData();

		// Point gain is eventPt minus eventPtBefore, so 1200 and 1000 give 200. Without user event
		// data there is no event and the gain is 0.
		MstEventData mstEventData = resultApiData.userEventData != null ? resultApiData.userEventData.mstEvent : null;
		int totalEventPoint = resultApiData.userEventData != null ? resultApiData.userEventData.eventPt - resultApiData.userEventData.eventPtBefore : 0;
		// A missing event, or an event no longer in START with no points gained, shows the alert
		// instead of the event result page.
		if (mstEventData == null)
        {
			AlertDiyalog(mstEventData);
		}
		else if (mstEventData.state != AppDefine.EVENT_STATUS.START && totalEventPoint == 0)
		{
			//イベント終着済みでポイント無ロスはダメー時告知
			AlertDiyalog(mstEventData);
		}
		else
		{
			//リザルト
			fadeData = PageManager.CreateFadeData(FadeBase.TYPE.FADE_INOUT_COLOR, 0);
			PageManager.NewOpen(PageNames.EVENT_LIVE_RESULT, fadeData, mstEventData, MusicInterface.Instance.unitData, resultApiData, mstSpotData, mstLiveData);
		}
	}

	//ダイアログ表示
	private void AlertDiyalog(MstEventData mstEventData)
    {
		// The alert's only button opens the event's top page, or home when no event is known, and
		// then hides the modal.
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Event/EventPtGetArartModal"), true, (ModalController ctrl) =>
		{
			ctrl.SetCancelButton(new BtnOption("キャンセル", BtnOption.ButtonType.CANCEL, () => {
				if (mstEventData != null)
                {
					PageManager.NewOpen(mstEventData.GetTopPageName(), true, mstEventData);
				}
				else
                {
					PageManager.NewOpen(PageNames.HOME_TOP, true);
				}

				ctrl.HideModal();
			}));
		});
	}






	//状態定義
	enum STATE
	{
		/// <summary>
		/// Values reach the animator as integers through SetState. NONE, WAIT_USER_OPERATION and
		/// END have no case in either next-button switch, so presses are ignored in them.
		/// </summary>
		NONE = 0,

		//結果表示
		EXEC_API = 1,
		//ステージリザルト表示
		DISP_STAGE_RESULT = 2,
		//クリアミッション表示
		DISP_MISISON_CLEARED = 3,
		//ミッション表示終了
		DISP_MISISON_END = 4,
		//ユーザー獲得物表示
		DISP_USER_RESOURCE= 5,
		//カード経験値表示
		DISP_CARD_RESOUCE = 6,
		//絆レベル経験値表示
		DISP_CLOSENESS_RESULT = 7,
		//開く操作待ち
		WAIT_USER_OPERATION = 98,
		//終了時
		END = 99,
	}
}
