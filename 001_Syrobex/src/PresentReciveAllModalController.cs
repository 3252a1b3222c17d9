/*
 * Displays the list of presents just received. SetData stores the list and the number of presents
 * held back by the present limit. When the modal appears, it shows that number only when it is
 * positive and fills the scroll list with one row per entry.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// プレゼントＢＯＸ　モーダルコントローラー.
/// </summary>
public class PresentReciveAllModalController : ModalController
{
	[SerializeField, DisplayName("アイテムリスト")]
	private DataViewListScrollComponent dataListView;

	[SerializeField, DisplayName("item num")]
	private UnityEngine.UI.Text txtItemNum; // アイテム数テキスト


	public List<PresentApiData> dataList; // 受け取ったアイテム

	public int unrecivedNum; // プレゼント制限がかかっているため受け取れなかったアイテム数

	// 参照したいデータをセットする.
	public void SetData(List<PresentApiData> list, int unrecivedNum = 0)
	{
		this.dataList = list;
		this.unrecivedNum = unrecivedNum;
	}

	/// <summary>
	/// 見た目が変わるときに呼ばれる.
	/// </summary>
	protected override void ViewActionWillApper()
	{
		// When the count is zero or negative, the label is cleared instead.
		if (unrecivedNum > 0)
		{
			this.txtItemNum.SetLabel(string.Format("（獲得できなかったアイテム数：{0}）", unrecivedNum.ToString()));
		}
		else
		{
			this.txtItemNum.SetLabel(string.Empty);
		}

		if(null != this.dataListView)
		{
			this.dataListView.InitData(this.dataList, "Prefabs/Home/Parts/RecivedPresentDataView", InitDataView);
		}

		// View が動いたら親の処理
		base.ViewActionWillApper();
	}

	/// <summary>
	/// データ初期化
	/// </summary>
	/// <param name="preb">Prefab.</param>
	/// <param name="data">Data.</param>
	private void InitDataView(PrefabBehaviour preb, object data)
	{
		// Each row is a PresentDataView, and the object data is cast back to PresentApiData.
		PresentDataView view = preb as PresentDataView;
		view.SetPresentData(data as PresentApiData);
		view.ViewWillApper();
	}
}
