/*
 * Reads touch input through the IRungameInput interface, indexing Input.touches directly on each
 * call.
 */
using UnityEngine;

public class RungameInput : IRungameInput
{
    public bool IsInputBegan(int touchIndex)
    {
        // touchIndex must be below GetInputCount for the current frame, or the array access
        // throws.
        return Input.touches[touchIndex].phase == TouchPhase.Began;
    }

    public bool IsInput(int touchIndex)
    {
        Touch tmpTouch = Input.touches[touchIndex];
        // Held means Moved or Stationary, so a touch in its Began frame does not count as held.
        return tmpTouch.phase == TouchPhase.Moved ||tmpTouch.phase == TouchPhase.Stationary;
    }

    public bool IsInputRelease(int touchIndex)
    {
        Touch tmpTouch = Input.touches[touchIndex];
        // Canceled counts as a release, as well as Ended.
        return tmpTouch.phase == TouchPhase.Ended || tmpTouch.phase == TouchPhase.Canceled;
    }

    public int GetInputCount()
    {
        return Input.touches.Length;
    }

    public Vector3 GetInputPosition(int touchIndex)
    {
        return Input.touches[touchIndex].position;
    }

    public Vector3 GetInputScreenToWorldPos(Camera camera, int touchIndex)
    {
        Vector3 tmp = GetInputPosition(touchIndex);
        // The screen point takes the camera's world z before conversion.
        tmp.z = camera.transform.position.z;
        return camera.ScreenToWorldPoint(tmp);
    }
}
