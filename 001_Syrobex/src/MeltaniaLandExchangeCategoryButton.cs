/*
 * Sets up an exchange category button whose OFF and ON sprites depend on a view type. CENTER uses
 * the center sprites. LEFT and RIGHT share the side sprites, and LEFT mirrors both images
 * horizontally. SetNewBadge shows or hides the badge object, and Enable and Disable switch the
 * wrapped button's state.
 */
using UnityEngine;
using UnityEngine.UI;
public class MeltaniaLandExchangeCategoryButton : PrefabBehaviour
{
    [SerializeField][DisplayName("ボタンOFFの素材 左右")] Sprite btnOffLeftRight;
    [SerializeField][DisplayName("ボタンOFFの素材 中央")] Sprite btnOffCenter;
    [SerializeField][DisplayName("ボタンONの素材 左右")] Sprite btnOnLeftRight;
    [SerializeField][DisplayName("ボタンONの素材 中央")] Sprite btnOnCenter;
    [SerializeField][DisplayName("OFF")] Image imgOff;
    [SerializeField][DisplayName("ON")] Image imgOn;
    [SerializeField][DisplayName("ボタン")] ButtonComponent button;
    [SerializeField][DisplayName("NewBadge")] GameObject gmoNewBadge;

    public enum BUTTON_VIEW_TYPE{
        NONE,
        LEFT,
        CENTER,
        RIGHT
    }
    /// <summary>
    /// Kept between calls, so SetData with NONE reuses whatever the inspector or an earlier call
    /// stored here.
    /// </summary>
    public BUTTON_VIEW_TYPE viewType = BUTTON_VIEW_TYPE.CENTER;

    /// <summary>
    /// The click callback is bound first. Sprites change only for CENTER, LEFT and RIGHT, so a
    /// stored NONE leaves the prefab's sprites as they are.
    /// </summary>
    public void SetData(System.Action onButton=null, BUTTON_VIEW_TYPE viewType = BUTTON_VIEW_TYPE.NONE){

        button.SetBtnInit(onButton);

        if(viewType != BUTTON_VIEW_TYPE.NONE){
            this.viewType = viewType;
        }

        switch(this.viewType){
            case BUTTON_VIEW_TYPE.CENTER:
                imgOff.sprite = btnOffCenter;
                imgOn.sprite = btnOnCenter;
            break;
            case BUTTON_VIEW_TYPE.LEFT:
                imgOff.sprite = btnOffLeftRight;
                imgOn.sprite = btnOnLeftRight;
                // An X scale of -1 mirrors the shared side sprite so it serves as the left end.
                imgOff.transform.SetLocalScaleX(-1f);
                imgOn.transform.SetLocalScaleX(-1f);
            break;
            case BUTTON_VIEW_TYPE.RIGHT:
                imgOff.sprite = btnOffLeftRight;
                imgOn.sprite = btnOnLeftRight;
            break;
        }
    }

    public void SetNewBadge(bool isNew){
        gmoNewBadge.SafeActive(isNew);
    }

    public override void Enable(){
        button.State = true;
    }

    public override void Disable(){
        button.State = false;
    }

}
