/*
 * Shows one release condition for a story. SetData stores the master and progress records and the
 * select action. It then fills the description, reward item, progress gauge with its current and
 * target values, the animator flags and the live-play button. PlayClearEffect later fires the
 * animator's play trigger, and pressing the live-play button hands the master record to the select
 * action.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
/// <summary>
/// ストーリー解放条件表示View
/// </summary>
public class DramaReleaseMissionView : PrefabBehaviour
{

    #region Member variable (SerializeField)

    [SerializeField] Text txtMissionDescription;        //ミッション説明文
    [SerializeField] ItemDataView rewardItemView;       //報酬アイテム
    [SerializeField] Image degreeImage;                    //ゲージ表示用Image
    [SerializeField] Text txtNowValue;                  //ゲージ現在値
    [SerializeField] Text txtMaxValue;                  //ゲージ最大値
    [SerializeField] Animator animator;                 //animator
    [SerializeField] ButtonComponent btnLivePlay;       //ライブ再生ボタン

    #endregion

    #region Member variable

    private MstMainStoryReleaseMissionData mstData;
    private SpDramaReleaseMissionData missionData;
    private Action<MstMainStoryReleaseMissionData> selectAction;

    #endregion

    #region Function

    void Awake()
    {
        btnLivePlay.SetBtnInit(OnPushLivePlay);
    }

    public void SetData(
        MstMainStoryReleaseMissionData _mstData,
        SpDramaReleaseMissionData _missionData,
        Action<MstMainStoryReleaseMissionData> _selectAction,
        bool isPlayEffectAfter,
        bool isProgressMission
    )
    {

        mstData = _mstData;
        missionData = _missionData;
        selectAction = _selectAction;

        //解放文言
        txtMissionDescription.SetLabel(missionData.strReleaseText);
        //報酬アイテム
        rewardItemView.InitItemData(mstData.rewardItem, mstData.rewardItemCnt, null, null);

        //ゲージ部分
        if (degreeImage != null)
        {
            // Ratio of progress to target, e.g. 3 of 5 gives 0.6. Image.fillAmount clamps it to
            // 0–1, so progress past the target shows a full gauge.
            float fillAmount = ((float)missionData.missionValue / (float)mstData.conditionValue);
            degreeImage.fillAmount = fillAmount;
        }

        txtNowValue.SetLabel(missionData.missionValue);
        txtMaxValue.SetLabel(mstData.conditionValue);

        //animater
        if (animator != null)
        {
            animator.SetBool("is_cleared", missionData.isCleard);

            //アニメーション中はまだis_receivedはfalseしたくないので、
            //さらにis_received_beforeがfalseだったら、 animatorにtrueを渡すように
            animator.SetBool("is_playeffect"
                , missionData.isReceived
                && !missionData.isReceivedBefore
                && isPlayEffectAfter);
        }

        if (btnLivePlay != null)
        {
            // The button is usable and enabled only for the mission in progress. It is shown only
            // when no effect is to play afterwards.
            btnLivePlay.State = isProgressMission;
            btnLivePlay.enabled = isProgressMission;
            btnLivePlay.SafeActive(!isPlayEffectAfter);
        }
    }

    public void PlayClearEffect()
    {
        if (animator != null)
        {
            AppDebug.Log("PlayClearEffect", "Develop");
            animator.SetTrigger("play");
        }
    }

    /// <summary>
    /// ライブ再生ボタン押下
    /// </summary>
    private void OnPushLivePlay()
    {
        // The action receives the master record, not the progress record.
        if(selectAction != null)
        {
            selectAction(mstData);
        }
    }

    /// <summary>
    /// Plays the given SE ID through the audio manager under the panel cache type.
    /// </summary>
    public void AnimPlaySe(int seId)
    {
        AppAudioManager.PlaySE(seId, Cache.CACHE_TYPE.PANEL);
    }

    #endregion
}
