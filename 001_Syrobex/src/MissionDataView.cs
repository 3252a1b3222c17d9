/*
 * Shows one live mission row. InitMissionView picks a background and a detail group by mission
 * type, shows the first reward either as an item or as an unlocked live's difficulty button, and
 * sets the stored clear state on the stamp animator. PlayStumpAnim is called later by the group
 * view to play the stamp for a mission that has just been cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// リストのミッション一つ分のView
/// </summary>
public class MissionDataView : PrefabBehaviour
{
    /// <summary>
    /// クリア時
    /// </summary>
    [SerializeField]
    [Header("クリア表示用アニメータ")]
    private Animator stumpAnimator;

    /// <summary>
    /// 共通背景
    /// </summary>
    [SerializeField]
    private Image imgBack;

    /// <summary>
    /// Backgrounds indexed by mission type: 0 for grade, 1 for combo, 2 for play count.
    /// </summary>
    [SerializeField]
    private List<Sprite> spBacks;


    // GradeMissionでのみ使用する部分

    /// <summary>
    /// Grade用の設定
    /// </summary>
    [SerializeField]
    [Header("Grade設定項目")]
    [DisplayName("Grade設定項目のRoot")]
    private GameObject gradeObjectRoot;

    /// <summary>
    /// 必要ScoreText
    /// </summary>
    [SerializeField]
    private Text txtNeedScoreValue;

    /// <summary>
    /// ランクImage
    /// </summary>
    [SerializeField]
    private Image imgRank;

    /// <summary>
    /// ランク用のスプライトリスト
    /// </summary>
    [SerializeField]
    private List<Sprite> spRanks;


    // ComboMissionでのみ使用する部分

    /// <summary>
    /// Combo用の設定
    /// </summary>
    [SerializeField]
    [Header("Combo設定項目")]
    [DisplayName("Combo設定項目のRoot")]
    private GameObject comboObjectRoot;

    /// <summary>
    /// 必要ConboText
    /// </summary>
    [SerializeField]
    private Text txtNeedComboValue;


    // PlayCountMissionでのみ使用する部分

    /// <summary>
    /// カウント用の設定
    /// </summary>
    [SerializeField]
    [Header("Count設定項目")]
    [DisplayName("Count設定項目のRoot")]
    private GameObject countObjectRoot;

    /// <summary>
    /// 必要回数Text
    /// </summary>
    [SerializeField]
    private Text txtNeedCountValue;


    // 報酬View

    /// <summary>
    /// 報酬情報
    /// </summary>
    [SerializeField]
    [Header("報酬情報")]
    private ItemDataView rewardItemView;

    /// <summary>
    /// LiveDifficultyButton
    /// </summary>
    [SerializeField]
    private LiveDifficultyButton liveDifficulty;


    /// <summary>
    /// ミッションの表示設定
    /// </summary>
    /// <param name="missionData">データ</param>
    /// <param name="mstLive">ライブ全般情報</param>
    /// <param name="isCleared">クリア時か？</param>
    public void InitMissionView(MstLiveMissionData missionData,MstLiveData mstLive,bool isCleared)
    {
        // ミッション項目設定
        switch (missionData.missionType)
        {
            case AppDefine.MISSION_TYPE.GRADE:
                imgBack.sprite = spBacks[0];
                gradeObjectRoot.SafeActive(true);
                AppDefine.LIVE_RANK liveRank = missionData.liveRank;
                // Rank sprites start at the rank whose value is 2, and ranks past the end of the
                // list reuse the last sprite. For example, with four sprites, rank value 7 gives
                // index 5, which is clamped to 3.
                int imageIndex = (int)liveRank - 2;
                if (imageIndex >= spRanks.Count)
                {
                    imageIndex = spRanks.Count - 1;
                }
                imgRank.sprite = spRanks[imageIndex];
                // The needed score comes from the live's per-rank table, not from the mission's
                // value.
                txtNeedScoreValue.SetLabel(mstLive.needGradeScoreData[liveRank].ToString());
                break;

            case AppDefine.MISSION_TYPE.COMBO:
                imgBack.sprite = spBacks[1];
                comboObjectRoot.SafeActive(true);
                // For combo and play-count missions, the mission's own value is the target shown.
                txtNeedComboValue.SetLabel(missionData.value.ToString());
                break;

            case AppDefine.MISSION_TYPE.PLAY_COUNT:
                imgBack.sprite = spBacks[2];
                countObjectRoot.SafeActive(true);
                txtNeedCountValue.SetLabel(missionData.value.ToString());
                break;
        }

        // 報酬情報設定
        if (missionData.missionRewardList.Count > 0)
        {
            // 一つ目データで仮設定
            var rewardData = missionData.missionRewardList[0];
            // Both reward views are hidden first so that only the one matching the reward type
            // appears. Any other reward type leaves both hidden.
            rewardItemView.Disable();
            liveDifficulty.Disable();
            switch (rewardData.rewardType)
            {
                // アイテム系
                case AppDefine.REWARD_TYPE.GET_ITEM:
                    rewardItemView.ViewWillApper();
                    rewardItemView.InitItemData(rewardData);
                    break;

                    // リリース
                case AppDefine.REWARD_TYPE.MUSIC_RELEASE:
                    liveDifficulty.ViewWillApper();
                    // For a music release reward, rewardId is used as the live's key in master
                    // data.
                    var liveData = Cache.mst.live[rewardData.rewardId];
                    liveDifficulty.InitDifficultyButton(liveData);
                    break;
            }
        }
        // isClear reflects the stored clear state. PlayStumpAnim sets the separate isNew flag for
        // missions cleared just now.
        stumpAnimator.SetBool("isClear", isCleared);
    }

    /// <summary>
    /// クリア演出用アニメーション切り替え
    /// </summary>
    public void PlayStumpAnim()
    {
        stumpAnimator.SetBool("isNew",true);
    }

}
