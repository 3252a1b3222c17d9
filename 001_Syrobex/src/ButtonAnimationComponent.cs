/*
 * Drives a button's visuals in three separate states. Selection switches the select and unselect
 * objects and plays a scale tween. Activation shows or hides the inactive overlay, dims or
 * restores the widget colors, swaps the base sprite and turns the collider on or off. Pressing
 * shows the press object and plays its tweens, and it works only while the button is active. The
 * original widget colors are captured the first time SetColors runs, so dimming always starts from
 * them and never adds up across calls.
 */
using UnityEngine;

public class ButtonAnimationComponent : ContentsBehaviour
{
    public bool isSelect { get; protected set; }

    [HeaderAttribute("--ボタン選択時設定項目--")]
    public GameObject objSelect;

    public GameObject objUnSelect;

    public TweenScaleTo selectScale;

    [HeaderAttribute("--ボタン押下時設定項目--")]
    public GameObject objPress;

    public TweenScaleTo pressScale;
    public TweenAlphaTo pressAlpha;
    protected bool isPress;

    [HeaderAttribute("--ボタンActive/UnActive設定項目--")]
    public BoxCollider boxColider;
    public GameObject objUnactive;

    public UnityEngine.UI.Graphic[] colorWidgets;
    /// <summary>
    /// Captured once and then treated as the undimmed colors; color changes made by other code
    /// after that are overwritten by SetColors.
    /// </summary>
    Color[] baseColors;

    public SpriteAtlasUV baseSprite;

    public enum ACTIVATE_TYPE {
        ALPHA,
        COLOR,
    }
    public ACTIVATE_TYPE activateType = ACTIVATE_TYPE.COLOR;
    /// <summary>
    /// The factor applied to alpha or to RGB when the button is inactive.
    /// </summary>
    public float downRate = 0.5f;

    public string activeSpriteName = string.Empty;
    public string unactiveSpriteName = string.Empty;

    /// <summary>
    /// Starts false, so OnPress does nothing until OnButtonActivate(true) has been called.
    /// </summary>
    protected bool isActive;

    void InitBaseColor()
    {
        baseColors = new Color[colorWidgets.Length];
        for (var i = 0; i < baseColors.Length; i++)
        {
            baseColors[i] = colorWidgets[i].color;
        }
    }

    public void OnButtonSelect(bool isSelect)
    {
        this.isSelect = isSelect;
        UtilComponent.SetActive(objSelect, isSelect);
        UtilComponent.SetActive(objUnSelect, !isSelect);

        if (selectScale != null) {
            selectScale.Play();
        }
    }

    public virtual void OnButtonActivate(bool isActive)
    {
        this.isActive = isActive;
        UtilComponent.SetActive(objUnactive, !isActive);
        SetColors(isActive);

        var spriteName = isActive ? activeSpriteName : unactiveSpriteName;
        UtilComponent.SetSpriteAtlasUV(baseSprite, spriteName);
        if (boxColider != null)
        {
            boxColider.enabled = this.isActive;
        }
    }

    protected void SetColors(bool isActive)
    {
        if (baseColors == null) {
            InitBaseColor();
        }

        for (int i = 0; i < colorWidgets.Length; i++)
        {
            var widget = colorWidgets[i];
            var setColor = baseColors[i];
            if (!isActive) {
                switch (this.activateType) {
                    case ACTIVATE_TYPE.ALPHA:
                        // ALPHA fades only the alpha: with downRate 0.5, alpha 1 becomes 0.5 and
                        // RGB stays the same.
                        setColor.a = setColor.a * downRate;
                        break;
                    case ACTIVATE_TYPE.COLOR:
                        // Color * float also scales alpha, so alpha is saved and put back. (1,
                        // 0.8, 0.6, 1) * 0.5 becomes (0.5, 0.4, 0.3, 1).
                        var tempAlpha = setColor.a;
                        setColor = setColor * downRate;
                        setColor.a = tempAlpha;
                        break;
                }
            }
            widget.color = setColor;
        }
    }

    protected virtual void OnPress(bool isPress)
    {
        if (!isActive)
        {
            return;
        }

        this.isPress = isPress;
        UtilComponent.SetActive(objPress, this.isPress);

        if (pressAlpha != null)
        {
            pressAlpha.Play();
        }

        if (pressScale != null)
        {
            pressScale.Play();
        }
    }

    /// <summary>
    /// Leaving the button clears the press flag but does not hide objPress.
    /// </summary>
    protected virtual void OnHover(bool isOver)
    {
        if (!isOver)
        {
            isPress = isOver;
        }
    }
}
