/*
 * Capture view that composes the user's home screen for a Twitter campaign image and saves it
 * under the Twitter image path. InitCaptureView shows or hides the campaign frame, loads the home
 * background and both welcome characters, enables the layout group, resets the frame counter and
 * queues the frame download, calling actPrepped from the download callback. Update waits until the
 * frame image has stopped loading, freezes the layout, raises the front character, and after
 * enough frames calls Capture once.
 */
using UnityEngine;

public class TwitterCaptureCampaign : CaptureView
{
    private bool isLoadingImage
    {
        get
        {
            // Loading is judged only from frameImage.isAccess. With no frame image, the capture is
            // never held back.
            if (frameImage != null && frameImage.isAccess == true)
            {
                return true;
            }
            return false;
        }
    }

    protected override string saveTempFilePath
    {
        get
        {
            return AppDefine.TWITTER.GET_IMAGE_PATH;
        }
    }

    protected override string saveTempFileName
    {
        get
        {
            return "twitter_cap.png";
        }
    }

    [SerializeField] [DisplayName("フレーム画像")] private GameImageView frameImage;
    [SerializeField] [DisplayName("お出迎え背景")] private GameImageView welcomeBackground;
    [SerializeField] [DisplayName("お出迎えキャラ左")] private WelcomeCharctorView welcomeCharaViewLeft;
    [SerializeField] [DisplayName("お出迎えキャラ右")] private WelcomeCharctorView welcomeCharaViewRight;
    [SerializeField] private UnityEngine.UI.LayoutGroup layoutGroup;

    private int waitFrame = 2;
    private int nowFrame = 0;
    public override void InitCaptureView(System.Action actPrepped)
    {
        var campaignData = Cache.user.param.twitterCampaignData;

        // Without campaign data or a frame resource, the frame is hidden and nothing is queued for
        // download below.
        if (campaignData == null || string.IsNullOrEmpty(campaignData.imageResource) == true)
        {
            frameImage.SafeActive(false);
        }
        else
        {
            frameImage.SafeActive(true);
            frameImage.LoadImage(DEFINE_FILE.IMAGE_TYPE.TWITTER_CAMPAIGN_FRAME, campaignData.imageResource);
        }

        var mstItemData = Cache.mst.GetItemData(Cache.user.param.backgroundItemId);
        if(mstItemData != null)
        {
            welcomeBackground.LoadImageName(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.HOME_BACKGROUND], mstItemData.resource));
        }

        if (welcomeCharaViewLeft != null)
        {
            // An item id of 0 means no welcome card, so that side is hidden.
            if (Cache.user.param.welcomeLeftCardItemId != 0)
            {
                welcomeCharaViewLeft.gameObject.SetActive(true);

                welcomeCharaViewLeft.UpdateCharaImage(Cache.user.param.welcomeLeftCard);
            }
            else
            {
                welcomeCharaViewLeft.gameObject.SetActive(false);
            }
        }

        if (welcomeCharaViewRight != null)
        {
            if (Cache.user.param.welcomeRightCardItemId != 0)
            {
                welcomeCharaViewRight.gameObject.SetActive(true);

                welcomeCharaViewRight.UpdateCharaImage(Cache.user.param.welcomeRightCard);
            }
            else
            {
                welcomeCharaViewRight.gameObject.SetActive(false);
            }
        }

        if (layoutGroup != null)
        {
            // The layout group is enabled here so it arranges the new content. Update disables it
            // again before capture.
            layoutGroup.enabled = true;
        }

        nowFrame = 0;

        var keeper = new ResourceDownLoad((_keeper) =>
        {
            // actPrepped is called without a null check, so callers have to pass one.
            actPrepped();
        });
        if (campaignData != null && string.IsNullOrEmpty(Cache.user.param.twitterCampaignData.imageResource) == false)
        {
            string format = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.TWITTER_CAMPAIGN_FRAME];
            string fileName = string.Format(format, Cache.user.param.twitterCampaignData.imageResource);
            keeper.AddImage(fileName, ensureLoaded: false, isTempCache: false);
        }
        ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(keeper, Access.LOADER_TYPE.Normal, Access.LOADER_TYPE.DownloadProgress);
    }

    void Update()
    {
        if (this.isSave == false && isLoadingImage == false)
        {
            if (layoutGroup != null)
            {
                layoutGroup.enabled = false;
            }

            if (null != welcomeCharaViewLeft && null != welcomeCharaViewRight)
            {
                // Moving a character to the last sibling draws it over the other one, following
                // the user's stored front setting. This repeats each frame until the capture.
                if (AppKvsManager.user.WelcomeLeftCharaFront)
                {
                    welcomeCharaViewLeft.transform.SetAsLastSibling();
                }
                else
                {
                    welcomeCharaViewRight.transform.SetAsLastSibling();
                }
            }

            // With waitFrame 2 and nowFrame reset to 0, Capture runs on the fourth Update after
            // loading ends, and isSave then stops further runs.
            if (nowFrame > waitFrame)
            {
                Capture();
            }
            else
            {
                nowFrame++;
            }
        }
    }
}
