/*
 * Captures the studio panel's scene for Twitter by borrowing that panel's root object.
 * InitCaptureView moves the root under trnCopyRoot and gives it this view's layer, remembering its
 * old parent and layer. It then runs the callback and sizes the capture to the main canvas. Update
 * waits a few frames, calls Capture, and moves the root back.
 */
using UnityEngine;
using Syrobex;

public class TwitterCaptureStudio : CaptureView
{
    #region 公開プロパティ
    /// <summary>保存する一時ファイルパス  </summary>
    protected override string saveTempFilePath { get { return AppDefine.TWITTER.GET_IMAGE_PATH; } }
    /// <summary>保存する一時ファイル名(例.twittercap.jpg)  </summary>
    protected override string saveTempFileName { get { return "twitter_cap.png"; } }
    #endregion 公開プロパティ

    #region 変数
    /// <summary>キャプチャ用オブジェクト(RectTransform必須)  </summary>
    [SerializeField]
    private Transform trnCopyRoot;
    #endregion 変数

    private int nowFrame = 0;
    private int preLayer = 0;
    private Transform trnStudioRoot;
    private Transform trnPreParent;
    private int waitFrame = 2;

    #region 公開メソッド
    /// <summary>
    /// キャプチャビューの初期化
    /// </summary>
    /// <param name="actPrepped">初期化完了時のアクション</param>
    public override void InitCaptureView(System.Action actPrepped)
    {
        var controller = PageManager.GetCurrentPanel<StudioPanelController>();
        if(controller != null && controller.trnStudioRoot != null)
        {
            // The saved layer and parent are what Update restores; with no panel or root nothing
            // is moved and nothing is restored.
            this.trnStudioRoot = controller.trnStudioRoot;
            this.preLayer = this.trnStudioRoot.gameObject.layer;

            this.trnPreParent = this.trnStudioRoot.parent;
            // Passing false keeps the root's local position, rotation and scale under the new
            // parent.
            trnStudioRoot.SetParent(this.trnCopyRoot, false);

            this.trnStudioRoot.gameObject.SetLayer(this.gameObject.layer);
        }

        actPrepped();

        var appScene = AppSceneManager.CurrentScene<AppScene>();
        if (appScene != null && appScene.mainCanvas != null)
        {
            var rectTrans = appScene.mainCanvas.transform as RectTransform;
            if(rectTrans != null)
            {
                // sizeDelta is truncated, so a width of 750.6 becomes 750.
                ChangeCaptureSize((int)rectTrans.sizeDelta.x, (int)rectTrans.sizeDelta.y);
            }
        }
    }
    #endregion 公開メソッド

    private void Update()
    {
        // 保存中
        if (isSave == true)
        {
            return;
        }

        if (this.nowFrame <= this.waitFrame)
        {
            // With waitFrame 2, capture happens on the fourth Update that is not saving.
            this.nowFrame++;
            return;
        }
        
        Capture();

        if (this.trnStudioRoot != null)
        {
            // The reference is kept, so each later Update that captures restores the same layer
            // and parent again.
            this.trnStudioRoot.gameObject.SetLayer(this.preLayer);
            this.trnStudioRoot.SetParent(this.trnPreParent, false);
        }
    }
}
