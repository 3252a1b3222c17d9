/*
 * Birthday entry used for age checks on the gacha. Awake wires the terms button and fills three
 * limit labels from the text table. SetData stores the success and error callbacks. Decide reads
 * the input as an 8-digit yyyyMMdd date, passes the parsed date or the raw text to the matching
 * callback, and then always hides the modal.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// ガチャの年齢入力画面
/// </summary>
public class ShopBirthdayInputModal : ModalController
{
    /// <summary>
    /// 利用規約ボタン
    /// </summary>
    [SerializeField]
    private ButtonComponent termsOfUseButton;
    /// <summary>
    /// 入力フィールド
    /// </summary>
    [SerializeField]
    private InputField inputField;
    /// <summary>
    /// ガチャ利用制限時間テキスト
    /// </summary>
    [SerializeField]
    private Text textUnder16;
    /// <summary>
    /// ガチャ利用制限時間テキスト
    /// </summary>
    [SerializeField]
    private Text textUnder19;
    /// <summary>
    /// ガチャ利用制限時間テキスト
    /// </summary>
    [SerializeField]
    private Text textOver19;

    /// <summary>
    /// 決定後のアクション
    /// </summary>
    public Action<DateTime> execAction;

    /// <summary>
    /// エラー時のアクション
    /// </summary>
    public Action<string> errorAction;

    /// <summary>
    /// 十六歳以下のガチャボタン制限テキストのID
    /// </summary>
    private readonly int textKey1 = 2011;
    /// <summary>
    /// 十九歳以下のガチャボタン制限テキストのID
    /// </summary>
    private readonly int textKey2 = 2012;
    /// <summary>
    /// 二十歳以上のガチャボタン制限テキストのID
    /// </summary>
    private readonly int textKey3 = 2013;

    protected override void Awake()
    {
        base.Awake();

        // The terms handler has an empty body, so pressing this button has no visible effect.
        termsOfUseButton.SetBtnInit(OnPushedTermsOfUse);

        // Each of the three keys holds a number as text. SetLimitText turns it into the matching
        // label.
        SetLimitText(textUnder16, textKey1);
        SetLimitText(textUnder19, textKey2);
        SetLimitText(textOver19, textKey3);
    }

    /// <summary>
    /// ガチャ利用年齢制限テキストの作成
    /// </summary>
    /// <param name="targetText"></param>
    /// <param name="targetId"></param>
    private void SetLimitText(Text targetText, int targetId)
    {
        // The text must be an integer, or int.Parse throws. A positive value goes into text 2001
        // as its argument. Zero or a negative value selects text 2000 instead.
        var monthLimit = int.Parse(AppTextData.GetText("Shop", targetId));
        if (monthLimit > 0)
        {
            targetText.SetLabel(AppTextData.GetText("Shop", 2001, monthLimit));
        }
        else
        {
            targetText.SetLabel(AppTextData.GetText("Shop", 2000));
        }
    }

    /// <summary>
    /// データをセット
    /// </summary>
    /// <param name="execAction"></param>
    /// <param name="errorAction"></param>
    public void SetData(Action<DateTime> execAction, Action<string> errorAction)
    {
        // The fields are public, so they can also be set directly. SetData simply overwrites both.
        this.execAction = execAction;
        this.errorAction = errorAction;
    }

    /// <summary>
    /// 決定ボタン
    /// </summary>
    public override void OnDecideButton()
    {
        if (inputField != null)
        {
            var birthday = DateTime.Now;
            // The format must match exactly, so "20050307" parses to 7 March 2005, while
            // "2005-03-07" or "2005037" fails and goes to errorAction. The starting DateTime.Now
            // is always overwritten by the out parameter.
            if (DateTime.TryParseExact(inputField.text, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out birthday))
            {
                if (execAction != null)
                {
                    execAction(birthday);
                }
            }
            else
            {
                if (errorAction != null)
                {
                    errorAction(inputField.text);
                }
            }
        }

        // The modal hides whatever happened, including a failed parse or a missing input field.
        HideModal();
    }

    /// <summary>
    /// 利用規約押下時アクション
    /// </summary>
    private void OnPushedTermsOfUse()
    {
    }
}
