/*
 * Moves the on-screen character group between a top, centre and bottom position from tap input,
 * and routes judgement results to the group controller as motions. InitSDChara must run first: it
 * builds one SD character view per stage animator and initializes the controller. UpdateSDChara is
 * then called with the current tap states; a left-side tap jumps to the top, a right-side tap
 * drops to the bottom, both together move to the centre, and a jump falls back after a count of
 * calls. OnEndGame runs the exit animation and calls back when it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RungameCharacter : MonoBehaviour
{
    [SerializeField] private RectTransform sdCharaLeftRoot;
    [SerializeField] private RectTransform sdCharaRightRoot;
    [SerializeField] private RunGameCharacterGroupController characterGroupController;

    [SerializeField] private Vector3 topPosition;
    [SerializeField] private Vector3 centerPosition;
    [SerializeField] private Vector3 bottomPosition;

    /// <summary>
    /// Number of UpdateSDChara calls the character stays up after a jump before dropping on its
    /// own; zero turns the automatic drop off.
    /// </summary>
    [SerializeField] public int JumpAirborne; //!< ジャンプ中の, ブレ防止判定回数.

    private RunGameLongObstacle holdingTarget = null;
    private SDCharaView[] sdCharas;

    // OnTapによるステート変更フレーム数
    private int stateChangedFrame = 0;

    private float checkTime;

    private System.Action endGameAnimationAction;
    private int jumpAirborneCount = 0;

    /// <summary>
    /// Forced, so the horse texture switches immediately with no tween and no fever particles.
    /// </summary>
    public void ResetHorseTexture()
    {
        characterGroupController.SetIsFeaver(false, true);
    }

    /// <summary>
    /// Only x is taken from the current placement, so all three targets share it and every move is
    /// vertical. Index 0 uses the left root and every later index the right root;
    /// AppDefine.UNIT_CENTER_LEFT or UNIT_CENTER_RIGHT minus one is passed on as the view's centre
    /// index.
    /// </summary>
    public void InitSDChara(OtoStageConf stageConf)
    {
        topPosition.x = this.transform.localPosition.x;
        centerPosition.x = this.transform.localPosition.x;
        bottomPosition.x = this.transform.localPosition.x;

        int charaNum = stageConf.charactorAnimators.Length;
        sdCharas = new SDCharaView[charaNum];
        for (int i = 0; i < charaNum; ++i)
        {
            Transform root = (i == 0) ? sdCharaLeftRoot : sdCharaRightRoot;
            int idx = (i == 0) ? AppDefine.UNIT_CENTER_LEFT : AppDefine.UNIT_CENTER_RIGHT;
            sdCharas[i] = SettingSDChara(stageConf, stageConf.charactorAnimators[i].gameObject, root, idx - 1);
        }

        // Lite mode comes from the user's option cache and stops the controller from triggering
        // the rider Animators.
        characterGroupController.Initialize(sdCharas, RunGameCharacterGroupController.StateType.Run, Cache.kvsOption.isAtractionSDCharaLiteModeOn);
    }

    /// <summary>
    /// The card image is loaded only when the view is an SDCharaViewOneImage, the stage has a
    /// non-null player entry at centerIdx and the user holds that card; otherwise the view is left
    /// as instantiated.
    /// </summary>
    private SDCharaView SettingSDChara(OtoStageConf stageConf, GameObject go, Transform parent, int centerIdx)
    {
        GameObject obj = GameObject.Instantiate(go, parent);
        obj.transform.localPosition = Vector3.zero;
        SDCharaView sdCharaView = obj.GetComponent<SDCharaView>();

        string sortingLayer = UtilUnitySettingReader.SortingLayersDict[UtilUnitySettingReader.SortingLayers.Chara_Layer];
        sdCharaView.InitSDChara(centerIdx, sortingLayer, this.gameObject.layer, false);

        sdCharaView.SetShadow();
        sdCharaView.useAutoTurnMovement = false;
        sdCharaView.TurnRight(false);

        if (stageConf.charaAnimCtrl != null)
        {
            sdCharaView.ChangeAnimator(stageConf.charaAnimCtrl);
        }
        SDCharaViewOneImage sdCharaViewOneImage = sdCharaView as SDCharaViewOneImage;
        if (sdCharaViewOneImage != null && stageConf.CharPlayer.Count > centerIdx && stageConf.CharPlayer[centerIdx] != null && Cache.user.card.ContainsKey((int)stageConf.CharPlayer[centerIdx].cardId))
        {
            sdCharaViewOneImage.LoadSDOneImage(Cache.user.card[(int)stageConf.CharPlayer[centerIdx].cardId]);
        }
        sdCharaView.DestroyPetView();

        return sdCharaView;
    }

    /**
     * @brief キャラクター(背景)の更新
     * @param 左・右タップの状態, true = 画面内, false = 非タップ
     */
    public void UpdateSDChara(RungameInputController.TYPE[] type)
    {
        // 別の座標へキャラが移動中の場合は, 待機
        if (stateChangedFrame > 0)
        {
            stateChangedFrame--;
            return;
        }

        // Checked before the single sides so a two-sided tap centres rather than jumping or
        // dropping. The three-call pause that follows lets the 0.2-second tween run without the
        // next taps cutting in; during that pause the jump countdown is frozen too.
        if (IsTap(type, true) && IsTap(type, false))
        {
            iTween.MoveTo(gameObject, iTween.Hash(
                "islocal", true,
                "x", centerPosition.x,
                "y", centerPosition.y,
                "time", 0.2f,
                "easeType", "easeInOutCubic"
                ));
            stateChangedFrame = 3;
        }
        else if (IsTap(type, true))
        {
            // Held left taps call this on every update, refilling the countdown so the character
            // stays up.
            OnMoveJump();
        }
        else if (IsTap(type, false))
        {
            OnMoveBottom();
        }
        
        // Example with JumpAirborne 3: the tap call sets 3 and brings it to 2, and the next two
        // calls without a left tap bring it to 1 and then 0, the second of them dropping the
        // character.
        if (jumpAirborneCount > 0)
        {
            --jumpAirborneCount;
            if (jumpAirborneCount <= 0)
            {
                OnMoveBottom();
            }
        }
    }
    private bool IsTap(RungameInputController.TYPE[] type, bool isLeft)
    {
        // The array holds at least six entries: indices 0 to 2 are the left side and 3 to 5 the
        // right side. Any entry other than IDLE counts as a tap.
        int offset = (isLeft) ? 0 : 3;
        if (type[offset + 0] != RungameInputController.TYPE.IDLE ||
            type[offset + 1] != RungameInputController.TYPE.IDLE ||
            type[offset + 2] != RungameInputController.TYPE.IDLE)
        {
            return true;
        }
        return false;
    }

    /**
     * @brief SDキャラアニメーション開始処理
     * @param objType     リリースした対象のオブジェクトタイプ
     * @param judge       リリースした際の判定
     * @param isDoubleTap ダブルタップノーツかを判定
     * @param isRelease   ロングノーツの最後をリリースしたかを判定
     */
    public void CallCharacterAnimation(int objType, OtoJudge.QUALITY judge, bool isDoubleTap, bool isRelease = false)
    {
        // No judgement (OUT_OF_RANGE) produces no motion at all. BAD and MISS take priority over double tap, and double tap
        // takes priority over the object type.
        if (judge == OtoJudge.QUALITY.OUT_OF_RANGE)
            return;

        // ミス判定ステートに遷移して終了
        bool isMissQuality = judge == OtoJudge.QUALITY.BAD || judge == OtoJudge.QUALITY.MISS;
        if (isMissQuality)
        {
            OnMiss();
            return;
        }

        if (isDoubleTap)
        {
            OnDoubleTapNote();
            return;
        }

        // Attack and tap notes, like double taps above, all produce the hit motion, and item notes
        // the item motion. Long notes switch the looping state: a start enters LongTapAction and
        // the release returns to Run.
        switch ((RungameObjectManager.OBJ_TYPE)objType)
        {
            case RungameObjectManager.OBJ_TYPE.LOW_LINE_ATK_NOTE:
            case RungameObjectManager.OBJ_TYPE.HIGH_LINE_ATK_NOTE:
                OnAttackNote();
                break;
            case RungameObjectManager.OBJ_TYPE.LOW_LINE_ITEM_NOTE:
            case RungameObjectManager.OBJ_TYPE.HIGH_LINE_ITEM_NOTE:
                OnItemNote();
                break;
            case RungameObjectManager.OBJ_TYPE.LOW_LINE_TAP_NOTE:
            case RungameObjectManager.OBJ_TYPE.HIGH_LINE_TAP_NOTE:
                OnNormalNote();
                break;
            case RungameObjectManager.OBJ_TYPE.LOW_LINE_LONG_NOTE:
            case RungameObjectManager.OBJ_TYPE.HIGH_LINE_LONG_NOTE:
                if (isRelease)
                {
                    OnLongNoteEnd();
                }
                else
                {
                    OnLongNoteStart();
                }
                break;
            default:
                AppDebug.LogError("Invalid Object Type Error.", "Develop");
                break;
        }
    }

    public void OnMoveJump()
    {
        this.jumpAirborneCount = this.JumpAirborne;
        iTween.MoveTo(gameObject, iTween.Hash(
            "islocal", true,
            "x", topPosition.x,
            "y", topPosition.y,
            "time", 0.05f,
            "easeType", "easeOutCubic"
            ));
    }

    public void OnMoveBottom()
    {
        this.jumpAirborneCount = 0;
        // 画面外から来た場合は, 着地モーションを再生します.
        if ((this.transform.localPosition - bottomPosition).magnitude > 5.0f)
        {
            characterGroupController.OnLanding();
        }

        iTween.MoveTo(gameObject, iTween.Hash(
            "islocal", true,
            "x", bottomPosition.x,
            "y", bottomPosition.y,
            "time", 0.05f,
            "easeType", "easeInCubic"
            ));
    }

    /// <summary>
    /// フィーバー開始
    /// </summary>
    public void OnFeverStart()
    {
        AppDebug.Log("!!! OnFeverStart", "Develop");
        characterGroupController.SetIsFeaver(true, false);
    }

    /// <summary>
    /// フィーバー終了
    /// </summary>
    public void OnFeverEnd()
    {
        AppDebug.Log("!!! OnFeverEnd", "Develop");
        characterGroupController.SetIsFeaver(false, false);
    }

    private void OnAttackNote()
    {
        characterGroupController.OnHit();
    }

    private void OnItemNote()
    {
        characterGroupController.OnGetItem();
    }

    private void OnNormalNote()
    {
        characterGroupController.OnHit();
    }

    private void OnLongNoteStart()
    {
        AppDebug.Log("!!! OnLongNoteStart", "Develop");
        characterGroupController.SetState(RunGameCharacterGroupController.StateType.LongTapAction);
    }

    private void OnLongNoteEnd()
    {
        AppDebug.Log("!!! OnLongNoteEnd", "Develop");
        characterGroupController.SetState(RunGameCharacterGroupController.StateType.Run);
    }

    private void OnDoubleTapNote()
    {
        characterGroupController.OnHit();
    }

    private void OnMiss()
    {
        characterGroupController.OnDamage();
        // Forcing Run also ends a long-tap flight, so a miss during a held long note returns the
        // group to running.
        characterGroupController.SetState(RunGameCharacterGroupController.StateType.Run);
    }

    public void OnEndGame(System.Action endCall)
    {
        endGameAnimationAction = endCall;
        // The coroutine is started by its string name, so renaming OnEndGameAsyc breaks this call
        // without a compile error.
        StartCoroutine("OnEndGameAsyc");
    }

    private IEnumerator OnEndGameAsyc()
    {
        characterGroupController.SetState(RunGameCharacterGroupController.StateType.LongTapAction);
        // Only x is tweened: the group slides to 1500 local units past the centre x, keeping its
        // current height, over 2 seconds.
        iTween.MoveTo(this.gameObject, iTween.Hash(
                "islocal", true,
                "x", centerPosition.x + 1500,
                "time", 2f,
                "easeType", "easeInCubic"
                ));

        // Waits half a second beyond the 2-second move before the callback runs.
        yield return new WaitForSeconds(2.5f);

        OnEndGameAnimationFinish();
    }

    /// <summary>
    /// Also public, so callers can fire the stored callback directly; with none stored it does
    /// nothing.
    /// </summary>
    public void OnEndGameAnimationFinish()
    {
        if(endGameAnimationAction != null)
        {
            endGameAnimationAction();
        }
    }
}
