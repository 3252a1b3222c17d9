/*
 * Shows a character avatar on the home screen and animates it. SetData stores three button
 * callbacks and replaces any existing character view with one loaded asynchronously from the
 * user's costume resource. CutIn and CutOut slide that view sideways by its own width, while
 * ZoomInChara and ZoomOutChara tween its scale. Slides and scale tweens each run in their own
 * coroutine field, and starting a new one stops the running one of the same kind. The animation
 * methods read charaImageView directly, so they need a loaded view.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class HomeCharaAvatarView : PrefabBehaviour
{
    //規定サイズ
    const float defScale = 1.0f;

    //最大サイズ
    const float maxScale = 1.3f;

    Coroutine moveCoroutine = null;
    Coroutine scaleCoroutine = null;
    public bool IsAvatarAppear
    {
        get
        {
            if(null != charaImageView)
            {
                // A view at x 0 or to the right of it counts as shown. Without a loaded view the
                // result is false.
                return 0 <= charaImageView.cacheTransform.localPosition.x;
            }
            return false;
        }
    }

    public bool IsMoving{
        // Stays true while a slide runs. TweenPosition clears the field when it finishes, and
        // CutIn and CutOut clear it when they stop a slide.
        get{return !(null == moveCoroutine);}
    }

    [SerializeField][DisplayName("ボタン")]
    ButtonComponent button;

    System.Action downAction;
    System.Action releaseAction;
    System.Action longHoldAction;

    private CharaImageView charaImageView;

	void Awake()
    {
        // Each trigger is bound once here to a method that calls a stored delegate, so SetData can
        // swap callbacks without rebinding the button.
        button.SetBtnInit(OnButtonDown, ButtonComponent.Trigger.OnButtonDown);
        button.SetBtnInit(OnRelease, ButtonComponent.Trigger.OnRelease);
        button.SetBtnInit(OnLongHold, ButtonComponent.Trigger.OnLongHold);
	}

    /// <summary>
    /// Progress grows by deltaTime times this value, so one slide lasts about a third of a second.
    /// </summary>
    private readonly float MOVE_SPEED = 3.0f;

    public void SetData(int charaId, Action down, Action release, Action longHold, bool isFirstAppear = false)
    {
        downAction = down;
        releaseAction = release;
        longHoldAction = longHold;

        UserCharaData uchara = Cache.user.GetUserChara(charaId);
        // An unknown charaId leaves the current view in place, although the three callbacks have
        // already been replaced.
        if(null != uchara)
        {
            var defaultPosition = Vector3.zero;
            if(null != charaImageView)
            {
                // A first appearance starts at the origin. Otherwise the new view takes the old
                // view's position, so an avatar that was slid out stays out after the swap.
                if(!isFirstAppear)
                {
                    defaultPosition = charaImageView.cacheTransform.localPosition;
                }
                // charaImageView stays null until the load callback runs, so IsAvatarAppear
                // reports false during the load.
                Destroy(charaImageView.gameObject);
                charaImageView = null;
            }
            Load<CharaImageView>(uchara.costumeResource, cacheTransform, (_view) => 
            {
                charaImageView = _view;
                if (null != charaImageView)
                {
                    charaImageView.cacheTransform.localPosition = defaultPosition;
                    charaImageView.ViewWillApper();
                }
            });
        }
    }

    public void OnButtonDown()
    {
        if (null != downAction) 
        {
            downAction();
        }
    }

    public void OnRelease()
    {
        if (null != releaseAction) 
        {
            releaseAction();
        }
    }

    void OnLongHold()
    {
        if (null != longHoldAction) 
        {
            longHoldAction();
        }
    }

    public void CutIn()
    {
        var currentPos = charaImageView.cacheTransform.localPosition;

        if (moveCoroutine!=null) {
            StopCoroutine(moveCoroutine);
            moveCoroutine = null;
        }
        
        // Moves right by one view width from wherever the view is now. For example, x -300 with
        // width 300 ends at 0, where IsAvatarAppear becomes true. Interrupting a slide starts the
        // new one from the interrupted point.
        moveCoroutine = StartCoroutine(TweenPosition(currentPos.x, currentPos.x + charaImageView.width));
    }

    public void CutOut()
    {
        var currentPos = charaImageView.cacheTransform.localPosition;

        if (moveCoroutine!=null) {
            StopCoroutine(moveCoroutine);
            moveCoroutine = null;
        }
        
        // Mirror of CutIn: for example, x 0 with width 300 ends at -300.
        moveCoroutine = StartCoroutine(TweenPosition(currentPos.x, currentPos.x - charaImageView.width));
    }

    IEnumerator TweenPosition(float start, float end)
    {
        float deltaTime = 0;
        // Lerp clamps progress above 1, and the final assignment after the loop snaps to end in
        // case the last frame stopped short.
        while (deltaTime < 1.0f) {
            deltaTime += Time.deltaTime * MOVE_SPEED;
            float x = Mathf.Lerp(start, end, deltaTime);
            charaImageView.cacheTransform.SetLocalPositionX(x);
            yield return 0;
        }

        charaImageView.cacheTransform.SetLocalPositionX(end);
        moveCoroutine = null;
    }

    /// <summary>
    /// 演出時キャラの大きさを変更する
    /// </summary>
    public void ZoomInChara()
    {
        startScaleView(charaImageView.transform, maxScale);
    }

    /// <summary>
    /// 演出終了後キャラを戻す
    /// </summary>
    public void ZoomOutChara()
    {
        startScaleView(charaImageView.transform, defScale);
    }

    /// <summary>
    /// 指定View拡大縮小
    /// </summary>
    /// <param name="targetTransform">View.</param>
    /// <param name="newScale">新しい大きさ</param>
    /// <param name="action">終わったときのアクション</param>
    private void startScaleView(Transform targetTransform, float newScale, Action action=null)
    {
        // Stopping the running scale tween keeps zoom in and zoom out from both writing the scale.
        // The new tween starts from whatever scale the stopped one reached.
        if (scaleCoroutine != null) {
            StopCoroutine(scaleCoroutine);
            scaleCoroutine = null;
        }
        scaleCoroutine = StartCoroutine(TweenScale(targetTransform, newScale, action));
    }

    /// <summary>
    /// 指定View拡大縮小セットコルーチン
    /// </summary>
    /// <returns>The scale.</returns>
    /// <param name="targetTransform">Target transform.</param>
    /// <param name="newScale">New scale.</param>
    /// <param name="action">TweenAction.</param>
    IEnumerator TweenScale(Transform targetTransform, float newScale, Action action = null, float tweenSecond = 0.4f)
    {

        // Only the x scale is read as the starting value, and y follows it.
        float scale = targetTransform.localScale.x;
        float timer = 0;
        float diff_Scale = scale - newScale;

        while (timer <= tweenSecond) {

            timer += Time.deltaTime;
            // The scale changes linearly, by diff_Scale per tweenSecond. For example, 1.0 to 1.3
            // over 0.4 s gives diff -0.3, so each frame adds 0.3 × deltaTime / 0.4. The loop can
            // run one frame past 0.4 s, and the assignment after it snaps to the exact target.
            scale -= diff_Scale * Time.deltaTime * (1/tweenSecond);
            // The z scale is written as 0 both during and after the tween.
            targetTransform.localScale = new Vector3(scale, scale, 0);

            yield return 0;
        }

        targetTransform.localScale = new Vector3(newScale, newScale, 0);
        scaleCoroutine = null;

        if (action != null) {
            action();
        }
    }
}
