/*
 * Shows the two title slots at the top of the panel, index 0 and 1. Each slot loads its image from
 * the title's path or falls back to a default sprite. SetData fills both from the user's current
 * titles, and SetDegree redraws one slot by master id.
 */
using UnityEngine;

/// <summary>
/// 称号リストが上にあるView
/// </summary>
public class DegreeView : MonoBehaviour
{
    /// <summary>
    /// 称号と飾り枠
    ///0 = 右 上
    ///1 = 左 下
    /// </summary>
    [SerializeField]
    private GameImageView[] imgDegrees;

    /// <summary>
    /// デフォルト称号
    /// </summary>
    [SerializeField, DisplayName("デフォルト称号画像")]
    private Sprite defaultImage;

    /// <summary>
    /// 初期表示
    /// </summary>
    public void SetData(UserParamData data)
    {
        // Starts from the default images so a slot with no title data keeps the default.
        Clear();

        // 称号１
        if (data.degree01Data != null)
        {
            imgDegrees[0].LoadImageName(data.degree01Data.degreePath);
        }

        //称号2
        if (data.degree02Data != null)
        {
            imgDegrees[1].LoadImageName(data.degree02Data.degreePath);
        }
    }

    /// <summary>
    /// 称号変更
    /// </summary>
    public void SetDegree(int index, int id)
    {
        // The default image is set first, so an id with no master data leaves the slot showing the
        // default.
        SetDefaultImage(index);

        if (index >= imgDegrees.Length || index < 0)
        {
            return;
        }

        MstDegreeData data = Cache.mst.GetDegreeData(id);
        if (data != null)
        {
            imgDegrees[index].LoadImageName(data.degreePath);
        }
    }

    public void SetDefaultImage(int index)
    {
        if (index < imgDegrees.Length)
        {
            imgDegrees[index].SetSprite(defaultImage);
        }
    }

    public void Clear()
    {
        for (int i = 0; i < imgDegrees.Length; ++i)
        {
            imgDegrees[i].SetSprite(defaultImage);
        }
    }
}
