using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Syrobex;

public class GashaResultPanelController : PanelController, ITutorial 
{
    [SerializeField] private Animator myAnimator;
    [SerializeField] private ButtonComponent btnGashaTop;
    [SerializeField] private Text txtGashaTopButton;
    [SerializeField] private ButtonComponent btnCostume;
    [SerializeField] private Transform trCardList;
    [SerializeField] private GameImageView charaImage;
    [SerializeField] private GameImageView charaSilhouetteImage;
    [SerializeField] private GameImageView iconImage;
    [SerializeField] private GameImageView iconImageShadow;
    [SerializeField] private Image imgBand;
    [SerializeField] private Text txtCharaName;
    [SerializeField] private Text txtCharaNameShadow;
    [SerializeField] private Text txtCharaComment;
    [SerializeField] private GameImageView logoImage;
    [SerializeField] private List<GameObject> rarityList;
    [SerializeField] private List<Image> rare4WaveList;
    [SerializeField] private ButtonComponent btnGasha1;
    [SerializeField] private ButtonComponent btnGasha6;
    [SerializeField] private ButtonComponent btnGasha10;
    [SerializeField] private List<GameObject> resultObjects;
    [SerializeField] private GameObject gmoCover;
    [SerializeField] private ButtonComponent btnNextChara;
    [SerializeField] private ButtonComponent btnSkip;
    private List<GashaResultCardDataView> gashaResultCardList;
    private int dispCardIndex;
    private int showDispCardIndex;
    private ResultGashaData resultGashaData;
    private GashaData targetGashaData;
    private int selectRollCount;
    private bool isFinished;
    private MstVoiceData targetVoiceData;
    private List<GetGashaSerialCodeData> serialCodeList = new List<GetGashaSerialCodeData>();
    private HeaderController headerController;
    private System.Action endAllAction;

    // Tutorial

    public void TutorialViewActionPrep()
    {
        this.ViewActionPrep ();
        this.endAllAction = this.PlayTutorialStep;
    }

    public void TutorialViewActionInstantiate()
    {
        this.ViewActionInstantiate ();
    }

    public void TutorialViewActionWillApper()
    {
        this.ViewActionWillApper ();
    }

    public void TutorialViewActionDidApper()
    {
        this.ViewActionDidApper ();
    }

    public void TutorialViewActionWillDisappear()
    {
        this.ViewActionWillDisappear ();
    }

    private void PlayTutorialStep()
    {
        switch (TutorialManager.tutorialStep)
        {
            case 22:
                this.StartTutorialGashaResult();
                break;
            case 31:
                this.StartCoroutine(this.IEndTutorialGashaResult());
                break;
            default:
                break;
        }
    }

