/*
 * Represents one pooled particle. InitChip resets it with a random scale and offset. Its owner
 * calls UpdateChip once per frame to advance progress, which drives alpha, scale and trail length
 * from a 0..1 rate. EndChip hides the chip and calls back. Subclasses override ResetPosition and
 * UpdateChip to add motion, and call the base so the fade still applies. Sub sprites follow the
 * chip's alpha and activation but get their own scale factors.
 */
using System;
using UnityEngine;

public class OtoParticleChipBase : OtoBehavior
{
    public float maxProgress = 1;
    /// <summary>
    /// Kept equal to 1/maxProgress by Awake and ChangeMaxProgress, so each update multiplies
    /// instead of dividing.
    /// </summary>
    public float invMaxProgress = 1;
    public bool isActive;
    public SpriteRenderer mySprite;
    public SpriteRenderer[] subSpriteList;
    public TrailRenderer myTrail;

    public AnimationCurve alphaCurve = AnimationCurve.Linear(0, 1, 1, 0);
    public float progress;
    public float waitTime;
    protected float nowRate;

    public AnimationCurve scaleRateCurve;
    public bool updateScale;
    public Vector3 addPosition = Vector3.zero;
    protected Vector3 basePosition;
    protected Vector3 baseScale;
    protected Vector3[] subItemBaseScales;
    protected float[] nowSubScaleRateList;
    protected float nowScaleRate = 1;
    public float addScaleRate;

    public float trailTimeBase { get; set; }
    public bool resetPosition = true;
    protected bool isFirst = true;

    public bool getObjectInAwake;
    protected Action<OtoParticleChipBase> endAction;

    public bool putLog;

    protected override void Awake()
    {
        // Runs only once. InitChip calls Awake, so a chip started before Unity wakes it still
        // captures its base scales.
        if (!isFirst)
        {
            return;
        }
        isFirst = false;
        baseScale = transform.localScale;
        subItemBaseScales = new Vector3[subSpriteList.Length];
        for (int i = 0; i < subSpriteList.Length; i++)
        {
            subItemBaseScales[i] = subSpriteList[i].transform.localScale;
        }
        if (getObjectInAwake && mySprite == null)
        {
            mySprite = this.GetComponent<SpriteRenderer>();
            myTrail = this.GetComponent<TrailRenderer>();

        }
        if (myTrail != null)
        {
            trailTimeBase = myTrail.time;
        }
        if (maxProgress > 0)
        {
            invMaxProgress = 1.0f / maxProgress;
        }
        // With resetPosition off, the chip always restarts near its scene position instead of the
        // emitter's position.
        if (!resetPosition)
        {
            basePosition = transform.localPosition;
        }
        base.Awake();
    }

    public void ChangeMaxProgress(float value)
    {
        // Non-positive or unchanged values are ignored, which keeps the inverse valid.
        if (value > 0 && maxProgress != value)
        {
            this.maxProgress = value;
            invMaxProgress = 1.0f / maxProgress;
        }
    }

    public virtual void InitChip(int effectLevel, Vector3 basePosition,  Action<OtoParticleChipBase> endAction = null)
    {
        Awake();
        isActive = true;
        // The UpdateChip call below adds one frame back, so after InitChip progress equals
        // -waitTime. With waitTime 0.2 and maxProgress 0.5, the chip holds at rate 0 for 0.2 s and
        // reaches rate 0.2 after 0.3 s.
        progress = -waitTime - Time.deltaTime;

        this.endAction = endAction;
        SetActivate(true);
        ResetPosition(basePosition);
        ResetItems();
        UpdateChip();
    }

