/*
 * Drives an integer slider with optional plus and minus buttons that repeat while held and speed
 * up the longer they are held. SetData fixes the range and the callback, and Awake wires the
 * slider and the buttons. Every change, by drag or by button, goes through slider.value, so
 * OnValueChange truncates it to an int, stores it in currentValue and reports it. Each button
 * press runs the LongPress coroutine, which uses the interval, step size and counters that Refresh
 * resets at the start of every press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System.Collections;
using System.Collections.Generic;

using System;

public class CommonSlider : ContentsBehaviour
{
    [SerializeField]
    [DisplayName("スライダー")]
    private Slider slider;

    [SerializeField]
    [DisplayName("最大値ボタン")]
    private ButtonComponent btnMax;

    [SerializeField]
    [DisplayName("最小値ボタン")]
    private ButtonComponent btnMin;

    [SerializeField]
    [DisplayName("最大値")]
    private Text txtMax;

    [SerializeField]
    [DisplayName("最大値")]
    private Text txtMin;

    [SerializeField]
    [DisplayName("ロングタップまでの待ち時間")]	//何秒間ロングタップするとカウントを開始するか
    private float waitTime = 0.5f;

    [Header("カウントアップ関連")]

    [SerializeField]
    [DisplayName("開始時の間隔")]				//カウント開始時の増加開始時間
    private float duringTime = 0.15f;

    [SerializeField]
    [DisplayName("間隔減少値")]				//増加間隔開始から減少間隔を引く値
    private float delTime = 0.0025f;

    [SerializeField]
    [DisplayName("最小間隔")]					//増減間隔の最小値
    private float limitMinTime = 0.01f;

    [SerializeField]
    [DisplayName("間隔が減少開始するまでの加算回数")]					//何回加算したら増減間隔減少操作を可能にするか
    private int keepFirstCount = 5;

    [SerializeField]
    [DisplayName("1度に加算される最大増加量")]					//1度に加算される量の最大値	
    private int addMaxValue = 9;

    [SerializeField]
    [DisplayName("加算値が増加するのにかかる時間")]				//増加間隔が下限値まで落ちた後の1加算量が増えるのにかかる秒数
    private float duringAddMaxValue = 0.15f;

    /// <summary>
    /// Receives the integer value after each slider change and may be null.
    /// </summary>
    private Action<int>	valueChanged;
    /// <summary>
    /// Mirrors the slider as an int; AddCount and DelCount step from it and then write the result
    /// back to the slider.
    /// </summary>
    private int currentValue;
    /// <summary>
    /// How far one button step moves the value; it starts at 1 and can grow to addMaxValue during a
    /// long hold.
    /// </summary>
    private int addValue;

    private int minValue;
    private int maxValue;

    private bool isPressing;    //押下中か
    private bool isLongPress;   //ロングプレスしているか
    private float calcDuringTime;   //現在の増加間隔
    private float calcDelTime;      //現在の減少間隔
    private float elapsedTime;  //押下開始から経過した時間
    private int count;          //ロングプレス開始からの加算回数
    private Coroutine longPressRoutine;

    void Awake()
    {
        Refresh();
        // The listener is registered only here; SetData replaces only the callback that this
        // listener forwards to.
        slider.onValueChanged.AddListener(OnValueChange);

        if (btnMax != null)
        {
            // Pressing starts stepping toward max. Releasing only clears isPressing, which ends
            // the coroutine's loops at their next check.
            btnMax.BtnInit(() =>
            {
                OnDown(true);

            }, ButtonComponent.Trigger.OnButtonDown);
            btnMax.BtnInit(OnUp, ButtonComponent.Trigger.OnRelease);
        }

        if (btnMin != null)
        {
            btnMin.BtnInit(() =>
            {
                OnDown(false);

            }, ButtonComponent.Trigger.OnButtonDown);

            btnMin.BtnInit(OnUp, ButtonComponent.Trigger.OnRelease);
        }
    }

    /// <summary>
    /// The currentValue parameter hides the field; the field changes only through OnValueChange,
    /// when slider.value actually changes.
    /// </summary>
    public void SetData(int max, int min, int currentValue, Action<int> onValueChange = null)
    {
        if (txtMax != null)
        {
            txtMax.SetLabel(max);
        }

        if (txtMin != null)
        {
            txtMin.SetLabel(min);
        }

        minValue = min;
        maxValue = max;

        // With equal bounds, the slider gets a one-unit range that ends at max, is pinned at max
        // and is switched off. For example, min = max = 5 gives a range of 4 to 5 with the value
        // at 5.
        if (min == max)
        {
            slider.maxValue = max;
            slider.minValue = max - 1;
            slider.value = max;
            slider.enabled = false;
        }
        else
        {
            slider.minValue = min;
            slider.maxValue = max;
            slider.value = currentValue;
            slider.enabled = true;
        }

        // The callback is stored last, so it is not called for the value set above.
        valueChanged = onValueChange;
    }

    private void OnMaxClick()
    {
        if (isLongPress)
        {
            return;
        }
        CalcCount(true);
    }


    private void OnMinClick()
    {
        if (isLongPress)
        {
            return;
        }
        CalcCount(false);
    }

    /// <summary>
    /// Every press starts a new coroutine; the earlier one is stopped first so only one runs.
    /// </summary>
    void OnDown(bool isAdd)
    {
        isPressing = true;
        if (longPressRoutine != null)
        {
            StopCoroutine(longPressRoutine);
        }
        longPressRoutine = StartCoroutine(LongPress(isAdd));
    }

    void OnUp()
    {
        isPressing = false;
    }

    IEnumerator LongPress(bool isAdd)
    {
        Refresh();
        // The first step happens at once on press, so a short tap moves the value by exactly one
        // step.
        CalcCount(isAdd);
        // Waits up to waitTime seconds. If the button is released earlier, the second loop is
        // skipped and no further steps happen.
        while (isPressing)
        {
            if (elapsedTime < waitTime)
            {
                elapsedTime += Time.deltaTime;
                yield return null;
            }
            else
            {
                break;
            }
        }

        isLongPress = true;

        float nowDurAddMaxCnt = 0.0f;

        while (isPressing)
        {
            CalcCount(isAdd);

            // The first keepFirstCount repeats keep the starting interval, duringTime.
            if (count < keepFirstCount)
            {
                count += 1;
            }
            else
            {
                // With the defaults, the interval shrinks from 0.15 by 0.0025 per step and reaches
                // the 0.01 floor after about 56 more steps.
                if (calcDuringTime >= limitMinTime)
                {
                    calcDuringTime -= calcDelTime;
                }

                if (calcDuringTime < limitMinTime)
                {
                    calcDuringTime = limitMinTime;
                    // Once per step, this adds only the current frame's deltaTime. When the total
                    // reaches duringAddMaxValue, the step size grows by one, capped at
                    // addMaxValue.
                    nowDurAddMaxCnt += Time.deltaTime;

                    if (nowDurAddMaxCnt >= duringAddMaxValue)
                    {
                        if (addValue < addMaxValue)
                        {
                            addValue += 1;
                        }

                        nowDurAddMaxCnt = 0.0f;
                    }


                }
            }

            float now = 0.0f;
            // The loop waits at least one frame, so steps are never closer together than one
            // frame.
            while (now <= calcDuringTime)
            {
                now += Time.deltaTime;
                yield return null;
            }

        }
    }

    private void Refresh()
    {
        isLongPress = false;
        elapsedTime = 0;
        count = 0;

        calcDelTime = delTime;
        calcDuringTime = duringTime;
        addValue = 1;
    }


    private void OnValueChange(float value)
    {
        // The cast truncates, so a slider value of 3.7 becomes 3.
        currentValue = (int)value;
        ValueChange();
    }

    void ValueChange()
    {
        if (valueChanged != null)
        {
            valueChanged(currentValue);
        }
    }

    void CalcCount(bool isAdd)
    {
        if (isAdd)
        {
            AddCount();
        }
        else
        {
            DelCount();
        }
    }

    void AddCount()
    {
        // The step is clamped to the bounds: with max 10, current 8 and addValue 3, the result is
        // 10 rather than 11.
        if (maxValue > currentValue)
        {
            currentValue += addValue;

            if (currentValue > maxValue)
            {
                currentValue = maxValue;
            }

            // Setting slider.value fires OnValueChange, which calls valueChanged once for one step.
            slider.value = currentValue;
        }
    }

    void DelCount()
    {
        // This mirrors AddCount: with min 0, current 2 and addValue 3, the result is 0.
        if (minValue < currentValue)
        {
            currentValue -= addValue;

            if (currentValue < minValue)
            {
                currentValue = minValue;
            }

            slider.value = currentValue;
        }
    }
}
