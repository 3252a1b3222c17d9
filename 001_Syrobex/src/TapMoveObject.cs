/*
 * Tap effect sprite. Play resets it to the local origin, and Update moves it toward its start
 * position, then fades and blinks it until lifeTime runs out.
 */
using UnityEngine;
using Syrobex;

public class TapMoveObject : SyrobexBehaviour
{
    #region variable property

    public Vector3 target = Vector3.zero;
    public float lifeTime;
    public float deltaTime; // 経過時間

    private float speed = 1;

    private bool isPlaying = false;
    SpriteRenderer spRenderer;
    int blinkCount = 0;

    #endregion


    #region method

    void Awake()
    {
        // The start position becomes the move target, since Play later snaps the object to zero.
        this.target = this.transform.localPosition;
        spRenderer = this.GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (isPlaying && deltaTime < lifeTime)
        {
            // With speed 2, t runs from 0 to about 2. At 0.5 seconds the sprite reaches target,
            // and by 1 second it is near twice target, because LerpUnclamped does not stop at 1.
            float t = deltaTime * speed;
            this.transform.localPosition = Vector3.LerpUnclamped(Vector3.zero, target, t);

            if(deltaTime > 0.3f)
            {
                // Alpha is 1 at 0.3 seconds and 0 at 0.8 seconds. Color.Lerp clamps, so the sprite
                // stays clear after that.
                spRenderer.color = Color.Lerp(Color.white, Color.clear, (deltaTime - 0.3f) * 2);
                // Visibility toggles every fifth frame, so the blink rate follows the frame rate.
                if(blinkCount % 5 == 0)
                {
                    spRenderer.enabled = !spRenderer.enabled;
                }
                blinkCount += 1;
            }
            // Time is added after drawing, so the first frame uses t of 0.
            deltaTime += Time.deltaTime;

            if (deltaTime > lifeTime)
            {
                isPlaying = false;
            }
        }
    }

    public void Play()
    {
        this.transform.localPosition = Vector3.zero;
        isPlaying = true;
        lifeTime = 1;
        speed = 2;
        deltaTime = 0;
        blinkCount = 0;
        // spRenderer comes from Awake, so Play needs Awake to have run first.
        spRenderer.color = Color.white;
        spRenderer.enabled = true;
    }

    #endregion
}
