using UnityEngine;
using Syrobex;

/// <summary>
/// ミニゲームシーンマネージャクラス
/// </summary>
public class MiniGameSceneMonoManager : AppScene
{
}
