/*
 * A button for one gacha point type. It shows the user's balance, shows the expiry term only for
 * limited points, and is enabled only while the point type is in session. A tap passes the stored
 * point data to the callback given to SetData.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using EnumData = AppDefine;

/// <summary>
/// ガシャ交換ポイントボタン
/// </summary>
public class GashaExchangePointButton : PrefabBehaviour
{
    [SerializeField]
    [DisplayName("アイテム")]
    private ItemDataView itemView;
    [SerializeField]
    [DisplayName("有効期限")]
    private GameObject gmoTerm;
    [SerializeField]
    [DisplayName("有効期限文言")]
    private Text termText;
    [SerializeField]
    [DisplayName("交換ボタン")]
    private ButtonComponent button;

    /// <summary>
    /// 表示データ
    /// </summary>
    private MstGashaPointData mstData;
    /// <summary>
    /// 交換ボタンアクション
    /// </summary>
    private Action<MstGashaPointData> doAction = null;

    protected virtual void Awake()
    {
        button.SetBtnInit(OnButton);
    }

    /// <summary>
    /// 表示データ設定
    /// </summary>
    /// <param name="data"></param>
    /// <param name="_doAction"></param>
    public void SetData(MstGashaPointData data, Action<MstGashaPointData> _doAction)
    {
        // The callback is kept even when the data is null.
        doAction = _doAction;

        // Null data hides the term and disables the item view without replacing the stored point
        // data.
        if (data == null)
        {
            gmoTerm.SafeActive(false);
            if(null != itemView)
            {
                itemView.Disable();
            }
            return;
        }

        mstData = data;

        // The term text is set even when its object is hidden.
        gmoTerm.SafeActive(mstData.isLimit);
        termText.SetLabel(AppUtility.FormatDateString(data.validTo));
        if(null != button)
        {
            button.State = data.inSession;
        }
        ViewUpdate();
    }

    /// <summary>
    /// ボタンタップ
    /// </summary>
    private void OnButton()
    {
        if (doAction != null)
        {
            doAction(mstData);
        }
    }

    /// <summary>
    /// ビュー更新
    /// </summary>
    public override void ViewUpdate()
    {
        // Does nothing until SetData has stored point data.
        if (mstData == null)
        {
            return;
        }

        //　アイテム
        if (null != itemView)
        {
            //　アイテム取得
            UserGashaPointData userGashaPoint = Cache.user.GetGashaPointData(mstData.gashaPointId);
            itemView.InitItemData(mstData.mstItemData, userGashaPoint != null ? userGashaPoint.point : 0);
        }
    }

}
