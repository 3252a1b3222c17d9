/*
 * Shows one item from a gasha result and reports, from layer 0 of its animator, whether its reveal
 * animation is before, during or past its end state; the result view polls these flags across its
 * whole list. SetData fills the reward display and featured marker and decides whether AnimPlaySe
 * may play the get-item sound.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EventGashaGetItemDataView : GetItemDataView
{
    [SerializeField, DisplayName("当たり表示")]
    private GameObject gmoFeatured;

    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField, DisplayName("演出アニメーター")]
    private Animator mAnimator;

    [SerializeField, DisplayName("演出終了のStateの名称")]
    private string strEndStateName = "GetItem.Opened";

    [SerializeField, DisplayName("演出中のStateの名称")]
    private string strPlayStateName = "GetItem.Opene";

    private System.Action<GetItemData> pushAction = null;

    private bool isPlaySound = false;

    // 演出中の判定
    public bool isPlayingEffect
    {
        get
        {
            // True whenever the current layer-0 state is anything other than the end state,
            // including states before the reveal starts; with no animator it reports false.
            if (mAnimator != null)
                return !mAnimator.GetCurrentAnimatorStateInfo(0).IsName(strEndStateName);
            return false;
        }
    }

    // Result演出開始前かを確認
    public bool isBeforePlayEffect
    {
        get
        {
            // True while the current layer-0 state is not the named playing state; false when
            // there is no animator.
            if (mAnimator != null)
                return !mAnimator.GetCurrentAnimatorStateInfo(0).IsName(strPlayStateName);
            return false;
        }
    }

    public new void OnDisable()
    {
        if (null != canvasGroup)
        {
            // Alpha drops to zero on disable so a reused view starts hidden until it is shown
            // again.
            canvasGroup.alpha = 0;
        }
    }

    public void SetData(GetItemData data, bool _isPlaySound = false)
    {
        isPlaySound = _isPlaySound;
        InitRewardData(data);

        gmoFeatured.SafeActive(data.isFeatured);
    }

    public void AnimPlaySe()
    {
        if (!isPlaySound)
        {
            return;
        }

        AppAudioManager.PlaySE(DEFINE_SE.GET_ITEM, Cache.CACHE_TYPE.PANEL);
    }
}
