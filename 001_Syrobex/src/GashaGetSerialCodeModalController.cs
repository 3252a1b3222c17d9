/*
 * Shows a serial code obtained from a draw, with the name and print image of the master entry that
 * the code refers to.
 */
using UnityEngine;
using UnityEngine.UI;

public class GashaGetSerialCodeModalController : ModalController
{
	[DisplayName("名前"), SerializeField]
	private Text txtName;
	
	[DisplayName("取得シリアルコード"), SerializeField]
	private Text txtSerialCodeNumber;

	[DisplayName("画像表示"), SerializeField]
	private GameImageView gameImageView;

    /// <summary>
    /// データをセットする
    /// </summary>
    /// <param name="serialCodeData">Serial code data.</param>
    public void SetData(GetGashaSerialCodeData serialCodeData)
    {
		// The master entry is found by the data's id, and its name and print image fill the view.
		MstCharamideData mstCharamideData = Cache.mst.GetCharamideData(serialCodeData.charamideId);
		txtName.SetLabel(mstCharamideData.name);
        txtSerialCodeNumber.SetLabel(string.Format("シリアルコード：{0}", serialCodeData.serialCode));
		gameImageView.LoadImageName(mstCharamideData.resourcePrint);
    }
}
