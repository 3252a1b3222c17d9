/*
 * Keeps the user's two title slot item ids and one title frame item id, seeded from the cached
 * user parameters when constructed. Callers can overwrite, swap or zero them, and these changes
 * stay in this object's own fields.
 */
using UnityEngine;

public class DegreeData
{
    public const int DEGREES_NUMBER = 2;


    /// <summary>
    /// 称号スロット情報
    /// </summary>
    public int[] degrees
    {
        get; private set;
    }

    /// <summary>
    /// 称号スロットフレーム
    /// </summary>
    public int degreeFrame
    {
        get; private set;
    }

    public DegreeData()
    {
        degrees = new int[DEGREES_NUMBER];
        degrees[0] = Cache.user.param.degree01ItemId;
        degrees[1] = Cache.user.param.degree02ItemId;
        degreeFrame = Cache.user.param.degreeFrameItemId;
    }

    public void SetDegree(int index, int id)
    {
        // An index outside 0 to 1 is ignored without error.
        if (index < 0 || index >= degrees.Length) return;
        degrees[index] = id;
    }

    public void SetDegreeFrame(int id)
    {
        degreeFrame = id;
    }

    public void Trade()
    {
        // Swaps only slots 0 and 1, which matches DEGREES_NUMBER of 2.
        int temp = degrees[0];
        int temp2 = degrees[1];

        degrees[0] = temp2;
        degrees[1] = temp;
    }

    public void Clear()
    {
        for (int i = 0; i < degrees.Length; ++i)
        {
            degrees[i] = 0;
        }
        degreeFrame = 0;
    }
}
