//A custom class created just to control the amount of blur being applied
using UnityEngine;

/// <summary>
/// Sets the material's "_blurSizeXY" from the arrow keys and keeps the value between 0 and 20.
/// </summary>
public class BlurControl : MonoBehaviour
{
    private float value;
    void Start()
    {
        value = 0f;
        // Renderer.material gives this object its own material copy, so other users of the shared
        // material stay unchanged.
        transform.GetComponent<Renderer>().material.SetFloat("_blurSizeXY", value);
    }
    // Update is called once per frame
    void Update()
    {

        // GetKey fires every frame while the key is held, so the value changes by one unit per
        // second of holding.
        if (Input.GetKey(KeyCode.UpArrow))
        {
            value += Time.deltaTime;
            if (value > 20)
                value = 20;
            transform.GetComponent<Renderer>().material.SetFloat("_blurSizeXY", value);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            // The value is always below 20, so the modulo leaves it unchanged. A negative result
            // keeps its sign in C# and is clamped to 0.
            value = (value - Time.deltaTime) % 20;
            if (value < 0)
                value = 0;
            transform.GetComponent<Renderer>().material.SetFloat("_blurSizeXY", value);
        }
    }

    void OnGUI()
    {
        GUI.TextArea(new Rect(10, 10, 200, 50), "Press the 'Up' and 'Down' arrows \nto interact with the blur plane\nCurrent value: " + value);
    }
}
