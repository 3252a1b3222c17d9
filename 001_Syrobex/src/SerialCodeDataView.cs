/*
 * One row of the serial code list: it looks up the master charamide by the code's charamideId and
 * shows that entry's name, the serial code after a fixed label, and the entry's icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class SerialCodeDataView : PrefabBehaviour
{
    /// <summary>
    /// 名前
    /// </summary>
    [SerializeField, DisplayName("名前")]
    private Text txtName = null;

    /// <summary>
    /// シリアルコード
    /// </summary>
    [SerializeField, DisplayName("シリアルコード")]
    private Text txtSerialCode = null;
    
    /// <summary>
    /// icon画像
    /// </summary>
    [SerializeField, DisplayName("icon画像")]
    private GameImageView gameImageView = null;

    /// <summary>
    /// データ格納処理.
    /// </summary>
    /// <param name="codeData">Code data.</param>
    public void SetData(GetGashaSerialCodeData codeData)
    {
        // The lookup result is used without a null check, so each code's charamideId must exist in
        // the master data.
        MstCharamideData charamideData = Cache.mst.GetCharamideData(codeData.charamideId);

        txtName.SetLabel(charamideData.name);
        txtSerialCode.SetLabel(string.Format("シリアルコード：{0}", codeData.serialCode));
        gameImageView.LoadImageName(charamideData.resourceIcon);
    }
}
