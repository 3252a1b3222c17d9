/*
 * Shows the combo number once it reaches 5 and marks milestones along the way. Each crossing of
 * the small step updates a sub counter and plays a stronger animation. Each crossing of the large
 * step updates a second sub counter and plays a bigger animation with particles. next and next2
 * hold the upcoming milestones; InitComboCounter sets their starting values, and UpdateCounter
 * restores them whenever the combo falls below 5.
 */
using UnityEngine;

public class OtoComboCounter : MonoBehaviour
{
    public Animator comboAnimator;
	public OtoCounter4 mainCounter;
	public OtoCounter4 subCouter;
    public OtoCounter4 subCouter2;
    public OtoManualParticleBase subParticle2;
	public ParticleSystem subParticle;

    /// <summary>
    /// サブカウンターが表示される値
    /// </summary>
    public int subCountApearValue = 10;

    /// <summary>
    /// サクカウンターが２段階に更新される値
    /// </summary>
    public int subCountApearValue2 = 50;

    private int next = 0;

    /// <summary>
    /// ２回目のサブカウンターの値
    /// </summary>
    private int next2 = 0;

	public void InitComboCounter()
	{
		mainCounter.Initialize();
		// Each counter starts at 999 with its digits redrawn at once.
		mainCounter.Value = 999;
		mainCounter.UpdateDigitsImmediately();

		if (subCouter != null)
		{
			subCouter.Initialize();
			subCouter.Value = 999;
			subCouter.UpdateDigitsImmediately();
		}

        if (subCouter2 != null)
        {
            subCouter2.Initialize();
            subCouter2.Value = 999;
            subCouter2.UpdateDigitsImmediately();
        }

        next = subCountApearValue;
        next2 = subCountApearValue2;
	}

	public void UpdateCounter(int val)
	{
		const string isActive = "isActive";
		const string POW_DOWN = "countUp_1";
		const string POW_DOWN_FORCE = "countUp_2";
        const string POW_DOWN_FORCE_BIG = "countUp_3";

		// Below 5 the animator flag hides the counter and the milestones reset; an inactive object
		// is switched back on only when a visible value arrives.
		bool isShow = (5 <= val);

		if(!this.gameObject.activeSelf && isShow)
		{
			this.gameObject.SetActive(true);
		}

        // Animator calls are made only while the object is active in the hierarchy.
        if (this.gameObject.activeInHierarchy)
        {
            comboAnimator.SetBool(isActive, isShow);
        }

		// Repeated values and values below 5 leave the main counter unchanged.
		if (mainCounter.Value != val && isShow)
		{
			mainCounter.Value = val;

			if (isShow)
			{
                // The large step is tested first, so a value that reaches both thresholds plays
                // only the big branch. With steps 10 and 50, milestones at 10 to 40 move next to
                // 50; at 50 subCouter2 shows next (50), next2 becomes 100 and next becomes 60.
                if (val >= next2)
                {
                    if (subCouter2 != null)
                    {
                        subCouter2.Value = next;
                        subCouter2.UpdateDigitsImmediately();
                    }

                    if (this.gameObject.activeInHierarchy)
                    {
                        comboAnimator.SetTrigger(POW_DOWN_FORCE_BIG);
                    }

                    if(subParticle2)
                    {
                        subParticle2.EmitBurst();
                    }

                    if (subParticle != null)
                    {
                        subParticle.Play();
                    }

                    // Each threshold advances by at most one step per call, so after a jump past
                    // several milestones it catches up over the following changed values.
                    next2 = next2 + subCountApearValue2;
                    next = next + subCountApearValue;
                }
                else if (val >= next)
				{
					if (subCouter != null)
					{
						subCouter.Value = next;
						subCouter.UpdateDigitsImmediately();
					}

                    if (this.gameObject.activeInHierarchy)
                    {
                        comboAnimator.SetTrigger(POW_DOWN_FORCE);
                    }

					next = next + subCountApearValue;
				}
				else
				{
                    if (this.gameObject.activeInHierarchy)
                    {
                        comboAnimator.SetTrigger(POW_DOWN);
                    }
				}
			}
			else
			{
				mainCounter.UpdateDigitsImmediately();
			}
		}

		// On a break both thresholds reset to their starting values.
		if (!isShow)
		{
			next = subCountApearValue;
			next2 = subCountApearValue2;
		}
	}
}
