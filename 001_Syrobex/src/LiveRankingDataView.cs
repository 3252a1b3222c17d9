/*
 * Fills one row of a live ranking list from a LiveUserRankingApiData record. It switches the top,
 * normal and out-of-rank decorations and the per-place ranker objects, and writes the place, name,
 * user rank and score. It also shows the player's avatar and two degrees. The avatar view is
 * loaded under avatorRoot on first use and reused when the row is filled again. The select button
 * hands the stored record to the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiveRankingDataView : PrefabBehaviour
{
    [SerializeField]
    private Text txtRanking;

    [SerializeField]
    private Text txtUserName;

    [SerializeField]
    private Text txtUserRank;

    [SerializeField]
    private Text txtScore;

    [SerializeField]
    private GameObject[] gmoRankers;

    [SerializeField]
    private GameObject gmoTopRank;

    [SerializeField]
    private GameObject gmoNormalRank;

    [SerializeField]
    private GameObject gmoOutRank;

    [SerializeField]
    private Transform avatorRoot;

    [SerializeField]
    private ButtonComponent buttonSelect;
    /// <summary>
    /// Not serialized, so it stays null until the prefab load below completes; after that, later
    /// calls take the first avatar branch and reuse it.
    /// </summary>
    private AvatarImageDataView avatarView;

    [SerializeField]
    private DegreeView degreeView;

    private LiveUserRankingApiData rankerData;
    private System.Action<LiveUserRankingApiData> selectAction;


    /// <summary>
    /// selAction is optional; when it is null, pushing the button calls nothing.
    /// </summary>
    public void InitRankingInfo(LiveUserRankingApiData rankData, System.Action<LiveUserRankingApiData> selAction = null)
    {
        // A null record returns before any field or view is touched, so the row keeps what it
        // showed before.
        if (null == rankData)
        {
            return;
        }

        rankerData = rankData;
        selectAction = selAction;

        if (buttonSelect != null)
        {
            buttonSelect.SetBtnInit(OnPushedButton);
            buttonSelect.enabled = true;
            ButtonScaler tmpScaler = buttonSelect.GetComponent<ButtonScaler>();
            if (null != tmpScaler)
            {
                tmpScaler.enabled = true;
            }
        }

        // A ranking of 0 or below means the player is outside the ranking. Such a value is kept
        // out of the top-three test below, so only the out-of-rank object becomes active
        // and the place number is hidden.
        bool isOutRank = rankData.ranking <= 0;
        //圏外以外
        bool isTopRank = !isOutRank && rankData.ranking <= 3;

        gmoTopRank.SafeActive(isTopRank);
        // An out-of-rank row is never top, so it shows the normal frame together with the
        // out-of-rank object; e.g. ranking 0 activates both gmoNormalRank and gmoOutRank.
        gmoNormalRank.SafeActive(!isTopRank);
        gmoOutRank.SafeActive(isOutRank);

        // Only the object at index ranking minus one is active; e.g. ranking 2 activates
        // gmoRankers[1], while ranking 0 or one above the array length activates none.
        for (int i = 0; i < gmoRankers.Length; i++)
        {
            gmoRankers[i].SafeActive(rankData.ranking == (i + 1));
        }

        txtRanking.SetLabel(rankData.ranking);
        if (txtRanking != null)
        {
            txtRanking.gameObject.SetActive(!isOutRank);
        }

        txtUserName.SetLabel(rankData.nickName);
        txtUserRank.SetLabel(rankData.userRank);
        txtScore.SetLabel(rankData.highScore);

        if (avatarView != null)
        {
            avatarView.InitDataView(rankData.avatorData, AppDefine.AVATAR_DISP_PATTERN.CIRCLE);
        }
        else if (avatorRoot != null)
        {
            // The load callback stores the view, so later calls on this row go through the reuse
            // branch instead of loading again.
            PrefabBehaviour.Load<AvatarImageDataView>("Prefabs/Other/Parts/AvatarImageDataView", avatorRoot,
                (_avatarView) =>
                     {
                         avatarView = _avatarView;
                         avatarView.InitDataView(rankData.avatorData, AppDefine.AVATAR_DISP_PATTERN.CIRCLE);
                         avatarView.ViewWillApper(null);
                     });
        }

        //degree
        if (null != degreeView)
        {
            //左
            degreeView.SetDegree(0, rankData.degree01Id);
            //右
            degreeView.SetDegree(1, rankData.degree02Id);
        }
    }

    /// <summary>
    /// Passes back the record stored by the last successful InitRankingInfo call.
    /// </summary>
    private void OnPushedButton()
    {
        if (null != selectAction)
        {
            selectAction(rankerData);
        }
    }
}
