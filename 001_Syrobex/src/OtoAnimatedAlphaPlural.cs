/*
 * Fades several kinds of target from one alpha value: OtoAnimatedAlpha components through their
 * fade, the alpha of SpriteRenderer and Image colours, and CanvasGroup alpha. AlphaTo animates
 * that value through the inherited transition. Update pushes it to the targets only when it has
 * changed since the last push.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OtoAnimatedAlphaPlural : TransitionParamatorBase {

    public OtoAnimatedAlpha[] alphas;
    public SpriteRenderer[] sprites;
    public UnityEngine.UI.Image[] images;
    public CanvasGroup[] canvasGroup;
    public float alpha = 0;
    private float preAlpha;
    private float alphaFrom;
    private float alphaTo;

    // Use this for initialization
    void Awake()
    {
        // No alpha can be below float.MinValue, so the first Update always pushes the value.
        preAlpha = float.MinValue;
        // Arrays left unassigned become empty, so the loops in Update need no null check on the
        // arrays themselves.
        if (alphas == null)
            alphas = new OtoAnimatedAlpha[0];
        if (sprites == null)
            sprites = new SpriteRenderer[0];
        if (images == null)
            images = new UnityEngine.UI.Image[0];
        if (canvasGroup == null)
            canvasGroup = new CanvasGroup[0];
    }

    public void AlphaTo(float alphato, System.Action<TransitionParamatorBase> endAction = null)
    {
        // The fade starts from the current alpha, so a new AlphaTo during a fade carries on from
        // wherever the old one stopped.
        alphaFrom = alpha;
        alphaTo = alphato;
        SetTransition(endAction);
    }

    protected override void ChangeParamator(float rate)
    {
        base.ChangeParamator(rate);
        // Linear blend: going from 0 to 1 at rate 0.25 gives 0.25.
        alpha = alphaTo * rate + alphaFrom * (1.0f - rate);
    }

    protected override void EndTransition()
    {
        base.EndTransition();
    }

    public override void Update()
    {
        base.Update();
        if (preAlpha != alpha)
        {
            foreach (var a in alphas)
            {
                if (a != null)
                {
                    // This sets fade rather than alpha, so each component's own alpha still scales
                    // the result.
                    a.fade = alpha;
                    a.Reflect();
                }
            }
            foreach (var a in sprites)
            {
                if (a != null)
                {
                    Color tmpAlpha = a.color;
                    tmpAlpha.a = alpha;
                    a.color = tmpAlpha;
                }
            }
            foreach (var a in images)
            {
                if (a != null)
                {
                    Color tmpAlpha = a.color;
                    tmpAlpha.a = alpha;
                    a.color = tmpAlpha;
                }
            }
            foreach (var a in canvasGroup)
            {
                if (a != null)
                {
                    a.alpha = alpha;
                }
            }
            preAlpha = alpha;
        }
    }
}
