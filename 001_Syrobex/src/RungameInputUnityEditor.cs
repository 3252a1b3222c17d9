/*
 * Stands in for touch with the left mouse button. The count is always 1, and every touchIndex
 * reads the same button state and Input.mousePosition. For world space, the screen point takes the
 * camera's z before conversion.
 */
using UnityEngine;

public class RungameInputUnityEditor : IRungameInput
{
    public bool IsInputBegan(int touchIndex)
    {
        return Input.GetMouseButtonDown(0);
    }

    public bool IsInput(int touchIndex)
    {
        return Input.GetMouseButton(0);
    }

    public bool IsInputRelease(int touchIndex)
    {
        return Input.GetMouseButtonUp(0);
    }

    public int GetInputCount()
    {
        return 1;
    }

    public Vector3 GetInputPosition(int touchIndex)
    {
        return Input.mousePosition;
    }

    public Vector3 GetInputScreenToWorldPos(Camera camera, int touchIndex)
    {
        Vector3 tmp = GetInputPosition(touchIndex);
        tmp.z = camera.transform.position.z;
        return camera.ScreenToWorldPoint(tmp);
    }
}
