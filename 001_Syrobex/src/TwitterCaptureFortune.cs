/*
 * Builds the picture shared on Twitter for a fortune result. SetFortuneData stores the result,
 * which InitCaptureView then turns into the character image, the luck image and the lucky song
 * name; InitCaptureView also shows or hides a campaign frame. InitCaptureView then resets the
 * frame counter, runs the callback and fixes the capture size. Update captures only when no save
 * is running, the frame image has stopped loading and a few more frames have passed.
 */
using UnityEngine;

public class TwitterCaptureFortune : CaptureView
{
    #region 公開プロパティ
    /// <summary>保存する一時ファイルパス  </summary>
    protected override string saveTempFilePath { get { return AppDefine.TWITTER.GET_IMAGE_PATH; } }
    /// <summary>保存する一時ファイル名(例.twittercap.jpg)  </summary>
    protected override string saveTempFileName { get { return "twitter_cap.png"; } }
    #endregion 公開プロパティ

    #region 変数
    /// <summary>フレームを表示するイメージ  </summary>
    [SerializeField, DisplayName("フレーム画像")]
    private GameImageView frameImage;

    /// <summary>占い結果を表示する領域  </summary>
    [SerializeField, DisplayName("占い結果画像")]
    private GameImageView imgFortuneResult;

    /// <summary>占い運勢を表示する領域  </summary>
    [SerializeField, DisplayName("運勢")]
    private GameImageView imgLuck;

    /// <summary>占いのラッキー楽曲名を表示する領域  </summary>
    [SerializeField, DisplayName("ラッキー楽曲")]
    private UnityEngine.UI.Text txtLuckMusic;
    #endregion 変数

    #region Accessor
    /// <summary>
    /// 他の画像の読み込み中か
    /// </summary>
    /// <value><c>true</c> if is loading image; otherwise, <c>false</c>.</value>
    private bool isLoadingImage
    {
        // Only frameImage's isAccess is checked; the fortune and luck images rely on the extra
        // frames Update waits.
        get
        {
            if (frameImage != null && frameImage.isAccess == true)
            {
                return true;
            }
            return false;
        }
    }
    #endregion Accessor

    /// <summary>運勢占い結果データ </summary>
    private FortuneData fortuneData = null;

    /// <summary>
    /// With waitFrame 2, Update returns while nowFrame is 0, 1 or 2 and captures when it is 3.
    /// </summary>
    private int nowFrame = 0;
    private int waitFrame = 2;

    #region 公開メソッド
    /// <summary>
    /// 運勢占い結果データの設定
    /// </summary>
    /// <param name="fortuneData">運勢占い結果データ</param>
    public void SetFortuneData(FortuneData fortuneData)
    {
        this.fortuneData = fortuneData;
    }

    /// <summary>
    /// キャプチャビューの初期化
    /// </summary>
    /// <param name="actPrepped">初期化完了時のアクション</param>
    public override void InitCaptureView(System.Action actPrepped)
    {
        // キャンペーン画像のロード
        MstTwitterCampaignData campaignData = Cache.user.param.twitterCampaignData;
        // Without a campaign or with an empty resource name the frame is hidden and nothing is
        // requested for it.
        if (campaignData == null || string.IsNullOrEmpty(campaignData.imageResource))
        {
            this.frameImage.SafeActive(false);
        }
        else
        {
            this.frameImage.SafeActive(true);
            this.frameImage.LoadImage(DEFINE_FILE.IMAGE_TYPE.TWITTER_CAMPAIGN_FRAME, campaignData.imageResource);
        }

        // A null result leaves both images and the song label as they were.
        if (fortuneData != null)
        {
            imgFortuneResult.LoadImageName(string.Format(DEFINE_FILE.MELTANIALAND.FORTUNE.FORTUNE_CHARA, fortuneData.fileName));
            imgLuck.LoadImageName(string.Format(DEFINE_FILE.MELTANIALAND.FORTUNE.FORTUNE_LUCK, fortuneData.gradeFileName));
            txtLuckMusic.SetLabel(Cache.mst.GetLiveMusicData(fortuneData.luckyMusicId).musicName);
        }

        // Resetting gives each initialisation a full frame wait before the next capture.
        nowFrame = 0;
        actPrepped();

        var appScene = AppSceneManager.CurrentScene<AppScene>();
        if (appScene != null && appScene.mainCanvas != null)
        {
            var rectTrans = appScene.mainCanvas.transform as RectTransform;
            if (rectTrans != null)
            {
                // The size is always 750x430, applied only when the main canvas has a
                // RectTransform.
                ChangeCaptureSize(750, 430);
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

        // 他の画像読み込み中
        if(this.isLoadingImage == true)
        {
            return;
        }

        // 指定フレームになっていない(次のフレームでは全テクスチャが読み込まれている)
        if (this.nowFrame <= this.waitFrame)
        {
            // The counter only advances after the save and loading checks pass, so the wait starts
            // once loading ends.
            this.nowFrame++;
            return;
        }

        Capture();
    }
}
