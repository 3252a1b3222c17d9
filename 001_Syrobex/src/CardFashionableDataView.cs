/*
 * Lets the player choose how many luck points to add to a card by spending items. Each point costs
 * `luckCostItemNum` items. `luckCount` holds the points chosen on top of the card's current
 * `luckParam`, and the slider shows their sum. Step buttons, long presses and slider drags all
 * move `luckCount`. Every path that sets `slider.value` re-enters `OnValueChanged`, which clamps
 * the count to what the items can pay for and redraws through `UpdateDisplay`. `SetData` must run
 * before any interaction. Decide passes `luckCount` to the parent callback once and then locks
 * editing until `SetData` runs again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using System;
using Syrobex;

/// <summary>
/// カード詳細のオシャレ画面
/// </summary>
public class CardFashionableDataView : PrefabBehaviour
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
	private ButtonComponent btnMax;

	/// <summary>
	/// 最小変更ボタン
	/// </summary>
	[SerializeField]
	[DisplayName( "ーボタン" )]
	private ButtonComponent btnMin;

	/// <summary>
	/// 現在のオシャレ数
	/// </summary>
	[SerializeField]
	[DisplayName( "現在のオシャレ" )]
	private Text txtNowFashionable;

	/// <summary>
	/// 上昇後のオシャレ数
	/// </summary>
	[SerializeField]
	[DisplayName( "次のオシャレ" )]
	private Text txtNextFashionable;

	/// <summary>
	/// 獲得するオシャレ数
	/// </summary>
	[SerializeField]
	[DisplayName( "獲得オシャレ" )]
	private Text txtGetFashionable;

	/// <summary>
	/// 現在の所持数
	/// </summary>
	[SerializeField]
	[DisplayName( "現在のピース" )]
	private Text txtNowPieces;

	/// <summary>
	/// 使用後の所持数
	/// </summary>
	[SerializeField]
	[DisplayName( "使用後ピース" )]
	private Text txtNextPieces;

	/// <summary>
	/// オシャレ上昇表示時に非表示
	/// </summary>
	[SerializeField]
	[DisplayName( "経験値バー" )]
	private GameObject objExpGauge;

	/// <summary>
	/// Loaded only once per instance, in the first `SetData` whose item has a non-empty image name.
	/// </summary>
	[SerializeField]
	[DisplayName( "オシャレ上昇アイテム画像" )]
	private GameImageView imgfashionableItem;

	[SerializeField]
	[DisplayName( "オシャレ上昇アイテム名" )]
	private Text txtFashionableItemName;

	#endregion Instpector

	#region privateメンバ

	/// <summary>
	/// アイテム消費数
	/// </summary>
	private int luckCount = 0;

	/// <summary>
	/// 長押し割合算出用時間
	/// </summary>
	[SerializeField]
	[DisplayName("長押し割合算出用時間")]
	private float pressLimitTime = 5.0f;

	/// <summary>
	/// ユーザーカードデータ
	/// </summary>
	private UserCardData userData;

	/// <summary>
	/// ビュー上からコールし、親にオシャレデータを変更するタイミングを通知
	/// </summary>
	private Action<int> fashionableAction;

	/// <summary>
	/// アイテムの画像が初期化済みか
	/// </summary>
	private bool isInitPieceIcon = false;

	/// <summary>
	/// オシャレ上昇を確定済みか
	/// </summary>
	private bool isFashionableUp = false;

	/// <summary>
	/// 上昇前の現在のオシャレ
	/// </summary>
	private int defFashionable;

	/// <summary>
	/// 最大のオシャレ
	/// </summary>
	private int maxFashionable;

	/// <summary>
	/// オシャレ上昇に必要なアイテム数
	/// </summary>
	private int fashionableCost = 0;

	/// <summary>
	/// 使用後のアイテム数
	/// </summary>
	private int nextFashionableItemCount = 0;

	/// <summary>
	/// オシャレデータ
	/// </summary>
	private FashionableData fashionableData = null;
	#endregion
	#region override method
	/// <summary>
	/// The long-hold triggers are registered with an empty handler. The repeated movement while a
	/// button is held comes from `Update` polling `isLongPressed`.
	/// </summary>
	protected void Awake()
	{
		decideButton.SetBtnInit( new BtnOption( AppTextData.GetText( "Apartment", 0 ), 0, OnDecideButton ) );
		btnMin.SetBtnInit( OnMinButton );
		btnMax.SetBtnInit( OnMaxButton );

		btnMin.SetBtnInit( OnLongPress, ButtonComponent.Trigger.OnLongHold );
		btnMax.SetBtnInit( OnLongPress, ButtonComponent.Trigger.OnLongHold );

		if ( null != slider )
		{
			slider.onValueChanged.AddListener( OnValueChanged );
		}

		isAutoInActive = true;
		isDestory = false;
	}

	/// <summary>
	/// Each frame of a long press moves the gauge by `ceil(maxValue * deltaTime / pressLimitTime)`.
	/// For example, with max 100, 60 fps and a limit of 5 s, that is ceil(0.33) = 1 per frame. The
	/// ceiling means the gauge always moves at least 1 per frame, and the + button wins if both are
	/// held.
	/// </summary>
	void Update()
	{
		if ( null == btnMax || null == btnMin )
		{ return; }

		if ( btnMax.isLongPressed )
		{
			PressMaxButton( Time.deltaTime / pressLimitTime );
		}
		else if ( btnMin.isLongPressed )
		{
			PressMinButton( Time.deltaTime / pressLimitTime );
		}
	}

	/// <summary>
	/// 表示更新
	/// </summary>
	private void UpdateDisplay()
	{
		// Items left after spending, for example 30 - 4 * 5 = 10.
		nextFashionableItemCount = fashionableData.itemCount - luckCount * fashionableCost;
		txtNextPieces.SetLabel( AppTextData.GetText( "Common", 1006, nextFashionableItemCount ) );

		var point = userData.luckParam + luckCount;
		// The next value is wrapped in red color markup only when points are being added.
		if ( userData.luckParam < point )
		{
			txtNextFashionable.SetLabel( string.Format( "<color=#ED003EFF>{0}</color>/{1}", point, maxFashionable ) );
		}
		else
		{
			txtNextFashionable.SetLabel( string.Format( "{0}/{1}", point, maxFashionable ) );
		}
		txtGetFashionable.SetLabel( luckCount );
	}
	#endregion override method

	#region publicメソッド
	/// <summary>
	/// Clears the confirmed lock and the chosen count, so the panel reopens editable at the card's
	/// current luck.
	/// </summary>
	public void SetData( UserCardData data, FashionableData fashionableData, Action<int> action )
	{
		isFashionableUp = false;
		luckCount = 0;
		userData = data;
		fashionableAction = action;
		this.fashionableData = fashionableData;

		decideButton.State = true;

		if ( objExpGauge != null )
		{
			objExpGauge.SetActive( false );
		}

		txtGetFashionable.SetLabel( 0 );

		defFashionable = data.luckParam;
		maxFashionable = data.mstCard.luckMax;
		txtNowFashionable.SetLabel( string.Format( "{0}/{1}", defFashionable, maxFashionable ) );
		txtNextFashionable.SetLabel( string.Format( "{0}/{1}", defFashionable, maxFashionable ) );

		// The icon is loaded only on the first call with a non-empty image name; later cards keep
		// that icon.
		if ( ! isInitPieceIcon && ! string.IsNullOrEmpty( this.fashionableData.mstItemData.imageName ) )
		{
			imgfashionableItem.LoadImageName( this.fashionableData.mstItemData.imageName );
			isInitPieceIcon = true;
		}

		if ( ! string.IsNullOrEmpty( this.fashionableData.mstItemData.itemName ) )
		{
			txtFashionableItemName.SetLabel( this.fashionableData.mstItemData.itemName );
		}

		txtNowPieces.SetLabel( AppTextData.GetText( "Common", 1006, this.fashionableData.itemCount ) );
		txtNextPieces.SetLabel( AppTextData.GetText( "Common", 1006, this.fashionableData.itemCount ) );

		fashionableCost = userData.mstCard.luckCostItemNum;
		// Decide is disabled when the items cannot pay for even one point, or when luck is already
		// at max.
		if ( this.fashionableData.itemCount < fashionableCost || defFashionable == maxFashionable)
		{
			decideButton.State = false;
		}

		if ( null != slider )
		{
			slider.minValue = 0;
			slider.maxValue = maxFashionable;
			// `userData` and `fashionableData` are assigned above before this, because a value
			// change here fires `OnValueChanged`, which reads them.
			slider.value = userData.luckParam;
		}
	}

	public void FashionableReset()
	{
		if ( objExpGauge != null )
		{
			objExpGauge.SetActive( true );
		}
	}

	#region ボタンのコールバック処理
	/// <summary>
	/// Does nothing when disabled or already confirmed. With nothing chosen it plays sound effect 1
	/// instead of confirming. Otherwise it locks further edits and sends `luckCount` to the parent.
	/// </summary>
	public void OnDecideButton()
	{
		if ( ! decideButton.State )
		{
			return;
		}

		if ( isFashionableUp )
		{
			return;
		}

		if ( luckCount == 0 )
		{
			ContentsBehaviour<AppAudioManager>.Instance.PlaySe( 1, Cache.CACHE_TYPE.PANEL, true );
			return;
		}

		isFashionableUp = true;
		fashionableAction( luckCount );
	}

	private void OnLongPress()
	{
	}

	private void PressMaxButton( float rate )
	{
		if ( isFashionableUp )
		{
		   return;
		}
	 
		// Converts the held-time fraction into a whole-point step, rounded up.
		var value = Mathf.CeilToInt( slider.maxValue * rate );
		GaugeAdd( value );
	}

	private void PressMinButton( float rate )
	{
		if ( isFashionableUp )
		{
		   return;
		}

		var value = Mathf.CeilToInt( slider.maxValue * rate );
		GaugeLow( value );
	}

	private void OnMaxButton()
	{
		if ( isFashionableUp )
		{
		   return;
		}

		GaugeAdd();
	}

	private void OnMinButton()
	{
		if ( isFashionableUp )
		{
		   return;
		}

		GaugeLow();
	}
	#endregion ボタンのコールバック処理

	#region ゲージ制御

	/// <summary>
	/// スライダーの進行度(1)
	/// </summary>
	/// <param name="pt"></param>
	private void GaugeAdd( int pt = 1 )
	{
		// Adds `pt` only while the current total is below the slider max. Setting `slider.value`
		// triggers `OnValueChanged`, which re-derives `luckCount` from the clamped slider value
		// and the items owned before the display refresh below.
		if ( slider.maxValue > luckCount + userData.luckParam )
		{
			luckCount += pt;
			slider.value = userData.luckParam + luckCount;
			UpdateDisplay();
		}
	}

	/// <summary>
	/// スライダーの後退(1)
	/// </summary>
	/// <param name="pt"></param>
	private void GaugeLow( int pt = 1 )
	{
		// Subtracts only while something is chosen; the slider callback then re-derives
		// `luckCount` from the slider value.
		if ( 0 < luckCount )
		{
			luckCount -= pt;
			slider.value = userData.luckParam + luckCount;
			UpdateDisplay();
		}
	}
	#endregion ゲージ制御
	#endregion publicメソッド
	#region privateメソッド

	#region スライダーのコールバック処理
	/// <summary>
	/// Converts a slider position into a chosen count. Positions below the current luck snap back
	/// to it. If the position costs all or more than all of the items while moving up, the count
	/// becomes the affordable floor and the slider is pulled back to match. Example: luck 10, 12
	/// items, cost 5, drag to 15: 12 - 25 = -13, so the count becomes 12 / 5 = 2 and the slider
	/// returns to 12.
	/// </summary>
	private void OnValueChanged( float value )
	{
		int val = (int)value;

		int valTmp = 0;
		int itemCount = 0;

		if ( val < userData.luckParam )
		{
			slider.value = userData.luckParam;
			valTmp = 0;
		}
		else
		{
			valTmp = val - userData.luckParam;
		}

		itemCount = fashionableData.itemCount - valTmp * fashionableCost;

		if ( itemCount <= 0 && userData.luckParam + luckCount <= val )
		{
			itemCount = 0;
			// Owning no items forces the count to 0.
			if ( fashionableData.itemCount != 0 )
			{
				luckCount = fashionableData.itemCount / fashionableCost;
			}
			else
			{
				luckCount = 0;
			}

			slider.value = userData.luckParam + luckCount;
		}
		else
		{
			luckCount = valTmp;
		}

		UpdateDisplay();
	}
	#endregion スライダーのコールバック処理
	#endregion privateメソッド
}
