/*
 * Places one character image in an ADV scene and drives its position, layer, fade, face animation,
 * filter, movement and shake. Init positions this object from the position master data, then
 * either adopts a CharaImageView passed in or loads the costume prefab asynchronously, where
 * FinishLoad completes the setup once the prefab arrives. DisplayAnimation and
 * OnAnimFadeAnimationEnd share fadeCallbackType and viewEndCallback, so the completion handler
 * knows whether to start the face animation before running the caller's callback. Almost every
 * call returns silently while charaView is null, so calls made before loading finishes have no
 * visible effect.
 */
using System;
using System.Collections;
using Syrobex;
using UnityEngine;

/// <summary>
/// Adv用キャラ画像管理クラス
/// </summary>
public class AdvCharaDataView : PrefabBehaviour
{
    /// <summary>
    /// キャラを表示するもの
    /// </summary>
    public int charaActorId;

    public int charaId;

    public int positionType;

    public int charaFaceType;

    /// <summary>
    /// Read by InitShadow, so it must be set before InitShadow or Init runs to take effect.
    /// </summary>
    public bool isShadow { get; set; }

    public bool isFilter { get; set; }

    public Color filterColor { get; set; }

    /// <summary>
    /// True as soon as a CharaImageView has been adopted in Init or received in FinishLoad.
    /// </summary>
    public bool isLoaded { get { return null != charaView; } }

    /// <summary>
    /// Holds the last value given to SetLayer.
    /// </summary>
    public int nowLayer { get; private set; }

    /// <summary>
    /// Write-only: assigning stops the effect held so far before storing the new one, so assigning
    /// null just stops the current effect.
    /// </summary>
    public Syrobex.SpriteEffectManager.EffectData effectData
    {
        set
        {
            if (_effectData != null)
                _effectData.Stop();
            _effectData = value;
        }
    }

    /// <summary>
    /// Overwritten by every DisplayAnimation call, so only the callback of the latest fade is run.
    /// </summary>
    private System.Action viewEndCallback;

    private CharaImageView charaView;

    /// <summary>
    /// Actor id from the previous Init, used to skip reloading the prefab when the same actor is
    /// shown again.
    /// </summary>
    private int preActorId;

    public enum FACE_TYPE
    {
        NONE = 0,
        LAUGH = 1, //笑う
        ANGRY = 2, //怒る
        HAPPY = 3, //喜ぶ
        SAD = 4    //悲しむ
    }

    /// <summary>
    /// FadeAnimation完了後の動作を分けるためのフラグ
    /// </summary>
    private enum FADE_CALLBACK_TYPE
    {
        DISPLAY, //FadeAnimation 表示
        RESET    //FadeAnimation 非表示＋アニメーションリセット
    }

    /// <summary>
    /// Set by DisplayAnimation before the fade starts and read by OnAnimFadeAnimationEnd when it
    /// ends.
    /// </summary>
    private FADE_CALLBACK_TYPE fadeCallbackType;

    /// <summary>
    /// Shared by MoveAnimation, SkipAnimationEffect and the move command in UpdateActorChara.
    /// </summary>
    public TweenPosition twPosition;

    /// <summary>
    /// - キャラの初期化
    /// - レイヤー設定や表情設定を行う
    /// </summary>
    /// <param name="mSequence">シーケンスデータ</param>
    /// <param name="callback">キャラmastが存在しない場合の強制読み込み完了コールバック</param>
    public void Init(MstAdvSequenceData mSequence, System.Action callback = null)
    {
        Init(mSequence, null, callback);
    }
    /// <summary>
    /// - このview以下にビューができますので、layerだけまず分別してください
    /// </summary>

    public void Init(MstAdvSequenceData mSequence, CharaImageView imageView, System.Action callback)
    {
        // Unpacks the sequence row; charaActorId is the costume id that MstAdvSequenceData
        // resolves for the row's character.
        Init(mSequence.charaId, mSequence.charaActorId, mSequence.positionType, mSequence.faceType, imageView, callback);
    }


