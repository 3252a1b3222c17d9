/*
 * Drives the music select panel of the rungame attraction. On first display it calls the
 * attraction top API and groups the returned user lives by music id into the fixed info views, and
 * only after that response does base preparation continue. When the panel appears it either plays
 * pending main stories first or restores the saved music and difficulty from the user KVS, then
 * shows the tutorial, the new-music animation or the top state. Choosing a music rebuilds the
 * difficulty list through liveGroupDisplayer, choosing a difficulty pushes clear score, auto play
 * availability and live info to RungamePageController, and the decision button saves the choice
 * and opens unit selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class RungameMusicSelectPanelController : PanelController
{
	/// <summary>
	/// Each member's number (NONE 0 to HIDE_MUSIC_INFO 3) is written into the integer animator
	/// parameter musicSelectState, so reordering the members changes which animator state is
	/// reached.
	/// </summary>
	public enum RUNGAME_ANIM_PARAM
	{
		NONE,
		NEW_MUSIC,
		TOP,
		HIDE_MUSIC_INFO
	} 
	[SerializeField]
	[DisplayName("難易度選択")]
	private LiveGroupDisplayController liveGroupDisplayer;
	[SerializeField]
	[DisplayName("決定ボタン")]
	private ButtonComponent decisionButton;
	[SerializeField]
	[DisplayName("課題曲リスト")]
	private List<RungameMusicInfoView> listMusicInfo;
	[SerializeField]
	[DisplayName("アニメーション")]
	private Animator musicSelectAnimator;
	[SerializeField]
	[DisplayName("特効ボタン")]
	private ButtonComponent specialEffectButton;
	[SerializeField]
	[DisplayName("ヘルプボタン")]
	private ButtonComponent helpButton;

	private HeaderController headerController = null;
	private bool isTodaysFirstEnter = false;
	private string strAnimKeyState = "musicSelectState";
	private const int MUSIC_MAX = 4;
	private RungameMusicInfoView nowSelectInfoView = null;
	
	private AppDefine.LIVE_DIFFICULTY selectedDifficulty = AppDefine.LIVE_DIFFICULTY.NORMAL;
	private UserLiveData selectUserLiveData = null;
	private List<UserLiveData> selectUserLiveList = null;
	private ADVStoryPlayer			advPlayer		= new ADVStoryPlayer();
	private DramaApiData dramaApiData = new DramaApiData();
	private List<int> storyIdList = new List<int>();
	private List<UserLiveData>				userLiveList	= new List<UserLiveData>();
	/// <summary>
	/// Non-carnival user lives grouped by music id; InitMusicList and OnDecideMusic look up the
	/// selected view's music id here and expect it to be present.
	/// </summary>
	private Dictionary<int, List<UserLiveData>> uLiveListByMusicId = new Dictionary<int, List<UserLiveData>>();
	/// <summary>
	/// Per liveId, whether auto play is unlocked because the best score has reached the S grade
	/// score.
	/// </summary>
	private Dictionary<int, bool> autoPlayLiveList = new Dictionary<int, bool>();
	/// <summary>
	/// Position of the next story in storyIdList; PlayAdv advances it and compares it with the list
	/// count to detect the end of the chain.
	/// </summary>
	private int playAdvNum = 0;
	/// <summary>
	/// Loaded from the user KVS on the first SelectDifficulty call and then kept for the panel's
	/// lifetime.
	/// </summary>
	private Dictionary<int, int> lastTimeSelectDifficultyDic = null;

	protected RungamePageController rungamePageCtrl
	{
		get { return Syrobex.PageManager.GetCurrentPage<RungamePageController>(); }
	}
	
	protected override void AddPreloadResource( ref ResourceDownLoad downloader )
	{
		downloader.AddImage( "meltanialand/shop/background.png" );
	}

	protected override void ViewActionPrep()
	{
		decisionButton.SetBtnInit( () => OnDecisionButton(), true );
		specialEffectButton.SetBtnInit( () => OnSpecialEffectButton(), true );
		helpButton.SetBtnInit( () => OpenSubTutorial(), true );

		// Only the first display calls the API, and base.ViewActionPrep waits for
		// SuccessRungameTop so the panel is not prepared before InitSetting has filled the music
		// data.
		if ( !displayed )
		{
			// rungameのトップ画面
			object attractionIdAgm = GetArgument( typeof( int ).Name );
			// Without an int argument the attraction id falls back to 1.
			RungameInterface.Instance.AtractionId = ( attractionIdAgm == null ) ? 1 : ( int )attractionIdAgm;
			IDictionary<object, object> param = new Dictionary<object, object>
			{ 
				{ "park_atraction_id", RungameInterface.Instance.AtractionId}
			};
			
			RequestApiAccess( "park/atraction/top", param, SuccessRungameTop );
		}
		else
		{
			base.ViewActionPrep();
		}
	}

	private void SuccessRungameTop( ServerAccess access, AppData data )
	{
		InitSetting( data );

		base.ViewActionPrep();
	}

	protected void InitSetting( AppData data )
	{
		AppData action_data = data[ "action" ];
		// The two lookup tables are cleared so a repeated call rebuilds them, while storyIdList
		// and userLiveList are only appended to.
		uLiveListByMusicId.Clear();
		autoPlayLiveList.Clear();
		
		if( action_data.ContainsKey( "is_todays_first_enter" ) )
		{
			//  今日の初回かどうか
			isTodaysFirstEnter = (bool)action_data[ "is_todays_first_enter" ];
		}

		if( action_data.ContainsKey("get_main_story_ids") )
		{
			//  ストーリーid
			foreach( AppData aData in action_data["get_main_story_ids"].getArray )
			{
				storyIdList.Add((int)aData);
			}
		}

		//  楽曲リスト
		if( action_data.ContainsKey( "runner_live" ) )
		{
			AppData live_all_data = action_data[ "runner_live" ];
			if( live_all_data.ContainsKey( "live_user_data" ) )
			{
				foreach( AppData live_data in live_all_data[ "live_user_data" ].getArray )
				{
					var uLiveData = new UserLiveData( live_data );
					userLiveList.Add( uLiveData );
					//カーニバルモードは曲リストには読みこまない。
					if (!uLiveData.mstLive.isCarnivalMode){
						int key = uLiveData.mstLive.musicId;
						if( !uLiveListByMusicId.ContainsKey( key ) )
						{
							uLiveListByMusicId.Add( key, new List<UserLiveData>() );
						}
						uLiveListByMusicId[key].Add(uLiveData);
					}
					// Auto play is allowed once the best score reaches the S grade threshold, e.g.
					// threshold 500000 and maxScore 520000 gives true; a repeated liveId makes
					// Dictionary.Add throw.
					bool isCanAutoPlay = (uLiveData.mstLive.GetGradeScore( AppDefine.LIVE_RANK.S ) <= uLiveData.maxScore);
					autoPlayLiveList.Add(uLiveData.liveId, isCanAutoPlay);
				}
			}
		}

		//  ツキノエリア情報
		if( action_data.ContainsKey( "park_user_data" ) )
		{
			Cache.user.param.UpdateMeltaniaLandUnitData( action_data[ "park_user_data" ] );
		}

		// ユーザー側でセットされたuLiveの曲数を元に初期化する。
		int cnt = 0;
		// Each music id, in the dictionary's key enumeration order, is bound to the next info
		// view, and cnt is passed as the index OnDecideMusic later receives.
		foreach(int k in uLiveListByMusicId.Keys)
		{
			listMusicInfo[cnt].SetButtonDelegate(Cache.mst.GetLiveMusicData(k), OnDecideMusic, cnt);
			cnt++;
		}
	}

	protected override void ViewActionWillApper()
	{
		Syrobex.PageManager.Instance.SetBackGroundImage("meltanialand/shop/background.png");

		headerController = AppSceneManager.CurrentScene<AppScene>().headerCtrl;
		headerController.UpdateHeader(panelTitle, AppDefine.HEADER_TYPE.LAND_PANEL, isBack);

		// Pending stories take priority: saved choices are reset, the first music is selected, and
		// the panel stays hidden with BGM stopped until the last story ends, after which the
		// tutorial leads into the new-music animation.
		if (storyIdList.Count > 0)
		{
			AppKvsManager.user.ResetRungameMusicDifficulty();
			AppKvsManager.user.ResetRungameSelectedIndex();
			InitMusicList(0);

			gameObject.SetActive(false);
			rungamePageCtrl.StopBgm();
			PlayAdv( () =>
			{
				gameObject.SetActive(true);
				storyIdList.Clear();
				OpenSubTutorial(() =>
				{
					SetNewMusicAnimation();
				});
			});
		}
		else
		{
			// On first display the saved music index is restored, with saved choices reset
			// beforehand on the first entry of the day.
			if( !displayed )
			{
				rungamePageCtrl.StopBgm();
				if(isTodaysFirstEnter)
				{
					AppKvsManager.user.ResetRungameMusicDifficulty();
					AppKvsManager.user.ResetRungameSelectedIndex();
				}
				InitMusicList(AppKvsManager.user.rungameSelectedIndex);
			}
			// A panel not yet looked at gets the tutorial before the new-music animation, the
			// first entry of the day gets the animation directly, and otherwise both animators go
			// to TOP and the selected music's BGM starts.
			if( !AppKvsManager.user.IsLookedPanel(panelDispOpt.panelName) )
			{
				OpenSubTutorial( () =>
				{
					SetNewMusicAnimation();
				});
			}
			else if( isTodaysFirstEnter && !displayed )
			{
				SetNewMusicAnimation();
			}
			else
			{
				SetAnimState(RUNGAME_ANIM_PARAM.TOP);
				rungamePageCtrl.SetAnimState((int)RUNGAME_ANIM_PARAM.TOP);
				CangeBGM();
			}
		}

		base.ViewActionWillApper();
	}

	//  曲の初期化
	private void InitMusicList( int index)
	{
		// index must point to a view bound by InitSetting, since its music id is looked up in
		// uLiveListByMusicId.
		nowSelectInfoView = listMusicInfo[index];
		selectUserLiveList = uLiveListByMusicId[nowSelectInfoView.mstLiveMusicData.musicId];
		selectedDifficulty = SelectDifficulty( nowSelectInfoView.mstLiveMusicData.musicId );
		liveGroupDisplayer.InitLiveGroupDataView( nowSelectInfoView.mstLiveMusicData, selectUserLiveList, OnSelectLive, selectedDifficulty );
		
		SetSelectMusicFrame();
	}

	// 新曲リリースのアニメーション
	private void SetNewMusicAnimation()
	{
		// Besides the panel trigger, the page animator moves to NEW_MUSIC and the header is told
		// to hide.
		musicSelectAnimator.SetTrigger( "newMusicState" );
		rungamePageCtrl.SetAnimState((int)RUNGAME_ANIM_PARAM.NEW_MUSIC);

		SetHeaderAnimatorTrigger("Rungame_Hide");
	}

	//曲が選択されていることがわかるようにする。
	private void SetSelectMusicFrame()
	{
		foreach( RungameMusicInfoView infoView in listMusicInfo )
		{
			infoView.SetSelectFrame( infoView == nowSelectInfoView );
		}
	}

	// 以前に設定されている難易度を参照して、プレイ難易度をセットする。
	private AppDefine.LIVE_DIFFICULTY SelectDifficulty( int musicId )
	{
		if(lastTimeSelectDifficultyDic == null)
		{
			lastTimeSelectDifficultyDic = AppKvsManager.user.GetRungameMusicDifficulty();
		}
		// A saved int is cast back to the enum, and NORMAL is used when nothing is saved for the
		// music.
		if( lastTimeSelectDifficultyDic != null && lastTimeSelectDifficultyDic.ContainsKey( musicId ) )
		{
			return (AppDefine.LIVE_DIFFICULTY)lastTimeSelectDifficultyDic[ musicId ];
		}
		return AppDefine.LIVE_DIFFICULTY.NORMAL;
	}

	// プレイ難易度を選択した際の動作
	void OnSelectLive( UserLiveData userLive )
	{
		// Called back by liveGroupDisplayer; a null live or missing page leaves the current
		// selection unchanged.
		if( userLive != null && rungamePageCtrl != null )
		{
			selectedDifficulty = userLive.mstLive.difficulty;
			selectUserLiveData = userLive;
			rungamePageCtrl.SetClearScore( selectUserLiveData.mstLive.GetGradeScore( AppDefine.LIVE_RANK.S ) );

			if (autoPlayLiveList.ContainsKey(userLive.mstLive.liveId))
			{
				rungamePageCtrl.SetAutoPlayButtonState(autoPlayLiveList[userLive.mstLive.liveId]);
			}

			rungamePageCtrl.SetLiveInfo( userLive.mstLive );
		}
	}

	// 楽曲を選択した際の動作
	void OnDecideMusic( object index )
	{
		// index arrives boxed as the position given in InitSetting; unlike InitMusicList this path
		// also switches the BGM to the chosen music.
		nowSelectInfoView = listMusicInfo[(int)index];
		selectUserLiveList = uLiveListByMusicId[nowSelectInfoView.mstLiveMusicData.musicId];

		rungamePageCtrl.ChangeBgm( nowSelectInfoView.mstLiveMusicData );

		selectedDifficulty = SelectDifficulty( nowSelectInfoView.mstLiveMusicData.musicId );
		liveGroupDisplayer.InitLiveGroupDataView( nowSelectInfoView.mstLiveMusicData, selectUserLiveList, OnSelectLive, selectedDifficulty );

		SetSelectMusicFrame();
	}

	void OnDecisionButton()
	{
		if( isProcess )
		{
			return;
		}

		UserItemDataBase itemObj = Cache.user.GetConsumableItem( 110001 );
		// 難易度を覚えておく。
		if( itemObj != null && itemObj.itemCount != 0 )
		{
			AppKvsManager.user.SetRungameMusicDifficulty( nowSelectInfoView.mstLiveMusicData.musicId,(int)selectedDifficulty );
			AppKvsManager.user.rungameSelectedIndex = nowSelectInfoView.index ;
			Syrobex.PageManager.Open( RungamePageType.RUNGAME_UNIT_SELECT.ToString(), false, liveGroupDisplayer.selectLiveDataView.userLiveData.mstLive );
		}
		else
		{
			// Otherwise a yes/no message is shown, and its positive button opens the purchase
			// modal of TsikinolandTicketRecoverManager.
			ModalMonoManager.OpenMessageModal(String.Empty, AppTextData.GetText("Meltanialand", 1040), BTN_TYPE.BOTH, 
			                           new BtnOption("はい", (int)BtnOption.BTNTAG.POSITIVE, () =>
			{
				TsikinolandTicketRecoverManager.instance.OpenMeltanialandTicketBuyModal();
			}),
			                           new BtnOption("いいえ", (int)BtnOption.BTNTAG.NEGATIVE));
		}
	}

	//  戻るボタンを押した際の動作
	public override void OnBack()
	{
		Syrobex.PageManager.Open(RungamePageType.LAND_TOP.ToString(), true);
	}

	// 特別効果の一覧ボタンを押した際の動作
	void OnSpecialEffectButton()
	{
		ModalMonoManager.Open( "Prefabs/Modal/MeltaniaLand/MeltaniaLandSpecificListModal", true, ( ModalController modal ) =>
		{
			var modalBuff = modal as MeltaniaLandSpecifiListcModalController;
			modalBuff.SetData((int)AppDefine.MELTANIALAND_ATRACTION_ID.RUNGAME);
		} );
	}
	
	private void OpenSubTutorial(Action action = null)
	{
		ModalMonoManager.Open( new DisplayOption( "Prefabs/Modal/Event/EventTutorialModal" ), true, ( modal ) =>
		{
			var modalBuff = modal as EventTutrialModalController;
			if( modalBuff != null)
			{
				modalBuff.SetData("RUNGAME_HELP", true, action);
			}
		} );
	}

	private void PlayAdv( Action action = null)
	{
		// The post-increment reads the current story and moves the counter on for the next call.
		int storyId = storyIdList[playAdvNum++];

		// Chained calls pass no action, so the callback from the first call is kept until the
		// chain ends.
		if(action != null)
		{
			endDramaAction = action;
		}
		MstMainStoryData storyData = Cache.mst.GetMainStoryData(storyId);
		if(storyData != null)
		{
			// Either callback advances the chain: the one with result data marks the story read
			// and goes through EndADV, the other checks the counter directly.
			advPlayer.PlayMainStory( storyData, AppDefine.TITLE_TYPE.EVENT, null, (_data) =>
		    {
				// 既読登録する
				AppKvsManager.user.ReadDrama( storyId, true );
				EndADV( _data);
		    }, () => {
				if(playAdvNum >= storyIdList.Count){
					if(endDramaAction != null)
					{
						endDramaAction();
					}
				}else{
					PlayAdv();
				}
		    });
		}
	}

	// ドラマ表示完了時
	private Action endDramaAction;

	private void EndADV( AppData resultData )
	{
		AppData resultActData = resultData["action"];

        // ストーリー解放情報
		if( resultActData.ContainsKey("main_story_info") )
		{
			dramaApiData.UpdateReleasedDramaData( resultActData["main_story_info"] );
		}

		// After the last story the stored action runs; otherwise the next story plays.
		if(playAdvNum >= storyIdList.Count){
			if(endDramaAction != null)
			{
				endDramaAction();
			}
		}else{
			PlayAdv();
		}
	}

	public void CangeBGM()
	{
		if( nowSelectInfoView != null )
		{
			rungamePageCtrl.ChangeBgm(nowSelectInfoView.mstLiveMusicData);
		}
	}

	public void AnimPlaySE(int seId)
	{
		AppAudioManager.PlaySE( seId );
	}

	/// <summary>
	/// ステートフラグを立てる
	/// アニメーション初期化用メソッド
	/// </summary>
	/// <param name="param"></param>
	public void SetAnimState( RUNGAME_ANIM_PARAM param )
	{
		if( musicSelectAnimator != null )
		{
			// Same parameter name that RungamePageController.SetAnimState sets on the page
			// animator.
			musicSelectAnimator.SetInteger( strAnimKeyState, ( int )param );
		}
	}

	public void SetRungamePageAnimState( int param )
	{
		rungamePageCtrl.SetAnimState(param);	
	}

	public void SetHeaderAnimatorTrigger(string trigger)
	{
		// headerController is assigned in ViewActionWillApper, so this needs that call to have
		// happened first.
		headerController.SetAnimatorTrigger(trigger);
	}
}
