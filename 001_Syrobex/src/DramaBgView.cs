/*
 * Drives the story background: a fixed default image, a per-work background and work image, one
 * optional effect object per work, and an animator that plays fade-in and fade-out states.
 * SetImage(workData) loads both images and picks the effect, while the single-string overloads
 * change one image only. Each fade method stores its callback before playing the state, and a
 * later FadeInEnd or FadeOutStart call invokes whichever callback was stored last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DramaBgView : PrefabBehaviour {

    [SerializeField, DisplayName("デフォルト背景画像")] private GameImageView defBg;        //背景画像
    [SerializeField, DisplayName("背景画像")] private GameImageView bgImageView;        //背景画像
    [SerializeField, DisplayName("作品画像")] private GameImageView WorkImageView;        //作品画像
    [SerializeField, DisplayName("演出")] private Animator bgAnimator;        //演出

    [SerializeField, DisplayName("エフェクト")] private List<GameObject> effectList;        //エフェクト

    //コールバック
    private Action fadeInCB = null;
    private Action fadeOutCB = null;

    /// <summary>
    /// チーム画像の表示切り替え
    /// </summary>
    public void showTeamImage(bool show) {
        if (null != bgAnimator) {
            bgAnimator.SetBool("ShowTeamImage", show);
        }
    }

    // Use this for initialization
    void Awake() {
        // The default image is loaded once on wake; ShowDefaultBG only toggles its visibility
        // afterwards.
        defBg.LoadImageName("drama/story_bg.png");
    }

    /// <summary>
    /// 背景画像と作品画像のセット
    /// </summary>
    public void SetImage(MstMainStoryWorkData workData) {
        bgImageView.LoadImageName(workData.bgResource);
        WorkImageView.LoadImageName(workData.teamResource);
        // The work image is forced visible here, so an earlier ActiveWorkImage(false) is undone
        // when a new work is set.
        WorkImageView.SafeActive(true);
        SetEffect(workData);
    }

    /// <summary>
    /// 画像セット(背景のみ)
    /// </summary>
    public void SetImage(string resource) {
        bgImageView.LoadImageName(resource);
    }

    /// <summary>
    /// 画像セット(作品画像のみ)
    /// </summary>
    public void SetWorkImage(string resource) {
        WorkImageView.LoadImageName(resource);
    }

    /// <summary>
    /// 作画の表示切り替え
    /// </summary>
    public void ActiveWorkImage(bool flg = true) {
        WorkImageView.SafeActive(flg);
    }

    /// <summary>
    /// エフェクトの読み込み
    /// </summary>
    public void SetEffect(MstMainStoryWorkData workData) {
        if ((null == effectList) || (0 >= effectList.Count)) {
            return;
        }

        // Every effect is hidden first, so at most one stays active after a work change, and none
        // when orderNo is past the end of the list.
        foreach (var item in effectList) {
            item.SafeActive(false);
        }

        // orderNo is one-based: orderNo 1 selects effectList[0]; with three effects, orderNo 4
        // gives index 3, which equals Count, so all effects stay hidden.
        if (effectList.Count <= (workData.orderNo - 1)) {
            return;
        }

        effectList[(workData.orderNo - 1)].SafeActive(true);
    }

    /// <summary>
    /// 背景のフェードイン
    /// </summary>
    public void PlayBgFadeIn(Action cb = null) {
        // The callback is replaced even when bgAnimator is null, in which case no state plays and
        // the callback waits for a FadeInEnd call.
        fadeInCB = cb;

        if (null != bgAnimator) {
            bgAnimator.Play("DramaBGFadeIn");
        }
    }

    public void FadeInEnd() {

        //フェードインアニメ終了時にコールバックを呼ぶ
        if (null != fadeInCB) {
            // The stored callback is not cleared, so each further FadeInEnd call invokes it again
            // until PlayBgFadeIn replaces it.
            fadeInCB();
        }
    }


    /// <summary>
    /// 背景のフェードアウト
    /// </summary>
    public void PlayBgFadeOut(Action cb = null) {
        fadeOutCB = cb;

        if (null != bgAnimator) {
            bgAnimator.Play("DramaBGFadeOut");
        }
    }



    /// <summary>
    /// 背景のフェードアウト開始
    /// </summary>
    public void FadeOutStart() {

        //フェードアウト開始時にコールバックを呼ぶ
        if (null != fadeOutCB) {
            // Like the fade-in callback, this one stays stored and runs again on any repeated
            // FadeOutStart call.
            fadeOutCB();
        }
    }

    public void ShowDefaultBG(bool flag) {
        defBg.SafeActive(flag);
    }
}
