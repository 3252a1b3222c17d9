/*
 * Touch handler that replays every TapMoveObject under this object whenever a touch starts.
 */
using UnityEngine;
using Syrobex;

/// <summary>
/// タップでエフェクト表示
/// </summary>
public class TapScreen : ScreenTouchComponent
{
    #region variable property

    TapMoveObject[] array;

    #endregion

    #region method

    public override void Init(Camera targetCamera)
    {
        base.Init(targetCamera);
        // Children are collected once, so TapMoveObjects added later are not played. TouchStart
        // needs Init to have run first.
        this.array = GetComponentsInChildren<TapMoveObject>();
    }

    /// <summary>
    /// ここで全てのスクリーンタッチの受付ける
    /// </summary>
    /// <param name="inputPosition">タッチ開始位置</param>
    public override void TouchStart(Vector3 inputPosition)
    {
        base.TouchStart(inputPosition);

        // Every child plays on each touch. The touch position only goes to the base class.
        foreach (TapMoveObject obj in array)
        {
            obj.Play();
        }
    }
    #endregion
}