    protected virtual void ResetPosition(Vector3 basePosition)
    {
        if (addScaleRate != 0)
        {
            // This is the float Range, so the factor lies between 1 and 1 plus addScaleRate; each
            // sub sprite draws its own.
            nowScaleRate = UnityEngine.Random.Range(1, 1 + addScaleRate);
            setScale = baseScale * nowScaleRate;
            nowSubScaleRateList = new float[subSpriteList.Length];
            for (int i = 0; i < nowSubScaleRateList.Length; i++)
            {
                nowSubScaleRateList[i] = UnityEngine.Random.Range(1, 1 + addScaleRate);
            }
        }
        else
        {
            nowScaleRate = 1;
            setScale = baseScale;
            nowSubScaleRateList = new float[subSpriteList.Length];
            for (int i = 0; i < nowSubScaleRateList.Length; i++)
            {
                nowSubScaleRateList[i] = 1;
            }
        }
        transform.localScale = setScale;
        for (int i = 0; i < subSpriteList.Length; i++)
        {
            subSpriteList[i].transform.localScale = subItemBaseScales[i] * nowSubScaleRateList[i];
            // Sub sprites are placed around the stored basePosition as it was before this call
            // updates it.
            subSpriteList[i].transform.localPosition = this.basePosition + GetRandomPosition();
        }

        if (resetPosition)
        {
            this.basePosition = basePosition + GetRandomPosition();
            transform.localPosition = this.basePosition;
        }
        else
        {
            transform.localPosition = this.basePosition + GetRandomPosition();
        }
    }

    Vector3 retRandomPosition = Vector3.zero;
    protected Vector3 GetRandomPosition()
    {
        // Returns a per-axis offset within plus or minus addPosition. The reused field is returned
        // by value, since Vector3 is a struct.
        if (this.addPosition == Vector3.zero)
        {
            return Vector3.zero;
        }

        retRandomPosition.x = UnityEngine.Random.Range(-addPosition.x, addPosition.x);
        retRandomPosition.y = UnityEngine.Random.Range(-addPosition.y, addPosition.y);
        retRandomPosition.z = UnityEngine.Random.Range(-addPosition.z, addPosition.z);
        return retRandomPosition;
    }

    protected void ResetItems()
    {
        if (myTrail != null)
        {
            myTrail.time = trailTimeBase;
        }
        float alpha = alphaCurve.Evaluate(0);
        if (mySprite != null)
        {
            Color col = mySprite.color;
            col.a = alpha;
            mySprite.color = col;
        }
        foreach (SpriteRenderer sprite in subSpriteList)
        {
            Color col = sprite.color;
            col.a = alpha;
            sprite.color = col;
        }
    }

    public virtual void UpdateChip()
    {
        progress += Time.deltaTime;

        if (progress > 0)
        {
            nowRate = progress * invMaxProgress;
        }
        else
        {
            // Negative progress is the wait period, which is held at rate 0.
            nowRate = 0;
        }

        if (updateScale)
        {
            float scaleRate = scaleRateCurve.Evaluate(nowRate);
            float nowRateScale = scaleRate * nowScaleRate;
            // A negative curve value is replaced by a tiny positive scale, so the transform is
            // never mirrored or set to zero.
            if (nowRateScale < 0)
            {
                nowRateScale = 0.00001f;
            }
            transform.localScale = baseScale * nowRateScale;
        }
        if (myTrail != null)
        {
            // The trail shortens linearly; for example, rate 0.25 with a base time of 0.4 s gives
            // 0.3 s.
            myTrail.time = (1 - nowRate) * trailTimeBase;
        }
        float alpha = alphaCurve.Evaluate(nowRate);
        if (mySprite != null)
        {
            Color col = mySprite.color;
            col.a = alpha;
            mySprite.color = col;
        }
        foreach (SpriteRenderer sprite in subSpriteList)
        {
            Color col = sprite.color;
            col.a = alpha;
            sprite.color = col;
        }
    }

    public override void SetActivate(bool isActive)
    {
        base.SetActivate(isActive);
        // activateType comes from the base class. Self mode toggles the sub sprite objects, and
        // component mode toggles only their renderers.
        switch (activateType)
        {
            case ACTIVATE_TYPE.ACTIVATE_SELF:
                foreach (SpriteRenderer t in subSpriteList)
                {
                    t.gameObject.SetActive(isActive);
                }
                break;
            case ACTIVATE_TYPE.ACTIVATE_TARGET_COMPONENT:
                foreach (SpriteRenderer t in subSpriteList)
                {
                    t.enabled = isActive;
                }
                break;
        }
    }

    public virtual void SetColor(Color color)
    {
        if (mySprite != null)
        {
            mySprite.color = color;
        }
        foreach (SpriteRenderer sprite in subSpriteList)
        {
            sprite.color = color;
        }
    }

    Vector3 setScale;
    public virtual void EndChip()
    {
        // Clearing isActive makes the chip available to the next EmitBurst.
        isActive = false;
        SetActivate(false);

        if (endAction != null)
        {
            endAction(this);
        }
    }
}
