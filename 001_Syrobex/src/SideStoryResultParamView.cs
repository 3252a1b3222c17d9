/*
 * Holds a result row's intimacy and friendship objects as inspector fields; its SetData takes a
 * reward master row and returns at once on null.
 */
using UnityEngine;

public class SideStoryResultParamView : PrefabBehaviour
{

    /// <summary>親密度</summary>
    [SerializeField][DisplayName("親密度")] public GameObject intimacy;
    /// <summary>友好度</summary>
    [SerializeField][DisplayName("友好度")] public GameObject friendship;

    /// <summary>
    /// データの設定
    /// </summary>
    /// <param name="data"></param>
    public void SetData(MstSideStoryRewardData data)
    {
        if (data == null)
        {
            return;
        }
    }
}
