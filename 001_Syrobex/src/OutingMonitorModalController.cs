/*
 * Monitors the current outing: shows the two characters and their friendship, the destination and
 * remaining time, and switches to an arrival state with a complete button once the outing
 * finishes. SetData stores the shorten, complete and time-up callbacks and the Animator, and has
 * to run before the modal opens. ViewActionPrep sets up the views and the current state,
 * AnimOpened enables Update and may trigger the arrival animation, and Update then refreshes the
 * remaining time each frame or switches to the arrival state once. Shortening hands off to the
 * time-saving modal and hides this one.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// お出かけモニターモーダル.
/// </summary>
public class OutingMonitorModalController : ModalController
{
    [SerializeField]
    [DisplayName("お出かけ表示位置")]
    private RectTransform outingTrans;

    [SerializeField]
    [DisplayName("友好度表示位置")]
    private Transform parentFriendship;

    [SerializeField]
    [DisplayName("おでかけ先")]
    private Text spotText;

    [SerializeField]
    [DisplayName("到着時文言")]
    private Text completeText;

    [SerializeField]
    [DisplayName("残り時間")]
    private Text reminTimeText;

    [SerializeField]
    [DisplayName("到着演出")]
    public GameObject gmoComplete;

    [SerializeField]
    [DisplayName("到着演出 うさぎ")]
    public GameObject gmoRabbit;

    [SerializeField]
    [DisplayName("到着演出 文字")]
    public GameObject gmoSpriteText;

    /// <summary>
    /// Created once by ViewActionPrep and kept across openings.
    /// </summary>
    private OutingView outingView;

    private FriendshipView friendshipView;

    /// <summary>
    /// Refreshed from the user cache in SetData and again in ViewActionPrep.
    /// </summary>
    private UserOutingData outingData;

    /// <summary>
    /// 時間短縮押下時.
    /// </summary>
    private System.Action<int> shortTimeAction;

    /// <summary>
    /// 完了ボタン押下時.
    /// </summary>
    private System.Action completeAction;

    /// <summary>
	/// タイムアップ時.
	/// </summary>
	private System.Action timeUpAction;

    /// <summary>
    /// オープン済み判別.
    /// </summary>
    private bool isOpen = false;

    /// <summary>
    /// 到着演出表示フラグ.
    /// </summary>
    private bool isShowComplete = false;

    /// <summary>
    /// 完了判定.
    /// </summary>
    private bool isComplete = false;

    /// <summary>
    /// お出かけモニター到着演出制御アニメーター.
    /// </summary>
    private Animator animComplete;

    protected override void Awake()
    {
        base.Awake();
        // Cancel is relabelled close and wired to the inherited cancel handling.
        this.cancelButton.SetBtnInit(new BtnOption("閉じる", 2, OnCancelButton));
    }

    protected void Update()
    {
        // Update does nothing until AnimOpened, and ViewActionPrep turns it off again for each
        // opening.
        if (!isOpen)
            return;

        if (this.outingData != null)
        {
            if (outingData.IsComplete)
            {
                // isComplete makes the switch to the arrival state happen once; when the outing
                // was already complete at ViewActionPrep it is set there and this never fires.
                if (!isComplete)
                {
                    isComplete = true;
                    this.decideButton.SetBtnInit(new BtnOption("完了", 1, OnCompleteTapped));
                    this.completeText.SetLabel(AppTextData.GetText("Apartment", 3033, outingData.spotName));
                    this.spotText.SetLabel(string.Empty);
                    this.reminTimeText.SetLabel(string.Empty);

                    //お出かけモニター演出
                    if (null != animComplete)
                    {
                        // An outing that finishes while the monitor is open triggers the arrival
                        // animation without the isShowComplete check that AnimOpened makes.
                        animComplete.SetTrigger("appear");
                    }
                }
            }
            else
            {
                // The remaining time text is rebuilt every frame until completion.
                this.reminTimeText.SetLabel(AppTextData.GetText("Apartment", 3035, outingData.stringRemainTime));
            }
        }
    }

    public void SetData(System.Action<int> shortTime, System.Action complete, System.Action timeUp, bool isShow)
    {
        this.shortTimeAction = shortTime;
        this.completeAction = complete;
        this.timeUpAction = timeUp;

        // When true and the outing is complete, the rabbit and text objects are activated directly
        // and AnimOpened skips the appear trigger.
        this.isShowComplete = isShow;

        this.outingData = Cache.user.GetUserOutingData();

        //完了時の演出制御
        if (outingData.IsComplete && isShowComplete)
        {
            GameObjectExtension.SafeActive(gmoRabbit, true);
            GameObjectExtension.SafeActive(gmoSpriteText, true);
        }

        // The Animator is fetched here, so AnimOpened can only trigger it after SetData.
        animComplete = gmoComplete.GetComponent<Animator>();
    }

    protected override void ViewActionPrep()
    {
        isOpen = false;

        this.txtTitle.SetLabel("おでかけモニター");

        this.outingData = Cache.user.GetUserOutingData();

        //お出かけキャラ表示
        if (null == this.outingView && null != outingTrans)
        {
            // The outing view is created once and sized to outingTrans; later openings keep it
            // without initialising it again with new data.
            OutingView.Create(
                outingTrans.transform,
                (OutingView view) =>
                {
                    this.outingView = view;
                    view.rectTransform.sizeDelta = this.outingTrans.sizeDelta;
                    view.gameObject.SetLayer(LayerMask.NameToLayer(UtilUnitySettingReader.Layers.Modal.ToString()));
                    view.Initialize(outingData, true);
                    view.ViewWillApper();
                });
        }

        //友好度表示
        if (null == friendshipView)
        {
            // FriendshipView is loaded on the first opening and afterwards only refreshed with the
            // outing's two characters.
            PrefabBehaviour.Load<FriendshipView>("Prefabs/Common/Parts/FriendshipView", parentFriendship, (FriendshipView _view) =>
            {
                friendshipView = _view;
                friendshipView.SetData(this.outingData.charaId1, this.outingData.charaId2, true, false);
                friendshipView.ViewWillApper();
            }, Cache.CACHE_TYPE.PANEL);
        }
        else if (null != friendshipView)
        {
            friendshipView.SetData(this.outingData.charaId1, this.outingData.charaId2, true, false);
            friendshipView.ViewWillApper();
        }


        //---------------------------------------
        //クリア時
        //---------------------------------------
        if (outingData.IsComplete)
        {
            // The same arrival setup as Update but without the animation, which AnimOpened handles
            // after the open animation.
            isComplete = true;
            this.decideButton.SetBtnInit(new BtnOption("完了", 1, OnCompleteTapped));
            this.completeText.SetLabel(AppTextData.GetText("Apartment", 3033, outingData.spotName));
            this.spotText.SetLabel(string.Empty);
            this.reminTimeText.SetLabel(string.Empty);
        }
        else
        {
            isComplete = false;
            // An outing still under way offers shortening.
            this.decideButton.SetBtnInit(new BtnOption("おでかけを短縮する", 1, OnShortTimeTapped));
            this.spotText.SetLabel(AppTextData.GetText("Apartment", 3032, outingData.spotName));
            this.reminTimeText.SetLabel(AppTextData.GetText("Apartment", 3035, outingData.stringRemainTime));
            this.completeText.SetLabel(string.Empty);
        }

        // Base preparation runs after the labels and buttons are set.
        base.ViewActionPrep();
    }

    public override void AnimOpened()
    {
        isOpen = true;

        //おでかけ完了済みかつ、演出を行っていない場合は、到着演出を行う
        if (outingData != null && outingData.IsComplete && !isShowComplete)
        {
            // Arrival plays at open only for an outing already complete when isShowComplete was
            // false in SetData.
            animComplete.SetTrigger("appear");
        }
    }

    /// <summary>
    /// 時間短縮ボタン.
    /// </summary>
    private void OnShortTimeTapped()
    {
        if (null != this.outingView)
        {
            // Characters are hidden while the time-saving modal is open; its close callback shows
            // them again.
            this.outingView.DisplayChara(false);
        }

        ModalMonoManager.Open(
            new DisplayOption("Prefabs/Modal/Apartment/OutingTimeSavingModal"),
            true,
            ctrl =>
            {
                var modal = ctrl as OutingTimeSavingModal;
                // Its decide forwards the AP amount to shortTimeAction, and timeUpAction is passed
                // through unchanged.
                modal.SetData(outingData, this.OnShortTimeModalDecideButton, this.OnShortTimeModalCloseButton, this.timeUpAction);
            });

        // The monitor hides with no action as the time-saving modal opens.
        this.HideModal(null);
    }

    /// <summary>
    /// 時間短縮モーダルで決定ボタン.
    /// </summary>
    private void OnShortTimeModalDecideButton(int useAp)
    {
        if (this.shortTimeAction != null)
            this.shortTimeAction(useAp);
    }

    /// <summary>
    /// 時間短縮モーダルでキャンセルボタン.
    /// </summary>
    private void OnShortTimeModalCloseButton()
    {
        if (null != this.outingView)
        {
            this.outingView.DisplayChara(true);
        }
    }

    /// <summary>
    /// 完了ボタン.
    /// </summary>
    private void OnCompleteTapped()
    {
        //完了アクションあれば実行
        if (this.completeAction != null)
            this.HideModal(this.completeAction);
    }
}
