/*
 * A burst emitter that also moves itself. Each burst snaps the object back to the position it had
 * at its first Awake, launches it upward at moveUpSpeed and lets gravity pull it back down. With
 * isMoveUp set, all chip processing in the base Update waits until moveUpTime has passed. An
 * optional baseSprite meanwhile fades and scales along its two curves over baseItemDisapearTime.
 */
using System;
using UnityEngine;

public class OtoManualParticleBurst : OtoManualParticleBase
{

    [Header("Burst Paramator")]
    public float gravity = 50;
    public float baseItemDisapearTime = 0.5f;
    public SpriteRenderer baseSprite;
    float now;

    float invBaseItemDisapearTime = 1;
    public AnimationCurve baseSpriteAlphaCurve; //0:1 1:0
    public AnimationCurve baseSpriteSizeCurve; //0:0 1:1
    float sizeBase;

    public bool isMoveUp;
    Vector3 nowSpeed = Vector3.zero;
    public float moveUpSpeed = 100;
    public float moveUpTime = 1; 

    float moveUpNow;
    Vector3 restPosition;
    bool hasRestPosition;

    protected override void Awake()
    {
        base.Awake();
        if (baseItemDisapearTime > 0)
        {
            // The stored inverse turns elapsed time into a 0..1 curve input; a zero or negative
            // time leaves it at 1.
            invBaseItemDisapearTime = 1.0f / baseItemDisapearTime;
        }
        // The rest position is captured on the first Awake only; every burst snaps back to it.
        if (!hasRestPosition)
        {
            restPosition = this.transform.localPosition;
            hasRestPosition = true;
        }
        basePosition = restPosition;
        if (baseSprite != null)
        {
            sizeBase = baseSprite.transform.localScale.y;
        }
    }

    protected override void Update()
    {
        // With moveUpSpeed 100 and gravity 50 the object rises for 2 s, then falls.
        nowSpeed.y -= Time.deltaTime * gravity;
        moveUpNow += Time.deltaTime;
        transform.localPosition += nowSpeed * Time.deltaTime;
        if (isMoveUp && (moveUpNow < moveUpTime))
        {
            return;
        }

        base.Update();
        if (baseSprite != null)
        {
            if (now <= baseItemDisapearTime)
            {
                now += Time.deltaTime;
                float progress = now * invBaseItemDisapearTime;
                float alpha = baseSpriteAlphaCurve.Evaluate(progress);
                float size = baseSpriteSizeCurve.Evaluate(progress);
                Color col = baseSprite.color;
                col.a = alpha;
                baseSprite.color = col;
                // The scale is uniform and based on the sprite's original y scale; for example,
                // size 0.5 with sizeBase 2 gives (1,1,1).
                Vector3 lcal = Vector3.one * size * sizeBase;
                baseSprite.transform.localScale = lcal;
            }
        }

    }
    public override void EmitBurst(int count, Action<OtoManualParticleBase> endAction)
    {
        transform.localPosition = basePosition;
        moveUpNow = 0;
        nowSpeed = Vector3.up * moveUpSpeed;
        base.EmitBurst(count, endAction);
        // This is reset after the base call so the sprite animation restarts with each burst.
        now = 0;
    }
}
