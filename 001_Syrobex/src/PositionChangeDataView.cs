/*
 * Drives one draggable character on a position-change screen through a state machine held in
 * status. Update dispatches each frame to idle stop actions, a timed walk, dragging under the
 * finger, or falling back to the floor. InitSetting must run first: it stores the card, the
 * position number and three owner callbacks, wires button down and release to CatchChara and
 * ReleaseChara, and loads the SD character asynchronously. A drag ends in ReleaseChara, which
 * reports the drop x and asks for a target x. The fall lands on floorYpos and turns into a walk
 * that ends in Stop, and PositionChangeSetting lets the owner send an idle character to a new x.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PositionChangeDataView : PrefabBehaviour
{
    /// <summary>
    /// 停止アニメーション内容
    /// </summary>
    private enum StopAnim
    {
        Stop,
        SitDown,
        Hold
    }

    /// <summary>
    /// センターポジション
    /// </summary>
    private const int CENTER_POS = 4;
    /// <summary>
    /// 最前面ソート番号
    /// </summary>
    private const int SORT_TOP_NO = 7;
    /// <summary>
    /// 停止アクションが行われるタイミング(最小秒数)
    /// </summary>
    private const int STOP_ACTION_TIMING_MIN = 8;
    /// <summary>
    /// 停止アクションが行われるタイミング(最大秒数)
    /// </summary>
    private const int STOP_ACTION_TIMING_MAX = 21;
    /// <summary>
    /// 最大パーセント
    /// </summary>
    private const int MAX_PARCENT = 101;

    /// <summary>
    /// 停止アニメーション割合(%)
    /// Stop 30% SitDown 70% Hold 0%
    /// </summary>
    private readonly Dictionary<int, int> stopAnimParcent = new Dictionary<int, int>
    {
        {(int)StopAnim.Stop, 30 },
        {(int)StopAnim.SitDown, 70 },
        {(int)StopAnim.Hold, 0 },
    };

    /// <summary>
    /// 歩行時間
    /// </summary>
    [DisplayName("歩行時間")]
    public float moveTime;
    /// <summary>
    /// ユニットポジション番号
    /// </summary>
    public int posNo { private set; get; }

    /// <summary>
    /// 重力値
    /// </summary>
    [DisplayName("重力値")]
    public float gravity = 0.5f;

    /// <summary>
    /// 重力加速度
    /// </summary>
    [DisplayName("重力加速度")]
    public float accelGravity = 0.05f;

    /// <summary>
    /// 掴み位置修正ポジション
    /// </summary>
    [DisplayName("掴み位置修正値")]
    public Vector2 tapAdjustment;

    /// <summary>
    /// カード情報:love値
    /// </summary>
    [DisplayName("Love値")]
    public Text txtLoveParam;

    /// <summary>
    /// カード情報:Power値
    /// </summary>
    [DisplayName("Power値")]
    public Text txtPowerParam;

    /// <summary>
    /// カード情報:cool値
    /// </summary>
    [DisplayName("Cool値")]
    public Text txtCoolParam;

    /// <summary>
    /// 選択時の動き用ボタンコンポーネント
    /// </summary>
    public ButtonComponent buttonComponent;

    /// <summary>
    /// 選択時にFadeOut対象のText
    /// </summary>
    public CanvasFade canvasFadeTxt;

    /// <summary>
    /// SDキャラ格納オブジェクト
    /// </summary>
    public GameObject sdCharaParent;

    /// <summary>
    /// 掴まれてる位置を取得するアクション
    /// </summary>
    private Action<float> catchPositionAction = null;

    /// <summary> 歩いた位置を設定するアクション　ポジションNo,Posを指定 </summary>
    private Action<int,float> setPositionAction = null;

    /// <summary> 次の歩く位置を設定するアクション　ポジションNoを指定 </summary>
    private Func<int,float> getMovePositionFunction = null;

    /// <summary>
    /// 所持Cardのポジションと能力を設定
    /// </summary>
    public UserCardData userCardData;

    /// <summary>
    /// 落下位置は自信の持ち場と仮定
    /// </summary>
    private float floorYpos;

    /// <summary>
    /// 起点位置
    /// </summary>
    private float startPosX;

    /// <summary>
    /// 目標位置
    /// </summary>
    private float walkingPosX;

    /// <summary>
    /// 移動経過時間
    /// </summary>
    private float courseTime;

    /// <summary>
    /// 停止時間
    /// </summary>
    private float waitTime;

    /// <summary>
    /// 停止アクションが行われるタイミング
    /// </summary>
    private int stopActionTime;

    /// <summary>
    /// 停止行動内容
    /// </summary>
    AppDefine.State status;

    /// <summary>
    /// 初期状態レイヤー
    /// </summary>
    private string defaultLayerName=string.Empty;

    /// <summary>
    /// 掴み状態時レイヤー
    /// </summary>
    private string catchedLayerName=string.Empty;


    /// <summary>
    /// SDキャラ
    /// </summary>
    SDCharaView sdChara;

    /// <summary>
    /// 起動時
    /// </summary>
	void Awake()
    {
        // The starting local y is the floor: dragging is clamped to it and falls stop on it.
        floorYpos = this.transform.localPosition.y;

        // Integer Random.Range excludes its maximum, so each instance gets a fixed idle interval
        // of 8 to 20 seconds, drawn once and reused for every later stop.
        stopActionTime = UnityEngine.Random.Range(STOP_ACTION_TIMING_MIN, STOP_ACTION_TIMING_MAX);
    }

    /// <summary>
    /// フレーム毎
    /// </summary>
	void Update()
    {
        switch (status)
        {
            case AppDefine.State.Stop:
                StopActionCheck();
                break;

            case AppDefine.State.Wark:
                // LinearInterpolation advances courseTime itself, so it runs once per frame here;
                // walkingPosX is reread every frame, so a new target from PositionChangeSetting
                // during a walk bends the rest of the path.
                var PosX = LinearInterpolation(startPosX, walkingPosX - startPosX, moveTime);
                this.transform.localPosition = new Vector2(PosX, this.transform.localPosition.y);

                // On the frame courseTime passes moveTime the interpolated x has overshot
                // slightly, so x is snapped to the exact target before the walk ends.
                if (courseTime > moveTime)
                {
                    // The local X and local Y are both used, so the height is preserved.
                    this.transform.localPosition = new Vector2(walkingPosX, this.transform.localPosition.y);
                    courseTime = 0;
                    if (null != sdChara)
                    {
                        canvasFadeTxt.FadeIn();
                    }

                    // Turning toward local x 0 makes a character left of 0 face right and one at
                    // or right of 0 face left when it arrives.
                    TurnManage(this.transform.localPosition.x, 0);
                    StopChange();
                }
                break;
            case AppDefine.State.Catch:

                Vector3 touchPos = Input.GetTouch(0).position;
                // Releasing the mouse button ends the drag through ReleaseChara, which switches to
                // Fall, but this frame still moves the character to the finger.
                if (!Input.GetMouseButton(0))
                {
                    ReleaseChara();
                }
                // The z is the depth from the camera to the parent's plane, so ScreenToWorldPoint
                // lands on that plane; tapAdjustment shifts the grab point in screen pixels.
                touchPos = new Vector3(touchPos.x + tapAdjustment.x, touchPos.y + tapAdjustment.y, this.transform.parent.position.z - UnityEngine.Camera.main.transform.position.z);
                Vector3 worldPoint = UnityEngine.Camera.main.ScreenToWorldPoint(touchPos);
                transform.position = worldPoint;
                // Dragging below the floor keeps x but pins local y to floorYpos.
                if (transform.localPosition.y <= floorYpos)
                {
                    transform.localPosition = new Vector3(transform.localPosition.x, floorYpos, transform.localPosition.z);
                }
                // The owner receives the dragged local x on every frame of the drag.
                catchPositionAction(transform.localPosition.x);
                break;

            case AppDefine.State.Fall:
                // gravity grows by accelGravity per frame, not per second, and each frame drops by
                // deltaTime × gravity; starting at 0.5 the first frame uses 0.55 and the next
                // 0.60.
                gravity += accelGravity;
                transform.position = new Vector2(transform.position.x, transform.position.y - Time.deltaTime * gravity);
                if (floorYpos >= transform.localPosition.y)
                {
                    transform.localPosition = new Vector2(transform.localPosition.x, floorYpos);
                    // gravity is reset to 0, not to its inspector value, so later falls start from
                    // 0 and speed up by accelGravity each frame.
                    gravity = 0;
                    // Faces the walk target before walking; startPosX was set at release, and the
                    // vertical fall does not change x.
                    TurnManage(transform.localPosition.x, walkingPosX);
                    WalkChange();
                }
                break;
        }
    }

    /// <summary>
    /// 初期
    /// </summary>
    public void InitSetting(UserCardData userCardData, int posNo, Action<float> catchPositionAction, Action<int,float> setPositionAction, Func<int,float> getMovePositionFunction)
    {
        // Layer names are read even when userCardData is null; with null data nothing else is set
        // and the buttons stay unwired.
        this.defaultLayerName = UtilUnitySettingReader.GetSortingLayerName(UtilUnitySettingReader.SortingLayers.Default);
        this.catchedLayerName = UtilUnitySettingReader.GetSortingLayerName(UtilUnitySettingReader.SortingLayers.OutingView);

        if (userCardData != null)
        {
            this.userCardData = userCardData;
            this.posNo = posNo;
            this.catchPositionAction = catchPositionAction;
            this.setPositionAction = setPositionAction;
            this.getMovePositionFunction = getMovePositionFunction;

            // All three values are formatted through the same Talent text entry.
            this.txtLoveParam.SetLabel(AppTextData.GetText("Talent", 1903, userCardData.redParam));
            this.txtPowerParam.SetLabel(AppTextData.GetText("Talent", 1903, userCardData.yellowParam));
            this.txtCoolParam.SetLabel(AppTextData.GetText("Talent", 1903, userCardData.blueParam));

            // Press starts the drag and release ends it; ReleaseChara also runs from Update when
            // the mouse button is found up.
            buttonComponent.BtnInit(CatchChara,ButtonComponent.Trigger.OnButtonDown);
            buttonComponent.BtnInit(ReleaseChara, ButtonComponent.Trigger.OnRelease);
            // The SD character is loaded only once; repeat calls replace the data and callbacks
            // but keep the existing character and its facing.
            if (null == sdChara)
            {
                PrefabBehaviour.Load<SDCharaView>(this.userCardData.sdCostumeResource, this.sdCharaParent.transform, (SDCharaView _view)=>
                {
                    if(null != _view)
                    {
                        sdChara = _view;

                        // Sorting order comes from the captured posNo argument, while facing reads
                        // this.posNo when the load completes.
                        sdChara.InitSDChara(posNo, defaultLayerName, -1, false);

                        if (this.posNo < CENTER_POS)
                        {
                            sdChara.TurnRight(true);
                        }
                        else
                        {
                            sdChara.TurnLeft(true);
                        }
                        sdChara.ViewWillApper();
                    }
                });
            }
        }
    }

    /// <summary>
    /// キャラ掴み時
    /// </summary>
    private void CatchChara()
    {
        // Sit and hold poses are cleared on every press, even when no drag starts.
        SetAnimeNotActive();

        // A drag starts only after the SD character has loaded and while exactly one touch is
        // active; the character then moves to SORT_TOP_NO on the catch layer so it draws above the
        // others.
        if (null != sdChara && 1 == Input.touchCount)
        {
            sdChara.InitSDChara(SORT_TOP_NO, catchedLayerName, -1, false);
            sdChara.SetCatched(true);
            canvasFadeTxt.FadeOut();
            status = AppDefine.State.Catch;
        }
    }

    /// <summary>
    /// 掴み状態解除
    /// </summary>
    private void ReleaseChara()
    {
        // Both the release trigger and Update can call this; the guard makes any call after the
        // first in the same release do nothing.
        if (status != AppDefine.State.Catch)
        {
            return;
        }
        // startPosX becomes the start of the walk that follows the fall, since x does not change
        // while falling.
        startPosX = transform.localPosition.x;
        status = AppDefine.State.Fall;
        if (setPositionAction != null)
        {
            // The drop x is reported before the target is requested, so the owner's answer can
            // depend on where the character was dropped.
            setPositionAction.Invoke(posNo, transform.localPosition.x);
        }
        if (getMovePositionFunction != null)
        {
            // Without this callback walkingPosX keeps its previous value.
            walkingPosX = getMovePositionFunction.Invoke(posNo);
        }
        if (null != sdChara)
        {
            sdChara.SetCatched(false);
        }
        SetHoldAnim(false);
    }

    /// <summary>
    /// 歩き開始
    /// </summary>
    private void WalkChange()
    {
        if(null != sdChara)
        {
            SetAnimeNotActive();
            sdChara.SetWalking(true);
        }
        // Resetting courseTime restarts interpolation at startPosX, which callers set before
        // calling this.
        courseTime = 0;
        status = AppDefine.State.Wark;
    }

    /// <summary>
    /// 停止
    /// </summary>
    private void StopChange()
    {
        if (null != sdChara)
        {
            sdChara.SetWalking(false);
        }
        status = AppDefine.State.Stop;
        if (null != sdChara)
        {
            // Restores the sorting order from posNo on the default layer, undoing the top order
            // used while dragged.
            sdChara.InitSDChara(posNo, defaultLayerName, -1, false);
        }
    }

    /// <summary>
    /// 次の配置先に移る処理
    /// </summary>
    public void PositionChangeSetting(float walkingPosX)
    {
        // The target is stored in every state: a walk in progress heads for it, a fall walks to it
        // on landing, and a release replaces it when getMovePositionFunction is set.
        this.walkingPosX = walkingPosX;
        // Only idle states start a new walk from the current x.
        if (status == AppDefine.State.Stop || status == AppDefine.State.SitDown || status == AppDefine.State.Hold)
        {
            startPosX = transform.localPosition.x;
            WalkChange();
            canvasFadeTxt.FadeOut();
            TurnManage(transform.localPosition.x, this.walkingPosX);
        }
    }

    /// <summary>
    /// ポジション番号のセット
    /// </summary>
    /// <param name="posNo">ポジション番号</param>
    public void SetPosNo(int posNo)
    {
        this.posNo = posNo;
        if(null != sdChara)
        {
            sdChara.InitSDChara(this.posNo, defaultLayerName, -1, false);
        }
    }
    /// <summary>
    /// 子のText表示状態を変更
    /// </summary>
    public void SetActiveFontGroup(bool isActive)
    {
        canvasFadeTxt.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// 線形補間
    /// </summary>
    float LinearInterpolation(float startPosX, float range, float moveTime)
    {
        // courseTime is shared with Update and advanced here, so the result depends on how often
        // this runs; the startPosX field is used, which equals the argument Update passes. Start
        // 0, range 200, moveTime 2 and courseTime 1 give 100; moveTime must be above 0.
        courseTime += Time.deltaTime;
        float time = courseTime / moveTime;

        return (this.startPosX + range * time);
    }

    /// <summary>
    /// 右を向くか左を向くかを決める
    /// </summary>
    /// <param name="thisPosX">自分のポジション</param>
    /// <param name="targetPosX">向きたい方向</param>
    void TurnManage(float thisPosX, float targetPosX)
    {
        if (sdChara != null)
        {
            // Equal positions turn left.
            if (thisPosX < targetPosX)
            {
                sdChara.TurnRight(true);
            }
            else
            {
                sdChara.TurnLeft(true);
            }
        }
    }

    /// <summary>
    /// ポジションチェンジ画面で遊んでいるとき用の待機ポーズ
    /// </summary>
    public void SetWaitingAnim(bool isAnimation)
    {
        if (sdChara != null)
        {
            // Sitting is switched off whatever isAnimation is.
            sdChara.SetSitDown(false);
            sdChara.SetWaveHand(isAnimation);
        }
    }

    /// <summary>
    /// 停止アクションが始まったかどうかの確認
    /// </summary>
    void StopActionCheck()
    {
        waitTime += Time.deltaTime;
        // waitTime grows only in Stop and is not reset on leaving it, so idle time from an earlier
        // stop carries over to the next one.
        if(waitTime >= stopActionTime)
        {
            waitTime = 0;
            // The roll is walked through the table: 45 gives 45-30=15, then 15-70=-55, so SitDown;
            // rolls 0 to 30 end at Stop and 31 to 100 at SitDown.
            int acttionResult = UnityEngine.Random.Range(0, MAX_PARCENT);

            for (int i=0;i<stopAnimParcent.Count; i++)
            {
                acttionResult -= this.stopAnimParcent[i];
                if (0 >= acttionResult)
                {
                    SetAnimeNotActive();
                    switch ((StopAnim)i)
                    {
                        // Stop leaves the character standing with its poses already cleared.
                        case StopAnim.Stop:
                            return;
                        case StopAnim.SitDown:
                            SetSitDownAnim(true);
                            return;
                        case StopAnim.Hold:
                            SetAnimeNotActive();
                            SetHoldAnim(true);
                            return;
                        default:
                            AppDebug.LogError("指定可能範囲外の停止アニメーションが実行されようとしています。", "Develop");
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 行動アニメーション解除
    /// </summary>
    void SetAnimeNotActive()
    {
        SetSitDownAnim(false);
        SetHoldAnim(false);
    }

    /// <summary>
    /// 座りアニメーション状態
    /// </summary>
    void SetSitDownAnim(bool isAnimation)
    {
        if (sdChara != null)
        {
            sdChara.SetSitDown(isAnimation);
        }
    }

    /// <summary>
    /// 掴みアニメーション状態
    /// </summary>
    void SetHoldAnim(bool isAnimation)
    {
        if (sdChara != null)
        {
            sdChara.SetHold(isAnimation);
        }
    }

    /// <summary>
    /// 振り返りアニメーション状態
    /// </summary>
    public void SetTurnPoseAnim(bool isAnimation)
    {
        if (sdChara != null)
        {
            sdChara.SetTurnPose(isAnimation);
        }
    }

    /// <summary>
    /// 状態取得
    /// </summary>
    public int GetSdState()
    {
        // Returns the AppDefine.State value as its integer.
        return (int)status;
    }
}
