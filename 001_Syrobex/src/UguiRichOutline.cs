using UnityEngine.EventSystems;

/// <summary>
/// テキストの縁取り. 縁取りはエンジンが描き、コンポーネントの有効・無効で出し分ける.
/// </summary>
public class UguiRichOutline : UIBehaviour
{
}
