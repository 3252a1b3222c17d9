/*
 * A tappable row in a help detail list that shows a title, keeps body text for whoever handles the
 * tap, and grows its background to fit the title. InitDataView stores the tap callback and colour;
 * Awake wires the button to pass this view to that callback, and Update keeps the background and
 * layout minimum height at text height plus 20.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Syrobex;
using static AppDefine;

public class FunctionTopicView : PrefabBehaviour {
    [SerializeField, DisplayName("BG rect")] RectTransform bgRect;
    [SerializeField, DisplayName("BG image")] Image bgImage;
    [SerializeField, DisplayName("help text")] Text txtTitle;
    [SerializeField, DisplayName("text rect")] RectTransform textRect;
    [SerializeField, DisplayName("view tap")] ButtonComponent btnView;

    public string StrTitle { get { return txtTitle.text; } }
    public string StrContents;

    Action<FunctionTopicView> callback;

    public float bgHeight = 50;
    void Awake() {
        btnView.SetBtnInit(OnViewTapped);
    }

    public void InitDataView(string title, string contents, Color bgColor, Action<FunctionTopicView> cb = null) {
        callback = cb;
        txtTitle.SetLabel(title);
        StrContents = contents;
        bgImage.color = bgColor;
    }

    void OnViewTapped() {
        if(null != callback) {
            callback(this);
        }
    }

    void Update() {
        // Example: text 30 tall gives 50, which equals the starting bgHeight, so nothing is
        // resized until the text height changes.
        var calHeight = textRect.sizeDelta.y + 20f;
        if (bgHeight != calHeight) {
            bgHeight = calHeight;
            bgRect.sizeDelta = new Vector2(bgRect.sizeDelta.x, bgHeight);
            var le = gameObject.GetComponent<LayoutElement>();
            le.minHeight = bgHeight;
        }
    }
}
