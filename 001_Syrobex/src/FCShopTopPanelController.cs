using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ファンクラブショップTOP画面
/// </summary>
public class FCShopTopPanelController : PanelController {

}
