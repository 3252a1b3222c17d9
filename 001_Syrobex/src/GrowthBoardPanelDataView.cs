/*
 * Draws one growth board panel and passes its taps and long holds, with the panel's data, to
 * callbacks supplied by the board. InitGrowthBoardPanel stores the data and callbacks, turns on
 * one background by reward type, and writes the effect label. It then shows at most one of four
 * status markers and registers the button handlers. ReleaseParticleAction and ReleaseParticleReset
 * start and hide the release particle effect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 成長すごろくパネル
/// </summary>
public class GrowthBoardPanelDataView : BaseDataView
{
	[SerializeField]
	private ButtonComponent btnComponent;

	/// <summary>
	/// Holds the last status given to InitGrowthBoardPanel; GrowthBoardDataView reads it to choose
	/// a line prefab, and only RELEASED and CAN_RELEASE turn on a marker.
	/// </summary>
	public DEFINE_GROWTH_BOARD.PANEL_STATUS panelStatus;

	/// <summary>
	/// パネル効果表示ラベル
	/// </summary>
	[SerializeField]
	private Text txtPanelEffect;
	
	/// <summary>
	/// パネル解説ラベル
	/// </summary>
	[SerializeField]
	private Text txtPanelCondition;

	/// <summary>
	/// クリアーオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject objCleared;

	/// <summary>
	/// 枠チケットクリアーオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject objExtraRarityCleared;

	/// <summary>
	/// 解放可能オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject objReleaseable;

	/// <summary>
	/// 枠チケット解放可能オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject objExtraRarityReleaseable;

	[Header("獲得効果による背景切替設定")]
	/// <summary>
	/// データなし/仮受け用画像
	/// </summary>
	[SerializeField]
	private GameObject bgItemDefault;
    /// <summary>
    /// 数値Up Love
    /// </summary>
    [SerializeField]
    private GameObject bgItemPowerUpLove;
    /// <summary>
    /// 数値Up Power
    /// </summary>
    [SerializeField]
    private GameObject bgItemPowerUpPower;
    /// <summary>
    /// 数値Up Cool
    /// </summary>
    [SerializeField]
    private GameObject bgItemPowerUpCool;
    /// <summary>
    /// キャラランクUP
    /// </summary>
    [SerializeField]
    private GameObject bgItemRankUp;
	/// <summary>
	/// センタースキル
	/// </summary>
	[SerializeField]
	private GameObject bgItemCenterSkill;
	/// <summary>
	/// パッシブスキル
	/// </summary>
	[SerializeField]
	private GameObject bgItemPassiveSkill;
	/// <summary>
	/// 衣装解放
	/// </summary>
	[SerializeField]
	private GameObject bgItemCostume;
	/// <summary>
	/// レベル上限解放
	/// </summary>
	[SerializeField]
	private GameObject bgItemLevelReleace;
	/// <summary>
	/// アイテム獲得
	/// </summary>
	[SerializeField]
	private GameObject bgItemGetItem;
	/// <summary>
	/// プロフィール解放
	/// </summary>
	[SerializeField]
	private GameObject bgItemProfReleace;
    /// <summary>
    /// 新規解放ボード
    /// </summary>
    [SerializeField]
    private GameObject bgItemNewBoard;
    /// <summary>
    /// スキル強化
    /// </summary>
    [SerializeField]
    private GameObject bgItemSkillUp;

	/// <summary>
	/// 枠変化チケット
	/// </summary>
	[SerializeField]
	private GameObject bgItemExtraRarity;

    /// <summary>
    /// 解放パーティクル
    /// </summary>
    [SerializeField]
    [DisplayName("解放パーティクル")]
    private ParticleSystem releaseParticle;

    /// <summary>
    /// 解放アニメーション
    /// </summary>
    [SerializeField]
    [DisplayName("解放アニメーション")]
    private Animator animReleaceEffect;


    /// <summary>
    /// Given to the tap and long-hold callbacks, so they always receive the data from the latest
    /// InitGrowthBoardPanel call.
    /// </summary>
    MstGrowthBoardPanelData panelData;
    Action<MstGrowthBoardPanelData> tapAction;
    Action<MstGrowthBoardPanelData> longHoldAction;

    /// <summary>
    /// パネル効果表示用フォーマット
    /// </summary>
    const string FORMAT_PARAM = "+{0:D}";

    /// <summary>
    /// パネル初期化
    /// </summary>
    /// <param name="mstPanelData"></param>
    /// <param name="_tapAction"></param>
    /// <param name="status"></param>
    /// <param name="_longHoldAction"></param>
    public void InitGrowthBoardPanel(MstGrowthBoardPanelData mstPanelData, DEFINE_GROWTH_BOARD.PANEL_STATUS status, Action<MstGrowthBoardPanelData> _tapAction = null, Action<MstGrowthBoardPanelData> _longHoldAction = null)
    {
        // メンバに渡されたデータを参照しだしたので、外部からいじられちゃいけない
        panelData = mstPanelData;

        // A null tap action keeps the one stored earlier, so reinitialising without one leaves
        // taps working.
        if (_tapAction != null)
        {
            tapAction = _tapAction;
        }

        // The long-hold action is always replaced, so null clears it, and OnLongHold then does
        // nothing even if a handler was registered before.
        longHoldAction = _longHoldAction;

        panelStatus = status;
        // A panel without mainEffect uses the NONE reward type, which matches no case, so it shows
        // the default background with an empty label.
        if (panelData.mainEffect != null)
        {
            SetBackGroundImage(panelData.mainEffect.rewardType);
        }
        else
        {
            SetBackGroundImage(AppDefine.REWARD_TYPE.NONE);
        }
        SetEffectLabel(panelData.mainEffect);

        // Extra-rarity panels use their own cleared and releasable markers instead of the regular
        // pair.
        var isExtraRarity = (panelData.mainEffect != null
            ? mstPanelData.mainEffect.rewardType == AppDefine.REWARD_TYPE.EXTRA_RARITY
            : false);

        // Exactly one marker is on for RELEASED or CAN_RELEASE and none for other statuses; for
        // example, a released extra-rarity panel shows only objExtraRarityCleared.
        objCleared.SafeActive(!isExtraRarity && status == DEFINE_GROWTH_BOARD.PANEL_STATUS.RELEASED);
        objReleaseable.SafeActive(!isExtraRarity && status == DEFINE_GROWTH_BOARD.PANEL_STATUS.CAN_RELEASE);
        objExtraRarityCleared.SafeActive(isExtraRarity && status == DEFINE_GROWTH_BOARD.PANEL_STATUS.RELEASED);
        objExtraRarityReleaseable.SafeActive(isExtraRarity && status == DEFINE_GROWTH_BOARD.PANEL_STATUS.CAN_RELEASE);

        // The tap handler is registered on every init; the long-hold trigger is registered only
        // when an action was given.
        btnComponent.SetBtnInit(OnTap);

        if (longHoldAction != null)
        {
            btnComponent.SetBtnInit(OnLongHold, ButtonComponent.Trigger.OnLongHold, true);
        }
    }

    /// <summary>
    /// 報酬種類による背景イメージの変更
    /// </summary>
    /// <param name="rewardType"></param>
    private void SetBackGroundImage(AppDefine.REWARD_TYPE rewardType)
    {
        // いったん全部非アクティブにする
        AllNotActive();
        txtPanelEffect.gameObject.SafeActive(true);

        // 獲得報酬によって背景を変える
        switch (rewardType)
        {
            case AppDefine.REWARD_TYPE.PARAM_COOL:
                bgItemPowerUpCool.SafeActive(true);
                break;
            case AppDefine.REWARD_TYPE.PARAM_LOVE:
                bgItemPowerUpLove.SafeActive(true);
                break;
            case AppDefine.REWARD_TYPE.PARAM_POWER:
                bgItemPowerUpPower.SafeActive(true);
                break;
            case AppDefine.REWARD_TYPE.CHARA_RANK:
                bgItemRankUp.SafeActive(true);	// キャラランク
                break;
            case AppDefine.REWARD_TYPE.CENTER_SKILL:
                bgItemCenterSkill.SafeActive(true);	// スキル（センタースキル）
				// Skill, item, profile, level and extra rarity rewards hide the effect label.
				// The label is turned back on before this switch, so a reused panel shows it again.
				txtPanelEffect.gameObject.SetActive(false);
                break;
            case AppDefine.REWARD_TYPE.PASSIVE_SKILL:
                bgItemPassiveSkill.SafeActive(true);	// スキル（パッシブスキル）
				txtPanelEffect.gameObject.SetActive(false);
                break;
            case AppDefine.REWARD_TYPE.GET_ITEM:
                bgItemGetItem.SafeActive(true);	// アイテム獲得
				txtPanelEffect.gameObject.SetActive(false);
                break;
            case AppDefine.REWARD_TYPE.PROF_RELEACE:
                bgItemProfReleace.SafeActive(true);	// プロフィール解放
				txtPanelEffect.gameObject.SetActive(false);
                break;
            case AppDefine.REWARD_TYPE.LEVEL_RELEACE:
                bgItemLevelReleace.SafeActive(true);	// レベル上限
				txtPanelEffect.gameObject.SetActive(false);
                break;
            case AppDefine.REWARD_TYPE.EXTRA_RARITY:
				bgItemExtraRarity.SafeActive(true);
				txtPanelEffect.gameObject.SafeActive(false);
				break;
            // Any reward type not listed, NONE included, shows the default background and leaves
            // the label visible.
            default:
                bgItemDefault.SafeActive(true);
                break;
        }
    }

    /// <summary>
    /// 全て非アクティブにする
    /// </summary>
    private void AllNotActive()
    {
        // Clears every background, including the costume, skill-up and new-board ones, so after a
        // reused panel changes reward type only the one the switch picks stays visible.
        bgItemDefault.SafeActive(false);
        bgItemPowerUpLove.SafeActive(false);
        bgItemPowerUpPower.SafeActive(false);
        bgItemPowerUpCool.SafeActive(false);
        bgItemRankUp.SafeActive(false);
        bgItemCenterSkill.SafeActive(false);
        bgItemPassiveSkill.SafeActive(false);
        bgItemCostume.SafeActive(false);
        bgItemLevelReleace.SafeActive(false);
        bgItemGetItem.SafeActive(false);
        bgItemProfReleace.SafeActive(false);
        bgItemSkillUp.SafeActive(false);
		bgItemNewBoard.SafeActive(false);
		bgItemExtraRarity.SafeActive(false);
    }

    /// <summary>
    /// ラベルに情報をセットする
    /// </summary>
    /// <param name="effectData"></param>
    private void SetEffectLabel(MstGrowthBoardPanelEffectData effectData)
    {
        // Without effect data the label is emptied; SetBackGroundImage has already left it visible
        // over the default background.
        if (effectData == null)
        {
            txtPanelEffect.SetLabel(string.Empty);
            return;
        }

        switch (effectData.rewardType)
        {
            // Only the three stat rewards write a value, such as "+5". Other reward types clear the
            // label text.
            case AppDefine.REWARD_TYPE.PARAM_LOVE:
            case AppDefine.REWARD_TYPE.PARAM_POWER:
            case AppDefine.REWARD_TYPE.PARAM_COOL:
                txtPanelEffect.SetLabel(string.Format(FORMAT_PARAM, effectData.rewardValue));
                break;
            case AppDefine.REWARD_TYPE.CHARA_RANK:
                txtPanelEffect.SetLabel(string.Empty);
                break;
            default:
                txtPanelEffect.SetLabel(string.Empty);
                break;
        }
    }

    /// <summary>
    /// Forwards the stored panelData to the tap action, which stays null until an init call
    /// supplies one.
    /// </summary>
    private void OnTap()
    {
        if (tapAction != null)
        {
            tapAction(panelData);
        }
    }

    private void OnLongHold()
    {
        if (longHoldAction != null)
        {
            longHoldAction(panelData);
        }

        // ViewController側に委譲
        // Popupを表示する処理はViewController側になるため
    }

    /// <summary>
    /// エフェクトの有効をセット
    /// </summary>
    public void ReleaseParticleAction()
    {
        // The particle object is activated before Play, since a particle system on an inactive
        // object does not play.
        releaseParticle.gameObject.SetActive(true);
        releaseParticle.Play();
    }

    /// <summary>
    /// エフェクトの無効
    /// </summary>
    public void ReleaseParticleReset()
    {
        // Only hides the particle object; ReleaseParticleAction turns it back on and restarts
        // playback.
        releaseParticle.gameObject.SetActive(false);
	}
}
