/*
 * Draws a contribution gauge with its point labels and a separate daily limit gauge. InitDataView
 * captures the starting contribution figures and draws the first state. CounterUpdate then turns a
 * proposed count into a target point value and starts a move. Update slides the gauge linearly
 * from its old fraction to that target over tsukiusaMoveTime seconds while an animated character
 * walks, flipped to face the direction of travel. CounterUpdate does nothing until InitDataView
 * has run.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Runtime.Remoting;

public class HandOutInformationDataView : PrefabBehaviour 
{
    [SerializeField, DisplayName("貢献度ポイント現在値")]
    private Text txtContributionPointNow;
    [SerializeField, DisplayName("貢献度ポイント最大値")]
    private Text txtContributionPointMax;
    [SerializeField, DisplayName("貢献ゲージ")]
    private Slider sliContributionGauge;
    [SerializeField, DisplayName("貢献リミットゲージ")]
    private Slider sliContributionLimitGauge;
    [SerializeField, DisplayName("貢献リミットイメージ")]
    private Image imgContributionLimitGauge;
    [SerializeField, DisplayName("貢献リミットテキスト")]
    private Text txtContributionLimitGauge;
    [SerializeField, DisplayName("ツキウサ移動時間")]
    private float tsukiusaMoveTime;
    [SerializeField, DisplayName("ツキウサアニメーション")]
    private Animator animTsukiusa;

    private UserScroungeInformationData workUserScrounge;
    /// <summary>
    /// Daily contribution as it was at InitDataView. CounterUpdate and CounterReset write it back,
    /// so each count is applied to this starting value rather than accumulated.
    /// </summary>
    private int initContributionDayry = 0;
    /// <summary>
    /// Gauge fractions of contributionMax: the start of the current move, its target, and the value
    /// shown this frame.
    /// </summary>
    private float contributionOld = 0.0f;
    private float contributionAfter = 0.0f;
    private float contributionNow = 0.0f;
    /// <summary>
    /// Point value last targeted; CounterUpdate only starts a move when the new value differs from
    /// it.
    /// </summary>
    private int contributionOldPt = 0;
    private bool isMove = false;
    private float timer = 0.0f;
    /// <summary>
    /// Whole distance of the current move (target minus start), which Update scales by elapsed time
    /// over tsukiusaMoveTime.
    /// </summary>
    private float def = 0.0f;
    private bool isInit = false;
    private bool isDirectionR = false;
    /// <summary>
    /// Set when today's cap equals contributionMax and the user has already reached it; the
    /// animated gauge then starts and stays at zero.
    /// </summary>
    private bool isZeroMax = false;
    private bool isContributionDayGaugeMax = false;
    private readonly string strTsukiusaMove = "isTsukiusaMove";

    /// <summary>
    /// 更新.
    /// </summary>
    public void Update()
    {
        // Interpolates linearly. For example, with start 0.2, target 0.5 and a move time of 1
        // second, the slider reads 0.35 after 0.5 s. Once it reaches or passes the target it snaps
        // to it, stops the animation and makes the target the new start.
        if (isMove == true)
        {
            timer += Time.deltaTime;
            contributionNow = contributionOld + (def * (timer / tsukiusaMoveTime));

            sliContributionGauge.value = contributionNow;

            if (contributionOld < contributionAfter)
            {
                if (contributionNow >= contributionAfter)
                {
                    isMove = false;
                    animTsukiusa.SetBool(strTsukiusaMove, false);
                    timer = 0.0f;
                    contributionOld = contributionAfter;
                    AppDebug.Log("contributionOld1" + contributionOld, AppDebug.Type.Develop);

                    sliContributionGauge.value = contributionAfter;
                }
            }
            else
            {
                // An equal start and target also land here, so a zero-length move ends on its
                // first frame.
                if (contributionNow <= contributionAfter)
                {
                    isMove = false;
                    animTsukiusa.SetBool(strTsukiusaMove, false);
                    timer = 0.0f;
                    contributionOld = contributionAfter;

                    sliContributionGauge.value = contributionAfter;
                }
            } //end if
        }
    }

    /// <summary>
    /// DataViewに初期値を設定.
    ///  (データビューのアクティブ化が必要です)
    /// </summary>
    public void InitDataView(UserScroungeInformationData userScroungeInfo)
    {
        workUserScrounge = userScroungeInfo;
        //最初の値保存
        initContributionDayry = workUserScrounge.contributionDaily;
        // Starts as today's starting points plus the initial daily value, the same form of value
        // that CounterUpdate compares against.
        contributionOldPt = workUserScrounge.contributionTodayStart + initContributionDayry;

        int baseValue = workUserScrounge.contributionTotal;
        // dailyValue is the highest point value reachable today: today's starting points plus the
        // daily cap.
        int dailyValue = workUserScrounge.contributionTodayStart + Cache.user.scroungeDefine.contributionMaxDaily;
        int myDaily = (workUserScrounge.contributionTodayStart + workUserScrounge.contributionDaily);
        int totalValue = Cache.user.scroungeDefine.contributionMax;

        //1日の値が最大値の場合        
        if (dailyValue == totalValue)
        {
            isContributionDayGaugeMax = true;
            //最大値 <= 現在値
            if (myDaily >= totalValue)
            {
                isZeroMax = true;
            } //end if
        } //end if
        // When the cap is already used up the animation starts from zero, although the slider
        // below still shows total over max.
        if (isZeroMax)
        {
            contributionOld = 0.0f;
        }
        else
        {
            contributionOld = (float)baseValue / (float)totalValue;
        } //end if
        contributionAfter = contributionOld;


        txtContributionPointNow.SetLabel(baseValue);
        txtContributionPointMax.SetLabel(totalValue);

        sliContributionGauge.value = (float)baseValue / (float)totalValue;

        // When today's cap passes contributionMax, the limit gauge shows only the overflow, and
        // only if the user is already past the max. For example, max 100, start 80 and cap 30 give
        // dailyValue 110, so an overflow of 10 is shown as 0.1.
        if (dailyValue > totalValue)
        {
            if (myDaily > totalValue)
            {
                imgContributionLimitGauge.gameObject.SetActive(true);

                sliContributionLimitGauge.value = (float)(dailyValue - totalValue) / (float)totalValue;
                txtContributionLimitGauge.SetLabel(dailyValue - totalValue);
            }
            else
            {
                imgContributionLimitGauge.gameObject.SetActive(false);
            } //end if
        } 
        else 
        {
            // Otherwise the limit gauge is always shown. It is empty when the cap is used up, full
            // when today's cap equals the max, or else shows the cap's share of the max.
            imgContributionLimitGauge.gameObject.SetActive(true);
            if (isContributionDayGaugeMax)
            {
                if (isZeroMax)
                {
                    sliContributionLimitGauge.value = 0.0f;
                    txtContributionLimitGauge.SetLabel(0);
                }
                else
                {
                    sliContributionLimitGauge.value = 1.0f;
                    txtContributionLimitGauge.SetLabel(dailyValue);
                }
            }
            else
            {
                sliContributionLimitGauge.value = (float)(dailyValue) / (float)totalValue;
                txtContributionLimitGauge.SetLabel(dailyValue);
            } //end if
        } //end if

        isInit = true;
    }

    /// <summary>
    /// カウントアップ.
    /// </summary>
    public void CounterUpdate(int count)
    {
        if (!isInit)
        {
            return;
        } //end if

        workUserScrounge.contributionDaily = initContributionDayry;

        // myDaily is the point value the count would reach; myTotal adds the daily value to the
        // overall total.
        int myDaily = workUserScrounge.contributionTodayStart + workUserScrounge.contributionDaily + count;
        int myTotal = workUserScrounge.contributionTotal + workUserScrounge.contributionDaily;

        int dailyValue = workUserScrounge.contributionTodayStart + Cache.user.scroungeDefine.contributionMaxDaily;
        bool isOver = false;

        //最大値チェック
        if (dailyValue < myDaily || isZeroMax == true)
        {
            myDaily = dailyValue;
            isOver = true;
        }
        // Values above contributionMax wrap: with max 100, 130 gives 30, while exactly 100 stays
        // 100.
        if (myDaily > Cache.user.scroungeDefine.contributionMax)
        {
            //上限突破時の処理
            myDaily = myDaily % Cache.user.scroungeDefine.contributionMax;
        } //end if

        //超えていたらここでしまいにする
        if (isOver)
        {
            // Over the cap, the label uses common text 1003 formatted with the value. The target
            // is full when today's cap equals the max, empty when the cap is used up, and
            // otherwise the clamped value's share of the max.
            if (isContributionDayGaugeMax)
            {
                if (!isZeroMax)
                {
                    txtContributionPointNow.SetLabel(AppTextData.GetText(AppTextData.Type.Common, 1003, myDaily));
                    contributionAfter = 1.0f;
                }
                else
                {
                    txtContributionPointNow.SetLabel(AppTextData.GetText(AppTextData.Type.Common, 1003, 0));
                    contributionAfter = 0.0f;
                } //end if
            }
            else
            {
                txtContributionPointNow.SetLabel(AppTextData.GetText(AppTextData.Type.Common, 1003, myDaily));
                contributionAfter = (float)myDaily / (float)Cache.user.scroungeDefine.contributionMax;
            } //end if
        }
        else
        {
            // Below the cap the plain number is shown, and the target is value over max; reaching
            // the max gives 1.0.
            txtContributionPointNow.SetLabel(myDaily);
            if (myDaily >= Cache.user.scroungeDefine.contributionMax
                && Cache.user.scroungeDefine.contributionMax > myTotal)
            {
                contributionAfter = (float)myDaily / (float)Cache.user.scroungeDefine.contributionMax;
            }
            else if (isContributionDayGaugeMax && myDaily >= Cache.user.scroungeDefine.contributionMax)
            {
                contributionAfter = 1.0f;
            }
            else
            {
                contributionAfter = (float)myDaily / (float)Cache.user.scroungeDefine.contributionMax;
            } //end if
        } //end if

        //移動中の場合は保存値と現在値を入れ替える
        if (isMove)
        {
            // Restarting from the displayed fraction keeps the slider from jumping back when a new
            // count arrives mid-move.
            contributionOld = contributionNow;
            timer = 0.0f;
        } //end if

        // A move starts only when the point value changed. The character's x scale is 1 when the
        // gauge rises or holds, and -1 when it falls.
        if (myDaily != contributionOldPt)
        {
            def = contributionAfter - contributionOld;
            isMove = true;
            animTsukiusa.SetBool("isTsukiusaMove", true);
            if (contributionOld <= contributionAfter)
            {
                animTsukiusa.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
            else
            {
                animTsukiusa.gameObject.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
            } //end if
            
        } //end if

        contributionOldPt = myDaily;
    }

    /// <summary>
    /// 元に戻す.
    /// </summary>
    public void CounterReset()
    {
        // Puts the daily value back to its starting figure; the gauge and labels keep whatever
        // CounterUpdate last set.
        workUserScrounge.contributionDaily = initContributionDayry;
    }
}
