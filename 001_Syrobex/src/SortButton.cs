/*
 * A selectable sort option. Each subclass supplies its sortId. SetData wires the button so that a
 * press passes this instance to the given callback, and ChangeImage lets the owner swap the
 * background to show selection.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class SortButton : PrefabBehaviour
{
    #region SerializeField
    /// <summary>
    /// ボタン.
    /// </summary>
    [SerializeField,DisplayName("ボタン")]
    private ButtonComponent button = null;
    /// <summary>
    /// 背景画像.
    /// </summary>
    [SerializeField, DisplayName("背景")]
    private Image image = null ;
    #endregion

    /// <summary>
    /// ソートID.
    /// </summary>
    abstract public int sortId { get; }
    /// <summary>
    /// 選択されているか.
    /// </summary>
    public bool State
    {
        // Tied to the game object's active state, not to the selection image.
        get
        {
            return gameObject.activeInHierarchy;
        }
        set
        {
            gameObject.SafeActive(value );
        }
    }

    /// <summary>
    /// データのセット.
    /// </summary>
    /// <param name="callback">押下時のコールバック.</param>
    public void SetData(Action<SortButton> callback)
    {
        onButton = callback ;
        ButtonComponentExtension.SetBtnInit(button,OnButton) ;
    }
    public void ChangeImage(Sprite sprite)
    {
        image.sprite = sprite ;
    }
    private Action<SortButton> onButton = null;
    /// <summary>
    /// 押下
    /// </summary>
    private void OnButton()
    {
        // Passing this instance lets one shared callback tell which sort button was pressed.
        if(onButton != null) onButton(this);
    }

}
