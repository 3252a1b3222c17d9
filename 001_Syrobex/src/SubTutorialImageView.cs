/*
 * Page view that shows one tutorial image by file name and calls ResetImage on it when destroyed,
 * so the image is released with the page.
 */
using UnityEngine;

public class SubTutorialImageView : PrefabBehaviour 
{
    /// <summary>
    /// 画像を表示する
    /// </summary>
	[SerializeField] private GameImageView subTutorialImage;

    // 画像ファイル名を設定して表示
    public void InitView(string fileName)
    {
        this.subTutorialImage.LoadImageName(fileName);
    }

    // 画像を解放する
    protected override void OnDestroy()
    {
        if (this.subTutorialImage != null) 
        {
            this.subTutorialImage.ResetImage();
        }
    }
}
