/*
 * Drives one studio character: it loads the character's view for a costume, runs a per-frame
 * update in which sensor, mind and action objects pick and play actions, and queues animation
 * changes until the animator can take them. ChangeMotion, SetCatched and ReSetMotion only fill
 * reservedChangeMotion. UpdateCharactor calls UpdateMotion each frame; that method ends a looping
 * motion, waits for Idle, then swaps the Start, Loop and End clips and starts the motion. Many
 * members use mySdChara, sensor, mind or action, which exist only after the load callback in
 * ChangeCostume has run. While the character is active, its grid position, draw order and shadow
 * follow each update.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Syrobex;
using Studio;

public class StudioChara: StudioObject
{
	/// <summary>
	/// Motion set whose clips were last swapped in. UpdateMotion drops a reservation with the same
	/// keyword, and ReSetMotion reuses this set to replay a finished motion.
	/// </summary>
	Syrobex.MotionSetting.Data lastPlayedMotionSet = null;
	/// <summary>
	/// Motion waiting to be applied; null means nothing is pending. UpdateMotion consumes it once
	/// the animator has passed through Idle.
	/// </summary>
	Syrobex.MotionSetting.Data reservedChangeMotion = null;
	/// <summary>
	/// Set when the animator has been seen in Idle with its flags cleared, so the next UpdateMotion
	/// call swaps the clips and starts the reserved motion.
	/// </summary>
	bool isPlayMotion = false;

	#region SerializeFields

	/// <summary>
	/// Parent for the loaded character view; when it is null, ChangeCostume loads nothing and its
	/// callback never runs.
	/// </summary>
	[SerializeField]
	Transform trnSdCharaRoot = null;
	/// <summary>
	/// Optional controller given to the view's ChangeAnimator before InitMotion reads clip names.
	/// </summary>
	[SerializeField]
	RuntimeAnimatorController replaceAnimCtrl = null;
	[SerializeField]
	GameObject gmoShadow = null;
	[SerializeField]
	GraphicRaycaster graphickRayCast = null;

	#endregion // SerializeFields


	/// <summary>
	/// Maps the piece after '@' in a clip name to the full clip name, so 'x@Loop' is stored under
	/// 'Loop'; ChangeClip looks up 'Start', 'Loop' and 'End' here.
	/// </summary>
	Dictionary<string, string> dicAnimClipName = new Dictionary<string, string>();


	/// <summary>
	/// Splits each clip name at '@' and records the second piece. A name without '@' is skipped,
	/// and 'a@b@c' gives the key 'b'. The first clip seen for a key wins, and entries are added to
	/// the dictionary rather than rebuilt on each call.
	/// </summary>
	public void InitMotion()
	{
		if (null == mySdChara)
		{
			return;
		}

		// クリップを所得
		RuntimeAnimatorController ctrl = mySdChara.animator.runtimeAnimatorController;
		
		if(null != ctrl)
		{
			AnimationClip[] clips = ctrl.animationClips;
			for(int i = 0; i < clips.Length; ++i)
			{
				string stateName = clips[i].name;
				string[] splStr = stateName.Split('@');
				if(splStr.Length > 1 && !dicAnimClipName.ContainsKey(splStr[1]))
				{
					dicAnimClipName.Add(splStr[1], stateName);
				}
			}
		}
	}

	/// <summary>
	/// Applies a reserved motion in steps across frames. A looping state is asked to finish; the
	/// Idle state clears the three flags and arms isPlayMotion; the following call swaps the clips
	/// and starts the motion. In any other state it waits.
	/// </summary>
	void UpdateMotion()
	{
		if(null != reservedChangeMotion)
		{
			// A reservation with the running set's keyword is discarded. ChangeMotion and
			// ReSetMotion clear lastPlayedMotionSet first, so their requests pass this check.
			if (lastPlayedMotionSet != null && reservedChangeMotion.keyword == lastPlayedMotionSet.keyword) {
				reservedChangeMotion = null;
				return;
			}

			var state = mySdChara.animator.GetCurrentAnimatorStateInfo(0);
			if (isPlayMotion){
				ChangeClip(reservedChangeMotion);
				ExecuteMotion(reservedChangeMotion);

				reservedChangeMotion = null;
				isPlayMotion = false;
			} else if (state.IsName("Loop")) {
				EndMotion ();
			} else if (state.IsName("Idle")) {
				mySdChara.animator.SetBool("event", false);
				mySdChara.animator.SetBool("trigger", false);
				mySdChara.animator.SetBool("finish", false);
				isPlayMotion = true;
			}
		}
	}

	#region Motion

	/// <summary>
	/// Only reserves the motion. An unknown key leaves any earlier reservation in place, and
	/// nowMotionId is untouched, so SetCatched can later return to the last motion requested by id.
	/// </summary>
	public void ChangeMotion(string key)
	{
		// モーションクリップを取得
		Syrobex.MotionSetting.Data animSet = StudioManager.GetAnimSet(key);
		if(null != animSet)
		{
			lastPlayedMotionSet = null;
			reservedChangeMotion = animSet;
		}
	}

	// id指定
	public void ChangeMotion(int id)
	{
		// Recorded even when the id does not resolve, because SetCatched replays this id after
		// release and photo mode compares it with the chosen photo motion.
		nowMotionId = id;
		// モーションクリップを取得
		Syrobex.MotionSetting.Data animSet = StudioManager.GetAnimSet(id);
		if(null != animSet)
		{
			lastPlayedMotionSet = null;
			reservedChangeMotion = animSet;
		}
	}

	/// <summary>
	/// Needs InitMotion to have found clips keyed 'Start', 'Loop' and 'End'; otherwise the
	/// dictionary lookups throw. The controller is wrapped in an override controller only once, and
	/// later calls reuse that wrapper.
	/// </summary>
	void ChangeClip(Syrobex.MotionSetting.Data motionSet)
	{
		lastPlayedMotionSet = motionSet;

		// モーションのアニメーター再生の準備
		Animator animator = mySdChara.animator;
		AnimatorOverrideController clipOverride = animator.runtimeAnimatorController as AnimatorOverrideController;

		if(null == clipOverride)
		{
			clipOverride = new AnimatorOverrideController();
			clipOverride.runtimeAnimatorController = animator.runtimeAnimatorController;

			animator.runtimeAnimatorController = clipOverride;
		}

		// 次に再生するキャラクターの動作(Start、Loop、End)のクリップをセット
		clipOverride[dicAnimClipName["Start"]] = motionSet.startClip;
		clipOverride[dicAnimClipName["Loop"]] = motionSet.loopClip;
		clipOverride[dicAnimClipName["End"]] = motionSet.endClip;

		// アニメーションの状態が変わってしまうため更新
		animator.Update(0f);
	}

	/// <summary>
	/// Resets the view's sub items and face, clears the flags, and hands the set to a new
	/// SDCharaMotion that replaces the previous one.
	/// </summary>
	private void ExecuteMotion(Syrobex.MotionSetting.Data motionSet)
	{
		if (null != mySdChara.structure)
		{
			mySdChara.structure.ResetAllSubItem();
		}
		
		mySdChara.ChangeFaicalPattern("normal");

		// フラグを下す
		mySdChara.animator.SetBool("event", false);
		mySdChara.animator.SetBool("trigger", false);
		mySdChara.animator.SetBool("finish", false);

		mySdChara.charaMotion = new SDCharaMotion(motionSet, mySdChara);
		mySdChara.charaMotion.Execute();
	}

	/// <summary>
	/// If a motion object exists, that object finishes the motion; otherwise only the three
	/// animator flags are cleared. Does nothing before the view and its animator exist.
	/// </summary>
	public void EndMotion()
	{
		if (null != mySdChara)
		{
			if (mySdChara.animator != null)
			{
				// スムースにモーションを終了
				if (mySdChara.charaMotion != null)
				{
					mySdChara.charaMotion.Finish();
				}
				else
				{
					mySdChara.animator.SetBool("event", false);
					mySdChara.animator.SetBool("trigger", false);
					mySdChara.animator.SetBool("finish", false);
				}
			}
		}
	}

	// 終わってしまったモーションを再セットするため、モーションキーワードを保持しておく
	public void ReSetMotion()
	{
		// モーションの終了してStudioCharaが停止してしまったため、モーションを再生しなおす
		if (reservedChangeMotion == null &&
			lastPlayedMotionSet != null && !string.IsNullOrEmpty(lastPlayedMotionSet.keyword))
		{
			// Moves the last set into the reservation and clears it, so UpdateMotion's keyword
			// check does not discard it. Nothing happens while another motion is pending or when
			// the last set has no keyword.
			reservedChangeMotion = lastPlayedMotionSet;
			lastPlayedMotionSet = null;
		}
	}

	#endregion // Motion



    public override OBJECT_TYPE objectType
    {
        get { return OBJECT_TYPE.CHARA; }
    }

	/// <summary>
	/// This property and the two below read false until the load callback has attached the action
	/// component.
	/// </summary>
	public bool isDrawable
	{
		get
		{
			return ((action!=null) ? action.isDrawable : false);
		}
	}

	public bool isMoving
	{
		get
		{
			return ((action!=null) ? action.isMoving : false);
		}
	}

	public bool isPlaying
	{
		get
		{
			return ((action!=null) ? action.isPlaying : false);
		}
	}

	/// <summary>
	/// Reads the base layer state directly, so it needs the view to be loaded.
	/// </summary>
	public bool isIdoleMotion
	{
		get
		{
			return mySdChara.animator.GetCurrentAnimatorStateInfo(0).IsName("Idle");
		}
	}

	bool isUpperOrder = false;
	public void SetDrawOderUpper(bool isUpper)
	{
		// int.MinValue will not match a normal computed order, so the next UpdateOrder pushes the
		// new order to the view.
		preOrder = int.MinValue;
		isUpperOrder = isUpper;
	}
	
	
   public MstCharaData mChara{ get; private set; }
   public MstCostumeData mCostume { get; private set; }
    /// <summary>
    /// Cell the character is heading to. CheckDuplicate treats it as occupied, and it falls back to
    /// nowGridPos when an action reports a default last cell.
    /// </summary>
    public Studio.GridPosition moveTo;

	// 撮影モード用のモーション
    public MstMotionData photoMotion;
	public int photoMotionId { get { return photoMotion != null ? photoMotion.motionId : 0; } }
	/// <summary>
	/// Id of the last motion requested by id; 0 means none, so SetCatched replays nothing.
	/// </summary>
	public int nowMotionId = 0;

    StudioCharaSensor sensor;
    StudioCharaMind mind;

    StudioCharaAction action;

    SDCharaView mySdChara;
	int preOrder = 0;

    Studio.SensorData nowSensor;

	/// <summary>
	/// HideChara clears this; AppearChara and InitStudioChara set it. While false, UpdateCharactor
	/// skips grid, order and shadow updates and only advances the current action.
	/// </summary>
	private bool _isActive = true;
	public override bool isActive { get { return _isActive; } }

	bool isPaused = false;

	/// <summary>
	/// Example: on the floor with localPosition.y 120.7, grid x 3 and upper order, the result is
	/// -120 + (3 + 5) + 0 = -112. Wall layouts shift by -9999 and other non-floor layouts by +9999,
	/// which keeps those groups apart.
	/// </summary>
	public override int GetSortOrder()
	{
		int addOrder;

		if (layoutType == Studio.LAYOUT_TYPE.FLOOR)
		{
			addOrder = 0;
		}
		else if (layoutType == Studio.LAYOUT_TYPE.WALL)
		{
			addOrder = -9999;
		}
		else
		{
			addOrder = 9999;
		}
		
		// Yが低いほど手前になる
		return - (int)(transform.localPosition.y) + (int)((nowGridPos.x) + (isUpperOrder?5:0)) + addOrder;
	}
    
	public void SetAutoTurn(bool isAuto)
	{
		if (mySdChara != null) {
			mySdChara.useAutoTurnMovement = isAuto;
		}
	}

    /// <summary>
    /// An inactive GameObject never collides. Otherwise a cell counts as taken when the base check
    /// matches it or when it is this character's destination.
    /// </summary>
    public override bool CheckDuplicate(Studio.GridPosition checkPos)
    {
        if (gameObject.activeSelf == false)
        {
            return false;
        }

        if (base.CheckDuplicate(checkPos) == true)
        {
            return true;
        }

        return (moveTo.x == checkPos.x && moveTo.y == checkPos.y);
    }

    /// <summary>
    /// Last value passed to SetCatched, so repeated calls with the same value do nothing.
    /// </summary>
    bool wasCatched = false;

	public void InitStudioChara(MstCostumeData costumeData, int gridPosX, int gridPosY, int index, Action actInsChara = null)
	{
        InitStudioObject(gridPosX, gridPosY, index);
        // Starts the destination at the current cell, so CheckDuplicate sees a single occupied
        // cell.
        moveTo = nowGridPos;
		_isActive = true;

        ChangeCostume(costumeData, actInsChara);
    }

    /// <summary>
    /// The old view is destroyed at once, but the new view, sensor, mind and action are set only
    /// when the load callback runs. actInsChara is called last, after all of them are ready.
    /// </summary>
    public void ChangeCostume(MstCostumeData costumeData, Action actInsChara = null)
    {
        mCostume = costumeData;
        mChara = mCostume.charaData;
        name = name + "_" + mCostume.charaData.charaName;

		// Resetting the motion history keeps SetCatched and ReSetMotion from replaying a motion
		// meant for the old view.
		if (mySdChara != null) {
			UtilComponent.DestroyObj(mySdChara);
			nowMotionId = 0;
			lastPlayedMotionSet = null;
		}

		if (trnSdCharaRoot != null) {
			PrefabBehaviour.Load<SDCharaView>(mCostume.sdCharaPrefabPath, trnSdCharaRoot, (SDCharaView _view) => {
				mySdChara = _view;
				// The order is computed before InitSDChara, so the view starts at the right depth
				// and UpdateOrder reacts only to later changes.
				preOrder = GetSortOrder();


				mySdChara.InitSDChara(preOrder);
				mySdChara.InitCharaInfo(mCostume);

				mySdChara.ViewWillApper();

				mySdChara.useAutoTurnMovement = true;
				if (replaceAnimCtrl != null)
				{
					mySdChara.ChangeAnimator(replaceAnimCtrl);
				}

				// Runs after ChangeAnimator so the clip names come from the controller the view
				// will use.
				InitMotion();

				sensor = new StudioCharaSensor();
				mind = new StudioCharaMind();

				// Reuses an existing action component, so a costume change does not add a second
				// one.
				action = gameObject.GetComponent<StudioCharaAction>();
				if (action == null) {
					action = gameObject.AddComponent<StudioCharaAction>();
				}

				if(actInsChara != null) actInsChara();

			}, Cache.CACHE_TYPE.PANEL);
		}
	}

    public void SetPause(bool isPause)
    {
        isPaused = isPause;
    }

    /// <summary>
    /// In play mode, an idle character gets a new action from sensor and mind; a running action
    /// ends when another character shares its cell and otherwise advances. In photo mode, an idle
    /// character gets an idle action carrying the photo motion, and a running one ends when the
    /// photo motion differs from nowMotionId. While paused, actions are frozen but UpdateMotion
    /// still runs.
    /// </summary>
    public void UpdateCharactor(bool isPlayingMode = true)
    {
        if (mySdChara == null)
        {
            return;
        }

        // アイドル 	playing 	動く
        if (isPaused == false)
        {
            if (isPlayingMode == true)
            {
                if (action.isDrawable == true)
                {
                    // 自由モード定時アクション処理
                    nowSensor = sensor.GetSensorData(this);
                    Studio.ActionData actionData = mind.DecideAction(nowSensor);

                    action.PlayAction(actionData, this);
                    // The action's last cell becomes the destination; a default value means the
                    // character stays where it is.
                    moveTo = actionData.lastGridPos;
                    if (moveTo.isDefault)
                    {
                        moveTo = nowGridPos;
                    }

                    // 定時アクション後のお話イベント
                    StudioManager.instance.UpdateCharaMind(this);
                }
                else if (action.isPlaying == true)
                {
                    // キャラが重なっていたら
                    if (StudioManager.instance.CheckCharaDuplicate(this) == true)
                    {
                        action.EndAction();
                    }
                    else
                    {
                        action.UpdateAction();
                    }
                }
                else
                {
                    action.UpdateAction();
                }
            }

            // 撮影モードはタイミング中アクションを継続
            else
            {
                // アップデータは毎フレームちゃんと実行させる
                // アクションの状態ifだとたまにストップするケースがある。
                if (_isActive == true)
                {
                    if (action.isDrawable == true)
                    {
                        // 撮影用定時アクション処理
                        nowSensor = sensor.GetSensorData(this);
                        Studio.ActionData actionData = mind.GetIdole(nowSensor);

                        if (photoMotion != null)
                        {
                            // 撮影モードはセットしたモーションをスンナリ継続
                            actionData.motionId = photoMotion.motionId;
                        }

                        action.PlayAction(actionData, this);
                    }
                    else if (action.isPlaying == true)
                    {
                        // 撮影用タイミングアクション処理
                        // タイミングが変更させるボタンを押したら、現在のアクションをストップさせて更新
                        if (photoMotion != null && photoMotion.motionId != nowMotionId)
                        {
                            // Ends the running action so a later frame can start one with the
                            // newly chosen photo motion.
                            EndAction();
                        }
                    }
                    else
                    {
                        action.UpdateAction();
                    }
                }
                else
                {
                    action.UpdateAction();
                }
            }
        }
        // モーションが変更できる状態になったら変更する
        UpdateMotion();
        if (_isActive == true)
        {
            UpdateGridPosition();
            UpdateOrder();

            // 影表示かどうか
            bool sActive = 0 <= nowGridPos.y && nowGridPos.y < 5;
            gmoShadow.SafeActive(sActive);
        }
    }

    public override void UpdateOrder()
    {
        if (mySdChara == null)
        {
            return;
        }

        int order = GetSortOrder();
        if (preOrder != order)
        {
            mySdChara.DrawSetting(order);
            preOrder = order;
        }
    }

    #region  Catched
    /// <summary>
    /// Catching pauses action updates and reserves the 'Catched' motion. Releasing unpauses,
    /// finishes the current motion and, when nowMotionId is positive, reserves that motion again.
    /// Both reservations take effect through UpdateMotion, which runs even while paused.
    /// </summary>
    public void SetCatched(bool isCathced)
    {
        if (wasCatched == isCathced)
        {
            return;
        }

        wasCatched = isCathced;
        if (isCathced == true)
        {
            SetPause(true);
            ChangeMotion("Catched");
        }
        else
        {
            SetPause(false);
            EndMotion();
            if (nowMotionId > 0)
            {
                ChangeMotion(nowMotionId);
            }
        }
    }

    #endregion // Catched

    public void SetShadow(bool isActive)
    {
        gmoShadow.SafeActive(isActive);
    }

    /// <summary>
    /// Ends the current action before asking the mind for a click reaction, then sets the
    /// destination and notifies the manager as the play-mode update does.
    /// </summary>
    public void SetCharaClicked()
    {
        // アクションを停止して、
        // クリックのモーションに変更。
        // アクションを実行
        // このためにアクションの終了処理にStartと終了を入れておく。

        EndAction();

        nowSensor = sensor.GetSensorData(this);
        Studio.ActionData actionData = mind.GetClickedAction(nowSensor);

        action.PlayAction(actionData, this);
        moveTo = actionData.lastGridPos;
        if (moveTo.isDefault)
        {
            moveTo = nowGridPos;
        }

        // 定時アクション後のお話イベント
        StudioManager.instance.UpdateCharaMind(this);
    }

	public void EndAction(){
		action.EndAction ();
	}

    /// <summary>
    /// When the setting asks for an AI type check, the group entry matching this character's
    /// personality is used, and the last match wins. With no match, the int.MinValue sentinel stays
    /// and the call only logs an error.
    /// </summary>
    public void SetPratnerMotion(Studio.ActionData actionData, StudioChara chara)
    {

        Syrobex.StudioMotionSetting.Data setting = SyrobexScriptableObject<Syrobex.StudioMotionSetting>.Instance.GetMotion(actionData.motionId);
        if (setting == null)
        {
            AppDebug.LogError("not found Motion!" + mChara.charaName + ":" + actionData.motionId);
            return;
        }


        // 対応モーションが無い場合
        int nextMotionID = int.MinValue;

        if (setting.isCheckAIType == true)
        {
            List<Syrobex.StudioMotionSetting.Data> groupList = SyrobexScriptableObject<Syrobex.StudioMotionSetting>.Instance.GetMotionGroup(setting.groupId);
            if (groupList != null)
            {
                foreach (var group in groupList)
                {
                    if ((int)group.personarity == mChara.personality)
                    {
                        nextMotionID = group.id;
                    }
                }
            }
        }
        else
        {
            nextMotionID = actionData.motionId;
        }



        if (nextMotionID == int.MinValue)
        {
            AppDebug.LogError("not found Motion!" + mChara.charaName + ":" + actionData.motionId);
            return;
        }

        AppDebug.Log("Play With Partner" + mChara.charaName + ":" + setting.keyword + ":" + nextMotionID);

        // The new action keeps only the current cell and an empty partner list; its time and speed
        // come from the partner's action.
        Studio.ActionData npActionData = new Studio.ActionData();
        npActionData.motionId = nextMotionID;
        npActionData.actionTime = actionData.actionTime;
        npActionData.moveSpeed = actionData.moveSpeed;
        
        npActionData.gridPosList = new List<Studio.GridPosition>();
        npActionData.gridPosList.Add(nowGridPos);
        
        npActionData.partnerList = new List<StudioChara>();
        



     	// 位置関係による描画左右設定
     	if ( this.transform.localPosition.x <  chara.transform.localPosition.x )
		{
			// When this character is left of the partner, a face-to-face setting calls TurnRight
			// and any other setting calls TurnLeft; at an equal or larger x the two calls are
			// swapped.
			if(setting.isFaceToFace == true)
			{
				mySdChara.TurnRight(true);
			}
			else
			{
				mySdChara.TurnLeft(true);
			}
		}
		else
		{
			if(setting.isFaceToFace == true)
			{
				mySdChara.TurnLeft(true);
			}
			else
			{
				mySdChara.TurnRight(true);
			}
		}


        EndAction();
        action.PlayAction(npActionData, this);
        // The destination is the current cell, since the action's grid list holds only nowGridPos.
        moveTo = nowGridPos;

        StudioManager.instance.UpdateCharaMind(this);
    }

    // 部屋のしまい時に使用(見えなくする)
    public void HideChara()
    {
        // Cleared before the hide action starts, so UpdateCharactor stops grid, order and shadow
        // updates while that action plays.
        _isActive = false;
        EndAction();

        nowSensor = sensor.GetSensorData(this);
        Studio.ActionData actionData = mind.GetHideAction(nowSensor);

        action.PlayAction(actionData, this);
    }

    // 部屋のお出迎え時に使用(表示する)
    public void AppearChara()
    {
        _isActive = true;
        EndAction();

        nowSensor = sensor.GetSensorData(this);
        Studio.ActionData actionData = mind.GetAppearAction(nowSensor);

        action.PlayAction(actionData, this);
        moveTo = actionData.lastGridPos;
    }

    /// <summary>
    /// Switching the raycaster controls whether this character's UI receives pointer input.
    /// </summary>
    public override void SetButtonActive(bool isActive)
    {
        if (graphickRayCast != null)
        {
            graphickRayCast.enabled = isActive;
        }
    }
}
