/*
 * Describes and drives one tab of the step-up tab strip. GashaStepTabItemInfo carries the step
 * number, position, label, selection and click handler, and InitializeTabButton applies it.
 * SetButtonState toggles the on/off state, and CompareStepNo lets the owner find a tab by its
 * step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GashaStepTabItemInfo
{
    public int stepNo;
    public GashaStepTabState tabState;
    public bool seledted;
    public string tabText;
    public Action<object> clickAction;
}

public class GashaStepTabItemView : PrefabBehaviour {
    [SerializeField]
    private ButtonComponent tabButton;
    [SerializeField]
    private Image onImageObject;
    [SerializeField]
    private Image offImageObject;
    [SerializeField]
    private Text tabText;

    [SerializeField]
    private Sprite leftOnSprite;
    [SerializeField]
    private Sprite leftOffSprite;
    [SerializeField]
    private Sprite rightOnSprite;
    [SerializeField]
    private Sprite rightOffSprite;

    private GashaStepTabItemInfo buttonInfo;
    public GashaStepTabItemInfo ButtonInfo { get { return buttonInfo; } }
    
    private void Awake() {
    }

    /// <summary>
    /// ステップアップ用タブボタンの初期化
    /// </summary>
    /// <param name="info">ボタン情報(ステップ数、表示位置、タブボタンテキスト、クリック時コールバック)</param>
    public void InitializeTabButton(GashaStepTabItemInfo info) {
        buttonInfo = info;

        // Only RIGHT and LEFT swap sprites; TAB_CENTER keeps the sprites set on the prefab.
        if (buttonInfo.tabState == GashaStepTabState.TAB_RIGHT) {
            this.onImageObject.sprite = rightOnSprite;
            this.offImageObject.sprite = rightOffSprite;
        }
        else if (buttonInfo.tabState == GashaStepTabState.TAB_LEFT) {
            this.onImageObject.sprite = leftOnSprite;
            this.offImageObject.sprite = leftOffSprite;
        }

        tabText.text = buttonInfo.tabText;
        // buttonInfo itself is registered as the click argument, so the handler receives this info
        // object and can read its stepNo.
        this.tabButton.BtnInit(buttonInfo, buttonInfo.clickAction);
        this.tabButton.State = buttonInfo.seledted;
    }

    /// <summary>
    /// 子の表示状態を切り替え
    /// </summary>
    /// <param name="state">on/off</param>
    public void SetButtonState(bool state) {
        tabButton.State = state;
    }

    /// <summary>
    /// 持っているステップアップ番号と引数の値を比較する
    /// </summary>
    /// <param name="target">ステップアップ番号</param>
    /// <returns>比較結果(true == 同じ)</returns>
    public bool CompareStepNo(int target) {
        // Requires InitializeTabButton to have run first; before that, buttonInfo is null.
        return buttonInfo.stepNo == target;
    }
}
