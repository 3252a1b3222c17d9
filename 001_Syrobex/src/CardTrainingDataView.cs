/*
 * Lets the player spend recycle points as exp on a card. The slider runs from 0 to the smaller of
 * the exp still needed for max level and the points owned, and `expCount` is the amount chosen.
 * `UpdateDisplay` predicts the resulting level by walking the exp thresholds, shows the remaining
 * points and previews the gauge. Decide passes `expCount` and a predicted-level-up flag to the
 * parent callback. It sets no lock, so the parent refreshes the panel through `SetData` and
 * `TrainingReset`.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using System;
using Syrobex;

/// <summary>
/// カード詳細の育成画面.
/// </summary>
public class CardTrainingDataView : PrefabBehaviour
{
	#region Instpector

	/// <summary>
	/// 決定ボタン
	/// </summary>
	[SerializeField]
	[DisplayName( "確定ボタン" )]
	private ButtonComponent decideButton;

	/// <summary>
	/// ゲージ
	/// </summary>
	[SerializeField]
	[DisplayName( "ゲージ" )]
	private Slider slider;

	/// <summary>
	/// 最大変更ボタン
	/// </summary>
	[SerializeField]
	[DisplayName( "＋ボタン" )]
	private ButtonComponent maxButton;

	/// <summary>
	/// 最小変更ボタン
	/// </summary>
	[SerializeField]
	[DisplayName( "ーボタン" )]
	private ButtonComponent minButton;

	/// <summary>
	/// 現在のLV
	/// </summary>
	[SerializeField]
	[DisplayName( "現在のLv" )]
	private Text nowLevelText;

	/// <summary>
	/// 上昇後のLV
	/// </summary>
	[SerializeField]
	[DisplayName( "次のLv" )]
	private Text nextLevelText;

	/// <summary>
	/// 獲得する経験値数
	/// </summary>
	[SerializeField]
	[DisplayName("獲得EXP")]
	private Text getExpLevel;

	/// <summary>
	/// 現在のPt
	/// </summary>
	[SerializeField]
	[DisplayName("現在のPt")]
	private Text nowPointText;

	/// <summary>
	/// 使用後Pt
	/// </summary>
	[SerializeField]
	[DisplayName("使用後Pt")]
	private Text nextPointText;

	/// <summary>
	/// 経験値
	/// </summary>
	[SerializeField]
	[DisplayName("経験値バー")]
	private CardExpGaugeView cardExpGaugeView;

	/// <summary>
	/// サブのレヴル表示
	/// </summary>
	[SerializeField]
	[DisplayName( "LevelUp" )]
	private GameObject gmoLevelUp;

	#endregion Instpector

	#region privateメンバ

	/// <summary>
	/// 消費経験値
	/// </summary>
	private int expCount = 0;

	/// <summary>
	/// 上昇後のLVを示す
	/// </summary>
	private int afterLv = 0;

	/// <summary>ユーザーカードデータ</summary>
	private UserCardData userData;

	/// <summary>ビュー上からコールし、親に育成データを変更するタイミングを通知</summary>
	private Action<int, bool> trainingAction;

	/// <summary>
	/// 長押し割合算出用時間
	/// </summary>
	[SerializeField]
	[DisplayName("長押し割合算出用時間")]
	private float pressLimitTime = 5.0f;
	#endregion
	#region override method
	/// <summary>
	/// The long-hold triggers are registered with an empty handler. The repeated movement while a
	/// button is held comes from `Update` polling `isLongPressed`.
	/// </summary>
	protected void Awake()
	{
		decideButton.SetBtnInit( new BtnOption( AppTextData.GetText( "Apartment", 0 ), 0, OnDecideButton ) );
		minButton.SetBtnInit( OnMinButton );
		maxButton.SetBtnInit( OnMaxButton );

		minButton.SetBtnInit( OnLongPress, ButtonComponent.Trigger.OnLongHold );
		maxButton.SetBtnInit( OnLongPress, ButtonComponent.Trigger.OnLongHold );

		if ( null != slider )
		{
			slider.onValueChanged.AddListener( OnValueChanged );
		}

		isAutoInActive = true;
		isDestory = false;
	}

	/// <summary>
	/// Each frame of a long press moves the gauge by `ceil(maxValue * deltaTime / pressLimitTime)`,
	/// so it always moves at least 1 per frame; the + button wins if both are held.
	/// </summary>
	void Update()
	{
		if ( null == maxButton || null == minButton )
		{ return; }

		if ( maxButton.isLongPressed )
		{
			PressMaxButton( Time.deltaTime / pressLimitTime );
		}
		else if ( minButton.isLongPressed )
		{
			PressMinButton( Time.deltaTime / pressLimitTime );
		}
	}

	/// <summary>
	/// 表示更新
	/// </summary>
	private void UpdateDisplay()
	{
		getExpLevel.SetLabel( AppTextData.GetText( "Common", 1006, expCount ) );

		// Remaining points are read live from `Cache.user.param`, not from a value stored by
		// `SetData`.
		var nextPoint = Cache.user.param.recyclePoint - expCount;
		nextPointText.SetLabel( AppTextData.GetText( "Common", 1006, nextPoint ) );

		var exp = userData.exp + expCount;
		afterLv = userData.lv;
		var maxLv = userData.GetMaxLv();

		// Raises the predicted level while the total exp reaches the next level's requirement, up
		// to the max level. Example: level 5 with 400 + 300 = 700 exp rises past each level whose
		// requirement is at most 700. `OnDecideButton` reads the result through `afterLv`.
		while ( afterLv < maxLv )
		{
			var needExp = AppUtilityCalculate.GetNeedCardExp( afterLv + 1, userData.mstCard.growthExpType );
			if ( exp < needExp )
			{
				break;
			}
			afterLv += 1;
		}

		if ( afterLv > userData.lv )
		{
			nextLevelText.SetLabel( string.Format( "<color=#ED003EFF>{0}</color>/{1}", afterLv, maxLv ) );
			gmoLevelUp.SafeActive( true );
		}
		else
		{
			nextLevelText.SetLabel( string.Format( "{0}/{1}", afterLv, maxLv ) );
			gmoLevelUp.SafeActive( false );
		}

		if ( null != cardExpGaugeView )
		{
			// Previews the gauge with the chosen exp and skips straight to its end state.
			cardExpGaugeView.InitGaugeMove( userData, expCount, null, null );
			cardExpGaugeView.SkipGauge();
		}
	}
	#endregion override method

	#region publicメソッド
	public void SetData( UserCardData data, Action<int, bool> action )
	{
		userData = data;
		trainingAction = action;

		decideButton.State = true;

		nowLevelText.SetLabel( string.Format( "{0}/{1}", data.lv, data.GetMaxLv() ) );
		nextLevelText.SetLabel( string.Format( "{0}/{1}", data.lv, data.GetMaxLv() ) );

		var recyclePoint = Cache.user.param.recyclePoint;
		nowPointText.SetLabel( AppTextData.GetText( "Common", 1006, recyclePoint ) );
		nextPointText.SetLabel( AppTextData.GetText( "Common", 1006, recyclePoint ) );

		getExpLevel.SetLabel( expCount );

		// 最大レベルまで経験値に必要な値
		var needMaxExp = AppUtilityCalculate.GetNeedCardExp( data.GetMaxLv(), data.mstCard.growthExpType );

		// 素材分の最大値保持
		var maxValue = Mathf.Min( needMaxExp - data.exp, recyclePoint );

		if ( 0 > maxValue )
		{
			maxValue = 0;
		}

		// 次のレベルの経験値データが存在するか
		var checkLv = data.lv + 1;
		var maxLv = data.GetMaxLv();
		// The ternary skips the exp-data lookup above the max level. Decide stays enabled only
		// when exp data for the next level exists and points are above 0.
		var dataCardExp = checkLv <= maxLv ? Cache.mst.GetCardExpData( checkLv, userData.mstCard.growthExpType ) : null;
		if ( dataCardExp != null )
		{
			if ( recyclePoint == 0 )
			{
				decideButton.State = false;
			}
		}
		else
		{
			decideButton.State = false;
		}

		if ( null != slider )
		{
			// Resets the value before applying the new range, so the slider starts empty for this
			// card.
			slider.value = 0;
			slider.minValue = 0;
			slider.maxValue = maxValue;
		}
	}

	/// <summary>
	/// 最終確定後のレベル+.（画像化関係でSetDataに戻さなければならない）
	/// </summary>
	public void TrainingReset()
	{
		// Hides the level-up mark and redraws the gauge from `userData` as it is now, dropping the
		// preview.
		gmoLevelUp.SafeActive( false );
		if ( null != cardExpGaugeView )
		{
			cardExpGaugeView.InitCardExpgauge( userData );
			cardExpGaugeView.ViewWillApper();
		}
	}

	#region ボタンのコールバック処理
	public void OnDecideButton()
	{
		if (!decideButton.State)
		{
			return;
		}

		gmoLevelUp.SafeActive( false );

		// The second argument is true when the chosen exp is predicted to raise the level.
		trainingAction( expCount, userData.lv < afterLv );
	}

	private void OnLongPress()
	{
	}

	private void PressMaxButton( float rate )
	{
		// Converts the held-time fraction into a whole-point step, rounded up.
		var value = Mathf.CeilToInt( slider.maxValue * rate );
		GaugeAdd( value );
	}

	private void PressMinButton( float rate )
	{
		var value = Mathf.CeilToInt( slider.maxValue * rate );
		GaugeLow( value );
	}

	private void OnMaxButton()
	{
		GaugeAdd();
	}

	private void OnMinButton()
	{
		GaugeLow();
	}
	#endregion ボタンのコールバック処理

	#region ゲージ制御

	/// <summary>
	/// スライダーの進行度(1)
	/// </summary>
	/// <param name="pt"></param>
	private void GaugeAdd(int pt = 1)
	{
		// Adds only while below the slider max. Setting `slider.value` fires `OnValueChanged`,
		// which resets `expCount` to the slider's clamped whole value.
		if (slider.maxValue > expCount)
		{
			expCount += pt;
			slider.value = expCount;
			UpdateDisplay();
		}
	}

	/// <summary>
	/// スライダーの後退(1)
	/// </summary>
	/// <param name="pt"></param>
	private void GaugeLow(int pt = 1)
	{
		if (0 < expCount)
		{
			expCount -= pt;
			slider.value = expCount;
			UpdateDisplay();
		}
	}
	#endregion ゲージ制御
	#endregion publicメソッド

	#region privateメソッド

	#region スライダーのコールバック処理
	private void OnValueChanged(float value)
	{

		// The float value is truncated to a whole amount.
		expCount = (int)value;

		UpdateDisplay();
	}
	#endregion スライダーのコールバック処理
	#endregion privateメソッド
}
