using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ファンクラブ交換所TOP画面
/// </summary>
public class FCExchangeTopPanelController : PanelController {

}
