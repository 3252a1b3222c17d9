using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ドラマ章画面
/// </summary>
public class FCDrameChapterPanelController : PanelController {

}
