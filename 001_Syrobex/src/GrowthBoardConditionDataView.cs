/*
 * Shows one condition row of a growth-board panel: a label, the required value and the card's
 * current value, with the current value colored by whether the condition is met. InitDataView
 * picks the label and the two numbers from the condition type, writes them into the texts, then
 * compares them. When the condition fails, or for the extra-rarity type when the board or luck is
 * not yet complete, it paints the current value blue and invokes the caller's callback so the
 * release button can be switched off. The card is found through the board's master entry, not
 * passed in.
 */
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

public class GrowthBoardConditionDataView : PrefabBehaviour
{
    #region Constant
    //----------------------------------------
    // Constant
    //----------------------------------------
    /// <summary>
    /// テキスト(カードレベル)
    /// </summary>
    private const string STR_LEVEL = "カードレベル";

    /// <summary>
    /// テキスト(熟練度)
    /// </summary>
    private const string STR_MATURE = "熟練度";

    /// <summary>
    /// テキスト(キャラランク)
    /// </summary>
    private const string STR_CHARA_RANK = "キャラランク";

    /// <summary>
    /// テキスト(オシャレ)
    /// </summary>
    private const string STR_LACK = "オシャレ";

    #endregion
    //----------------------------------------
    #region Variable
    //----------------------------------------
    // テキスト情報
    private string strNeedConditionFormat = "/{0}";        // 必要コンディション数値テキスト
    #endregion
    //----------------------------------------
    #region Serialize class
    //----------------------------------------

    /// <summary>
    /// 条件項目のテキスト
    /// </summary>
    [SerializeField, DisplayName("コンディション項目")]
    private Text txtCondition = null;

    /// <summary>
    /// 必要なステータス数値テキスト
    /// </summary>
    [SerializeField, DisplayName("必要ステータス")]
    private Text txtNeedCondition = null;

    /// <summary>
    /// 現在のステータス数値テキスト
    /// </summary>
    [SerializeField, DisplayName("現在ステータス")]
    private Text txtNowCondition = null;

    #endregion
    //----------------------------------------
    #region Production-DESIGN method
    //----------------------------------------

    /// <summary>
    /// データ初期設定
    /// </summary>
    public void InitDataView(MstGrowthBoardPanelData panelData, MstGrowthBoardPanelConditionData mstConditionData, GrowthBoardDataManager boardDataManager, System.Action ReleaseButtonNotActiveChange) {

        //カードデータ獲得
        int selectCardId = Cache.mst.growthBoard[panelData.boardId].cardId;
        // The card id comes from the board master entry for panelData.boardId, and the user's copy
        // of that card is read from the cache; both lookups expect the entries to exist.
        UserCardData uCard = Cache.user.card[selectCardId];

        // Both stay 0 for the extra-rarity type, so the numeric check 0 <= 0 passes there and the
        // outcome is decided by the board and luck checks further down.
        int needNum = 0;
        int haveNum = 0;

        // 条件データ設定
        switch (mstConditionData.conditionType) {
            case DEFINE_GROWTH_BOARD.PANEL_CONDITION_TYPE.LEVEL:
                this.txtCondition.SetLabel(STR_LEVEL);
                needNum = mstConditionData.conditionValue;
                haveNum = uCard.lv;
                break;

            case DEFINE_GROWTH_BOARD.PANEL_CONDITION_TYPE.MATURE_PARAM:
                this.txtCondition.SetLabel(STR_MATURE);
                needNum = mstConditionData.conditionValue;
                haveNum = uCard.matureParam;
                break;

            // Under the character-rank type the row is labelled with the fashion text and compares
            // against the card's luckParam.
            case DEFINE_GROWTH_BOARD.PANEL_CONDITION_TYPE.CHARA_RANK:
                this.txtCondition.SetLabel(STR_LACK);
                needNum = mstConditionData.conditionValue;
                haveNum = uCard.luckParam;
                break;

            case DEFINE_GROWTH_BOARD.PANEL_CONDITION_TYPE.EXTRA_RARITY:
                // 特殊レアリティの場合は値なし

                this.txtNeedCondition.gameObject.SafeActive(false);
                // With no numbers to show, both number texts are hidden, though they are still
                // written below with 0 and "/0".
                this.txtNowCondition.gameObject.SafeActive(false);
                this.txtCondition.SetLabel(AppTextData.GetText("Talent", 1417));
                break;
        }

        // 現在のコンディション情報設定
        this.txtNowCondition.SetLabel(haveNum);
       
        // 必要なコンディション情報を設定
        this.txtNeedCondition.SetLabel(string.Format(strNeedConditionFormat, needNum));

        // コンディションがクリアしたかどうか
        if (NeedNumCheck(needNum, haveNum)) {
            //条件タイプが臨界点解放だった場合
            if (mstConditionData.conditionType == DEFINE_GROWTH_BOARD.PANEL_CONDITION_TYPE.EXTRA_RARITY) {
                //考察LvMAXかつ特殊レアMAXだったら
                if (!boardDataManager.IsAllCompleteBoard() || !uCard.isMaxLuck) {
                    // Extra rarity counts as met only when every board panel is complete and the
                    // card's luck is at max; for example, a complete board with luck below max
                    // gives blue text and the release button is disabled.
                    TextColorChange(false);
                    // 解放ボタンの状態変更
                    ReleaseButtonNotActiveChange.Invoke();
                } else {
                    TextColorChange(true);
                }
            } else {
                TextColorChange(true);
            }
        } else {
            // Other types fail when the card value is below the requirement, for example need 30
            // and have 25 gives blue text and the callback.
            TextColorChange(false);
            // 解放ボタンの状態変更
            ReleaseButtonNotActiveChange.Invoke();
        }
    }

    /// <summary>
    /// コンディションがクリアしているかどうか
    /// </summary>
    /// <param name="needNum">必要数</param>
    /// <param name="haveNum">保有数</param>
    private bool NeedNumCheck(int needNum, int haveNum) {
        // Reaching the requirement exactly counts as met: need 30 and have 30 returns true.
        if (needNum <= haveNum) {
            return true;
        }

        return false;

    }
    /// <summary>
    /// カラーチェンジ
    /// </summary>
    private void TextColorChange(bool isSuffice) {
        // Only the current-value text is recolored: true gives red, false gives blue, and the
        // required text keeps its color.
        if (isSuffice) {
            this.txtNowCondition.color = AppDefine.ITEM_RED_COLOR;
        }
        else {
            this.txtNowCondition.color = AppDefine.ITEM_BLUE_COLOR;
        }
    }

    #region PrefabBehaviour method
    //----------------------------------------
    // PrefabBehaviour method
    //----------------------------------------

    /// <summary>
    /// テーブル情報作成前に事前に処理する
    /// </summary>
    protected override void ViewActionPrep()
    {
        base.ViewActionPrep();
    }
    #endregion

    #endregion
}
