/*
 * Shows one event's banner image and forwards taps on it to a callback supplied at setup, passing
 * the caller's page name and the event data.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class EventBannerDataViewController : PrefabBehaviour
{
    /// <summary> イベントバナーイメージ</summary>
    [SerializeField, DisplayName("イベントバナーイメージ")]
    GameImageView imgBanner;

    /// <summary> イベントボタン </summary>
    [SerializeField, DisplayName("イベントボタン")]
    ButtonComponent btnEvent;


    Action<string, MstEventData> BannerAction;

    /// <summary> イベントデータ</summary>
    MstEventData eventData;

    /// <summary> 呼び出し元のページ名 </summary>
    string pageName = string.Empty;

    /// <summary> バナーを表示させる </summary>
    /// <param name="eventData">表示させたいイベントのデータ</param>
    public void InitDataView(MstEventData eventData, Action<string, MstEventData> _BannerAction, string _pageName)
    {
        // Passing the same event data again returns early, keeping the current image, callback and
        // page name.
        if (this.eventData == eventData)
        {
            return;
        }

        this.eventData = eventData;
        string _bannerPath = string.Format(DEFINE_FILE.EVENT.EVENT_BANNER_FORMAT, eventData.eventId);
        AppDebug.Log("_bannerPath" + _bannerPath, "Develop");
        BannerAction = _BannerAction;
        pageName = _pageName;
        // Texture caching is turned off before the banner loads; its path is built from the event
        // id.
        imgBanner.useTexture2DCash = false;
        imgBanner.LoadImageName(_bannerPath);
        btnEvent.BtnInit(OnBannerButton);
    }

    /// <summary> バナーを押した時の反応 </summary>
    void OnBannerButton()
    {
        BannerAction(pageName, eventData);
    }

}
