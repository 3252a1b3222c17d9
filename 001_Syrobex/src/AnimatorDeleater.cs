/*
 * Drives an Animator through one run and fires a callback when layer 0 reaches the end state. Each
 * Init overload records the callback and starts the run by playing StartState, setting an integer
 * parameter or firing a trigger. Update then polls the current state each frame. With checkPlaying
 * set, the run first waits to see PlayingState before it watches for EndState.
 */
using UnityEngine;
using System;

public class AnimatorDeleater : OtoBehavior {
    public enum ANIM_STATE
    {
        NUTORAL,
        PRE_PLAYING,
        PLAYING,
    }

    public string StartState = "Start";
    public string EndState = "End";
    public string PlayingState = string.Empty;

    public bool checkPlaying;

    public Animator myAnimator;

    protected System.Action<GameObject> CallBack;

    bool isActive;

    public bool isPlaying { get; private set; }
		
    public ANIM_STATE state;

    protected override void Awake()
    {
        base.Awake();

        if (null == myAnimator)
        {
            myAnimator = this.GetComponent<Animator>();
        }

        this.isActive = false;
        this.isPlaying = false;
    }

    public virtual void Init(Action<GameObject> callback)
    {
        this.InitState(callback);

        myAnimator.Play(StartState);
    }

    public virtual void Init(string intParamName, int intValue, Action<GameObject> callback)
    {
        this.InitState(callback);

        myAnimator.SetInteger(intParamName, intValue);
    }

    public virtual void Init(string triggerName, Action<GameObject> callback)
    {
        this.InitState(callback);

        myAnimator.SetTrigger(triggerName);
    }

    /// <summary>
    /// Every Init overload calls this before driving the animator, so the state is already set when
    /// Update next polls.
    /// </summary>
    void InitState(Action<GameObject> callback)
    {
        this.isActive = true;
        this.isPlaying = true;

        CallBack = callback;

        if(this.checkPlaying)
        {
            this.state = ANIM_STATE.PRE_PLAYING;
        }
        else
        {
            this.state = ANIM_STATE.PLAYING;
        }
    }

    private void Update()
    {
        if (!this.isActive)
            return;

        // GetCurrentAnimatorStateInfo(0) needs at least one layer, so an animator with no layers
        // is skipped.
        if (null != myAnimator && myAnimator.layerCount > 0)
        {
            switch (state)
            {
                // Without this step, an animator still in EndState from an earlier run would end
                // the new run on the first polled frame.
                case ANIM_STATE.PRE_PLAYING:
                    if (myAnimator.GetCurrentAnimatorStateInfo(0).IsName(this.PlayingState))
                    {
                        this.state = ANIM_STATE.PLAYING;
                    }
                    break;

                case ANIM_STATE.PLAYING:
                    if (myAnimator.GetCurrentAnimatorStateInfo(0).IsName(this.EndState))
                    {
                        this.EndAnimation();
                    }
                    break;
            }
        }
    }

    public void SetAnimeSpeed(float speed)
    {
        myAnimator.speed = speed;
    }

    /// <summary>
    /// The callback is cleared after its call, so it fires at most once per Init. NUTORAL matches
    /// no case in Update, so polling has no further effect.
    /// </summary>
    protected virtual void EndAnimation()
    {
        this.isPlaying = false;

        this.state = ANIM_STATE.NUTORAL;

        if (null != CallBack)
        {
            CallBack(this.gameObject);

            CallBack = null;
        }
    }
}
