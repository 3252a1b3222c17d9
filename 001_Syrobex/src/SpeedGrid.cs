/*
 * Inactive children are skipped and take no cell, so the shown children close up the gaps. Rows
 * grow downward because y is negated, and each child keeps its own local z.
 */
using UnityEngine;

/// <summary>
/// 表示中の子を格子に並べる. 横に maxPerLine 個（0 なら折り返さない）並べて次の行へ進む.
/// reposition を立てると次の Update で並べ直す. RepositionNow はすぐに並べ直す.
/// </summary>
public class SpeedGrid : MonoBehaviour
{
	[SerializeField, DisplayName("セルの幅")]
	private float cellWidth = 100f;

	[SerializeField, DisplayName("セルの高さ")]
	private float cellHeight = 100f;

	[SerializeField, DisplayName("1行の数")]
	private int maxPerLine = 0;

	/// <summary>次の Update で並べ直す.</summary>
	public bool reposition;

	void Update()
	{
		if (reposition)
		{
			RepositionNow();
		}
	}

	public void RepositionNow()
	{
		reposition = false;
		int index = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			// With maxPerLine 3, the fifth shown child (index 4) goes to column 1, row 1, which is
			// (cellWidth, -cellHeight).
			int x = (0 < maxPerLine) ? index % maxPerLine : index;
			int y = (0 < maxPerLine) ? index / maxPerLine : 0;
			child.localPosition = new Vector3(x * cellWidth, -y * cellHeight, child.localPosition.z);
			index++;
		}
	}
}
