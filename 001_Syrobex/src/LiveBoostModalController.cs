using UnityEngine;

/// <summary>
/// ライブブーストモーダル基底クラス
/// </summary>
public class LiveBoostModalController : ModalController
{
	//===========================================================================
	//参照
	//===========================================================================
	[SerializeField]
	protected UnityEngine.UI.Toggle redispToggle = null; // 再表示スキップのトグル

	//===========================================================================
	//パブリック変数
	//===========================================================================
	//決定ボタンが押されたときのコールバック<選択されたID, 再表示フラグ>
	protected System.Action<int, bool> decideAction;

	// キャンセル時のコールバック
	protected System.Action cancelAction;
}
