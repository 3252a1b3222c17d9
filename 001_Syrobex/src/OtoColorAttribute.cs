/*
 * Picks a tint for a note attribute and applies it through the inherited color transition.
 */
using UnityEngine;

public class OtoColorAttribute : OtoColorTo
{
    //音ゲーの属性色変更
    public Color colorNormal = Color.white;
    public Color colorRed = Color.red;
    public Color colorBlue = Color.blue;
    public Color colorGreen = Color.green;

    public void ChangeAttributeColor(AppDefine.PARAM_ATTRIBUTE attribute)
    {
        Color color = colorNormal;
        // BLUE, YELLOW and RED map to the blue, green and red fields; any other attribute keeps
        // colorNormal.
        switch (attribute)
        {
            case AppDefine.PARAM_ATTRIBUTE.BLUE:
                color = colorBlue;
                break;
            case AppDefine.PARAM_ATTRIBUTE.YELLOW:
                color = colorGreen;
                break;
            case AppDefine.PARAM_ATTRIBUTE.RED:
                color = colorRed;
                break;
        }

        // While active, the current alpha is kept and the color tweens; while inactive, the color
        // is applied at once.
        if (this.gameObject.activeInHierarchy)
        {
            color.a = GetColor().a;
            SetColor(color);
        }
        else
        {
            SetColorNow(color);
        }
    }

    public virtual void ModeChange(bool isChangeMode, AppDefine.PARAM_ATTRIBUTE attribute) {}
}
