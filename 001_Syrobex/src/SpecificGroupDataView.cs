/*
 * Shows one bonus group: its description plus a bonus title and value. For an event card group
 * with several boost params, Update cycles through them. The text fades in, holds for dispTime,
 * fades out and advances the shared index while invisible. When the group has an extra-rarity
 * card, its boost is shown beside the base one as the difference from the base value. The park
 * variant sets a single fixed percentage and starts no cycling.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SpecificGroupDataView : PrefabBehaviour
{
    private struct SpecificValue
    {
        public string text;
        public int value;

        public SpecificValue(string _text, int _value)
        {
            text = _text;
            value = _value;
        }
    }

    /// <summary>
    /// Update acts only in UP, DISP and DOWN, so in NONE the text stays as last set.
    /// </summary>
    private enum FADE_STATE
    {
        NONE,
        UP,
        DISP,
        DOWN
    }

    [SerializeField]
    [DisplayName("グループ名")]
    private Text txCardName;
    [SerializeField]
    [DisplayName("グループ名(スクロール")]
    private ScrollText txScrollCardName;
    [SerializeField]
    [DisplayName("特攻名")]
    private Text txtSpecific;
    [SerializeField]
    [DisplayName("フェード時間")]
    private float fadeSpeed = 2.0f;
    [SerializeField]
    [DisplayName("表示時間")]
    private float dispTime = 1f;
    [SerializeField]
    [DisplayName("特攻値")]
    private Text txtSpecificValue;

    [SerializeField]
    [DisplayName("星４特効GameObject")]
    private GameObject gmoSrSpecific;
    [SerializeField]
    [DisplayName("星４SR特効値")]
    private Text txtSrSpecificValue;

    [SerializeField]
    [DisplayName("テキストCanvas")]
    private CanvasGroup fadeCanvas;

    /// <summary>
    /// One index is shared by the base and extra-rarity lists.
    /// </summary>
    private int nowIdx;
    private float nowAlpha;
    private float nowTime;
    private List<MstEventSpecificCardGroup.BoostParam> boostParamList;
    private List<MstEventSpecificCardGroup.BoostParam> srBoostParamList;
    private FADE_STATE fadeState;

    public void InitSpecialDataView(MstEventSpecificCardGroup specificGroup, List<MstEventSpecificCard> cardList)
    {
        //特攻星４の値を非表示
        txtSrSpecificValue.SafeActive(false);

        if (txScrollCardName != null)
        {
            txScrollCardName.SetLabel(specificGroup.description);
        }
        else
        {
            txCardName.SetLabel(specificGroup.description);
        }

        MstEventSpecificCard mSpecificCard = null;
        MstEventSpecificCard mSpecificCardSR = null;

        int camListNum = cardList.Count;
        // With several cards, the last extra-rarity card becomes the SR card and the last other
        // card the base; with a single card, that card is the base.
        if (camListNum > 1)
        {
            foreach (MstEventSpecificCard temp in cardList)
            {
                if (temp.isCardExtraRarity)
                {
                    mSpecificCardSR = temp;
                }
                else
                {
                    mSpecificCard = temp;
                }
            }
        }
        else
        {
            mSpecificCard = cardList[0];
        }
        
        nowIdx = 0;
        if (mSpecificCard != null)
        {
            boostParamList = mSpecificCard.mGroupData.boostList;
            srBoostParamList = (mSpecificCardSR != null) ? mSpecificCardSR.mGroupData.boostList : null;
            // The extra-rarity object is shown only when there is an SR boost list.
            gmoSrSpecific.SafeActive(srBoostParamList != null);
            if (boostParamList == null)
            {
                AppDebug.LogError("ブースト効果がありません：" + mSpecificCard.cardId, AppDebug.FILTER.Develop);
                return;
            }

            // With one param the text is set once and no fade starts.
            if (boostParamList.Count == 1)
            {
                UpdateSpecific(boostParamList, srBoostParamList);
            }
            else
            {
                UpdateSpecific(boostParamList, srBoostParamList);
                nowTime = 0.0f;
                nowAlpha = 1f;
                fadeCanvas.alpha = nowAlpha;
                fadeState = FADE_STATE.DISP;
                // Enabling the component lets Unity call Update, which drives the cycle.
                enabled = true;
            }
        }
        else
        {
            // An empty list makes Update return at once.
            boostParamList = new List<MstEventSpecificCardGroup.BoostParam>();
            AppDebug.LogError("特攻カードがありません：group_id=" + specificGroup.cardGroupId, AppDebug.FILTER.Develop);
        }
    }

    /// <summary> 星4カードでのドリームパークでの特攻状態</summary>
    public void InitSpecialDataView(MstParkSpecificData specificGroup, int attractionId)
    {
        //特攻星４表示を非表示
        gmoSrSpecific.SafeActive(false);

        if (txScrollCardName != null)
        {
            txScrollCardName.SetLabel(specificGroup.description);
        }
        else
        {
            txCardName.SetLabel(specificGroup.description);
        }
        txtSpecific.SetLabel(specificGroup.name);

        // The effect data is looked up by attractionId, so a scorePercent of 30 shows "30%UP".
        var valueText = string.Format("{0}%UP", specificGroup.effectGroupData[attractionId].scorePercent);
        txtSpecificValue.SetLabel(valueText);
    }

    public void Update()
    {
        // Nothing runs when disabled or without params to show.
        if (!enabled || null == boostParamList || 0 >= boostParamList.Count)
        {
            return;
        }

        // フェードのブレンド
        switch (fadeState)
        {
            case FADE_STATE.UP:
                {
                    // At fadeSpeed 2 and 60 frames per second, alpha rises by about 0.033 each
                    // frame.
                    nowAlpha += (Time.deltaTime * fadeSpeed);
                    if (nowAlpha > 1f)
                    {
                        nowAlpha = 1f;
                        fadeState = FADE_STATE.DISP;
                        nowTime = 0.0f;
                    }
                    fadeCanvas.alpha = nowAlpha;
                    break;
                }

            case FADE_STATE.DISP:
                {
                    nowTime += Time.deltaTime;
                    // Holds full alpha for dispTime seconds before fading out.
                    if (nowTime >= dispTime)
                    {
                        fadeState = FADE_STATE.DOWN;
                    }
                    break;
                }

            case FADE_STATE.DOWN:
                {
                    nowAlpha -= (Time.deltaTime * fadeSpeed);
                    if (nowAlpha < 0f)
                    {
                        nowAlpha = 0f;

                        // The index advances while alpha is 0 so the text changes unseen, wrapping
                        // to 0 after the last param.
                        nowIdx++;
                        if (nowIdx >= boostParamList.Count)
                        {
                            nowIdx = 0;
                        }
                        UpdateSpecific(boostParamList, srBoostParamList);

                        fadeState = FADE_STATE.UP;
                    }
                    fadeCanvas.alpha = nowAlpha;
                    break;
                }
        }
    }


    /// <summary>
    /// The SR list is read at the same nowIdx, so it must be at least as long as paramList. The
    /// value given to GetValue is the SR value minus the base value, so 150 against 100 passes 50.
    /// </summary>
    void UpdateSpecific(List<MstEventSpecificCardGroup.BoostParam> paramList, List<MstEventSpecificCardGroup.BoostParam> srParamList)
    {
        txtSpecific.SetLabel(paramList[nowIdx].title);
        txtSpecificValue.SetLabel(paramList[nowIdx].valueText);

        if (srParamList != null)
        {
            txtSrSpecificValue.SafeActive(true);
            txtSrSpecificValue.SetLabel(srParamList[nowIdx].mstEventSpecificName.GetValue(srParamList[nowIdx].index, srParamList[nowIdx].value - paramList[nowIdx].value));
        }
    }
}
