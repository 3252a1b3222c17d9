/*
 * Serializable point plus half-width describing one line's position and extent.
 */
using UnityEngine;

[System.Serializable]
// 一本の区画線パラメータ
public struct OneLineParam
{
    public Vector3 point;
    public float halfWidth;
}
