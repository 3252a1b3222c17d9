/*
 * Expandable help cells. HelpData carries a title, a set of entries and a row colour, and
 * HelpListView renders one item as a header with a child list of FunctionTopicView rows. An owner
 * calls InitFunctionDataView or InitQuestionDataView to fill the header and load one child per
 * entry into listContent. Tapping the header toggles the cell open or closed by tweening the
 * LayoutElement minHeight, and opening reports the cell's local y to the owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Syrobex;
using static AppDefine;

public class HelpData {
    public string Title;
    /// <summary>
    /// Keys become row titles and values the row contents; Dictionary.Add throws on a key already
    /// present, so each key must be unique within one item.
    /// </summary>
    public IDictionary<string, string> Contents = new Dictionary<string, string>();
    public Color bgColor = AppDefine.LIST_BG_COLOR_1;
}

public class HelpListView : PrefabBehaviour {
    [SerializeField, DisplayName("BG rect")] RectTransform bgRect;
    [SerializeField, DisplayName("BG image")] Image bgImage;
    [SerializeField, DisplayName("help text")] Text HelpText;
    [SerializeField, DisplayName("text rect")] RectTransform textRect;
    [SerializeField, DisplayName("view tap")] ButtonComponent btnView;
    [SerializeField, DisplayName("詳細リストview")] public RectTransform listContent;

    /// <summary>
    /// Non-null while a height tween runs; OnViewTapped ignores taps until TweenLayoutElement
    /// clears it.
    /// </summary>
    Coroutine CoroutineTweenCellHeight;

    public string txtContents { get { return HelpText.text; } }
    public bool btnState {
        get { return btnView.State; }
        set { btnView.State = value; }
    }

    Action<float> callback;

    public float bgHeight = 50;
    void Awake() {
        btnView.SetBtnInit(OnViewTapped);
    }

    void Update() {
        var calHeight = textRect.sizeDelta.y + 20f;
        if (bgHeight != calHeight) {
            bgHeight = calHeight;
            bgRect.sizeDelta = new Vector2(bgRect.sizeDelta.x, bgHeight);
            var le = gameObject.GetComponent<LayoutElement>();
            le.minHeight = bgHeight;
        }
    }

    protected override void ViewActionWillApper() {
        base.ViewActionWillApper();
    }

    protected override void ViewActionDidApper() {
        base.ViewActionDidApper();
    }

    public void InitFunctionDataView(HelpData data, Action<FunctionTopicView> cb = null, Action<float> cb2 = null) {
        callback = cb2;
        HelpText.SetLabel(data.Title);
        bgImage.color = data.bgColor;

        // Child rows are only initialised when a detail callback is given, and each row takes the
        // header's colour.
        foreach(var kvp in data.Contents) {
            Load<FunctionTopicView>("Prefabs/Other/Parts/Help/FunctionDetailListView", listContent, view => {
                if(null != cb) {
                    view.InitDataView(kvp.Key, kvp.Value, data.bgColor, cb);
                    view.ViewWillApper();
                }
            });
        }
    }

    public void InitQuestionDataView(HelpData data, Action<float> cb2 = null) {
        callback = cb2;
        HelpText.SetLabel(data.Title);
        bgImage.color = data.bgColor;

        foreach (var kvp in data.Contents) {
            Load<FunctionTopicView>("Prefabs/Other/Parts/Help/AnswerView", listContent, view => {
                view.InitDataView(kvp.Key, kvp.Value, data.bgColor);
                view.ViewWillApper();
            });
        }
    }

    void OnViewTapped() {
        AppDebug.Log("OnViewTapped", "Develop");
        if(null != CoroutineTweenCellHeight) {
            return;
        }
        var le = gameObject.GetComponent<LayoutElement>();
        if (null != le && null != listContent) {
            float newHeight = 0;
            // The cell counts as closed when minHeight is within 0.1 of bgHeight. Example:
            // bgHeight 50 and list 200 tall: closed at 50 opens to 250, open at 250 closes back to
            // 50.
            if(-0.1 < le.minHeight - bgHeight && le.minHeight - bgHeight < 0.1) {
                btnState = true;
                newHeight = le.minHeight + listContent.sizeDelta.y;
                AppAudioManager.PlaySE(DEFINE_SE.DONE, Cache.CACHE_TYPE.PANEL);
                if(null != callback) {
                    // Only opening reports a position, this cell's local y, which the owning panel
                    // uses to decide whether to move its content.
                    callback(this.transform.localPosition.y);
                }
            } else {
                btnState = false;
                newHeight = le.minHeight - listContent.sizeDelta.y;
                AppAudioManager.PlaySE(DEFINE_SE.CANCEL, Cache.CACHE_TYPE.PANEL);
            }

            StartTweenLayoutElement(le, newHeight);
        }
    }

    void StartTweenLayoutElement(LayoutElement le, float newHeight) {
        if(null == CoroutineTweenCellHeight) {
            CoroutineTweenCellHeight = StartCoroutine(TweenLayoutElement(le, newHeight, 0.3f));
        }
    }

    /// <summary>
    /// Moves minHeight linearly: each frame steps by diff * deltaTime / tweenSec, so the steps
    /// total about the whole difference over tweenSec seconds. A frame that passes tweenSec skips
    /// its step, and the final assignment snaps exactly to newHeight before the handle is cleared
    /// so taps are accepted again.
    /// </summary>
    IEnumerator TweenLayoutElement(LayoutElement le, float newHeight, float tweenSec = 0.3f) {
        var height = le.minHeight;
        var diffHeight = height - newHeight;
        var timer = 0f;

        while (timer <= tweenSec) {
            timer += Time.deltaTime;
            if (timer <= tweenSec) {
                var amount = diffHeight * Time.deltaTime * (1 / tweenSec);
                height -= amount;
                le.minHeight = height;
            }
            yield return 0;
        }
        le.minHeight = newHeight;
        CoroutineTweenCellHeight = null;
    }
}
