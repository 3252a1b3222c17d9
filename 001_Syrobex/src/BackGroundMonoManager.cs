/*
 * Holds the background root and its texture, and SetBackground switches the root on.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackGroundMonoManager : ContentsBehaviour
{

    /// <summary>
    /// 背景自体
    /// </summary>
    public GameObject bgParent;

    /// <summary>
    /// 背景テクスチャ
    /// </summary>
    public RawImage bgTexture;

    public void SetBackground(bool bgDotFlg)
    {
        UtilComponent.SetActive(bgParent, true);
    }


}
