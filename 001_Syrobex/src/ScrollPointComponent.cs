/*
 * Drives a row of indicator points: SwitchingPoint highlights one point by index and dims the
 * rest, while AddSwitchingPoint clones the first point to grow the row and asks the speed grid to
 * lay it out again.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollPointComponent : ButtonComponent {

	public SpriteSwitchingComponent[] points;
	public RectTransform anchorBackGround;
    public SpeedGrid speedGrid;

    /// <summary>
    /// デッキポイントの切り替え
    /// </summary>
    public void SwitchingPoint(int deckNo)
    {
        foreach (var point in points)
        {
            point.SetViewSpriteImage(false);
        }

        // deckNo must be a valid index into points, or this access throws after every point has
        // already been dimmed.
        points[deckNo].SetViewSpriteImage(true);
    }

    /// <summary>
    /// 引数分ポイントを増やす
    /// </summary>
    /// <param name="makeCount"></param>
    public void AddSwitchingPoint(int makeCount)
    {
        if (points.Length == 0)
        {
            return;
        }

        var point = points[0];
        var workList = new List<SpriteSwitchingComponent>();

        foreach (var p in points)
        {
            workList.Add(p);
        }

        for (int count = 0; count < makeCount; count++)
        {
            // Clones take the first point's parent and scale, so they join the same layout; the
            // array is rebuilt because C# arrays cannot grow.
            var copyPoint = Object.Instantiate(point);
            copyPoint.transform.SetParent(point.transform.parent);
            copyPoint.transform.localScale = point.transform.localScale;

            workList.Add(copyPoint);
        }

        points = workList.ToArray();

        if (speedGrid != null)
        {
            speedGrid.RepositionNow();
        }
    }
}
