/*
 * Shows the apartment rank, the experience gained inside the current rank, a fill gauge, and a
 * button that opens the rank reward modal. Appearing refreshes the values and fades the canvas
 * group in with raycasts enabled; disappearing fades it out and turns raycasts off once the fade
 * ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// アパートレベル表示ウィンドウ
/// </summary>
public class ApartmentLevelWindowView : PrefabBehaviour
{
    [SerializeField, DisplayName("報酬ボタン")]
    private ButtonComponent rewardButton = null;

    [SerializeField, DisplayName("レベル")]
    private Text levelText = null;

    [SerializeField, DisplayName("経験値")]
    private Text expText = null;

    [SerializeField, DisplayName("経験値ゲージ")]
    private Slider expGauge = null;

    [SerializeField]
    CanvasGroup canvasGroup = null;

    /// <summary>
    /// Fade progress per second: 1 fades in about one second, 2 in about half a second.
    /// </summary>
    public float fadingSpeed = 1f;

    private void Awake()
    {
        rewardButton.SetBtnInit(OnRewardButton, ButtonComponent.Trigger.OnClick, true);

        // Falls back to a CanvasGroup on the same object when none is assigned; fades are skipped
        // if none exists.
        if (null == canvasGroup)
        {
            canvasGroup = gameObject.GetComponent<CanvasGroup>();
        }
    }

    /// <summary>
    /// 画面が開かれる直前の処理
    /// </summary>
    protected override void ViewActionWillApper()
    {
        UpdateData();

        base.ViewActionWillApper();

        // Unity cannot start a coroutine on an inactive object, so the fade runs only while active
        // in the hierarchy.
        if (null != canvasGroup && gameObject.activeInHierarchy)
            StartCoroutine(Fading(1f, true));
    }

    /// <summary>
    /// 画面が閉じる直前の処理
    /// </summary>
    protected override void ViewActionWillDisappear()
    {
        if (null != canvasGroup && gameObject.activeInHierarchy)
            StartCoroutine(Fading(0, false));

        base.ViewActionWillDisappear();
    }

    /// <summary>
    /// 表示更新
    /// </summary>
    public void UpdateData()
    {
        // Apartment
        int level = Cache.user.param.apartmentRank;
        levelText.SetLabel("Lv." + level);

        MstApartmentLevelData currentRank = Cache.mst.GetApartmentRank(level);
        MstApartmentLevelData nextRank = Cache.mst.GetApartmentRank(level + 1);

        // Example: rank 3 needs 100, rank 4 needs 250 and the user has 160, so the label reads
        // 60/150 and the gauge 0.4; with no next rank max is 0 and the gauge is full.
        int current = currentRank != null ? Cache.user.param.apartmentExp - currentRank.exp : 0;
        int max = nextRank != null ? nextRank.exp - (currentRank != null ? currentRank.exp : 0) : 0;

        expText.SetLabel(string.Format("{0}/{1}", current, max));

        if (max > 0)
            expGauge.SetValue((float)current / (float)max);
        else
            expGauge.SetValue(1f);
    }

    /// <summary>
    /// 報酬受け取りボタン
    /// </summary>
    private void OnRewardButton()
    {
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Apartment/ApartmentLevelRewardModal"), true, (ctrl) =>
        {
            ApartmentLevelRewardModalController controller = ctrl as ApartmentLevelRewardModalController;
            controller.SetData();
        });
    }

    /// <summary>
    /// 自身のアルファ値をフェードさせる
    /// </summary>
    /// <param name="to">目標のアルファ値</param>
    /// <param name="raycast">フェード後にレイキャストを受けるか</param>
    private IEnumerator Fading(float to, bool raycast)
    {
        float from = canvasGroup.alpha;
        float t = 0f;
        // t advances by frame time times fadingSpeed, so the loop ends after about 1 / fadingSpeed
        // seconds.
        while (t < 1f)
        {
            canvasGroup.alpha = Mathf.Lerp(from, to, t);
            t += Time.deltaTime * fadingSpeed;
            yield return null;
        }

        // Snaps to the target because the last lerp inside the loop runs with t below 1; raycasts
        // change only after the fade.
        canvasGroup.alpha = to;
        canvasGroup.blocksRaycasts = raycast;
    }
}
