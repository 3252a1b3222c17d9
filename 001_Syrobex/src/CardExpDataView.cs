/*
 * Shows a card's experience gauge and its character's intimacy gauge, and passes the gauge's
 * level-up and end-of-move callbacks on to the caller. InitCardExpDataView sets up both displays.
 * MoveCardGauge then stores the post-change card and the callbacks in fields. LevelUped and
 * GaugeMoveEnd read those fields when the gauge calls back, so they always belong to the latest
 * move.
 */
using UnityEngine;

public class CardExpDataView : PrefabBehaviour
{
    [SerializeField, DisplayName("経験値ゲージ")]
    private CardExpGaugeView cardExpGauge;

    [SerializeField, DisplayName("親密度表示親")]
    private Transform intimacyRoot;
    private IntimacyView intimacyView;

    private UserCardData afterCardData;
    private bool isLevelUped = false;

    private System.Action levelUpAction;
    private System.Action<UserCardData> levelUpEndAction;

    /// <summary>
    /// Proxies the gauge's moving flag; with no gauge assigned, reads give false and writes are
    /// ignored.
    /// </summary>
    public bool isMoving
    {
        get
        {
            if (cardExpGauge == null)
                return false;
            return cardExpGauge.isMoving;
        }
        set
        {
            if (cardExpGauge == null)
                return;
            cardExpGauge.isMoving = value;
        }
    }

    public void InitCardExpDataView(UserCardData userCardData, AppDefine.CARD_DISP_PATTERN cardDispPattern = AppDefine.CARD_DISP_PATTERN.INTIMACY)
    {
        // Only the live-result pattern shows and fills the experience gauge; every other pattern
        // hides it and clears its moving flag.
        if (cardDispPattern == AppDefine.CARD_DISP_PATTERN.LIVE_RESULT)
        {
            if (cardExpGauge != null)
            {
                cardExpGauge.InitCardExpgauge(userCardData);
            }
        }
        else
        {
            cardExpGauge.SafeActive(false);
            isMoving = false;
        }

        int charaId = userCardData.mstCard.charactorId;
        // When the card's character is missing from the user's cache, the intimacy display is left
        // untouched.
        if (Cache.user.chara.ContainsKey(charaId))
        {
            UserCharaData charaData = Cache.user.chara[charaId];

            if (intimacyView != null)
            {
                intimacyView.SetData(charaData.intimacy, charaData.maxIntimacy);
            }
            else
            {
                // The first call loads the prefab under intimacyRoot and keeps it in intimacyView,
                // so later calls only refresh the values.
                Load<IntimacyView>("Prefabs/Common/Parts/IntimacyView", intimacyRoot, (_view) =>
                {

                    intimacyView = _view;
                    intimacyView.rectTransform.anchoredPosition = Vector2.zero;
                    intimacyView.SetData(charaData.intimacy, charaData.maxIntimacy);

                    intimacyView.ViewWillApper();

                }, Cache.CACHE_TYPE.PANEL);
            }
        }
    }

    /// <summary>
    /// 成功した時にアクションを発動して
    /// SkipGaugeが発動した場合にもアクションを呼ぶ
    /// </summary>
    public void MoveCardGauge(UserCardData newUserCardData, UserCardData beforeUserCardData, System.Action _levelUpAction = null, System.Action<UserCardData> _levelUpEndAction = null)
    {
        if (cardExpGauge != null)
        {
            afterCardData = newUserCardData;
            isLevelUped = false;

            levelUpAction = _levelUpAction;
            levelUpEndAction = _levelUpEndAction;

            // The gauge is driven by the experience gained, e.g. 1200 after minus 900 before moves
            // it by 300.
            int moveExp = newUserCardData.exp - beforeUserCardData.exp;
            cardExpGauge.GaugeMoveFrom(newUserCardData, moveExp, LevelUped, GaugeMoveEnd);
        }
    }

    private void LevelUped()
    {
        if (levelUpAction != null)
            levelUpAction();

        // Records that the move crossed a level so GaugeMoveEnd knows whether to report the new
        // card data.
        isLevelUped = true;
    }

    public void GaugeMoveEnd()
    {
        // The end callback fires only when at least one level-up was reported during this move.
        if (levelUpEndAction != null && isLevelUped)
            levelUpEndAction(afterCardData);
    }

    public void FlashIntimacy()
    {
        if (intimacyView != null)
        {
            intimacyView.PlayGaugeMovedAnim();
        }
    }

    public void SkipGauge()
    {
        if (cardExpGauge != null)
        {
            cardExpGauge.SkipGauge();
        }
    }
}
