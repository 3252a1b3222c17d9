/*
 * Specializes edit mode for characters: only CHARA objects are targets, and a button animator
 * mirrors selection and editing through its "isSelect" and "isEditting" bools. Each override calls
 * the base method, then adds character behavior: catching the character in no-confirm mode, ending
 * its movement on decide, and keeping the grid in step with the selected character's grid position
 * every frame. Detail and motion buttons open a page and a modal for the selected character, and a
 * chosen motion goes to StudioManager. The animator flags are saved before the detail page opens
 * and reapplied in OnEnable.
 */
using Syrobex;
using UnityEngine;

public class StudioEditModeChara : StudioEditMode
{
    [SerializeField]
    Animator buttonAnimator = null;

    [SerializeField]
    ButtonComponent btnMotionChange = null;

    protected override bool IsTarget(StudioObject obj)
    {
        return obj.objectType == Studio.OBJECT_TYPE.CHARA;
    }

    /// <summary>
    /// Saved from the animator in OnPushItemDetail, reapplied in OnEnable and reset by
    /// InitEditMode.
    /// </summary>
    bool reservedSelect = false;
    bool reservedEditting = false;
    /// <summary>
    /// Last grid position shown for the selected character; Update compares against it.
    /// </summary>
    Studio.GridPosition preGridPos = new Studio.GridPosition();

    protected override void Awake()
    {
        base.Awake();

        btnMotionChange.SetBtnInit(OnPushMotionChange);
    }

    void OnEnable()
    {
        if (buttonAnimator != null)
        {
            buttonAnimator.SetBool("isSelect", reservedSelect);
            buttonAnimator.SetBool("isEditting", reservedEditting);
        }
    }

    public override void InitEditMode(Transform trnFloorRoot, Transform trnWallRoot, Transform trnCellingRoot, System.Action selectAction)
    {
        base.InitEditMode(trnFloorRoot, trnWallRoot, trnCellingRoot, selectAction);

        reservedSelect = false;
        reservedEditting = false;
        if (buttonAnimator != null)
        {
            buttonAnimator.SetBool("isSelect", false);
            buttonAnimator.SetBool("isEditting", false);
        }
    }

    /// <summary>
    /// Moves the grid only when the character's grid position differs from the one last shown;
    /// SelectItem sets preGridPos so selection itself causes no redraw.
    /// </summary>
    void Update()
    {
        if (selectObject != null)
        {
            if (!selectObject.nowGridPos.Equal(preGridPos))
            {
                DisplayFloorGrid(selectObject.nowGridPos);
                preGridPos = selectObject.nowGridPos;
            }
        }
    }

    /// <summary>
    /// Runs before the base, which in no-confirm mode decides and deselects; a release without an
    /// edit counts as a click on the character.
    /// </summary>
    public override void OnReleasedObject(StudioObject obj, Vector2 screenPos)
    {
        if (IsTarget(obj))
        {
            StudioChara chara = obj as StudioChara;

            if (isNoConfilmMode)
            {
                chara.SetCatched(false);
                
                if (!editStarted)
                {
                    chara.SetCharaClicked();
                }
            }
        }
        base.OnReleasedObject(obj, screenPos);
    }


    protected override void SelectItem(StudioObject obj)
    {
        base.SelectItem(obj);
        preGridPos = obj.nowGridPos;

        if (buttonAnimator != null)
        {
            buttonAnimator.SetBool("isSelect", true);
        }
    }

    /// <summary>
    /// "isEditting" follows isConfilmButtonMode, so it stays false with the base getter.
    /// </summary>
    protected override void StartEditMode(StudioObject obj)
    {
        base.StartEditMode(obj);

        if (isNoConfilmMode)
        {
            StudioChara chara = obj as StudioChara;
            chara.SetCatched(true);
        }
        if (buttonAnimator != null)
        {
            buttonAnimator.SetBool("isEditting", isConfilmButtonMode);
        }
    }

    protected override void EndItemSelect()
    {
        base.EndItemSelect();
        if (buttonAnimator != null)
        {
            buttonAnimator.SetBool("isSelect", false);
            buttonAnimator.SetBool("isEditting", false);
        }
    }

    protected override void MoveObjectToGrid(StudioObject obj, Studio.GridPosition gridPos, StudioObject parent = null)
    {
        base.MoveObjectToGrid(obj, gridPos, parent);
    }

    /// <summary>
    /// After the base commit, a moving character's action is ended.
    /// </summary>
    public override void OnPushItemDecideOne()
    {
        base.OnPushItemDecideOne();

        StudioChara chara = selectObject as StudioChara;
        if (chara != null && chara.isMoving)
        {
            chara.EndAction();
        }

        if (buttonAnimator != null)
        {
            buttonAnimator.SetBool("isEditting", false);
        }
    }

    /// <summary>
    /// Saves the animator flags so OnEnable can restore them, then opens the detail page with the
    /// character's costume and current motion.
    /// </summary>
    public override void OnPushItemDetail()
    {
        if ( selectObject != null
            && selectObject.objectType == Studio.OBJECT_TYPE.CHARA)
        {
            if (buttonAnimator != null)
            {
                reservedSelect = buttonAnimator.GetBool("isSelect");
                reservedEditting = buttonAnimator.GetBool("isEditting");
            }
            
            StudioChara chara = selectObject as StudioChara;

            // モーションテーブル
            MstMotionData motion = Cache.mst.GetMotionData (chara.nowMotionId);

            PageManager.Open (PageNames.STUDIO_CHARA_DETAIL, true, new object[]{
                    chara.mCostume,
                    motion
                });
        }
    }

    /// <summary>
    /// The modal's callback fills it with the costume, current motion and SelectMotion as the pick
    /// handler.
    /// </summary>
    void OnPushMotionChange()
    {
        if ( selectObject != null
            && selectObject.objectType == Studio.OBJECT_TYPE.CHARA)
        {
            StudioChara studioChara = selectObject as StudioChara;
            
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Studio/StudioMotionSelectModal"), true, (ModalController _modal) =>
            {
                StudioMotionSelectModalController modal = _modal as StudioMotionSelectModalController;
                if (modal != null)
                {
                    modal.InitMotionSelect(studioChara.mCostume, studioChara.nowMotionId, SelectMotion, false);
                }
            });
        }
    }

    /// <summary>
    /// The selection is checked again because it may have changed while the modal was open.
    /// </summary>
    void SelectMotion(MstMotionData motion)
    {
        AppDebug.Log("SelectMotion", "Develop");

        if ( selectObject != null
            && selectObject.objectType == Studio.OBJECT_TYPE.CHARA)
        {
            StudioChara chara = selectObject as StudioChara;

            StudioManager.instance.ChangeCharaStatus(chara.mCostume.charaId, chara.mCostume, motion);
        }
    }
}
