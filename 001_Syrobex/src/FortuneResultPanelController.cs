/*
 * Shows one fortune draw result and lets the player draw again, share the result or open its lucky
 * song. ViewActionPrep reads the FortuneData and the rare-face flag from the page arguments,
 * caches the ticket item and binds the buttons. AddPreloadResource queues the voice and the two
 * result images, and ViewActionWillApper fills the views and hides the action buttons. Tapping the
 * screen opens the result modal, and closing that modal ends the animation and reveals the
 * buttons. A new draw is requested from the server only while tickets remain, and its response
 * reopens this page with the new FortuneData, so the whole sequence starts again.
 */
using System;
using System.Collections.Generic;
using Syrobex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 占い
/// </summary>
public class FortuneResultPanelController : PanelController {

	/// <summary>
	/// Hash of the main animation state, which OnSkipButton compares against the current state of
	/// layer 0.
	/// </summary>
	private readonly int AnimPathHashMain = Animator.StringToHash( "Base Layer.FortuneAnim@Main" );

	/// <summary>
	/// 決定時のアクション
	/// </summary>
	private System.Action<List<MstCharaData>> decideAction;

	/// <summary>
	/// アニメーション
	/// </summary>
	[SerializeField] [DisplayName("アニメーション")]
	private Animator fortuneAnim;

	/// <summary>
	/// 占い結果画像
	/// </summary>
	[SerializeField] [DisplayName("占い結果画像")]
	private GameImageView imgFotune;

	/// <summary>
	/// 運勢
	/// </summary>
	[SerializeField] [DisplayName("運勢")]
	private GameImageView imgLuck;

	/// <summary>
	/// ラッキー楽曲
	/// </summary>
	[SerializeField] [DisplayName("ラッキー楽曲")]
	private Text txtLuckMusic;
	/// <summary>
	/// スキップボタン
	/// </summary>
	[SerializeField] [DisplayName("スキップボタン")]
	private ButtonComponent skipButton;
	/// <summary>
	/// スクリーンボタン
	/// </summary>
	[SerializeField] [DisplayName("スクリーンボタン")]
	private ButtonComponent screenButton;
	/// <summary>
	/// ボタン群
	/// </summary>
	[SerializeField] [DisplayName("ボタン群")]
	private GameObject objButtons;
	/// <summary>
	/// ツキノランドTOPボタン
	/// </summary>
	[SerializeField] [DisplayName("ツキノランドTOPボタン")]
	private ButtonComponent meltaniaLandTopButton;
	/// <summary>
	/// もう一度ボタン
	/// </summary>
	[SerializeField] [DisplayName("もう一度ボタン")]
	private ButtonComponent againButton;
	/// <summary>
	/// SNSボタン
	/// </summary>
	[SerializeField] [DisplayName("SNSボタン")]
	private ButtonComponent snsButton;
	/// <summary>
	/// ラッキー楽曲ボタン
	/// </summary>
	[SerializeField] [DisplayName("ラッキー楽曲ボタン")]
	private ButtonComponent luckyMusicButton;
	/// <summary>
	/// 隼さんノーマルフェイス
	/// </summary>
	[SerializeField] [DisplayName("隼さんノーマルフェイス")]
	private List<GameObject> listNormalFace;
	/// <summary>
	/// 隼さんレアフェイス
	/// </summary>
	[SerializeField] [DisplayName("隼さんレアフェイス")]
	private List<GameObject> listRareFace;
	/// <summary>
	/// チケット
	/// </summary>
	[SerializeField] [DisplayName("チケット")]
	private ItemDataView ticketDataView;

	/// <summary>
	/// 新規情報保持クラス
	/// </summary>
	private FortuneData newFortuneData;

	/// <summary>
	/// ユーザー保持クラス
	/// </summary>
	private UserItemDataBase userTicket;

	/// <summary>
	/// 隼さんレアフェイスフラグ
	/// </summary>
	private bool isShunFaceRare;

	/// <summary>
	/// Taken from the current scene in ViewActionPrep and used to redraw the header after the
	/// result modal closes.
	/// </summary>
	private HeaderController headerController;
	/// <summary>
	/// Used for the voice download and by AnimPlayVoice.
	/// </summary>
	private const int charaId = 11;
	/// <summary>
	/// Master voice id; the voice's fileSetId decides which voice files are preloaded.
	/// </summary>
	private const int voiceId = 140101;
	private static Action cch;

