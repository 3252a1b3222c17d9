/*
 * Shows a panel mission hint made of a message, a labelled button and an optional icon. SetData
 * fills these parts, widens the button background to fit its text, and binds the close button so
 * that it hides the modal and then calls onDecide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelMissionHintModal : ModalController
{
    [SerializeField]
    private Image btnImage;
    [SerializeField]
    private Text btnText;
    [SerializeField]
    private ButtonComponent btnNextPage;
    [SerializeField]
    private Image imgIcon;
    [SerializeField]
    private Texture[] iconTextures;

    Action onDecide;
    PanelMissionData data;

    // パネルミッションの台詞はどこにも指定されていないので、この指定辺は微調整で
    const int MARGIN = 80;
    float defaultButtonSize;
    int textLength;

    public void SetData(PanelMissionData data, string msg, string buttonText, Action onDecide, int iconId = -1)
    {
        this.data = data;
        this.onDecide = onDecide;
        message = msg;
        btnText.text = buttonText;
        textLength = buttonText.Length;
        // The current width is taken as the minimum width that SetMessageImageSize will not shrink
        // below.
        defaultButtonSize = btnImage.rectTransform.sizeDelta.x;
        btnImage.gameObject.SetActive(!string.IsNullOrEmpty(buttonText));
        // An iconId of -1 hides the icon. An id beyond the texture array leaves the icon visible
        // without setting a new image.
        imgIcon.gameObject.SetActive(!(iconId == -1));
        if (imgIcon.gameObject.activeSelf && iconTextures.Length > iconId)
        {
            imgIcon.SetImage(iconTextures[iconId]);
            SetImageSize(iconTextures[iconId]);
        }

        // onDecide is called without a null check, so callers must pass an action.
        btnNextPage.BtnInit(new BtnOption("閉じる", 1, () =>
        {
            HideModal(() => { onDecide(); });
        }));

        SetMessageImageSize();
    }

    public override void AnimOpened()
    {
        base.AnimOpened();
    }

    private void SetMessageImageSize()
    {
        // Example: 5 characters at font size 24 gives 120, plus 80 margin, for 200. If the minimum
        // width is 240, the width stays 240.
        var tempSize = textLength * btnText.fontSize;
        float textSize = tempSize + MARGIN;
        if (textSize < defaultButtonSize)
            textSize = defaultButtonSize;

        btnImage.rectTransform.sizeDelta = new Vector2(textSize, btnImage.rectTransform.sizeDelta.y);

        // When there is no icon, the label moves left by the icon's width to fill the empty space.
        if (!imgIcon.gameObject.activeSelf)
        {
            btnText.rectTransform.localPosition = new Vector2(btnText.rectTransform.localPosition.x - imgIcon.rectTransform.sizeDelta.x, btnText.rectTransform.localPosition.y);
        }
    }

    private void SetImageSize(Texture texture)
    {
        // The width is kept and the height is scaled by the texture's aspect. Example: a 100×50
        // texture gives ratio 0.5, so a height of 80 becomes 40.
        float ratio = (float)texture.height / (float)texture.width;
        imgIcon.rectTransform.sizeDelta = new Vector2(imgIcon.rectTransform.sizeDelta.x, imgIcon.rectTransform.sizeDelta.y * ratio);
    }
}
