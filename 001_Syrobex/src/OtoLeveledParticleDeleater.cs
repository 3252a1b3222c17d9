/*
 * Runs one pooled, leveled effect made of an optional particle system, manual particle and
 * Animator, and hands itself back to its pool when the effect ends. An Init overload stores the
 * pool and return callback and queues the start for the next Update. That Update activates the
 * object and starts each present part with the level index. Update then watches for the end, which
 * is the Animator reaching EndState, or else the particle system dying or the manual particle's
 * completion callback. EndParticle deactivates the object and calls the callback once.
 */
using UnityEngine;
using System.Collections;
using System;

public class OtoLeveledParticleDeleater : OtoBehavior
{
	public enum ANIMATOR_STATOR
	{
		STATE,
		TRIGGER,
		INTERGER,
		BOOLEAN,
		NONE,
	}
	
	public string StartState = "Start";
	public string EndState = "End";
	public string KeyInteger = "Index";
	public string KeyTrigger = "StartAnimation";
    public string KeyBoolean = "isActive";

    public Color RedColor = Color.red;
    public Color BlueColor = Color.blue;
    public Color GreenColor = Color.green;

    public float alpha = 1;

    /// <summary>
    /// Grace period in seconds after start before the Animator's state is checked for EndState.
    /// </summary>
    private float waitTime = 0.1f;

    private float nowParricleTime;

    public bool isStart { get; protected set; }

    public bool isEnd { get; protected set; }

    public bool isActive
    {
        get { return isStart && false == isEnd; }
    }

	public ParticleSystem myParticle;
	public Animator myAnimator;

    public OtoManualParticleBase myManualParticle;

    private System.Action<OtoComponentPool<OtoLeveledParticleDeleater>, OtoLeveledParticleDeleater> _callBackLeveled;
    private OtoComponentPool<OtoLeveledParticleDeleater> _leveledPool;

    protected System.Action<OtoComponentPool<OtoBehavior>, OtoBehavior> _callBackParticle;
    protected OtoComponentPool<OtoBehavior> _particlePool;

	public ANIMATOR_STATOR endStator = ANIMATOR_STATOR.TRIGGER;

	public string EndTrigger = "EndLineAnimation";
	public ANIMATOR_STATOR[] startors;


    public int animatorIndex = 1;

    /// <summary>
    /// パーティクル終了待ちをしてしまわないように、フレームを跨いでオブジェクトの削除処理を呼び出す
    /// </summary>
    /// <param name="frame"></param>
    public void WaitAndDelete(int frame = 0)
    {
        StartCoroutine(this.DeleteWithWait(frame));
    }

    private IEnumerator DeleteWithWait(int frame = 0)
    {
        // One frame is always waited before the extra ones, so frame 2 deactivates after three
        // frames.
        yield return null;

        for (int i = 0; i < frame; ++i)
        {
            yield return null;
        }

        this.SetActivate(false);
    }

    public virtual void SetAttribute(AppDefine.PARAM_ATTRIBUTE attribute)
    {
        if(null != this.myManualParticle)
        {
            this.myManualParticle.ChangeAttribute(attribute);
        }
    }

    public virtual void SetColor(Color color)
    {
        
    }

    /// <summary>
    /// YELLOW maps to GreenColor, and any other attribute gives white. The alpha field replaces
    /// each colour's alpha, so alpha 0.5 with RED gives RedColor at half opacity.
    /// </summary>
    public Color GetAttributeColor(AppDefine.PARAM_ATTRIBUTE attribute)
    {
        var result = Color.white;

        switch (attribute)
        {
            case AppDefine.PARAM_ATTRIBUTE.RED: result = RedColor; break;
            case AppDefine.PARAM_ATTRIBUTE.YELLOW: result = GreenColor; break;
            case AppDefine.PARAM_ATTRIBUTE.BLUE: result = BlueColor; break;
        }

        result.a = alpha;

        return result;
    }

	protected virtual void ExecInit ()
    {
        this.isStart = true;
		if (null != myParticle)
		{
			// Play(true) also starts child particle systems.
			myParticle.Play(true);
		}

		if (null != myManualParticle)
		{
            myManualParticle.effectLevel = animatorIndex;
			// EndManualParticle is the completion callback and is one of the paths to EndParticle.
			myManualParticle.EmitBurst(EndManualParticle);
		}

		if (null != myAnimator)
		{
            // Restarts the grace period that Update counts before checking EndState.
            nowParricleTime = 0;
			myAnimator.enabled = true;

			// Each entry in startors is applied in order, so several start signals can be
			// combined. NONE sets nothing.
			foreach (var setter in this.startors)
			{
				switch (setter)
				{
					case ANIMATOR_STATOR.STATE:
						myAnimator.Play(StartState);
						break;

					case ANIMATOR_STATOR.TRIGGER:
						myAnimator.SetTrigger(this.KeyTrigger);
						break;

                    case ANIMATOR_STATOR.BOOLEAN:
                        myAnimator.SetBool(this.KeyBoolean, true);
                        break;

					case ANIMATOR_STATOR.INTERGER:
						myAnimator.SetInteger(this.KeyInteger, this.animatorIndex);
						break;
				}
			}
		}			
	}

