/*
 * Waits for a legacy Animation to stop playing, then destroys or deactivates a target object.
 * Start fills in the target and the Animation from this object when they are unassigned. Update
 * polls only while isActive is true.
 */
using UnityEngine;

public class AnimationDeleater : OtoBehavior {

    public GameObject targetObject;
    public bool isDestroy;

    public Animation myAnimation;

    protected bool isActive;

	protected override void Start ()
    {
        base.Start();

        this.isActive = false;
		
        if(null == targetObject)
        {
            this.targetObject = this.gameObject;
        }

        if(null == myAnimation)
        {
            this.myAnimation = this.GetComponent<Animation>();
        }
	}

    protected void Update()
    {
        if (this.isActive)
        {
            if (false == this.myAnimation.isPlaying)
            {
                this.EndAnimation();
            }
        }
    }

    protected virtual void EndAnimation()
    {
        // This is cleared first so the end runs once per activation.
        this.isActive = false;

        if (this.isDestroy)
        {
            Destroy(this.targetObject);
        }
        else
        {
            this.targetObject.SetActive(false);
        }
    }
}