    public void Init(int charaId, int charaActorId, int positionType, int faceType, CharaImageView imageView, System.Action callback)
    {
        this.charaId = charaId;
        this.charaActorId = charaActorId;
        this.positionType = positionType;
        this.charaFaceType = faceType;

        //表示位置の微調整
        cacheTransform.localPosition = Vector3.zero;
        cacheTransform.localScale = Vector3.one;
        // Position and scale were first reset to the origin and unit size, so with no position
        // record the view does not keep a placement from an earlier Init.
        var mstPos = Cache.mst.GetAdvCharaPosition(this.positionType);
        if (mstPos != null)
        {
            cacheTransform.localPosition = mstPos.position;
            cacheTransform.localScale = mstPos.scale;
        }

        // A view handed in is reparented without keeping world position, so it sits at this
        // object's origin; shadow and filter are applied at once because no load is pending.
        if (imageView != null)
        {
            charaView = imageView;
            charaView.cacheTransform.SetParent(cacheTransform, false);
            InitShadow();
            InitFilter();
        }
        else if (preActorId != this.charaActorId)
        {
            // Loads only when the actor changed; with the same actor and no view passed in, the
            // existing charaView is reused as it is.
            SetCharaImage(this.charaActorId, callback);
        }
        // Recorded in every branch, including when a view is passed in.
        preActorId = this.charaActorId;
        InitFaceAnimation(charaFaceType);
        // While a load is still running, charaView is null, so this call only stores the callback;
        // FinishLoad replays the fade later with the callback saved in endAction.
        DisplayAnimation(true, callback);
        DisplaySetting(true);
    }

    public void SetLayer(int layer)
    {
        nowLayer = layer;
        // The sibling index under the parent sets the drawing order among the characters.
        cacheTransform.SetSiblingIndex(layer);
    }

    /// <summary>
    /// Actor更新
    /// </summary>
    public void UpdateActorChara(MstAdvSequenceData mSequence, System.Action callback = null)
    {
        this.positionType = mSequence.positionType;
        charaFaceType = mSequence.faceType;

        // The move command only registers a finish handler on twPosition and leaves face and
        // display untouched; the tween itself is started by MoveAnimation.
        if (mSequence.commandName.Equals("move"))
        {
            isTweenPos = true;
            twPosition.SetOnFinished(() =>
                {
                    isTweenPos = false;
                    if (callback != null)
                    {
                        callback();
                    }
                });
        }
        else
        {
            InitFaceAnimation(charaFaceType);
            DisplayAnimation(true, callback);
            DisplaySetting(true);
        }
    }

    /// <summary>
    /// - 指定部の停止
    /// </summary>
    private void ResetFaceAnimationPart(bool isEye = true, bool isMouth = true)
    {
        if (null == charaView)
        {
            return;
        }

        if (isEye)
        {
            charaView.PlayEyeAnimation(false);
        }
        if (isMouth)
        {
            charaView.PlayMouthAnimation(false);
        }
    }

    /// <summary>
    /// キャラ俳優を指定IDで更新する
    /// </summary>
    private void SetCharaImage(int charaActorId,System.Action callback)
    {
        // Actor id 0 means no character, so neither the callback is stored nor anything loaded.
        if (charaActorId == 0) return;

        // Kept for FinishLoad, which runs after the asynchronous load.
        endAction = callback;

        var mstCostume = Cache.mst.GetCostumeData(charaActorId);
        
        if (mstCostume != null)
        {
            if (charaView != null)
            {
                // The previous view is destroyed before the new prefab is requested, and unused
                // assets are unloaded to free its textures.
                Destroy(charaView.gameObject);
                Resources.UnloadUnusedAssets();
            }
            // The retry count starts over for each new actor.
            loadTryCount = 0;
            PrefabBehaviour.Load<CharaImageView>(mstCostume.charaPrefabPath, cacheTransform, FinishLoad);
        }
    }

    private int loadTryCount = 0;

    /// <summary>
    /// キャラプレハブのロード後呼び出し
    /// </summary>
    private void FinishLoad(CharaImageView _view)
    {
        if (null == _view)
        {
            // A null view counts as a failed load; after more than 10 failures isError is set and
            // no further load is tried, so up to 10 reloads follow the first attempt.
            loadTryCount++;

            if (loadTryCount > 10)
            {
                isError = true;
                return;
            }

            //読み込み失敗時は３D読み込み失敗の可能性あり
            //再ロードする
            var mstCostume = Cache.mst.GetCostumeData(charaActorId);
            // The retry reads the charaActorId field, which holds the actor most recently passed
            // to Init.
            PrefabBehaviour.Load<CharaImageView>(mstCostume.charaPrefabPath, cacheTransform, FinishLoad);
            return;
        }

        // The order matches the direct path in Init: shadow and filter first, then face setup,
        // fade-in and display state.
        charaView = _view;
        InitShadow();
        InitFilter();
        InitFaceAnimation(charaFaceType);
        DisplayAnimation(true, endAction);
        DisplaySetting(true);
    }