    protected virtual void Update()
    {
        // A queued action runs once its wait has counted down. Init queues ExecInitAction with no
        // wait, so the start happens in the first Update after Init.
        if(null != waitAction)
        {
            if(actionWaitTime > 0)
            {
                actionWaitTime -= Time.deltaTime;
            }
            else
            {
                waitAction();
                waitAction = null;
            }
            
        }


        if (null != this.myAnimator)
        {
            if (this.nowParricleTime < waitTime)
            {
                this.nowParricleTime += Time.deltaTime;
            }
            else
            {
				// isStart keeps a queued effect that has not started yet from ending.
				if(this.isStart)
				{
					if (myAnimator.GetCurrentAnimatorStateInfo(0).IsName(EndState))
					{
						this.EndParticle();
					}
				}
            }
        }
        else
        {
            // Without an Animator, a manual particle alone ends only through its completion
            // callback.
            if (null != this.myParticle)
            {
                if(false == this.myParticle.IsAlive() || this.myParticle.isStopped)
                {
                    this.EndParticle();
                }
            }

            // With no animator, no particle and no manual particle, nothing is waited for and the
            // effect ends in the first Update.
            if(null == this.myParticle && null == this.myManualParticle)
            {
                this.EndParticle();
            }
        }
    }

    /// <summary>
    /// Only asks the Animator to move toward its end; the effect itself finishes when Update sees
    /// EndState. endStator values other than BOOLEAN and TRIGGER do nothing.
    /// </summary>
    public void EndAnimation()
    {
        switch(this.endStator)
        {
            case ANIMATOR_STATOR.BOOLEAN:
                if(this.myAnimator.GetBool(KeyBoolean))
                this.myAnimator.SetBool(KeyBoolean, false);
                break;

            case ANIMATOR_STATOR.TRIGGER:
                this.SetAnimationTrigger(this.EndTrigger); 
                break;
        }


    }

    protected bool isDeleatUpdate;

    public void EndManualParticle(OtoManualParticleBase manualParticle)
    {
        this.EndParticle();
    }
		
    public void EndParticle()
    {
        // isEnd makes ending idempotent. The Animator check, the particle check and the manual
        // callback may each call this, but only the first call deactivates and returns the object.
        if (false == this.isEnd)
        {
            this.SetActivate(false);

            // The leveled pool callback takes precedence, so when both are set only it is called.
            if (null != this._callBackLeveled)
            {
                this._callBackLeveled(this._leveledPool, this);
            }
            else if (null != this._callBackParticle)
            {
                this._callBackParticle(this._particlePool, this);
            }

            this.isEnd = true;					
        }
    }

    public void SetAnimationTrigger(string trigger)
    {
        // The trigger is skipped when there is no Animator or it has no layers.
        if (null != myAnimator)
        {
            if (myAnimator.layerCount > 0)
            {
                myAnimator.SetTrigger(trigger);
            }
        }
    }

    private float actionWaitTime  = 0.0f;

    private System.Action waitAction;

    /// <summary>
    /// Prepares a reused instance by clearing isStart and isEnd, so the end checks and EndParticle
    /// work again, and then queues the start.
    /// </summary>
    public void Init(OtoComponentPool<OtoLeveledParticleDeleater> pool, Action<OtoComponentPool<OtoLeveledParticleDeleater>, OtoLeveledParticleDeleater> callback, int index, bool isDeleteFromUpdate)
    {
        this._callBackLeveled = callback;
        this._leveledPool = pool;

        this.animatorIndex = index;

        this.isEnd = false;
        this.isStart = false;

        this.isDeleatUpdate = isDeleteFromUpdate;

        this.actionWaitTime = 0.0f;
        this.waitAction = ExecInitAction;
    }

    /// <summary>
    /// Same as the overload above, but for a pool of OtoBehavior. EndParticle uses this callback
    /// only when no leveled callback is set.
    /// </summary>
    public void Init(OtoComponentPool<OtoBehavior> pool, Action<OtoComponentPool<OtoBehavior>, OtoBehavior> callback, int index, bool isDeleatFromUpdate)
    {
        this._callBackParticle = callback;
        this._particlePool = pool;

        this.animatorIndex = index;

        this.isEnd = false;
        this.isStart = false;

        this.isDeleatUpdate = isDeleatFromUpdate;
        this.actionWaitTime = 0.0f;
        this.waitAction = ExecInitAction;
    }

    private void ExecInitAction()
    {
        this.SetActivate(true);
             
        this.ExecInit();
           
    }

}
