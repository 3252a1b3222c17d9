using UnityEngine;

/// <summary>
/// コンテンツ内パネルクラス
/// </summary>
public class CommonPanelController : PanelController
{

}
