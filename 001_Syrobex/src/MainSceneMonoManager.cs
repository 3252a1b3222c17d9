using UnityEngine;
using Syrobex;

/// <summary>
/// 初期シーンマネージャクラス
/// </summary>
public class MainSceneMonoManager : AppScene
{
}
