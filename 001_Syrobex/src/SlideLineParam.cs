/*
 * Groups four one-line parameter sets into one serializable value.
 */
using UnityEngine;

[System.Serializable]
// 区画線パラメータ構造体
public struct SlideLineParam
{
    public OneLineParam set1;
    public OneLineParam set2;
    public OneLineParam set3;
    public OneLineParam set4;
}
