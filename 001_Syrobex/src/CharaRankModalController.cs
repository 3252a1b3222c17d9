/*
 * A modal with two tabs, attribute bonuses and rank rewards, for one character. SetData stores the
 * character before the modal appears. ViewActionWillApper then passes it to both views and opens
 * the bonus tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharaRankModalController : ModalController
{

    [SerializeField]
    [DisplayName("属性値ボーナスボタン")]
    private ButtonComponent btnBonus;

    [SerializeField]
    [DisplayName("報酬ボタン")]
    private ButtonComponent btnReward;

    [SerializeField]
    [DisplayName("属性値ボーナス")]
    private CharaRankBonusView bonusView;

    [SerializeField]
    [DisplayName("報酬")]
    private CharaRankRewardView rewardView;

    private MstCharaData charaData;


    protected override void Awake()
    {
        // The tab buttons are wired before base.Awake runs.
        this.btnBonus.SetBtnInit( new BtnOption( string.Empty, 1, this.OnBonus ) );
        this.btnReward.SetBtnInit( new BtnOption( string.Empty, 1, this.OnReward ) );
        base.Awake();
    }

    private void OnBonus()
    {
        // The two buttons' states and the two views are switched as a pair, so exactly one tab
        // appears selected and visible.
        this.btnBonus.State = true;
        this.btnReward.State = false;
        this.bonusView.SafeActive( true );
        this.rewardView.SafeActive( false );
    }

    private void OnReward()
    {
        this.btnBonus.State = false;
        this.btnReward.State = true;
        this.bonusView.SafeActive( false );
        this.rewardView.SafeActive( true );
    }

    public void SetData( MstCharaData data )
    {
        this.charaData = data;
    }

    protected override void ViewActionWillApper()
    {
        if( null != this.bonusView )
        {
            // Both views are built from the character stored by SetData, before the base
            // appearance logic runs.
            this.bonusView.InitView( this.charaData );
        }

        if( null != this.rewardView )
        {
            this.rewardView.InitView( this.charaData );
        }

        // The modal always opens on the bonus tab, whichever tab was last shown.
        this.OnBonus();

        base.ViewActionWillApper();
    }

    protected override void ViewActionWillDisappear()
    {
        base.ViewActionWillDisappear();
    }
}
