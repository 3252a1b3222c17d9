/*
 * A chip that spins about its z axis at a random rate.
 */
using System;
using UnityEngine;

public class OtoParticleChipRoringStar : OtoParticleChipBase
{
    public float rotateSpeedBase = 200;
    public float minRotate = 50;
    float rotateSpeed;
    float nowAngle;

    public override void InitChip(int effectLevel, Vector3 basePosition, Action<OtoParticleChipBase> endAction)
    {
        base.InitChip(effectLevel, basePosition, endAction);

        rotateSpeed = UnityEngine.Random.Range(-rotateSpeedBase, rotateSpeedBase);
        // Rates whose size is below minRotate are raised to it; for example, 30 becomes 50.
        // Exactly zero stays zero.
        if (rotateSpeed > -minRotate && rotateSpeed < 0)
        {
            rotateSpeed= -minRotate;

        }else if (rotateSpeed < minRotate && rotateSpeed>0)
        {
            rotateSpeed = minRotate;
        }
    }

    public override void UpdateChip()
    {
        base.UpdateChip();
        // InitChip does not reset nowAngle, so a reused chip continues from its last angle.
        nowAngle += rotateSpeed * Time.deltaTime;
        transform.localEulerAngles = new Vector3(0, 0, nowAngle);
    }
}
