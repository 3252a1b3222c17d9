using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテム獲得Avatar情報表示
/// </summary>
public class GetCostumeDataView : PrefabBehaviour {

	/// <summary>
	/// アイテム詳細表示:アイコン用
	/// </summary>
	[SerializeField]
	private ItemDataView itemView;
	/// <summary>
	/// 説明
	/// </summary>
	[SerializeField]
	private Text txtGetMessage;

	/// <summary>
	/// This is exposed for readers but is never assigned in this class.
	/// </summary>
	public GashaData gashaData { get; private set; }

	/// <summary>
	/// 情報表示
	/// </summary>
	/// <param name="getItem"></param>
	public void InitView(GetItemData getItem) {
		//カード情報設定
		if (this.itemView != null) {
			// getItem.item must be non-null, because the message label below reads its name
			// without a check.
			this.itemView.InitItemData(getItem.item);
		}

		//テキスト表示設定
		this.txtGetMessage.SetLabel(string.Format("{0}", getItem.item.itemName));
	}
}
