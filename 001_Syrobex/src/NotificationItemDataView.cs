/*
 * Renders one row of the notification list. SetData stores the NotificationData and the click
 * callback, picks the important or normal background sprite from the category, fills the banner
 * and text sections when they exist, and toggles the NEW marker. Awake wires the button to
 * OnButton, which hands this row back to the stored callback. ViewUpdate refreshes only the NEW
 * marker from the stored data.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// お知らせ項目
/// </summary>
public class NotificationItemDataView : PrefabBehaviour{

    [Serializable]
    public class Contents {
        [DisplayName("親オブジェクト")]
        public GameObject gmoParent;

        public void SetActive(bool active) {
            gmoParent.SafeActive(active);
        }
    }

    [Serializable]
    public class BannerContents : Contents {
        [DisplayName("バナー")]
        public GameImageView banner;

        /// <summary>
        /// The parent is shown first. An empty path then hides it again. A non-empty path keeps it
        /// visible and loads the banner as an HTML image resource.
        /// </summary>
        public void SetData(string path) {
            SetActive(true);

            if(string.IsNullOrEmpty(path)) {
                gmoParent.SafeActive(false);
            } else {
                gmoParent.SafeActive(true);
                banner.LoadImageName(path, DEFINE_FILE.RESOURCE_TYPE.HTML_IMAGE);
            }
        }
    }
    [Serializable]
    public class TextContents : Contents {
        public NotificationCategory category;
        [DisplayName("タイトル")]
        public Text titleText;
        [DisplayName("日時")]
        public Text dateText;

        public void SetData(int type, string title, DateTime dateTime) {
            category.SetData(type);
            titleText.SetLabel(title);
            // The ja-JP culture with the "yyyy/MM/dd" pattern gives a four-digit year, then a
            // two-digit month and day, separated by slashes.
            dateText.SetLabel(dateTime.ToString("yyyy/MM/dd", new CultureInfo("ja-JP")));
        }
    }

    [SerializeField, DisplayName("ボタン")] private ButtonComponent button = null;
    [SerializeField, DisplayName("背景")] private Image bgImage = null;
    [SerializeField, DisplayName("通常背景画像")] Sprite normalBGSprite = null;
    [SerializeField, DisplayName("重要背景画像")] Sprite importantBGSprite = null;
    [SerializeField, DisplayName("NEW")] private GameObject gmoNew = null;
    public BannerContents bannerContents;
    public TextContents textContents;

    public NotificationData myData { get; private set; }
    private Action<NotificationItemDataView> callback = null;

    private void Awake() {
        button.SetBtnInit(OnButton);
    }

    /// <summary>
    /// ボタン押したぞ
    /// </summary>
    private void OnButton() {
        // The callback is only set in SetData, so a press before any data is set does nothing.
        if(callback != null) {
            callback(this);
        }
    }

    /// <summary>
    /// データセットアップ
    /// </summary>
    public void SetData(NotificationData data, Action<NotificationItemDataView> cb) {
        myData = data;
        callback = cb;

        // 背景
        if(data.category == (int)(NotificationCategory.Type.Important)) {
            bgImage.sprite = importantBGSprite;
        } else {
            bgImage.sprite = normalBGSprite;
        }

        // Both sections are serializable fields, and either may be null on a given prefab. An
        // empty resource hides the banner without trying to load anything.
        if(bannerContents != null) {
            if(string.IsNullOrEmpty(data.resource)) {
                bannerContents.SetActive(false);
            } else {
                bannerContents.SetData(data.resource);
            }
        }
        if(textContents != null) {
            textContents.SetData(data.category, data.title, data.stDateTime);
        }
        gmoNew.SafeActive(data.isNew);
    }

    /// <summary>
    /// 更新
    /// </summary>
    public override void ViewUpdate() {
        // ViewUpdate can run before SetData. With no stored data there is nothing to refresh.
        if(myData == null) {
            return;
        }

        gmoNew.SafeActive(myData.isNew);
    }
}