	/// <summary>
	/// Actionの準備
	/// </summary>
	protected override void ViewActionPrep()
	{
		AppScene currentScene = AppSceneManager.CurrentScene<AppScene>();
		headerController = currentScene.headerCtrl;

		// This is null when no FortuneData argument was given, and the preload and appear steps
		// then skip their data work.
		newFortuneData = GetArgument<FortuneData>();

		object isRare = GetArgument(typeof(bool).Name);
		// A missing flag counts as false, so the normal faces are shown.
		isShunFaceRare = isRare != null ? (bool)isRare : false;

		// Kept so that OnAgainButton can check the remaining ticket count before it requests a
		// draw.
		userTicket = Cache.user.GetConsumableItem(ConsumableItemId.ID110001_エンジョイチケット);
		ticketDataView.InitItemData( userTicket, null, null );

		meltaniaLandTopButton.SetBtnInit(OnMeltanialandTopButton);
		againButton.SetBtnInit(OnAgainButton);
		snsButton.SetBtnInit(OnSnsButton);
		luckyMusicButton.SetBtnInit(OnLuckyMusicButton);
		screenButton.SetBtnInit(OnScreenButton);
		skipButton.SetBtnInit(OnSkipButton);

		ViewPreped();
	}
	protected override void AddPreloadResource( ref ResourceDownLoad downloader ) {
		MstVoiceData voice = Cache.mst.GetVoiceData( voiceId );
		if ( voice != null ) {
			downloader.AddVoiceResource(charaId, voice.fileSetId);
		}

		// While newFortuneData is null, only the voice is queued.
		if( newFortuneData != null )
		{
			downloader.AddImage ( string.Format ( DEFINE_FILE.MELTANIALAND.FORTUNE.FORTUNE_LUCK, newFortuneData.gradeFileName ) );
			downloader.AddImage ( string.Format ( DEFINE_FILE.MELTANIALAND.FORTUNE.FORTUNE_CHARA, newFortuneData.fileName ) );
		}
	}

	/// <summary>
	/// 現れる前に呼ばれるアクション
	/// </summary>
	protected override void ViewActionWillApper() {
		// データ構築
		if( newFortuneData != null )
		{
			imgFotune.LoadImageName( string.Format( DEFINE_FILE.MELTANIALAND.FORTUNE.FORTUNE_CHARA, newFortuneData.fileName ) );
			imgLuck.LoadImageName( string.Format( DEFINE_FILE.MELTANIALAND.FORTUNE.FORTUNE_LUCK, newFortuneData.gradeFileName ) );
			txtLuckMusic.SetLabel( Cache.mst.GetLiveMusicData( newFortuneData.luckyMusicId ).musicName );
		}

		// The buttons stay hidden until the result modal closes and its callback in OnScreenButton
		// turns them on.
		objButtons.SetActive( false );

		// Exactly one face set is visible: the normal set when isShunFaceRare is false, the rare
		// set when it is true.
		foreach( GameObject objFace in listNormalFace ) {
			objFace.SetActive( !isShunFaceRare );
		}
		foreach( GameObject objFace in listRareFace ) {
			objFace.SetActive( isShunFaceRare );
		}

		base.ViewActionWillApper();
	}

	protected override void ViewActionWillDisappear()
	{
		base.ViewActionWillDisappear();
	}

	public override void ViewDidDisappear()
	{
		base.ViewDidDisappear();
	}

	private void OnSkipButton()
	{
		// SKIP is sent only while layer 0 is in the main state, so taps during any other state do
		// nothing.
		if( fortuneAnim.GetCurrentAnimatorStateInfo(0).fullPathHash == AnimPathHashMain )
		{
			fortuneAnim.SetTrigger( "SKIP" );
		}
	}

	private void OnScreenButton()
	{
		ModalMonoManager.Open(
			new DisplayOption( "Prefabs/Modal/Fortune/FortuneResultModal" ),
			true,
			( modal ) =>
			{
				FortuneResultModalController modalCtrl = modal as FortuneResultModalController;
				if (null != modalCtrl)
				{
					UserItemDataBase pointItem = Cache.user.GetConsumableItem(ConsumableItemId.ID120001_パークポイント);
					// The close callback restores the header, plays END and swaps the full-screen
					// tap area for the action buttons, so another screen tap can't reopen the
					// modal.
					modalCtrl.SetData( newFortuneData.gradeFileName, newFortuneData.pointNum, pointItem, () => {
						headerController.UpdateHeader( panelTitle, AppDefine.HEADER_TYPE.LAND_PANEL, isBack );

						fortuneAnim.SetTrigger( "END" );

						screenButton.gameObject.SetActive(false);
						objButtons.SetActive(true);
					});
				}
			} );
	}

	private void OnMeltanialandTopButton()
	{
		if (isProcess)
		{
			return;
		}

		PageManager.NewOpen( "LAND_TOP", true );
	}

