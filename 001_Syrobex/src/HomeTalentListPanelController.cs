/*
 * Lets the user pick up to two welcome characters, a left card and a right card. On appearing, the
 * panel applies the user's background, then either loads the talent list once and seeds both
 * selections from the saved settings, or refreshes an already loaded list. TapCardSelect moves
 * cards in and out of the two slots. OnOK sends the pair to user/edit/welcome, and the success
 * handler shows a confirmation, then downloads voice resources before leaving. OnBack asks before
 * throwing away picks that differ from the saved ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


public class HomeTalentListPanelController : PanelController
{
    [SerializeField][DisplayName("設定するボタン")]
    ButtonComponent btnOK;
    [SerializeField][DisplayName("タレントリストルート")]
    Transform trTalentListRoot;

    [SerializeField][DisplayName("ヘルプ文言")]
    Text helpText;

    TalentListDataView talentListDataView;
    /// <summary>
    /// 0 marks an empty slot; every check in this class treats 0 that way.
    /// </summary>
    int selectLeftCardId;
    int selectRightCardId;

    private void Awake()
    {
        //テキスト設定
        helpText.SetLabel(AppTextData.GetText("Home", 1310));
    }

    protected override void ViewActionWillApper()
    {
        // 背景の更新まわり
        int itemId = Cache.user.param.backgroundItemId;
        MstItemData mstItem = Cache.mst.GetItemData(itemId);

        // With no item record for the saved id, the background is left as it was.
        if (mstItem != null)
        {
            ContentsBehaviour<Syrobex.PageManager>.Instance.SetBackGroundImage(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.HOME_BACKGROUND], mstItem.resource));
        }

        if (null == talentListDataView)
        {
            PrefabBehaviour.Load<TalentListDataView>("Prefabs/Common/Parts/TalentListDataView", trTalentListRoot, (dataView) =>
            {
                dataView.InitDataView(AppDefine.CARD_PAGE_STATE.HOME_OPTION, TapCardSelect, LongTapCardSelect, null, null, AppDefine.UNIT_TYPE.LIVE);
                talentListDataView = dataView;
                talentListDataView.ViewWillApper();
            });

            // The selections are seeded only on the first appearance, so later appearances keep
            // the picks made so far. These lines run right after the load call, without waiting
            // for its callback.
            selectLeftCardId = Cache.user.param.welcomeLeftCardItemId;
            selectRightCardId = Cache.user.param.welcomeRightCardItemId;
        }
        else
        {
            talentListDataView.ViewUpdate();
        }

        // The button is rebound on each appearance.
        btnOK.SetBtnInit(OnOK);

        base.ViewActionWillApper();
    }

    void OnOK()
    {
        // At least one slot must be filled; with both empty, no request is sent.
        if (selectLeftCardId == 0 && selectRightCardId == 0)
        {
            ModalMonoManager.OpenMessageModal(string.Empty, "お出迎えキャラが選択されていません。\nキャラを選択して下さい。", BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1, null), TextAnchor.MiddleCenter);
        }
        else
        {
            // 決定処理
            IDictionary<object, object> dic = new Dictionary<object, object>
            {
                {"card_item_id_1", selectLeftCardId},
                {"card_item_id_2", selectRightCardId}
            };

            // An empty slot is sent as 0.
            RequestApiAccess("user/edit/welcome", dic, SuccessedOptionWelcome);
        }
    }

    void SuccessedOptionWelcome(ServerAccess access, AppData data)
    {
        bool isLeft = (selectLeftCardId != 0);
        bool isRight = (selectRightCardId != 0);

		string charaNameL = string.Empty;
		string charaNameR = string.Empty;
        string message = string.Empty;
        int musicCharaId = 0;

        if (isLeft)
        {
            MstCardData leftCardData = Cache.mst.GetCardData(selectLeftCardId);
            MstCharaData charaDataL = Cache.mst.GetCharaData(leftCardData.charactorId);
            charaNameL = charaDataL.charaName;
            musicCharaId = charaDataL.charaId;
        }

        if (isRight)
        {
            MstCardData rightCardData = Cache.mst.GetCardData(selectRightCardId);
            MstCharaData charaDataR = Cache.mst.GetCharaData(rightCardData.charactorId);
            charaNameR = charaDataR.charaName;
            // The left character wins. The right one is used only when the left slot is empty:
            // left character 12 with right 7 gives 12, while an empty left slot with right 7 gives
            // 7.
            if (musicCharaId == 0)
            {
                musicCharaId = charaDataR.charaId;
            }
        }

        // Text 1322 takes both names and 1321 takes one. With neither slot set the message stays
        // empty, a case OnOK already blocks.
        if (isLeft && isRight)
        {
            message = AppTextData.GetText("Home", 1322, charaNameL, charaNameR);
        }
        else if (isLeft && !isRight)
        {
            message = AppTextData.GetText("Home", 1321, charaNameL);
        }
        else if (!isLeft && isRight)
        {
            message = AppTextData.GetText("Home", 1321, charaNameR);
        }
        
        // Closing the dialog runs DecideWelcomeChara.
        ModalMonoManager.OpenMessageModal(AppTextData.GetText("Home", 1320), message, BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1, DecideWelcomeChara), TextAnchor.MiddleCenter);

        if (musicCharaId != 0)
        {
            // Stored only when at least one slot is filled.
            AppKvsManager.user.maintenanceCharaId = musicCharaId;
        }
    }

    void DecideWelcomeChara()
    {
        // Both a finished download and a cancelled one end in OnBack.
        ResourceDownLoad downLoad = new ResourceDownLoad((_keeper) => {
            OnBack();
        });
        // The voice resources come from the welcome characters in the user's cached data, not from
        // the two card ids picked here.
        downLoad.AddWelcomeCharaVoiceResource(Cache.user.param.welcomeLeftChara);
        downLoad.AddWelcomeCharaVoiceResource(Cache.user.param.welcomeRightChara);
        downLoad.SetCancelCallback(OnBack);
        AccessMonoManager.Instance.AccessKeeperSet(downLoad, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
    }

    public override void OnBack()
    {
        // Any difference between the saved card ids and the current picks asks before leaving.
        // "Yes" leaves, and "No" closes the dialog and stays.
        if (Cache.user.param.welcomeLeftCardItemId != selectLeftCardId || Cache.user.param.welcomeRightCardItemId != selectRightCardId)
        {
            ModalMonoManager.OpenMessageModal("確認", "変更されていますが変更を破棄して戻りますか？", BTN_TYPE.BOTH, new BtnOption("はい", 1, () =>
                                        {
                base.OnBack();
            }), new BtnOption("いいえ", 2, null), TextAnchor.MiddleCenter); 
        }
        else
        {
            base.OnBack();
        }
    }

    void TapCardSelect(CardListDataView selectCard)
    {
        // A tapped card that already fills a slot clears that slot. Otherwise it fills the left
        // slot if empty, then the right one. With both slots full, the tap changes nothing. For
        // example, left 0 and right 5 with card 8 tapped gives left 8.
        if (selectLeftCardId == selectCard.myData.cardId) 
        {
            talentListDataView.ReleaceSetIcon(selectLeftCardId);
            selectLeftCardId = 0;
        }
        else if (selectRightCardId == selectCard.myData.cardId)
        {
            talentListDataView.ReleaceSetIcon(selectRightCardId, true);
            selectRightCardId = 0;
        }
        else if (selectLeftCardId == 0)
        {
            selectLeftCardId = selectCard.myData.cardId;
            talentListDataView.CheckSetIcons(selectLeftCardId, false);
        }
        else if (selectRightCardId == 0)
        {
            selectRightCardId = selectCard.myData.cardId;
            talentListDataView.CheckSetIcons(selectRightCardId, true);
        }

        //ここまでの選択を記録
        talentListDataView.selectLeftCardId = selectLeftCardId;
        // Both values are copied on every tap, including a tap that changed nothing.
        talentListDataView.selectRightCardId = selectRightCardId;
    }

    void LongTapCardSelect(CardListDataView selectCard)
    {
        // A long tap opens the card's detail page and leaves the selection as it was.
        Syrobex.PageManager.AddOpen("TALENT_CARD_DETAIL", true, selectCard.myData);
    }

    protected override void ViewActionWillDisappear()
    {
        // The response is ignored, and the local badge is cleared at once without waiting for it.
        RequestApiAccess("badge/clear/card", new Dictionary<object, object>(), (serverAccess, appData) => { });
        Cache.user.ClearCardBadge();

        base.ViewActionWillDisappear();
    }
}
