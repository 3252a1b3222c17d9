/*
 * A button whose Done plays its sound effect unless it has no target page or panel, or a scene
 * transition is in progress.
 */
using UnityEngine;

/// <summary>
/// 押下時に指定のページ、パネルに遷移するボタン
/// </summary>
public class JumpComponent : ButtonComponent
{
    public int pageId;
    public string pageParam;
    public int panelId;
    public string panelParam;
    // フェードするか(trueならフェードする)
    public bool isFade = true;

    public override void Done()
    {
        // A nonzero id on either side counts as a target.
        if ((this.pageId == 0) &&
            (this.panelId == 0))
        {
            // 遷移先未設定
            return;
        }

        if (AppMgrs.scene.isProcess)
        {
            // 遷移中
            return;
        }

        // SE再生
        PlaySe();
    }
}
