/*
 * Abstracts multi-touch input: began, held and released checks by touch index, a touch count, and
 * screen or world positions.
 */
using UnityEngine;

/// <summary>
/// マルチインプット取得用インターフェース
/// </summary>
public interface IRungameInput
{
    bool IsInputBegan(int touchIndex);
    bool IsInput(int touchIndex);
    bool IsInputRelease(int touchIndex);
    int GetInputCount();
    Vector3 GetInputPosition(int touchIndex);
    Vector3 GetInputScreenToWorldPos(Camera camera, int touchIndex);
}
