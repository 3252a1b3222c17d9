using UnityEngine;

using Syrobex;


/// <summary>
/// 何もしないシーンのコントローラー
/// </summary>
public class EmptySceneController : MonoBehaviour {

}
