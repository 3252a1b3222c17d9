/*
 * Shows one episode tile in the story episode list. The three InitView overloads all end in the
 * MstMainStoryData version. That version stores the episode and its released and received flags,
 * sets the title, number and lock text, then calls ViewUpdate to sync the badges and background.
 * The event overload then replaces the lock text with the remaining lap count and turns off
 * raycasts on locked tiles. UpdateEpisodeInfo only changes the flags, so ViewUpdate must follow
 * for the tile to show them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// ストーリー選択用話View
/// </summary>
public class DramaEpisodeView : PrefabBehaviour
{
    #region Property
    
    /// <summary>解放済みフラグ</summary>
    public bool isRelease { get; private set; }
    /// <summary>受け取り済みフラグ</summary>
    public bool isReceived { get; private set; }

    #endregion

    #region Member variable (SerializeField)

    /// <summary>話No</summary>
    [SerializeField, DisplayName("話No")]
    Text txtEpisodeNo;
    /// <summary>話タイトル</summary>
    [SerializeField, DisplayName("話タイトル")]
    Text txtTitle;
    /// <summary>newアイコン</summary>
    [SerializeField, DisplayName("newアイコン")]
    GameObject newIcon;
    /// <summary>未解放アイコン</summary>
    [SerializeField, DisplayName("未解放アイコン")]
    GameObject lockedIcon;
    /// <summary>DLアイコン</summary>
    [SerializeField, DisplayName("DLアイコン")]
    GameObject DLIcon;
    /// <summary>viewタップ</summary>
    [SerializeField, DisplayName("viewタップ")]
    ButtonComponent btnViewTap = null;
    /// <summary>背景</summary>
    [SerializeField, DisplayName("背景")]
    GameImageView bgImage;
    /// <summary>未解放時の文言</summary>
    [SerializeField, DisplayName("未解放時文言")]
    Text txtLock;

    [SerializeField]
    Graphic[] grArray;

    #endregion

    #region Member variable

    public MstMainStoryData episodeData;
    public ReleasedMainStoryData releasedData;

    /// <summary>タップアクション</summary>
    private Action<DramaEpisodeView> tapAction;

    /// <summary>
    /// Sprite the background holds right after Init in Awake, before any image is loaded. Locked
    /// episodes show it instead of their icon.
    /// </summary>
    private Sprite defaultSprite;

    #endregion

    #region Function

    void Awake()
    {
        btnViewTap.SetBtnInit(OnViewTapped);
        if (null != bgImage)
        {
            bgImage.Init();
            defaultSprite = bgImage.GetSprite();
        }
    }

    /// <summary>
    /// Turns hit-testing of every listed graphic on or off; null entries are skipped.
    /// </summary>
    void SetRaycastTarget(bool flag)
    {
        foreach (Graphic graphic in grArray)
        {
            if (null != graphic)
            {
                graphic.raycastTarget = flag;
            }
        }
    }

    public void InitView(ReleasedMainStoryData data, Action<DramaEpisodeView> _tapAction)
    {
        releasedData = data;
        InitView(data.mainStoryData, data.released, data.received, _tapAction);
    }

    public void InitView(MstEventStory eventData, ReleasedMainStoryData data, int lap, Action<DramaEpisodeView> _tapAction)
    {
        // A null released record counts as neither released nor received.
        InitView(eventData.mainStoryData, data != null && data.released, data != null && data.received, _tapAction);
        // Laps still needed, e.g. eventPt 5 and lap 3 give "あと2周". This runs after the core
        // InitView, so it replaces the default lock text set there.
        int restCount = eventData.eventPt - lap;
        txtLock.SetLabel(string.Format("あと{0}周", restCount));
        // Locked event episodes have raycasts turned off on the listed graphics.
        SetRaycastTarget(isRelease);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void InitView(MstMainStoryData data, bool released, bool received, Action<DramaEpisodeView> _tapAction)
    {
        // With no master data nothing is changed, so earlier flags and labels stay.
        if (data == null)
        {
            return;
        }

        episodeData = data;
        isRelease = released;
        isReceived = received;
        tapAction = _tapAction;

        txtTitle.SetLabel(episodeData.title);
        // E.g. orderNo 3 gives "3話"; the label is hidden when orderNo is 0 or less.
        txtEpisodeNo.SetLabel(episodeData.orderNo + "話");
        txtEpisodeNo.gameObject.SafeActive(episodeData.orderNo > 0);
        txtLock.SetLabel(AppTextData.GetText("Drama", 1105));
        
        if (isRelease)
        {
            bgImage.LoadImageName(episodeData.iconResource);
        }
        else
        {
            bgImage.SetSprite(defaultSprite);
        }

        ViewUpdate();
    }

    /// <summary>
    /// 更新
    /// </summary>
    public override void ViewUpdate()
    {
        if (null != newIcon)
        {
            // The new badge shows only for a released episode that is not yet received.
            if (!isReceived && isRelease)
            {
                newIcon.SetActive(true);
            }
            else
            {
                newIcon.SetActive(false);
            }
        }

        if (isRelease)
        {
            lockedIcon.SetActive(false);
            bgImage.LoadImageName(episodeData.iconResource);
        }
        else
        {
            lockedIcon.SetActive(true);
            bgImage.SetSprite(defaultSprite);
        }

        // The download icon is always hidden here.
        if (null != DLIcon)
        {
            DLIcon.SetActive(false);
        }

    }

    public void UpdateEpisodeInfo(ReleasedMainStoryData data)
    {
        isRelease = data.released;
        isReceived = data.received;
    }

    #endregion

    #region UnityAction

    /// <summary>
    /// 背景ボタンタップイベント
    /// </summary>
    void OnViewTapped()
    {
        if (tapAction != null)
        {
            tapAction(this);
        }
    }

    #endregion
}
