/*
 * Switches one UI element between an inactive and an active look. SetViewSpriteImage recolours an
 * optional sprite and label, swaps the button's background sprite by key from the button atlas,
 * and sets a bool parameter on an optional animator. Each part is skipped when its reference is
 * unset, so a point can use any mix of them.
 */
using UnityEngine;

public class SpriteSwitchingComponent : ContentsBehaviour {
    //アタッチされているUI
	[Header("SpriteAtlasUV")]
	public SpriteAtlasUV spriteAtlasUV;
	[Header("Text")]
	public UnityEngine.UI.Text text;
	[Header("Button")]
	public UnityEngine.UI.Button button;
    public SpriteAtlasUV btnSprite;
    //Button用のSpriteキーと状態
	public bool isBtnOn;
    public string sprite_On;
    public string sprite_Off;
    public string sprite_Disabled;
    //Animator
	[Header("Animator")]
	public Animator switchAnimator;

    //値の指定
	public Color beforeSpriteCol = Color.white;
	public Color afterSpriteCol = Color.white;
	public Color beforeLabelCol = Color.white;
	public Color afterlabelCol = Color.white;
    //Animator用のBool
    public string animatorBoolName = "isActive";

    /// <summary>
    /// Sprite・Colorの変更(Animatorと連動）
    /// </summary>
    public void SetViewSpriteImage (bool isActive) {
		if (null != spriteAtlasUV) {
			UtilComponent.SetSpriteAtlasUVColor (spriteAtlasUV, isActive ? afterSpriteCol : beforeSpriteCol);
		}
		if (null != text) {
            UtilComponent.SetLabelColor(text, isActive ? afterlabelCol : beforeLabelCol);
        }
        // Buttonの状態(Pressed or Normal)で背景画像を変更する
        if (null != button && null != btnSprite) {
            // isActive picks the On or Off key; that sprite becomes the image shown in the normal
            // state.
            var setSprite = btnSprite.spriteAtlas.GetSprite(isActive ? sprite_On : sprite_Off);
            (button as UnityEngine.UI.Selectable).image.sprite = setSprite;
            //Disable時はDisabledSpriteで制御するので、別途変更する
            var disabledSprite = btnSprite.spriteAtlas.GetSprite(sprite_Disabled);
            // spriteState is a struct, so it is copied, edited and assigned back; editing the copy
            // alone would not reach the button.
            var workSpriteState = (button as UnityEngine.UI.Selectable).spriteState;
            workSpriteState.disabledSprite = disabledSprite;
            (button as UnityEngine.UI.Selectable).spriteState = workSpriteState;
        }
        if (switchAnimator) {
            // animatorBoolName defaults to "isActive" and must name a bool parameter of the
            // animator's controller.
            switchAnimator.SetBool (animatorBoolName,isActive);
        }
    }
}