    private void StartTutorialGashaResult()
    {
        if (resultGashaData.isGetOtherItem)
        {
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/GetItemListModal"), true, (modal) =>
            {
                var ctrl = modal as GetItemListModalController;
                if (null != ctrl)
                {
                    ctrl.title = AppTextData.GetText("Gasha", 1102);
                    ctrl.message = AppTextData.GetText("Gasha", 1101);
                    ctrl.SetData(resultGashaData.getOtherItems, () =>
                    {
                        ContentsBehaviour<TutorialManager>.Instance.ShowNavigation(AppTextData.GetText("Tutorial", 2102), new Vector2(0.4f, 0.5f), () =>
                        {
                            ContentsBehaviour<TutorialManager>.Instance.RequestStepDone(22, this.PlayTutorialStep);
                        }, true);
                        },
                        false
                        );
                    ctrl.SetCancelButton(new BtnOption("閉じる", 1, () =>
                        {
                            ContentsBehaviour<TutorialManager>.Instance.ShowNavigation(AppTextData.GetText("Tutorial", 2102), new Vector2(0.4f, 0.5f), () =>
                            {
                                ContentsBehaviour<TutorialManager>.Instance.RequestStepDone(22, this.PlayTutorialStep);
                            }, true);
                            ctrl.HideModal(null);
                        }));
                }
            });
        }
        else
        {
            ModalMonoManager.OpenMessageModal(AppTextData.GetText("Gasha", 1102), AppTextData.GetText("Gasha", 1103), BTN_TYPE.NONE, null, new BtnOption(string.Empty, 0, () =>
            {
                ContentsBehaviour<TutorialManager>.Instance.ShowNavigation(AppTextData.GetText("Tutorial", 2102), new Vector2(0.4f, 0.5f), () =>
                {
                    ContentsBehaviour<TutorialManager>.Instance.RequestStepDone(22, this.PlayTutorialStep);
                }, true);
            }));
        }
    }

    private IEnumerator IEndTutorialGashaResult()
    {
        yield return this.StartCoroutine(this.PlayTutorialNaviMessage(AppTextData.GetText("Tutorial", 3101), new Vector2(0.3f, 0.5f)));
        ContentsBehaviour<TutorialManager>.Instance.RequestStepDone(31, () =>
            {
                var appScene = AppSceneManager.CurrentScene<AppScene>();
                if(appScene != null)
                {
                    var index = 2;
                    appScene.headerCtrl.ForceTargetButtonPush(index);
                }
                else
                {
                    PageManager.Open("TALENT");
                }
            });
    }

    private void EndTutorialText()
    {
        ContentsBehaviour<TutorialManager>.Instance.RequestStepDone(22, () =>
            {
                var appScene = AppSceneManager.CurrentScene<AppScene>();
                if(appScene != null)
                {
                    var index = 6;
                    appScene.headerCtrl.ForceTargetButtonPush(index);
                }
                else
                {
                    PageManager.Open("HOME_TOP");
                }
            });
    }

    protected override void OnDestroy()
    {
        if(null != this.charaImage)
        {
            this.charaImage.DestoryTexture();
        }

        if(null != this.charaSilhouetteImage)
        {
            this.charaSilhouetteImage.DestoryTexture();
        }

        if(null != this.logoImage)
        {
            this.logoImage.DestoryTexture();
        }

        base.OnDestroy();
    }

    protected override void ViewActionPrep()
    {
        var appScene = AppSceneManager.CurrentScene<AppScene>();
        this.headerController = appScene.headerCtrl;

        if (this.displayed == false)
        {
            this.headerController.ActivateHeaderButtons(false);

            this.gmoCover.SafeActive(true);
            this.btnSkip.gameObject.SafeActive(true);

            this.resultGashaData = this.GetArgument<ResultGashaData>();
            if (null != this.resultGashaData)
            {
                this.targetGashaData = this.resultGashaData.gashaData;
            }
            this.endAllAction = this.EndAllDisplay;

            this.CreateGetCardList();

            this.SetGashaButton();
        }
        else
        {
            this.headerController.UpdateHeader(this.panelTitle, AppDefine.HEADER_TYPE.LONG, this.isBack);
        }

        this.ViewPreped();
    }

    protected override void AddPreloadResource(ref ResourceDownLoad downloader)
    {
        if (null != this.resultGashaData
         && null != this.resultGashaData.getGashaItems)
        {
            foreach (var getGashaItem in this.resultGashaData.getGashaItems)
            {
                var targetCardData = getGashaItem.mstCardData;
                if (null != targetCardData && 4 <= targetCardData.rarityId)
                {
                    var voiceDataList = Cache.mst.GetVoiceListByType(targetCardData.charactorId, 
                                                                     5201, 
                                                                     targetCardData.costumeId, 
                                                                     0, 
                                                                     false);

                    foreach (var voiceData in voiceDataList)
                    {
                        downloader.AddVoiceResource(targetCardData.charactorId,
                                                   voiceData.fileSetId,  
                                                   true, 
                                                   AppCriAtom.BIND_TYPE.TEMP);
                    }
                }
            }

            downloader.AddImage(this.resultGashaData.backGroundName, false, false, Cache.CACHE_TYPE.PANEL);
        }
    }

    protected override void ViewActionWillApper()
    {
        if (this.displayed == false)
        {
            var gashaPageController = PageManager.Instance.currentPageCtrl as GashaPageController;
            gashaPageController.SetBackGroundEffect(GashaPageController.EFFECT_TYPE.RESULT);

            if (null != this.resultGashaData && !string.IsNullOrEmpty(this.resultGashaData.backGroundName))
            {
                PageManager.Instance.ChangeBackGround(this.resultGashaData.backGroundName, true);
            }

            this.SetCharaLayout();
        }

        this.CallbackWaitForFrame(base.ViewActionWillApper, 20);
    }

    private void SetGashaButton()
    {
        btnCostume.SetBtnInit(OnCostumeButton, true);
        btnGashaTop.SetBtnInit(OnGashaTopButton, true);
        if (null != resultGashaData
         && !string.IsNullOrEmpty(resultGashaData.returnPageButtonText))
        {
            txtGashaTopButton.text = resultGashaData.returnPageButtonText;
        }
        btnGasha1.SetBtnInit(OnGasha1Button, true);
        btnGasha6.SetBtnInit(OnGasha6Button, true);
        btnGasha10.SetBtnInit(OnGasha10Button, true);
        btnNextChara.SetBtnInit(OnNextChara, true);
        btnSkip.SetBtnInit(OnSkip, true);

        btnGasha1.Disable();
        btnGasha6.Disable();
        btnGasha10.Disable();

        if (null != targetGashaData
         && targetGashaData.isStepGasha == false)
        {
            Dictionary<int, int> rollInfo = targetGashaData.GetRollInfo(-1);
            foreach (int rollCount in rollInfo.Keys)
            {
                if (rollCount == 1)
                {
                    btnGasha1.Enable();
                }
                if (rollCount == 6)
                {
                    btnGasha6.Enable();
                }
                if (rollCount == 10)
                {
                    btnGasha10.Enable();
                }
            }
        }
    }

    private void OnNextChara()
    {
        myAnimator.SetTrigger("nextTrigger");
    }

    private void OnSkip()
    {
        dispCardIndex = resultGashaData.showGashaItems.Count;
        myAnimator.SetTrigger("nextTrigger");
        headerController.UpdateHeader(this.panelTitle, AppDefine.HEADER_TYPE.LONG, this.isBack);
    }

    private void OnGasha1Button()
    {
        this.OnGashaButton(1);
    }

    private void OnGasha6Button()
    {
        this.OnGashaButton(6);
    }

    private void OnGasha10Button()
    {
        this.OnGashaButton(10);
    }

    private void OnGashaButton(int rollCount)
    {
        // ガチャID確認
        var gashaData = Cache.mst.GetGashaData(this.targetGashaData.gashaId);

        if (null == gashaData || gashaData.inSchedule == false)
        {
            var endMessage = AppTextData.GetText("Gasha", 1110);
            if (string.IsNullOrEmpty(endMessage))
            {
                endMessage = "開催期間が終了しました。";
            }
            ModalMonoManager.OpenMessageModal(string.Empty, endMessage, BTN_TYPE.DONE, new BtnOption("閉じる", 1, this.OnGashaTopButton), null);
            return;
        }

        this.gmoCover.SafeActive(true);
     
        var paymentId                = this.targetGashaData.GetRollPaymentId(rollCount, -1);
        var gashaPayment             = Cache.mst.gashaPayment[paymentId];
        var itemData                 = Cache.mst.item[gashaPayment.itemId];
        this.selectRollCount         = rollCount;
        var appData                  = TreeData.Map;
        appData["title"]             = gashaData != null ? gashaData.name : string.Empty;
        appData["gasha_id"]          = this.targetGashaData.gashaId;

        StoneConsumptionModalController.OpenModal(
            AppDefine.STONE_MODAL_PATTERN.GASHA,
            gashaPayment.num,
            itemData,
            rollCount,
            new BtnOption("決定", 1, this.NextGasha),
            new BtnOption("キャンセル", 2, () =>
                {
                    this.gmoCover.SafeActive(false);
                }),
                appData);
        }

    private void NextGasha()
    {
        this.headerController.ActivateHeaderButtons(false);

        IDictionary<object, object> pars = new Dictionary<object, object>()
        {
            {"gacha_id", this.targetGashaData.gashaId},
            {"roll_count", this.selectRollCount},
            {"payment_id", this.targetGashaData.GetRollPaymentId(this.selectRollCount, -1)},
        };

        this.RequestApiAccess("gacha/result", pars, this.SuccessedGashaResultApi, null, this.ResponseErrorGashaResult);

    }

    private void SuccessedGashaResultApi(ServerAccess access, AppData data)
    {
        var action = data["action"];
        this.targetGashaData.UpdateGashaId((int)action["gacha_id"]);

        this.targetGashaData.ClearRollInformation(-1);
        if (action.ContainsKey("gacha_roll_info"))
        {
            foreach (AppData rollInfo in action["gacha_roll_info"].getArray)
            {
                this.targetGashaData.AddRollInformation((int)rollInfo["roll_count"], (int)rollInfo["payment_id"], -1);
            }
        }

        var itemList = new List<GetGashaItem>();
        foreach(AppData item in action["get_items"]["item"].getArray)
        {
            var getGashaItem = new GetGashaItem(item);
            itemList.Add(getGashaItem);
        }

        var getGashaPointDictionary = new List<UserGashaPointData>();
        if (action.ContainsKey("gacha_points"))
        {
            foreach (AppData gashaPointData in action["gacha_points"])
            {
                int gashaPointId = (int)gashaPointData["gacha_point_id"];
                var oldGashaPointData = Cache.user.GetGashaPointData(gashaPointId);
                if (null == oldGashaPointData)
                {
                    oldGashaPointData = new UserGashaPointData(gashaPointData);
                    Cache.user.userGashaPoint.Add(gashaPointId, oldGashaPointData);
                }
                else
                {
                    oldGashaPointData.UpdateData(gashaPointData);
                }

                getGashaPointDictionary.Add(oldGashaPointData);
            }
        }

        var charamideSerialList = new List<GetGashaSerialCodeData>();
        if (action.ContainsKey("charamide_serial"))
        {
            foreach (AppData charamideSerialData in action["charamide_serial"])
            {
                var codeData = new GetGashaSerialCodeData(charamideSerialData);
                charamideSerialList.Add(codeData);
            }
        }

        // アイテム情報
        var itemDictionary = new Dictionary<int, GetItemData>();
        if (action.ContainsKey("item_reward"))
        {
            foreach (AppData item in action["item_reward"].getArray)
            {
                var itemData = new GetItemData(item);

                if (itemDictionary.ContainsKey(itemData.itemId))
                {
                    itemDictionary[itemData.itemId].AddGetCount(itemData.getCount);
                }
                else
                {
                    itemDictionary.Add(itemData.itemId, itemData);
                }
            }
        }

        // ガシャの結果データ
        var resultGashaData = new ResultGashaData(
                                                  itemList,
                                                  this.targetGashaData,
                                                  this.selectRollCount,
                                                  getGashaPointDictionary,
                                                  charamideSerialList,
                                                  itemDictionary
                                                  );
        this.isDestory = true;

        var downloader = new ResourceDownLoad((_keeper) =>
            {
                PageManager.NewOpen("GASHA_EFFECT", true, resultGashaData);
            });

        downloader.isCantCancel = true;   // キャンセル不可
        downloader.AddGashaResultResource(resultGashaData);
        ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(downloader, Access.LOADER_TYPE.DownloadProgress);
    }

    private void ResponseErrorGashaResult(ServerAccess access, AppData data)
    {
        access.AccessCancel();
        ModalMonoManager.OpenMessageModal(string.Empty, access.GetErrorMessage(), BTN_TYPE.CLOSE, null, new BtnOption("ガシャTOPへ", 1, () =>
        {
            PageManager.NewOpen("GASHA_TOP", true);
        }));
    }

    private void AnimationCheckNextStatus()
    {
        if (this.isFinished)
        {
            return;
        }
        if (this.dispCardIndex < this.resultGashaData.showGashaItems.Count)
        {
            if (0 < this.dispCardIndex)
            {
                SetCharaLayout();
            }
        }
        else
        {
            headerController.UpdateHeader(this.panelTitle, AppDefine.HEADER_TYPE.LONG, this.isBack);
            this.isFinished = true;
            this.myAnimator.SetTrigger("finish");
            this.CallbackWaitForFrame(this.ShowGetCardList, 20);
            this.btnSkip.gameObject.SafeActive(false);
        }
        ++this.dispCardIndex;
    }

    /// <summary>
    /// 再生ボイスがない場合は、処理しない
    /// </summary>
    private void AnimationPlayVoice()
    {
        if (null != this.targetVoiceData)
        {
            AppAudioManager.PlayVoice(this.targetVoiceData.chara, this.targetVoiceData.resourceId);
        }
    }

    private void AnimationPlaySE(int seId)
    {
        AppAudioManager.PlaySE(seId);
    }

    private void SetCharaLayout()
    {
        if(true == this.resultGashaData.showGashaItems.IsNullOrEmpty())
        {
            this.AnimationCheckNextStatus();
            return;
        }

        var showGetGashaCard    = this.resultGashaData.showGashaItems[this.dispCardIndex];
        var mstCardData         = showGetGashaCard.mstCardData;
        MstCharaData charaData  = null;
        this.targetVoiceData    = null;

        if (mstCardData != null)
        {
            charaData                                          = Cache.mst.GetCharaData(mstCardData.charactorId);
            this.charaImage.useTexture2DCash                   = false;
            this.charaSilhouetteImage.useTexture2DCash         = false;
            this.logoImage.useTexture2DCash                    = false;
                                                               
            this.charaImage.ResetImage();                           // 画像をリセットして切り替えると画像のローディング中が見えてしまう
            Resources.UnloadUnusedAssets();                         // 使っていないTexture2Dを削除する
                                                                    
            this.charaImage.LoadImageName(mstCardData.GetCardHomeImageFilePath());
            this.charaSilhouetteImage.LoadImageName(mstCardData.GetCardHomeImageFilePath());
            this.logoImage.LoadImageName(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.GASHA_RESULT_LOGO], charaData.mainGroupId));

            this.iconImage.completeCallback = () =>
            {
                iconImageShadow.Init();
                iconImageShadow.SetSprite(iconImage.GetSprite());
            };
            this.iconImage.LoadImageName(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CARD_ATTR_ICON], mstCardData.mainAttribute));
                                                                   
            switch ((AppDefine.PARAM_ATTRIBUTE)mstCardData.mainAttribute)
            {
                case AppDefine.PARAM_ATTRIBUTE.RED:
                    this.imgBand.color = AppDefine.CARD_RED_COLOR;
                    break;
                case AppDefine.PARAM_ATTRIBUTE.YELLOW:
                    this.imgBand.color = AppDefine.CARD_YELLOW_COLOR;
                    break;
                case AppDefine.PARAM_ATTRIBUTE.BLUE:
                    this.imgBand.color = AppDefine.CARD_BLUE_COLOR;
                    break;
            }
            for(var i = 0; i < this.rare4WaveList.Count; i++)
            {
                var color = new Color();
                if (i == 0)
                {
                    switch ((AppDefine.PARAM_ATTRIBUTE)mstCardData.mainAttribute)
                    {
                        case AppDefine.PARAM_ATTRIBUTE.RED:
                            color = DEFINE_APP.COLOR.gashaAttrWaveRed1;
                            break;
                        case AppDefine.PARAM_ATTRIBUTE.YELLOW:
                            color = DEFINE_APP.COLOR.gashaAttrWaveYellow1;
                            break;
                        case AppDefine.PARAM_ATTRIBUTE.BLUE:
                            color = DEFINE_APP.COLOR.gashaAttrWaveBlue1;
                            break;
                    }
                }
                else
                {
                    switch ((AppDefine.PARAM_ATTRIBUTE)mstCardData.mainAttribute)
                    {
                        case AppDefine.PARAM_ATTRIBUTE.RED:
                            color = DEFINE_APP.COLOR.gashaAttrWaveRed2;
                            break;
                        case AppDefine.PARAM_ATTRIBUTE.BLUE:
                            color = DEFINE_APP.COLOR.gashaAttrWaveBlue2;
                            break;
                        case AppDefine.PARAM_ATTRIBUTE.YELLOW:
                            color = DEFINE_APP.COLOR.gashaAttrWaveYellow2;
                            break;
                    }
                }

                this.rare4WaveList[i].color = color;
            }
        }

        if (null != charaData)
        {
            if (showGetGashaCard.rareId == 4) // レア4の場合のみボイスを再生有り
            {
                var voiceList = Cache.mst.GetVoiceListByType( charaData.charaId, 
                                                              5201, 
                                                              mstCardData.costumeId, 
                                                              0, 
                                                              false);

                if (0 < voiceList.Count)
                {
                    foreach (var voiceData in voiceList)
                    {
                        if (voiceData.costumeId == mstCardData.costumeId)
                        {
                            this.targetVoiceData = voiceData;
                            break;
                        }
                    }

                    if (null == targetVoiceData)
                    {
                        this.targetVoiceData = voiceList[0];
                    }
                    this.txtCharaComment.SetLabel(this.targetVoiceData.text);
                }
            }

            this.txtCharaName.SetLabel(string.Format("{0} {1}", charaData.charaNameEnFirst, charaData.charaNameEnFamily));
            this.txtCharaNameShadow.SetLabel(string.Format("{0} {1}", charaData.charaNameEnFirst, charaData.charaNameEnFamily));
        }

        for(var i = 0; i < this.rarityList.Count; i++)
        {
            UtilComponent.SetActive(rarityList[i], i < showGetGashaCard.rareId);
        }

        if (this.dispCardIndex == 0)
        {
            this.CallbackWaitForFrame(this.ShowChara, 30);
        }
        else
        {
            this.ShowChara();
        }
        
    }

    /// <summary>
    /// タブとしてボタンが押された時に、キャラ演出を表示すると、ボタンの状態が変わっていなくて押下状態のままになってしまう。少し間を置いて表示するために使用している
    /// </summary>
    private void ShowChara()
    {
        var showGetGashaCard = this.resultGashaData.showGashaItems[this.showDispCardIndex];

        if (showGetGashaCard.rareId == 4)
        {
            this.myAnimator.SetTrigger("showRare4");    // アニメーションを切り替えてRare4用のアニメーションを再生する
        }
        else
        {
            this.myAnimator.SetTrigger("showNormal");   // アニメーションを切り替えて通常のRareアニメーションを再生する
        }
        ++this.showDispCardIndex;
    }

    private void CreateGetCardList()
    {
        trCardList.DestroyChildren();
        gashaResultCardList = new List<GashaResultCardDataView>();

        foreach (var gashaItem in this.resultGashaData.getGashaItems)
        {
            PrefabBehaviour.Load<GashaResultCardDataView>("Prefabs/Gasha/Parts/GashaResultCardDataView", trCardList, (dataView) => 
                {
                    dataView.InitGashaResultCard(gashaItem, this.OnLongHoldCard);
                    dataView.ViewWillApper();
                    gashaResultCardList.Add(dataView);
                }, Cache.CACHE_TYPE.PANEL);
        }
    }

    private void OnLongHoldCard(UserCardData userCardData)
    {
        if(ResultGashaData.RESULT_DATA_TYPE.GASHA != this.resultGashaData.resultDataType)
        { 
            return; // ガシャ以外の結果では演出用のカードも含んでいるため、長押し時に表示する画面を切る
        }

        PageManager.AddOpen("TALENT_CARD_DETAIL", true, userCardData);
    }

    private void ShowGetCardList()
    {
        AppAudioManager.PlaySE(DEFINE_SE.EXPLOSION);

        foreach (var gashaResultCard in this.gashaResultCardList)
        {
            gashaResultCard.ShowEffect();
        }

        var appScene = AppSceneManager.CurrentScene<AppScene>();
        if (null != appScene)
        {
            appScene.ToastShow();
        }

        this.CallbackWaitForFrame(this.endAllAction, 40);
    }

    private void EndAllDisplay()
    {
        this.headerController.UpdateHeader(this.panelTitle, AppDefine.HEADER_TYPE.LONG, this.isBack);
        this.headerController.ActivateHeaderButtons(true);

        this.OnCostumeButton();
    }

    private void OnCostumeButton()
    {
        this.gmoCover.SafeActive(false);

        var title = AppTextData.GetText("Gasha", 1102);
        if (string.IsNullOrEmpty(title))
        {
            title = "機能開放";
        }

        if(this.resultGashaData.isGetOtherItem)
        {
            var message = AppTextData.GetText("Gasha", 1101);
            if (string.IsNullOrEmpty(message))
            {
                message = "★新しく解放したちびきゃら衣装やお出迎え背景★";
            }

            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/GetItemListModal"), true, (modal) =>
                {
                    var ctrl = modal as GetItemListModalController;
                    if (null != ctrl)
                    {
                        ctrl.title = title;
                        ctrl.message = message;
                        ctrl.SetData(this.resultGashaData.getOtherItems, this.OpenGashaGetBonusModal, false);
                    }
                });
        }
        else if (ResultGashaData.RESULT_DATA_TYPE.PANEL_MISSION != this.resultGashaData.resultDataType)
        { 
            var message = AppTextData.GetText("Gasha", 1103);
            if (string.IsNullOrEmpty(message))
            {
                message = "開放した機能はありません";
            }

            ModalMonoManager.OpenMessageModal(title, message, BTN_TYPE.NONE, null, new BtnOption(string.Empty, 0, this.OpenGashaGetBonusModal));
        }
        else
        {
            this.OpenGashaGetBonusModal();
        }
    }

    private void OnGashaTopButton()
    {
        this.isAutoInActive = true;
        this.isDestory = true;

        var returnPageName = this.resultGashaData == null || string.IsNullOrEmpty(this.resultGashaData.returnPageName) ? "GASHA_TOP" : this.resultGashaData.returnPageName;

        if (this.targetGashaData != null && 0 <= this.targetGashaData.gashaId)
        {
            var gashaData = Cache.mst.gasha[this.targetGashaData.gashaId];
            PageManager.NewOpen(returnPageName, true, gashaData);
        }
        else
        {
            PageManager.NewOpen(returnPageName, true);
        }
    }

    public override void OnBack()
    {
        if (TutorialManager.isTutorial)
        {
            return;
        }

        this.OnGashaTopButton();
    }

    private void OpenGashaGetBonusModal()
    {
        if(0 < this.resultGashaData.getBonusItems.Count)
        {
            if(1 == this.resultGashaData.getBonusItems.Count)
            {
                var itemData = this.resultGashaData.getBonusItems[0];
            
                ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Gasha/GashaGetBonusModal"), true, modal =>
                {
                    var ctrl = modal as GetItemModalController;
            
                    if(ctrl != null)
                    {
                        ctrl.SetData(itemData, this.OpenGetGashaPointDialog);
                    }
                });
            }
            else
            {
                ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/GetItemListModal"), true, modal =>
                    {
                        var ctrl = modal as GetItemListModalController;
                        if (null != ctrl)
                        {
                            var message = AppTextData.GetText("Gasha", 1106);
                            ctrl.title = message;
                            ctrl.SetData(this.resultGashaData.getBonusItems, this.OpenGetGashaPointDialog, false);
                        }
                    });
            }
        }
        else
        {
            this.OpenGetGashaPointDialog();
        }
    }

    private void OpenGetGashaPointDialog()
    {
        if (0 < this.resultGashaData.getPointList.Count)
        {
            var pointData = this.resultGashaData.getPointList[0];
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Gasha/GashaGetPointModal"), true, (modal) =>
                {
                    var ctrl = modal as GashaGetPointModalController;
                    if (null != ctrl)
                    {
                        ctrl.SetData(pointData);
                        ctrl.SetCancelButton(new BtnOption("閉じる", 1, () =>
                        {
                            this.serialCodeList = this.resultGashaData.getSerialCodeList;

                            OpenGetGashaSerialCodeModal();
                        }));
                    }
                });
        }
        else
        {
            this.serialCodeList = this.resultGashaData.getSerialCodeList;

            OpenGetGashaSerialCodeModal();
        }
    }

    private void ShowPanelMissinoResultModal()
    {
        string missionName = string.Empty;
        switch(resultGashaData.resultDataType)
        {
            case ResultGashaData.RESULT_DATA_TYPE.GASHA: return;
            case ResultGashaData.RESULT_DATA_TYPE.PANEL_MISSION     : missionName = "パネルミッションコンプリート報酬獲得"    ; break;
            case ResultGashaData.RESULT_DATA_TYPE.CONTINUE_POINT    : missionName = "イベント継続pt交換報酬獲得"              ; break;
            case ResultGashaData.RESULT_DATA_TYPE.MELTANIA_POINT     : missionName = "オーナメント交換報酬獲得"                ; break;
        }

        ModalMonoManager.OpenMessageModal(missionName, "報酬はプレゼントBOXへ送られます。", BTN_TYPE.NONE, null, null);
    }

    private void OpenGetGashaSerialCodeModal(int dispCount = 0)
    {
        if (null != this.serialCodeList
         && dispCount < this.serialCodeList.Count)
        {
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Gasha/GashaGetSerialCodeModal"), true, (modal) =>
            {
                var ctrl = modal as GashaGetSerialCodeModalController;
                if (null != ctrl)
                {
                    GetGashaSerialCodeData targetCharamideCodeData = this.serialCodeList[dispCount];
                    ctrl.SetData(targetCharamideCodeData);
                    ctrl.SetCancelButton(new BtnOption("閉じる", 2, () =>
                    {
                        this.OpenGetGashaSerialCodeModal(++dispCount);
                        ctrl.HideModal();
                    }));
                }
            });
        }
        else
        {
            this.ShowPanelMissinoResultModal();
        }
    }
}
