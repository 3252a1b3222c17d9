using UnityEngine;

/// <summary>
/// ファンクラブ会員証
/// </summary>
public class FanClubCertificatePanelController : PanelController {

}
