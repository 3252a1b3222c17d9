using UnityEngine;

/// <summary>
/// サイズ拡張用
/// </summary>
public class ExtendSizePanelComponent : ContentsBehaviour
{
}