	private void OnAgainButton()
	{
		if (isProcess)
		{
			return;
		}

		// SEが鳴らないので変更
		ContentsBehaviour< AppAudioManager > .Instance.PlaySe( 1, Cache.CACHE_TYPE.PANEL, true );

		// With zero tickets no request is sent. A yes/no modal opens instead, and its yes button
		// opens the ticket purchase modal.
		if ( userTicket.itemCount == 0 )
		{
			// モーダル制作

			ModalMonoManager.OpenMessageModal( string.Empty, AppTextData.GetText("Meltanialand", 1040), BTN_TYPE.BOTH, 
				new BtnOption("はい", 1, () => { TsikinolandTicketRecoverManager.instance.OpenMeltanialandTicketBuyModal(); }),
				new BtnOption("いいえ", 2)
			);
			return;
		}
			
		IDictionary<object, object> param = new Dictionary<object, object>
		{
			{ "park_atraction_id", 2 }
		};

		// The reply is handled by ResponseSuccessFortune.
		RequestApiAccess ("park/fortune/draw", param, ResponseSuccessFortune);
	}

	private void ResponseSuccessFortune(ServerAccess access = null, AppData data = null)
	{
		if (data != null && data.ContainsKey("action"))
		{
			AppData actionData = data["action"];

			// It is cleared first, so a response without a usable result reopens the page with
			// null rather than with the old result.
			newFortuneData = null;

			if (actionData.ContainsKey("fortune_result") && newFortuneData == null)
			{
				// An empty fortune_result also leaves newFortuneData null.
				if ( actionData["fortune_result"].Count != 0 )
				{
					newFortuneData = new FortuneData(actionData["fortune_result"]);
				}
			}

			if( actionData.ContainsKey( "get_items" ) )
			{
				AppData getData = actionData[ "get_items" ];

				if( getData.ContainsKey( "item" ) && newFortuneData != null )
				{
					// The points are the num of the first entry under get_items.item, so
					// [{num:30}] gives pointNum 30. They are stored only when a result was built.
					newFortuneData.SetPoint( (int)getData[ "item" ][ 0 ][ "num" ] );
				}
			}

			// Reopens this page with the new result and the unchanged flag, so the new draw keeps
			// the face variant chosen on entry.
			PageManager.ReOpen( true, newFortuneData, isShunFaceRare );
		}
    }
	private void OnSnsButton()
	{
		if (isProcess)
		{
			return;
		}

		ModalMonoManager.Open(
			new DisplayOption( "Prefabs/Modal/Other/TwitterConfilmFortuneModal" ),
			true,
			( modal ) =>
			{
				TwitterConfirmFortuneModalController modalCtrl = modal as TwitterConfirmFortuneModalController;
				if (null != modalCtrl)
				{
					// Passes the current result to the share confirmation modal; OnSuccessedTweet
					// runs after a successful post.
					modalCtrl.SetData( newFortuneData, "占い結果", string.Empty, AppTextData.GetText("Meltanialand", 2100), OnSuccessedTweet );
				}
			} );
	}

	private void OnSuccessedTweet()
	{
		ModalMonoManager.OpenMessageModal( "投稿完了", AppTextData.GetText( "Studio", 3 ), BTN_TYPE.CLOSE, null, 
			new BtnOption( "閉じる", 2 )
		);
	}

	private void OnLuckyMusicButton()
	{
		if (isProcess)
		{
			return;
		}

		// Passes the lucky song's master data on to the music select page.
		MstLiveMusicData liveMusicData = Cache.mst.GetLiveMusicData( newFortuneData.luckyMusicId );

		PageManager.Open( "LIVE_MUSIC_SELECT", true, liveMusicData );
	}

	public void AnimPlaySE( int seId )
	{
		AppAudioManager.PlaySE( seId, Cache.CACHE_TYPE.PANEL );
	}

	public void AnimPlayVoice()
	{
		// Plays voiceId for charaId, the same pair that AddPreloadResource preloads.
		AppAudioManager.PlayVoice( Cache.mst.GetCharaData( charaId ), voiceId);
	}
}

/// <summary>
/// Result of one draw, built from the fortune_result object of the draw response. pointNum stays 0
/// until SetPoint copies in the amount from get_items.
/// </summary>
public class FortuneData
{
	public string fileName { get; private set; }
	public string gradeName { get; private set; }
	/// <summary>
	/// gradeFileName fills the FORTUNE_LUCK image path and fileName fills the FORTUNE_CHARA path.
	/// </summary>
	public string gradeFileName { get; private set; }
	public int luckyMusicId { get; private set; }
	public int pointNum { get; private set; }


	public void SetPoint( int point )
	{
		pointNum = point;
	}

	public FortuneData( AppData data )
	{
		fileName = (string)data[ "resource" ];
		gradeName = (string)data[ "grade_name" ];
		gradeFileName = (string)data[ "grade_resource" ];
		// These are direct casts, so every one of these keys is expected to be present in the
		// data.
		luckyMusicId = (int)data[ "recommend_music_id" ];
		pointNum = 0;
	}
}
