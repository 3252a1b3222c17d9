/*
 * Emulates two-touch input with the Z and M keys. Each key maps to a fixed world position captured
 * once in the constructor.
 */
using UnityEngine;

/// <summary>
/// ローカル作業時に使用するクラス
/// </summary>
public class RungameInputKeyBoard : IRungameInput
{
    Vector3 leftPos = Vector3.zero;
    Vector3 rightPos = Vector3.zero;
    KeyCode[] inputKey = new KeyCode[2];

    /// <summary>
    /// The downButton and upButton objects must both exist at construction, since their positions
    /// are read immediately.
    /// </summary>
    public RungameInputKeyBoard()
    {
        GameObject leftInputArea = GameObject.Find("downButton");
        GameObject rightInputArea = GameObject.Find("upButton");
        leftPos = rightInputArea.transform.position;
        rightPos = leftInputArea.transform.position;

        AppDebug.Log("!!!!! LEFT POS : " + leftPos);
        AppDebug.Log("!!!! RIGHT POS : " + rightPos);
    }

    public bool IsInputBegan(int touchIndex)
    {
        return Input.GetKeyDown(inputKey[touchIndex]);
    }

    public bool IsInput(int touchIndex)
    {
        return Input.GetKey(inputKey[touchIndex]);
    }

    public bool IsInputRelease(int touchIndex)
    {
        return Input.GetKeyUp(inputKey[touchIndex]);
    }

    /// <summary>
    /// Must run before the other calls each frame, because it fills inputKey. Z is checked first,
    /// then M. With only M held, slot 0 is M and the count is 1; with both held, the slots are Z
    /// then M.
    /// </summary>
    public int GetInputCount()
    {
        int cnt = 0;
        if (Input.GetKeyDown(KeyCode.Z) || Input.GetKey(KeyCode.Z))
        {
            inputKey[cnt] = KeyCode.Z;
            ++cnt;
        }
        if (Input.GetKeyDown(KeyCode.M) || Input.GetKey(KeyCode.M))
        {
            inputKey[cnt] = KeyCode.M;
            ++cnt;
        }
        return cnt;
    }

    public Vector3 GetInputPosition(int touchIndex)
    {
        // Z selects leftPos and any other key selects rightPos. The world-position call below
        // ignores the camera and returns this stored value.
        Vector3 tmpPosition = inputKey[touchIndex] == KeyCode.Z ? leftPos : rightPos;
        return tmpPosition;
    }

    public Vector3 GetInputScreenToWorldPos(Camera camera, int touchIndex)
    {
        return GetInputPosition(touchIndex);
    }
}
