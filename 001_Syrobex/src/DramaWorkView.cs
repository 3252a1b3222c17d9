/*
 * Shows one work tile in the story work list. InitView loads the work's logo as the background,
 * shows the new badge and binds the button to a tap handler that passes this view to the caller's
 * action. Each time the view is about to appear, its background loop restarts at a random point.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// ストーリー選択用シリーズView
/// </summary>
public class DramaWorkView : PrefabBehaviour
{

    #region Member variable (SerializeField)

    /// <summary>newアイコン</summary>
    [SerializeField, DisplayName("newアイコン")]
    GameObject newIcon;
    /// <summary>viewタップ</summary>
    [SerializeField, DisplayName("Button")]
    ButtonComponent btnViewTap = null;
    /// <summary>背景</summary>
    [SerializeField, DisplayName("背景")]
    GameImageView bgImage;
    /// <summary>背景アニメーター</summary>
    [SerializeField, DisplayName("アニメーター")]
    Animator bgAnimator;

    #endregion

    #region Member variable

    public MstMainStoryWorkData workData;

    /// <summary>タップアクション</summary>
    private Action<DramaWorkView> tapAction;

    #endregion

    #region Function

    private void Awake()
    {
        isAutoInActive = true;
    }

    protected override void ViewActionWillApper()
    {
        //ループ位相をランダムにする
        float rate = UnityEngine.Random.Range(0f, 1f);
        if (null != bgAnimator)
        {
            bgAnimator.Play("DramaWorkWaiting", -1, rate);
        }

        base.ViewActionWillApper();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void InitView(ReleasedMainStoryWorkData data, Action<DramaWorkView> _tapAction)
    {
        // Without data the tile is left unchanged.
        if (data == null)
        {
            return;
        }
        
        workData = data.workData;
        
        if (null != bgImage)
        {
            bgImage.LoadImageName(workData.logoResource);
        }

        if (null != newIcon)
        {
            newIcon.SafeActive(data.isNew);
        }

        btnViewTap.SetBtnInit(OnViewTapped);

        // A null action keeps the previous one.
        if (_tapAction != null)
        {
            tapAction = _tapAction;
        }
    }

    #endregion

    #region UnityAction

    /// <summary>
    /// 背景ボタンタップイベント
    /// </summary>
    void OnViewTapped()
    {
        if(tapAction != null)
        {
            tapAction(this);
        }
    }

    #endregion
}
