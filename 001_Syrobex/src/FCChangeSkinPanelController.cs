using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 衣装変更画面
/// </summary>
public class FCChangeSkinPanelController : PanelController {

}
