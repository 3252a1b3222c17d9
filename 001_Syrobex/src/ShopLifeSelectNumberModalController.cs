/*
 * Lets the player choose how many of one AP recovery item to use, previewing the item count and
 * the AP before and after use. SetData fills the icons, held counts, description and current AP.
 * It then gives the slider MIN_USE_COUNT and the largest count that keeps AP within the maximum
 * plus LifeRecoverManager's overflow allowance. Each slider change runs UpdateDisplay, which
 * stores the chosen count in useItemCount. On decide the modal hides and passes that count to the
 * callback only if it still fits the limit. SetData must run first, since the other methods read
 * userItem.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ShopLifeSelectNumberModalController : ModalController
{

    /// <summary>
    ///  ライフアイテムアイコンのGameImageViewリスト
    /// </summary>
	[SerializeField][DisplayName("回復アイテムアイコン")]
    GameImageView[] iconImages = null;

    /// <summary>
    ///  ライフアイテムの所持数 
    /// </summary>
    [SerializeField][DisplayName("所持数")]
    Text[] itemCounts = null;

    /// <summary>
    ///  ライフアイテムの説明Text
    /// </summary>
    [SerializeField][DisplayName("説明")]
    Text txtDescription = null;

    /// <summary>
    ///  使用するアイテムの数を選ぶスライダー 
    /// </summary>
    [SerializeField][DisplayName("スライダー")]
    CommonSlider slider = null;

    /// <summary>
    ///  使用したら現在のAP 
    /// </summary>
    [SerializeField][DisplayName("現在のAP値")]
    Text currentApPoint = null;

    /// <summary>
    ///  使用したら回復後のAP
    /// </summary>
    [SerializeField][DisplayName("回復後のAP値")]
    Text afterApPoint = null;

    /// <summary>
    ///  使用したら消費する使用数
    /// </summary>
    [SerializeField][DisplayName("消費する個数")]
    Text currentNumber = null;

    /// <summary>
    ///  使用したら消費した後の使用数 
    /// </summary>
    [SerializeField][DisplayName("消費後の個数")]
    Text afterNumber = null;

    /// <summary>
    /// 最小使用数
    /// </summary>
    const int MIN_USE_COUNT = 1;

    /// <summary>
    ///  使用ボタン押下時の処理イベント 
    /// </summary>
    Action<UserItemDataBase, int> onDecideClick;
    /// <summary>
    ///  アイテムの使用数 
    /// </summary>
    int useItemCount = 0;
    /// <summary>
    ///  対象のアイテム情報 
    /// </summary>
    UserItemDataBase userItem;

    protected override void Awake()
    {
        base.Awake();
        // The decide button's label comes from the "Apartment" text entry 0, and a press runs
        // OnDecideButton.
        decideButton.SetBtnInit(new BtnOption(AppTextData.GetText("Apartment", 0), 1, OnDecideButton));
    }
    protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper();
    }

    public void SetData(UserItemDataBase userItem, Action<UserItemDataBase, int> onDecideClick)
    {
        this.onDecideClick = onDecideClick;
        this.userItem = userItem;

        foreach (GameImageView image in iconImages)
        {
            image.LoadImageName(userItem.itemData.imageName);
        }

        foreach (Text itemCount in itemCounts)
        {
            itemCount.SetLabel(userItem.itemCount);
        }
        txtDescription.SetLabel(string.Format("{0}を使用する個数を選んでください。", userItem.itemData.itemName));
        currentApPoint.SetLabel(GetActionPoint(Cache.user.param.nowActionPt));

        // UpdateDisplay is both the slider's change callback and the call on the next line, so the
        // preview always matches the stored count.
        slider.SetData(CalculateMaxUsableItemCount(), MIN_USE_COUNT, MIN_USE_COUNT, UpdateDisplay);

        UpdateDisplay(MIN_USE_COUNT);
    }

    /// <summary>
    ///  使用可能なアイテムの個数 
    /// </summary>
    /// <returns></returns>
    private int CalculateMaxUsableItemCount()
    {
        // Returns 0 when even one item would push AP past the cap, because count is only set after
        // a step passes the check.
        int count = 0;
        int value = 0;
        for (int i = 1; i <= userItem.itemCount; i++)
        {
            value = userItem.itemData.effectData.effectValue * i;
            // The cap is actionPtMax plus LIVE_OVER_COUNT_MAX. For example, with effect 10,
            // current AP 95, max 100 and an allowance of 20, the cap is 120. One item gives 105
            // and two give 115, but three give 125, so the result is 2.
            if ( value + Cache.user.param.nowActionPt > (Cache.user.param.actionPtMax + LifeRecoverManager.instance.LIVE_OVER_COUNT_MAX))
            {
                break;
            }
            count = i;
        }
        return count;
    }

    /// <summary>
    ///  AP回復時の最大値を表示するロジック 
    /// </summary>
    /// <param name="ap"></param>
    /// <returns></returns>
    private string GetActionPoint(int ap)
    {
        // Clamps the shown value to actionPtMax and shows any overflow in brackets. For example,
        // 115 with a max of 100 shows "100(+15)", while 80 shows "80".
        if(ap > Cache.user.param.actionPtMax)
            return string.Format("{0}(+{1})", Cache.user.param.actionPtMax, ap - Cache.user.param.actionPtMax);
        else
            return string.Format("{0}", ap);
    }

    private void UpdateDisplay(int useCount)
    {
        useItemCount = useCount;
        currentNumber.SetLabel(useCount);
        afterNumber.SetLabel(userItem.itemCount - useCount);
        // With 2 items of effect 10 and current AP 95, the preview AP is 115. The remaining count
        // is the held count minus 2.
        int addAP = useCount * userItem.itemData.effectData.effectValue;
        int currentAP = addAP + Cache.user.param.nowActionPt;
        afterApPoint.SetLabel(GetActionPoint(currentAP));

    }

    /// <summary>
    ///  決定時の処理イベント
    /// </summary>
    public override void OnDecideButton()
    {
        this.HideModal();
        // The limit is recomputed from the AP at decide time, so a count that no longer fits is
        // dropped silently. The modal is already hidden either way.
        if (onDecideClick != null && useItemCount <= CalculateMaxUsableItemCount())
        {
            onDecideClick(userItem, useItemCount);
        }
    }

}
