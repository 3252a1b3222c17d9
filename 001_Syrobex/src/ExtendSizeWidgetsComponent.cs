using UnityEngine;

/// <summary>
/// サイズ拡張用ウィジットコンポーネント
/// </summary>
public class ExtendSizeWidgetsComponent : ContentsBehaviour
{
    public bool isHorizontal = true;
    public bool isVertical = true;

    void Awake()
    {
        ExtendWidget();
    }

    private void ExtendWidget()
    {
        // The current sizeDelta is replaced once in Awake; the isHorizontal and isVertical fields
        // select the directions to extend.
        Vector2 size = AppMgrs.screen.GetExtendSize(new Vector2(rectTransform.sizeDelta.x, rectTransform.sizeDelta.y), isHorizontal, isVertical);
        rectTransform.sizeDelta = size;
    }
}
