/*
 * Footer debug action: the footer closes first, then the debug menu modal opens from its prefab.
 */
using UnityEngine;

/// <summary>
///フッター用コントローラークラス
/// </summary>
public class AppFooterController : FooterController {

	public void OnPushDebugMenu() {
		OnPushFooterClose();
		DisplayOption option = new DisplayOption("Prefabs/Modal/Debug/DebugMenuModal");
		ModalMonoManager.Open(option);
	}
}
