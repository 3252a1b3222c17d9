using UnityEngine;
using Syrobex;

/// <summary>
/// 音ゲーシーンマネージャクラス
/// </summary>
public class OtoGameSceneMonoManager : SceneBase
{
}
