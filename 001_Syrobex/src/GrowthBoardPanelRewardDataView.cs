/*
 * Fills the detail view for one growth-board panel with text about its reward.
 * InitGrowthBoardModalPanel resolves the player's card and passes the panel to the base
 * InitGrowthBoardPanel. It then writes the effect sentence through SetEffectComment, hides all
 * five pattern objects and turns on the one that suits the main reward type. The helpers choose
 * between a preview layout and pattern 5 by comparing the inherited panelStatus with RELEASED, so
 * released panels show past-tense text. InitGrowthBoardModal and InitInBulkRelease reuse pattern 4
 * for plain messages that have no panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GrowthBoardPanelRewardDataView : GrowthBoardPanelDataView
{
    [SerializeField, DisplayName("効果テキスト")]
    private Text txtEffectComment;

    [SerializeField, DisplayName("アップ前パラメータ")]
    private Text txtBeforeParam;

    [SerializeField, DisplayName("アップ後パラメータ")]
    private Text txtAfterParam;

    [SerializeField, DisplayName("パターン2コメント")]
    private Text txtPetuern2;

    [SerializeField, DisplayName("パターン3スキル名1")]
    private Text txtSkillName1;

    [SerializeField, DisplayName("パターン3スキル名2")]
    private Text txtSkillName2;

    [SerializeField, DisplayName("パターン3スキル効果1")]
    private Text txtSkillEffect1;

    [SerializeField, DisplayName("パターン3スキル効果2")]
    private Text txtSkillEffect2;

    [SerializeField, DisplayName("パターン4コメント")]
    private Text txtPetuern4;

    [SerializeField, DisplayName("パターン5コメント")]
    private Text txtResultComment;

    [SerializeField, DisplayName("表示パターン1")]
    private GameObject gmoPettern1;

    [SerializeField, DisplayName("表示パターン2")]
    private GameObject gmoPettern2;

    [SerializeField, DisplayName("表示パターン3")]
    private GameObject gmoPettern3;

    [SerializeField, DisplayName("表示パターン4")]
    private GameObject gmoPettern4;

    [SerializeField, DisplayName("表示パターン5")]
    private GameObject gmoPettern5;

    [SerializeField, DisplayName("Panelイメージ")]
    private GameObject gmoBgPanel;

    /// <summary>
    /// Set by InitGrowthBoardModalPanel from the user's data for the board's card, and left
    /// unchanged when no panel is passed.
    /// </summary>
    private UserCardData userCardData;

    /// <summary>
    /// Parameter labels inserted into text 1801 for the three PARAM reward types.
    /// </summary>
    private const string LOVE = "LOVE";
    private const string POWER = "POWER";
    private const string COOL = "COOL";
    private const string RANK = "RANKUP";
    private const string CENTER = "CENTER";
    private const string PASSIVE = "PASSIVE";
    private const string COSTUME = "COSTUME";

    public void InitGrowthBoardModalPanel(MstGrowthBoardPanelData mstPanelData, DEFINE_GROWTH_BOARD.PANEL_STATUS status)
    {
        int cardId = 0;
        if (mstPanelData != null)
        {
            // The board's master row supplies the card id, which is the key for the user's card
            // data.
            cardId = Cache.mst.growthBoard[mstPanelData.boardId].cardId;
            userCardData = Cache.user.card[cardId];
            if (userCardData == null)
            {
                Debug.LogError("ユーザーカードデータ照合エラー");
            }
        }
        // Runs before SetEffectComment and the switch, both of which read the inherited
        // panelStatus.
        InitGrowthBoardPanel(mstPanelData, status);

        MstGrowthBoardPanelEffectData effectData = mstPanelData.mainEffect;
        AppDefine.REWARD_TYPE rewardType = effectData.rewardType;
        int rewardValue = effectData.rewardValue;
        // For released panels this writes txtResultComment, which pattern 5 then shows for
        // parameter, rank and level rewards.
        SetEffectComment(mstPanelData);
        // Every pattern starts hidden so that the switch below decides which one is visible;
        // reward types without a case show none of them.
        gmoPettern1.SetActive(false);
        gmoPettern2.SetActive(false);
        gmoPettern3.SetActive(false);
        gmoPettern4.SetActive(false);
        gmoPettern5.SetActive(false);

        switch (rewardType)
        {
            case AppDefine.REWARD_TYPE.PARAM_LOVE:
                // Example: with redParam 120 and rewardValue 15, the view shows 120 before and 135
                // after.
                SetLabelBeforeAfter(userCardData.redParam, userCardData.redParam + rewardValue);
                break;
            case AppDefine.REWARD_TYPE.PARAM_POWER:
                SetLabelBeforeAfter(userCardData.yellowParam, userCardData.yellowParam + rewardValue);
                break;
            case AppDefine.REWARD_TYPE.PARAM_COOL:
                SetLabelBeforeAfter(userCardData.blueParam, userCardData.blueParam + rewardValue);
                break;
            case AppDefine.REWARD_TYPE.CHARA_RANK:
                // The rank comes from the player's character record, found through the card
                // master's character id.
                int charaId = Cache.mst.card[userCardData.cardId].charactorId;
                int charaRank = Cache.user.chara[charaId].charaRank;
                SetLabelBeforeAfter(charaRank, charaRank + rewardValue);
                break;
            case AppDefine.REWARD_TYPE.CENTER_SKILL:
                SetLabelSkill(userCardData.centerSkill, userCardData.GetCenterSkillNextLv(), true);
                break;
            case AppDefine.REWARD_TYPE.PASSIVE_SKILL:
                SetLabelSkill(userCardData.passiveSkill, userCardData.GetPassiveSkillNextLv());
                break;
            case AppDefine.REWARD_TYPE.GET_ITEM:
                // For item rewards, pattern 2 previews the item name through text 1601 before
                // release, and pattern 5 reports the item as obtained afterwards.
                if (panelStatus != DEFINE_GROWTH_BOARD.PANEL_STATUS.RELEASED)
                {
                    gmoPettern2.SetActive(true);
                    uGUITextExtension.SetLabel(txtPetuern2, AppTextData.GetText("Talent", 1601, Cache.mst.item[effectData.rewardId].itemName));
                }
                else
                {
                    gmoPettern5.SetActive(true);
                    uGUITextExtension.SetLabel(txtResultComment, Cache.mst.item[effectData.rewardId].itemName + "を入手しました。");
                }
                break;
            case AppDefine.REWARD_TYPE.PROF_RELEACE:
                if (panelStatus != DEFINE_GROWTH_BOARD.PANEL_STATUS.RELEASED)
                {
                    gmoPettern2.SetActive(true);
                    uGUITextExtension.SetLabel(txtPetuern2, AppTextData.GetText("Talent", 1602, Cache.mst.charaProfile[effectData.rewardId].title));
                }
                else
                {
                    gmoPettern5.SetActive(true);
                    uGUITextExtension.SetLabel(txtResultComment, Cache.mst.charaProfile[effectData.rewardId].title + "を入手しました。");
                }
                break;
            case AppDefine.REWARD_TYPE.LEVEL_RELEACE:
                SetLabelBeforeAfter(userCardData.GetMaxLv(), userCardData.GetNextMaxLv());
                break;
            case AppDefine.REWARD_TYPE.BOARD:
                if (panelStatus != DEFINE_GROWTH_BOARD.PANEL_STATUS.RELEASED)
                {
                    gmoPettern4.SetActive(true);
                    // The board-unlock preview uses pattern 4 without the panel background image.
                    gmoBgPanel.SetActive(false);
                }
                else
                {
                    gmoPettern5.SetActive(true);
                    string text = AppTextData.GetText("Talent", 2001);
                    // Changes the ending of the preview sentence to past tense for the released
                    // result.
                    text = text.Replace("します。", "しました。");
                    uGUITextExtension.SetLabel(txtResultComment, text);
                }
                break;
            case AppDefine.REWARD_TYPE.EXTRA_RARITY:
                // Uses effectList rather than mainEffect to find the background item to name.
                SetrewardTypeExtraRarityText(mstPanelData.effectList);
                break;
        }
    }

    private void SetrewardTypeExtraRarityText(List<MstGrowthBoardPanelEffectData> effectDataList)
    {
        string itemName = string.Empty;
        // Takes the first entry whose reward id is an item of type HOME_BACKGROUND; if none
        // matches, itemName stays empty in text 1603.
        foreach (MstGrowthBoardPanelEffectData effectData in effectDataList)
        {
            if (null != Cache.mst.GetItemData(effectData.rewardId) && Cache.mst.GetItemData(effectData.rewardId).itemType == AppDefine.ITEM_TYPE.HOME_BACKGROUND)
            {
                itemName = Cache.mst.GetItemData(effectData.rewardId).itemName;
                break;
            }
        }

        string text = AppTextData.GetText("Talent", 1603, itemName);
        if (panelStatus != DEFINE_GROWTH_BOARD.PANEL_STATUS.RELEASED)
        {
            gmoPettern4.SetActive(true);
            uGUITextExtension.SetLabel(txtPetuern4, text);
            // Nothing here resets this alignment, so it stays on the Text component for later
            // messages.
            txtPetuern4.alignment = TextAnchor.MiddleLeft;
        }
        else
        {
            gmoPettern5.SetActive(true);
            text = text.Replace("します。", "しました。");
            uGUITextExtension.SetLabel(txtResultComment, text);
            txtResultComment.alignment = TextAnchor.MiddleLeft;
        }
    }

    private void SetEffectComment(MstGrowthBoardPanelData panelData)
    {
        if (panelData == null)
        {
            uGUITextExtension.SetLabel(txtEffectComment, string.Empty);
            return;
        }

        // Each entry rebuilds the sentence from mainEffect's type with that entry's rewardValue
        // and writes the same label, so the last entry's text is the one that remains.
        for (int i = 0; i < panelData.effectList.Count; i++)
        {
            MstGrowthBoardPanelEffectData growthBoardpanel = panelData.effectList[i];
            // Wraps the reward value in the color format with the red color code so it stands out.
            string addPoint = string.Format(AppDefine.FORMAT_TEXT_COLOR, AppDefine.ITEM_RED_COLOR16, growthBoardpanel.rewardValue);
            string text = string.Empty;
            // Types without a case here, including skill, profile and item rewards, leave text
            // empty, which clears the label.
            switch (panelData.mainEffect.rewardType)
            {
                case AppDefine.REWARD_TYPE.PARAM_LOVE:
                    text = AppTextData.GetText("Talent", 1801, LOVE, addPoint);
                    break;
                case AppDefine.REWARD_TYPE.PARAM_POWER:
                    text = AppTextData.GetText("Talent", 1801, POWER, addPoint);
                    break;
                case AppDefine.REWARD_TYPE.PARAM_COOL:
                    text = AppTextData.GetText("Talent", 1801, COOL, addPoint);
                    break;
                case AppDefine.REWARD_TYPE.CHARA_RANK:
                    text = AppTextData.GetText("Talent", 1802, Cache.mst.card[Cache.mst.growthBoard[panelData.boardId].cardId].charaData.charaName, addPoint);
                    break;
                case AppDefine.REWARD_TYPE.CENTER_SKILL:
                    break;
                case AppDefine.REWARD_TYPE.PASSIVE_SKILL:
                    break;
                case AppDefine.REWARD_TYPE.PROF_RELEACE:
                    break;
                case AppDefine.REWARD_TYPE.LEVEL_RELEACE:
                    // -1 is treated as meaning there is no next cap, so the gap to the previous
                    // cap is shown instead. Example: caps 60 then 70 give 10, and at the top cap
                    // 80 with a previous cap of 70 the result is also 10.
                    if (userCardData.GetNextMaxLv() != -1)
                    {
                        text = AppTextData.GetText("Talent", 1803, userCardData.mstCard.cardName, (userCardData.GetNextMaxLv() - userCardData.GetMaxLv()));
                    }
                    else
                    {
                        text = AppTextData.GetText("Talent", 1803, userCardData.mstCard.cardName, (userCardData.GetMaxLv() - userCardData.GetPreMaxLv()));
                    }
                    break;
            }

            // Before release the sentence goes to the effect label; after release it goes to the
            // result label in past tense.
            if (panelStatus != DEFINE_GROWTH_BOARD.PANEL_STATUS.RELEASED)
            {
                uGUITextExtension.SetLabel(txtEffectComment, text);
            }
            else
            {
                text = text.Replace("します。", "しました。");
                uGUITextExtension.SetLabel(txtResultComment, text);
            }
        }
    }

    private void SetLabelBeforeAfter(int beforeParam, int afterParam)
    {
        // For a released panel only pattern 5 is shown, because SetEffectComment has already
        // written its text.
        if (panelStatus != DEFINE_GROWTH_BOARD.PANEL_STATUS.RELEASED)
        {
            gmoPettern1.SetActive(true);
            uGUITextExtension.SetLabel(txtBeforeParam, AppTextData.GetText("Talent", 1903, beforeParam));
            uGUITextExtension.SetLabel(txtAfterParam, AppTextData.GetText("Talent", 1903, afterParam));
        }
        else
        {
            gmoPettern5.SetActive(true);
        }
    }

    private void SetLabelSkill(MstSkillData mSkillData, MstSkillData mNextSkillData, bool isCenter = false)
    {
        string skillName = string.Empty;
        string skillComment = string.Empty;
        // Level 0 is treated as not yet learned: the name becomes a center or sub skill
        // placeholder built with text 1414, and there is no effect comment.
        if (mSkillData.lv == 0)
        {
            if (isCenter)
            {
                skillName = "センタースキル (" + AppTextData.GetText("Talent", 1414) + ")";
            }
            else
            {
                skillName = "サブスキル (" + AppTextData.GetText("Talent", 1414) + ")";
            }
        }
        else
        {
            skillName = mSkillData.name;
            skillComment = AppTextData.GetText("Talent", 2003, mSkillData.lv, mSkillData.comment);
        }

        // Falls back to pattern 5 when the panel is released or when there is no next skill level
        // to preview.
        if (panelStatus != DEFINE_GROWTH_BOARD.PANEL_STATUS.RELEASED && mNextSkillData != null)
        {
            // Only the next level's description is highlighted in the red color.
            string skillPoint = string.Format(AppDefine.FORMAT_TEXT_COLOR, AppDefine.ITEM_RED_COLOR16, AppTextData.GetText("Talent", 2003, mNextSkillData.lv, mNextSkillData.comment));
            gmoPettern3.SetActive(true);
            uGUITextExtension.SetLabel(txtSkillName1, skillName);
            uGUITextExtension.SetLabel(txtSkillEffect1, skillComment);
            uGUITextExtension.SetLabel(txtSkillName2, mNextSkillData.name);
            uGUITextExtension.SetLabel(txtSkillEffect2, skillPoint);
        }
        else
        {
            gmoPettern5.SetActive(true);
            string text = AppTextData.GetText("Talent", 2004, mSkillData.name);
            uGUITextExtension.SetLabel(txtResultComment, text);
        }
    }

    /// <summary>
    /// Neither this method nor InitInBulkRelease hides patterns 1, 2, 3 or 5; each only switches
    /// off the panel image and shows pattern 4 with its text.
    /// </summary>
    public void InitGrowthBoardModal()
    {
        gmoBgPanel.SetActive(false);
        gmoPettern4.SetActive(true);
        uGUITextExtension.SetLabel(txtPetuern4, AppTextData.GetText("Talent", 2001));
    }

    public void InitInBulkRelease(string message)
    {
        gmoBgPanel.SetActive(false);
        gmoPettern4.SetActive(true);
        uGUITextExtension.SetLabel(txtPetuern4, message);
    }

}
