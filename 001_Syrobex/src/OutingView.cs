/*
 * Shows a character outing, either in progress or finished. Initialize chooses between the waiting
 * panel and the outing group, spawns two SD characters and sets the spot name.
 * CheckTimeAndUpdateView runs from Initialize, OnEnable and DisplayChara, and every frame while
 * the outing group is visible; it updates the remaining-time label and drives the walking or
 * arrival visuals. The preComplete and isSetting flags make one-time transitions fire once per
 * setup instead of every frame, and clearing them forces those visuals to be applied again. While
 * the April Fool flag is set, an extra view is loaded under trnLimited.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OutingView : PrefabBehaviour {

    [SerializeField]
    private Animator animator;
    [SerializeField, DisplayName("待機中")] private GameObject gmoWaiting = null;
    [SerializeField, DisplayName("お出かけ中関係")] private GameObject outingViewGroup = null;
    [SerializeField, DisplayName("残り時間")] private Text txtTime = null;
    [SerializeField, DisplayName("スポット名")] private Text txtSpotName = null;
    [SerializeField, DisplayName("背景UVスクロール")] private UVScroll uvScroll = null;
    [SerializeField, DisplayName("スクロール速度")] float speed = 0.01f;
    [SerializeField, DisplayName("SDキャラ１")] private Transform sdChara1Tran = null;
    [SerializeField, DisplayName("SDキャラ2")] private Transform sdChara2Tran = null;
    [SerializeField, DisplayName("ゴールフラッグ")] private GameObject gmoGoal = null;
    [SerializeField, DisplayName("到着演出")] private GameObject gmoComplete = null;
    [SerializeField, DisplayName("期間限定配置物親オブジェクト")] private Transform trnLimited = null;

    /// <summary>
    /// These are the goal flag's local positions. The flag starts at x=200, slides to x=60 over the
    /// last five seconds, and stays at x=60 once the outing is complete.
    /// </summary>
    Vector2 stPoint = new Vector2(200f, 0f);
    Vector2 edPoint = new Vector2(60f, 0f);

    private SDCharaView sdChara1;    //キャラ１
    private SDCharaView sdChara2;    //キャラ２
    private UserOutingData outingData;
    private OutingAprilView aprilView;
    /// <summary>
    /// Selects the "Modal" or "Default" layer for characters spawned in SetSdChara.
    /// </summary>
    bool isOnModal = false;

    /// <summary>
    /// Holds IsComplete from the previous check, so the arrival branch runs only on the check where
    /// the outing first turns complete.
    /// </summary>
    bool preComplete = false;

    /// <summary>
    /// Set once the walking animation and background scroll have been started for the current
    /// in-progress state.
    /// </summary>
    bool isSetting = false;

    public UserOutingData data {
        get { return outingData; }
    }

    public static void Create(Transform parent, Action<OutingView> callback) {
        Load<OutingView>("Prefabs/Apartment/Parts/OutingView", parent, callback);
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update() {
        if(null != outingViewGroup && outingViewGroup.activeInHierarchy) {
            CheckTimeAndUpdateView();
        }
    }

    /// <summary>
    /// Seconds since the goal flag appeared, used as the lerp time for its slide.
    /// </summary>
    float deltaTime = 0f;

    /// <summary>
    /// Clearing both flags makes the next check re-apply the walking or arrival visuals after the
    /// object is re-enabled.
    /// </summary>
    private void OnEnable() {
        preComplete = false;
        isSetting = false;
        CheckTimeAndUpdateView();
    }

    public void Initialize(UserOutingData _outingData, bool isModal = false) {
        isOnModal = isModal;
        if(null != uvScroll) {
            uvScroll.enabled = false;
        }
        // Each Initialize hides the goal flag and puts it back at the start point, so an earlier
        // slide does not carry over.
        gmoGoal.SafeActive(false);
        gmoGoal.transform.localPosition = stPoint;

        // When there is no data or the outing has finished, the waiting panel is shown. outingData
        // is cleared so later checks return early.
        if(_outingData == null || _outingData.isFinished) {
            outingViewGroup.SafeActive(false);
            gmoWaiting.SafeActive(true);
            if(animator.isInitialized) {
                animator.SetBool("complete", false);
            }
            gmoComplete.SafeActive(false);
            outingData = null;
        } else {
            outingViewGroup.SafeActive(true);
            gmoWaiting.SafeActive(false);
            // お出かけデータ保存
            outingData = _outingData;
            // キャラ
            // SDキャラ１
            SetSdChara(1, sdChara1, outingData.charaId1, sdChara1Tran, false, (view) => {
                sdChara1 = view;
            });
            // SDキャラ2
            SetSdChara(0, sdChara2, outingData.charaId2, sdChara2Tran, true, (view) => {
                sdChara2 = view;
            });
            // スポット名
            txtSpotName.SetLabel(outingData.spotName);

            preComplete = false;
            isSetting = false;
            gmoComplete.SafeActive(outingData.IsComplete);
            // 残り時間
            CheckTimeAndUpdateView();
        }

        // When a new April Fool view arrives, any earlier one is destroyed first, so only one
        // stays under trnLimited.
        if(Cache.mst.isAprilFool) {
            Load<OutingAprilView>("Prefabs/Apartment/Parts/OutingApril", trnLimited, (OutingAprilView view) => {
                if(null != aprilView) {
                    Destroy(aprilView.gameObject);
                }
                aprilView = view;
                view.Create(_outingData);
                view.ViewWillApper();
            });
        }
    }

    /// <summary>
    /// 時間更新
    /// </summary>
    void CheckTimeAndUpdateView() {
        // お出かけデータがない
        if(outingData == null) {
            return;
        }
        // 完了すみ
        if(outingData.IsComplete && !preComplete) {
            // 残り時間
            txtTime.SetLabel(AppTextData.GetText("Apartment", 3034));
            // Arrival: the characters stop and raise their arms, character 2 turns left, scrolling
            // stops, and the goal flag jumps to the end point.
            if(null != sdChara1) {
                sdChara1.SetIdle();
                sdChara1.SetBanzai(true);
            }
            if(null != sdChara2) {
                sdChara2.TurnLeft(true);
                sdChara2.SetIdle();
                sdChara2.SetBanzai(true);
            }
            if(null != uvScroll) {
                uvScroll.enabled = false;
            }
            // The complete animation is triggered only if the arrival effect is not already
            // showing. Initialize activates that effect for an outing that was complete when set
            // up.
            if(!gmoComplete.activeInHierarchy){
                animator.SetBool("complete", true);
            }
            if(!gmoGoal.activeInHierarchy) {
                gmoGoal.SafeActive(true);
            }
            gmoGoal.transform.localPosition = edPoint;

        } else if(!outingData.IsComplete){
            // 残り時間
            txtTime.SetLabel(string.Format(AppTextData.GetText("Apartment", 3035, outingData.stringRemainTime)));
            // Walking and scrolling start once per in-progress setup. After that, only the label
            // and the goal flag change each frame.
            if(!isSetting) {

                if(null != sdChara1) {
                    sdChara1.SetWalking(true);
                }
                if(null != sdChara2) {
                    sdChara2.SetWalking(true);
                }
                if(null != uvScroll) {
                    uvScroll.enabled = true;
                    uvScroll.scrollSpeedX = speed;
                }
                isSetting = true;
            }
            if(!gmoGoal.activeInHierarchy) {
                // The flag appears when fewer than 5 seconds remain, and deltaTime restarts at 0.
                // With deltaTime at 2.5, t=0.5 gives x = 200 + (60−200)×0.5 = 130.
                if(outingData.remainTime.TotalSeconds < 5) {
                    deltaTime = 0f;
                    gmoGoal.SafeActive(true);
                }
            }
            if(gmoGoal.activeInHierarchy) {
                gmoGoal.transform.localPosition = Vector3.Lerp(stPoint, edPoint, deltaTime / 5f);

                // Time is added after the position is applied. Vector3.Lerp clamps t at 1, so the
                // flag rests at edPoint once 5 seconds have passed.
                deltaTime += Time.deltaTime;
            }
        }
        preComplete = outingData.IsComplete;
    }

    /// <summary>
    /// キャラ生成
    /// </summary>
    /// <param name="charaId"></param>
    /// <param name="trans"></param>
    private SDCharaView SetSdChara(int no, SDCharaView sdChara, int charaId, Transform trans, bool isLeft, Action<SDCharaView> callback) {
        // Any view passed in is destroyed immediately before the new one is loaded. The caller's
        // field is updated through callback.
        if(null != sdChara) {
            DestroyImmediate(sdChara.gameObject);
            sdChara = null;
        }
        // If the user has no such character, nothing is loaded and callback is not called.
        UserCharaData _userChara = Cache.user.GetUserChara(charaId);
        if(_userChara != null) {
            Load<SDCharaView>(_userChara.sdCostumeResource, trans, (_view) => {
                if(null != _view) {
                    sdChara = _view;
                    if(isOnModal) {
                        sdChara.InitSDChara(no, UtilUnitySettingReader.GetSortingLayerName(UtilUnitySettingReader.SortingLayers.OutingView), LayerMask.NameToLayer("Modal"));
                    } else {
                        sdChara.InitSDChara(no, UtilUnitySettingReader.GetSortingLayerName(UtilUnitySettingReader.SortingLayers.OutingView), LayerMask.NameToLayer("Default"));
                    }

                    _view.cacheTransform.SetParent(trans);
                    // The loaded view is parented to the slot, lowered 60 units and scaled to 0.6.
                    _view.cacheTransform.SetLocalPositionY(-60);
                    _view.cacheTransform.localScale = Vector3.one * 0.6f;
                    _view.ViewWillApper();

                    // Characters face right by default. For a completed outing they raise their
                    // arms, and the isLeft one turns left; otherwise they walk.
                    sdChara.TurnRight(true);
                    if(outingData.IsComplete) {
                        sdChara.SetBanzai(true);
                        if(isLeft) {
                            sdChara.TurnLeft(true);
                        }
                    } else {
                        sdChara.SetWalking(true);
                    }
                }
                // Also runs when the load yields null. It then passes a null sdChara, which clears
                // the caller's field.
                if(callback != null) {
                    callback(sdChara);
                }
            });
        }
        return sdChara;
    }

    /// <summary>
    /// Shows or hides both characters, then clears the flags so the visuals for the current state
    /// are applied again.
    /// </summary>
    public void DisplayChara(bool flag) {
        sdChara1.SafeActive(flag);
        sdChara2.SafeActive(flag);

        preComplete = false;
        isSetting = false;
        CheckTimeAndUpdateView();
    }
}
