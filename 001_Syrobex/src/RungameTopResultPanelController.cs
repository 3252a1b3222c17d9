/*
 * Drives the screen shown after a run game. It sends the play's score and judgement counts to the
 * "live/result" API, or, when the run was interrupted after that call, replays the response saved
 * in RungameBreakData. It then builds the result models from the response and steps through a
 * chain of display states driven by the next button. Before the request it snapshots the user's
 * parameters and the unit's cards, so the views can show values from before and after the play.
 * Each accepted press either skips the current view's effect to its final state or moves to the
 * next state, and each state change writes the state's integer into the animator. The last state
 * opens the RUNGAME_RESULT_LAST page with the run game result data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Syrobex;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;


public class RungameTopResultPanelController : PanelController
{
	// ---------------------------------------------
	// private define
	// ---------------------------------------------
	/// <summary> 状態 </summary>
	private enum STATE
	{
		NONE,
		EXEC_API,
		DISP_STAGE_RESULT,
		/// <summary>
		/// SetState writes these values into the animator's displayState integer, so the explicit 4
		/// and 99 are the numbers the animator sees for these states, and changing them changes
		/// what the animator receives.
		/// </summary>
		DISP_MISISON_END = 4,
		DISP_USER_RESOURCE,
		DISP_CARD_RESOUCE,
		DISP_CLOSENESS_RESULT,
		END = 99,
	}

	// ---------------------------------------------
	// inspecter field
	// ---------------------------------------------
	/// <summary> アニメーション </summary>
	[SerializeField] private Animator myAnimator;
	/// <summary> 状態 </summary>
	[SerializeField] private STATE state;
	/// <summary> ランクのプレハブを格納するTransform </summary>
	[SerializeField] private Transform tranRankGmoRoot;
	/// <summary> Live情報表示 </summary>
	[SerializeField] private LiveDataView playedLiveDataView;
	/// <summary> Liveプレイ結果View </summary>
	[SerializeField, DisplayName("Liveプレイ結果View")] private LiveResultScoreView liveResultView;
	/// <summary> ユーザ獲得物表示View </summary>
	[SerializeField, DisplayName("ユーザ獲得物表示View")] private LiveResultGetUserResouceView getUserRecourceView;
	/// <summary> カード経験値表示View </summary>
	[SerializeField, DisplayName("カード経験値表示View")] private LiveResultCardResourceView getCardResourceView;

	/// <summary> 使用キャラ左センター表示 </summary>
	[SerializeField] private CardImageView leftCenterCardImage;
	/// <summary> 使用キャラ右センター表示 </summary>
	[SerializeField] private CardImageView rightCenterCardImage;
	/// <summary> 自動プレイ中のメッセージ表示域 </summary>
	[SerializeField] private GameObject gmoAutoPlay;
	/// <summary> 次へボタン </summary>
	[SerializeField] private ButtonComponent btnNext;
	/// <summary> ロゴ表示 </summary>
	[SerializeField] private GameImageView atractionLogoImage;

	/// <summary> 次へボタンを押してから実際に次に進むまでの間隔（秒）</summary>
	[SerializeField] private float nextButtonInterval = 0.7f;

	// ---------------------------------------------
	// class field
	// ---------------------------------------------
	/// <summary> Liveマスター </summary>
	private MstLiveData mstLiveData;
	/// <summary> 人気度事前ユーザ情報 </summary>
	private UserParamData preUserParamData = null;
	/// <summary> 事前ユーザカード情報 </summary>
	private List<UserCardData> preUserCardList = null;
	/// <summary> 実行後Liveユーザ情報 </summary>
	private UserLiveData afterUserLiveData;
	/// <summary> プレイ出演者情報 </summary>
	private UserUnitData playedUserUnitData;

	/// <summary> RungameManagerから受け取る現在のスクリプト </summary>
	private RungameContext rungameContext = null;
	/// <summary> Live結果APIから受け取るデータ </summary>
	private LiveResultApiData resultApiData = null;
	/// <summary> もともとのライブ結果 </summary>
	private OtoStageResult stageResult = null;
	/// <summary> ランゲーム結果APIから受け取るデータ </summary>
	private RungameResultApiData rungameResultApiData = null;

	/// <summary>
	/// Name of the animator integer parameter that SetState sets to the current STATE value.
	/// </summary>
	private string animKeyDsiplayState = "displayState";

	/// <summary>
	/// Time of the last accepted next-button press, read from Time.realtimeSinceStartup. Adding
	/// nextButtonInterval to float.MinValue still gives a value far below any startup time, so the
	/// first press is always accepted.
	/// </summary>
	private float preButtonPushedTime = float.MinValue;


	// ---------------------------------------------
	// unity functions
	// ---------------------------------------------
	/// <summary> 起動時処理 </summary>
	private void Awake()
	{
		// Every next-button tap, and AnimOpenEnd, goes through OnPushNextButton, which acts on the
		// current state.
		btnNext.SetBtnInit(this.OnPushNextButton);
	}


	protected override void AddPreloadResource( ref ResourceDownLoad downloader )
	{
		// Queues the voice resources of the left and right center characters before the panel
		// shows; with no unit data nothing is queued.
		UserUnitData unitData = RungameInterface.Instance.UserUnitData;
		if ( unitData == null )
			return;

		downloader.AddVoiceResource( unitData.leftCenterUnitData.mstCard.charactorId, 22 );	// システム用の音声ID：楽曲ページを開いて22番でボイスがランダムで再生される
		downloader.AddVoiceResource( unitData.rightCenterUnitData.mstCard.charactorId, 22 );
	}


	/// <summary> 表示する状態に遷移する </summary>
	protected override void ViewActionPrep()
	{
		// RESULT_API_END means the result response was already received and saved, so the saved
		// data goes straight into OnSuccessedResultApi with no access object, and the result is
		// not sent again. The state is set to EXEC_API first so that the first accepted press
		// starts the stage result display.
		if ( RungameBreakData.instance.breakState == RungameBreakData.BREAK_STATE.RESULT_API_END )
		{
			// 結果通信後中断だった場合は結果を再生する
			this.InitResultFromBreakData();
			this.state = STATE.EXEC_API;
			this.OnSuccessedResultApi( null, RungameBreakData.instance.resultAppData );
		}
		else
		{
			// 成功したらOnSuccessedLiveResultApiが呼ばれる
			this.RequestResultApi();
		}
	}

	/// <summary> 表示する前に呼ばれる </summary>
	protected override void ViewActionWillApper()
	{
		// Reads resultApiData, afterUserLiveData and stageResult, all of which
		// OnSuccessedResultApi builds, so this relies on the result response having been handled
		// before the panel appears.
		var mstSpot = Cache.mst.GetSpot( RungameInterface.Instance.SpotId );
		PageManager.Instance.ChangeBackGround(mstSpot.MusicBGImageResource);
		// バックグラウンド画像を隠す
		PageManager.Instance.backGroundBlurEffect = true;
		ContentsBehaviour<AppAudioManager>.Instance.PlayBgm(9900);
		// rankPrefabの生成
		PrefabBehaviour.Load<PrefabBehaviour>(this.resultApiData.scoreRankPrefabPath, this.tranRankGmoRoot, (rankObj) =>
		{
			rankObj.ViewWillApper();

		});
		// Only the Live data view is optional here.
		if(playedLiveDataView != null)
		{
			// 今回プレイしたLive情報を反映
			playedLiveDataView.InitLiveDataView(this.afterUserLiveData, this.resultApiData.userEventData.mstEvent);
		}
		// ユーザ獲得物の表示を反映
		getUserRecourceView.InitResultGetUserResource(this.afterUserLiveData, this.resultApiData, this.stageResult);
		// Live結果表示を反映
		liveResultView.InitResultLiveResult(this.stageResult, this.resultApiData, this.afterUserLiveData, RungameInterface.Instance.UserUnitData, false );
		// カード経験値獲得の表示を反映
		getCardResourceView.InitCardResource(resultApiData, RungameInterface.Instance.UserUnitData);
		// Live終了後ボタンを押すまでの動作を開始しさせた状態に変更
		base.ViewActionWillApper();
	}

	// ================================================================================
	/// <summary> 結果通信データを保存したBreakから結果生成を行う </summary>
	private void InitResultFromBreakData()
	{
		AppDebug.Log("InitResultFromBreakData", "Develop");
		// リトライモードで選択中の譜面情報
		this.rungameContext = RungameBreakData.instance.stageResultInfo;
		// 選択中楽曲情報
		this.mstLiveData = RungameInterface.Instance.LiveData;
		// プレイ前のユーザパラメータ
		this.preUserParamData = RungameBreakData.instance.preUserParam;
		// プレイ前のユーザカードリスト
		this.preUserCardList = RungameBreakData.instance.preCardList;
		// 共通情報（レスポンスで必ずresultAppdata, commonにユーザ情報が含まれる）
		if ( RungameBreakData.instance.resultAppData.ContainsKey( "common" ) == true )
		{
			// Refreshes the cached user data from the saved response; without the common block the
			// cache keeps its current values.
			Cache.user.UpdateUserData( RungameBreakData.instance.resultAppData["common"]["user_data"] );
		}
	}

	/// <summary> 使用キャラのカード画像を表示されたものに初期化する </summary>
	private void InitCenterCardImage()
	{
		// Shows each center card with its costume; a missing view or a missing position is skipped
		// on each side separately.
		var unitData = RungameInterface.Instance.UserUnitData;

		if( this.leftCenterCardImage != null )
		{
			UserUnitPositionData unitPosition = unitData.leftCenterUnitData;
			if (unitPosition != null)
			{
				this.leftCenterCardImage.InitCardImage(unitPosition.userCard.mstCard, unitPosition.userCard.costumeNo);
			}
		}
		if( this.rightCenterCardImage != null )
		{
			UserUnitPositionData unitPosition = unitData.rightCenterUnitData;
			if (unitPosition != null)
			{
				this.rightCenterCardImage.InitCardImage(unitPosition.userCard.mstCard, unitPosition.userCard.costumeNo);
			}
		}
	}

	// ================================================================================
	/// <summary> Live終了時引数を生成して返す </summary>
	private IDictionary<object, object> CreateRequestParams()
	{
		// Builds the live/result request body from the selected live, spot, unit, attraction and
		// token plus the judgement counts in rungameContext, so rungameContext must be set first.
		// The perfect key carries greatCount, and drop_item_indexs is always an empty array.
		var liveData = RungameInterface.Instance.LiveData;
		var playedUnitData = RungameInterface.Instance.UserUnitData;

		IDictionary<object, object> paramDict = new Dictionary<object, object>();
		paramDict.Add("live_id", liveData.liveId);
		paramDict.Add("spot_id", RungameInterface.Instance.SpotId);

		paramDict.Add("unit_id", playedUnitData.unitId);
		paramDict.Add("score", this.rungameContext.gameScore);
		paramDict.Add("combo", this.rungameContext.maxCombo);
		paramDict.Add("is_full_combo", this.rungameContext.isFullCombo);
		paramDict.Add("is_perfect_combo", this.rungameContext.IsPerfectCombo );
		paramDict.Add("perfect", this.rungameContext.greatCount);
		paramDict.Add("good", this.rungameContext.goodCount);
		paramDict.Add("bad", this.rungameContext.badCount);
		paramDict.Add("miss", this.rungameContext.missCount);
		paramDict.Add("drop_item_indexs", new int[0]);// 未対応
		paramDict.Add("park_atraction_id", RungameInterface.Instance.AtractionId);

		paramDict.Add("token", RungameInterface.Instance.LiveToken);

		return paramDict;
	}

	/// <summary> Liveリザルト送信API </summary>
	private void RequestResultApi()
	{
		// The before-play snapshot is taken before the request so that the result views can
		// compare it with the values the response changes.
		this.SetPreData();
		this.rungameContext = RungameInterface.Instance.ResultData;
		// 通信後は結果表示状態への更新を行う
		this.state = STATE.EXEC_API;

		IDictionary<object, object> paramDict = this.CreateRequestParams();

		// Marks the break data as mid-request and stores the parameters being sent.
		RungameBreakData.instance.breakState = RungameBreakData.BREAK_STATE.RESULT_API_START;
		RungameBreakData.instance.resultSendParam = paramDict;

		// Live終了リクエスト発行
		string url = "live/result";

		// On success OnSuccessedResultApi builds the results; on failure OnFailedResultApi shows
		// an error modal.
		this.RequestApiAccess( url, paramDict,
			this.OnSuccessedResultApi, null, this.OnFailedResultApi, Access.LOADER_TYPE.Normal );
	}

	/// <summary> 成功時のコールバック </summary>
	/// <param name="access"> 接続情報 </param>
	/// <param name="data"> 応答データ群 </param>
	private void OnSuccessedResultApi( ServerAccess access, AppData data)
	{
		// Handles both the live response and the saved break data, so access may be null and only
		// data is read.
		var app = data["action"];

		// The response is saved and RESULT_API_END is marked before the views are built, so that
		// ViewActionPrep can resume from this data later.
		RungameBreakData.instance.breakState = RungameBreakData.BREAK_STATE.RESULT_API_END;
		RungameBreakData.instance.SaveResultApiData( data );
		// カード表示を反映
		this.InitCenterCardImage();

		// The order matters: resultApiData supplies the score rank prefab path to
		// RungameResultApiData, and ConvertRunResultToOtoResult reads rungameResultApiData and
		// rungameContext.
		this.resultApiData = new LiveResultApiData( app, this.preUserParamData, this.preUserCardList );
		this.afterUserLiveData = new UserLiveData( app["live_data"]);
		this.rungameResultApiData = new RungameResultApiData( data, this.resultApiData.scoreRankPrefabPath );
		this.ConvertRunResultToOtoResult();

		// The base preparation continues only once the result data exists.
		base.ViewActionPrep();
	}


	/// <summary> 失敗時の動作 </summary>
	/// <param name="access"> 接続情報 </param>
	/// <param name="data"> 応答データ群 </param>
	private void OnFailedResultApi(ServerAccess access, AppData data)
	{
		// アプリの再起動を行う(Cache等を破棄して一番最初の画面から始めさせる)
		Access.ErrorModalTypeCancel( access, () =>
		{
			// The reboot runs when the error modal is cancelled.
			AppManager.Reboot(string.Empty);
		});
	}


	// ================================================================================
	/// <summary> 変更前のデータを保存する </summary>
	private void SetPreData()
	{
		// 変更前のユーザパラメータを保存
		this.preUserParamData = new UserParamData( Cache.user.param.appData );
		// 変更前のユーザカードを保存
		this.preUserCardList = new List<UserCardData>();
		// Each card of the played unit is stored as a new UserCardData built from its appData.
		foreach( UserCardData card in RungameInterface.Instance.UserUnitData.unitCardData.Values )
		{
			this.preUserCardList.Add( new UserCardData( card.appData ) );
		}
		// The break data keeps a copy of Cache.user.param's values on the device, as the local field does.
		RungameBreakData.instance.preUserParam = Cache.user.param;
		// Both snapshots also go into the break data, which InitResultFromBreakData reads back
		// when resuming.
		RungameBreakData.instance.preCardList = this.preUserCardList;
	}


	/// <summary>
	/// Builds the OtoStageResult that the result views take. The score comes from the server's run
	/// result total, while the judgement counts, full combo and max combo come from the local
	/// rungameContext; getItemList is always empty.
	/// </summary>
	private void ConvertRunResultToOtoResult()
	{
		this.stageResult = new OtoStageResult();

		this.stageResult.ScoreBase = (ObscuredInt)this.rungameResultApiData.LiveScoreTotal;
		this.stageResult.NumGreatPerformance = (int)this.rungameContext.greatCount;
		this.stageResult.NumGoodPerformance = (int)this.rungameContext.goodCount;
		this.stageResult.NumBadPerformance = (int)this.rungameContext.badCount;
		this.stageResult.NumMissed = (int)this.rungameContext.missCount;
		this.stageResult.IsFullCombo = this.rungameContext.isFullCombo;
		this.stageResult.NumMaxCombo = this.rungameContext.maxCombo;
		// アイテムを返す仕組みはない
		this.stageResult.getItemList = new List<ObscuredInt>();
	}


	/// <summary> 状態の更新も行ってViewの更新を行う汎用処理 </summary>
	/// <param name="newState"> 新しい状態 </param>
	/// <param name="playSe"> SEも再生するかどうか </param>
	private void SetState( STATE newState, bool playSe = false )
	{
		// The animator receives the enum's integer value; for example DISP_CARD_RESOUCE gives 6
		// and END gives 99.
		this.state = newState;
		if( playSe == true )
		{
			AppAudioManager.PlaySE(1, Cache.CACHE_TYPE.PANEL);
		}
		// アニメーションの状態を変える（アニメーションのバグ対処）
		if( this.myAnimator != null )
		{
			this.myAnimator.SetInteger( this.animKeyDsiplayState, (int)this.state );
		}
	}


	/// <summary> Liveリザルト画面表示の開始時の動作 </summary>
	private void DisplayStageResult()
	{
		// Reached from EXEC_API on the first accepted press, including the one AnimOpenEnd makes.
		this.PlayResultSe();
		// 1秒後に結果ヴォイスを再生
		this.CallbackWaitForSeconds( this.PlayResultVoice, 1f );
		// Live結果表示を開始
		this.liveResultView.gameObject.SetActive( true );
		this.liveResultView.StartEffectFromRungame();
		// ステータス状態に移行する
		this.SetState( STATE.DISP_STAGE_RESULT);
	}


	/// <summary> 結果表示演出用のSeを再生する </summary>
	private void PlayResultSe()
	{
		// Sランクの場合のみSeを再生する
		if ( this.resultApiData == null)
			return;

		// Only an S rank plays a sound, and a null resultApiData plays nothing.
		AppDefine.LIVE_RANK rank = this.resultApiData.scoreRank;
		if( rank == AppDefine.LIVE_RANK.S )
		{
			ContentsBehaviour<AppAudioManager>.Instance.PlaySe(47, Cache.CACHE_TYPE.PANEL, true);
		}
	}


	/// <summary> 結果表示演出用のヴォイスを再生する </summary>
	private void PlayResultVoice()
	{
		RungameInterface.Instance.UserUnitData.PlayLiveResultVoice(this.resultApiData.scoreRank);
	}


	/// <summary> リザルト画面届表示中の次へボタンのタップ動作 </summary>
	private void PushedInStageResult()
	{
		// A press during an unfinished effect only skips it to its final state. A press after the
		// effect ends moves to DISP_MISISON_END, which waits for one more press before the user
		// resources appear.
		if( this.liveResultView.isEndDisplay == true )
		{
			// エフェクトが終了していた場合は次へ進める
			this.SetState( STATE.DISP_MISISON_END, true);
		}
		else
		{
			// エフェクト中だったら最終状態に強制移行
			this.liveResultView.SkipView();
		}
	}


	/// <summary> 獲得物リソース表示中の次へボタンの押し込み </summary>
	private void PushedInDisplayUserResource()
	{
		// Same pattern: a press while the effect runs skips it, and a press after it ends hides
		// the effect and shows card experience.
		if( getUserRecourceView.isEndDisplay == true)
		{
			// 現在表示されてるエフェクトを停止する
			this.getUserRecourceView.HideEffect();
			// 全て表示している
			this.DisplayCardExp();
		}
		else
		{
			// エフェクトが表示途中だったら最終状態に強制移行
			this.getUserRecourceView.SkipView();
		}
	}


	/// <summary> カードリソース表示動作 </summary>
	private void DisplayCardExp()
	{
		// In DISP_CARD_RESOUCE the next press either skips this effect or advances to the
		// closeness state.
		this.getCardResourceView.gameObject.SetActive( true );
		this.getCardResourceView.StartEffect();
		this.SetState( STATE.DISP_CARD_RESOUCE, true );
	}


	/// <summary> ユーザ獲得物リソース表示動作 </summary>
	private void DisplayUserResource(Action actGetAllReward)
	{
		// 現在表示されてるエフェクトを停止する
		this.liveResultView.HideEffectFromRungame();
		// 獲得物表示を開始する
		this.getUserRecourceView.gameObject.SetActive( true );
		// actGetAllReward is passed to the view as its reward callback; here it is
		// OnPushedGetAllRewardButton.
		getUserRecourceView.StartEffect(null, actGetAllReward);
		// 施設リザルトのロゴを反映
		string atractionLogoBasePath = DEFINE_FILE.MELTANIALAND.ATRACTION.ATRACTION_RESULT_LOGO;
		// The attraction id fills the format placeholder of the logo path.
		string atractionLogoPath = string.Format( atractionLogoBasePath, RungameInterface.Instance.AtractionId);
		atractionLogoImage.LoadImageName(atractionLogoPath);
		// 状態の移行を行う
		this.SetState( STATE.DISP_USER_RESOURCE, true);
	}
	/// <summary> 獲得物報酬受け取りボタンが押された場合は最終状態にする </summary>
	private void OnPushedGetAllRewardButton()
	{
		// 獲得物表示の最終状態を行うための追加動作
		this.state = STATE.DISP_USER_RESOURCE;
	}


	/// <summary> 次へボタンをタップした場合の汎用的な処理 </summary>
	private void OnPushNextButton()
	{
		// Presses closer together than nextButtonInterval are ignored, timed in real time so the
		// game time scale does not affect the window. With 0.7 s, a press at 10.0 s is accepted,
		// one at 10.5 s is dropped, and one at 10.8 s is accepted. A dropped press does not
		// restart the window.
		float now = Time.realtimeSinceStartup;
		if (now < preButtonPushedTime + this.nextButtonInterval)
		{
			return;
		}
		preButtonPushedTime = now;

		// States not listed here, NONE and END, ignore the press, so taps after END do nothing.
		switch ( this.state )
		{
			case STATE.EXEC_API:
				this.DisplayStageResult();
				break;
			case STATE.DISP_STAGE_RESULT:
				this.PushedInStageResult();
				break;
			case STATE.DISP_MISISON_END:
				this.DisplayUserResource(this.OnPushedGetAllRewardButton);
				break;
			case STATE.DISP_USER_RESOURCE:
				this.PushedInDisplayUserResource();
				break;
			case STATE.DISP_CARD_RESOUCE:
				// Same skip-then-advance pattern as the earlier views.
				if (getCardResourceView.isEndDisplay == true ) // 最後までリザルト演出は終了している
				{
					this.SetState(STATE.DISP_CLOSENESS_RESULT, true);
				}
				else
				{
					getCardResourceView.SkipView();
				}
				break;
			// Without a closeness manager the run ends on this press. With one, its modal opens
			// and RequestLastApi runs when the modal's closed callback is invoked.
			case STATE.DISP_CLOSENESS_RESULT:
				// Live情報表示状態でボタンを押した（終了）
				if( this.resultApiData.closenessManager == null )
				{
					// 親密度画面が表示されないなら直ぐに終了
					this.RequestLastApi();
				}
				else
				{
					// 親密度モーダル表示
					this.resultApiData.closenessManager.OpenModal();
					this.resultApiData.closenessManager.closed = this.RequestLastApi;
				}
				break;
		}
	}


	/// <summary> ランール終了用のAPIのリクエストを行う </summary>
	private void RequestLastApi()
	{
		// 終了処理を行う状態にする
		this.SetState( STATE.END, true);

		// 最後のステップを実行する
		this.ExecLastStep();
	}


	/// <summary> 次の施設結果画面へ進む最終ステップを実行する </summary>
	private void ExecLastStep()
	{
		PageManager.FadeData fadeData = new PageManager.FadeData();
		// Ranks whose integer value is 2 or more get a fade made by CreateFadeData(3, 32);
		// otherwise, or with no result data, the default FadeData is used. The next page receives
		// rungameResultApiData as its only argument.
		if ( this.resultApiData != null && (int)this.resultApiData.scoreRank >= 2 )
		{
			fadeData = PageManager.CreateFadeData( 3, 32 );
		}
		PageManager.NewOpen( "RUNGAME_RESULT_LAST", fadeData, new object[] { this.rungameResultApiData } );
	}


	/// <summary> 端末の戻るボタンに対する処理 </summary>
	public override void OnBack()
	{
		// The device back button has no effect on this panel, whether isProcess is set or not.
		if ( this.isProcess)
			return;

		// 戻っていい通信や演出はしていないので無視する
		return;
	}


	/// <summary> 開始アニメーション終了時に次へ進める </summary>
	public void AnimOpenEnd()
	{
		// The end of the opening animation counts as one next press, which in EXEC_API starts the
		// stage result display and also starts the debounce window.
		this.OnPushNextButton();
	}
}
