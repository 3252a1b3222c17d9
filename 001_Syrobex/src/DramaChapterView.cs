/*
 * Shows one chapter tile in the story chapter list. InitView copies the chapter master record from
 * the released-chapter data and looks up its work. It then sets the title, chapter number,
 * background icon, new badge and locked shadow. Awake records the title's original Y, so InitView
 * can move the title to Y 0 when the chapter number is hidden and put it back otherwise. A tap on
 * the tile is passed to the caller's action with this view as the argument.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ストーリー選択用章View
/// </summary>
public class DramaChapterView : PrefabBehaviour
{

    #region Member variable (SerializeField)

    /// <summary>何章</summary>
    [SerializeField, DisplayName("何章")]
    Text txtChapter;
    /// <summary>章タイトル</summary>
    [SerializeField, DisplayName("章タイトル")]
    Text txtTitle;
    /// <summary>影</summary>
    [SerializeField, DisplayName("影")]
    GameObject gmoShadow;

    /// <summary>
    /// Title Y captured in Awake. It stays 0 until Awake has run, and InitView restores it for
    /// chapters that show a number.
    /// </summary>
    private float titleBasePosY;
    /// <summary>newアイコン</summary>
    [SerializeField, DisplayName("newアイコン")]
    GameObject newIcon;

    /// <summary>viewタップ</summary>
    [SerializeField, DisplayName("viewタップ")]
    ButtonComponent btnViewTap = null;

    /// <summary>背景</summary>
    [SerializeField, DisplayName("背景")]
    GameImageView bgImage;

    #endregion

    #region Member variable

    public MstMainStoryChapterData chapterData;

    /// <summary>タップアクション</summary>
    private Action<DramaChapterView> tapAction;
    #endregion

    #region UnityEvent

    void Awake()
    {
        if( txtTitle != null && txtTitle.rectTransform != null)
        {
            titleBasePosY = txtTitle.rectTransform.anchoredPosition.y;
        }
    }

    #endregion

    #region Function

    /// <summary>
    /// 初期化
    /// </summary>
    public void InitView(ReleasedMainStoryChapterData data, Action<DramaChapterView> _tapAction)
    {
        if (data == null)
        {
            return;
        }

        chapterData = data.chapterData;

        MstMainStoryWorkData workData = Cache.mst.GetMainStoryWorkData(chapterData.workId);

        // Event works show neither the title nor the chapter number; only the background, badge
        // and shadow are set for them.
        if(workData.isEvent)
        {
            txtTitle.SafeActive(false);
            txtChapter.SafeActive(false);
        }
        else
        {
            txtTitle.SafeActive(true);
            txtTitle.SetLabel(chapterData.title);
            txtChapter.SetLabel(chapterData.chapterNo.ToString());

            // With the number hidden the title is placed at Y 0; otherwise it returns to the
            // captured Y, so a reused tile does not keep a position from its previous chapter.
            if (chapterData.isNotDispChapter)
            {
                txtChapter.SafeActive(false);
                txtTitle.rectTransform.SetAnchorPositionY(0f);
            }
            else
            {
                txtTitle.rectTransform.SetAnchorPositionY(titleBasePosY);
                txtChapter.SafeActive(true);
            }
        }


        bgImage.LoadImageName(chapterData.iconResource);
        
        btnViewTap.SetBtnInit(OnViewTapped);

        // A null action leaves the previously stored action in place.
        if (_tapAction != null)
        {
            tapAction = _tapAction;
        }

        if (null != newIcon)
        {
            newIcon.SafeActive(data.isNew);
        }

        if (null != gmoShadow)
        {
            // The shadow covers chapters that are not yet released.
            gmoShadow.SafeActive(!data.isReleased);
        }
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
