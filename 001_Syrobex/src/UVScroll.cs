/*
 * Scrolls a texture by moving its UV offset each frame. It uses a Renderer's shared material when
 * one exists, or otherwise a RawImage's uvRect, starting from the RawImage's original position.
 */
using UnityEngine;
using UnityEngine.UI;



//テクスチャをスクロールさせるクラス
//UV値　がスクロールするだけなので、歩いてるように見える
public class UVScroll : MonoBehaviour
{
    public float scrollSpeedX = 0.10f;
    public float scrollSpeedY = 0.10f;

    private Material material;
    private RawImage rawImage;

    private Vector2 defaultPosition;

    // Use this for initialization
    void Awake()
    {

        if (null == material)
        {
            Renderer renderer = gameObject.GetComponent<Renderer>();
            // sharedMaterial is the material asset itself, so the offset change shows on every
            // renderer that uses it.
            if (null != renderer)
                material = renderer.sharedMaterial;
            else
                rawImage = GetComponent<RawImage>();
        }

        if (null != material)
        {
            material.SetTextureOffset("_MainTex", Vector2.zero);


        }

        if (null != rawImage)
            defaultPosition = rawImage.uvRect.position;




    }

    private void Update()
    {
        // Repeat keeps the offset in [0, 1). The start position is added, and 1 is subtracted past
        // 1: speed 0.1 at time 12 gives 0.2, and a start of 0.9 makes that 1.1, then 0.1.
        float offsetX = Mathf.Repeat(Time.time * scrollSpeedX, 1);
        offsetX += defaultPosition.x;
        if (offsetX > 1 && defaultPosition.x > 0)
        {
            offsetX--;
        }
        float offsetY = Mathf.Repeat(Time.time * scrollSpeedY, 1);
        offsetY += defaultPosition.y;
        if (offsetY > 1 && defaultPosition.y > 0)
        {
            offsetY--;
        }

        //座標をUV値に変更する
        if (null != material)
        {
            Vector2 uv_pos = new Vector2(offsetX, offsetY);
            material.SetTextureOffset("_MainTex", uv_pos);
        }
        else if (null != rawImage)
        {
            Rect uvRect = rawImage.uvRect;
            uvRect.x = offsetX;
            uvRect.y = offsetY;
            rawImage.uvRect = uvRect;
        }

    }
}
