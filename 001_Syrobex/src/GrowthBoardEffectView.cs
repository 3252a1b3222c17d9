/*
 * Plays the release animation by firing the animator trigger and runs the stored callback when the
 * animator calls AnimationReleaceEffectFinished by name; a newer call replaces the pending
 * callback.
 */
using System;
using UnityEngine;

public class GrowthBoardEffectView : ContentsBehaviour
{
    [SerializeField]
    private Animator animator;

    private Action callback;

    /// <summary>
    /// 解放エフェクト
    /// </summary>
    /// <param name="callback"></param>
    public void ReleaceEffect(Action callback)
    {
        this.callback = callback;
        animator.SetTrigger("releace");
    }

    /// <summary>
    /// 解放エフェクト終了
    /// </summary>
    private void AnimationReleaceEffectFinished()
    {
        if (callback != null)
        {
            callback();
        }
    }
}
