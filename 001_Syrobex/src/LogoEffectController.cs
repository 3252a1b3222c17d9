/*
 * Shows a logo effect: SetLogoEffect puts the sprite and color on the logo image, tints every
 * non-null line image with the same color, then fires the animator's "start" trigger. An animation
 * event calls AnimationCallback at the end, and that runs the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// ロゴエフェクトの制御
/// </summary>
public class LogoEffectController : OtoBehavior
{
    //各アニメータ
    [SerializeField]
    private Animator animator;

    //画像
    [SerializeField]
    private UnityEngine.UI.Image logoImage;

    //ラインのリスト
    [SerializeField]
    private List<UnityEngine.UI.Image> lineList;

    private Action callback;


    /// <summary>
    /// ロゴエフェクト設定
    /// </summary>
    /// <param name="sprite">ロゴ画像</param>
    public void SetLogoEffect(Sprite sprite, Color color, Action callback = null)
    {
        // Kept until the animation event fires and never cleared, so every AnimationCallback call
        // runs it again.
        this.callback = callback;

        // ロゴ画像設定
        if (logoImage != null)
        {   
            logoImage.sprite = sprite;
            logoImage.color = color;
        }

        // ライン色設定
        if (lineList != null)
        {
            foreach (var line in lineList)
            {
                if (line != null)
                {
                    line.color = color;
                }
            }
        }

        animator.SetTrigger("start"); // アニメーション開始
    }

    // アニメーション終了時にコール
    // アニメーションクエリで制御
    public void AnimationCallback()
    {
        if (callback != null)
        {
            callback();
        }
    }

}
