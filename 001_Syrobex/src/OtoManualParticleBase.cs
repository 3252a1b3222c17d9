/*
 * Drives a pool of particle chips by hand instead of through a particle system. Chips come from
 * the inspector array or, with getFromChild, from children and grandchildren at Awake. EmitBurst
 * starts idle chips and records their indices in activeChipIndex. Update then advances each
 * recorded chip, ends it once its progress reaches maxProgress, and calls the stored end action
 * once nothing is left running. EmitTime and emitRate add timed repeat bursts through that same
 * path, and ChangeAttribute recolors the attached color items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class OtoManualParticleBase : OtoBehavior
{
    [Header("Use Common")]
    public int effectLevel;
    public OtoParticleChipBase[] particleChips;
    public bool getFromChild;
    public int onceProcessCount = 4;

    private List<int> activeChipIndex;
    private Action<OtoManualParticleBase> endAction;

    public OtoColorAttribute[] changeColors;
    const int maxOnesEmitCount = 5;

    [Header("Use Only EmitTime")]
    public float emitInterval = 0.1f;
    float timeForEmit;
    public int emitOnceCount = 1;
    float emitContinueTime;
    float nowTime;

    [Header("For EmittRate")]
    public int emitRate;
    public float emitRateInterval = 1.0f / 30;
    float emitRateNowTime;
    protected Vector3 basePosition;

    [Header("Burst Test")]
    public bool testEmit;

    bool isPlaying;
    bool awaked;

    protected override void Awake()
    {
        // The guard lets InitParticleChips call Awake again without rebuilding the chip list or
        // running base.Awake a second time.
        if (awaked)
        {
            return;
        }
        awaked = true;
        base.Awake();
        if (onceProcessCount > maxOnesEmitCount)
        {
            onceProcessCount = maxOnesEmitCount;
        }

        activeChipIndex = new List<int>();
        if (getFromChild)
        {
            List<OtoParticleChipBase> chips = new List<OtoParticleChipBase>();
            // Only direct children and their direct children are searched, in hierarchy order, and
            // the result replaces whatever particleChips held.
            foreach (Transform it in this.transform)
            {
                OtoParticleChipBase itemObj = it.GetComponent<OtoParticleChipBase>();
                if (itemObj != null)
                {
                    chips.Add(itemObj);
                }

                foreach (Transform itChild in it)
                {
                    itemObj = itChild.GetComponent<OtoParticleChipBase>();
                    if (itemObj != null)
                    {
                        chips.Add(itemObj);
                    }
                }
            }
            particleChips = chips.ToArray();
        }

    }

    public void InitParticleChips()
    {
        // Awake runs first so the chip array exists even if Unity has not yet woken this object.
        Awake();
        foreach (OtoParticleChipBase chip in particleChips)
        {
            // InitChip的なものを呼ぶ
            chip.InitChip(1, basePosition, null);
        }
    }


    public virtual void ChangeAttribute(AppDefine.PARAM_ATTRIBUTE attribute)
    {
        // Coroutines can only be started on an active object, so an inactive one is recolored at
        // once by the loop below.
        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(changeColorItems(attribute));
            return;
        }
        foreach (OtoColorAttribute color in changeColors)
        {
            if (color == null)
            {
                continue;
            }
            color.ChangeAttributeColor(attribute);
        }
    }

    System.Collections.IEnumerator changeColorItems(AppDefine.PARAM_ATTRIBUTE attribute)
    {
        // The first color change waits one frame. After onceProcessCount colors have been changed,
        // the coroutine yields a frame after each further one.
        yield return null;
        int cnt = 0;
        foreach (OtoColorAttribute color in changeColors)
        {
            if (color == null)
            {
                continue;
            }
            color.ChangeAttributeColor(attribute);
            cnt++;
            if (cnt >= onceProcessCount)
            {
                yield return null;
            }
        }
    }


    /// <summary>
    /// Restarts the whole effect. Every running chip is ended and forgotten, then the counted
    /// overload is asked for as many chips as the array holds, so every non-null chip starts again.
    /// </summary>
    public void EmitBurst(Action<OtoManualParticleBase> endAction = null)
    {
        foreach (OtoParticleChipBase it in particleChips)
        {
            if (it == null)
            {
                continue;
            }
            if (it.isActive)
            {
                it.EndChip();
            }
        }
        if (activeChipIndex != null)
        {
            activeChipIndex.Clear();
        }
        EmitBurst(particleChips.Length, endAction);
    }

    /// <summary>
    /// Starts up to count idle chips in array order and records their indices; running chips are
    /// skipped, so fewer may start. A count of zero or less still starts the first idle chip,
    /// because the limit is checked after each start. The given end action replaces any stored one,
    /// even when it is null.
    /// </summary>
    public virtual void EmitBurst(int count, Action<OtoManualParticleBase> endAction = null)
    {
        this.endAction = endAction;
        int emitCount = 0;
        isPlaying = true;
        if (activeChipIndex == null)
        {
            activeChipIndex = new List<int>();
        }

        for (int i = 0; i < particleChips.Length; i++)
        {
            if (particleChips[i] != null && particleChips[i].isActive == false)
            {
                EmitBurstOne(particleChips[i]);
                activeChipIndex.Add(i);
                emitCount++;
                if (emitCount >= count)
                {
                    break;
                }
            }
        }
    }

    protected virtual void EmitBurstOne(OtoParticleChipBase chip)
    {
        chip.progress = 0;
        chip.InitChip(effectLevel, basePosition);
    }

    /// <summary>
    /// Only arms the timers. Update then starts emitOnceCount chips each time more than
    /// emitInterval has built up, until time seconds have passed. With time 1 and emitInterval 0.1
    /// this gives about nine or ten bursts, because the leftover time is dropped at each reset.
    /// </summary>
    public virtual void EmitTime(float time, Action<OtoManualParticleBase> endAction = null)
    {
        this.endAction = endAction;
        emitContinueTime = time;
        nowTime = 0;
        timeForEmit = 0;
    }

    protected virtual void Update()
    {
        if (nowTime < emitContinueTime)
        {
            nowTime += Time.deltaTime;
            timeForEmit += Time.deltaTime;
            if (timeForEmit > emitInterval)
            {
                EmitBurst(emitOnceCount, endAction);
                timeForEmit = 0;
            }
        }

        for (int i = 0; i < activeChipIndex.Count; i++)
        {
            OtoParticleChipBase chip = particleChips[activeChipIndex[i]];

            if (chip == null)
            {
                activeChipIndex.RemoveAt(i);
                continue;
            }
            chip.UpdateChip();

            if (chip.progress >= chip.maxProgress)
            {
                chip.EndChip();
                if (activeChipIndex.Count == 1)
                {
                    activeChipIndex.Clear();
                }
                else
                {
                    activeChipIndex.RemoveAt(i);
                }
            }
        }
        // isPlaying makes the end action run once per emission, on the first frame after the last
        // chip finishes.
        if (isPlaying && activeChipIndex.Count == 0)
        {
            isPlaying = false;
            EndAllEmition();
        }

        // Each time more than emitRateInterval has built up, up to emitRate idle chips are
        // started. These calls pass no end action, so they clear any stored one.
        if (emitRate > 0)
        {
            emitRateNowTime += Time.deltaTime;
            if (emitRateNowTime > emitRateInterval)
            {
                emitRateNowTime = 0;
                EmitBurst(emitRate);
            }
        }

        // Inspector test hook: recolors to RED, replays the full burst, then clears the flag so it
        // fires only once.
        if (testEmit)
        {
            ChangeAttribute(AppDefine.PARAM_ATTRIBUTE.RED);
            EmitBurst();
            testEmit = false;
        }
    }

    protected virtual void EndAllEmition()
    {
        if (endAction != null)
        {
            endAction(this);
        }
    }

    public override void SetActivate(bool isActive)
    {
        foreach (OtoParticleChipBase chip in this.particleChips)
        {
            if (chip == null)
            {
                continue;
            }
            chip.SetActivate(isActive);
        }
        base.SetActivate(isActive);
    }
}
