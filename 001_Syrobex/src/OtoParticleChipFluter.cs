/*
 * A chip that drifts down like a falling leaf. A random first speed, gravity and a random wind
 * that is redrawn at irregular intervals all add to its velocity each update. The chip finishes
 * early once it falls below endPosittionMinY.
 */
using System;
using UnityEngine;

public class OtoParticleChipFluter : OtoParticleChipBase
{
    [Header("FirstSpeed Paramator")]
    Vector3 moveSpeed = Vector3.zero;
    public Vector3 firstSpeed = Vector3.zero;
    public Vector3 firstAddRandomSpeed = Vector3.zero;

    [Header("Wind")]
    public Vector3 windSpeedBase = Vector3.zero;
    Vector3 windSpeed = Vector3.zero;
    public float windChangeTime = 1.0f;
    public float windChangeTimeRandomPow = 0.25f;
    float nowWindTime;
    float nowWindChangeTime;
    public float endPosittionMinY = -700;

    [Header("Gravity")]
    public float chipGravity = 100.0f;

    protected override void Awake()
    {
        base.Awake();
    }

    public override void InitChip(int effectLevel, Vector3 basePosition, Action<OtoParticleChipBase> endAction = null)
    {
        base.InitChip(effectLevel, basePosition, endAction);

        // Each axis lies between firstSpeed and firstSpeed plus firstAddRandomSpeed.
        float mvx = UnityEngine.Random.Range(firstSpeed.x, firstSpeed.x + firstAddRandomSpeed.x);
        float mvy = UnityEngine.Random.Range(firstSpeed.y, firstSpeed.y + firstAddRandomSpeed.y);
        float mvz = UnityEngine.Random.Range(firstSpeed.z, firstSpeed.z + firstAddRandomSpeed.z);
        this.moveSpeed = new Vector3(mvx, mvy, mvz);
        ChangeWindSpeed();
    }

    public override void UpdateChip()
    {
        base.UpdateChip();
        nowWindTime += Time.deltaTime;
        if (nowWindTime > nowWindChangeTime)
        {
            nowWindTime = 0;
            ChangeWindSpeed();
        }
        // Wind acts as an acceleration added to gravity, not as a fixed drift.
        moveSpeed += (Vector3.down * chipGravity + windSpeed) * Time.deltaTime;

        basePosition += moveSpeed * Time.deltaTime;
        transform.localPosition = basePosition;

        if (transform.localPosition.y < endPosittionMinY)
        {
            // Setting progress to maxProgress makes the owning emitter end this chip when it
            // checks progress after this update.
            progress = maxProgress;
        }
    }

    void ChangeWindSpeed()
    {
        // Each wind axis is drawn symmetrically around zero, within windSpeedBase.
        float wx = UnityEngine.Random.Range(-windSpeedBase.x, windSpeedBase.x);
        float wy = UnityEngine.Random.Range(-windSpeedBase.y, windSpeedBase.y);
        float wz = UnityEngine.Random.Range(-windSpeedBase.z, windSpeedBase.z);
        windSpeed = new Vector3(wx, wy, wz);
        // With the defaults, the next change comes after 0.75 to 1.25 s.
        nowWindChangeTime = windChangeTime + UnityEngine.Random.Range(-windChangeTimeRandomPow, windChangeTimeRandomPow);
    }
}
