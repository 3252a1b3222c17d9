/*
 * One row of the title list. It shows the title's image, or a default picture when the player does
 * not own it, and reports taps and long presses with the title's itemId. The panel fills each row
 * through SetDegree and refreshes its in-slot frame and mark through SetCurrentDegreeMark.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 称号選択リストのView
/// </summary>
public class DegreeSelectView : PrefabBehaviour
{
    [SerializeField, DisplayName("称号名")]
    private GameImageView imgDegree;
    [SerializeField, DisplayName("ボタン")]
    private ButtonComponent btn;
    [SerializeField, DisplayName("セット中フレーム")]
    private Image imgFrame;
    [SerializeField, DisplayName("セット中アイコン")]
    private Image imgMark;
    [SerializeField, DisplayName("所持いてない場合の称号画像")]
    private Sprite defaultDegreeImage;

    private MstDegreeData degreeData;
    private System.Action<int> onClickAction;
    private System.Action<int> onLongHoldAction;

    private bool hasItem;

    void Awake()
    {
        // Two triggers are registered on the same button: a tap and a long hold.
        btn.SetBtnInit(OnClickButton, ButtonComponent.Trigger.OnClick, true);
        btn.SetBtnInit(OnLongHoldButton, ButtonComponent.Trigger.OnLongHold, true);
    }

    /// <summary>
    /// 称号リストセットする
    /// </summary>
    public void SetDegree(MstDegreeData data, bool _hasItem, System.Action<int> onClick, System.Action<int> onLongHold)
    {
        degreeData = data;
        hasItem = _hasItem;
        onClickAction = onClick;
        onLongHoldAction = onLongHold;

        //未所持の場合はデフォルトの画像
        if (!hasItem)
        {
            // ClearDegree also hides the frame and mark on unowned rows.
            ClearDegree();
            return;
        }

        imgDegree.LoadImageName(data.degreePath);
    }

    /// <summary>
    /// 現在セットしている称号のチェックをセットする
    /// </summary>
    public void SetCurrentDegreeMark(int[] degreeIds)
    {
        //選ばれている称号に含まれているかチェック
        bool isSelect = degreeIds.Any(id => id == degreeData.itemId);

        //選択フレームをつけるつけない
        imgFrame.gameObject.SetActive(isSelect);

        //称号を含んでいるのでDegreeを選択にする
        imgMark.gameObject.SetActive(isSelect);
    }

    /// <summary>
    /// Degree Click
    /// </summary>
    private void OnClickButton()
    {
        // Taps on unowned titles are ignored, so those titles can never be placed in a slot.
        if (!hasItem)
        {
            return;
        }

        if (onClickAction != null)
        {
            if (degreeData == null) { return; }
            onClickAction(degreeData.itemId);
        }
    }

    /// <summary>
    /// 長押し
    /// </summary>
    private void OnLongHoldButton()
    {
        // Long holds also work on unowned titles, so the detail modal can show titles the player
        // lacks.
        if (onLongHoldAction != null)
        {
            if (degreeData == null) { return; }
            onLongHoldAction(degreeData.itemId);
        }
    }

    /// <summary>
    /// クリア
    /// </summary>
    public void ClearDegree()
    {
        imgFrame.gameObject.SetActive(false);
        imgMark.gameObject.SetActive(false);
        // Returns the row to the unowned look: no frame, no mark, default sprite.
        imgDegree.SetSprite(defaultDegreeImage);
    }
}
