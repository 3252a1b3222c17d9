/*
 * Drives the adventure-screen menu. It wires the menu buttons and keeps one flag per mode (auto,
 * skip, full screen, backlog, end) in menuFncFlg. It mirrors those flags into the viewer's
 * Animator as the "Menu" bool and the "FncState" integer. Each toggle handler flips its flag,
 * calls UpdateFncState to clear the modes that cannot run alongside it and write FncState, then
 * starts MenuClose to drop the "Menu" bool a frame later. Auto, skip and backlog can be switched
 * on only while isMenuOpen is true, but an active mode can be switched off from outside the menu.
 * Opening the backlog rebuilds one message view per line already played.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

#region Menu
public class AdvMenuButtonComponent : ContentsBehaviour
{
	public AdventureViewer adventureViewr;

	[Header("Menu")]
	public bool isMenuOpen = false;
	/// <summary>
	/// Holds only the AUTO, SKIP, END, FULL and LOG keys, so indexing with OPTION or NONE throws
	/// KeyNotFoundException. UpdateFncState keeps the combinations consistent; for example, turning
	/// SKIP on clears AUTO, FULL and END.
	/// </summary>
	public IDictionary<DEFINE_ADVENTURE.OPTION_STATE, bool> menuFncFlg = new Dictionary<DEFINE_ADVENTURE.OPTION_STATE, bool>() 
	{
			{ DEFINE_ADVENTURE.OPTION_STATE.AUTO,			false },
			{ DEFINE_ADVENTURE.OPTION_STATE.SKIP,			false },
			{ DEFINE_ADVENTURE.OPTION_STATE.END,			false },
			{ DEFINE_ADVENTURE.OPTION_STATE.FULL,			false },
			{ DEFINE_ADVENTURE.OPTION_STATE.LOG,			false }
	};
	
	/// <summary>
	/// OnLog empties this container, refills it with backlog views and sets its anchoredPosition to
	/// zero. When listDispChecker is set, it is reset before the rebuild and pointed at this
	/// container after it.
	/// </summary>
	[Header("LogMode")]
	public RectTransform	logMessageParent;
	public ListDisplayChecker	listDispChecker;

	#region BUTTON
	[Header("Button")]
	[SerializeField]
	private ButtonComponent		buttonMenu;
	[SerializeField]
	private ButtonComponent		buttonAuto;
	[SerializeField]
	private ButtonComponent		buttonSkip;
	[SerializeField]
	private ButtonComponent		buttonFull;
	[SerializeField]
	private ButtonComponent		buttonLog;
	[SerializeField]
	private ButtonComponent		buttonOption;
	[SerializeField]
	private ButtonComponent		buttonEnd;
	[SerializeField]
	private ButtonComponent		buttonBack;
	public GameObject			objShadow;
	#endregion

	/// <summary>
	/// Text of the end-of-story confirmation modal. SetData replaces it with a shared text entry
	/// when given null or empty.
	/// </summary>
	private string		endMessage = string.Empty;

	/// <summary>
	/// FNC ON OFF
	/// </summary>
	private bool		isAuto = false;

	/// <summary>
	/// isFull, isLog and isExit are each toggled from their own previous value, not read back from
	/// menuFncFlg. Other methods that clear dictionary entries leave these fields unchanged.
	/// </summary>
	private bool		isFull = false;

	private bool		isLog  = false;

	private bool		isExit = false;

	public bool isLogMode
	{
		get { return this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.LOG ];  }
	}

	public bool isSkip
	{
		get { return this.menuFncFlg[DEFINE_ADVENTURE.OPTION_STATE.SKIP];  }
		private set { this.menuFncFlg[DEFINE_ADVENTURE.OPTION_STATE.SKIP] = value; }
	}

	public bool isEnd
	{
		get { return this.menuFncFlg[DEFINE_ADVENTURE.OPTION_STATE.END];  }
	}

	public bool isFullMode
	{
		get { return this.menuFncFlg[DEFINE_ADVENTURE.OPTION_STATE.FULL];  }
	}

	/// <summary>
	/// True when any of the five flags is set, END included. OnBack uses it to choose between
	/// stopping a mode and offering to end the story.
	/// </summary>
	public bool isSomethingMode
	{
		get 
		{ 
			foreach( bool flg in this.menuFncFlg.Values )
			{
				if( flg )
				   return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Binds each button once. The back button shares OnMenu with the menu button, so it toggles
	/// the menu rather than calling OnBack. The end button uses the OnStoryEnd overload with
	/// isForceEnd false.
	/// </summary>
	void Awake()
	{
		this.isMenuOpen = false;
		this.buttonMenu.SetBtnInit( this.OnMenu, true );
		this.buttonAuto.SetBtnInit( this.OnAuto, true );
		this.buttonFull.SetBtnInit( this.OnFull, true );
		this.buttonLog.SetBtnInit( this.OnLog , true);
		this.buttonSkip.SetBtnInit( this.OnSkip, true );
		this.buttonOption.SetBtnInit( this.OnOption, true );
		this.buttonEnd.SetBtnInit( this.OnStoryEnd, true );
		this.buttonBack.SetBtnInit( this.OnMenu ,true);
	}

	public void SetData( string _endMessage )
	{
		if( string.IsNullOrEmpty( _endMessage ) )
		{
			this.endMessage = AppTextData.GetText( "Common", 5001 );
		}
		else
		{
			this.endMessage = _endMessage;
		}
	}

	/// <summary>
	/// Closes the menu without touching any mode flag, unlike OnMenu, which first stops one active
	/// mode.
	/// </summary>
	public void InitMenuButton()
	{
		this.isMenuOpen = false;
		this.adventureViewr.advAnimator.SetBool( "Menu", this.isMenuOpen );
	}

	/// <summary>
	/// Stops at most one active mode before flipping the menu. When a mode was stopped, its handler
	/// also starts MenuClose, which sets the "Menu" bool to false one frame later whatever
	/// isMenuOpen now holds.
	/// </summary>
	public void OnMenu()
	{
		this.StopAll();
		this.isMenuOpen = !this.isMenuOpen;
		this.adventureViewr.advAnimator.SetBool( "Menu", this.isMenuOpen );
	}

	/// <summary>
	/// Turns off only the first active mode, checked in the order FULL, AUTO, SKIP, LOG, by calling
	/// its toggle handler. Those guards let an active mode be switched off with the menu closed.
	/// END is never stopped here. Example: with AUTO and LOG both on, one call turns AUTO off and
	/// LOG stays on until the next call.
	/// </summary>
	void StopAll()
	{
		if( this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.FULL] )
		{
			OnFull();
			return;
		}
		if( this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.AUTO ] )
		{
			OnAuto ();
			return;
		}

		if( this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.SKIP ] )
		{
			OnSkip ();
			return;
		}

		if( this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.LOG ] )
		{
			OnLog ();
			return;
		}
	}

	/// <summary>
	/// Back handling in three tiers: close an open menu, else stop one active mode, else ask to end
	/// the story. The last path passes isForceEnd true, which skips the menu-open and backlog
	/// checks.
	/// </summary>
	public void OnBack()
	{
		if( this.isMenuOpen )
		{
			this.OnMenu();
		}
		else if( this.isSomethingMode )
		{
			this.StopAll();
		}
		else 
		{
			this.OnStoryEnd(true);
		}
	}
	
	/// <summary>
	/// The guard allows turning auto on only while the menu is open, but turning it off at any
	/// time. isAuto is taken from the toggled flag, so it resyncs with menuFncFlg on every call.
	/// The button State is the inverse of the mode.
	/// </summary>
	public void OnAuto()
	{
		if( !this.isMenuOpen &&
		    !this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.AUTO ] )return;

		this.isAuto   = !this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.AUTO ];
		this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.AUTO ] = this.isAuto;
		this.UpdateFncState( DEFINE_ADVENTURE.OPTION_STATE.AUTO );
		this.StartCoroutine( this.MenuClose() );

		if( this.buttonAuto != null )
			this.buttonAuto.State = !this.isAuto;
	}

	/// <summary>
	/// Tests the isAuto field rather than menuFncFlg, so it acts on the value last written by
	/// OnAuto.
	/// </summary>
	public void StopAuto()
	{
		if( this.isAuto )
		{
			this.OnAuto();
		}
	}

	/// <summary>
	/// Same guard and flow as OnAuto. isSkip is the dictionary entry itself, so no separate field
	/// is kept, and UpdateFncState(SKIP) also clears AUTO, FULL and END.
	/// </summary>
	public void OnSkip()
	{
		if( !this.isMenuOpen && !this.isSkip )return;

		this.isSkip = !this.isSkip;
		this.UpdateFncState( DEFINE_ADVENTURE.OPTION_STATE.SKIP );
		this.StartCoroutine( this.MenuClose() );

		if( this.buttonSkip != null )
			this.buttonSkip.State = !this.isSkip;
	}

	public void StopSkip()
	{
		if( this.isSkip )
		{
			this.OnSkip();
		}
	}

	/// <summary>
	/// Clears the first set flag among AUTO, SKIP and END and passes that mode to UpdateFncState,
	/// which now sees it as false and writes FncState 0. With none set, NONE clears AUTO, SKIP, LOG
	/// and FULL. Only menuFncFlg and the animator change here; the isAuto and isExit fields and the
	/// button states keep their values.
	/// </summary>
	public void OnStop()
	{
		AppDebug.Log( "OnStop", "Develop" );
		
		DEFINE_ADVENTURE.OPTION_STATE state = DEFINE_ADVENTURE.OPTION_STATE.NONE;
		if( this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.AUTO ] )
		{
			state  = DEFINE_ADVENTURE.OPTION_STATE.AUTO;
			this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.AUTO ] = false;
		}
		else if( this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.SKIP ] )
		{
			state  = DEFINE_ADVENTURE.OPTION_STATE.SKIP;
			this.menuFncFlg[  DEFINE_ADVENTURE.OPTION_STATE.SKIP ] = false;
		}
		else if( this.menuFncFlg[DEFINE_ADVENTURE.OPTION_STATE.END] )
		{
			state  = DEFINE_ADVENTURE.OPTION_STATE.END;
			this.menuFncFlg[  DEFINE_ADVENTURE.OPTION_STATE.END ] = false;
		}

		this.UpdateFncState( state );
		this.StartCoroutine( this.MenuClose() );
	}
	
	/// <summary>
	/// Has no menu-open guard, so full screen can be toggled from anywhere. An open backlog is
	/// closed first through OnLog, which starts MenuClose itself; otherwise MenuClose is started
	/// directly.
	/// </summary>
	public void OnFull()
	{
		AppDebug.Log( "OnFull", "Develop" );

		this.isFull   = !this.isFull;
		this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.FULL ] = this.isFull;

		if( this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.LOG ] )
		{
			this.OnLog();
		}
		else
		{
			StartCoroutine( MenuClose() );
		}

		// Runs after OnLog, so it overrides the message-window visibility that OnLog just set;
		// with full screen on, the window stays hidden.
		if( !this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.FULL ] )
		{
			this.adventureViewr.adventureUi.trMessageParent.gameObject.SafeActive( true );
		}
		else
		{
			this.adventureViewr.adventureUi.trMessageParent.gameObject.SafeActive( false );
		}

		// Clears AUTO, END, LOG and SKIP, then writes FncState 4 when full screen is on and 0 when
		// it is off.
		this.UpdateFncState( DEFINE_ADVENTURE.OPTION_STATE.FULL );

		if( this.buttonFull != null )
			this.buttonFull.State = !this.isFull;
	}
	
	public void OnLog()
	{
		AppDebug.Log( "OnLog", "Develop" );

		// With the menu closed, the backlog can only be closed, not opened, from here, so
		// CloseLogMode, StopAll and OnBack still work from outside the menu.
		if( !this.isMenuOpen && !this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.LOG ] )
			return;
		
		var advInfoMgr = adventureViewr.advInfoMgr;

		// 一件以下ならログは出さない.
		if( advInfoMgr.allPlayedSequenceCount <= 1 )
			return;

		isLog = !isLog;
		this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.LOG ] = isLog;
		this.UpdateFncState( DEFINE_ADVENTURE.OPTION_STATE.LOG );
		StartCoroutine( MenuClose() );
		
		// The backlog view and the message window are always shown alternately.
		UtilComponent.SetActive( adventureViewr.logViewr, isLog );
		UtilComponent.SetActive( this.adventureViewr.adventureUi.trMessageParent.gameObject, !isLog );

		if( this.buttonLog != null )
			this.buttonLog.State = !isLog;

		// Closing the backlog ends here; the rebuild below runs only when it opens.
		if( !isLog )return;

		if( this.listDispChecker != null )
		{
			listDispChecker.ResetTargetList();
		}

		// Each open starts from an empty container, so the same lines are not added again on a
		// later open.
		this.logMessageParent.gameObject.DestroyChildren();
		// Each entry maps a scene index to the sequence numbers played in it. Scene data is read
		// from allSceneSequenceDataDic with the indexer, so a scene missing there throws.
		foreach( var sceneSequenceIdx in advInfoMgr.allPlayedSequenceList )
		{
			AppDebug.Log( "seq:" + sceneSequenceIdx.Key + "->" +advInfoMgr.allPlayedSequenceList.ContainsKey(sceneSequenceIdx.Key), "Develop" );
			if( advInfoMgr.allPlayedSequenceList.ContainsKey(sceneSequenceIdx.Key) )
			{
				var allData = advInfoMgr.allSceneSequenceDataDic[sceneSequenceIdx.Key];
				foreach( int seqIndex in sceneSequenceIdx.Value )
				{
					AppDebug.Log( "sequenceNo:" + seqIndex + ":" +allData.ContainsKey(seqIndex), "Develop" );
				
					// 現在のシーケンスは表示しない.
					if( sceneSequenceIdx.Key == advInfoMgr.nowPlayingSceneIDx && seqIndex == advInfoMgr.sequenceNo )
					{
						AppDebug.Log( "Skiped.Log:" + seqIndex, "Develop" );
						continue;
					}

					if( allData.ContainsKey(seqIndex) )
					{
						MstAdvSequenceData seq = allData[seqIndex];
						// Lines with no message text, and choice commands (the same literal as
						// DEFINE_ADVENTURE.COMMAND.SELECT_CHOISE), are left out of the log.
						if( string.IsNullOrEmpty(seq.message) || seq.commandName == "select_choise" )
						{
							AppDebug.Log( "Skiped.Log:" + seqIndex, "Develop" );
							continue;
						}

						// seq is declared inside the loop body, so each callback captures its own
						// entry whether Load runs it at once or later. Every view's close button
						// calls CloseLogMode, and the cache key is the sequence number as text.
						PrefabBehaviour.Load<AdvMessageDataView>(
							DEFINE_PREFAB_ADV.PARTS.MESSAGE_BOX, 
							this.logMessageParent, 
							(advMessage)=>
							{
								advMessage.Init( seq, true );
								advMessage.closeLogModeBtn.SetBtnInit(this.CloseLogMode, true );
							    advMessage.ViewWillApper();
							},
							Cache.CACHE_TYPE.PANEL,
							string.Format( "{0}", seq.sequenceNo ) );
					}
				}
			}
		}

		if( this.listDispChecker != null )
		{
			listDispChecker.AddTargetParent( this.logMessageParent );
		}

		// メッセージが何かしら入った場合は最後の位置に持っていくようにする
		this.logMessageParent.anchoredPosition = Vector2.zero;
	}

	/// <summary>
	/// Empties the container, then toggles the backlog off through OnLog when isLog is set. OnLog
	/// lets a backlog close even with the menu closed.
	/// </summary>
	public void CloseLogMode()
	{
		this.logMessageParent.gameObject.DestroyChildren();
		if( this.isLog )
		{
			this.OnLog();
		}
	}

	/// <summary>
	/// Opens the option modal at DEFINE_PREFAB_ADV.MODAL.ADV_OPTION_MODAL; no mode flag changes.
	/// </summary>
	public void OnOption()
	{
		ModalMonoManager.Open( new DisplayOption(DEFINE_PREFAB_ADV.MODAL.ADV_OPTION_MODAL)  );
	}
	
	private void OnStoryEnd()
	{
		this.OnStoryEnd(false);
	}

	/// <summary>
	/// From the end button (isForceEnd false), the modal opens only while the menu is open or END
	/// is already on, and never while the backlog is shown. From OnBack (true), it opens unless END
	/// is on. YES toggles isExit into the END flag, clears AUTO, FULL and SKIP, and writes FncState
	/// 0, because the END case picks no value. NO only closes the modal.
	/// </summary>
	private void OnStoryEnd(bool isForceEnd)
	{
		if( !isForceEnd )
		{
			if( !this.isMenuOpen && 
			   !this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.END ] )return;
			
			if( this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.LOG ] )return;
		}
		else
		{
			if( this.menuFncFlg[DEFINE_ADVENTURE.OPTION_STATE.END] )
				return;
		}

		ModalMonoManager.OpenMessageModal( 
			string.Empty,
			this.endMessage, BTN_TYPE.BOTH,
			new BtnOption( DEFINE_MESSAGE.BUTTON.YES, 1, () => 
				{
					this.isExit = !this.isExit;
					this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.END ] = this.isExit;
					UpdateFncState( DEFINE_ADVENTURE.OPTION_STATE.END );
					this.StartCoroutine( this.MenuClose() );

					if( this.buttonEnd != null )
						this.buttonEnd.State = !this.isExit;
				}),
			new BtnOption( DEFINE_MESSAGE.BUTTON.NO ,2,null ) );
	}

	#region FNC_STATE
	/// <summary>
	/// Clears AUTO, SKIP, LOG and FULL but leaves END, writes FncState 0 and closes the menu
	/// animation a frame later. isMenuOpen and the isAuto, isFull and isLog fields are not changed.
	/// </summary>
	public void ResetFncState()
	{
		this.UpdateFncState( DEFINE_ADVENTURE.OPTION_STATE.NONE );
		this.StartCoroutine( MenuClose() );
	}

	/// <summary>
	/// Waits one frame, then sets the "Menu" bool to false. It does not change isMenuOpen.
	/// </summary>
	IEnumerator MenuClose()
	{
		yield return null;
		this.adventureViewr.advAnimator.SetBool( "Menu", false );
	}
	
	/// <summary>
	/// Clears the flags that conflict with fncState, then writes FncState: the mode's FNC_STATE
	/// value if its flag is on, else 0. END, NONE and any other value leave it at 0. LOG clears
	/// only AUTO and SKIP, so full screen survives opening the backlog, while FULL also clears LOG.
	/// Example: turning SKIP on while AUTO is on leaves AUTO false and writes FncState 2.
	/// </summary>
	private void UpdateFncState( DEFINE_ADVENTURE.OPTION_STATE fncState)
	{
		int state = 0;
		switch( fncState )
		{
		case DEFINE_ADVENTURE.OPTION_STATE.AUTO :
			this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.SKIP ] = false;
			this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.END ]  = false;
			state = this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.AUTO ] ? 
					DEFINE_ADVENTURE.FNC_STATE_AUTO :
						DEFINE_ADVENTURE.FNC_STATE_NONE;
			break;
		case DEFINE_ADVENTURE.OPTION_STATE.SKIP :
			this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.AUTO ] = false;
			this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.FULL ] = false;
			this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.END ]  = false;
			state = this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.SKIP ] ? 
					DEFINE_ADVENTURE.FNC_STATE_SKIP :
					DEFINE_ADVENTURE.FNC_STATE_NONE;
			break;
		case DEFINE_ADVENTURE.OPTION_STATE.END :
			this.menuFncFlg[DEFINE_ADVENTURE.OPTION_STATE.AUTO] = false;
			this.menuFncFlg[DEFINE_ADVENTURE.OPTION_STATE.FULL] = false;
			this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.SKIP ] = false;
			break;
		case DEFINE_ADVENTURE.OPTION_STATE.FULL :
			this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.AUTO ] = false;
			this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.END]  = false;
			this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.LOG ]  = false;
			this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.SKIP ] = false;
			state = this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.FULL ] ? 
					DEFINE_ADVENTURE.FNC_STATE_FULL :
					DEFINE_ADVENTURE.FNC_STATE_NONE;
			break;
		case DEFINE_ADVENTURE.OPTION_STATE.LOG :
			this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.AUTO ] = false;
			this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.SKIP ] = false;
			state = this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.LOG ] ? 
					DEFINE_ADVENTURE.FNC_STATE_LOG :
						DEFINE_ADVENTURE.FNC_STATE_NONE;
			break;
		case DEFINE_ADVENTURE.OPTION_STATE.NONE :
			this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.AUTO ] = false;
			this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.SKIP ] = false;
			this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.LOG ] = false;
			this.menuFncFlg[ DEFINE_ADVENTURE.OPTION_STATE.FULL ] = false;
			break;
		}
		
		this.adventureViewr.advAnimator.SetInteger( "FncState", state );
	}
	#endregion FNC_STATE
}
#endregion Menu
