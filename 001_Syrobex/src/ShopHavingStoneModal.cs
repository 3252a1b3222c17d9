using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// モーダル
/// 所持ジュエル数を取得する
/// </summary>
public class ShopHavingStoneModal : ModalController
{
    /// <summary>
    /// 有償ジュエル
    /// </summary>
    [SerializeField, DisplayName("有償ツキノジュエル数")]
    private Text txtChargedStone;
    /// <summary>
    /// 無償ジュエル
    /// </summary>
    [SerializeField, DisplayName("無償ツキノジュエル数")]
    private Text txtFreeStone;
    /// <summary>
    /// 合計ジュエル
    /// </summary>
    [SerializeField, DisplayName("合計ツキノジュエル数")]
    private Text txtSumStone;

    /// <summary>
    /// 追加：注意文
    /// </summary>
    [SerializeField, DisplayName("注意文")]
    private Text txtCaution;
    /// <summary>
    /// 追加：ジュエル名
    /// </summary>
    [SerializeField]
    private Text[] txtStoneNames;

    /// <summary>
    /// 事前処理 : カスタマイズ : 呼ばれるクラス固有のAppData表示メソッド
    /// </summary>
    protected override void ViewActionWillApper()
    {
        //ジュエル数
        txtChargedStone.SetLabel(Cache.user.param.chargedStone);
        // Paid, free and total counts are all read from the user cache and are not summed here.
        txtFreeStone.SetLabel(Cache.user.param.freeStone);
        txtSumStone.SetLabel(Cache.user.param.stone);

        //ジュエル名
        var mstItemData = Cache.mst.GetItemData(1);
        if (mstItemData != null)
        {
            foreach (var txt in txtStoneNames)
            {
                txt.SetLabel(mstItemData.itemName);
            }
        }

        //注意文
        txtCaution.SetLabel(AppTextData.GetText("Shop", 2004));

        base.ViewActionWillApper();
    }
}
