/*
 * Two-button menu that remembers which button the pointer last entered and runs the action
 * registered for that direction. Hovering a button records its direction and enlarges that button.
 * Leaving either button shrinks both and, unless the left mouse button is held, sets the
 * animator's "exit" flag and marks the view as playing. Done runs the stored action and destroys
 * the view. Destroy does nothing while the exit animation is marked as playing.
 */
using System;
using UnityEngine;

/// <summary>
/// リングメニュー
/// </summary>
public class RingMenuView : PrefabBehaviour
{
    #region accessor
    /// <summary>In/Out</summary>
    public bool isOver { get; private set; }
    #endregion
    #region SerializeField
    [SerializeField]
    ButtonComponent upButton;
    [SerializeField]
    ButtonComponent downButton;
    #endregion

    #region field
    Action[] actionArray;
    ButtonScaler upScaler;
    ButtonScaler downScaler;
    Animator animator;
    /// <summary>
    /// This stays at MAX until a hover sets it. Leaving a button does not reset it, so Done acts on
    /// the last button hovered.
    /// </summary>
    AppDefine.DIRECTION direction = AppDefine.DIRECTION.MAX;
    bool isPlay;
    #endregion

    #region mono
    void Awake()
    {
        upButton.SetBtnInit(OnUpButtonOver, ButtonComponent.Trigger.OnMouseOver);
        upButton.SetBtnInit(OnButtonOut, ButtonComponent.Trigger.OnMouseOut);
        upScaler = upButton.GetComponent<ButtonScaler>();
        downButton.SetBtnInit(OnDownButtonOver, ButtonComponent.Trigger.OnMouseOver);
        downButton.SetBtnInit(OnButtonOut, ButtonComponent.Trigger.OnMouseOut);
        downScaler = downButton.GetComponent<ButtonScaler>();
        // The array is indexed by DIRECTION cast to int, and Done only accepts values from 0 to 3.
        // SetData fills slots 0 and 1 only.
        actionArray = new Action[4];
        animator = this.gameObject.GetComponent<Animator>();
    }
    #endregion

    #region public
    public void SetData(Action up, Action down)
    {
        actionArray[0] = up;
        actionArray[1] = down;
    }
    #endregion

    #region private
    void OnUpButtonOver()
    {
        AppDebug.Log("OnUpButtonOver", "Develop");
        isOver = true;
        direction = AppDefine.DIRECTION.UP;
        if (null != upScaler) upScaler.UpdateTween(true);
    }

    void OnDownButtonOver()
    {
        AppDebug.Log("OnDownButtonOver", "Develop");
        isOver = true;
        direction = AppDefine.DIRECTION.DOWN;
        if (null != downScaler) downScaler.UpdateTween(true);
    }

    void OnButtonOut()
    {
        AppDebug.Log("OnUpButtonOut", "Develop");
        isOver = false;
        if (null != upScaler) upScaler.UpdateTween(false);
        if (null != downScaler) downScaler.UpdateTween(false);
        // マウスクリックしてない時
        if (!Input.GetMouseButton(0))
        {
            AppDebug.Log("GetMouseButton", "Develop");
            // 閉じる
            if (null != animator)
            {
                // This flag makes Destroy ignore calls until Done clears it.
                isPlay = true;
                animator.SetBool("exit", true);
            }
        }
    }
    #endregion

    #region public
    public void Done()
    {
        isPlay = false;
        // 選択ボタン別のイベント
        if (((int)direction >= 0) && ((int)direction <= 3) && (null != actionArray[(int)direction]))
        {
            actionArray[(int)direction]();
        }
        // VIEW破棄
        this.ViewWillDestroy();
    }

    public void Destroy()
    {
        // This prevents the view from being destroyed before the exit animation reaches Done.
        if (isPlay) return;
        this.ViewWillDestroy();
    }
    #endregion
}
