/*
 * Configures one shop entry button either for a gacha point type or for a plain item count,
 * setting the grey-out, detail text, expiry date, count label and click callback. The gacha
 * overload reads the displayed count from the user cache, and its callback hands the same master
 * data back to the caller.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 交換所ショップ遷移ボタンクラス
/// </summary>
public class ShopTransitionButton : PrefabBehaviour
{
    [SerializeField] private ButtonComponent btn;
    [SerializeField] private GameObject gmoGrayOut;
    [SerializeField, DisplayName("有効期限")] private GameObject gmoLimitDate;
    [SerializeField, DisplayName("有効期限Text")] private Text txtLimitDate;
    [SerializeField, DisplayName("説明文")] private Text gmoDetail;
    [SerializeField, DisplayName("アイテム数")] private Text txtItemNum;

    /// <summary>
    /// 共通ガシャポイント用設定
    /// </summary>
    public void SetData(MstGashaPointData data, System.Action<MstGashaPointData> callback)
    {
        // An in-session limited point shows only its expiry date. Null data and limited points
        // outside their session are greyed out, and non-limited points show their detail text.
        if (null != data && data.isLimit && data.inSession)
        {
            // 開催対象期限付きポイントは開催中の期限表示のみ
            this.gmoGrayOut.SafeActive(false);
            this.gmoDetail.gameObject.SafeActive(false);
            this.gmoLimitDate.SafeActive(true);

        // 有効期限表示
        this.txtLimitDate.SetLabel(AppUtility.FormatDateString(data.validTo));
        }
        else
        {
            bool isNull = null == data ? true : data.isLimit;
            this.gmoGrayOut.SafeActive(isNull);
            this.gmoDetail.gameObject.SafeActive(true);
            this.gmoLimitDate.SafeActive(false);
        }

        // ポイント数
        int itemPoint = null != data && null != Cache.user.GetGashaPointData(data.gashaPointId) ? Cache.user.GetGashaPointData(data.gashaPointId).point : 0;
        this.txtItemNum.SetLabel(itemPoint);

        if (null != callback)
        {
            this.btn.SetBtnInit(() => callback(data));
        }
    }

    /// <summary>
    /// ノンポイントタイプ用設定
    /// </summary>
    public void SetData(int itemNum, System.Action callback)
    {
        // Each optional object is null-checked, so this overload also works on buttons that lack
        // them.
        if (null != this.gmoLimitDate)
        {
            this.gmoLimitDate.SetActive(false);
        }

        if (null != this.gmoGrayOut)
        {
            this.gmoGrayOut.SetActive(false);
        }

        if (null != this.gmoDetail)
        {
            this.gmoDetail.SafeActive(true);
        }

        this.txtItemNum.SetLabel(itemNum);

        if (null != callback)
        {
            this.btn.SetBtnInit(callback);
        }
    }
}