    /// <summary>
    /// 顔アニメーションの初期化
    /// </summary>
    private void InitFaceAnimation(int faceType)
    {
        if (charaView == null) return;

        // Eye and mouth are stopped here and restarted by OnAnimFadeAnimationEnd once the fade-in
        // ends.
        charaView.SetFaceAnimation(faceType);
        charaView.PlayEyeAnimation(false);
        charaView.PlayMouthAnimation(false);
    }

    /// <summary>
    /// - 影の表示、非表示を状態から判別し適用します
    /// </summary>
    public void InitShadow()
    {
        if (null == charaView) return;

        // Black draws the character as a silhouette; Color.clear removes the shadow.
        charaView.Shadow = isShadow ? Color.black : Color.clear;
    }

    /// <summary>
    /// - フィルタの適用
    /// </summary>
    public void InitFilter()
    {
        if (null == charaView)
        {
            return;
        }
        charaView.Filter = isFilter ? filterColor : Color.clear;
    }

    /// <summary>
    /// FadeAnimationの再生
    /// </summary>
    /// <param name="isDisplay">true:対象表示, false:対象非表示+リセット</param>
    public void DisplayAnimation(bool isDisplay = true, System.Action callback = null)
    {
        if (isDisplay)
        {
            fadeCallbackType = FADE_CALLBACK_TYPE.DISPLAY;
        }
        else
        {
            // Hiding first stops eye and mouth and releases the current sprite effect through the
            // effectData setter.
            ResetFaceAnimationPart(true, true);
            fadeCallbackType = FADE_CALLBACK_TYPE.RESET;
            effectData = null;
        }

        viewEndCallback = callback;

        if (null != charaView)
        {
            // The fade runs only when a view exists; otherwise the callback just waits in
            // viewEndCallback.
            charaView.DisplayAnimation(isDisplay, OnAnimFadeAnimationEnd);
        }
    }

    /// <summary>
    /// FadeAnimation完了時の呼び出し
    /// </summary>
    public void OnAnimFadeAnimationEnd()
    {
        switch (fadeCallbackType)
        {
            case FADE_CALLBACK_TYPE.DISPLAY:
                // The eye always restarts after a fade-in, while the mouth follows the request
                // stored by PlayMouthAnimation while no view was loaded.
                PlayEyeAnimation(true);
                PlayMouthAnimation(isPlayMouthAnimation);


                if (viewEndCallback != null)
                {
                    viewEndCallback();
                }
                break;

            case FADE_CALLBACK_TYPE.RESET:
                if (viewEndCallback != null)
                {
                    viewEndCallback();
                }
                break;
        }
    }


    /// <summary>
    /// - Eye animation can replay control.
    /// </summary>
    /// <param name="isPlay">If set to <c>true</c> is play.</param>
    public void PlayEyeAnimation(bool isPlay)
    {
        if (charaView == null)
        {
            return;
        }
        charaView.PlayEyeAnimation(isPlay);
    }

    //口アニメーション。
    private bool isPlayMouthAnimation;

    /// <summary>
    /// - Mouth animation can replay control.
    /// </summary>
    /// <param name="isPlay">If set to <c>true</c> is play.</param>
    public void PlayMouthAnimation(bool isPlay)
    {
        if (charaView == null)
        {
            // Without a view, the request is stored and applied after the next fade-in; with a
            // view, it is passed on and the stored value stays unchanged.
            isPlayMouthAnimation = isPlay;
            return;
        }
        charaView.PlayMouthAnimation(isPlay);
    }

    /// <summary>
    /// ScaleAnimation
    /// </summary>
    public void ScaleAnimation(bool flag = true)
    {
        if (charaView == null)
        {
            return;
        }

        charaView.ScaleAnimation(flag);
    }

