/*
 * A chip that bursts outward. InitChip picks a random velocity whose range grows with effect
 * level, then hands over to the base. UpdateChip moves the chip under chipGravity only once its
 * wait time is over.
 */
using System;
using UnityEngine;

public class OtoParticleChipBurst : OtoParticleChipBase
{
    [Header("Burst Paramator")]
    public Vector3 moveSpeed = Vector3.zero;
    public float chipGravity = 100.0f;

    public float speedBase = 200;
    public float speedAddRate = 100;
    public Vector3 minSpeed;
    public float moveUpSpeed;

    protected override void Awake()
    {
        base.Awake();
    }
    public override void InitChip(int effectLevel, Vector3 basePosition, Action<OtoParticleChipBase> endAction = null)
    {
        // With the defaults and level 1, speed is 200 + 100 × 2 = 400, so each axis is drawn from
        // -400 to 400.
        float speed = speedBase + speedAddRate * (effectLevel + 1);
        float xSp = UnityEngine.Random.Range(-speed, speed);
        float ySp = UnityEngine.Random.Range(-speed, speed);
        float zSp = UnityEngine.Random.Range(-speed, speed);

        xSp = getSpeed(xSp, minSpeed.x);
        ySp = getSpeed(ySp, minSpeed.y);
        zSp = getSpeed(zSp, minSpeed.z);
        // This is set before base.InitChip because the base calls this class's ResetPosition and
        // UpdateChip, which both read moveSpeed.
        this.moveSpeed = new Vector3(xSp, ySp + moveUpSpeed, zSp);

        // endAction is passed on so these chips call back when they end.
        base.InitChip(effectLevel, basePosition, endAction);
    }

    float getSpeed(float sp, float minSp)
    {
        // Small non-zero speeds are pushed out to minSp; with minSp 50, 20 becomes 50 and -20
        // becomes -50. Exactly zero is left as it is.
        if (sp > 0 && sp < minSp)
        {
            sp = minSp;

        }
        else if (sp < 0 && sp > -minSp)
        {
            sp = -minSp;
        }
        return sp;
    }

    protected override void ResetPosition(Vector3 basePosition)
    {
        Vector3 addPosition = Vector3.zero;
        if (this.addPosition != Vector3.zero)
        {
            // The offsets are scaled by velocity, so with a positive addPosition the chip starts
            // further along its own flight direction.
            float x = UnityEngine.Random.Range(0, this.addPosition.x * this.moveSpeed.x);
            float y = UnityEngine.Random.Range(0, this.addPosition.y * this.moveSpeed.y);
            float z = UnityEngine.Random.Range(0, this.addPosition.z * this.moveSpeed.z);
            addPosition += new Vector3(x, y, z);
        }

        // Unlike the base version, sub sprites are neither rescaled nor moved here.
        if (addScaleRate != 0)
        {
            nowScaleRate = UnityEngine.Random.Range(1, 1 + addScaleRate);
            transform.localScale = baseScale * nowScaleRate;
        }
        else
        {
            nowScaleRate = 1;
            transform.localScale = baseScale;
        }

        if (resetPosition)
        {
            this.basePosition = basePosition + addPosition;
            transform.localPosition = this.basePosition;
        }
        else
        {
            transform.localPosition = this.basePosition + addPosition;
        }
    }

    public override void UpdateChip()
    {
        base.UpdateChip();
        if (progress > 0)
        {
            moveSpeed += Vector3.down * chipGravity * Time.deltaTime;
            basePosition += moveSpeed * Time.deltaTime;
            transform.localPosition = basePosition;
        }
    }

    public override void EndChip()
    {
        base.EndChip();
    }
}
