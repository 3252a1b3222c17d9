/*
 * A chip that flies with a random starting velocity under chipGravity and, from effect level 1 up,
 * takes a random color from useColorList.
 */
using System;
using UnityEngine;

public class OtoParticleChipBable : OtoParticleChipBase
{
    public Color[] useColorList;

    [Header("Burst Paramator")]
    public Vector3 moveSpeed = Vector3.zero;
    public Vector3 moveSpeedBase = Vector3.zero;
    public Vector3 AddSpeedBase = Vector3.zero;
    public float chipGravity = 100.0f;

    protected override void Awake()
    {
        base.Awake();
    }
    public override void InitChip(int effectLevel, Vector3 basePosition, Action<OtoParticleChipBase> endAction = null)
    {
        // endAction is passed to the base, so these chips call back when they end.
        base.InitChip(effectLevel, basePosition, endAction);

        // Each axis is drawn between moveSpeedBase and moveSpeedBase plus AddSpeedBase; for
        // example, base y 100 with add 50 gives 100 to 150.
        float mvx = UnityEngine.Random.Range(moveSpeedBase.x, moveSpeedBase.x + AddSpeedBase.x);
        float mvy = UnityEngine.Random.Range(moveSpeedBase.y, moveSpeedBase.y + AddSpeedBase.y);
        float mvz = UnityEngine.Random.Range(moveSpeedBase.z, moveSpeedBase.z + AddSpeedBase.z);
        this.moveSpeed = new Vector3(mvx, mvy, mvz);
        if (mySprite != null && effectLevel >= 1)
        {
            // The integer Random.Range excludes its upper bound, so any index in the list can be
            // picked. Alpha is set to the curve's starting value.
            Color col = useColorList[UnityEngine.Random.Range(0, useColorList.Length)];
            col.a = alphaCurve.Evaluate(0.0f);
            mySprite.color = col;
        }
    }
    public override void UpdateChip()
    {
        base.UpdateChip();
        // Unlike the burst chip, this one moves from its first update, including during waitTime.
        moveSpeed += Vector3.down * chipGravity * Time.deltaTime;

        basePosition += moveSpeed * Time.deltaTime;
        transform.localPosition = basePosition;
    }

    public override void EndChip()
    {
        base.EndChip();
    }
}
