/*
 * Runs the room-furniture editing mode of the studio on top of StudioEditMode. Each override calls
 * the base first, then copies the new state onto the optional button Animator's booleans
 * ("isSelect", "isEditting", "isAdding", "fromShop") and hides or shows the scene header. Placing
 * or removing an item that came from the shop first opens a confirmation modal, and only its
 * accept button reaches the base handlers through DecideOne or ItemRemove. Dragging a stackable
 * item makes the objects in StudioManager's list show stackable hints, and releasing any object
 * hides them. Confirm commits all objects through StudioManager and ends the mode; reset restores
 * StudioManager's backup once the user agrees.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StudioEditModeRoom : StudioEditMode
{
	/*****************************************************************************
	/* SerializeField
	/****************************************************************************/
	[SerializeField] private Animator buttonAnimator = null;

	[SerializeField] private ButtonComponent btnEditConfilm = null;
	[SerializeField] private ButtonComponent btnEditReset = null;

    /*****************************************************************************
	/* Variable
	/****************************************************************************/
	private bool isEditted = false;

	/*****************************************************************************
	/* プロパティ
	/****************************************************************************/
	protected override bool isConfilmButtonMode
	{
		get
		{
			// While an item is being added, confirm-button mode is forced on, whatever the base
			// rule returns.
			if ( this.isAddingMode ) return true;

			return base.isConfilmButtonMode;
		}
	}

	/*****************************************************************************
	/* MonoBehavior関数
	/****************************************************************************/
	protected override bool IsTarget( StudioObject obj ) { return obj.objectType == Studio.OBJECT_TYPE.OBJECT; }

	protected override void Awake()
	{
		base.Awake();
		// Button callbacks are bound once here, after the base setup has run.
		this.btnEditReset.SetBtnInit( this.OnPushEditReset );
		this.btnEditConfilm.SetBtnInit( this.OnPushEditConfilm );
	}

	/*****************************************************************************
	/* InitEditMode
	 * - 初期化時呼び出し関数
	/****************************************************************************/
	public override void InitEditMode( Transform trnFloorRoot, Transform trnWallRoot, Transform trnCellingRoot, Action selectAction )
	{
		base.InitEditMode( trnFloorRoot, trnWallRoot, trnCellingRoot, selectAction );

		{
			// The Animator is optional, so every state change checks it for null and the mode
			// still works without button animations.
			if ( this.buttonAnimator != null )
			{
				this.buttonAnimator.SetBool( "isSelect", false );
				this.buttonAnimator.SetBool( "isEditting", false );
			}
		}

		this.isEditted = false;
	}

	protected override void SelectItem( StudioObject obj )
	{
		base.SelectItem( obj );

		{
			if ( this.buttonAnimator != null )
			{
				this.buttonAnimator.SetBool( "isSelect", true );
			}
		}
	}

	protected override void StartEditMode( StudioObject obj )
	{
		base.StartEditMode( obj );

		{
			if ( this.buttonAnimator != null )
			{
				// "isEditting" follows isConfilmButtonMode, so while adding it is always true
				// because of the property override above.
				this.buttonAnimator.SetBool( "isEditting", isConfilmButtonMode );
			}
		}

		{
			AppScene scene = AppSceneManager.CurrentScene<AppScene>();
			if ( scene != null )
			{
				// The header stays hidden while an object is being edited; DecideOne and
				// EndItemSelect turn it back on.
				scene.headerCtrl.ActivateHeader( false );
			}
		}
	}

	protected override void StartDrag( StudioObject obj )
	{
		base.StartDrag( obj );

		{
			// Stackable hints are shown only when the dragged object is itself stackable.
			if ( obj.isStackable == true )
			{
				// - StackableならStackable表示対象となる家具を表示する
				List< StudioObject > list = StudioManager.instance.GetStudioObjectList();
				foreach ( StudioObject iter in list )
				{
					// Null entries are skipped; each remaining object gets the dragged object and
					// handles its own hint display.
					if ( iter != null ) iter.DisplayStackable( obj );
				}
			}
		}
	}

	public override void OnReleasedObject( StudioObject obj, Vector2 screenPos )
	{
		base.OnReleasedObject( obj, screenPos );

		{
			// - 他家具のStackable表示をOFF
			List< StudioObject > list = StudioManager.instance.GetStudioObjectList();
			foreach ( StudioObject iter in list )
			{
				// Hints are hidden on every listed object, whether or not the released object was
				// stackable.
				if ( iter != null ) iter.HideStackable();
			}
		}
	}

	public override void OnPushItemDecideOne()
	{
		if ( this.fromShop == true )
		{
			// The count limit applies only to shop items whose layout is not FLOOR: with 56 or
			// more objects in the list an error modal opens, its close button runs
			// OnPushItemCancelOne, and placement stops.
			if ( this.selectObject.layoutType != Studio.LAYOUT_TYPE.FLOOR &&
				 StudioManager.instance.GetStudioObjectList().Count > 55 )
			{
				ModalMonoManager.OpenMessageModal( "エラー", "これ以上配置できません", BTN_TYPE.CLOSE, null, new BtnOption( "閉じる", 2, OnPushItemCancelOne ) );
				return;
			}

			// Otherwise the user must confirm: button 1 runs DecideOne and the cancel button runs
			// OnPushItemCancelOne.
			ModalMonoManager.OpenMessageModal( string.Empty
											 , AppTextData.GetText( "Studio", 7 )
											 , BTN_TYPE.BOTH
											 , new BtnOption( AppTextData.GetText( "Studio", 8 ), 1, DecideOne )
											 , new BtnOption( "キャンセル", 2, OnPushItemCancelOne )
											 );
		}
		else
		{
			DecideOne();
		}
	}

	private void DecideOne()
	{
		// This calls the base handler directly, not this class's override, so the shop
		// confirmation modal does not open again.
		base.OnPushItemDecideOne();

		{
			if ( this.buttonAnimator != null )
			{
				this.buttonAnimator.SetBool( "isEditting", false );
			}
		}

		{
			AppScene scene = AppSceneManager.CurrentScene<AppScene>();
			if ( scene != null )
			{
				scene.headerCtrl.ActivateHeader( true );
			}
		}
	}

	protected override void EndItemSelect()
	{
		base.EndItemSelect();

		{
			if ( this.buttonAnimator != null )
			{
				this.buttonAnimator.SetBool( "isSelect", false );
				this.buttonAnimator.SetBool( "isEditting", false );
			}
		}

		{
			AppScene scene = AppSceneManager.CurrentScene<AppScene>();
			if ( scene != null )
			{
				scene.headerCtrl.ActivateHeader( true );
			}
		}
	}
	public override void OnPushItemRemove()
	{
		if ( this.fromShop == true )
		{
			ModalMonoManager.OpenMessageModal( string.Empty
											 , AppTextData.GetText( "Studio", 7 )
											 , BTN_TYPE.BOTH
											 , new BtnOption( AppTextData.GetText( "Studio", 8 ), 1, ItemRemove )
											 , new BtnOption( "キャンセル", 2, OnPushItemCancelOne )
											 );
		}
		else
		{
			ItemRemove();
		}
	}

	private void ItemRemove()
	{
		// This goes to the base directly, so removal does not loop back into the shop confirmation
		// above.
		base.OnPushItemRemove();
	}

	public void OnPushEditConfilm()
	{
        // Confirm is ignored while an item is being added.
        if (this.isAddingMode) return;

        // - 配置編集中なら編集を終わらす
		if ( this.editStarted == true )
		{
			// A pending placement is finished first; for a shop item this opens the confirmation
			// modal instead of deciding at once.
			OnPushItemDecideOne();
		}

		// - オブジェクトをDecideしてから...
		StudioManager.instance.ConfilmStudioObject( false );

		// - StudioEditMode終了
		EndEditMode();
	}
    protected virtual void OnPushEditReset()
	{
		// Reset is ignored while adding, and the restore runs only from the modal's button 1.
		if ( this.isAddingMode ) return;

		string message = AppTextData.GetText( "Studio", 16 );

		ModalMonoManager.OpenMessageModal( string.Empty
										 , message
										 , BTN_TYPE.BOTH
										 , new BtnOption( "実行する", 1, () =>
										 {
											// Selection is ended first, which clears the animator
											// flags and restores the header before objects are
											// reloaded from the backup.
											this.EndItemSelect();
											StudioManager.instance.SetFromBackup();
										 })
										 , new BtnOption( "キャンセル", 2, () => { } )
										 );
	}

	/*****************************************************************************
	/* AddStudioObject
	 * - ショップから追加する時に呼ぶ
	/****************************************************************************/
	public override void AddStudioObject( StudioObject obj, Action decide, Action remove, Action cancel, bool _isFromShop = false, Func< bool > _checkPurchase = null )
	{
		base.AddStudioObject( obj, decide, remove, cancel, _isFromShop, _checkPurchase );
		if ( this.buttonAnimator != null )
		{
			this.buttonAnimator.SetBool( "isAdding", true );
			// This is read after the base call, so "fromShop" reflects the flag that the base set
			// from _isFromShop.
			this.buttonAnimator.SetBool( "fromShop", this.fromShop );
		}
	}

	protected override void EndAddingMode()
	{
		base.EndAddingMode();
		if ( this.buttonAnimator != null )
		{
			this.buttonAnimator.SetBool( "isAdding", false );
			this.buttonAnimator.SetBool( "fromShop", false );
		}
	}

	public override void OnPushItemDetail()
	{
		if ( this.selectObject != null )
		{
			MstItemData mstData = Cache.mst.GetItemData( selectObject.itemId );
			UserItemDataBase userData = Cache.user.GetFurnitureItem( mstData.itemId );
			// If the user owns none of this furniture, the detail modal gets a new
			// UserItemDataBase built with 0.
			if ( userData == null ) userData = new UserItemDataBase( mstData.itemId, 0 );

			var option = new DisplayOption( "Prefabs/Modal/Studio/StudioItemDetailModal" );
			ModalMonoManager.Open( option, true, ( ModalController modal ) => {
			
				// The cast gives null when the opened modal is another controller type, and then
				// SetData is skipped.
				StudioItemModalController itemDetail = modal as StudioItemModalController;
				if ( null != itemDetail )
				{
					itemDetail.SetData( userData );
				}
			});
		}
	}

	public override void OnBack()
	{
		// Only sessions outside the shop that have changed object status ask before leaving; all
		// other cases use the base back handling.
		if ( this.fromShop == false  && StudioManager.instance.IsChangedStudioObjectStatus() == true )
		{
			ModalMonoManager.OpenMessageModal( AppTextData.GetText("Studio", 9), AppTextData.GetText("Studio", 10)
											 , BTN_TYPE.BOTH
											 , new BtnOption( AppTextData.GetText("Studio", 11), 1, () =>
											 {
													// Accepting commits through OnPushEditConfilm and
													// then calls EndEditMode; the cancel button passes a
													// null callback.
													this.OnPushEditConfilm();
													this.EndEditMode();
											 })
											 , new BtnOption( "キャンセル", 2, null )
											 );
		}
		else
		{
			base.OnBack();
		}
	}
}
