using UnityEngine;

/// <summary>
/// ドラッグ一回の情報: 押した位置と今の位置（スクリーン座標）.
/// </summary>
public class DragInfo
{
	public Vector2 startPosition;
	public Vector2 position;
}
