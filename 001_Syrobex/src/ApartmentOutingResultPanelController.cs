/*
 * Plays a short story after an outing, then shows the outing's results one modal at a time.
 * ViewActionPrep builds a scene list from a fixed opening scene plus weighted picks from the
 * spot's side stories. It hands that list to an ADV viewer and registers Convert, which rewrites
 * placeholder speakers and positions for the two chosen characters. When the story ends, FinishAdv
 * starts the CHECK_STEP chain: each step either opens a modal whose close callback calls NextStep,
 * or moves on to NextStep at once. The last step offers another outing; declining reaches FINISH,
 * which Update turns into a return to the apartment top page, while accepting sends an outing
 * request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Syrobex;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Apartmentお出かけ結果画面
/// </summary>
public class ApartmentOutingResultPanelController : PanelController
{
    /// <summary>
    /// データを受取る用のクラス
    /// </summary>
    new public class ReciveData
    {
        public int spotId;
        public int charaId1;
        public int charaId2;
        public GetItemListApiData getItem;
        /// <summary>
        /// Only the first entry's items are shown at the RANKUP step, and an empty list skips that
        /// step.
        /// </summary>
        public List<GetItemListApiData> rankUpReward;
        /// <summary>
        /// Passed unchanged to the drama result modal at the EXP_UP step.
        /// </summary>
        public UserParamData preUserParam;
        /// <summary>
        /// Decides whether the NEW_STORY step shows its message or is skipped.
        /// </summary>
        public bool isNewStory;

        public ReciveData(int _spotId, int id1, int id2, GetItemListApiData data, List<GetItemListApiData> list, UserParamData _preUserParam, bool _isNewStory)
        {
            spotId = _spotId;
            charaId1 = id1;
            charaId2 = id2;
            getItem = data;
            rankUpReward = list;
            preUserParam = _preUserParam;
            isNewStory = _isNewStory;
        }
    }

    /// <summary>
    /// Filled by LoadActor each time a character image finishes loading.
    /// </summary>
    List<CharaImageView> actorList = new List<CharaImageView>();
    [DisplayName("立ち絵キャラ位置 左")]
    public Transform actorPositionL;
    [DisplayName("立ち絵キャラ位置 右")]
    public Transform actorPositionR;

    private ReciveData data;
    protected MstMapSpotData selSpot;

    /// <summary>
    /// Order matters: NextStep advances by adding one to the enum value, so steps run in declared
    /// order. NONE is the state before the story ends, and FINISH has no branch in CheckStep; it is
    /// the value OnClose waits for.
    /// </summary>
    private enum CHECK_STEP
    {
        NONE,
        ITEM,
        INTIMACY,
        EXP_UP,
        NEW_STORY,
        FRIENDSHIP,
        RANKUP,
        RE_OUTING,
        FINISH,
    }

    /// <summary>
    /// ステップ
    /// </summary>
    private CHECK_STEP step = CHECK_STEP.NONE;

    /// <summary>
    /// 強制クローズしたフラグ
    /// </summary>
    private bool isClosedAll = false;

    /// <summary>
    /// 報酬取得表示をしている時のステータス
    /// </summary>
    private enum GET_ITEM_STATE
    {
        NONE,
        /// <summary>
        /// お出かけ報酬取得画面
        /// </summary>
        OUTING_REWARD,
        /// <summary>
        /// 寮ランクアップ報酬取得画面
        /// </summary>
        APARTMENT_RANKUP,
    }

    /// <summary>
    /// Set just before the shared item-list modal is opened, so ReceiveLoadModal knows which title
    /// and item list to fill in.
    /// </summary>
    private GET_ITEM_STATE getItemState = GET_ITEM_STATE.NONE;

    /// <summary>
    /// Polled every frame, so the page switch happens once the chain reaches FINISH, whichever
    /// callback got it there.
    /// </summary>
    protected override void Update()
    {
        OnClose();
    }

    private AdventureViewer viewer = null;
    private OutingConfirmModalController dialog = null;
    /// <summary>
    /// Opening scene that always plays first; it is registered with conversion type 0 so its
    /// placeholder characters are replaced, and it is also the value Convert returns.
    /// </summary>
    private const int PRODUCTION_SCENE_ID = 8000001;
    /// <summary>
    /// Position types recorded for placeholder characters 1 and 2 in the opening scene; Convert
    /// copies them onto the side-story scenes of types 1 and 2.
    /// </summary>
    private int pos_1 = 0;
    private int pos_2 = 0;
    /// <summary>
    /// Game-time display state from before this panel hid it; it is restored when the ADV view is
    /// torn down.
    /// </summary>
    private bool preShowGameTime = true;

    protected override void ViewActionPrep()
    {
        // Reset so that OnClose can fire again if this instance is prepared another time.
        isClosedAll = false;

        data = GetArgument<ReciveData>();
        var mapSpotData = Cache.mst.GetSpot(data.spotId);
        // With no spot master there is no story to play, so the result chain starts at ITEM right
        // away.
        if (mapSpotData == null)
        {
            NextStep();
            ViewPreped();
            return;
        }


        // Time is frozen and the apartment camera turned off while the story plays;
        // ViewActionWillDisappear turns both back on.
        GameTimeManager.Stop();
        ContentsBehaviour<ApartmentManager>.Instance.Homecoming();
        ContentsBehaviour<ApartmentManager>.Instance.DisableCamera();
        preShowGameTime = GameTimeManager.ShowGameTime(false);

        List<int> ids = new List<int>();
        ids.Add(PRODUCTION_SCENE_ID);
        // convertTarget is a field that persists when the panel is prepared again, so the key is
        // added only once to avoid a duplicate-key exception.
        if (!convertTarget.ContainsKey(PRODUCTION_SCENE_ID))
        {
            convertTarget.Add(PRODUCTION_SCENE_ID, 0);
        }

        List<MstOutingSideStoryData> uniqueList = new List<MstOutingSideStoryData>();
        // Returns the stories shared by the pair and fills uniqueList through ref; when a unique
        // story exists it replaces both common picks.
        var commonList = Cache.mst.GetOutingSideStory(mapSpotData.spotId, data.charaId1, data.charaId2, ref uniqueList);
        MstOutingSideStoryData storyData = null;
        if (0 < uniqueList.Count)
        {
            // A unique scene gets no convertTarget entry, so Convert's loop stops at its first
            // sequence entry and leaves that entry and everything after it unchanged.
            storyData = Lottery(uniqueList);
            ids.Add(storyData.sceneId);
        }
        else
        {
            storyData = Lottery(commonList);
            if (storyData != null)
            {
                ids.Add(storyData.sceneId);
                // Type 1 marks the scene picked for the pair in the given order; Convert moves its
                // positioned actors to pos_1.
                convertTarget[storyData.sceneId] = 1;
            }

            // The same query with the characters swapped picks the second character's scene; the
            // unique list filled by this call is not read.
            storyData = Lottery(Cache.mst.GetOutingSideStory(mapSpotData.spotId, data.charaId2, data.charaId1, ref uniqueList));
            if (storyData != null)
            {
                ids.Add(storyData.sceneId);
                convertTarget[storyData.sceneId] = 2;
            }
        }

        // The viewer's ready callback calls ViewPreped, and FinishAdv runs only after the whole
        // story has played.
        this.viewer = ADVManager.CreateADVView();
        this.viewer.Init(AppTextData.GetText(AppDefine.TEXT_KEY.COMMON, 5002));
        this.viewer.advFileMgr.convertAction = this.Convert;
        this.viewer.SkipTitle = true;
        this.viewer.Play(ids, () =>
        {
            ViewPreped();
        }, this.FinishAdv, null, null, mapSpotData.BGImageResource);
    }

    protected override void ViewActionWillDisappear()
    {
        // No viewer means no story ran and nothing was paused, so the base disappearance runs
        // directly.
        if (null == viewer)
        {
            base.ViewActionWillDisappear();
            return;
        }

        // The base disappearance waits until the ADV view has closed and time, camera, time
        // display and backgrounds are restored.
        viewer.EndAdventureView(
            () =>
            {
                viewer = null;
                GameTimeManager.Play();
                ContentsBehaviour<ApartmentManager>.Instance.EnableCamera();
                GameTimeManager.ShowGameTime(preShowGameTime);
                ContentsBehaviour<PageManager>.Instance.ResetAllBackGround();
                base.ViewActionWillDisappear();
            }
        );
    }

    #region モーダル
    /// <summary>
    /// Shared load callback for the modals opened by CheckStep. It fills each modal by its type and
    /// wires the modal's close action to NextStep, so the chain continues when the player closes
    /// it.
    /// </summary>
    private void ReceiveLoadModal(ModalController modal)
    {
        if (modal is GetItemListModalController)
        {
            switch (getItemState)
            {
                case GET_ITEM_STATE.OUTING_REWARD:
                    {
                        var controller = (GetItemListModalController)modal;
                        controller.title = AppTextData.GetText(AppDefine.TEXT_KEY.APARTMENT, 3101);
                        controller.SetData(data.getItem.items, () => NextStep());
                    }
                    break;
                case GET_ITEM_STATE.APARTMENT_RANKUP:
                    {
                        var controller = (GetItemListModalController)modal;
                        controller.title = "寮Lvアップ報酬";
                        // Only the first rank-up reward entry is shown, even if the list holds
                        // more than one.
                        controller.SetData(data.rankUpReward[0].items, () => NextStep());
                    }
                    break;
                default:
                    AppDebug.LogError("ReceiveLoadModal: missing getItemState!", AppDefine.TAG_DEVELOP);
                    break;
            }

        }
        else if (modal is OutingResultParamModalController)
        {
            var controller = (OutingResultParamModalController)modal;
            // Receives the friendship list and both character ids, and closing it advances the
            // step.
            controller.SetData(data.getItem.friendShip, data.charaId1, data.charaId2, () => NextStep());
        }
        else
        {
            AppDebug.LogError("ReceiveLoadModal: missing modal Type!", AppDefine.TAG_DEVELOP);
        }
    }

    #endregion

    private void OnClose()
    {
        // isClosedAll makes the page switch happen only once, even though Update keeps calling
        // this while step stays at FINISH.
        if (step >= CHECK_STEP.FINISH && !isClosedAll)
        {
            isClosedAll = true;
            PageManager.NewOpen(PageNames.APARTMENT_TOP);
        }
    }

    /// <summary>
    /// With the default NONE type, the check is on ordinary items; closeness and friendship each
    /// have their own list.
    /// </summary>
    private bool IsExistReward(AppDefine.ITEM_TYPE type = AppDefine.ITEM_TYPE.NONE)
    {
        switch (type)
        {
            case AppDefine.ITEM_TYPE.CHARA_CLOSENESS:
                return data.getItem.closeness.Count > 0;

            case AppDefine.ITEM_TYPE.CHARA_FRIENDSHIP:
                return data.getItem.friendShip.Count > 0;

            default:
                return data.getItem.items.Count > 0;
        }
    }

    public void NextStep()
    {
        // Steps with nothing to show call NextStep again immediately, so several steps can pass in
        // one call. Example: with no items and no closeness, one call from FinishAdv goes
        // NONE→ITEM→INTIMACY→EXP_UP, and EXP_UP then opens its modal.
        step += 1;
        CheckStep();
    }

    private void CheckStep()
    {
        if (step == CHECK_STEP.ITEM)
        {
            if (IsExistReward())
            {
                var option = new DisplayOption("Prefabs/Modal/Common/GetItemListModal");
                getItemState = GET_ITEM_STATE.OUTING_REWARD;
                ModalMonoManager.Open(option, true, ReceiveLoadModal);
            }
            else
            {
                NextStep();
            }
        }
        else if (step == CHECK_STEP.INTIMACY)
        {
            if (IsExistReward(AppDefine.ITEM_TYPE.CHARA_CLOSENESS))
            {
                var option = new DisplayOption("Prefabs/Modal/Apartment/OutingResultParamModal");
                ModalMonoManager.Open(option, true, ReceiveLoadModal);
            }
            else
            {
                NextStep();
            }
        }
        else if (step == CHECK_STEP.EXP_UP)
        {
            // This step has no skip branch: the drama result modal opens every time and is given
            // preUserParam.
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Drama/DramaResultModal"), true, delegate (ModalController modal)
            {
                var resultModal = modal as DramaResultModalController;
                if (null != resultModal)
                {
                    resultModal.SetData(data.preUserParam, string.Empty, () => NextStep());
                }
            });
        }
        else if (step == CHECK_STEP.NEW_STORY)
        {
            if (data.isNewStory)
            {
                // The message's close button is what advances the chain.
                ModalMonoManager.OpenMessageModal(string.Empty, "新しいストーリーが\n読めるようになりました！", BTN_TYPE.CLOSE, null, new BtnOption("閉じる", (int)BtnOption.STYLE.RED, () => NextStep()));
            }
            else
            {
                NextStep();
            }
        }
        else if (step == CHECK_STEP.FRIENDSHIP)
        {
            if (IsExistReward(AppDefine.ITEM_TYPE.CHARA_FRIENDSHIP))
            {
                var option = new DisplayOption("Prefabs/Modal/Apartment/OutingResultParamModal");
                ModalMonoManager.Open(option, true, ReceiveLoadModal);
            }
            else
            {
                NextStep();
            }
        }
        else if (step == CHECK_STEP.RANKUP)
        {
            if (data.rankUpReward.Count > 0)
            {
                var option = new DisplayOption("Prefabs/Modal/Common/GetItemListModal");
                getItemState = GET_ITEM_STATE.APARTMENT_RANKUP;
                ModalMonoManager.Open(option, true, ReceiveLoadModal);
            }
            else
            {
                NextStep();
            }
        }
        else if (step == CHECK_STEP.RE_OUTING)
        {
            // Offers another outing with the same spot and pair. Cancel advances to FINISH, which
            // OnClose turns into a return to the apartment top page. Decide goes to
            // OnModalDecideButton and leaves step unchanged.
            var option = new DisplayOption("Prefabs/Modal/Apartment/OutingConfirmModal");
            ModalMonoManager.Open(option, true, (modal) =>
            {
                this.dialog = modal as OutingConfirmModalController;
                if (null != this.dialog)
                {
                    this.selSpot = Cache.mst.GetSpot(data.spotId);
                    this.dialog.SetData(selSpot, data.charaId1, data.charaId2, () => OnModalDecideButton());
                    this.dialog.SetCancelAction(() => NextStep());
                }
            });
        }
    }

    /// <summary>
    /// 決定ボタンが押せる状態かのチェック
    /// </summary>
    public void OnModalDecideButton()
    {
        // When the spot's area can't be displayed, all modals are hidden first, then a message
        // opens whose close button goes to the home page; no request is sent.
        if (!this.selSpot.isDisplayableArea)
        {
            ModalMonoManager.Instance.HideModalAll(() =>
            {
                var btn = new BtnOption("閉じる", (int)BtnOption.STYLE.YELLOW, () =>
                {
                    PageManager.NewOpen(PageNames.HOME_TOP);
                });
                string text = AppTextData.GetText(DataDefine.TEXT_KEY.Map, 6);
                ModalMonoManager.OpenMessageModal(string.Empty, text, BTN_TYPE.CLOSE, null, btn);
            });
            return;
        }

        this.RequestOuting(data.charaId1, data.charaId2);
    }

    /// <summary>
    /// お出かけリクエスト
    /// </summary>
    private void RequestOuting(int charaId1, int charaId2)
    {
        // Reuses the spot picked when the confirm modal loaded, with the same two characters.
        var request = new Dictionary<object, object> {
            { "spot_id"     , this.selSpot.spotId },
            { "chara_id_1"  , charaId1 },
            { "chara_id_2"  , charaId2 },
        };
        RequestApiAccess("outing/go", request, this.ResponseSuccessOuting);
    }

    /// <summary>
    /// お出かけ成功時のレスポンス
    /// </summary>
    private void ResponseSuccessOuting(ServerAccess access = null, AppData data = null)
    {
        // The cache is updated only for keys found under action; a null response, or one without
        // action, goes straight to finishing.
        if (data != null && data.ContainsKey("action"))
        {
            var dataAction = data["action"];

            if (dataAction.ContainsKey("outing_data"))
            {
                Cache.user.Update_outing_data(dataAction["outing_data"]);
            }

            if (dataAction.ContainsKey("glitter_data"))
            {
                Cache.user.Update_glitter(dataAction["glitter_data"]);
            }
        }

        // If the confirm dialog is still showing, its Play runs first and calls Finish when it is
        // done; otherwise Finish runs at once.
        if (null != this.dialog && this.dialog.isShow)
        {
            this.dialog.Play(this.Finish);
        }
        else
        {
            this.Finish();
        }
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    private void Finish()
    {
        // Opens the page directly. step is not moved to FINISH here, so OnClose does not open it a
        // second time.
        PageManager.NewOpen(PageNames.APARTMENT_TOP);
    }

    #region Load
    /// <summary>
    /// Loads the left and then the right character image, then marks the view as prepared.
    /// </summary>
    private IEnumerator PrepLoad()
    {
        yield return LoadActor(data.charaId1, actorPositionL);
        yield return LoadActor(data.charaId2, actorPositionR);
        ViewPreped();
    }
    #endregion

    #region Actor
    /// <summary>
    /// Looks up the character's current costume and loads its prefab under parent; when it arrives,
    /// the view is initialised and added to actorList. If the costume master is missing, nothing is
    /// loaded. The method returns null, so a coroutine that yields on it waits one frame, not for
    /// the load to finish.
    /// </summary>
    private Coroutine LoadActor(int charaId, Transform parent)
    {
        var userCharaData = Cache.user.GetUserChara(charaId);

        int costumeId = userCharaData.costumeId;
        var costumeMaster = Cache.mst.GetCostumeData(costumeId);
        if (costumeMaster != null)
        {
            PrefabBehaviour.Load<CharaImageView>(costumeMaster.charaPrefabPath, parent, (_view) =>
            {
                if (null != _view)
                {
                    _view.Init(costumeMaster.costumeId);
                    _view.ViewWillApper(null);
                    actorList.Add(_view);
                }
            }, Cache.CACHE_TYPE.PANEL);
        }

        return null;
    }
    #endregion

    #region ADVView関連
    /// <summary>
    /// Maps a scene id to the conversion type Convert applies: 0 for the opening scene, 1 and 2 for
    /// the side-story scenes of the first and second character.
    /// </summary>
    private Dictionary<int, int> convertTarget = new Dictionary<int, int>();

    /// <summary>
    /// 話者をお出かけ相手の名前に置き換える処理
    /// </summary>
    /// <param name="dic"></param>
    /// <returns></returns>
    private int Convert(IDictionary<int, MstAdvSequenceData> dic)
    {
        if (this.data == null)
        {
            return PRODUCTION_SCENE_ID;
        }

        MstCharaData charaInfo = null;
        foreach (var pair in dic)
        {
            // break rather than continue, so every entry after this one is left unconverted as
            // well.
            if (!convertTarget.ContainsKey(pair.Value.sceneId))
            {
                //対象シーンではないので、飛ばす
                break;
            }

            // 変換種別
            int type = convertTarget[pair.Value.sceneId];
            if (type == 0)
            {
                // お出かけ共通シーン
                if (pair.Value.charaId == 1)
                {
                    // キャラ1
                    pair.Value.charaId = this.data.charaId1;
                    if (pair.Value.sceneId == PRODUCTION_SCENE_ID)
                    {
                        // ポジションを記憶
                        this.pos_1 = pair.Value.positionType;
                    }
                }
                else if (pair.Value.charaId == 2)
                {
                    // キャラ2
                    pair.Value.charaId = this.data.charaId2;
                    if (pair.Value.sceneId == PRODUCTION_SCENE_ID)
                    {
                        // ポジションを記憶
                        this.pos_2 = pair.Value.positionType;
                    }
                }

                // Runs for every type-0 entry, so any actor whose id is found in the master gets
                // its name, not only the two placeholders.
                charaInfo = Cache.mst.GetCharaData(pair.Value.charaId);
                if (charaInfo != null)
                {
                    pair.Value.actorName = charaInfo.charaName;
                }
            }
            else if (type == 1)
            {
                // キャラ1固有
                if (pair.Value.positionType > 0)
                {
                    pair.Value.positionType = this.pos_1;
                }
            }
            else if (type == 2)
            {
                // キャラ2固有
                if (pair.Value.positionType > 0)
                {
                    pair.Value.positionType = this.pos_2;
                }

                if (pair.Value.commandName == "background")
                {
                    // 背景生成を防ぐため、シーンIDを0にしておく
                    pair.Value.sceneId = 0;
                }
            }
        }

        return PRODUCTION_SCENE_ID;
    }

    /// <summary>
    /// ADV終了時のコールバック
    /// </summary>
    private void FinishAdv(AdventureViewer viewer)
    {
        // Moves from NONE to ITEM, which starts the result chain once the story ends.
        this.NextStep();
    }

    /// <summary>
    /// 抽選する
    /// </summary>
    private MstOutingSideStoryData Lottery(List<MstOutingSideStoryData> list)
    {
        // Weighted pick, where each entry's rate is its share of the total. Example: rates 30, 50
        // and 20 give a total of 100; a roll of 45 misses [0,30), falls in [30,80) and returns the
        // second entry. An empty list returns null.
        int length = list.Count;
        if (0 < length)
        {
            // 確率の合計を算出
            int rate = 0;
            for (int i = 0; i < length; i++)
            {
                rate += list[i].rate;
            }

            // 抽選
            int rand = UnityEngine.Random.Range(0, rate);

            // どの段幕に該当するか取得
            int min = 0;
            for (int i = 0; i < length; i++)
            {
                if (rand >= min && rand < min + list[i].rate)
                {
                    return list[i];
                }
                min += list[i].rate;
            }
        }

        return null;
    }
    #endregion
}