    /// <summary>
    /// - 表示状況に応じた見栄えの変更、現状は暗転半透明
    /// </summary>
    public void DisplaySetting(bool active)
    {
        if (null != charaView)
        {
            // Overwrites the filter set by InitFilter: active applies filterColor when isFilter is set
            // and clears it otherwise, and inactive applies 50% black.
            charaView.Filter = active ? (isFilter ? filterColor : Color.clear) : new Color(0f, 0f, 0f, 0.5f);
        }
    }

    /// <summary>
    /// - キャラの移動エフェクトを再生する
    /// </summary>
    /// <param name="from">開始位置</param>
    /// <param name="to">終了位置</param>
    /// <param name="speed">時間(s)</param>

    public void MoveAnimation(Vector3 from, Vector3 to, float speed)
    {
        twPosition.from = from;
        twPosition.to = to;
        twPosition.duration = speed;
        isTweenPos = true;
        // Snapping to the start point first keeps the first frame from showing the old position.
        transform.localPosition = from;
        UITweener.Begin<TweenPosition>(twPosition.gameObject, speed);
    }

    /// <summary>
    /// - 移動アニメーションを終了させる
    /// </summary>
    public void SkipAnimationEffect()
    {
        if (isTweenPos)
        {
            isTweenPos = false;
            // Restarting the tween with zero duration ends it at once; isTweenPos is cleared first
            // so a second skip does nothing.
            UITweener.Begin<TweenPosition>(twPosition.gameObject, 0f, true);
        }
    }

    private System.Action endAction = null;

    public bool isTweenPos = false;
    
    /// <summary>
    /// Kept so that the next Shake call can stop the running loop.
    /// </summary>
    private IEnumerator shakeCoroutine = null;

    /// <summary>
    /// Position captured when a shake starts; the shake offsets are added to it, and stopping the
    /// shake moves the view back to it.
    /// </summary>
    private UnityEngine.Vector3 defaultPosition = new Vector3(0f, 0f, 0f);

    private SpriteEffectManager.EffectData _effectData;

    /// <summary>
    /// - 揺れ、ログボでやるやつ
    /// </summary>
    /// <param name="w">横に揺れる幅</param>
    /// <param name="h">縦に揺れる幅</param>
    /// <param name="speed">揺れる速さ</param>
    /// <param name="isActive">揺れを継続する</param>

    public void Shake(int w, int h, float speed, bool isActive)
    {
        if (shakeCoroutine != null)
        {
            StopCoroutine(shakeCoroutine);
            shakeCoroutine = null;
            cacheTransform.localPosition = defaultPosition;
        }

        // With isActive false, any running shake stops and the position goes back to where the
        // shake started. With no shake running, nothing starts.
        if (!isActive)
        {
            return;
        }

        // Captured after any earlier shake has been undone, so shakes do not accumulate offsets.
        defaultPosition = cacheTransform.localPosition;

        shakeCoroutine = ShakeCore(w, h, speed);

        StartCoroutine(shakeCoroutine);
    }

    private IEnumerator ShakeCore(int w, int h, float speed)
    {
        float t = 0f;
        while (true)
        {
            var pos = defaultPosition;

            // speed scales how fast t grows, so it sets the shake frequency; the loop runs until
            // Shake is called again.
            t += Time.deltaTime * speed;

            // PingPong moves between 0 and w, so the shake only moves right and up from the start
            // point; for example w=10, speed=20, after 0.75 s t=15 and the offset is 5.
            if (w > 0) pos.x += Mathf.PingPong(t, w);

            if (h > 0) pos.y += Mathf.PingPong(t, h);

            cacheTransform.localPosition = pos;

            yield return null;
        }
    }

    /// <summary>
    /// - 目を止める
    /// </summary>
    public void StopEye(bool isStop)
    {
        if (charaView != null)
        {
            // Passed straight to the view; while no view is loaded, the request is dropped.
            charaView.isEyeStop = isStop;
        }
    }

    /// <summary>
    /// - 口を止める
    /// </summary>
    public void StopMouth(bool isStop)
    {
        if (charaView != null)
        {
            charaView.isMouthStop = isStop;
        }
    }

    /// <summary>
    /// - 表情全停止
    /// </summary>
    public void StopFace(bool isStop)
    {
        StopEye(isStop);
        StopMouth(isStop);
    }

    protected override void OnDestroy()
    {
        if (charaView != null)
        {
            // The image view is destroyed explicitly, including one adopted through Init.
            Destroy(charaView.gameObject);
            charaView = null;
        }

        base.OnDestroy();
    }
}
