using UnityEngine;

/// <summary>
/// 楽曲テスト用シーン
/// </summary>
public class SceneMusicDebugMonoManager : AppScene
{

}  
