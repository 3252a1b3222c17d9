/*
 * Lets the player spend AP to shorten an outing by 10 minutes per AP, with the amount picked on a
 * slider. SetData stores the decide, cancel and time-up callbacks, sets the slider range from
 * current AP and remaining time, fills the labels and sets isOpen last, after which Update
 * refreshes the remaining times every frame. When the remaining time reaches zero, the decide
 * button is rebound so that it shows an arrival message and then runs the time-up callback. With
 * zero AP the decide button instead opens the AP recovery menu and afterwards opens a fresh copy
 * of this modal with the same data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OutingTimeSavingModal : ModalController
{
    [SerializeField]
    [DisplayName("説明")]
    private Text txtDescription = null;

    [SerializeField]
    [DisplayName("スライダー")]
    private CommonSlider slider = null;

    [SerializeField]
    [DisplayName("現在のAP値")]
    private Text txtCurrentApPoint = null;

    [SerializeField]
    [DisplayName("消費後のAP値")]
    private Text txtAfterApPoint = null;

    [SerializeField]
    [DisplayName("AP不足テキスト")]
    private Text txtLifeNotEnough = null;

    [SerializeField]
    [DisplayName("現在のおでかけ残り時間")]
    private Text txtCurrentTime = null;

    [SerializeField]
    [DisplayName("短縮後のおでかけ残り時間")]
    private Text txtAfterTime = null;

    [SerializeField]
    [DisplayName("合計短縮時間")]
    private Text txtTotalShorteningTime = null;

    private UserOutingData outingData;
    private const int MIN_USE_COUNT = 1;                // 最小使用数
    private const int OUTING_AP_TIMESAVING_TIME = 10;   // おでかけ短縮時間(分)
    private bool isOpen;

    private Action<int> decideAction;
    private Action cancelAction;
    private Action timeUpAction;

    private int useApCount; // AP消費数
    private int nowAP;      // 現在のAP

    /// <summary>
    /// 表示前
    /// </summary>
    protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper();
    }

    protected void Update()
    {
        // isOpen is false before SetData completes and after time-up, so no labels are refreshed
        // in those states.
        if (!isOpen) return;

        if(outingData != null)
        {
            txtCurrentTime.SetLabel(outingData.stringRemainTime);
            txtAfterTime.SetLabel(outingData.SubStringRemainTime(useApCount * OUTING_AP_TIMESAVING_TIME));
            if (outingData.remainTime.TotalSeconds <= 0)
            {
                // Cleared before TimeUp so the button is rebound only once.
                isOpen = false;
                TimeUp();
            }
        }
    }


    public void SetData(UserOutingData outingData, Action<int> decideAction, Action cancelAction, Action timeUpAction)
    {
        this.decideAction = decideAction;
        this.cancelAction = cancelAction;
        this.timeUpAction = timeUpAction;

        this.decideButton.SetBtnInit(new BtnOption("短縮する", MIN_USE_COUNT, OnDecideButton), isActive:true);
        this.outingData = outingData;
        txtDescription.SetLabel(string.Format("APを{0}消費しておでかけを短縮しますか？", MIN_USE_COUNT));
        nowAP = Cache.user.param.nowActionPt;

        int maxSliderAdvance = nowAP;
        int minSliderAdvance = MIN_USE_COUNT;

        // With no AP the slider may go down to 0 and the decide button leads to AP recovery
        // instead of shortening.
        if (nowAP == 0)
        {
            /*AP不足表記+回復ボタン表示*/
            minSliderAdvance = 0;
            useApCount = 0;
            txtLifeNotEnough.gameObject.SetActive(true);
            txtAfterApPoint.SetLabel(GetActionPoint(nowAP));

            this.decideButton.SetBtnInit(new BtnOption("APを回復", MIN_USE_COUNT, OnLifeCureButton), isActive:true);

        }
        else
        {
            txtLifeNotEnough.gameObject.SetActive(false);
            useApCount = MIN_USE_COUNT;

            //現在のAPで、残り時間を超える場合は消費数を減らす。
            if (outingData.remainTime.TotalMinutes < nowAP * OUTING_AP_TIMESAVING_TIME)
            {
                float count = Mathf.Ceil((float)outingData.remainTime.TotalMinutes);
                maxSliderAdvance = (int)Mathf.Ceil(count / OUTING_AP_TIMESAVING_TIME);
            }

            txtAfterApPoint.SetLabel(GetActionPoint(nowAP - MIN_USE_COUNT));
        }

        txtCurrentApPoint.SetLabel(GetActionPoint(nowAP));
        txtCurrentTime.SetLabel(outingData.stringRemainTime);
        // Update replaces this with the shortened time on the first frame after isOpen is set.
        txtAfterTime.SetLabel(outingData.stringRemainTime);

        txtTotalShorteningTime.SetLabel(string.Format("{0}分", useApCount * OUTING_AP_TIMESAVING_TIME));

        slider.SetData(maxSliderAdvance, minSliderAdvance, MIN_USE_COUNT, UpdateDisplay);

        isOpen = true;
    }

    /// <summary>
    /// Slider change callback; the stored count is also what Update and OnDecideButton use.
    /// Example: a count of 4 shows 40分 and subtracts 40 minutes from the shown remaining time.
    /// </summary>
    private void UpdateDisplay(int useCount)
    {
        useApCount = useCount;

        txtDescription.SetLabel(string.Format("APを{0}消費しておでかけを短縮しますか？", useApCount));
        txtAfterApPoint.SetLabel(GetActionPoint(nowAP - useCount));
        txtTotalShorteningTime.SetLabel(string.Format("{0}分", useApCount * OUTING_AP_TIMESAVING_TIME));

        txtAfterTime.SetLabel(outingData.SubStringRemainTime(useApCount * OUTING_AP_TIMESAVING_TIME));
    }

    /// <summary>
    /// Formats AP for display, showing any amount above the maximum separately; with a maximum of
    /// 100, 120 becomes 100(+20).
    /// </summary>
    private string GetActionPoint(int ap)
    {
        if (ap > Cache.user.param.actionPtMax)
        {
            return string.Format("{0}(+{1})", Cache.user.param.actionPtMax, ap - Cache.user.param.actionPtMax);
        }

        return ap.ToString();
    }

    /// <summary>
    /// Takes the option's action as the cancel callback and points the button at OnCancelButton, so
    /// the modal hides before the action runs; whichever of this and SetData runs last decides
    /// cancelAction.
    /// </summary>
    public override void SetCancelButton(BtnOption option)
    {
        if (option != null)
        {
            cancelAction = option.action;
            option.action = OnCancelButton;
        }

        base.SetCancelButton(option);
    }
    /// <summary>
    /// 決定ボタン
    /// </summary>
    public override void OnDecideButton()
    {
        this.HideModal(()=>
        {
            this.decideAction(useApCount);
        });
    }

    /// <summary>
    /// キャンセルボタン
    /// </summary>
    public override void OnCancelButton()
    {
        this.HideModal(this.cancelAction);
    }

    /// <summary>
    /// ライフ回復
    /// </summary>
    private void OnLifeCureButton()
    {
        // The new modal's SetData reads nowActionPt again, so its slider reflects AP recovered in
        // the menu.
        this.HideModal(() =>
        {
            // AP回復の選択肢を表示
            LifeRecoverManager.instance.ShowLifeRecoverMenu(() =>
            {
                ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Apartment/OutingTimeSavingModal"), true, new Action<ModalController>((ctrl) =>
                {
                    OutingTimeSavingModal m = ctrl as OutingTimeSavingModal;
                    m.SetData(outingData, decideAction, cancelAction, timeUpAction);
                }));
            });
        });
    }

    /// <summary>
    /// おでかけ終了
    /// </summary>
    private void TimeUp()
    {
        this.decideButton.SetBtnInit(new BtnOption("短縮する", MIN_USE_COUNT, OnDecideButtonTimeUp), isActive: true);
    }

    /// <summary>
    /// 時間切れ後の決定ボタン
    /// </summary>
    private void OnDecideButtonTimeUp()
    {
        // The message modal's close button carries timeUpAction back to the caller.
        this.HideModal(() =>
        {
            // 遷移元に戻す処理
            var btnOption = new BtnOption("閉じる", BtnOption.STYLE.WHITE, timeUpAction);
            ModalMonoManager.OpenMessageModal(string.Empty, "おでかけ先に到着しています。", BTN_TYPE.CLOSE, null, btnOption);
        });
    }
}
