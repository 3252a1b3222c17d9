/*
 * Drives one costume selection button. SetData shows the label matching the index, stores the
 * costume id and index, and picks centre or side artwork for the off, on and gray-out images. It
 * then hooks the button's done action to OnPushButton. A tap reports the stored id and index
 * through the callback once, and sets the button's State to on so later taps do nothing until
 * something else clears it. SetGrayOut only toggles the overlay image.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class CardCostumeChangeButton : PrefabBehaviour
{
    public enum BUTTON_TYPE
    {
        LEFT,
        CENTER,
        RIGHT
    }

    [SerializeField] [DisplayName("ボタンOFFの素材 左右")] private Sprite btnOffLeftRight;
    [SerializeField] [DisplayName("ボタンOFFの素材 中央")] private Sprite btnOffCenter;
    [SerializeField] [DisplayName("ボタンONの素材 左右")] private Sprite btnOnLeftRight;
    [SerializeField] [DisplayName("ボタンONの素材 中央")] private Sprite btnOnCenter;
    [SerializeField] [DisplayName("OFF")] private Image imgOff;
    [SerializeField] [DisplayName("ON")] private Image imgOn;
    [SerializeField] [DisplayName("ボタン")] public ButtonComponent buttonComponent;
    [SerializeField] [DisplayName("ボタン文言List")] private List<GameObject> gmoButtonTextList;
    [SerializeField] [DisplayName("グレーアウト")] private Image imgButtonGrayOut;
    /// <summary>
    /// Receives (costumeId, costumeNo) on a tap. It stays null until SetData gets past its null
    /// check, and OnPushButton does nothing while it is null.
    /// </summary>
    private Action<int, int> callback;
    private int costumeId;
    public int costumeNo { get; private set; }

    /// <summary>
    /// ボタンのデータ
    /// </summary>
    public void SetData(int index, int costumeId, BUTTON_TYPE type, Action<int, int> callback)
    {
        // With no label list the method stops before storing anything, so the button keeps no
        // callback and taps are ignored.
        if (gmoButtonTextList == null)
        {
            return;
        }
        // Only the label whose position equals index is shown. For example, index 1 in a list of
        // three hides labels 0 and 2, and an index outside the list hides all of them.
        for (int i = 0; i < gmoButtonTextList.Count; i++)
        {
            gmoButtonTextList[i].SafeActive(i == index);
        }
        this.callback = callback;
        this.costumeId = costumeId;
        this.costumeNo = index;
        switch (type)
        {
            case BUTTON_TYPE.CENTER:
                imgOff.sprite = btnOffCenter;
                imgOn.sprite = btnOnCenter;
                imgButtonGrayOut.sprite = btnOffCenter;
                break;
            case BUTTON_TYPE.LEFT:
                imgOff.sprite = btnOffLeftRight;
                imgOn.sprite = btnOnLeftRight;
                imgButtonGrayOut.sprite = btnOffLeftRight;
                // LEFT reuses the side artwork mirrored by a negative X scale; RIGHT uses it as
                // drawn.
                imgOff.transform.SetLocalScaleX(-1.0f);
                imgOn.transform.SetLocalScaleX(-1.0f);
                imgButtonGrayOut.transform.SetLocalScaleX(-1.0f);
                break;
            case BUTTON_TYPE.RIGHT:
                imgOff.sprite = btnOffLeftRight;
                imgOn.sprite = btnOnLeftRight;
                imgButtonGrayOut.sprite = btnOffLeftRight;
                break;
            default:
                break;
        }
        buttonComponent.SetBtnInit(BtnOption.GetDone(OnPushButton));
    }

    /// <summary>
    /// コスチューム選択ボタンをタッチした時の挙動
    /// </summary>
    public void OnPushButton()
    {
        // State serves as a selected flag. It is set before the callback runs, so a second tap on
        // a button that is already on is ignored.
        if ((callback != null) && (buttonComponent.State == false))
        {
            buttonComponent.State = true;
            callback(costumeId, costumeNo);
        }
    }

    /// <summary>
    /// ボタンのグレーアウト設定
    /// </summary>
    /// <param name="isGrayOut">グレーアウト状態か</param>
    public void SetGrayOut(bool isGrayOut)
    {
        imgButtonGrayOut.gameObject.SafeActive(isGrayOut);
    }
}
