/*
 * Tweens the color of a set of sprite renderers from a start color to ColorTo, with the base
 * transition class supplying the progress rate. SetColor starts a transition, SetColorNow and
 * SetAlpha write the renderers directly, and EndTransition makes the color reached the start of
 * the next transition.
 */
using System;
using UnityEngine;

/// <summary>
/// 色を遷移させる
/// </summary>
public class OtoColorTo : TransitionParamatorBase
{
    //Cache
    public SpriteRenderer[] myRenderers;

    //Data
    public Color ColorTo;
    private Color preColor;

    /// <summary>
    /// 色を変化させる
    /// </summary>
    /// <param name="color"></param>
    public void SetColor(Color color, Action<TransitionParamatorBase> endCallBack = null)
    {
        this.ColorTo = color;
        SetTransition(endCallBack);
    }

    /// <summary>
    /// 一瞬で色を変化させる
    /// </summary>
    /// <param name="color"></param>
    public void SetColorNow(Color color)
    {
        // Keeps the alpha that the first renderer already has, so only the hue changes.
        color.a = this.GetColor().a;

        this.ColorTo = color;
        for (int i = 0; i < myRenderers.Length; ++i)
        {
            if (null == myRenderers[i])
            {
                continue;
            }

            myRenderers[i].color = color;
        }

        // Updating preColor makes the next SetColor tween start from this color.
        preColor = color;
    }

    protected virtual void Awake()
    {
        // The start and target colors both begin as the first renderer's color, or white when
        // there are no renderers.
        this.preColor = GetColor();
        this.ColorTo = preColor;
    }

    protected Color GetColor()
    {
        if (myRenderers != null && myRenderers.Length > 0)
        {
            return myRenderers[0].color;
        }

        return Color.white;
    }

    public void SetAlpha(float alpha)
    {
        Color color;

        for (int i = 0; i < myRenderers.Length; ++i)
        {
            if (null == myRenderers[i])
            {
                continue;
            }

            color = myRenderers[i].color;
            color.a = alpha;
            myRenderers[i].color = color;
        }

        // preColor keeps its old alpha, so a later tween blends alpha back from that value.
        this.ColorTo.a = alpha;
    }

    protected override void ChangeParamator(float rate)
    {
        base.ChangeParamator(rate);

        // A componentwise blend that includes alpha; from white to red at rate 0.25 it gives (1,
        // 0.75, 0.75, 1).
        Color color = (1 - rate) * preColor + rate * ColorTo;

        for (int i = 0; i < myRenderers.Length; ++i)
        {
            if (null == myRenderers[i])
            {
                continue;
            }

            myRenderers[i].color = color;
        }
    }

    protected override void EndTransition()
    {
        this.preColor = ColorTo;

        base.EndTransition();
    }
}
