using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アパート手前View.
/// アパートの柵の部分.オブジェクトなどの配置や設定はない.
/// </summary>
public class ApartmentForegroundView : PrefabBehaviour
{
}
