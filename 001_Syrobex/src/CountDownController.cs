/*
 * Runs a 3-2-1-START countdown driven by an Animator. SetCountDown resets the counter, stores the
 * finish callback and fires the "check" trigger. Animation events then call
 * AnimationCheckCountStatus once per step to set the label, recolour every frame image and fire
 * the next trigger, and call AnimationCallback to run the stored callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// カウントダウンのコントロール
/// </summary>
public class CountDownController : OtoBehavior
{
    [SerializeField]
    private Animator animator;

    [SerializeField]
    private Text txtCount;

    [SerializeField]
    private List<Image> frameList;

    /// <summary>
    /// フレームに設定していくカラー
    /// </summary>
    [SerializeField]
    private List<Color> colorList;

    /// <summary>
    /// カウント用
    /// </summary>
    private int currentCount = 3;

    /// <summary>
    /// カウントダウン終了時のCallback
    /// </summary>
    private Action callback;

    /// <summary>
    /// カウントダウン開始
    /// </summary>
    /// <param name="callback">終了となるCallback.</param>
    public void SetCountDown(Action callback = null)
    {
        currentCount = 3;
        this.callback = callback;
        animator.SetTrigger("check");
    }

    /// <summary>
    /// アニメーションの状態を元にカウンタを判定
    /// </summary>
    public void AnimationCheckCountStatus()
    {
        var label = currentCount == 0 ? "START" : currentCount.ToString();
        txtCount.SetLabel(label);

        // Maps the count to a colour: 3 uses colorList[2], 2 uses [1], and both 1 and START use
        // [0], so colorList needs at least three entries.
        var hexIndex = currentCount == 0 ? 0 : currentCount - 1;
        foreach (var img in frameList)
        {
            img.color = colorList[hexIndex];
        }

        var trigger = currentCount == 0 ? "start" : "count";
        animator.SetTrigger(trigger);

        // The decrement comes after the label and trigger, so the first call shows "3".
        currentCount--;
    }

    /// <summary>
    /// アニメーションから呼ばれるコールバック関数
    /// </summary>
    public void AnimationCallback()
    {
        // The callback is null when SetCountDown was called without one.
        if (callback != null)
            callback();
    }
}
