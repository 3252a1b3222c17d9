/*
 * Help screen with two tabs: a function list grouped by title and a question-and-answer list.
 * ViewActionPrep rebuilds both HelpData lists from the master help category, title and content
 * tables and alternates their row colours; ViewActionWillApper then destroys and reloads the list
 * cells, wiring their callbacks, and opens on the function tab. Detail rows open a modal with
 * their title and contents, and expanding a cell may shift its content container through a short
 * position tween. A contact button opens the contact page.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Syrobex;
using static AppDefine;

public class HelpPanelController : PanelController {
    const string TAB_FUNCTION = "Function";
    const string TAB_QNA = "QNA";

    [SerializeField, DisplayName("問い合わせボタン")] ButtonComponent btnContect;
    [SerializeField, DisplayName("機能タブボタン")] ButtonComponent btnFuntionTab;
    [SerializeField, DisplayName("質問タブボタン")] ButtonComponent btnQNATab;
    [SerializeField, DisplayName("機能view")] DataViewListScrollComponent functionView;
    [SerializeField, DisplayName("質問view")] GameObject questionView;
    [SerializeField, DisplayName("機能コンテンツ")] RectTransform functionContentRect;
    [SerializeField, DisplayName("質問コンテンツ")] RectTransform questionContentRect;

    /// <summary>
    /// Filled in ViewActionPrep and read in ViewActionWillApper, so Prep has to run first for the
    /// cells to have data.
    /// </summary>
    List<HelpData> functionDataList = new List<HelpData>();
    List<HelpData> qnaDataList = new List<HelpData>();

    /// <summary>
    /// Handle of the running position tween; StartTweenPosition starts nothing while it is set.
    /// </summary>
    Coroutine CoroutineTweenPositon;
    protected override void ViewActionPrep() {
        btnContect.SetBtnInit(new BtnOption("決定", 1, OnBtnContact));
        btnFuntionTab.SetBtnInit(new BtnOption("決定", 1, OnFunctionTab));
        btnQNATab.SetBtnInit(new BtnOption("決定", 1, OnQNATab));

        functionDataList.Clear();
        qnaDataList.Clear();

        foreach (var category in Cache.mst.helpCategoryData) {
            AppDebug.Log("category name: " + category.Value.name, "Develop");
            // Every category except the one with exactly this name feeds the function tab; that
            // one feeds the question tab instead.
            if (category.Value.name != "よくある質問") {
                foreach (var title in Cache.mst.helpTitleData) {
                    if (title.Value.categoryId == category.Value.categoryId) {
                        // One function item per title in the category, holding that title's
                        // contents as name to resource pairs.
                        HelpData helpData = new HelpData();
                        helpData.Title = title.Value.name;
                        foreach (var content in Cache.mst.helpContentData) {
                            if (title.Value.titleId == content.Value.titleId) {
                                helpData.Contents.Add(content.Value.name, content.Value.resource);
                            }
                        }
                        functionDataList.Add(helpData);
                    }
                }
            } else {
                foreach (var title in Cache.mst.helpTitleData) {
                    if (title.Value.categoryId == category.Value.categoryId) {
                        foreach (var content in Cache.mst.helpContentData) {
                            if (title.Value.titleId == content.Value.titleId) {
                                // In the question category each content becomes its own item: the
                                // content name is the question and the resource is used as both
                                // key and value, so the answer row's title and contents are the
                                // same text.
                                HelpData helpData = new HelpData();
                                helpData.Title = content.Value.name;
                                helpData.Contents.Add(content.Value.resource, content.Value.resource);
                                qnaDataList.Add(helpData);
                            }
                        }
                    }
                }
            }
        }

        SetListBgColor(functionDataList);
        SetListBgColor(qnaDataList);

        base.ViewActionPrep();
    }

    /// <summary>
    /// Alternates by index: even indices get LIST_BG_COLOR_1 and odd ones LIST_BG_COLOR_2, so rows
    /// 0 and 2 share a colour.
    /// </summary>
    void SetListBgColor(List<HelpData> list) {
        for (var i = 0; i < list.Count; i++) {
            if (i % 2 == 0) {
                list[i].bgColor = AppDefine.LIST_BG_COLOR_1;
            } else {
                list[i].bgColor = AppDefine.LIST_BG_COLOR_2;
            }
        }
    }

    protected override void ViewActionWillApper() {
        // A tween left from a previous showing is stopped and its handle cleared, since a leftover
        // handle would block StartTweenPosition.
        if (null != CoroutineTweenPositon) {
            StopCoroutine(CoroutineTweenPositon);
            CoroutineTweenPositon = null;
        }
        if(null != functionView) {
            InitViewList(functionDataList, "Prefabs/Other/Parts/Help/FunctionListView", functionContentRect, InitFunctionListView);
        }
        if (null != questionView) {
            InitViewList(qnaDataList, "Prefabs/Other/Parts/Help/QuestionListView", questionContentRect, InitQuestionListView);
        }
        ChangeView(TAB_FUNCTION);
        base.ViewActionWillApper();
    }

    void InitFunctionListView(PrefabBehaviour preb, object data) {
        var view = preb as HelpListView;
        // Function cells get both the detail-tap handler and the expand handler; every cell starts
        // with its button state off.
        view.InitFunctionDataView(data as HelpData, OnFuncDetailTapped, OnFunctionViewTapped);
        view.btnState = false;
        view.ViewWillApper();
    }

    void InitQuestionListView(PrefabBehaviour preb, object data) {
        var view = preb as HelpListView;
        view.InitQuestionDataView(data as HelpData, OnFunctionViewTapped);
        view.btnState = false;
        view.ViewWillApper();
    }

    void InitAnswerView(PrefabBehaviour preb, object data) {
        var view = preb as HelpListView;
        view.InitFunctionDataView(data as HelpData);
        view.ViewWillApper();    
    }

    /// <summary>
    /// Cells from both tabs report here; each container is tweened only if its view is currently
    /// active.
    /// </summary>
    void OnFunctionViewTapped(float cellPosition) {
        AppDebug.Log("OnFunctionViewTapped", "Develop");
        if (functionView.isActiveAndEnabled) {
            StartTweenPosition(functionContentRect, cellPosition);
        }
        if(questionView.activeInHierarchy) {
            StartTweenPosition(questionContentRect, cellPosition);
        }
    }

    void OnFuncDetailTapped(FunctionTopicView view) {
        AppDebug.Log("OnFuncDetailTapped", "Develop");

        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Other/HelpContentModal"), true, (ModalController modal) => {
            var m = modal as HelpContentModalController;
            if (null != m) {
                // The modal receives the prefix help/ together with the tapped row's title and
                // stored contents.
                m.SetData("help/", view.StrTitle, view.StrContents);
            }
        });
    }

    void OnBtnContact() {
        AppDebug.Log("OnBtnContact", "Develop");
        PageManager.Open("CONTACT");
    }

    void ChangeView(string viewName) {
        if (viewName == TAB_FUNCTION) {
            functionView.SafeActive(true);
            questionView.SafeActive(false);
            btnFuntionTab.State = true;
            btnQNATab.State = false;
        } else {
            functionView.SafeActive(false);
            questionView.SafeActive(true);
            btnFuntionTab.State = false;
            btnQNATab.State = true;
        }
    }

    void OnFunctionTab() {
        ChangeView(TAB_FUNCTION);
    }

    void OnQNATab() {
        ChangeView(TAB_QNA);
    }

    void StartTweenPosition(RectTransform rt, float position) {
        if (null == CoroutineTweenPositon) {
            // Moves only when the tapped cell sits low enough: with anchored y 0 and cell y -300,
            // 0 - 300 + 250 = -50 is below zero, so the container tweens to y 58. The target is
            // always the current y plus 58, whatever the cell position.
            if ((rt.anchoredPosition.y + position + 250f) < 0) {
                CoroutineTweenPositon = StartCoroutine(TweenLayoutElement(rt, rt.anchoredPosition.y + 58f, 0.3f));
            }
        }
    }

    /// <summary>
    /// Same linear stepping as the cell height tween, applied to anchored y, then snapped to the
    /// target and the handle cleared.
    /// </summary>
    IEnumerator TweenLayoutElement(RectTransform rt, float newPostion, float tweenSec = 0.3f) {
        var position = rt.anchoredPosition.y;
        var diffPositon = position - newPostion;
        var timer = 0f;

        while (timer <= tweenSec) {
            timer += Time.deltaTime;
            if (timer <= tweenSec) {
                var amount = diffPositon * Time.deltaTime * (1 / tweenSec);
                position -= amount;
                rt.SetAnchorPositionY(position);
            }
            yield return 0;
        }
        rt.SetAnchorPositionY(newPostion);
        CoroutineTweenPositon = null;
    }

    /// <summary>
    /// Existing children are destroyed first so a repeat showing does not duplicate cells; one
    /// prefab is loaded per item, and each foreach iteration captures its own item for the load
    /// callback.
    /// </summary>
    void InitViewList<T>(List<T> dataList, string prebName, Transform parent, Action<PrefabBehaviour, object> callBack = null) {
        parent.DestroyChildObject();
        foreach (var data in dataList) {
            Load<PrefabBehaviour>(prebName, parent, view => {
                if (null != callBack) {
                    callBack(view, data);
                }
            });
        }
    }
}
