using UnityEngine;
using Syrobex;

/// <summary>
/// コンテンツ内ページクラス
/// </summary>
public class CommonPageController : PageController
{

}
