using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ドラマTOP画面
/// </summary>
public class FCDramaTopPanelController : PanelController {

}
