using UnityEngine;

/// <summary>
/// ファンクラブTOP画面
/// </summary>
public class FanClubTopPanelController : PanelController {

}
