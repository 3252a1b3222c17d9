using UnityEngine;
using UnityEngine.UI;
using System;

using EnumData = AppDefine;

/// <summary>
/// カード交換リスト
/// </summary>
public class GashaExchangeListDataView : CardBaseDataView
{
    /// <summary>
    /// 価格欄
    /// </summary>
    [SerializeField]
    [DisplayName("価格")]
    private ItemDataView priceView;
    /// <summary>
    /// 所持バッジ
    /// </summary>
    [SerializeField]
    [DisplayName("所持バッジ")]
    private GameObject gmoHaveBadge;
    /// <summary>
    /// 未所持バッジ
    /// </summary>
    [SerializeField]
    [DisplayName("未所持バッジ")]
    private GameObject gmoNoHaveBadge;

    /// <summary>
    /// 背景ボタン
    /// </summary>
    [SerializeField]
    private ButtonComponent button;
    /// <summary>
    /// 表示データ
    /// </summary>
    private MstGashaExchangeItemData mstData;
    /// <summary>
    /// ボタンアクション
    /// </summary>
    private Action<MstGashaExchangeItemData> tapAction = null;

    private void Awake()
    {
        button.SetBtnInit(OnButton);
    }

    /// <summary>
    /// 表示データ設定
    /// </summary>
    /// <param name="pointData"></param>
    /// <param name="itemData"></param>
    /// <param name="doAction"></param>
    public void SetData(MstGashaPointData pointData, MstGashaExchangeItemData itemData, Action<MstGashaExchangeItemData> doAction)
    {
        mstData = itemData;
        tapAction = doAction;

        if (null != priceView)
        {
            priceView.InitItemData(pointData.mstItemData, mstData.gashaPoint);
        }

        // itemId is read as a card id; a missing card makes the badge lookup below fail.
        MstCardData mstCard = Cache.mst.GetCardData(mstData.itemId);
        // Always shows awakening stage 0.
        InitBaseCardData(mstCard, 0, true);

        //　所持状況取得
        UserCardData userCard = Cache.user.GetUserCard(mstCard.cardId);
        // The badge reflects whether the user owns the card at all.
        SwitchBadge(null != userCard);
        
        ChangeFrameColor(mstCard, 0); //　フレームの色
        // Receives null for unowned cards.
        SetFashonableMaxFrame(userCard);    //　おしゃれマックスフレーム

    }

    /// <summary>
    /// 所持フラグ切替
    /// </summary>
    /// <param name="flag"></param>
    private void SwitchBadge(bool flag)
    {
        gmoHaveBadge.SafeActive(flag);
        gmoNoHaveBadge.SafeActive(!flag);
    }
    /// <summary>
    /// ボタンタップ
    /// </summary>
    private void OnButton()
    {
        if(tapAction != null)
        {
            tapAction(mstData);
        }
    }

}
