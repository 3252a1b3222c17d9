/*
 * Shows one card's detail screen, filled either from master data alone (a gacha preview using
 * max-level skills) or from a user's card (real skill levels, exp gauge and an SD character). The
 * SD character loads asynchronously, so `sdCharaView` stays null until the load callback runs, and
 * every SD method checks for that. `SDCharaRandomAction` and `SDBanzaiAction` start a pose and
 * store its setter in `SDBeforeAction`; `Update` later calls that setter with false to end the
 * pose, and both share `animChangeCount`. `ChangeDisplay` switches between the parameter, training
 * and fashionable subviews. It hands them the stored user card and callbacks, so
 * `CardDataTalentInitDisplay`, `TrainingDataSet` and `FashionableDataSet` must run before it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using Syrobex;

/// <summary>
/// カード詳細データビュー.
/// </summary>
public class CardDetailDataView : CardBaseDataView
{
	/// <summary>
	/// ディスプレイモード
	/// Param					= カード詳細
	/// Training				= 育成
	/// Fashionable = かわいいリボン(旧オシャレ)
	/// </summary>
	public enum DisplayMode
	{
		/// <summary>
		/// Each value selects which of `paramView`, `trainingView` or `fashionableView`
		/// `ChangeDisplay` shows.
		/// </summary>
		Param				= 0,

		Training			= 1,
		
		Fashionable	 = 2,
	}

	/// <summary>
	/// Written only by `ChangeDisplay`.
	/// </summary>
	public DisplayMode displayMode { get; private set; }

	#region InspectorParam
	[Space]
	/// <summary>センタースキル名.</summary>
	[SerializeField]
	[DisplayName("センタースキル名")]
	private Text txtCenterSkillName;

	/// <summary>センタースキル内容.</summary>
	[SerializeField]
	[DisplayName("センタースキル内容")]
	private Text txtCenterSkillComment;

	/// <summary>汎用スキル名.</summary>
	[SerializeField]
	[DisplayName("汎用スキル名")]
	private Text txtGeneralSkillName;

	/// <summary>汎用スキル内容(スクロール).</summary>
	[SerializeField]
	[DisplayName("汎用スキル内容(スクロール)")]
	private ScrollText scrollTxtGeneralSkillComment;

	/// <summary>汎用スキル内容</summary>
	[SerializeField]
	[DisplayName("汎用スキル内容")]
	private Text txtGeneralSkillComment;

	/// <summary>カードのプロフ.</summary>
	[SerializeField]
	[DisplayName("プロフィール")]
	private Text txtProfile;

	/// <summary>経験値.</summary>
	[SerializeField]
	[DisplayName("経験値バー")]
	private CardExpGaugeView cardExpGaugeView;

	/// <summary>
	/// Parent transform that `InitSDChara` loads the SD character prefab under.
	/// </summary>
	[SerializeField]
	[DisplayName("SDキャラ配置親要素")]
	protected RectTransform rectSDCharaPos;

	/// <summary>
	/// Turned on when an SD load starts and off once the prefab arrives; if the load returns null
	/// it stays on.
	/// </summary>
	[SerializeField]
	[DisplayName("SDキャラローディング")]
	protected GameObject objSDLoader;

	/// <summary>
	/// Its height is read once into `normalHeight` by `OnAnimationNormalSizeFit`.
	/// </summary>
	[SerializeField]
	[DisplayName("カード親要素")]
	private RectTransform tranCardParent;

	/// <summary>パラメータ群.(Paramモード時使用)</summary>
	[SerializeField]
	private GameObject paramView;

	/// <summary>育成ビュー.(Trainingモード時使用)</summary>
	[SerializeField]
	private CardTrainingDataView trainingView;

	/// <summary>オシャレビュー.(Fashionableモード時使用)</summary>
	[SerializeField]
	private CardFashionableDataView fashionableView;

	#endregion

	#region privateメンバ

	/// <summary>SDキャラビュー.</summary>
	protected SDCharaView sdCharaView;

	/// <summary>SDアクション用ファンクション.</summary>
	private Action<bool> SDBeforeAction;

	/// <summary>アクションチェンジ用の待ちカウント.</summary>
	private float animChangeCount;

	/// <summary>ループの最大時間.</summary>
	private const float LOOP_TIME = 3.0f;

	/// <summary>ループしないアニメーションの時間.</summary>
	private const float NOT_LOOP_WAIT_TIME = 1.0f;

	/// <summary>アニメーションの長さ</summary>
	private const float ANIM_LENGTH = 1.0f;

	/// <summary>アニメーションのパターン数</summary>
	private const int ANIM_PATTERN_NUM = 3;

	/// <summary>カードユーザデータ.</summary>
	private UserCardData userCardData;

	/// <summary>カードマスタ情報.</summary>
	private MstCardData mstCardData;

	/// <summary>カードの通常表示の高さ.(フルスクリーン画像がここを参照する為ビュー表示の高さを保持する)</summary>
	private float normalHeight;

	/// <summary>育成データ更新アクション </summary>
	private Action<int, bool> TrainingAction;

	/// <summary>オシャレデータ更新アクション </summary>
	private Action<int> FashionableAction;

	/// <summary>オシャレデータ</summary>
	private FashionableData fashionableData;
	#endregion
	/// <summary>詳細画面でのSDサイズ.</summary>
	private const float DETAIL_SD_SCALE = 0.8f;

	/// <summary>
	/// Ends a pending SD pose by calling the stored setter with false. For a looping state it waits
	/// `LOOP_TIME` (3 s) of accumulated frame time. For a non-looping state it counts only once
	/// `normalizedTime` reaches 1.0 (one full play), then waits another `ANIM_LENGTH` second. At 60
	/// fps a looping pose therefore ends after about 180 frames.
	/// </summary>
	public void Update()
	{
		if ( SDBeforeAction != null && null != sdCharaView )
		{
			// Reads the current state of animator layer index 7; its loop flag decides which
			// timing branch applies.
			var animation = sdCharaView.animator.GetCurrentAnimatorStateInfo( 7 );
			if ( animation.loop )
			{
				animChangeCount += Time.deltaTime;
				if ( animChangeCount >= LOOP_TIME )
				{
					// Clearing the delegate and the counter stops repeated calls and lets the next
					// pose start timing from zero.
					SDBeforeAction( false );
					SDBeforeAction = null;
					animChangeCount = 0.0f;
				}
			}
			else
			{
				if ( animation.normalizedTime >= NOT_LOOP_WAIT_TIME )
				{
					animChangeCount += Time.deltaTime;

					if ( animChangeCount >= ANIM_LENGTH )
					{
						SDBeforeAction( false );
						SDBeforeAction = null;
						animChangeCount = 0.0f;
					}
				}
			}
		}
	}

	/// <summary>
	/// Gacha preview: there is no user card, so there is no SD character, no exp gauge, and
	/// `userCardData` keeps whatever it held before.
	/// </summary>
	public void CardDataGashaInitDisplay( MstCardData mstCardData, int awakingCnt = 0 )
	{
		this.mstCardData = mstCardData;
		var centerSkillData = mstCardData.GetMaxLvCenterSkillData();
		var passiveSkillData = mstCardData.GetMaxLvPassiveSkillData();

		CardDetailDataSetting( mstCardData, centerSkillData, passiveSkillData, awakingCnt );

		InitBaseCardData( mstCardData, awakingCnt, true );

		txtCardName.SetLabel( mstCardData.cardName );
		// Both sides show the last max level, for example "80/80", since no user level exists.
		txtNo.SetLabel( string.Format( "{0}/{1}", mstCardData.GetLastMaxLv(), mstCardData.GetLastMaxLv() ) );
	}

	/// <summary>
	/// A null card returns before any field or label changes. The master card is looked up in
	/// `Cache.mst.card` by `cardId`, and `costumeNo` is passed as the awaking argument of
	/// `CardDetailDataSetting`.
	/// </summary>
	public void CardDataTalentInitDisplay( UserCardData userCardData, bool isCosChange = false )
	{
		if ( userCardData == null )
		{
			return;
		}

		this.userCardData = userCardData;
		mstCardData = Cache.mst.card[ userCardData.cardId ];

		var centerSkillData = mstCardData.GetCenterSkillData( userCardData.centerSkillLv );
		var passiveSkillData = mstCardData.GetPassiveSkillData( userCardData.passiveSkillLv );

		CardDetailDataSetting( mstCardData, centerSkillData, passiveSkillData, userCardData.costumeNo );

		txtMatureParam.SetLabel(userCardData.matureParam);

		cardExpGaugeView.InitCardExpgauge( userCardData );
		cardExpGaugeView.ViewWillApper();

		var sortingLayer = UtilUnitySettingReader.GetSortingLayerName( UtilUnitySettingReader.SortingLayers.OutingView );
		// The first call creates the SD character; later calls keep the existing one unless
		// `isCosChange` is true.
		if(sdCharaView == null)
		{
			InitSDChara( userCardData.costumeData, rectSDCharaPos.transform, 10, sortingLayer, gameObject.layer );
		}
		else
		{
			if ( isCosChange )
			{
				// 衣装が変わった時だけ消して作る
				sdCharaView.ViewWillDestroy(null);
				// Nulling before reloading keeps SD actions from targeting the destroyed view
				// until the load callback assigns the new one.
				sdCharaView = null;
				InitSDChara( userCardData.costumeData, rectSDCharaPos.transform, 10, sortingLayer, gameObject.layer );
			}
		}

		InitBaseCardData( userCardData, false );

		txtCardName.SetLabel( mstCardData.cardName );

		// Shows current level over max level, for example "35/60".
		txtNo.SetLabel( string.Format( "{0}/{1}", userCardData.lv, userCardData.GetMaxLv() ) );

		// サイズが現在一致してないので仮でfit
		OnAnimationNormalSizeFit();
	}

	/// <summary>
	/// カードDetailパラメーター初期化.
	/// </summary>
	private void CardDetailDataSetting( MstCardData mstCardData, MstSkillData mCenterSkill, MstSkillData mPassiveSkill, int awaking = 0 )
	{
		// A skill level of 0 shows the bare name; otherwise the label becomes, for example,
		// "Name(Lv.3)".
		InitBaseCardData( mstCardData, awaking, true );

		if ( mCenterSkill.lv == 0 )
		{
			txtCenterSkillName.SetLabel( mCenterSkill.name );
		}
		else
		{
			txtCenterSkillName.SetLabel( string.Format( "{0}(Lv.{1})", mCenterSkill.name, mCenterSkill.lv ) );
		}
		txtCenterSkillComment.SetLabel( mCenterSkill.comment );

		if ( mPassiveSkill.lv == 0 )
		{
			txtGeneralSkillName.SetLabel( mPassiveSkill.name );
		}
		else
		{
			txtGeneralSkillName.SetLabel( string.Format( "{0}(Lv.{1})", mPassiveSkill.name, mPassiveSkill.lv ) );
		}

		// The scrolling label is preferred when it is assigned; otherwise the plain label gets the
		// passive skill text.
		if ( scrollTxtGeneralSkillComment != null )
		{
			scrollTxtGeneralSkillComment.SetLabel( mPassiveSkill.comment );
		}
		else
		{
			txtGeneralSkillComment.SetLabel( mPassiveSkill.comment );
		}
		txtProfile.SetLabel( mstCardData.flavorText );
		// The extra crown is shown only for extra-rarity cards.
		gmoExtraCrownRoot.SafeActive( mstCardData.isExtraRarity );
	}

	/// <summary>
	/// SDキャラの初期化を行う.
	/// </summary>
	protected virtual void InitSDChara( MstCostumeData costumeData, Transform parent, int order = 10, string sortingLayer = "", int layer = -1 )
	{
		// A null costume returns before the loading indicator is shown.
		if ( costumeData == null )
		{
			return;
		}

		objSDLoader.SafeActive( true );

		PrefabBehaviour.Load<SDCharaView>( costumeData.sdCharaPrefabPath, parent, delegate( SDCharaView view )
		{
			if ( null != view )
			{
				// `sdCharaView` is assigned only here, so `Update` and the SD action methods stay
				// inactive until the prefab has loaded.
				sdCharaView = view;
				sdCharaView.InitSDChara( order, sortingLayer, layer, false );
				sdCharaView.ViewWillApper();
				sdCharaView.Scale = DETAIL_SD_SCALE;

				objSDLoader.SafeActive( false );
			}
		}, Cache.CACHE_TYPE.PANEL, null );
	}

	/// <summary>パラメータをテキストにセットする</summary>
	public void SetTextParam( Text txt, int param )
	{
		txt.SetLabel( param );
	}

	#region Animation Method
	/// <summary>
	/// アニメーション変化用メソッド(カードの背景変更化用).
	/// </summary>
	public void OnAnimationBgChange()
	{
		if ( cardImageView != null )
		{
			cardImageView.ChangeCardBg();
		}
	}

	/// <summary>
	/// アニメーション変化用メソッド(カードの大きい背景変更化用).
	/// </summary>
	public void OnAnimationBigBgChange()
	{
		// 背景アイテムがない場合は終了..
		if ( mstCardData.backgroundItemId == 0 )
		{
			return;
		}

		// Cards whose `backgroundItemId` is 0 keep their current background.
		if ( cardImageView != null )
		{
			cardImageView.ChangeCardBigBg();
		}
	}

	/// <summary>
	/// アニメーション変化用メソッド(カードのフィットサイズ通常化用).
	/// </summary>
	public void OnAnimationNormalSizeFit()
	{
		// A `normalHeight` of 0 means the height is not cached yet. The first call stores
		// `tranCardParent`'s height, and later calls reuse it. That way a return from
		// `OnAnimationFullScreenSizeFit` restores the original size even if the parent's rect has
		// since changed.
		if ( normalHeight == 0 )
		{
			normalHeight = tranCardParent.rect.height;
			cardImageView.CardFitSize( tranCardParent.rect.height, mstCardData );
		}
		else
		{
			cardImageView.CardFitSize( normalHeight, mstCardData );
		}
		// Re-shows the fashionable max mark, which the full-screen fit leaves alone.
		SetActiveFashonableMax( true );
	}

	/// <summary>
	/// アニメーション変化用メソッド(カードのフィットサイズフルスクリーン化用).
	/// </summary>
	public void OnAnimationFullScreenSizeFit()
	{
		// Fits the card to the screen's manual height instead of the cached view height.
		cardImageView.CardFitSize( AppMgrs.screen.manualSize.y, mstCardData );
	}
	#endregion Animation Method

	#region Public Method
	/// <summary>
	/// Works as a toggle: if a pose is still pending, this call ends it and returns without
	/// starting another. Otherwise `Next(3)` yields 0, 1 or 2, which picks banzai, hand wave or
	/// turn pose. The matching setter is stored so `Update`, or the next call, can end it.
	/// </summary>
	public void SDCharaRandomAction()
	{
		var rand = new System.Random();
		var randVal = rand.Next( ANIM_PATTERN_NUM );

		if (SDBeforeAction != null)
		{
			SDBeforeAction( false );
			SDBeforeAction = null;
			animChangeCount = 0.0f;
			return;
		}
		else
		{
			if ( null != sdCharaView )
			{
				switch ( randVal )
				{
					case 0:
						sdCharaView.SetBanzai( true );
						SDBeforeAction = sdCharaView.SetBanzai;
						break;
					case 1:
						sdCharaView.SetWaveHand( true );
						SDBeforeAction = sdCharaView.SetWaveHand;
						break;
					case 2:
						sdCharaView.SetTurnPose( true );
						SDBeforeAction = sdCharaView.SetTurnPose;
						break;
					default:
						break;
				}
				// Runs for every started pose, so the pet goes active whichever pose was picked.
				PetStateBanzai();
			}
		}
	}

	/// <summary>
	/// カードの表示ディスプレイ情報を変更する.
	/// </summary>
	/// <param name="mode">Mode.</param>
	public void ChangeDisplay(DisplayMode mode)
	{
		displayMode = mode;
		if (displayMode == DisplayMode.Param)
		{
			paramView.SafeActive(true);
			trainingView.ViewWillDisappear();
			fashionableView.ViewWillDisappear();
		}
		else if (displayMode == DisplayMode.Training)
		{
			paramView.SafeActive(false);
			fashionableView.ViewWillDisappear();
			trainingView.SetData(userCardData, this.TrainingAction);
			trainingView.ViewWillApper();
		}
		else if (displayMode == DisplayMode.Fashionable)
		{
			paramView.SafeActive(false);
			trainingView.ViewWillDisappear();
			fashionableView.SetData(userCardData, this.fashionableData, this.FashionableAction);
			fashionableView.ViewWillApper();
		}
	}

	/// <summary>
	/// 育成データのアクションを設定.
	/// </summary>
	/// <param name="action">Action.</param>
	public void TrainingDataSet(Action<int, bool> action)
	{
		// Only stored here; it reaches the training view on the next `ChangeDisplay` or
		// `TrainingViewUpdate`.
		TrainingAction = action;
	}

	/// <summary>
	/// Fashionableセット.
	/// </summary>
	/// <param name="fashionableData">Fashionable data.</param>
	/// <param name="action">Action.</param>
	public void FashionableDataSet(FashionableData fashionableData, Action<int> action)
	{
		// Only stored here; the data and callback reach the fashionable view on the next
		// `ChangeDisplay` or `FashionableViewUpdate`.
		FashionableAction = action;
		this.fashionableData = fashionableData;
	}

	/// <summary>
	/// Unlike `SDCharaRandomAction`, this does not end a pending pose first; it overwrites
	/// `SDBeforeAction` with the banzai setter.
	/// </summary>
	public void SDBanzaiAction()
	{
		if ( null == sdCharaView )
		{
			return;
		}

		sdCharaView.SetBanzai( true );
		SDBeforeAction = sdCharaView.SetBanzai;
		PetStateBanzai();
	}
	#endregion Public Method

	#region Private Method
	private void PetStateBanzai()
	{
		// Stopping by name only matches coroutines started by name. The next line starts the
		// coroutine by name, so this Stop call cancels an earlier run.
		StopCoroutine( "IEPetStateBanzai" );
		StartCoroutine( "IEPetStateBanzai" );
	}

	/// <summary>
	/// Sets the pet active, then sets it back to normal after two seconds if the SD view still
	/// exists. Each restart through `PetStateBanzai` begins a fresh two-second wait.
	/// </summary>
	private IEnumerator IEPetStateBanzai()
	{
		sdCharaView.SetPetState( MotionSetting.PET_STATE.ACTIVE );

		yield return new WaitForSeconds( 2.0f );

		if ( null != sdCharaView )
		{
			sdCharaView.SetPetState( MotionSetting.PET_STATE.NORMAL );
		}
	}

	/// <summary>
	/// 育成画面を更新する
	/// </summary>
	public void TrainingViewUpdate()
	{
		// Re-runs `SetData` with the current user card, so changes the parent made to that card
		// show up in the panel.
		trainingView.SetData(userCardData, this.TrainingAction);
		trainingView.ViewWillApper();
	}

	/// <summary>
	/// オシャレ画面を更新する
	/// </summary>
	public void FashionableViewUpdate()
	{
		fashionableView.SetData(userCardData, this.fashionableData, this.FashionableAction);
		fashionableView.ViewWillApper();
	}

	/// <summary>
	/// 育成画面リセット
	/// </summary>
	public void TrainingReset()
	{
		trainingView.TrainingReset();
	}

	/// <summary>
	/// オシャレ画面リセット
	/// </summary>
	public void FashionableReset()
	{
		fashionableView.FashionableReset();
	}


	/// <summary>
	/// オシャレゲージMAXマークの表示/非表示
	/// </summary>
	/// <param name="isActive">マークを表示する場合true</param>
	public void SetActiveFashonableMax( bool isActive )
	{
		// `fashonableMax` is inherited. When it is shown and a user card is known, it is
		// initialized from that card; in gacha preview it is only toggled.
		if ( fashonableMax == null ) { return; }
		fashonableMax.gameObject.SetActive( isActive );
		if ( userCardData != null && fashonableMax.gameObject.activeSelf )
		{
			fashonableMax.Initialize( userCardData );
		}
	}

	#endregion Private Method
}
