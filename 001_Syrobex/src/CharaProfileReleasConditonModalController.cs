/*
 * A modal that shows how a character profile is unlocked: either through a card's growth board or
 * by reaching a character rank. SetData fills the labels and images and stores the action for the
 * board button. OnBtnMeltania runs that action and then closes the modal.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CharaProfileReleasConditonModalController : ModalController {

    [SerializeField]
    [DisplayName("ランク")]
    private Text txtCharaRank;

    [SerializeField]
    [DisplayName("タイトル")]
    private Text txtNameTitle;

    [SerializeField]
    [DisplayName("名前")]
    private Text txtName;

    [SerializeField]
    [DisplayName("解放条件")]
    private Text txtConditon;

    [SerializeField]
    [DisplayName("カードグループ")]
    private GameObject cardGroup;

    [SerializeField]
    [DisplayName("カード")]
    private GameImageView cardImageView;

    [SerializeField]
    [DisplayName("ツキノボードへボタン")]
    private ButtonComponent btnMeltania;

    [SerializeField]
    [DisplayName("キャラ画像")]
    private GameImageView charaOrgImage;

    [SerializeField]
    [DisplayName("カード")]
    private Transform cardRoot;

    [SerializeField]
    [DisplayName("カードなしの警告")]
    private GameObject gmoWarning;

    [SerializeField]
    [DisplayName("タレントランク")]
    private GameObject gmoCharaRank;

    private UserCharaProfile profileData;
    /// <summary>
    /// Set only by the owned-card branch or the rank branch. SetData never clears it, so an action
    /// from an earlier call remains when neither branch sets one.
    /// </summary>
    private Action meltaniaAction;

    protected override void Awake() {
        base.Awake();
        this.btnMeltania.SetBtnInit( this.OnBtnMeltania );
        // The no-card warning is hidden by default and shown only for an unowned card.
        this.gmoWarning.SafeActive( false );
    }

    public void SetData( UserCharaProfile profile )
    {
        this.profileData = profile;

        // The rank block is hidden when the user does not have this character.
        UserCharaData userChara = Cache.user.GetUserChara( this.profileData.profileData.charaId );
        if( null == userChara )
        {
            this.gmoCharaRank.SafeActive( false );
        }
        else
        {
            this.gmoCharaRank.SafeActive( true );
            this.txtCharaRank.SetLabel( Cache.user.GetUserChara( this.profileData.profileData.charaId ).charaRank );
        }

        // In this branch, condiGrowthBoard holds the id of the card the condition refers to.
        if( profile.isGrowthBoardCondi )
        {
            int cardId = profile.condiGrowthBoard;
            MstCardData cardData = Cache.mst.GetCardData( cardId );

            UserCardData userCard = Cache.user.GetUserCard( cardId );

            this.btnMeltania.State = true;
            this.cardGroup.SafeActive( true );
            this.charaOrgImage.SafeActive( false );
            this.txtNameTitle.SetLabel( AppTextData.GetText( "OtherPage", 2101 ) );
            this.txtName.SetLabel( cardData.cardName );
            this.txtConditon.SetLabel( AppTextData.GetText( "OtherPage", 2102 ) );
            // Card not owned: the placeholder image and warning show, the board button is hidden,
            // and meltaniaAction is not set here.
            if( null == userCard )
            {
                this.cardImageView.SafeActive( true );
                this.btnMeltania.SafeActive( false );
                this.gmoWarning.SafeActive( true );
            }
            else
            {
                this.cardImageView.SafeActive( false );
                // The card view prefab is loaded under cardRoot. It is initialised with the user's
                // copy of the card once the callback runs.
                Load<CardBaseDataView>( "Prefabs/Card/CardDetailImageView", this.cardRoot.transform, (cardView) =>
                {
                    cardView.ViewWillApper();
                    cardView.InitBaseCardData( userCard, false );
                }, Cache.CACHE_TYPE.PANEL );
                this.btnMeltania.SafeActive( true );


                this.meltaniaAction = () =>
                {
                    // Opens the growth board page for this card.
                    Syrobex.PageManager.AddOpen( "TALENT_GROWTH_BOARD", true, cardId );
                };
            }
        }
        
        // If both condition flags are set, this branch runs second. Its labels, images, button
        // state and action then replace those from the card branch.
        if( profile.isCharaRankCondi )
        {
            // The profile master data is looked up by profileId. The character comes from that
            // record, not from the user's profile data.
            MstCharaProfileData profileData = Cache.mst.charaProfile[profile.profileId];
            MstCharaData charaData = Cache.mst.GetCharaData( profileData.charaId );

            this.cardGroup.SafeActive( false );
            this.charaOrgImage.SafeActive( true );
            this.btnMeltania.State = false;
            this.txtNameTitle.SetLabel( AppTextData.GetText( "OtherPage", 2103 ) );
            this.txtName.SetLabel( charaData.charaName );
            this.txtConditon.SetLabel( AppTextData.GetText( "OtherPage", 2104, this.profileData.condiCharaRank ) );

            // The full character image name comes from the CHARA_ORG_FULL format, filled with the
            // character's resource prefix.
            var imageName = string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CHARA_ORG_FULL], charaData.resourcePrefix);
            this.charaOrgImage.LoadImageName(imageName);

            this.meltaniaAction = () =>
            {
                Syrobex.PageManager.AddOpen("TALENT_GROWTH_BOARD_DATA", true, AppDefine.CARD_PAGE_STATE.MELTANIA_BOARD);
            };
            
        }
    }

    private void OnBtnMeltania()
    {
        // With no stored action, the press does nothing and the modal stays open.
        if (null != this.meltaniaAction)
        {
            this.meltaniaAction();
            this.HideModal();
        }
    }
}
