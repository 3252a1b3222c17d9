using UnityEngine;

/// <summary>
/// OtoGameの初期化のみを担当する。
/// </summary>
public class OtoGameLoadingScene : Syrobex.SceneBase
{
	/// <summary>
	/// Holds no setup of its own.
	/// </summary>
	public OtoGameLoadingScene(){}
}
